/*
 * Builds the seller details stored on an order from a sales channel and its shop. Identity and
 * display name always come from the channel. Address, tax and contact data come from the channel's
 * own seller record when it is enabled and present, and from the shop's company otherwise. Blank
 * time zones on a custom seller are filled from the company.
 */
using System;

namespace MelnoLia.CosmosDb.Model.Mpk;

public class Seller
{
    public Guid SalesChannelId { get; set; }

    /// <summary>
    /// Stays -1 only with the parameterless constructor, or with a channel whose FriendlyId is -1.
    /// </summary>
    public int SalesChannelFriendlyId { get; set; } = -1;

    public string Name { get; set; }

    public string CompanyName { get; set; }

    public string Address { get; set; }

    public string PostCode { get; set; }

    public string City { get; set; }

    public string CountryIsoCode { get; set; }

    public string VatID { get; set; }

    public string Phone { get; set; }

    public string Email { get; set; }

    public string TimeZoneDbId { get; set; }

    public string TimeZoneWindowsId { get; set; }

    public Seller() { }

    /// <summary>
    /// salesChannel must not be null. shop.Company is read in the fallback branch, and also
    /// whenever a custom seller lacks a time zone.
    /// </summary>
    public Seller(SalesChannel salesChannel, MpkShop shop)
    {
        this.SalesChannelId = salesChannel.Uid;
        this.SalesChannelFriendlyId = salesChannel.FriendlyId;
        // ExternalName is used whenever it is non-null, even if it is empty.
        this.Name = salesChannel.ExternalName ?? salesChannel.Name;

        // UseCustomSeller alone is not enough; without a Seller record the company data is used.
        if (salesChannel.UseCustomSeller && salesChannel.Seller != null)
        {
            this.CompanyName = salesChannel.Seller.CompanyName;
            this.Address = salesChannel.Seller.Address;
            this.PostCode = salesChannel.Seller.PostCode;
            this.City = salesChannel.Seller.City;
            this.CountryIsoCode = salesChannel.Seller.CountryIsoCode;
            this.VatID = salesChannel.Seller.VatID;
            this.Phone = salesChannel.Seller.Phone;
            this.Email = salesChannel.Seller.Email;
            this.TimeZoneDbId = salesChannel.Seller.TimeZoneDbId;
            this.TimeZoneWindowsId = salesChannel.Seller.TimeZoneWindowsId;
            //Set seller timezone if it is not set
            if (string.IsNullOrEmpty(this.TimeZoneDbId))
                this.TimeZoneDbId = shop.Company.TimeZoneDbId;
            // Each time zone id is filled on its own, so a custom seller can keep its own Windows
            // id while taking the company's database id.
            if (string.IsNullOrEmpty(this.TimeZoneWindowsId))
                this.TimeZoneWindowsId = shop.Company.TimeZoneWindowsId;
        }
        else
        {
            this.CompanyName = shop.Company.CompanyName;
            this.Address = shop.Company.Address;
            this.PostCode = shop.Company.PostCode;
            this.City = shop.Company.City;
            this.CountryIsoCode = shop.Company.CountryIsoCode;
            this.VatID = shop.Company.VatID;
            this.Phone = shop.Company.Phone;
            this.Email = shop.Company.Email;
            this.TimeZoneDbId = shop.Company.TimeZoneDbId;
            this.TimeZoneWindowsId = shop.Company.TimeZoneWindowsId;
        }
    }
}
