/*
 * Holds the order resources that were picked, as a nullable list.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Editors;

public class MyFilesDialogResult
{
    public List<OrderResource>? SelectedOrderResource { get; set; }
}
