/*
 * Renders a full-size photo tile with a selected or unselected check icon. ShouldRender skips
 * re-rendering unless a value built from IsSelected, Corrupted and BlobUrl has changed since the
 * last render. A click anywhere on the tile invokes OnCheckClick.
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
    public class FullPhotoItem : ComponentBase
    {
        [Parameter]
        public AppModels.Photo Photo { get; set; }

        [Parameter]
        public string Id { get; set; }

        [Parameter]
        public EventCallback OnCheckClick { get; set; }

        [Parameter]
        public EventCallback OnImageClick { get; set; }

        /// <summary>
        /// Blazor does not call this for the first render, so the hash only controls later renders.
        /// </summary>
        protected override bool ShouldRender()
        {

            CheckShouldRender();
            return IsShouldRender;
        }

        protected void CheckShouldRender()
        {
            // CompareHash is updated only when the value differs, so it always holds the value
            // from the last render that was allowed.
            int hash = GetHash();
            if (CompareHash != hash)
            {
                this.CompareHash = hash;
                IsShouldRender = true;
            }
            else
            {
                IsShouldRender = false;
            }
        }

        /// <summary>
        /// -1, plus 1 for selected, plus 1 for corrupted, plus the BlobUrl hash, or 1 when the URL
        /// is null. Example: selected, not corrupted, no URL gives -1 + 1 + 0 + 1 = 1. The flags
        /// are summed, so selected-only and corrupted-only give the same value.
        /// </summary>
        protected int GetHash()
        {
            // Reset on each call, so CacheHash only ever holds the latest computed value.
            CacheHash = -1;
            CacheHash = CacheHash + (Photo.IsSelected ? 1 : 0);
            CacheHash = CacheHash + (Photo.Corrupted ? 1 : 0);
            CacheHash = CacheHash + (Photo.BlobUrl?.GetHashCode() ?? 1);
            return CacheHash;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", Id);
            builder.AddAttribute(2, "class", "d-flex align-items-center justify-content-center w-100 h-100 ptl-full-photo-tile");
            builder.AddAttribute(3, "style", "content-visibility: auto;");
            // The handler sits on the outer div, so clicks on the image and on the icon also
            // invoke OnCheckClick.
            builder.AddAttribute(4, "onclick", OnCheckClick);
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "ptl-full-photo " + (Photo.Corrupted ? "ptl-full-photo-corrupted" : ""));
            builder.OpenElement(7, "img");
            builder.AddAttribute(8, "src", Photo.BlobUrl);
            builder.AddAttribute(9, "class", "ptl-photo-img");
            builder.AddAttribute(10, "loading", "lazy");
            builder.CloseElement();
            // The icon reflects IsSelected; a change of it alters the hash and so allows a
            // re-render.
            if (Photo.IsSelected)
            {
                builder.OpenComponent<PtIcon>(11);
                builder.AddComponentParameter(12, "Class", "ptl-full-icon-selected");
                builder.AddComponentParameter(13, "Src", PtMaterialIcons.CheckCircle);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<PtIcon>(14);
                builder.AddComponentParameter(15, "Class", "ptl-full-icon-unselected");
                builder.AddComponentParameter(16, "Src", PtMaterialIcons.RadioButtonUnchecked);
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Both start at -1, so the first ShouldRender call is compared against -1.
        /// </summary>
        protected int CacheHash { get; set; } = -1;
        protected int CompareHash { get; set; } = -1;
        protected bool IsShouldRender { get; set; } = true;
    }
}
