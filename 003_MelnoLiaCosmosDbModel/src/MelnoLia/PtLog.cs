/*
 * Classifies log entries by type, severity, platform, program and solution.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public enum PtLogType
    {
        Standard = 00,
        Scheduler = 1,
        Statistic = 2,
        Payment = 3,
    };

    public enum PtLogLevel
    {
        Trace = 00,
        Info = 1,
        Warning = 2,
        Error = 3,
        Fatal = 4,
    };

    /// <summary>
    /// Values 1–6 match AppType member for member; only 0 differs, Server here and Web there.
    /// </summary>
    public enum PtLogPlatform
    {
        Server = 00,
        Android = 1,
        iOS = 2,
        MacOS = 3,
        Huawei = 4,
        Windows = 5,
        Linux = 6,
        Unrecognized = 7
    }

    /// <summary>
    /// This numbering differs from PtAccountPrograms, where DorroLorAdmin is 10, so values cannot
    /// be cast between the two enums.
    /// </summary>
    public enum PtLogProgram
    {
        MpkMobileApp = 00,
        LorlaRa = 1,
        DorroLorServer = 2,
        DorroLorAdmin = 3,
        DorroLorDownloader = 4,
        TalreniaEngine = 5,
    }

    public enum PtLogSolution
    {
        MobilePhotoKiosk = 00,
    }
}
