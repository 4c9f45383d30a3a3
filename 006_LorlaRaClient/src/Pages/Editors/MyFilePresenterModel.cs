/*
 * Wraps an OrderResource with a selection flag a list can toggle, and builds its image link
 * through the resource's GetLink at File128 size unless another is given.
 */
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Editors;

public class MyFilePresenterModel
{
    public bool IsSelected { get; set; }
    public OrderResource PhotoOrder { get; set; }

    public MyFilePresenterModel(OrderResource photoOrder)
    {
        PhotoOrder = photoOrder; 
    }

    public string GetImageSrc(string storageUri, OrderResourceSize size = OrderResourceSize.File128)
    {
        return PhotoOrder.GetLink(size, storageUri, false);
    }
}
