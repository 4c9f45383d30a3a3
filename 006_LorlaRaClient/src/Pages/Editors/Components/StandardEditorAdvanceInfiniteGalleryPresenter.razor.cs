/*
 * Blazor component that shows editor items as a horizontal strip which can be scrolled by grabbing
 * it. After the first render it attaches the grab-to-scroll script, and on each parameter change
 * it asks the script to bring the current item into view. A click selects an item only when the
 * mouse-up X position equals the recorded mouse-down X position, so dragging the strip does not
 * select anything. The per-instance Uid is passed to every script call as this strip's key.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ZXing;
using Radzen.Blazor;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using MelnoLia.CosmosDb.Model.Mpk;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public partial class StandardEditorAdvanceInfiniteGalleryPresenter : ComponentBase, IAsyncDisposable
    {
        /// <summary>
        /// https://www.syncfusion.com/faq/blazor/javascript-interop/how-to-call-javascript-functions-from-net
        /// </summary>
        [Inject]
        public IJSRuntime JsRuntime { get; set; }

        [Inject]
        public SessionService SessionService { get; set; }

        [Parameter]
        public EditorStandard EditorStandard { get; set; }

        [Parameter]
        public Guid? CurrentItem { get; set; }


        [Parameter]
        public EventCallback<EditorStandardItem> OnSelect { get; set; }


        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                try
                {

                    // Waits 200 ms before attaching the script, and logs any failure instead of
                    // throwing it.
                    await Task.Delay(200);
                    await JsRuntime.InvokeVoidAsync("LorlaRaFunctions.InjectHorizontalScrollOnGrab", Uid.ToString());
                }
                catch (Exception e)
                {
                    PtMpkLogger.Create("Error on inject Javascript - horizontal scroll on grab", SessionService, 
                        source: $"{nameof(StandardEditorAdvanceInfiniteGalleryPresenter)}.{nameof(OnAfterRenderAsync)}")
                        .SetException(e)
                        .Send();
                }
            }
            
            
        }

        public async ValueTask DisposeAsync()
        {

        }

        /// <summary>
        /// Created once per component instance, so each gallery on a page sends its own key to the
        /// script.
        /// </summary>
        private Guid Uid { get; set; }  = Guid.NewGuid();
        private MouseEventArgs MouseDownItemArgs { get; set; }=  null;

        protected override Task OnParametersSetAsync()
        {
            if (CurrentItem.HasValue)
            {
                try
                {
                    // The call is not awaited, so this method returns without waiting for the
                    // scroll to finish.
                    JsRuntime.InvokeVoidAsync("LorlaRaFunctions.HorizontalScrollOnGrabScrollToElementIfNotVisible", Uid.ToString(),$"img_{CurrentItem.Value}");

                }
                catch (Exception e)
                {
                }

            }
            return base.OnParametersSetAsync();
        }

        private void OnMouseDown(EditorStandardItem editorStandardItem, MouseEventArgs args)
        {
            MouseDownItemArgs = args;
        }

        private void OnMouseUp (EditorStandardItem editorStandardItem, MouseEventArgs args)
        {
            // Compares only X positions. For example, down at 120 and up at 120 selects the item,
            // while up at 180 is a drag. With no recorded mouse-down, the null does not match.
            if (MouseDownItemArgs?.ClientX == args?.ClientX)
            {
                OnSelect.InvokeAsync(editorStandardItem);
            }
        }
    }
}
