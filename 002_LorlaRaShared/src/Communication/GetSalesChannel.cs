using DorroLor.Communication;
using LorlaRa.Shared.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Generic;

namespace LorlaRa.Shared.Communication;
public class GetSalesChannelRequest : BaseRequest
{
    // true for extended info (in normal request it is not use)
    public bool ExtendedList { get; set; }
    public MpkBrand Brand { get; set; }
    /// <summary>
    /// Nullable but defaults to false, so an omitted value means non-debug.
    /// </summary>
    public bool? DebugMode { get; set; } = false;
}

public class GetSalesChannelResponse : BaseResponse
{
    /// <summary>
    /// Items are sent before or after their Init* calls depending on the server, so Display* fields
    /// may be empty.
    /// </summary>
    public List<SalesChannelSearchListItem> SearchSalesChannelList { get; set; }
}
