/*
 * Decides whether a log entry goes to Cosmos DB. It drops entries at Info level or lower and
 * entries matching three known error texts.
 */
using MelnoLia.CosmosDb.Model.MelnoLia;
using System;
using System.Linq;


namespace MelnoLia.Common
{
    public static class CommonLogSettings
    {
        /// <summary>
        /// A writable process-wide value with a default of 500.
        /// </summary>
        public static int CosmosDbConnectionCancellationToken = 500;

        public static bool AllowSendToCosmos(PtMpkLog log)
        {
            var result = true;

            // Joining the parameters with commas lets the search find the exception name in any
            // element. A null or empty list yields false instead of throwing.
            var is403 = log.Parameters?.Count > 0 && string.Join(",", log.Parameters).Contains("System.UnauthorizedAccessException", StringComparison.InvariantCultureIgnoreCase);
            var is429 = !string.IsNullOrEmpty(log.Details) && log.Details.Contains("Retry settings can be adjusted in ClientOptions.Retry", StringComparison.InvariantCultureIgnoreCase);
            var is408 = !string.IsNullOrEmpty(log.Details) && log.Details.Contains("cosmosdb-tsg-request-timeout", StringComparison.InvariantCultureIgnoreCase);
            if (is403 || is429 || is408)
            {
                return false;
            }

            // This test depends on PtLogLevel's numeric order: Info and every level with a value
            // not above it are never sent.
            if (log.Level <= PtLogLevel.Info)
            {
                return false;
            }

            return result;
        }
    }
}
