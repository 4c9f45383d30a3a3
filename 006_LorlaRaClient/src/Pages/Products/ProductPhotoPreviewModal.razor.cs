/*
 * Shows a product's main image, its additional images and an optional extra preview as one list in
 * a modal, with a large view, previous and next arrows and a strip of thumbnails. The IsActive
 * parameter drives it. While it is true, OnParametersSet rebuilds the list and selects the entry
 * at Index. When it turns false, the setter notifies IsActiveChanged and then runs the close path
 * that raises OnClose. The arrow and thumbnail handlers only move DisplayCurrent within the list
 * that OnParametersSet built.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Products
{
    public class ProductPhotoPreviewModal : ComponentBase
    {
        [Inject] private Services.SessionService SessionService { get; set; }

        [Parameter] public EventCallback OnClose { get; set; }
        /// <summary>
        /// Unchanged values return early, so the write-back from the inner modal's IsActiveChanged
        /// does not raise events a second time. On a switch to false, isActive is already false
        /// when OnCloseClick runs, so that call goes straight to OnClose instead of coming back
        /// here.
        /// </summary>
        [Parameter] public bool IsActive { 
            get => isActive;
            set
            {
                if(value == isActive) return;
                
                isActive = value;
                if(IsActiveChanged.HasDelegate)
                    IsActiveChanged.InvokeAsync(isActive);
                
                if(!isActive)
                    OnCloseClick();
            }
        }
        
        [Parameter] public EventCallback<bool> IsActiveChanged { get; set; }
        
        [Parameter] public MpkProduct Product { get; set; }
        
        [Parameter] public int Index { get; set; }
        [Parameter] public ResourceLink AdditionalPreview { get; set; }

        private bool isActive;
        
        private ResourceLinks DisplayItems { get; set; }
        private ResourceLink DisplayCurrent { get; set; }
        
        private bool CanShow { get; set; }
        
        /// <summary>
        /// While the modal is active, this only clears IsActive. The setter then calls this method
        /// again with isActive false, and that second call raises OnClose. So a close click raises
        /// OnClose once, through the setter.
        /// </summary>
        private async Task OnCloseClick()
        {
            if (IsActive)
            {
                IsActive = false;
                return;
            }
            if (OnClose.HasDelegate)
                OnClose.InvokeAsync();
        }

        /// <summary>
        /// CanShow stays false while the list is rebuilt, so BuildModalContent renders nothing in
        /// between. The order is fixed: main image, then additional images, then AdditionalPreview
        /// last. For example, with two additional images and a preview the list has four entries,
        /// and an Index of 3 selects the preview.
        /// </summary>
        protected override void OnParametersSet()
        {
            try
            {
                CanShow = false;
                if (IsActive)
                {
                    DisplayItems = new ResourceLinks { Product.Image };
                    if (Product.AdditionalImages?.Count > 0)
                        DisplayItems.AddRange(Product.AdditionalImages);
                    if(AdditionalPreview != null)
                        DisplayItems.Add(AdditionalPreview);
                    // If Index is past the end, DisplayCurrent is not reassigned and keeps its
                    // previous value. For example, with Count 4 an Index of 4 fails the first
                    // test.
                    if (DisplayItems.Count - 1 >= Index && DisplayItems.Count >= Index)
                        DisplayCurrent = DisplayItems[Index];
                }

                CanShow = true;
                base.OnParametersSet();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductPhotoPreviewModal.OnParametersSet -> throw an unexpected exception.", ex, "OnParametersSet");
                throw;
            }
        }

        /// <summary>
        /// The index comes from the thumbnail loop, so it lies within DisplayItems as rendered.
        /// </summary>
        private async Task OnThumbnailClick(int index)
        {
            DisplayCurrent = DisplayItems[index];
        }

        /// <summary>
        /// The position is found with IndexOf on DisplayCurrent. At position 0, or when
        /// DisplayCurrent is not in the list (IndexOf -1 gives -2), the view wraps to the last
        /// item.
        /// </summary>
        private async Task OnPrev()
        {
            try
            {
                var currentIndex = DisplayItems.IndexOf(DisplayCurrent);
                if (DisplayItems.Count - 1 >= currentIndex - 1 && currentIndex - 1 >= 0)
                    DisplayCurrent = DisplayItems[currentIndex - 1];
                else
                    DisplayCurrent = DisplayItems.Last();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductPhotoPreviewModal.OnPrev -> throw an unexpected exception.", ex, "OnPrev");
                throw;
            }
        }
        
        /// <summary>
        /// At the last position the view wraps to the first item. For example, with Count 3 at
        /// index 2 it goes back to index 0. If DisplayCurrent is not found, IndexOf gives -1, so
        /// index 0 is chosen as well.
        /// </summary>
        private async Task OnNext()
        {
            try
            {
                var currentIndex = DisplayItems.IndexOf(DisplayCurrent);
                if (DisplayItems.Count - 1 >= currentIndex + 1)
                    DisplayCurrent = DisplayItems[currentIndex + 1];
                else
                    DisplayCurrent = DisplayItems.First();
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("ProductPhotoPreviewModal.OnNext -> throw an unexpected exception.", ex, "OnNext");
                throw;
            }
        }

        /// <summary>
        /// IsActive is passed down to MpkModal, and its IsActiveChanged writes back through this
        /// component's setter, so a close from inside the modal follows the same path as the
        /// parameter.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptl-image-preview-modal");

            builder.OpenComponent<Components.MpkModal>(2);
            builder.AddComponentParameter(3, "OnClose", EventCallback.Factory.Create(this, OnCloseClick));
            builder.AddComponentParameter(4, "IsActive", IsActive);
            builder.AddComponentParameter(5, "IsActiveChanged", EventCallback.Factory.Create<bool>(this, value => IsActive = value));
            builder.AddComponentParameter(6, "ChildContent", (RenderFragment)BuildModalContent);
            builder.CloseComponent();

            builder.CloseElement();
        }

        private void BuildModalContent(RenderTreeBuilder builder)
        {
            // Nothing is drawn until OnParametersSet has finished building DisplayItems.
            if (!CanShow)
                return;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptl-image-preview-modal-content");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "ptl-image-main");

            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "ptl-image-main-content");
            builder.OpenComponent<Components.ResourceImage>(6);
            builder.AddComponentParameter(7, "ClassDiv", "ptl-image-main-obj");
            builder.AddComponentParameter(8, "ResourceLink", DisplayCurrent);
            builder.AddComponentParameter(9, "ResourceSize", ResourceSize.File2048);
            builder.CloseComponent();
            builder.CloseElement();

            // The arrows appear only when there is more than one image to step through.
            if (DisplayItems.Count > 1)
            {
                builder.OpenElement(10, "a");
                builder.AddAttribute(11, "class", "ptl-image-main-prev");
                builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnPrev));
                builder.AddMarkupContent(13, "&#10094;");
                builder.CloseElement();

                builder.AddMarkupContent(14, " ");

                builder.OpenElement(15, "a");
                builder.AddAttribute(16, "class", "ptl-image-main-next");
                builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnNext));
                builder.AddMarkupContent(18, "&#10095;");
                builder.CloseElement();
            }

            builder.CloseElement();

            if (DisplayItems.Count > 1 || AdditionalPreview != null)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "ptl-image-thumbnails");

                for (var i = 0; i < DisplayItems.Count; i++)
                {
                    // The loop variable is copied so that each click lambda captures its own index
                    // rather than the final value of i.
                    var thumbnailIndex = i;
                    // The active class marks the thumbnail of the displayed image, and the last
                    // class marks the final entry. For example, with three items and
                    // DisplayCurrent at index 2, the third thumbnail gets both classes.
                    var thumbnailClass = "ptl-image-thumbnail-obj"
                        + (DisplayItems.IndexOf(DisplayCurrent) == thumbnailIndex ? " ptl-image-thumbnail-obj-active" : "")
                        + (DisplayItems.Count - 1 == thumbnailIndex ? " ptl-image-thumbnail-obj-last " : "");

                    builder.OpenComponent<Components.ResourceImage>(21);
                    builder.AddComponentParameter(22, "ClassDiv", thumbnailClass);
                    builder.AddComponentParameter(23, "ResourceLink", DisplayItems[i]);
                    builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, () => OnThumbnailClick(thumbnailIndex)));
                    builder.AddComponentParameter(25, "ResourceSize", ResourceSize.File256);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }
    }
}
