/*
 * Turns a picked native file into the editor's photo, sends a stored photo to server-side
 * processing, and reports sizes, button availability and the current DPI for one editor item.
 * SetNativeBrowserFile builds a new Photo in the UploadPrepare state. ServerProcessing then acts
 * only on a photo that is OnStorage: it holds the photo's stream semaphore, tries the JavaScript
 * upload when the browser supports it, and otherwise falls back to fileApiService.
 * AfterServerProcessing turns the result into OnServer or ErrorUploadStorage and fires the
 * callbacks. The shared state is Photo, the DisplayItems list and the static JavaScript
 * availability flag.
 */
#nullable disable
using LorlaRa.Client.Helpers;
using LorlaRa.Client.Pages.Editors;
using LorlaRa.Client.PlatformsBase;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using LorlaRa.Shared.Communication;

using DorroLor.Communication;

using Newtonsoft.Json;

using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using Azure.Storage.Blobs;
using Microsoft.JSInterop;

using static LorlaRa.Client.Services.Editors2JsService;

namespace LorlaRa.Client.Interfaces;

public partial class EditorStandardItem
{
	/// <summary>
	/// Three-valued cache of the JavaScript check: null means not asked yet. Because it is static,
	/// the first answer from BasicHttpPostIsEnabled is reused by every instance for the rest of the
	/// process.
	/// </summary>
	private static bool? ServerProcessingJsIsAvailable { get; set; } = null; //Need initialize with null

	#region Save the native photo data to the photo object

	/// <summary>
	/// Replaces Photo with a new EditorPhoto for the given native file and resets Quantity to 1.
	/// The file header is loaded first, so Size and Name are read from a loaded file. A name
	/// without an extension gets ".jpg": "IMG_01" becomes Name "IMG_01" and FileExt ".jpg". A blank
	/// name becomes temp_&lt;guid&gt;.jpg.
	/// </summary>
	public void SetNativeBrowserFile(Photo file, PtLogItem log)
	{
		try
		{
			if (!file.IsLoaded)
			{
				file.LoadHeader();
			}

			string fileName = file.Name;
			string originalName = file.OriginalName;

			// A name counts as incorrect when it is blank or when Path.GetExtension finds no
			// extension; the log is raised to Warning before the name is repaired.
			if (string.IsNullOrWhiteSpace(file.Name) || string.IsNullOrWhiteSpace(Path.GetExtension(file.Name)))
			{  // Initialize the file name if it is incorrect.
				log.SwitchTo(PtLogLevel.Warning, $"EditorStandardItem({EditorType}).SetNativeBrowserFile - Incorrect file name: {file.Name}");
				if (string.IsNullOrWhiteSpace(file.Name))
				{
					fileName = $"temp_{Guid.NewGuid()}.jpg";
					log.AddStep($"EditorStandardItem({EditorType}).SetNativeBrowserFile - Set temporary file name: {fileName}");
				}
				else
				{
					fileName += ".jpg";
					log.AddStep($"EditorStandardItem({EditorType}).SetNativeBrowserFile - Add file extension: {fileName}");
				}
			}

			// ContentType is taken from the original name's extension, not from the repaired name,
			// so this fallback matters only when no original name was given.
			if (string.IsNullOrWhiteSpace(originalName))
			{  // Initialize the file name if it is incorrect.
				originalName = fileName;
			}

			// ContentType keeps the extension's case: an original name "a.PNG" gives "image/PNG",
			// while FileExt is lowercased to ".png".
			Photo = new EditorPhoto
			{
				State = OrderResourcePhotoStates.UploadPrepare,
				NativeFileHandle = file,
				Name = Path.GetFileNameWithoutExtension(fileName),
				FileExt = Path.GetExtension(fileName).ToLower(),
				SizeInBytes = file.Size,
				ContentType = $"image/{Path.GetExtension(originalName).Replace(".", "")}"  //"image/tif"
			};

			// HEIF, HEIC, TIFF, TIF and DNG files are flagged NeedConvert, get a fixed placeholder
			// thumbnail and an explicit content type. .tif and .tiff share the TIFF placeholder
			// but keep different content types.
			if (Photo.FileExt.Equals(".heif", StringComparison.InvariantCultureIgnoreCase))
			{
				Photo.NeedConvert = true;
				Photo.ContentType = "image/heif";
				Photo.FileThumbnailBlobUrl = AppEnvironment.ImageHeif;
			}
			else if (Photo.FileExt.Equals(".heic", StringComparison.InvariantCultureIgnoreCase))
			{
				Photo.NeedConvert = true;
				Photo.ContentType = "image/heic";
				Photo.FileThumbnailBlobUrl = AppEnvironment.ImageHeic;
			}
			else if (Photo.FileExt.Equals(".tiff", StringComparison.InvariantCultureIgnoreCase))
			{
				Photo.NeedConvert = true;
				Photo.ContentType = "image/tiff";
				Photo.FileThumbnailBlobUrl = AppEnvironment.ImageTiff;
			}
			else if (Photo.FileExt.Equals(".tif", StringComparison.InvariantCultureIgnoreCase))
			{
				Photo.NeedConvert = true;
				Photo.ContentType = "image/tif";
				Photo.FileThumbnailBlobUrl = AppEnvironment.ImageTiff;
			}
			else if (Photo.FileExt.Equals(".dng", StringComparison.InvariantCultureIgnoreCase))
			{
				Photo.NeedConvert = true;
				Photo.ContentType = "image/dng";
				Photo.FileThumbnailBlobUrl = AppEnvironment.ImageDng;
			}

			Quantity = 1;
		}
		catch (Exception ex)
		{
			// The failure is logged on the caller's log item and then rethrown, so the caller
			// still sees it.
			log.SwitchTo(PtLogLevel.Error, $"EditorStandardItem({EditorType}).SetNativeBrowserFile - Unexpected exception", ex);
			throw;
		}
	}

