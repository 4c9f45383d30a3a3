using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LorlaRa.Client.Services.Api;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
	public async Task SetSelectionModeViewState(LorlaRa.Client.Interfaces.EditorStandardItem? item, bool ignoreJsNav)
	{
		try
		{
			// Already in the selection view.
			if (CurrentModal == ModalViews.SelectorChoose) return;
			
			// The user may have started to change pages while we were doing this.
			if (IsRedirecting) return;

			// Empty slots are counted before the limit is chosen; with no empty slots this is 0,
			// so a multi-slot product then allows no further picks.
			var leftCount = EditorData.Items.Count(x => x.Photo == null);
			
			// With more than one slot, the image upload limit is the empty slot count.
			if (EditorDataItemsCount != 1)
			{
				SelectionImageLimit = leftCount;
			}
			else
			{
				// A single-slot product must only have 1 image.
				SelectionImageLimit = 1;
			}
			
			// Only single-slot products drop "multiple", so the picker there returns one file,
			// matching the limit of 1.
			if (EditorDataItemsCount == 1)
			{
				if (InputAttributes.ContainsKey("multiple"))
				{
					InputAttributes.Remove("multiple");
				}
			}
			else
			{
				// Cleared first so a call without an item never keeps the item from an earlier
				// call.
				CurrentManageItem = null;
				if (item == null)
				{
					if (!InputAttributes.ContainsKey("multiple"))
					{
						InputAttributes.TryAdd("multiple", "");
					}
				}
				else
				{
					CurrentManageItem = item;
					
					// "multiple" allows several files to be selected in the file open picker dialog.
					if (!InputAttributes.ContainsKey("multiple"))
					{
						InputAttributes.TryAdd("multiple", "");
					}
				}
			}
			
			// Set before the history push, because the postfix is derived from the current modal.
			CurrentModal = ModalViews.SelectorChoose;

			// Callers pass true when the change comes from browser navigation, so no duplicate
			// history entry is pushed.
			if (!ignoreJsNav)
			{
				var postfix = GetPostfix(CurrentModal);
				NavigationService.PushState($"{nameof(StandardEditorAdvancePage)}.{nameof(SetSelectionModeViewState)}_1", postfix);
			}
		}
		catch (Exception ex)
		{
			PtMpkLogger.Create("Editor advance - SetSelectionModeViewState - Error", SessionService, $"{nameof(StandardEditorAdvancePage)}.{nameof(SetSelectionModeViewState)}")
				.Error($"Unexpected exception - SetSelectionModeViewState", ex, nameof(SetSelectionModeViewState))
				.Send();
			// Rethrown after logging so callers still see the failure.
			throw;
		}

	}
}

public class StandardEditorBasePage : LorlaRa.Client.Pages.Base.BasePage
{
	public static Azure.Storage.Blobs.BlobClientOptions BlobClientOptions = 
		new Azure.Storage.Blobs.BlobClientOptions(Azure.Storage.Blobs.BlobClientOptions.ServiceVersion.V2024_08_04);
	
	public static Azure.Storage.StorageTransferOptions StorageTransferOptions = default;

	public enum State
	{
		Prepare = 0,
		UploadThumbnail,
		UploadServer,
		Errors,
		Cancelled,
		OverLimit
	}

	public enum UploadTypes
	{
		DotNet,
		JavaScript
	}
}
