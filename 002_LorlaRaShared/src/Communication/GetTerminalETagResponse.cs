/*
 * Reply with the current terminal ETag as a string.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTerminalETagResponse : BaseResponse
    {
        public string TerminalETag { get; set; }
    }
}
