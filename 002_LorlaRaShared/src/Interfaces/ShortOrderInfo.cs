/*
 * A settable record of order fields: dates, customer contact data, identifiers, file count, and
 * order and storage status. It has no logic of its own and is filled property by property.
 */
using MelnoLia.CosmosDb.Model.Mpk;
using System;

namespace LorlaRa.Shared.Interfaces;
public class ShortOrderInfo
{
    public DateTimeOffset OrderDate { get; set; }

    public string Email { get; set; }

    public int FilesCount { get; set; }

    public string FirstName { get; set; }

    public string CustomerPhone { get; set; }

    public Guid Uid { get; set; }

    /// <summary>
    /// HoldTime is a DateTime with no offset, while OrderDate is a DateTimeOffset.
    /// </summary>
    public DateTime HoldTime { get; set; }

    public string LastName { get; set; }

    public string OrderNumber { get; set; }

    public Guid SalesChannelId { get; set; }

    public string ShopNumber { get; set; }

    public int BfCosts { get; set; }

    public OrderStatus OrderStatus { get; set; }

    public StorageStatus StorageStatus { get; set; }

    public bool IsReadyToDownload_V3 { get; set; }

    public string ETag { get; set; }
}
