/*
 * Four fixed string keys for shop, order, file name without extension and file extension. They are
 * static readonly, so they are never reassigned after type initialization.
 */
using DorroLor.Communication;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Shared.Communication;
public static class FileCommunicationBase
{
    public static readonly string ShopNumber = "Shop";
    public static readonly string OrderUid = "Order";
    public static readonly string FileNameWithoutExtension = "FileNameNoExt";
    public static readonly string FileExtension = "FileExt";
}
