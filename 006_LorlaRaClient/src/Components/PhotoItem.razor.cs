/*
 * Renders a grid photo tile: a click on the image invokes OnImageClick, and a click on the check
 * icon invokes OnCheckClick. ShouldRender re-renders only when a value combining IsSelected,
 * Corrupted and the BlobUrl hash differs from the one stored at the last allowed render. Because
 * the image loads lazily, only the tile markup is built here.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using LorlaRa.Client.Services;
using DorroLor.Communication;
using CommunityToolkit.Maui.Views;
using MelnoLia.BlazorComponents.Components;
using CommunityToolkit.Maui;
using Microsoft.JSInterop;

using AppModels = LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.PlatformsBase;


namespace LorlaRa.Client.Components
{
    public class PhotoItem : ComponentBase
    {
        [Parameter]
        public AppModels.Photo Photo { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public EventCallback OnCheckClick { get; set; }

        [Parameter]
        public EventCallback OnImageClick { get; set; }

        protected override bool ShouldRender()
        {

            // Blazor skips this method on the first render, so the stored hash matters only for
            // later renders.
            CheckShouldRender();
            return IsShouldRender;
        }

        protected void CheckShouldRender()
        {
            int hash = GetHash();
            if(CompareHash != hash)
            {
                // Stored only on a change, so CompareHash matches what is currently on screen.
                this.CompareHash = hash;
                IsShouldRender = true;
            }
            else
            {
                IsShouldRender = false;
            }
        }

        /// <summary>
        /// The prefix is -1 plus one for each true flag, and the URL hash (or 1 when null) is added
        /// to it. Example: not selected, corrupted, URL hash 100 gives prefix 0 and a result of
        /// 100. The same URL with only IsSelected true also gives 100.
        /// </summary>
        protected int GetHash()
        {
            int hash = 1;
            int prefix = -1;
            prefix = prefix + (Photo.IsSelected ? 1 : 0);
            prefix = prefix + (Photo.Corrupted ? 1 : 0);
            hash = Photo.BlobUrl?.GetHashCode() ?? 1;
            hash = prefix + hash;
            return hash;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Id);
            builder.AddAttribute(2, "class", "col-4 ptl-photo-tile");
            // Lets the browser skip layout and paint for tiles that are off screen.
            builder.AddAttribute(3, "style", "content-visibility: auto;");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "ratio ratio-1x1 ptl-photo " + (Photo.Corrupted ? "ptl-photo-corrupted" : ""));
            builder.OpenElement(6, "img");
            builder.AddAttribute(7, "src", Photo.BlobUrl);
            builder.AddAttribute(8, "class", "ptl-photo-img");
            builder.AddAttribute(9, "loading", "lazy");
            // Only the image itself invokes OnImageClick; the tile div has no click handler.
            builder.AddAttribute(10, "onclick", OnImageClick);
            builder.CloseElement();
            builder.CloseElement();
            // The icon is a sibling of the square frame inside the tile, not drawn inside the
            // image.
            if (Photo.IsSelected)
            {
                builder.OpenComponent<PtIcon>(11);
                builder.AddComponentParameter(12, "Class", "ptl-icon-selected");
                builder.AddComponentParameter(13, "Src", PtMaterialIcons.CheckCircle);
                // Passed to PtIcon as its OnClick, so selection is toggled through the icon rather
                // than the image.
                builder.AddComponentParameter(14, "OnClick", EventCallback.Factory.Create(this, OnCheckClick));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<PtIcon>(15);
                builder.AddComponentParameter(16, "Class", "ptl-icon-unselected");
                builder.AddComponentParameter(17, "Src", PtMaterialIcons.RadioButtonUnchecked);
                builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, OnCheckClick));
                builder.CloseComponent();
            }
            builder.CloseElement();
        }

        /// <summary>
        /// Starts at -1 with rendering allowed, so the first compared hash is checked against -1.
        /// </summary>
        protected int CompareHash { get; set; } = -1;
        protected bool IsShouldRender { get; set; } = true;
    }
}
