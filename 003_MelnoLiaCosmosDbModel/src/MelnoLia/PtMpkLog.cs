/*
 * Extends the log with a shop number, an order id and session parameters, renders the whole log as
 * readable text, and merges one such log into another. The builder methods here return the base
 * type, so a chain that continues after them reaches only base members. GetAsMessage asks every
 * inner item to render itself against this log. UpdateProperties reuses the base merge and then
 * applies the same rules to the added fields.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class PtMpkLog : PtLogBase
    {
        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public string ShopNumber { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public Guid? OrderUid { get; set; }

        [JsonProperty(DefaultValueHandling = DefaultValueHandling.Ignore)]
        [DefaultValue(null)]
        public List<string> SessionParameters { get; set; }

        /// <summary>
        /// Prepends "name: value" the way InsertParam does, but into SessionParameters.
        /// </summary>
        public PtLogBase InsertSessionParam(string name, string value)
        {
            if (SessionParameters == null)
            {
                SessionParameters = new List<string>();
            }
            SessionParameters.Insert(0, name + ": " + value);
            return this;
        }

        /// <summary>
        /// Appends to SessionParameters in call order, creating the list on first use.
        /// </summary>
        public PtLogBase AddSessionParam(string name, string value)
        {
            if (SessionParameters == null)
            {
                SessionParameters = new List<string>();
            }
            SessionParameters.Add(name + ": " + value);
            return this;
        }

        /// <summary>
        /// Assigns the value even when it is null, which clears the shop number.
        /// </summary>
        public PtLogBase SetShop(string shopNumber)
        {
            this.ShopNumber = shopNumber;
            return this;
        }

        /// <summary>
        /// Lines appear in a fixed order, and optional lines are skipped when all of their values
        /// are empty. The Solution, Program and Platform lines always print. List entries are
        /// joined with "\n", whereas AppendLine ends lines with Environment.NewLine.
        /// </summary>
        public string GetAsMessage()
        {
            var sb = new StringBuilder();
            sb.AppendLine($"{this.Level} ({this.Date})");
            if (!String.IsNullOrEmpty(this.Source))
            {
                sb.AppendLine($"Source: {this.Source}");
            }
            if (!String.IsNullOrEmpty(this.Title))
            {
                sb.AppendLine($"Title: {this.Title}");
            }
            // Printed when either value is present, with the missing one shown blank.
            if (!String.IsNullOrEmpty(this.ShopNumber) || OrderUid.HasValue)
            {
                sb.AppendLine($"ShopNumber: {this.ShopNumber} / OrderUid: {OrderUid}");
            }
            sb.AppendLine($"Solution: {this.Solution}");
            sb.AppendLine($"Program: {this.Program} (v. {this.ProgramVersion})");
            sb.AppendLine($"Platform: {this.Platform} / OsVersion: {this.OSVersion} / Browser: {this.Browser}");
            if (!String.IsNullOrEmpty(this.Device) || IsMobileDevice.HasValue)
            {
                sb.AppendLine($"Device: {this.Device} / IsMobileDevice: {this.IsMobileDevice}");
            }
            if (!String.IsNullOrEmpty(this.ReferenceType) || ReferenceUid.HasValue)
            {
                sb.AppendLine($"ReferenceType: {this.ReferenceType} / ReferenceUid: {this.ReferenceUid}");
            }
            if (this.SessionParameters != null)
            {
                sb.AppendLine("SessionParameters:");
                sb.AppendLine($"{String.Join("\n", this.SessionParameters)}");
            }
            if (this.Parameters != null)
            {
                sb.AppendLine("Parameters:");
                sb.AppendLine($"{String.Join("\n", this.Parameters)}");
            }
            if (!String.IsNullOrEmpty(this.Details))
            {
                sb.AppendLine($"Details: {this.Details}");
            }
            if (!String.IsNullOrEmpty(this.StackTrace))
            {
                sb.AppendLine($"StackTrace: {this.StackTrace}");
            }
            if (this.InnerItems != null && this.InnerItems.Count > 0)
            {
                sb.AppendLine();
                // Each item renders with this log passed as its context.
                this.InnerItems.ForEach(x => sb.AppendLine(x.GetAsMessage(this)));
                // Total duration runs from this log's Date to the last item's Date, whether or not
                // UpdateStats has run. A log at 10:00:00 whose last item is at 10:00:07 prints
                // 00:00:07.
                sb.AppendLine($"\nTotal Duration: {this.InnerItems.Last().Date.Subtract(this.Date)}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Update destination properties with source (session parameters are merged)
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public static void UpdateProperties(PtMpkLog source, PtMpkLog destination)
        {
            // After the base merge, ShopNumber and OrderUid are overwritten even with null.
            // Session parameters merge like the base Parameters: missing entries are inserted at
            // the front, in reverse order.
            UpdateBaseProperties(source, destination);
            destination.ShopNumber = source.ShopNumber;
            destination.OrderUid = source.OrderUid;

            if (source.SessionParameters != null && source.SessionParameters.Count > 0)
            {
                if (destination.SessionParameters == null)
                {
                    destination.SessionParameters = new List<string>();
                }
                foreach (var sourceParameter in source.SessionParameters)
                {
                    if (!destination.SessionParameters.Any(x => x.Equals(sourceParameter)))
                    {
                        destination.SessionParameters.Insert(0, sourceParameter);
                    }
                }
            }
        }
    }

}
