/*
 * Resolves an image source string into Src from a ResourceLink, an MpkResource or a plain
 * ResourceUrl, using the injected SessionService to build links for the first two. OnInitialized
 * rejects a component given both a ResourceLink and an MpkResource. OnParametersSetAsync runs on
 * every parameter update and recomputes Src only when the resource identifier differs from the one
 * cached in CompareValue.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model;
namespace LorlaRa.Client.Components.Base;

public class ResourceImageBase : ComponentBase
{
    #region properties

    [Inject]
    protected SessionService SessionService { get; set; }

    [Parameter]
    public string ClassDiv { get; set; }

    [Parameter]
    public string StyleDiv { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public ResourceSize ResourceSize { get; set; }

    [Parameter]
    public ResourceLink ResourceLink { get; set; }

    [Parameter]
    public MpkResource MpkResource { get; set; }

    [Parameter]
    public string ResourceUrl { get; set; }

    [Parameter]
    public bool HideNoContentImage { get; set; } = false;

    [Parameter]
    public bool Visible { get; set; } = true;

    protected string Src { get; set; }

    private Guid CompareValue { get; set; }
    #endregion

    #region protected Methods

    /// <summary>
    /// The conflict check runs only once, at first initialization, and throws a bare Exception.
    /// </summary>
    protected override void OnInitialized()
    {
        if (ResourceLink != null && MpkResource != null)
        {
            throw new Exception();
        }

        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (ResourceLink != null)
        {
            // Storing the identifier before the await lets a later parameter update with the same
            // resource skip the link lookup.
            if (CompareValue != ResourceLink.ResourceUId)
            {
                CompareValue = ResourceLink.ResourceUId;
                this.Src = await this.SessionService.GetLinkAsync(ResourceLink, ResourceSize, false);
            }
        }
        else
        {
            if (!string.IsNullOrWhiteSpace(ResourceUrl))
            {
                this.Src = this.ResourceUrl;
            }
        }

        // This runs after the ResourceLink branch, so a new MpkResource identifier overwrites any
        // Src that ResourceUrl set above.
        if (MpkResource != null)
        {
            if (CompareValue != MpkResource.Uid)
            {
                CompareValue = MpkResource.Uid;
                this.Src = this.SessionService.GetLink(MpkResource, this.ResourceSize, false);
            }
        }

        await base.OnParametersSetAsync();
    }

    #endregion
}
