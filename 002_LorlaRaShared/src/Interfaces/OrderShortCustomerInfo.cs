/*
 * Builds short customer-facing summaries of an order, its products and its sales channel from
 * Seller and OrderProduct records. Each of the two small classes has an empty constructor for
 * serializers and a copying constructor that takes only the fields it needs from its source
 * record. OrderShortCustomerInfo has no constructor logic and is filled one property at a time.
 * Its OrderSalesChannel property holds the channel summary.
 */
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Interfaces;
public class OrderSalesChannelShortCustomerInfo
{
    public string Name { get; set; }

    public Guid SalesChannelUId { get; set; }

    /// <summary>
    /// The empty constructor lets a serializer create an instance and then set each property.
    /// </summary>
    public OrderSalesChannelShortCustomerInfo() { }

    /// <summary>
    /// Copies only the name and the channel id; a null seller throws NullReferenceException.
    /// </summary>
    public OrderSalesChannelShortCustomerInfo(Seller seller)
    {
        Name = seller.Name;
        SalesChannelUId = seller.SalesChannelId;
    }
}

public class OrderProductShortCustomerInfo
{
    public string Name { get; set; }

    public string OptionNames { get; set; }

    public decimal Value { get; set; }

    public int Quantity { get; set; }

    public OrderProductShortCustomerInfo() { }

    public OrderProductShortCustomerInfo(OrderProduct product)
    {
        Name = product.ProductName;
        // Adds a space after each comma for display, so "Red,XL" becomes "Red, XL". A null
        // OptionNames throws NullReferenceException.
        OptionNames = product.OptionNames.Replace(",", ", ");
        Value = product.Value;
        Quantity = product.Quantity;
    }
}

public class OrderShortCustomerInfo
{
    /// <summary>
    /// Each instance gets a new Guid. JsonIgnore keeps it out of JSON in both directions, so a
    /// deserialized copy gets its own value, not the sender's.
    /// </summary>
    [JsonIgnore]
    public Guid HtmlId { get; set; } = Guid.NewGuid();
    public string ShopNumber { get; set; }

    public string OrderNumber { get; set; }

    public int SalesChannelFriendlyId { get; set; }

    public Guid OrderUId { get; set; }

    public string SystemId { get; set; }

    public MpkBrand Brand { get; set; }

    public DateTimeOffset OrderDate { get; set; }

    public string CurrencySymbol { get; set; }

    public string CurrencyCode { get; set; }

    public OrderStatus OrderStatus { get; set; }

    public PaymentStatus PaymentStatus { get; set; }
    public decimal ProductsValue { get; set; }

    public decimal BaseChargeValue { get; set; }

    public string BaseChargeTitle { get; set; }

    public string DeliveryMethodName { get; set; }

    public string DeliveryProvider { get; set; }

    public decimal DeliveryCost { get; set; }

    public decimal DiscountValue { get; set; }

    public decimal TotalValue { get; set; }

    public decimal? VatRate { get; set; }

    public decimal TotalVatValue { get; set; }

    public bool IsStorageUriExists { get; set; }

    public OrderSalesChannelShortCustomerInfo OrderSalesChannel { get; set; }

    public int ProductsCount { get; set; }
}
