/*
 * Request and response shapes for uploading terminal log batches. A shared base holds only the
 * obsolete Program field. Two subclasses differ only in the entry type their Logs list holds.
 */
using System;
using System.Collections.Generic;

namespace DorroLor.Communication
{
    public class AddTerminalLogBaseRequest : BaseRequest
    {
        [Obsolete("Wywalone w V3")]
        public Programs? Program { get; set; }
    }

    /// <summary>
    /// Sends a batch of Talrenia terminal log entries.
    /// </summary>
    public class AddTalreniaTerminalLogRequest : AddTerminalLogBaseRequest
    {
        /// <summary>
        /// Logs has no initializer, so it stays null unless the sender fills it.
        /// </summary>
        public List<MelnoLia.CosmosDb.Mpk.TalreniaTerminalLogEntry> Logs { get; set; }
    }

    public class AddDownloaderTerminalLogRequest : AddTerminalLogBaseRequest
    {
        public List<MelnoLia.CosmosDb.Mpk.MpkDownloaderTerminalLogEntry> Logs { get; set; }
    }

    public class AddTerminalLogResponse : BaseResponse
    {
        public int Result { get; set; }
    }
}
