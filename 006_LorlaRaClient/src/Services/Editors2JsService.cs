/*
 * Passes uploaded files or .NET streams to JavaScript functions under Editors2Functions, which
 * prepare, convert or resize images for the editor. Each successful result's thumbnail URL is
 * recorded in CreatedBlob. RemoveBlob releases only URLs found in that list, so a blob must come
 * from one of the Get methods before this service will free it. Cancellation returns null quietly.
 * Other failures are logged through LogApiService under LogCustomFolder and also return null.
 * CheckBlobExistsBlob asks JavaScript directly and ignores the list.
 */
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using System.Text.Json;
using static System.Runtime.InteropServices.JavaScript.JSType;

namespace LorlaRa.Client.Services
{
    public class Editors2JsService
    {
        /// <summary>
        /// Folder name passed with every error log from this service.
        /// </summary>
        public static string LogCustomFolder = "Editors2JsService";
        public Editors2JsService(IJSRuntime jsRuntime, LogApiService logApiService, SessionService sessionService)
        {
            this.JsRuntime = jsRuntime;
            this.LogApiService = logApiService;
            this.SessionService = sessionService;
        }
        private IJSRuntime JsRuntime { get; set; }
        private LogApiService LogApiService { get; set; }
        private SessionService SessionService { get; set; }
        /// <summary>
        /// Grows with each successful Get call and shrinks only when RemoveBlob frees a listed URL.
        /// </summary>
        public List<string> CreatedBlob { get; private set; } = new List<string>();

        
        public async Task<Editor2JsImageResult> GetImageData(InputFile refInputFile, IBrowserFile file, int maxSize, float quality = 0.8f, CancellationToken cancellationToken = default)
        {
            try
            {
                // maxSize and quality are passed through unchanged; quality defaults to 0.8.
                Editor2JsImageResult data = await JsRuntime.InvokeAsync<Editor2JsImageResult>("Editors2Functions.PrepareEditorData", cancellationToken, refInputFile, file, maxSize, quality);

                // A null or unsuccessful result is returned as-is and not recorded, so callers
                // must check Status themselves.
                if (data == null || data.Status != true)
                    return data;

                // Recording the thumbnail URL is what lets RemoveBlob release it later.
                CreatedBlob.Add(data.Object.ThumbnailUrl);

                return data;
            }
            catch (TaskCanceledException)
            {
                // Cancellation is not logged, and the caller gets the same null as after a logged
                // failure.
                return null;
            }
            catch (Exception ex)
            {
                // The log text is an indented JSON of a newly built ImageEditorData, followed by
                // the message and BuildExceptionMessage output. Reference cycles are ignored
                // during serialization.
                LogApiService.SendLogError(JsonSerializer.Serialize(new ImageEditorData(),
                                new JsonSerializerOptions() { WriteIndented = true,  ReferenceHandler=System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles }) +
                                "\r\nGetImageData() -> throw unexpected exception." + "\r\n" + ex.BuildExceptionMessage(), Editors2JsService.LogCustomFolder, sessionService: SessionService, callerMemberName: "GetImageData");
            }

            return null;
        }

        public async Task<Editor2JsImageResult> GetImageHeicData(InputFile refInputFile, IBrowserFile file, int maxSize, float quality = 0.8f, CancellationToken cancellationToken = default)
        {
            try
            {
                // Same flow as GetImageData but calls the HEIC-specific JavaScript function.
                Editor2JsImageResult data = await JsRuntime.InvokeAsync<Editor2JsImageResult>("Editors2Functions.PrepareHeicEditorData", cancellationToken, refInputFile, file, maxSize, quality);

                if (data == null || data.Status != true)
                    return data;

                CreatedBlob.Add(data.Object.ThumbnailUrl);

                return data;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                // Passes no session service to the logger, unlike the other two Get methods.
                LogApiService.SendLogError(JsonSerializer.Serialize(new ImageEditorData(),
                                new JsonSerializerOptions() { WriteIndented = true,  ReferenceHandler=System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles }) +
                                "\r\nGetImageData() -> throw unexpected exception." + "\r\n" + ex.BuildExceptionMessage(), 
                                Editors2JsService.LogCustomFolder, sessionService: null, callerMemberName: "GetImageHeicData");
            }

            return null;
        }

        public async Task<Editor2JsImageResult> GetThumbnailImageData(DotNetStreamReference stream, int maxSize, float quality = 0.8f, CancellationToken cancellationToken = default)
        {
            try
            {
                // Works from a DotNetStreamReference instead of an input element. The result is
                // checked and recorded like the others.
                Editor2JsImageResult image = await JsRuntime.InvokeAsync<Editor2JsImageResult>("Editors2Functions.ResizeImage", cancellationToken, stream, maxSize, quality);

                if (image == null || image.Status != true)
                    return image;

                CreatedBlob.Add(image.Object.ThumbnailUrl);

                return image;
            }
            catch (TaskCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                LogApiService.SendLogError(JsonSerializer.Serialize(new ImageEditorData(), 
                                new JsonSerializerOptions() { WriteIndented = true,  ReferenceHandler=System.Text.Json.Serialization.ReferenceHandler.IgnoreCycles }) +
                                "\r\nGetThumbnailImageData() -> throw unexpected exception." + "\r\n" + ex.BuildExceptionMessage(), 
                                Editors2JsService.LogCustomFolder, sessionService: SessionService, callerMemberName: "GetThumbnailImageData");
            }

            return null;
        }

        /// <summary>
        /// >>> NOTE: Please, first GET data from service before to CHECK data.
        /// </summary>
        public async Task RemoveBlob(string blobUrl)
        {
            try
            {
                // URLs not in CreatedBlob are ignored. A URL leaves the list only after the
                // JavaScript call returns; if that call throws, the exception is swallowed and the
                // URL stays listed.
                if (CreatedBlob.Contains(blobUrl) == true)
                {
                    await JsRuntime.InvokeVoidAsync("Editors2Functions.RemoveBlobObject", blobUrl);
                    CreatedBlob.Remove(blobUrl);
                }
            }
            catch (Exception)
            {
            }
        }

        public async Task<bool> CheckBlobExistsBlob(string blobUrl)
        {
            try
            {
                // Checks in JavaScript regardless of CreatedBlob. Any interop failure is reported
                // as false.
                bool exists = await JsRuntime.InvokeAsync<bool>("Editors2Functions.CheckBlobObject", blobUrl);

                return exists;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Init-only holder for original dimensions and thumbnail URL and size. In this file only a
        /// default instance is built, for error logs.
        /// </summary>
        public class ImageEditorData
        {
            public ImageEditorData() { }

            public int OriginalWidth { get; init; }
            public int OriginalHeight { get; init; }
            public string ThumbnailUrl { get; init; }
            public int ThumbnailSize { get; init; }
        }
    }
}
