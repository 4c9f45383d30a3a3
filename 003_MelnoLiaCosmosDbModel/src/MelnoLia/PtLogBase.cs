/*
 * Models a log entry stored as a Cosmos document and partitioned by its solution name. Fluent
 * methods build it up from "name: value" parameters, inner items, exception text and a summary
 * level. Each builder returns the same instance so calls can be chained. Lists are created only on
 * first use, so a log without parameters or items keeps them null and, through the Ignore
 * handling, leaves them out of the JSON. UpdateStats derives item durations from successive dates,
 * so its results are current only when it runs after the last item is added. UpdateBaseProperties
 * copies one log onto another, merging lists instead of replacing them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    /// <summary>
    /// Główny log
    /// </summary>
    public class PtLogBase : CosmosDocument
    {
        /// <summary>
        /// The partition key is the member name of Solution, so all logs of one solution share a
        /// partition value.
        /// </summary>
        public override string PartitionKey => Solution.ToString();

        public DateTimeOffset Date { get; set; } = DateTimeOffset.Now; //ISO: "2019-05-23T11:19:10.0944381+02:00"
        /// <summary>
        /// StringEnumConverter writes Level as its member name rather than its number, and the
        /// other enum properties below are written the same way.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogLevel Level { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogType LogType { get; set; }
        /// <summary>
        /// With DefaultValue(null) and DefaultValueHandling.Ignore, a null Source is left out of
        /// the serialized JSON, and the same pair does this for each property below that carries
        /// it.
        /// </summary>
        [DefaultValue(null)]
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        public string Source { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Title { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogSolution Solution { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogProgram Program { get; set; }
        public string ProgramVersion { get; set; }
        [JsonConverter(typeof(StringEnumConverter))]
        public PtLogPlatform Platform { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string OSVersion { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Browser { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Device { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public bool? IsMobileDevice { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public Guid? ReferenceUid { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string ReferenceType { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string Details { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string InnerDetails { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string StackTrace { get; set; }
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<string> Parameters { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<PtLogItem> InnerItems { get; set; }

        /// <summary>
        /// Prepends, so the most recently inserted parameter comes first: InsertParam("Id", "5") on
        /// ["A: 1"] gives ["Id: 5", "A: 1"]. A null value yields "Id: ", because string
        /// concatenation treats null as empty.
        /// </summary>
        public PtLogBase InsertParam(string name, string value)
        {
            if (Parameters == null)
            {
                Parameters = new List<string>();
            }
            Parameters.Insert(0, name + ": " + value);
            return this;
        }

        /// <summary>
        /// Appends in call order, as the counterpart of InsertParam, using the same "name: value"
        /// format.
        /// </summary>
        public PtLogBase AddParam(string name, string value)
        {
            if (Parameters == null)
            {
                Parameters = new List<string>();
            }
            Parameters.Add(name + ": " + value);
            return this;
        }

        public PtLogBase AddInnerItem(PtLogItem item)
        {
            if (InnerItems == null)
            {
                InnerItems = new List<PtLogItem>();
            }
            InnerItems.Add(item);
            return this;
        }

        /// <summary>
        /// Records the exception on this log. It adds a parameter with the short type name, appends
        /// the full type name and message to Details, and appends the stack trace to StackTrace.
        /// Because text is appended, a second call adds to the earlier text instead of replacing
        /// it.
        /// </summary>
        public PtLogBase SetException(Exception exception)
        {
            if (exception == null)
            {
                return this; // Jeśli jest null to nie nadajemy żadnych wartości
            }
            AddParam("Exception type", exception.GetType().Name);
            if (exception is AggregateException aggregateException)
            {
                // Adds one inner item per direct inner exception, carrying its message and stack
                // trace.
                foreach (var item in aggregateException.InnerExceptions)
                {
                    var logItem = new PtLogItem()
                    {
                        Level = PtLogLevel.Error,
                        Title = $"AggregateException Item (Type: {item.GetType()})",
                        Details = item.Message,
                        StackTrace = item.StackTrace
                    };
                    this.AddInnerItem(logItem);
                }
                try
                {
                    // Flatten unwraps nested AggregateExceptions. For each result the whole
                    // InnerException chain is walked, adding an item for every exception with a
                    // non-empty message, so a direct inner exception can be recorded both here and
                    // by the loop above.
                    foreach (var item in aggregateException.Flatten().InnerExceptions)
                    {
                        Exception ex = item;
                        do
                        {
                            if (!String.IsNullOrEmpty(ex.Message))
                            {
                                var logItem = new PtLogItem()
                                {
                                    Level = PtLogLevel.Error,
                                    Title = $"AggregateException Flatten Item (Type: {ex.GetType()})",
                                    Details = ex.Message,
                                    StackTrace = ex.StackTrace
                                };
                                this.AddInnerItem(logItem);
                            }
                            ex = ex.InnerException;
                        }
                        while (ex != null);
                    }
                }
                catch (Exception ex2)
                {
                    // A failure while reading the flattened exceptions is logged as one more item
                    // instead of propagating, so this branch still goes on to fill Details.
                    var logItem = new PtLogItem()
                    {
                        Level = PtLogLevel.Error,
                        Title = $"AggregateException READ FLATTEN MESSAGE ERROR (Type: {ex2.GetType()})",
                        Details = ex2.Message,
                        StackTrace = ex2.StackTrace
                    };
                    this.AddInnerItem(logItem);
                }

                // Details gets "Exception type: <full type name>\r\n" followed by the message,
                // after any text already there.
                this.Details += "Exception type: " + exception?.GetType().ToString() + "\r\n";
                this.Details += exception?.Message;
                this.StackTrace += exception?.StackTrace;
            }
            else
            {
                this.Details += "Exception type: " + exception?.GetType().ToString() + "\r\n";
                this.Details += exception?.Message;
                this.StackTrace += exception?.StackTrace;
                // Only the non-aggregate branch gathers nested InnerException messages into
                // InnerDetails.
                this.SetInnerException(exception);
            }
            return this;
        }
        /// <summary>
        /// Walks the InnerException chain recursively, appending each nested message plus "\r\n" to
        /// InnerDetails. The outer exception's own message is not included here, and any exception
        /// thrown during the walk is swallowed.
        /// </summary>
        private void SetInnerException(Exception ex)
        {
            try
            {
                if (ex != null)
                {
                    if (ex.InnerException != null)
                    {
                        this.InnerDetails += ex.InnerException.Message + "\r\n";
                        this.SetInnerException(ex.InnerException);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Replaces Details only with a non-empty value, so null or "" keeps the current text.
        /// </summary>
        public PtLogBase SetDetails(string details)
        {
            if (!String.IsNullOrEmpty(details))
            {
                this.Details = details;
            }
            return this;
        }
        /// <summary>
        /// Set only reference Uid, reference type
        /// </summary>
        /// <param name="referenceType"></param>
        /// <param name="referenceUid"></param>
        /// <returns></returns>
        public PtLogBase SetReference(string referenceType, Guid? referenceUid)
        {
            // Each part is set only when supplied. Null or empty leaves the existing value, so
            // this method cannot clear a reference.
            if (!String.IsNullOrEmpty(referenceType))
            {
                this.ReferenceType = referenceType;
            }
            if (referenceUid.HasValue)
            {
                this.ReferenceUid = referenceUid.Value;
            }
            return this;
        }

        /// <summary>
        /// Switch Log summary level to 'level' (for example when some error is detected)
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public PtLogBase SwitchTo(PtLogLevel level)
        {
            // Every SwitchTo overload forwards to PrivateSwitchTo, passing null for the arguments
            // it omits.
            PrivateSwitchTo(level, null, null, null);
            return this;
        }
        /// <summary>
        /// Switch Log summary level to 'level' (for example when some error is detected)
        /// </summary>
        /// <param name="level"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public PtLogBase SwitchTo(PtLogLevel level, string title)
        {
            PrivateSwitchTo(level, title, null, null);
            return this;
        }
        /// <summary>
        /// Switch Log summary level to 'level' (for example when some error is detected)
        /// </summary>
        /// <param name="level"></param>
        /// <param name="title"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public PtLogBase SwitchTo(PtLogLevel level, string title, Exception ex)
        {
            PrivateSwitchTo(level, title, null, ex);
            return this;
        }
        /// <summary>
        /// Switch Log summary level to 'level' (for example when some error is detected)
        /// </summary>
        /// <param name="level"></param>
        /// <param name="title"></param>
        /// <param name="details"></param>
        /// <returns></returns>
        public PtLogBase SwitchTo(PtLogLevel level, string title, string details)
        {
            PrivateSwitchTo(level, title, details, null);
            return this;
        }
        /// <summary>
        /// Switch Log summary level to 'level' (for example when some error is detected)
        /// </summary>
        /// <param name="level"></param>
        /// <param name="title"></param>
        /// <param name="details"></param>
        /// <param name="ex"></param>
        /// <returns></returns>
        public PtLogBase SwitchTo(PtLogLevel level, string title, string details, Exception ex)
        {
            PrivateSwitchTo(level, title, details, ex);
            return this;
        }
        /// <summary>
        /// Always sets Level to the given value, even when it is lower than the current one. With a
        /// non-blank title, the title, details and exception go into a new inner item and this
        /// log's own Details stay untouched. Without a title, the exception and details are applied
        /// to this log directly.
        /// </summary>
        private PtLogBase PrivateSwitchTo(PtLogLevel level, string title, string details, Exception ex)
        {
            this.Level = level;
            if (!String.IsNullOrWhiteSpace(title))
            {
                var item = new PtLogItem()
                {
                    Title = title,
                    Level = level,
                    Details = details,
                }
                .SetException(ex); // Dodajemy wyjątek
                this.AddInnerItem(item);
            }
            else
            {
                if (ex != null)
                {
                    this.SetException(ex);
                }
                if (!String.IsNullOrEmpty(details))
                {
                    if (String.IsNullOrEmpty(this.Details))
                    {
                        this.Details = details;
                    }
                    else
                    {
                        // Further details are appended after "\r\n " so earlier text is kept: "A"
                        // and then "B" gives "A\r\n B".
                        this.Details += "\r\n " + details;
                    }
                }
            }
            return this;
        }

        /// <summary>
        /// Update:
        /// - Duration values
        /// - Log summary level
        /// </summary>
        public void UpdateStats()
        {
            // With no inner items, durations and Level are left as they are.
            if (this.InnerItems != null && this.InnerItems.Count > 0)
            {
                for (int i = 0; i < this.InnerItems.Count; i++)
                {
                    // Each item's Duration is the gap since the previous item, and the first is
                    // measured from the log's Date. A log at 10:00:00 with items at 10:00:02 and
                    // 10:00:05 gives 2s and 3s.
                    if (i == 0)
                    {
                        this.InnerItems[i].Duration = this.InnerItems[i].Date.Subtract(this.Date);
                    }
                    else
                    {
                        this.InnerItems[i].Duration = this.InnerItems[i].Date.Subtract(this.InnerItems[i - 1].Date);
                    }
                    // Steps are timed only when there are at least two; a single step is left
                    // untouched. Each step's Duration is the gap since the previous step, and the
                    // first is measured from its item's Date.
                    if (this.InnerItems[i].Steps != null && this.InnerItems[i].Steps.Count > 1)
                    {
                        for (int j = 0; j < this.InnerItems[i].Steps.Count; j++)
                        {
                            if (j == 0)
                            {
                                this.InnerItems[i].Steps[j].Duration = this.InnerItems[i].Steps[j].Date.Subtract(this.InnerItems[i].Date);
                            }
                            else
                            {
                                this.InnerItems[i].Steps[j].Duration = this.InnerItems[i].Steps[j].Date.Subtract(this.InnerItems[i].Steps[j - 1].Date);
                            }
                        }
                        // The item's Duration then grows by the span of its steps. An item at
                        // 10:00:05 with a 3s gap and steps at 10:00:06 and 10:00:09 ends with 3s +
                        // 4s = 7s.
                        this.InnerItems[i].Duration += this.InnerItems[i].Steps.Last().Date.Subtract(this.InnerItems[i].Date);
                    }
                }
                // Level becomes the highest item level by enum order. This replaces whatever
                // SwitchTo set, even when that level was higher.
                Level = this.InnerItems.Max(x => x.Level);
            }
        }

        /// <summary>
        /// Update destination properties with source (parameters and inner items are merged)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static void UpdateBaseProperties(PtLogBase source, PtLogBase destination)
        {
            // Scalar fields, including Details and null values, are overwritten from source.
            // StackTrace and InnerDetails are appended instead.
            destination.Date = source.Date;
            destination.Level = source.Level;
            destination.LogType = source.LogType;
            destination.Source = source.Source;
            destination.Title = source.Title;
            destination.Solution = source.Solution;
            destination.Program = source.Program;
            destination.ProgramVersion = source.ProgramVersion;
            destination.Platform = source.Platform;
            destination.OSVersion = source.OSVersion;
            destination.Browser = source.Browser;
            destination.Device = source.Device;
            destination.IsMobileDevice = source.IsMobileDevice;
            destination.ReferenceUid = source.ReferenceUid;
            destination.ReferenceType = source.ReferenceType;
            destination.Details = source.Details;
            destination.StackTrace += source.StackTrace;
            destination.InnerDetails += source.InnerDetails;
            if (source.Parameters != null && source.Parameters.Count > 0)
            {
                if (destination.Parameters == null)
                {
                    destination.Parameters = new List<string>();
                }
                // Each source parameter missing from destination, by string equality, is inserted
                // at index 0, so the new ones end up ahead of destination's and in reverse order.
                // Source ["a","b"] onto ["c"] gives ["b","a","c"], and a repeated source entry is
                // added once.
                foreach (var sourceParameter in source.Parameters)
                {
                    if (!destination.Parameters.Any(x => x.Equals(sourceParameter)))
                    {
                        destination.Parameters.Insert(0, sourceParameter);
                    }
                }
            }
            if (source.InnerItems != null && source.InnerItems.Count > 0)
            {
                if (destination.InnerItems == null)
                {
                    destination.InnerItems = new List<PtLogItem>();
                }
                foreach (var sourceInnerItem in source.InnerItems)
                {
                    // Inner items merge the same way, with presence decided by PtLogItem's Equals.
                    if (!destination.InnerItems.Any(x => x.Equals(sourceInnerItem)))
                    {
                        destination.InnerItems.Insert(0, sourceInnerItem);
                    }
                }
            }
        }
    }
}
