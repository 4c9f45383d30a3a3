/*
 * Builds one structured log entry for JSON storage and turns it into readable text. Callers chain
 * the setters, which each return the same instance: SwitchTo changes the level and can add a step,
 * an exception and details at once. SetException copies exception messages, stack traces and
 * inner-exception chains into Details, StackTrace and InnerDetails. GetAsMessage renders the
 * accumulated state as a multi-line block, taking the entry's position from the owning PtLogBase.
 * Lists and text fields start null and are created or appended to on first use.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtLogItem
    {
        #region Properties
        /// <summary>
        /// With DefaultValueHandling.Ignore, Newtonsoft.Json omits a property whose value equals
        /// its DefaultValue, so unset fields here and below take no space in the stored document.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public Guid? Uid { get; set; }

        /// <summary>
        /// Serialized as the enum member's name rather than its number.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogLevel Level { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Source { get; set; }

        /// <summary>
        /// A zero value counts as unset and is left out of the JSON.
        /// </summary>
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(0)]
        public int LineNumber { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Title { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Details { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string InnerDetails { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<string> Parameters { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string StackTrace { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<PtLogStepItem> Steps { get; set; }

        /// <summary>
        /// Duration and Date have no ignore rule, so they are always written.
        /// </summary>
        public TimeSpan Duration { get; set; }

        /// <summary>
        /// Stamped with the local time when the instance is created; deserialization overwrites it
        /// with the stored value.
        /// </summary>
        public DateTimeOffset Date { get; set; } = DateTimeOffset.Now;
        #endregion

        #region Constructor
        public PtLogItem()
        {
        }
        /// <summary>
        /// The title goes into Title, not into Steps, unlike the title passed to SwitchTo.
        /// </summary>
        public PtLogItem(string title, PtLogLevel level = PtLogLevel.Trace)
        {
            Title = title;
            SetLevel(level);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Stores each parameter as a single "name: value" string, so repeated names are kept as
        /// separate entries.
        /// </summary>
        public PtLogItem AddParam(string name, string value)
        {
            if (Parameters == null)
            {
                Parameters = new List<string>();
            }
            Parameters.Add(name + ": " + value);
            return this;
        }
        /// <summary>
        /// The compiler fills lineNumber with the caller's source line when the argument is
        /// omitted.
        /// </summary>
        public PtLogItem AddStep(string title, string details = null, [CallerLineNumber] int lineNumber = 0)
        {
            if (Steps == null)
            {
                Steps = new List<PtLogStepItem>();
            }

            Steps.Add(new PtLogStepItem() { Title = title, Details = details, LineNumber = lineNumber });
            return this;
        }

        /// <summary>
        /// The time is appended to the last step's Details; for 1 h 2 min 3 s 45 ms the text is "
        /// (T: 01 02:03:045)". Hours use TotalHours, so durations over a day still show the full
        /// count. With no steps nothing happens.
        /// </summary>
        public PtLogItem AddTimeToLastStep(TimeSpan time)
        {
            var last = Steps?.LastOrDefault();
            if (last != null)
            {
                last.Details += $" (T: {(int) time.TotalHours:D2} {time.Minutes:D2}:{time.Seconds:D2}:{time.Milliseconds:D3})";
            }
            return this;
        }

        public PtLogItem SwitchTo(PtLogLevel level)
        {
            PrivateSwitchTo(level);
            return this;
        }
        public PtLogItem SwitchTo(PtLogLevel level, string title)
        {
            PrivateSwitchTo(level, title);
            return this;
        }
        public PtLogItem SwitchTo(PtLogLevel level, string title, Exception ex)
        {
            PrivateSwitchTo(level, title, null, ex);
            return this;
        }
        public PtLogItem SwitchTo(PtLogLevel level, string title, string details)
        {
            PrivateSwitchTo(level, title, details);
            return this;
        }
        public PtLogItem SwitchTo(PtLogLevel level, string title, string details, Exception ex)
        {
            PrivateSwitchTo(level, title, details, ex);
            return this;
        }

        /// <summary>
        /// Exception handling runs before details are merged. For an exception "boom" and details
        /// "ctx" on an empty entry, Details becomes "boom\r\n ctx".
        /// </summary>
        private PtLogItem PrivateSwitchTo(PtLogLevel level, string title = null, string details = null, Exception ex = null)
        {
            Level = level;
            if (!string.IsNullOrWhiteSpace(title))
            {
                // A step added here records the line of this call inside this method, not the line
                // of the original SwitchTo caller.
                AddStep(title);
            }
            if (ex != null)
            {
                SetException(ex);
            }
            if (!string.IsNullOrEmpty(details))
            {
                if (string.IsNullOrEmpty(this.Details))
                {
                    this.Details = details;
                }
                else
                {
                    this.Details = this.Details + "\r\n " + details;
                }
            }
            return this;
        }

        /// <summary>
        /// A null exception leaves the entry unchanged. Messages and stack traces are appended to
        /// existing text, so several calls accumulate.
        /// </summary>
        public PtLogItem SetException(Exception exception)
        {
            if (exception == null)
            {
                return this;
            }

            AddParam("Exception type", exception.GetType().Name);

            // An aggregate gets two listings: first each direct inner exception with its index,
            // then every flattened exception with its whole InnerException chain.
            if (exception is AggregateException aggregateException)
            {
                Details += exception.Message;
                StackTrace = StackTrace + exception.StackTrace;
                for (var i = 0; i < aggregateException.InnerExceptions.Count; i++)
                {
                    var innerException = aggregateException.InnerExceptions[i];
                    InnerDetails += $"(index: {i}) {innerException?.Message} \r\n \r\n";
                }

                InnerDetails += "\r\n\r\n\r\n Flatten Messages:";
                // Errors while flattening or walking the chains are caught and recorded in
                // InnerDetails, so the entry built so far is kept.
                try
                {
                    foreach (var innerException in aggregateException.Flatten().InnerExceptions)
                    {
                        var e = innerException;
                        do
                        {
                            if (!string.IsNullOrEmpty(e.Message))
                            {
                                InnerDetails += "\r\n \r\n " + e.Message;
                            }
                            e = e.InnerException;

                        } while (e != null);
                    }
                }
                catch (Exception ex)
                {
                    InnerDetails += "\r\n r\n READ FLATTEN MESSAGE ERROR: " + ex.Message;
                }

            }
            else
            {
                Details += exception.Message;
                StackTrace = StackTrace + exception.StackTrace;
                SetInnerException(exception);
            }
            return this;
        }

        /// <summary>
        /// Walks the InnerException chain recursively and writes one message per line, outermost
        /// first. Any failure is swallowed.
        /// </summary>
        private void SetInnerException(Exception ex)
        {
            try
            {
                if (ex != null && ex.InnerException != null)
                {
                    InnerDetails = InnerDetails + ex.InnerException.Message + "\r\n";
                    SetInnerException(ex.InnerException);
                }
            }
            catch (Exception)
            {
            }
        }

        public PtLogItem SetSource(string source)
        {
            Source = source;
            return this;
        }

        /// <summary>
        /// Replaces Details rather than appending to it, and ignores null or empty input so
        /// existing text is kept.
        /// </summary>
        public PtLogItem SetDetails(string details)
        {
            if (!string.IsNullOrEmpty(details))
            {
                Details = details;
            }

            return this;
        }
        public PtLogItem SetLevel(PtLogLevel level)
        {
            Level = level;
            return this;
        }

        /// <summary>
        /// The header index is this item's position in logBase.InnerItems, or 0 when that list is
        /// null.
        /// </summary>
        public string GetAsMessage(PtLogBase logBase)
        {
            var sb = new StringBuilder();

            sb.AppendLine();
            sb.AppendLine($"{Level} (index: {logBase.InnerItems?.IndexOf(this) ?? -0} / date: {Date})");

            if (!string.IsNullOrEmpty(Title)) sb.AppendLine($"Title: {Title}");

            if (!string.IsNullOrEmpty(Source))
            {
                sb.AppendLine($"Source: {Source} {(LineNumber > 0 ? $"(Line: {LineNumber})" : "")}");
            }
            if (LineNumber != 0)
            {
                sb.AppendLine($"Source: {LineNumber}");
            }

            if (Parameters != null)
            {
                sb.AppendLine("Parameters:");
                // Parameters are joined with "\n", giving one "name: value" per line.
                sb.AppendLine($"{string.Join("\n", Parameters)}");
            }

            if (!string.IsNullOrEmpty(Details)) sb.AppendLine($"Details: {Details}");

            if (!string.IsNullOrEmpty(StackTrace))
                sb.AppendLine($"StackTrace: {StackTrace}");

            // Each step line shows its line number only when it is positive, and its Duration in
            // every case.
            if (Steps?.Count > 0)
            {
                sb.AppendLine("Steps:");
                foreach (var step in Steps)
                {
                    if (!string.IsNullOrEmpty(step.Details))
                    {
                        sb.AppendLine($"\t{step.Title} - {step.Details} ({(step.LineNumber > 0 ? $"Line: {step.LineNumber}," : "")} Duration: {step.Duration})");
                    }
                    else
                    {
                        sb.AppendLine($"\t{step.Title} ({(step.LineNumber > 0 ? $"Line: {step.LineNumber}," : "")} Duration: {step.Duration})");
                    }

                }
            }

            sb.AppendLine($"Duration: {Duration}");

            return sb.ToString();
        } 
        #endregion
    }
}
