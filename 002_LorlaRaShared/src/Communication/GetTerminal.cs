/*
 * Messages for reading and updating a terminal record, which comes in two kinds: a TalreniaStation
 * or an AlvarixDownloader. Each kind has its own subclass of an empty base request or response, so
 * the class chosen fixes the terminal type. GetTerminalResponse is an obsolete variant that holds
 * only a TalreniaStation. GetTerminalRequest has no fields of its own.
 */
using MelnoLia.CosmosDb.Model.Alvarix;
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication
{
    public class GetTerminalRequest : BaseRequest
    {
    }

    [Obsolete("Zmiana klasy przy V3")]
    public class GetTerminalResponse : BaseResponse
    {
        public TalreniaStation Terminal { get; set; }
    }

    public abstract class GetBaseTerminalResponse : BaseResponse
    {
    }
    public class GetTalreniaTerminalResponse : GetBaseTerminalResponse
    {
        public TalreniaStation Terminal { get; set; }
    }

    public class GetDownloaderTerminalResponse : GetBaseTerminalResponse
    {
        public AlvarixDownloader Terminal { get; set; }
    }

    //UpdateTerminal
    public class UpdateTerminalBaseRequest : BaseRequest
    {
    }

    public class UpdateTalreniaTerminalRequest : UpdateTerminalBaseRequest
    {
        public TalreniaStation Terminal { get; set; }
    }

    public class UpdateDownloaderTerminalRequest : UpdateTerminalBaseRequest
    {
        public AlvarixDownloader Terminal { get; set; }
    }

    public class UpdateTerminalBaseResponse : BaseResponse
    {
    }

    /// <summary>
    /// The update responses name their field NewTerminal, while the update requests use Terminal.
    /// </summary>
    public class UpdateTalreniaTerminalResponse : UpdateTerminalBaseResponse
    {
        public TalreniaStation NewTerminal { get; set; }
    }

    public class UpdateDownloaderTerminalResponse : UpdateTerminalBaseResponse
    {
        public AlvarixDownloader NewTerminal { get; set; }
    }
}
