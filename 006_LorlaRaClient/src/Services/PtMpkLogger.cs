/*
 * Wraps one PtMpkLog that is built from the session when the logger is created, so inner items can
 * be added to it before sending. Send merges a title, an exception, a source and key/value
 * parameters into the log. When tracing is off it removes trace items from logs at Warning or
 * below. It then hands the log to the session on a background task, but only if the level and the
 * session allow it. The session stored at construction is needed in Send; if it is null, the
 * resulting exception is swallowed and nothing is sent.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Services;

public class PtMpkLogger : PtMpkLoggerBase
{
    readonly SessionService refSessionService;

    public PtMpkLogger(string title, SessionService sessionService, [CallerMemberName] string source = null)
    {
        refSessionService = sessionService;
        Log = LogApiService.GetBaseLog(sessionService);
        Log.Title = title;
        Log.Source = source;
    }

    /// <summary>
    /// The source is set again after construction; it is the same value the constructor already
    /// wrote.
    /// </summary>
    public static PtMpkLogger Create(string title, SessionService sessionService, [CallerMemberName] string source = null)
    {
        var ptLogger = new PtMpkLogger(title, sessionService, source);
        ptLogger.Log.Source = source;
        return ptLogger;
    }

    #region Send log

    /// <summary>
    /// Any exception raised here is swallowed, so callers can log from catch blocks without risk of
    /// a second failure.
    /// </summary>
    public override void Send(string title = null, Exception exception = null, string source = null, PtLogLevel? level = PtLogLevel.Error, string referenceType = null, Guid? referenceUid = null, params string[] parameters)
    {
        try
        {
            if (!string.IsNullOrEmpty(title)) Log.Title = title;

            LogApiService.SetException(Log, exception);

            if (!string.IsNullOrEmpty(source)) Log.Source = source;

            // Parameters are read as key/value pairs. With an odd count the last key has no value:
            // for ["a","1","b"], a=1 is added and the read of parameters[3] throws, so "b" is
            // dropped by the inner catch. A single parameter is skipped by the length check.
            if (parameters?.Length > 1)
            {
                try
                {
                    for (int i = 0; i < parameters.Length; i += 2)
                    {
                        try
                        {
                            Log.AddParam(parameters[i], parameters[i + 1]);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
            Log.UpdateStats();

            // Total time is the date of the last inner item minus the log's own start date.
            if (Log.InnerItems?.Count > 0)
                Log.AddParam("Total time", Log.InnerItems.LastOrDefault()?.Date.Subtract(Log.Date).ToString());

            // Errors above Warning keep their trace items, because that is when the steps leading
            // up to the failure are wanted.
            if (refSessionService.LogEnabledTrace == false)
            {
                if (Log.InnerItems != null && Log.Level <= PtLogLevel.Warning)
                {
                    var removeList = new List<PtLogItem>();
                    for (int i = 0; i < Log.InnerItems.Count; i++)
                        if (Log.InnerItems[i].Level == PtLogLevel.Trace)
                            removeList.Add(Log.InnerItems[i]);

                    // Matches are collected first and removed afterwards, so the index loop above
                    // never runs over a list that is shrinking.
                    for (int i = 0; i < removeList.Count; i++)
                        Log.InnerItems.Remove(removeList[i]);
                }
            }

            Log.UpdateStats();

            // The level defaults to Error. Passing null makes the lifted comparison false, so
            // nothing is sent. The task is not awaited, so failures inside SendLog are not caught
            // by this method.
            if (Log.Level >= level && refSessionService.CanSendLog(Log))
            {
                _ = Task.Run(async () =>
                {
                    await refSessionService.SendLog(Log);
                });
            }
        }
        catch (Exception)
        {
        }
    }
    #endregion Send log

    public override void SecureLog(Exception ex, string message)
    {
    }

    /// <summary>
    /// Returns the logger so calls can be chained.
    /// </summary>
    public PtMpkLoggerBase SetException(Exception exception)
    {
        LogApiService.SetException(Log, exception);
        return this;
    }
}
