/*
 * Builds one album tile by hand in the render tree: a column div holding a clickable square cover
 * image, the album name and, for albums with photos, the photo count. The image gets an element id
 * derived from the album's list position. Clicks on the cover are forwarded to the parent through
 * OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.PlatformsBase;

namespace LorlaRa.Client.Components;

public class AlbumItem : ComponentBase
{
    [Parameter]
    public Album Album { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    private string Id { get; set; }

    private bool IsObserverSet { get; set; } = false;

    protected override void OnInitialized()
    {
        // Runs once per component instance, so Album must already be set. A later change of Album
        // does not update the id. For example, IndexOnList 7 gives "AI_7".
        Id = $"AI_{Album.IndexOnList}";
        base.OnInitialized();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await base.OnAfterRenderAsync(firstRender);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Album tile
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "col-4 ptl-album-tile");
        builder.AddAttribute(2, "style", "content-visibility: auto;");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "ptl-album-tile-container");

        // Clickable cover image
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "ratio ratio-1x1 ptl-album");
        // Passing the EventCallback as the onclick attribute makes the whole cover area invoke the
        // parent's handler.
        builder.AddAttribute(7, "onclick", OnClick);
        builder.OpenElement(8, "img");
        builder.AddAttribute(9, "id", Id);
        // With no representative photo the value is null instead of throwing.
        builder.AddAttribute(10, "src", Album.RepresentativePhoto?.BlobUrl);
        builder.AddAttribute(11, "class", "ptl-album-img");
        builder.CloseElement();
        builder.CloseElement();

        // Album name
        builder.OpenElement(12, "span");
        builder.AddAttribute(13, "class", "ptl-album-name");
        builder.AddContent(14, Album.Name);
        builder.CloseElement();

        // Number of photos, only when the album is not empty
        if (Album.PhotosInAlbum > 0)
        {
            // The sequence numbers inside the conditional are fixed, so the diff can match this
            // span whether or not it was rendered before.
            builder.OpenElement(15, "span");
            builder.AddAttribute(16, "class", "ptl-album-quantity");
            builder.AddContent(17, Album.PhotosInAlbum);
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }
}
