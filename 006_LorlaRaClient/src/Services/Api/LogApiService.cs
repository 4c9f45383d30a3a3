/*
 * Builds error logs for this client and posts them to the server. GetBaseLog fills a fresh
 * PtMpkLog with shop, order, device, platform and session details. SetException and its helpers
 * then append the exception's type, message, stack trace, aggregate items and inner messages.
 * SendLog drops logs that look like cancelled or broken network calls and posts the rest.
 * SendLogError runs these steps in order: base log, exception, caller name, beta tagging, then
 * send, and it swallows every exception on the way.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Networking;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Azure;
using DorroLor.Communication;
using LorlaRa.Shared.Communication;

namespace LorlaRa.Client.Services.Api;

public class LogApiService : BaseApiService
{
    public LogApiService(MpkClient mpkClient) : base(mpkClient)
    {
    }

    #region Log

    /// <summary>
    /// Missing parameters are tolerated: a null exception adds nothing, and callerMemberName is
    /// filled in by the compiler from the calling member.
    /// </summary>
    public async Task SendLogError(string message, string customLogFolder, Exception ex = null, SessionService sessionService = null, [CallerMemberName] string callerMemberName = null)
    {
        try
        {
            var ptMpkLog = GetBaseLog(sessionService);
            ptMpkLog.Title = message;
            ptMpkLog.Level = PtLogLevel.Error;

            SetException(ptMpkLog, ex);
            ptMpkLog.AddParam("CallerMemberName", callerMemberName);

            // The beta check has its own catch, so if it throws, only the tagging is skipped and
            // the log is still sent.
            try
            {
                if (sessionService.IsBeta())
                {
                    // A blank source is prefixed too, so a null Source becomes "(App Beta) ".
                    if (string.IsNullOrWhiteSpace(ptMpkLog.Source) || !ptMpkLog.Source.StartsWith("(Beta)"))
                    {
                        ptMpkLog.Source = $"(App Beta) {ptMpkLog.Source}";
                    }
                }
            }
            catch (Exception)
            {
            }

            await SendLog(ptMpkLog, customLogFolder);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// For web clients the platform is guessed from the user agent, and the first regex that
    /// matches wins. For example, "Mozilla/5.0 (Linux; Android 10)" matches the Android check
    /// before it reaches the Linux one and yields Android. Native app types map directly, with
    /// Huawei reported as Android, and an AppType not listed here throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public static PtLogPlatform GetPlatform()
    {
        switch (AppEnvironment.UserAgent.AppType)
        {
            case AppType.Web:
                if (!string.IsNullOrEmpty(AppEnvironment.UserAgent.String))
                {
                    if (RegexWindowsCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.Windows;
                    if (RegexMacRegexCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.MacOS;
                    if (RegexAndroidCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.Android;
                    if (RegexIOSCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.iOS;
                    if (RegexHauweiCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.Huawei;
                    if (RegexLinuxCheck.IsMatch(AppEnvironment.UserAgent.String))
                        return PtLogPlatform.Linux;
                    return PtLogPlatform.Unrecognized;
                }
                return PtLogPlatform.Unrecognized;
            case AppType.Android:
                return PtLogPlatform.Android;
            case AppType.iOS:
                return PtLogPlatform.iOS;
            case AppType.MacOS:
                return PtLogPlatform.MacOS;
            case AppType.Huawei:
                return PtLogPlatform.Android;
            case AppType.Windows:
                return PtLogPlatform.Windows;
            case AppType.Linux:
                return PtLogPlatform.Linux;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Each pattern is a plain case-insensitive substring test, so "Windows NT 10.0" matches here.
    /// The patterns have no anchors, so the Multiline option has no effect on them.
    /// </summary>
    private static System.Text.RegularExpressions.Regex RegexWindowsCheck = new System.Text.RegularExpressions.Regex("(windows)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    private static System.Text.RegularExpressions.Regex RegexMacRegexCheck = new System.Text.RegularExpressions.Regex("(macintosh)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    private static System.Text.RegularExpressions.Regex RegexAndroidCheck = new System.Text.RegularExpressions.Regex("(android)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    private static System.Text.RegularExpressions.Regex RegexIOSCheck = new System.Text.RegularExpressions.Regex("(iPhone|iPad|iPod)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    private static System.Text.RegularExpressions.Regex RegexHauweiCheck = new System.Text.RegularExpressions.Regex("(huawei)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    /// <summary>
    /// Matches if any one of the three substrings appears.
    /// </summary>
    private static System.Text.RegularExpressions.Regex RegexLinuxCheck = new System.Text.RegularExpressions.Regex("(linux|x11|cros)", RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled);

    #endregion Log

    /// <summary>
    /// The filter compares against text that SetException writes. The parameter checks look for
    /// entries containing "ExceptionType: ..." and "InnerExceptionType: ...". The Equals checks
    /// only match when Details is exactly that message. That happens when a single plain exception
    /// was appended to a null Details, because null + "Socket closed" gives "Socket closed".
    /// </summary>
    public async Task SendLog(PtMpkLog ptMpkLog, string customLogFolder)
    {
        //do not send some excepions
        if ((ptMpkLog.Parameters?.Any(x => x.Contains("ExceptionType: System.Threading.Tasks.TaskCanceledException", StringComparison.InvariantCultureIgnoreCase)) == true) ||
             (ptMpkLog.Parameters?.Any(x => x.Contains("InnerExceptionType: System.Net.Sockets.SocketException", StringComparison.InvariantCultureIgnoreCase)) == true) ||
            (ptMpkLog.Details?.Contains("net_http_request_timedout", StringComparison.InvariantCultureIgnoreCase) == true) ||
            (ptMpkLog.Details?.Equals("Connection reset", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Contains("NSURLErrorDomain Code=-1005", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Contains("NSURLErrorDomain Code=-1001", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Equals("Socket closed", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Equals("Software caused connection abort", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Contains("error during system call, Connection reset by peer", StringComparison.InvariantCultureIgnoreCase) == true) ||
             (ptMpkLog.Details?.Contains("Failed to fetch", StringComparison.InvariantCultureIgnoreCase) == true)
            )
            return;

        // Runs after the filter, so dropped logs skip this step.
        ptMpkLog.UpdateStats();

        try
        {
            var request = new PtLogRequest
            {
                Log = ptMpkLog,
                CustomLogFolder = customLogFolder
            };
            // The response is discarded, and any failure to post is swallowed so logging never
            // surfaces an error.
            await PostAsync<PtLogResponse, PtLogRequest>("shop/log/pt-mpk-log-v1", request);
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// A null sessionService is allowed. Shop and order then stay null and no session parameters
    /// are added, but device, platform and time details are still recorded.
    /// </summary>
    public static PtMpkLog GetBaseLog(SessionService sessionService)
    {
        var ptMpkLog = new PtMpkLog();
        ptMpkLog.ShopNumber = sessionService?.Shop?.ShopNumber;
        ptMpkLog.OrderUid = sessionService?.Order?.Uid;
        ptMpkLog.Solution = PtLogSolution.MobilePhotoKiosk;
        ptMpkLog.Browser = AppEnvironment.UserAgent.Browser;
        ptMpkLog.IsMobileDevice = AppEnvironment.IsMobileDevice;
        ptMpkLog.Platform = GetPlatform();

        ptMpkLog.ProgramVersion = AppInfo.VersionString;
        ptMpkLog.Program = PtLogProgram.LorlaRa;
        ptMpkLog.Device = $"{DeviceInfo.Current.DeviceType} {DeviceInfo.Current.Manufacturer} {DeviceInfo.Current.Model}";
        ptMpkLog.OSVersion = $"{DeviceInfo.Platform}, {DeviceInfo.VersionString}";

        if (sessionService != null)
            ptMpkLog.AddSessionParam(nameof(sessionService.IsBetaVersion), $"{sessionService?.IsBetaVersion}");

        // The User and SalesChannel blocks each add entries only when that object exists. For
        // example, a session without a user adds no "User UId" entry.
        if (sessionService != null)
        {
            ptMpkLog.AddSessionParam(nameof(sessionService.ReferenceBasePage), sessionService?.ReferenceBasePage?.NavigationService?.CurrentUrl ?? "");
            ptMpkLog.AddSessionParam(nameof(sessionService.Brand), $"{sessionService?.Brand}");
            // The key is the two names joined, giving "SalesChannelFriendlyId".
            if (sessionService.SalesChannel != null)
                ptMpkLog.AddSessionParam($"{nameof(sessionService.SalesChannel)}{nameof(sessionService.SalesChannel.FriendlyId)}", sessionService?.SalesChannel?.FriendlyId.ToString());
            if (sessionService.User != null)
            {
                ptMpkLog.AddSessionParam($"{nameof(sessionService.User)} IsTemporary", sessionService?.User?.IsTempUser.ToString());
                ptMpkLog.AddSessionParam($"{nameof(sessionService.User)} IsNative", sessionService?.User?.IsNativeAppUser.ToString());
                ptMpkLog.AddSessionParam($"{nameof(sessionService.User)} UId", $"{sessionService?.User?.Uid}");
            }
            ptMpkLog.AddSessionParam(nameof(sessionService.OrderMode), $"{sessionService?.OrderMode}");
        }

        // The local time is written with its offset, for example "... GMT+02:00", so server-side
        // readers can align client clocks.
        ptMpkLog.AddSessionParam("Client time", DateTime.UtcNow.ToLocalTime().ToString("yyyy-MM-dd HH:mm:ss \"GMT\"zzz") ?? "");
        // A null language list is replaced by an empty collection, so the join yields an empty
        // string rather than throwing.
        ptMpkLog.AddSessionParam("Browser language", $"{AppEnvironment.BrowserLanguage} / '{string.Join("; ", AppEnvironment.BrowserLanguages ?? [])}");

        return ptMpkLog;
    }

    /// <summary>
    /// Overload for logger wrappers: it forwards to the wrapped Log.
    /// </summary>
    public static void SetException(PtMpkLoggerBase ptMpkLog, Exception ex)
    {
        if (ex == null) return;
        SetException(ptMpkLog.Log, ex);
    }

    /// <summary>
    /// Details and StackTrace are appended with +=, so calling this twice on one log accumulates
    /// both exceptions. The ExceptionType parameter is written first, which lets SendLog filter on
    /// it.
    /// </summary>
    public static void SetException(PtMpkLog ptMpkLog, Exception ex)
    {
        if (ex == null) return;

        ptMpkLog.AddParam("ExceptionType", ex.GetType().ToString());
        switch (ex)
        {
            // REST failures add their message, details, status code and server code on separate
            // lines.
            case MpkRestException ex2:
                ptMpkLog.StackTrace += ex.StackTrace;
                ptMpkLog.Details += $"\r\nMessage: {ex2?.Message} \r\nDetails: {ex2?.Details} \r\nMpkRestStatusCode: {ex2?.StatusCode} \r\n ServerStatusCode: {ex2?.Code}";
                break;
            case HttpRequestException ex2:
                // Recording the inner type lets SendLog drop HttpRequestExceptions caused by a
                // SocketException.
                ptMpkLog.AddParam("InnerExceptionType", ex2.InnerException?.GetType().ToString());
                ptMpkLog.StackTrace += ex.StackTrace;
                ptMpkLog.Details += ex2.Message + " (InnerMessage: " + ex2.InnerException?.Message + ")";
                break;
            default:
                ptMpkLog.StackTrace += ex.StackTrace;
                ptMpkLog.Details += ex.Message;
                break;
        }

        SetAggregateException(ptMpkLog, ex);
        SetInnerException(ptMpkLog, ex);
    }

    /// <summary>
    /// Each item of an AggregateException becomes a separate inner log item, but only for the two
    /// cases below; other item types add nothing here. Errors inside are swallowed, so a bad item
    /// cannot stop the caller.
    /// </summary>
    public static void SetAggregateException(PtMpkLog ptMpkLog, Exception ex)
    {
        try
        {
            if (ex != null)
            {
                if (ex is AggregateException exAggregate)
                {
                    foreach (var item in exAggregate.InnerExceptions)
                    {
                        switch (item)
                        {
                            case MpkRestException restEx: ptMpkLog.AddInnerItem(new PtLogItem { Level = PtLogLevel.Error, Title = $"AggregateException Item (Type: {item.GetType()})", Details = $"\r\nMessage: {restEx?.Message} \r\nDetails: {restEx?.Details} \r\nMpkRestStatusCode: {restEx?.StatusCode} \r\n ServerStatusCode: {restEx?.Code}", StackTrace = item.StackTrace }); break;
                            // Storage request failures that wrap an HTTP error are kept only as
                            // warnings.
                            case RequestFailedException { InnerException: HttpRequestException }: ptMpkLog.AddInnerItem(new PtLogItem { Level = PtLogLevel.Warning, Title = $"AggregateException Item (Type: {item.GetType()})", Details = item.Message, StackTrace = item.StackTrace }); break;
                        }
                        // This recurses on the aggregate's own InnerException, once per item. It
                        // adds more only when that exception is itself an AggregateException.
                        SetAggregateException(ptMpkLog, ex.InnerException);
                    }

                    ptMpkLog.SetException(ex);
                }
            }
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Walks the inner-exception chain and appends one line per level. For example, A wrapping B
    /// wrapping C gives "B's message\r\nC's message\r\n".
    /// </summary>
    public static void SetInnerException(PtMpkLog ptMpkLog, Exception ex)
    {
        try
        {
            if (ex != null && ex.InnerException != null)
            {
                ptMpkLog.InnerDetails += $"{ex.InnerException.Message}\r\n";
                SetInnerException(ptMpkLog, ex.InnerException);
            }
        }
        catch (Exception)
        {
        }
    }
}
