/*
 * Two Cosmos document shapes carry culture-specific HTML text with a validity window. PtDocument
 * is partitioned by the name of its SolutionCode and defaults DateExpired to NoLimitDate, so it
 * stays active unless an expiry is set. Both derive a CultureInfo from the part of Culture before
 * any ';'.
 */
using System;
using System.Globalization;
using System.Xml.Serialization;
using Newtonsoft.Json;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
	public class DocumentCultureString
	{
		public string Culture { get; set; }
		public string HtmlText { get; set; }
		public DateTimeOffset DateStart { get; set; }
		public DateTimeOffset DateExpired { get; set; }

		[JsonIgnore]
		[XmlIgnore]
		public CultureInfo CultureInfo
		{
			get
			{
				// Only the text before the first ';' names the culture, so "it-IT;x" gives it-IT.
				// A new CultureInfo is built on each read, and none is stored or serialized.
				if (Culture.Contains(";"))
				{
					return new CultureInfo(Culture.Substring(0, Culture.IndexOf(';')));
				}
				else
				{
					return new CultureInfo(Culture);
				}
			}
		}
	}

	public class PtDocument : CosmosDocument
	{
		/// <summary>
		/// StringEnumConverter stores SolutionCode as its name, so the partition key equals the
		/// stored text.
		/// </summary>
		public override string PartitionKey => SolutionCode.ToString();

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public SolutionCodes SolutionCode { get; set; }

		[JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
		public DocumentTypes DocumentType { get; set; }

		public static DateTimeOffset NoLimitDate = new DateTimeOffset(9999, 01, 01, 0, 0, 0, new TimeSpan(0, 0, 0, 0));

		public string Culture { get; set; }
		public string HtmlText { get; set; }
		public DateTimeOffset DateCreate { get; set; }
		public DateTimeOffset DateStart { get; set; }
		public DateTimeOffset DateExpired { get; set; } = NoLimitDate;


		/// <summary>
		/// Only DateExpired is checked; DateStart plays no part in this.
		/// </summary>
		[JsonIgnore]
		[XmlIgnore]
		public bool IsActive => DateExpired >= DateTimeOffset.Now;

		[JsonIgnore]
		[XmlIgnore]
		public CultureInfo CultureInfo
		{
			get
			{
                if (Culture.Contains(";")) {
                    return new CultureInfo(Culture.Substring(0, Culture.IndexOf(';')));
                } else {
                    return new CultureInfo(Culture);
                }
			}
		}
	}

}
