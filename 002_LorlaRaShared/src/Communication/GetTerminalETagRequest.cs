/*
 * Request for the terminal ETag; it carries no fields beyond BaseRequest.
 */
using DorroLor.Communication;

namespace LorlaRa.Shared.Communication
{
    public class GetTerminalETagRequest : BaseRequest
    {

    }
}
