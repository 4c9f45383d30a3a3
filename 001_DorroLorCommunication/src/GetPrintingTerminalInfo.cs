/*
 * Printing terminal version query, using only the shared base request and response fields.
 */
namespace DorroLor.Communication
{
    public class GetPrintingTerminalInfoRequest : GetBaseInfoRequest
    {

    }

    public class GetPrintingTerminalInfoResponse : GetBaseInfoResponse
    {
       
    }
}
