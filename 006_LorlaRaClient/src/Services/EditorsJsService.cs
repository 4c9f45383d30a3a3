/*
 * Calls browser-side editor functions through JS interop to prepare image data from a selected
 * file, and tracks the blob URLs returned so they can be released later. Both image methods send
 * the input element, file, max size and quality to the script, parse the JSON reply, record the
 * thumbnail URL and return the result. On an empty reply, cancellation or any other exception they
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components.Forms;
using Newtonsoft.Json;
using Microsoft.JSInterop;
using LorlaRa.Client.Services.Api;

namespace LorlaRa.Client.Services
{
  public class EditorsJsService
  {
    public static string LogCustomFolder = "EditorsJsService";

    /// <summary>
    /// A URL added twice stays until RemoveBlob has run once for each copy, because List.Remove
    /// drops only the first match.
    /// </summary>
    public List<string> CreatedBlob { get; private set; } = new();
    private IJSRuntime JsRuntime { get; set; }
    private LogApiService LogApiService { get; set; }
    private SessionService SessionService { get; set; }

    public EditorsJsService(IJSRuntime jsRuntime, LogApiService logApiService, SessionService sessionService)
    {
      JsRuntime = jsRuntime;
      LogApiService = logApiService;
      SessionService = sessionService;
    }

    /// <summary>
    /// Return data from IBrowserFile.
    /// </summary>
    public async Task<ImageEditorData> GetImageData(InputFile refInputFile, IBrowserFile file, int maxSize, float quality = 0.8f, CancellationToken cancellationToken = default)
    {
      try
      {
        var resultStr = await JsRuntime.InvokeAsync<string>("EditorsFunctions.PrepareEditorData2", cancellationToken, refInputFile, file, maxSize, quality);

        // A null or empty reply means no image, so nothing is recorded.
        if (string.IsNullOrEmpty(resultStr))
          return null;

        ImageEditorData result = JsonConvert.DeserializeObject<ImageEditorData>(resultStr);

        CreatedBlob.Add(result.ThumbnailUrl);

        return result;
      }
      catch (Exception ex)
      {
        // Cancellation returns null without logging; other exceptions, including a failed JSON
        // parse, are logged first.
        if(ex is TaskCanceledException)
          return null;

        LogApiService.SendLogError("GetImageData() -> throw unexpected exception.", LogCustomFolder, ex, SessionService);
        return null;
      }
    }

    public async Task<ImageEditorData> GetImageHeicData(InputFile refInputFile, IBrowserFile file, int maxSize, float quality = 0.8f, CancellationToken cancellationToken = default)
    {
      try
      {
        var resultStr = await JsRuntime.InvokeAsync<string>("EditorsFunctions.PrepareHeicEditorData2", cancellationToken, refInputFile, file, maxSize, quality);

        if (string.IsNullOrEmpty(resultStr))
          return null;

        ImageEditorData result = JsonConvert.DeserializeObject<ImageEditorData>(resultStr);

        CreatedBlob.Add(result.ThumbnailUrl);

        return result;
      }
      catch (Exception ex)
      {
        if (ex is TaskCanceledException)
          return null;

        LogApiService.SendLogError("GetImageData() -> throw unexpected exception.", LogCustomFolder, ex);
        return null;
      }
    }

    public async Task RemoveBlob(string blobUrl)
    {
      try
      {
        // URLs that were not recorded here are ignored and never reach the script.
        if (CreatedBlob.Contains(blobUrl))
        {
          await JsRuntime.InvokeVoidAsync("EditorsFunctions.RemoveBlobObject", blobUrl);
          // If the script call throws, the empty catch skips this line, so the URL stays recorded
          // and a later call can try again.
          CreatedBlob.Remove(blobUrl);
        }
      }
      catch
      {
      }
    }

    public record ImageEditorData(int OriginalWidth, int OriginalHeight, string ThumbnailUrl, int ThumbnailSize);

    public record ImageBytes(byte[] Bytes);

  }
}
