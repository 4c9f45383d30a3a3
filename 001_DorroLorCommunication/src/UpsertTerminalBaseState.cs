/*
 * Request/response pairs for creating or replacing a terminal's stored state, one pair per
 * terminal kind. Each request sends a state object, and each reply returns one of the same type.
 * The base request holds only the obsolete Program field.
 */
using System;
using MelnoLia.CosmosDb.Mpk;

namespace DorroLor.Communication
{
    public class UpsertTerminalBaseStateRequest : BaseRequest
    {
        [Obsolete("Wywalone w V3")]
        public Programs? Program { get; set; }
    }

    /// <summary>
    /// Upserts a Talrenia terminal state.
    /// </summary>
    public class UpsertTalreniaTerminalStateRequest : UpsertTerminalBaseStateRequest
    {
        public MpkTalreniaTerminalState State { get; set; }
    }

    public class UpsertDownloaderTerminalStateRequest : UpsertTerminalBaseStateRequest
    {
        public MpkDownloaderTerminalState State { get; set; }
    }

    /// <summary>
    /// Declares no members; both typed upsert responses derive from it.
    /// </summary>
    public class UpsertTerminalStateBaseResponse : BaseResponse
    {
    }

    /// <summary>
    /// Returns the Talrenia terminal state.
    /// </summary>
    public class UpsertTalreniaTerminalStateResponse : UpsertTerminalStateBaseResponse
    {
        public MpkTalreniaTerminalState State { get; set; }
    }

    public class UpsertDownloaderTerminalStateResponse : UpsertTerminalStateBaseResponse
    {
        public MpkDownloaderTerminalState State { get; set; }
    }
}
