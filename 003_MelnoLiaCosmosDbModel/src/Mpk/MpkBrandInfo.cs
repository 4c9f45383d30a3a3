/*
 * Fixed brand descriptors giving program name and sender address for each brand; the private
 * constructor stops outside code from calling new, and Get maps a brand to its static instance.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class MpkBrandInfo
{
    private MpkBrandInfo(){}

    [JsonConverter(typeof(StringEnumConverter))]
    public MpkBrand Brand { get; set; }

    public string? ProgramName { get; set; }
    public string? EmailAddress { get; set; }

    public static readonly MpkBrandInfo Mpk = new()
    {
        ProgramName = "Mobile Photo Kiosk",
        EmailAddress = "no-reply@mobilephotokiosk.example",
        Brand = MpkBrand.MPK
    };


    public static readonly MpkBrandInfo Lanralin = new()
    {
        ProgramName = "Lanralin",
        EmailAddress = "no-reply@lanralin.example",
        Brand = MpkBrand.Lanralin
    };

    public static readonly MpkBrandInfo Talrenia = new()
    {
        ProgramName = "Talrenia",
        EmailAddress = "no-reply@talrenia.example",
        Brand = MpkBrand.Talrenia
    };
        
    public static MpkBrandInfo Get(MpkBrand brand)
    {
        switch (brand)
        {
            case MpkBrand.MPK:
                return Mpk;
            case MpkBrand.Lanralin:
                return Lanralin;
            case MpkBrand.Talrenia:
                return Talrenia;
            default:
                // Any brand value other than the three listed throws, so a newly added enum member
                // needs its own case here.
                throw new Exception($"Unsupported Brand={brand}");
        }
    }
}
