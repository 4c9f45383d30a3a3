using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication
{
    public class SaveLogRequest : BaseRequest
    {
        /// <summary>
        /// Przeniesiona informacja o sklepie (Brand podawany w MpkLog)
        /// </summary>
        public string Log { get; set; }

        public string OrderNumber { get; set; }

        /// <summary>
        /// 2024.10.22 - brać z tokenu
        /// </summary>
        public string ShopNumber { get; set; }

        /// <summary>
        /// Structured log entry; Log holds the free text form.
        /// </summary>
        public PtMpkLog MpkLog { get; set; }
    }
    public class SaveLogResponse : BaseResponse
    {
        /// <summary>
        /// Separate from the base response result fields, which are not shown here.
        /// </summary>
        public bool Success { get; set; }

        public SaveLogResponse()
        {
        }
    }
}
