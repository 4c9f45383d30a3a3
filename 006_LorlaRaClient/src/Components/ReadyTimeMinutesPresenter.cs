/*
 * Component that takes a ReadyTimeMinutes parameter and builds a render tree with no content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Components;

public class ReadyTimeMinutesPresenter : ComponentBase
{
    [Parameter]
    public ReadyTimeMinutes ReadyTimeMinutes { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
    }
}
