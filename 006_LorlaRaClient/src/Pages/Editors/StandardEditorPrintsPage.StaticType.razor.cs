/*
 * Gives this editor page a static handle on its own runtime type, readable without creating a page
 * instance.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Components;
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Interfaces;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using ZXing;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
{
    /// <summary>
    /// Static readonly, so it is set once when the class initializes and cannot be reassigned.
    /// </summary>
    public static readonly System.Type StaticType = typeof(StandardEditorPrintsPage);
}
