/*
 * Collects debug text in a static, numbered list and forwards messages to handlers of the shared
 * instance's OnTraceToUI event.
 */
using System.Diagnostics;
namespace LorlaRa.Client.PlatformsBase
{
    public class PlatformDebug
    {
        public delegate void TraceToUIDelegate(string message, bool newLine, params object[] args);

        public static List<string> LogList = new List<string>();
        public static bool EnableLogList { get; set; }


        public event TraceToUIDelegate OnTraceToUI;


        /// <summary>
        /// Calls to Trace and Exception are compiled only when the DEBUGs symbol is defined, and
        /// both bodies are empty.
        /// </summary>
        [Conditional("DEBUGs")]
        public static void Trace(string message, params object[] args)
        {
        }

        [Conditional("DEBUGs")]
        public static void Exception(Exception e, string message, params object[] args)
        {
        }

        static PlatformDebug instance;
        public static PlatformDebug Instance
        {
            get
            {
                if (instance == null)
                    instance = new PlatformDebug();
                return instance;
            }
        }


		public static void TraceToLogList(string message, bool newLine, params object[] args)
		{
			if (!EnableLogList)
				return;

            // wyczyszczenie listy
			if (string.IsNullOrWhiteSpace(message) & newLine)
			{
				LogList.Clear();
				return;
			}

			// A new line starts an entry numbered from the list size, so the third becomes
			// "003:msg". Otherwise the message is appended to the last entry after a comma: "a"
			// then "b" without newLine gives "001:a,b".
			if (newLine || LogList.Count == 0)
				LogList.Add($"{LogList.Count + 1:D03}:" + message);
			else
				LogList[LogList.Count - 1] = LogList[LogList.Count - 1] + "," + message;

		}

        /// <summary>
        /// Uses the instance field rather than Instance, so nothing is raised until Instance has
        /// been read once and a handler attached.
        /// </summary>
        public static void TraceToUI(string message, bool newLine, params object[] args)
        {
            instance?.OnTraceToUI?.Invoke(message, newLine, args);
        }        


    }
}
