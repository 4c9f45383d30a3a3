/*
 * Renders one square album photo tile and loads its image only when asked from JavaScript. After
 * the first render, a photo with no BlobUrl is registered through
 * AlbumPhotoObserverFunctions.Create, which receives the element Id and a .NET reference. Through
 * that reference JavaScript calls LoadImage. LoadImage reads the image into a URL, stores it on
 * Photo, re-renders and unregisters the Id. OnInitialized must run first, because it creates the
 * reference and the Id that the later calls use. DisposeAsync unregisters the Id again and
 * releases the reference.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using LorlaRa.Client.PlatformsBase;

namespace LorlaRa.Client.Components
{
    public class AlbumPhotoItem : ComponentBase, IAsyncDisposable
    {

        [Inject]
        private IJSRuntime JSRuntime { get; set; }

        [Parameter]
        public Photo Photo { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        /// <summary>
        /// Handed to JavaScript so it can call the [JSInvokable] methods; released only in
        /// DisposeAsync.
        /// </summary>
        private DotNetObjectReference<AlbumPhotoItem> dotNetReference { get; set; }

        /// <summary>
        /// Built from Photo.IndexInAlbum, so index 7 gives "API_7"; it is both the img id and the
        /// key passed to Create and Remove.
        /// </summary>
        private string Id { get; set; }

        protected override void OnInitialized()
        {
            dotNetReference = DotNetObjectReference.Create(this);
            // Computed once, so Photo must already be set here, and a later Photo with another
            // index keeps the old Id.
            Id = $"API_{Photo.IndexInAlbum}";
            base.OnInitialized();
        }

        protected override Task OnParametersSetAsync()
        {
            return base.OnParametersSetAsync();
        }

        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);
            if (firstRender)
            {
                // Photos that already have a URL are never registered, so LoadImage is not
                // expected for them.
                if (string.IsNullOrEmpty(Photo.BlobUrl))
                {
                    await JSRuntime.InvokeVoidAsync("AlbumPhotoObserverFunctions.Create", dotNetReference, Id);
                }
            }
        }
        [JSInvokable]
        public async Task Test(string log)
        {
            
        }

        [JSInvokable]
        public async Task LoadImage()
        {
            ImageReadStream imageStream = new ImageReadStream();
            try
            {
                // Checked again so a repeated call after the URL is set skips loading but still
                // reaches Remove below.
                if (string.IsNullOrWhiteSpace(Photo.BlobUrl))
                {
                    imageStream.Initialize(Photo, Gallery.Instance, true);
                    string url = "";
                    try
                    {
                        // The whole stream is read into one buffer and sent as a single base64
                        // string.
                        byte[] bytes = new byte[imageStream.Length];
                        imageStream.Seek(0, System.IO.SeekOrigin.Begin);
                        await imageStream.ReadAsync(bytes, 0, bytes.Length);
                        var base64 = Convert.ToBase64String(bytes, 0, bytes.Length);
                        url = await JSRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrlFromBase64", base64);
                    }
                    catch (Exception)
                    {
                        // On any failure of the base64 path, the stream is rewound and passed to
                        // GetUrl as a stream reference instead.
                        imageStream.Seek(0, System.IO.SeekOrigin.Begin);
                        using var dotnetImageStream = new DotNetStreamReference(stream: imageStream);
                        url = await JSRuntime.InvokeAsync<string>("LorlaRaFunctions.GetUrl", dotnetImageStream);
                    }
                    Photo.BlobUrl = url;
                    // Marshalled through InvokeAsync because this method is entered from
                    // JavaScript, not from the renderer.
                    await InvokeAsync(StateHasChanged);
                }
            }
            catch (Exception)
            {
                // Any failure leaves BlobUrl unchanged; the stream is still disposed and Remove
                // still runs.
                ;
            }
            finally
            {
                if (imageStream != null)
                {
                    await imageStream.DisposeAsync();
                }
            }
            // Runs after the stream is disposed, whether loading worked or not; an exception here
            // reaches the JavaScript caller.
            await JSRuntime.InvokeVoidAsync("AlbumPhotoObserverFunctions.Remove", Id);
        }

        public async ValueTask DisposeAsync()
        {
            try
            {
                // A closed JavaScript connection is ignored here, and the finally block releases
                // the reference in every case.
                await JSRuntime.InvokeVoidAsync("AlbumPhotoObserverFunctions.Remove", Id);
            }
            catch (JSDisconnectedException)
            {
            }
            finally
            {
                dotNetReference?.Dispose();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-4 ptl-photo-tile");
            builder.AddAttribute(2, "onclick", OnClick);
            builder.OpenElement(3, "div");
            // The selected class is added only while Photo.IsSelected is true; otherwise the
            // string ends with a space.
            builder.AddAttribute(4, "class", "ratio ratio-1x1 ptl-photo " + (Photo.IsSelected ? "ptl-photo-selected" : ""));
            builder.OpenElement(5, "img");
            builder.AddAttribute(6, "id", Id);
            // Null until LoadImage succeeds, so the img renders without a usable source at first.
            builder.AddAttribute(7, "src", Photo.BlobUrl);
            builder.AddAttribute(8, "class", "ptl-photo-img");
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

    }
}
