using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// Carries the HTML body of the requested legal document.
    /// </summary>
    public class GetDocumentResponse : BaseResponse
    {
        /// <summary>
        /// Jeżeli nie znajdziemy to zostanie zwrócony NULL
        /// </summary>
        public string HtmlContent { get; set; }
    }
}
