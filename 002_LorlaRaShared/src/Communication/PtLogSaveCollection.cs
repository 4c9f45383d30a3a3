using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Shared.Communication;
public class PtLogRequest : BaseRequest
{
    // portion of log file
    public PtMpkLog Log { get; set; }

    // path for an alternative Log folder
    public string CustomLogFolder { get; set; }
}

/// <summary>
/// Carries no fields beyond BaseResponse.
/// </summary>
public class PtLogResponse : BaseResponse
{

}