	#endregion

	/// <summary>
	/// Resets crop data, the photo and the base editor, then tears down every display item.
	/// </summary>
	public async Task ClearData(bool ignoreRefreshUI = false)
	{
		try
		{
			CropInfo = new CropInfo();
			Photo = null;
			SetBaseEditor();

			RefreshBaseInfo();

			foreach (var item in this.DisplayItems)
			{
				if (item.Cropper != null) //Remove the old cropper data like a direction from the image 
				{
					// The cropper is disposed only when it was initialized and is not already
					// disposed. Either way the reference is dropped, so a later edit creates a
					// fresh cropper.
					if(item.IsDisposed == false && item.Cropper != null && item.Cropper.IsInitialized == true && !item.Cropper.IsDisposed == true)
						await item.Cropper.DisposeAsync();
					item.Cropper = null;
				}
				item.ImageUrl = string.Empty;

				// The UI refresh runs before IsDisposed is set, so an item refreshes once here.
				// Items that were already disposed, or all items when ignoreRefreshUI is true, are
				// not refreshed.
				if (!ignoreRefreshUI && !item.IsDisposed)
					item.RefreshUiEvent?.Invoke();

				item.IsDisposed = true;
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).ClearData -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	#region Image Process options
	//
	//Web Part
	//
	public async Task SetWebThumbnailPhoto(Editors2JsService? editorsJsService, Microsoft.AspNetCore.Components.Forms.InputFile? inputFile, int thumbnailMaxFileSize, int maxFileSize, float quality, Action? onUploadFinish, PtMpkLogger uploadLog)
	{
		// With no input element nothing happens. Otherwise an empty EditorPhoto is created when
		// none exists, so the overload that does the work always has a Photo to fill.
		if (inputFile == null)
		{
			return;
		}
		if (Photo == null)
		{
			Photo = new EditorPhoto();
		}
		await SetWebThumbnailPhoto(editorsJsService, inputFile, thumbnailMaxFileSize, quality, uploadLog, maxFileSize, onUploadFinish);
	}

	//
	//Native App Part
	//
	public async Task SetNativeThumbnailPhoto(Editors2JsService? editorsJsService, Photo? photo, int thumbnailMaxFileSize, int maxFileSize, float quality, Action? onUploadFinish, PtMpkLogger uploadLog)
	{
		// With no native photo nothing happens. The overload receives the photo, the log,
		// maxFileSize and the finish callback; the JavaScript service, thumbnail size and quality
		// are not passed on.
		if (photo == null)
		{
            return;
        }
		if (Photo == null)
		{
			Photo = new EditorPhoto();
		}
		await SetNativeThumbnailPhoto(photo, uploadLog, maxFileSize, onUploadFinish);
	}
	#endregion

	#region Upload version Storage.Net

	#endregion

	#region Upload version JavaScript

	#endregion

	#region Upload version Server process
	/// <summary>
	/// Runs the server-side processing step for a photo already uploaded to storage. Retryable
	/// failures call this method again with currentTry + 1. onFinishProcessing receives an empty
	/// string on a finished run and an error text otherwise.
	/// </summary>
	public async Task ServerProcessing(FileApiService fileApiService, FileApiJavaScriptService fileApiJavaScriptService, SessionService sessionService, Action? onStartProcessing, Action<string>? onFinishProcessing, Action? onSuccess, Action? onUploadFinish, bool filesUploadWithoutView = false, int currentTry = 1)
	{
		try
		{
			if (Photo != null)
			{
				// The photo's stream semaphore is awaited before the state is read. The finally
				// block releases it on every exit path.
				await Photo.StreamSemaphoreWaitAsync();
			}
			// Any photo state other than OnStorage, or no photo, makes the call do nothing apart
			// from the semaphore wait and release.
			if ((Photo != null) && (Photo.State == OrderResourcePhotoStates.OnStorage))
			{
				// A call that arrives with currentTry 3 while the photo is still OnStorage reports
				// ErrorUploadStorage without trying again.
				if (currentTry == 3)
				{
					// With filesUploadWithoutView the photo's own State is set. In both cases
					// DisplayItemsChange passes the state to the display items.
					if (filesUploadWithoutView)
					{
						Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
					}
					DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
					return;
				}

				if (filesUploadWithoutView)
				{
					Photo.State = OrderResourcePhotoStates.UploadServerProcessing;
				}
				DisplayItemsChange(OrderResourcePhotoStates.UploadServerProcessing);

				var cancellationTokenSourceGlobal = Photo.CancellationTokenSource;
				var globalToken = cancellationTokenSourceGlobal.Token;
				// Cancelling either the item's CancellationTokenSource or the photo's token
				// cancels the upload. An early cancellation throws here and ends in the Cancelled
				// branch below.
				using var linkedCts = CancellationTokenSource.CreateLinkedTokenSource(CancellationTokenSource.Token, globalToken);
				linkedCts.Token.ThrowIfCancellationRequested();

				// The server file name is the UId plus the extension: UId "abc" with ".jpg" gives
				// "abc.jpg".
				var fileName = $"{Photo.UId}{Photo.FileExt}";
				onStartProcessing?.Invoke();
				// In the MAUI app the JavaScript path is skipped. Any non-null response counts as
				// success.
				if (AppEnvironment.IsMaui())
				{
					var _ = await fileApiService.UploadOrderResource2(
							fileName,
							Photo.UId,
							sessionService.Shop.ShopNumber, //required
							sessionService.Order.Uid, //required
							Photo.Name, //required
							Photo.FileExt,
							null,
							new Uri(sessionService.Order.StorageUri),
							linkedCts.Token);

					await AfterServerProcessing(_ != null, _, onSuccess, onUploadFinish, filesUploadWithoutView);
				}
				else
				{
					try
					{
						if (ServerProcessingJsIsAvailable == null)
						{
							ServerProcessingJsIsAvailable = await JsRuntime.InvokeAsync<bool>("LorlaRaFunctions.BasicHttpPostIsEnabled");
						}

						// When JavaScript uploads are unavailable, or the JavaScript call returns
						// null, control falls through to the fileApiService upload below.
						if (ServerProcessingJsIsAvailable == true)
						{
							//
							//To upload resource you need to specify headers:
							//- fileName          -> new file name, required
							//- uid               -> object uid, required in order to link resource to order
							//- shop              -> shop number, required in order to link resource to order
							//- order             -> order id. That is uid of order object, required in order to specify on which order need to create resource
							//- name              -> Resource name, required
							//- ext               -> Resource file extension, required
							//- baseFrom          -> If you set this, it will clone from other existing resource. Base64<SHUri><Resource_UID>, optional
							//
							var jsResponse = await fileApiJavaScriptService.UploadOrderResource(
								fileName,
								Photo.UId,
								sessionService.Shop.ShopNumber, //required
								sessionService.Order.Uid, //required
								Photo.Name, //required
								Photo.FileExt,
								null,
								new Uri(sessionService.Order.StorageUri),
								linkedCts.Token);
							if (jsResponse != null)
							{
								await AfterServerProcessing(jsResponse != null, jsResponse, onSuccess, onUploadFinish, filesUploadWithoutView);
								onFinishProcessing?.Invoke(string.Empty);
								return;
							}
						}
					}
					catch (Exception ex)
					{
						// The JavaScript failure is classified by its message text. A message
						// containing "500" ends the run with an error. "SERVER ERROR" with "503"
						// ends it with an error. "SERVER ERROR" with 401 or Unauthorized waits 100
						// ms and then falls back. Any other "SERVER ERROR" is rethrown to the
						// outer retry logic. A message with neither marker falls through to the
						// fileApiService upload.
						Logger.LogConsole(ex?.Message);
						if (ex?.Message.Contains("500") == true)
						{
							//Internal Server Error
							if (Photo != null)
							{
								// In this branch the photo's State is set whether or not
								// filesUploadWithoutView is true.
								Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;

								if (filesUploadWithoutView)
								{
									Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
								}
							}
							DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
							onFinishProcessing?.Invoke(ex.Message);

							return;
						}
						else if (ex?.Message.Contains("SERVER ERROR", StringComparison.InvariantCultureIgnoreCase) == true)
						{
							if (ex!.Message.Contains("503"))
							{
								//Server is temporarilly unavailable. Architech debug request received. Status: 503
								if (Photo != null)
								{
									if (filesUploadWithoutView)
									{
										Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
									}
								}
								DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
								onFinishProcessing?.Invoke(ex.Message);
								return;
							}
							else if (ex!.Message.Contains("401") || ex!.Message.Contains("Unauthorized", StringComparison.InvariantCultureIgnoreCase))
							{
								//session is expired so need continue
								await Task.Delay(100);
							}
							else
							{
							throw;
							}
						}
					}

					var _ = await fileApiService.UploadOrderResource2(
							fileName,
							Photo.UId,
							sessionService.Shop.ShopNumber, //required
							sessionService.Order.Uid, //required
							Photo.Name, //required
							Photo.FileExt,
							null,
							new Uri(sessionService.Order.StorageUri),
							linkedCts.Token);

					await AfterServerProcessing(_ != null, _, onSuccess, onUploadFinish, filesUploadWithoutView);
				}
				// Reached after either upload path returned. An empty string is reported even when
				// AfterServerProcessing marked a null response as an error.
				onFinishProcessing?.Invoke(string.Empty);
			}
		}
		catch (Exception ex)
		{
			// Cancellation is never retried. It maps to the Cancelled state and passes the
			// exception message to onFinishProcessing.
			if (ex is OperationCanceledException)
			{
				if (filesUploadWithoutView)
				{
					if (Photo != null)
					{
						Photo.State = OrderResourcePhotoStates.Cancelled;
					}
				}
				DisplayItemsChange(OrderResourcePhotoStates.Cancelled);
				onFinishProcessing?.Invoke(ex.Message);
				return;
			}

			// Failures are retried by default. Retries are stopped by an AggregateException
			// holding an Azure.RequestFailedException, and by a JSException whose message mentions
			// permission problems.
			bool tryAgain = true;

			if (ex is AggregateException aggregateException &&
				aggregateException.InnerExceptions.OfType<Azure.RequestFailedException>().Any())
			{
				tryAgain = false;
			}

			if (ex is Microsoft.JSInterop.JSException jsException)
			{
				if (ex is Microsoft.JSInterop.JSDisconnectedException)
				{
					tryAgain = false;
				}
				if (jsException.Message.Contains("permission problems", StringComparison.InvariantCultureIgnoreCase))
				{ // https://github.com/dotnet/aspnetcore/issues/25273
					tryAgain = false;
				}
			}

			if (tryAgain == true)
			{
				// The semaphore is released before the nested call, because that call awaits it
				// again at its top. Any exception from the release is swallowed.
				if (Photo != null)
				{
					try
					{
						Photo.StreamSemaphoreRelease();
					}
					catch (Exception)
					{ }
				}
				await ServerProcessing(fileApiService, fileApiJavaScriptService, sessionService, onStartProcessing, onFinishProcessing, onSuccess, onUploadFinish, filesUploadWithoutView, currentTry + 1);
				return;
			}
			else //Show error
			{
				// For an MpkRestException the developer message is shown instead of the plain
				// exception message.
				MpkRestException? mpkException = ex as MpkRestException;
				onFinishProcessing?.Invoke(mpkException != null ? mpkException.GetDevMessage() : ex.Message);
			}

			// Every failure that is not retried ends in ErrorUploadStorage.
			if (Photo != null)
			{
				if (filesUploadWithoutView)
				{
					Photo.State = OrderResourcePhotoStates.ErrorUploadStorage;
				}
			}
			DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
		}
		finally
		{
			if (Photo != null)
			{
				try
				{
					Photo.StreamSemaphoreRelease();
				}
				catch (Exception)
				{ }
			}
		}
	}

	/// <summary>
	/// Applies an upload result. A false status or a null response sets ErrorUploadStorage. On
	/// success the size, capture date and storage are copied from the response and the local file
	/// handles are dropped. The image URLs are refreshed before the state becomes OnServer and
	/// onSuccess runs. onUploadFinish is invoked on every path.
	/// </summary>
	private async Task AfterServerProcessing(bool status, UploadToAzureStorageResponse? response, Action? onSuccess, Action? onUploadFinish, bool filesUploadWithoutView = false)
	{
		if (!status)
		{
			if (filesUploadWithoutView)
			{
				Photo!.State = OrderResourcePhotoStates.ErrorUploadStorage;
			}
			DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
		}
		else
		{
			if (response != null)
			{
				Photo!.Height = response.Height;
				Photo!.Width = response.Width;
				Photo!.CaptureDate = response.CaptureDate;
				Photo!.Storage = response.Storage;

				// On the successful upload; clear the other file objects
				Photo!.WebFileHandle = null;
				Photo!.NativeFileHandle = null;
				
				DisplayItemsRefreshImageUrl();

				// Move to successful file upload
				if (filesUploadWithoutView)
				{
					Photo!.State = OrderResourcePhotoStates.OnServer;
				}

				DisplayItemsChange(OrderResourcePhotoStates.OnServer);
				onSuccess?.Invoke();
			}
			else
			{
				if (filesUploadWithoutView)
				{
					Photo!.State = OrderResourcePhotoStates.ErrorUploadStorage;
				}
				DisplayItemsChange(OrderResourcePhotoStates.ErrorUploadStorage);
			}
		}
		onUploadFinish?.Invoke();
	}
	#endregion

	#region Localized Info Output (Layout)

	/// <summary>
	/// Each size getter here reads the value straight from ShopProduct when there is no
	/// ProductItem. Otherwise it delegates to ProductItem with both objects. Failures are logged
	/// and rethrown.
	/// </summary>
	private decimal GetProductOptimumHeightPx()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.OptimumHeightPx;
			}
			else
			{
				return ProductItem.GetProductOptimumHeightPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductOptimumHeightPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductMinimumHeightPx()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.MinimalHeightPx;
			}
			else
			{
				return ProductItem.GetProductMinimumHeightPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductMinimumHeightPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductOptimumWidthPx()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.OptimumWidthPx;
			}
			else
			{
				return ProductItem.GetProductOptimumWidthPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductOptimumWidthPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductMinimumWidthPx()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.MinimalWidthPx;
			}
			else
			{
				return ProductItem.GetProductMinimumWidthPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductMinimumWidthPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductWidthMm()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.WidthMm;
			}
			else
			{
				return ProductItem.GetProductWidthMm(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductWidthMm -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductHeightMm()
	{
		try
		{
			if (ProductItem == null)
			{
				return ShopProduct.HeightMm;
			}
			else
			{
				return ProductItem.GetProductHeightMm(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductHeightMm -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductWidthPx()
	{
		try
		{
			if (ProductItem == null)
			{
				// Converts millimetres to pixels through inches: 152.4 mm / 25.4 = 6 in, and 6 ×
				// 300 dpi = 1800 px. The result is a decimal and is not rounded.
				return ShopProduct.WidthMm / 25.4m * ShopProduct.Dpi;
			}
			else
			{
				return ProductItem.GetProductWidthPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductWidthPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	private decimal GetProductHeightPx()
	{
		try
		{
			if (ProductItem == null)
			{
				// Same millimetre-to-pixel conversion as the width, applied to HeightMm.
				return ShopProduct.HeightMm / 25.4m * ShopProduct.Dpi;
			}
			else
			{
				return ProductItem.GetProductHeightPx(ShopProduct, ProductItem);
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetProductHeightPx -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	/// <summary>
	/// Uses the server-reported Width when the photo can be downloaded, otherwise the thumbnail's
	/// original width; 0 when there is no photo.
	/// </summary>
	public int GetPhotoWidth()
	{
		try
		{
			if (Photo != null)
			{
				if (Photo.CanDownload)
				{
					return Photo.Width;
				}
				else
				{
					return Photo.FileThumbnailOrgWidth;
				}
			}
			return 0;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetPhotoWidth -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}
	/// <summary>
	/// Mirrors GetPhotoWidth for the height, with the same fallback to the thumbnail and 0 without
	/// a photo.
	/// </summary>
	public int GetPhotoHeight()
	{
		try
		{
			if (Photo != null)
			{
				if (Photo.CanDownload)
				{
					return Photo.Height;
				}
				else
				{
					return Photo.FileThumbnailOrgHeight;
				}
			}
			return 0;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetPhotoHeight -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	#endregion

	#region Crop button handlers

	/// <summary>
	/// Full frame needs a product that allows it and a photo outside the blocking states. Those
	/// states are: upload error, Cancelled, ErrorUploadServerProcessing, UploadPrepare,
	/// UploadStorage and Deleted. The other button checks below use the same state list.
	/// </summary>
	public bool FullFrameEnabled()
	{
		try
		{
			if (ShopProduct.FullFrameOptions == FullFrameOptions.NotAllowed)
			{
				return false;
			}
			if (Photo == null)
			{
				return false;
			}
			if (Photo.IsUploadError ||
				Photo.State == OrderResourcePhotoStates.Cancelled ||
				Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing ||
				Photo.State == OrderResourcePhotoStates.UploadPrepare ||
				Photo.State == OrderResourcePhotoStates.UploadStorage ||
				Photo.State == OrderResourcePhotoStates.Deleted)
			{
				return false;
			}
			return true;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).FullFrameEnabled -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	/// <summary>
	/// Requires CropOptions to be exactly Crop. CropEnabled below accepts every option except
	/// NoCrop.
	/// </summary>
	public bool MyCropEnabled()
	{
		try
		{
			if (CropOptions != CropOptions.Crop)
			{
				return false;
			}
			if (Photo == null)
			{
				return false;
			}
			if (Photo.IsUploadError ||
				Photo.State == OrderResourcePhotoStates.Cancelled ||
				Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing ||
				Photo.State == OrderResourcePhotoStates.UploadPrepare ||
				Photo.State == OrderResourcePhotoStates.UploadStorage ||
				Photo.State == OrderResourcePhotoStates.Deleted)
			{
				return false;
			}
			return true;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).MyCropEnabled -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	public bool CropEnabled()
	{
		try
		{
			if (CropOptions == CropOptions.NoCrop)
			{
				return false;
			}
			if (Photo == null)
			{
				return false;
			}
			if (Photo.IsUploadError ||
				Photo.State == OrderResourcePhotoStates.Cancelled ||
				Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing ||
				Photo.State == OrderResourcePhotoStates.UploadPrepare ||
				Photo.State == OrderResourcePhotoStates.UploadStorage ||
				Photo.State == OrderResourcePhotoStates.Deleted)
			{
				return false;
			}
			return true;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).CropEnabled -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	/// <summary>
	/// Always off in the advanced editor. Otherwise it needs a usable photo and a product whose
	/// BorderMode is not NoBorder.
	/// </summary>
	public bool WhiteBorderEnabled()
	{
		try
		{
			if (IsAdvanceEditor)
			{
				return false;
			}
			if (Photo == null)
			{
				return false;
			}
			if (Photo.IsUploadError ||
				Photo.State == OrderResourcePhotoStates.Cancelled ||
				Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing ||
				Photo.State == OrderResourcePhotoStates.UploadPrepare ||
				Photo.State == OrderResourcePhotoStates.UploadStorage ||
				Photo.State == OrderResourcePhotoStates.Deleted)
			{
				return false;
			}
			return (ShopProduct.BorderMode != BorderMode.NoBorder);
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).WhiteBorderEnabled -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	/// <summary>
	/// Depends only on the photo being present and outside the blocking states.
	/// </summary>
	public bool EffectEnabled()
	{
		try
		{
			if (Photo == null)
			{
				return false;
			}
			if (Photo.IsUploadError ||
				Photo.State == OrderResourcePhotoStates.Cancelled ||
				Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing ||
				Photo.State == OrderResourcePhotoStates.UploadPrepare ||
				Photo.State == OrderResourcePhotoStates.UploadStorage ||
				Photo.State == OrderResourcePhotoStates.Deleted)
			{
				return false;
			}
			return true;
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).EffectEnabled -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	#endregion

	#region Info Bar

	/// <summary>
	/// Chooses the DPI that matches the active crop mode. Any mode other than Crop or FullFrame
	/// uses the whole-image DPI.
	/// </summary>
	public int GetCurrentDpi()
	{
		try
		{
			if (Crop == Crop.Crop)
			{
				return DpiCropper;
			}
			else if (Crop == Crop.FullFrame)
			{
				return DpiFullFrame;
			}
			else
			{
				return DpiImage;
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetCurrentDpi -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	/// <summary>
	/// Chooses the quality by the same rule as GetCurrentDpi, so the two always describe the same
	/// mode.
	/// </summary>
	public PhotoDpiQuality GetCurrentQuality()
	{
		try
		{
			if (Crop == Crop.Crop)
			{
				return QualityCropper;
			}
			else if (Crop == Crop.FullFrame)
			{
				return QualityFullFrame;
			}
			else
			{
				return QualityImage;
			}
		}
		catch (Exception exc)
		{
			SendLog($"EditorStandardItem({EditorType}).GetCurrentQuality -> throw an unexpected exception.", exc, PtLogLevel.Error);
			throw;
		}
	}

	#endregion
}
