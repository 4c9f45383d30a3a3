using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Interfaces;

public class MpkBaseTerminalInfo
{
    // static name of terminal (e.g. kiosk1 or universal_sticker)
    public string TerminalName { get; set; }

    // number of terminal (1000, 1001 ...)
    public int TerminalNumber { get; set; }

    // number of shop (e.g. PTSK8888)
    public string ShopNumber { get; set; }

    // token of user on phone that scan qr code
    public string Token { get; set; }

    // Guid of location. Can by null
    public Guid? Location { get; set; }
}

/// <summary>
/// Adds no members; it exists only as a distinct type.
/// </summary>
public class MpkDownloaderTerminalInfo : MpkBaseTerminalInfo
{
    // descendant added only for view in mongodb (mobile parameters)
}

public class TalreniaTerminalInfo : MpkBaseTerminalInfo
{
    // simple country code 2 char (e.g. cs)
    public string CountryIsoCode { get; set; }

    // postcode for location (if exist)
    public string PostCode { get; set; }

    // city for location (if exist)
    public string City { get; set; }

    // address for location (if exist)
    public string Address { get; set; }

    // description for location (if exist)
    public string Description { get; set; }

    // availability as text (if exist)
    public string Availability { get; set; }

    // gps location for location (if exist)
    public GpsLocation GpsLocation { get; set; } = new();
}
