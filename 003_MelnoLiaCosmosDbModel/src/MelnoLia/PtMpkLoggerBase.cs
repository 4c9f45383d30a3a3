/*
 * Builds a structured log made of one PtMpkLog and nested PtLogItem entries. Subclasses supply the
 * Log instance, Send and SecureLog. Trace, Warn, Error and Fatal each create an item with the
 * caller's member name and line number, turn a flat string array into key/value parameters, and
 * add the item to Log. Most methods return this so calls can be chained. If adding an item fails,
 * the current Log is serialized to JSON and passed to SecureLog together with the internal
 * exception.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    // Basic class for Logging application errors Log properties (e.g.: Log.AddInnerItem(item); Log.AddParam(key, value);)
    public abstract class PtMpkLoggerBase
    {
        /// <summary>
        /// Starts as null, so a subclass must assign Log before any other member is called;
        /// otherwise each method that uses it fails.
        /// </summary>
        public PtMpkLog Log { get; protected set; } = null;

        /// <summary>
        /// A null StringBuilder becomes a null title rather than throwing.
        /// </summary>
        public PtLogItem Trace(StringBuilder title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Trace(title?.ToString(), source, lineNumber, parameters);
        }

        /// <summary>
        /// Returns the new item instead of this so the caller can add to it. Because source and
        /// lineNumber come before the params array, key/value strings after the title would bind to
        /// source; pass them through the parameters argument by name, or after an explicit source
        /// and line number.
        /// </summary>
        public PtLogItem Trace(string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            PtLogItem logItem = new PtLogItem
            {
                Title = title,
                Level = PtLogLevel.Trace,
                Source = source,
                LineNumber = lineNumber
            };
            try
            {
                // The array is read as alternating keys and values. A one-element array is skipped
                // entirely.
                if (parameters != null && parameters.Length > 1)
                {
                    for (int i = 0; i < parameters.Length; i += 2)
                    {
                        try
                        {
                            // For an odd length the last key has no value. For example, with
                            // "shop","12","user", the pair shop=12 is added, and reading the value
                            // for "user" throws an IndexOutOfRangeException that is swallowed
                            // here, so "user" is dropped.
                            logItem.AddParam(parameters[i], parameters[i + 1]);
                        }
                        catch (Exception)
                        {
                            //do not process numeber error
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                // There is no caller exception in Trace, so the log snapshot is sent with a null
                // exception, followed by the internal failure.
                SecureLog(null, GetStringLog(Log));
                SecureLog(ex, "PtMpkLoggerBase.Trace");
            }
            // This call is outside the try, so if Log is null Trace throws. The Warn, Error and
            // Fatal methods catch that failure instead.
            Log.AddInnerItem(logItem);

            return logItem;
        }

        public PtMpkLoggerBase Warn(StringBuilder title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Warn(title?.ToString(), null, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Warn(string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Warn(title, null, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Warn(Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Warn(null, exception, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Warn(Exception exception, string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Warn(title, exception, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Warn(string title, Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Warn(title, exception, null, source, lineNumber, parameters);
        }

        /// <summary>
        /// This is the only overload that builds a warning item; every other Warn overload forwards
        /// to it, with details set to null.
        /// </summary>
        public PtMpkLoggerBase Warn(string title, Exception exception, string details, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            try
            {
                PtLogItem logItem = new PtLogItem
                {
                    Level = PtLogLevel.Warning,
                    Source = source,
                    Title = title,
                    LineNumber = lineNumber
                };
                logItem.SetException(exception);
                if (!string.IsNullOrEmpty(details))
                {
                    // Called after SetException and appended after a newline. If Details was null,
                    // string concatenation treats it as empty, so the result is "\n" followed by
                    // the details.
                    logItem.Details += "\n" + details;
                }
                if (parameters != null && parameters.Length > 1)
                {
                    for (int i = 0; i < parameters.Length; i += 2)
                    {
                        try
                        {
                            logItem.AddParam(parameters[i], parameters[i + 1]);
                        }
                        catch (Exception)
                        {
                            //do not process numeber error
                        }
                    }
                }
                Log.AddInnerItem(logItem);
            }
            catch (Exception ex)
            {
                // The caller's exception is passed along with the serialized log (or "null" when
                // Log is unset), so it is not lost when the item cannot be stored.
                SecureLog(exception, GetStringLog(Log));
                SecureLog(ex, "PtMpkLoggerBase.Warn");
            }
            return this;
        }

        public PtMpkLoggerBase Error(StringBuilder title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Error(title?.ToString(), null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Error(string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Error(title, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Error(Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Error(null, exception, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Error(Exception exception, string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Error(title, exception, source, lineNumber, parameters);
        }

        /// <summary>
        /// Same steps as Warn, but with Error level and without a details argument.
        /// </summary>
        public PtMpkLoggerBase Error(string title, Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            try
            {
                PtLogItem logItem = new PtLogItem
                {
                    Level = PtLogLevel.Error,
                    Source = source,
                    Title = title,
                    LineNumber = lineNumber
                };
                logItem.SetException(exception);
                if (parameters != null && parameters.Length > 1)
                {
                    for (int i = 0; i < parameters.Length; i += 2)
                    {
                        try
                        {
                            logItem.AddParam(parameters[i], parameters[i + 1]);
                        }
                        catch (Exception)
                        {
                            //do not process numeber error
                        }
                    }
                }

                Log.AddInnerItem(logItem);
            }
            catch (Exception ex)
            {
                SecureLog(exception, GetStringLog(Log));
                SecureLog(ex, "PtMpkLoggerBase.Error");
            }
            return this;
        }

        public PtMpkLoggerBase Fatal(StringBuilder title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Fatal(title?.ToString(), null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Fatal(string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Fatal(title, null, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Fatal(Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Fatal(null, exception, source, lineNumber, parameters);
        }

        public PtMpkLoggerBase Fatal(Exception exception, string title, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            return Fatal(title, exception, source, lineNumber, parameters);
        }

        /// <summary>
        /// Same as Error but with Fatal level. The extra try around the loop does not change the
        /// result, because each pair already has its own catch.
        /// </summary>
        public PtMpkLoggerBase Fatal(string title, Exception exception, [CallerMemberName] string source = null, [CallerLineNumber] int lineNumber = 0, params string[] parameters)
        {
            try
            {
                PtLogItem logItem = new PtLogItem
                {
                    Level = PtLogLevel.Fatal,
                    Source = source,
                    Title = title,
                    LineNumber = lineNumber
                };
                logItem.SetException(exception);
                if (parameters != null && parameters.Length > 1)
                {
                    try
                    {
                        for (int i = 0; i < parameters.Length; i += 2)
                        {
                            try
                            {
                                logItem.AddParam(parameters[i], parameters[i + 1]);
                            }
                            catch (Exception)
                            {
                                //do not process numeber error
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }
                }
                Log.AddInnerItem(logItem);
            }
            catch (Exception ex)
            {
                SecureLog(exception, GetStringLog(Log));
                SecureLog(ex, "PtMpkLoggerBase.Fatal");
            }
            return this;
        }

        public PtMpkLoggerBase AddInnerItem(PtLogItem item)
        {
            Log.AddInnerItem(item);
            return this;
        }

        /// <summary>
        /// A null value is stored as an empty string. The list overload below passes values through
        /// unchanged.
        /// </summary>
        public PtMpkLoggerBase AddParams(string key, string value)
        {
            Log.AddParam(key, value ?? "");
            return this;
        }

        /// <summary>
        /// A null list is ignored; pairs are added in list order.
        /// </summary>
        public PtMpkLoggerBase AddParams(List<KeyValuePair<string, string>> parameters)
        {
            if (parameters == null) return this;

            for (int i = 0; i < parameters.Count; i++)
            {
                Log.AddParam(parameters[i].Key, parameters[i].Value);
            }
            return this;
        }


        public PtMpkLoggerBase SetDetails(string details)
        {
            Log.SetDetails(details);
            return this;
        }

        public PtMpkLoggerBase SetType(PtLogType logType)
        {
            Log.LogType = logType;
            return this;
        }

        public PtMpkLoggerBase SetShop(string shopNumber)
        {
            Log.ShopNumber = shopNumber;
            return this;
        }

        public PtMpkLoggerBase SetSource([CallerMemberName] string source = null)
        {
            Log.Source = source;
            return this;
        }

        public PtMpkLoggerBase SetReference(string referenceType, Guid? referenceUid)
        {
            Log.SetReference(referenceType, referenceUid);
            return this;
        }

        public PtMpkLoggerBase SetException(Exception exception)
        {
            Log.SetException(exception);
            return this;
        }

        /// <summary>
        /// Asks Log to recompute its statistics, then returns the Level that Log holds afterwards.
        /// </summary>
        public PtLogLevel UpdateStats()
        {
            Log.UpdateStats();
            return Log.Level;
        }

        public abstract void Send(string title = null, Exception exception = null, [CallerMemberName] string source = null, PtLogLevel? level = null, string referenceType = null, Guid? referenceUid = null, params string[] parameters);

        /// <summary>
        /// Used as the fallback when writing to Log fails, so an implementation should not depend
        /// on Log being valid.
        /// </summary>
        public abstract void SecureLog(Exception ex, string message);

        private static JsonSerializerSettings _jsonSerializerSettings = null;
        /// <summary>
        /// Created on first use and then shared by all instances through the static field.
        /// ReferenceLoopHandling.Ignore skips a reference that would loop back into the object
        /// graph instead of throwing during serialization.
        /// </summary>
        private static JsonSerializerSettings jsonSerializerSettings
        {
            get
            {
                if (_jsonSerializerSettings == null)
                {
                    _jsonSerializerSettings = new JsonSerializerSettings
                    {
                        Formatting = Formatting.Indented
                    };
                    _jsonSerializerSettings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
                }
                return _jsonSerializerSettings;
            }
        }

        /// <summary>
        /// Called from catch blocks, so it returns error text instead of throwing; an exception
        /// here would escape the catch.
        /// </summary>
        private string GetStringLog(object value)
        {
            if (value == null) return "null";
            try
            {
                string res = JsonConvert.SerializeObject(value, Formatting.Indented, jsonSerializerSettings);
                // Converts Windows line endings to "\n" so the output uses the same line breaks as
                // the details text added in Warn.
                res = res.Replace("\r\n", "\n");
                return res;
            }
            catch (Exception ex)
            {
                return $"GetStringLog Error\r\n {ex.Message}";
            }
        }
    }
}
