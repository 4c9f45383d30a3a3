/*
 * Request and response types for log messages at trace, error and fatal level. Each request
 * inherits the user agent, the message and an optional log folder from one abstract base. Each
 * response carries a Secure string.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;
public abstract class LogBaseRequest : BaseRequest
{
    // user agent (browser, application)
    public UserAgent UserAgent { get; set; }

    public string Message { get; set; }

    // path for an alternative Log folder
    public string CustomLogFolder { get; set; }
}

public class LogTraceRequest : LogBaseRequest
{

}

public class LogTraceResponse : BaseResponse
{
    /// <summary>
    /// Every new response gets a fresh 10-character value from HttpAuthentication.RandomString when
    /// it is constructed. The setter can still overwrite it.
    /// </summary>
    public string Secure { get; set; } = HttpAuthentication.RandomString(10);
}

public class LogErrorRequest : LogBaseRequest
{

}

public class LogErrorResponse : BaseResponse
{
    public string Secure { get; set; } = HttpAuthentication.RandomString(10);
}

public class LogFatalRequest : LogBaseRequest
{

}

public class LogFatalResponse : BaseResponse
{
    public string Secure { get; set; } = HttpAuthentication.RandomString(10);
}
