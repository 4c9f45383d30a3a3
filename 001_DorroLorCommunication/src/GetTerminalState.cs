/*
 * Request for a terminal's stored state and two typed replies, one for Talrenia terminals and one
 * for downloader terminals. The request carries only the obsolete Program field.
 */
using System;

namespace DorroLor.Communication
{
    public class GetTerminalStateRequest : BaseRequest
    {
        [Obsolete("Wywalone w V3")]
        public Programs? Program { get; set; }
    }

    public class GetTerminalStateBaseResponse : BaseResponse
    {
    }

    /// <summary>
    /// Talrenia terminal state as stored.
    /// </summary>
    public class GetTalreniaTerminalStateResponse : GetTerminalStateBaseResponse
    {
        public MelnoLia.CosmosDb.Mpk.MpkTalreniaTerminalState State { get; set; }
    }

    public class GetDownloaderTerminalStateResponse : GetTerminalStateBaseResponse
    {
        public MelnoLia.CosmosDb.Mpk.MpkDownloaderTerminalState State { get; set; }
    }
}
