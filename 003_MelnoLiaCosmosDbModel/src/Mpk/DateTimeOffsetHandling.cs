/*
 * Wrappers that let XmlSerializer write a DateTimeOffset. XmlDateTimeOffset round-trips the value
 * as element text in the "o" format. XmlLocalDateTime writes four culture-formatted local date and
 * time strings, and its setters discard whatever is read back.
 */
using System;
using System.Xml.Serialization;

namespace MelnoLia.CosmosDb.Model.Mpk {
    public class XmlDateTimeOffset {
        public XmlDateTimeOffset() { }

        public XmlDateTimeOffset(DateTimeOffset dto) {
            Value = dto;
        }

        /// <summary>
        /// A DateTime converts implicitly to DateTimeOffset: the Utc kind gets a zero offset, while
        /// Local and Unspecified get the machine's local offset.
        /// </summary>
        public XmlDateTimeOffset(DateTime dateTime) {
            Value = dateTime;
        }

        [XmlIgnore]
        public DateTimeOffset Value { get; set; }

        [XmlText]
        public string ValueAsString {
            get => Value.ToString("o");
            // Reading uses DateTimeOffset.Parse, which throws on text it cannot parse.
            set => Value = DateTimeOffset.Parse(value);
        }
    }

    public class XmlLocalDateTime {
        public XmlLocalDateTime() { }

        public XmlLocalDateTime(DateTimeOffset dto) {
            Value = dto;
        }

        public XmlLocalDateTime(DateTime dateTime) {
            Value = dateTime;
        }

        [XmlIgnore]
        public DateTimeOffset Value { get; set; }

        public string ShortDate {
            get => Value.LocalDateTime.ToShortDateString();
            set { }
        }

        public string ShortTime {
            get => Value.LocalDateTime.ToShortTimeString();
            set { }
        }

        public string LongDate {
            get => Value.LocalDateTime.ToLongDateString();
            set { }
        }

        public string LongTime {
            get => Value.LocalDateTime.ToLongTimeString();
            set { }
        }
    }
}
