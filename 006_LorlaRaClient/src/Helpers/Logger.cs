/*
 * Collects diagnostic text in a static in-memory list of timestamped entries. The public methods
 * add to it only when the session is on the beta domain, is in debug mode, or the app environment
 * reports a debug build. The ErrorConsole overloads flatten an exception and a caller message into
 * one multi-line entry. The list is created lazily on first access through DebugLog.
 */
using DorroLor.Communication;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Helpers
{
    public static class Logger
    {
        public class DebugLogs
        {
            public DateTimeOffset Date { get; set; }
            public string Log { get; set; }
        }

        public static List<DebugLogs> debugLog;

        public static List<DebugLogs> DebugLog
        {
            get
            {
                // Created on first read, so DebugLog never returns null.
                if (debugLog == null)
                {
                    debugLog = new List<DebugLogs>();
                }
                return debugLog;
            }
        }

        static void AddDebugLog(string log)
        {
            DebugLog.Add(new DebugLogs { Date = DateTimeOffset.Now, Log = log });
        }

        static void Log(string? message)
        {
            // Unlike the public methods, this writes every message to the console before the mode
            // checks are applied.
            Console.WriteLine(message ?? "");
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog(message);
        }

        public static void ErrorConsole(Exception ex, string? message)
        {
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog($"Message: {message}\r\nExMessage: {ex?.Message}\r\nExStackTrace: {ex?.StackTrace}");
        }

        public static void ErrorConsole(MpkRestException ex, string? message)
        {
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog($"Message: {message}\r\nExMessage: {ex?.Message}\r\nExStackTrace: {ex?.StackTrace}\r\nStatusCode: {ex?.StatusCode}\r\nCode: {ex?.Code}\r\nDetails: {ex?.Details}");
        }

        public static void ErrorConsole(MpkRestException ex, LngService lng)
        {
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog(ex.GetDevMessage(lng.EnumsShared.RestErrorCode));
        }

        public static void LogConsole(string message)
        {
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog(message);
        }

        public static void LogDebug(string message)
        {
            if (SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug())
                AddDebugLog(message);
        }
    }
}
