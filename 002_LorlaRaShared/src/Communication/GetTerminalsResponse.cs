using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication
{
    /// <summary>
    /// The terminal list may be null when nothing could be returned, so check it before iterating.
    /// </summary>
    public class GetTerminalsResponse : BaseResponse
    {
        /// <summary>
        /// Dane mogą być Null jak się nie uda nic zwrócić.
        /// </summary>
        public List<TalreniaTerminalInfo> Terminals { get; set; }
    }
}
