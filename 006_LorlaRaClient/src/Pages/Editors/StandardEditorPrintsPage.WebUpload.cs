/*
 * Prepares a batch of browser-selected photo files for upload in the prints editor, and also
 * re-arms a retry of earlier failed or cancelled uploads. It checks inputs, filters files by
 * extension, resets the upload counters and cancellation, enforces the file-count limit, and then
 * resets per-item state differently for a fresh upload or a retry. A fresh upload reads the files
 * through InitializeWebFiles, and both paths then call LoadThumbnails. IsPreparing marks the busy
 * phase and is cleared in finally on every exit path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using LorlaRa.Client.Interfaces;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage:StandardEditorBasePage<StandardEditorPrintsPage>
{
	#region -> Local
	
	#region -> Upload files

	/// <summary>
	/// isTryAgain selects the retry path. HandleWebFiles may then be null, the selection modal is
	/// hidden instead of switching the UI to the prepare state, existing item handles are kept and
	/// files are not re-initialized.
	/// </summary>
	protected override async ValueTask PrepareWebUpload( bool isTryAgain )
	{
		if ( CurrentSelectedElements > 0 )
			OnModalManageAllHide( true );
        
		// The busy flag is rendered first, and the short delay yields so the UI can redraw before
		// the work below starts.
		IsPreparing = true;
		PhotosNotUploadInfoShopDisplay = false;
		await InvokeAsync( StateHasChanged );
		await Task.Delay( 2 );

		UploadLogCreate();
		// The log item records whether this is a retry and the incoming file count. Later steps
		// and errors are appended to it.
		PtLogItem _logPrepare = new PtLogItem( "Prepare upload - Web" ).SetSource( "StandardEditorPrintsPage.PrepareWebUpload" ).AddParam( "IsTryAgain", isTryAgain.ToString() ).AddParam( "Files", HandleWebFiles?.FileCount.ToString() );

		try
		{
			UploadLog.AddInnerItem( _logPrepare );

			// A fresh upload needs selected files, but a retry may run without them.
			if ( HandleWebFiles == null && !isTryAgain )
			{
				_logPrepare.SwitchTo( PtLogLevel.Error, "Args can't be null" );
				return;
			}

			if ( EditorData == null )
			{
				_logPrepare.SwitchTo( PtLogLevel.Fatal, "EditorData can't be null" );
				return;
			}

			if ( SessionService.User?.IsNotRegisteredUser ?? false ) SessionService.User.HasTempUserAcceptedSystemConsentsByFileUploads = true;
            
			if ( !isTryAgain )
			{
				await ManageUiState( State.Prepare );

				if ( CurrentModal == ModalViews.SelectorChoose )
				{
					await SetSelectionModeViewState( false, true );
				}

				await InvokeAsync( StateHasChanged );
				await Task.Delay( 2 );
			}
			else
			{
				await OnModalSelectionModeViewHide();
			}



			if ( HandleWebFiles != null )
			{
				// Keeps files with a blank name, no extension, or a lowercased extension found in
				// SupportedImageFormat. For example, "IMG.JPG" passes if ".jpg" is listed, and
				// "notes" passes because it has no extension.
				List<IBrowserFile> _allFiles = HandleWebFiles.GetMultipleFiles( HandleWebFiles.FileCount ).Where( x => string.IsNullOrWhiteSpace( x.Name ) || string.IsNullOrWhiteSpace( Path.GetExtension( x.Name ) ) || AppEnvironment.SupportedImageFormat.Contains( Path.GetExtension( x.Name ).ToLower() ) ).ToList();
				// When every file was filtered out, the method returns without uploading, and
				// finally still clears IsPreparing.
				if ( _allFiles.Count == 0 )
				{
					return;
				}
                
				// The event args are rebuilt from the filtered list only when some file was
				// dropped, so later reads see just the accepted files.
				if ( HandleWebFiles.FileCount != _allFiles.Count )
					HandleWebFiles = new InputFileChangeEventArgs( _allFiles );
			}

			LastUploadSource = LastUploadSources.WebInput;

			if ( SessionService.User?.IsNotRegisteredUser ?? false ) SessionService.User.HasTempUserAcceptedSystemConsentsByFileUploads = true;
            
			CurrentThumbnailsFilesToUpload = 0;
			CurrentThumbnailsFilesUploading = 0;
			
			CurrentFilesToUpload = 0;
			CurrentFilesUploading = 0;

			bool cancelled = false;
			// A source whose cancellation was already requested cannot be reset. A new one
			// replaces it, and cancelled is set so that items can be moved onto the new token.
			if ( CancellationTokenSource.IsCancellationRequested && !CancellationTokenSource.TryReset() )
			{
				cancelled = true;
				CancellationTokenSource = new CancellationTokenSource();
			}
            
			// The file limit is checked only on a fresh upload, and not when MaxFilesToSend is 1.
			// For example, with a limit of 20 and 25 files, an error modal is shown and
			// UploadFinish runs as its callback.
			if ( !isTryAgain && HandleWebFiles?.FileCount > MaxFilesToSend && MaxFilesToSend != 1 )
			{
				_logPrepare.AddStep( "Files limit reached", $"Max files to send: {MaxFilesToSend}" );
				await OnModalErrorMessageShow( Lng.ShopApp.EditorPrintsProductPage.Notification_FileLimitTitle, string.Format( Lng.ShopApp.EditorPrintsProductPage.Notification_FileLimitDetails, MaxFilesToSend ) , 
					null,
					EventCallback.Factory.Create( this, UploadFinish ) );
				return;                
			}
			
			
			// Access-error flags are cleared for every item before each attempt.
			foreach ( EditorStandardItem item in EditorData.Items )
				item.HasFileAccessError = false;
            
			// prepare 
			if ( !isTryAgain )
			{
				// A fresh upload drops each item's previous web and native handles, releasing the
				// native blob. Items whose server processing failed are shown as already on the
				// server.
				foreach ( var item in EditorData.Items )
				{
					if ( item.Photo is not null )
					{
						if ( item.Photo.WebFileHandle is not null )
							item.Photo.WebFileHandle = null;

						if ( item.Photo.NativeFileHandle is not null )
						{
							if ( item.Photo.NativeFileHandle is not null )
								item.Photo.ClearNativeBlob();
                            
							item.Photo.NativeFileHandle = null;
						}

						if ( item.Photo.State == OrderResourcePhotoStates.ErrorUploadServerProcessing )
							item.DisplayItemsChange( OrderResourcePhotoStates.OnServer );

						if(cancelled && item.Photo.State != OrderResourcePhotoStates.OnServer && item.Photo.WebFileHandle is not null )
							item.SetCancellationTokenSource( CancellationTokenSource );
					}
				}
				_logPrepare.AddStep( "Clear cancelled items" );

				await OnStateHasChanged();
			}
			else
			{
				// On retry, items that failed or were cancelled are re-classified. Those with a
				// thumbnail URL fall back to SuccessUploadThumbnail, and a web file marked
				// FileToBig goes back to UploadPrepare. All others become ErrorGeneral.
				foreach ( var item in EditorData.Items )
				{
					if ( item.Photo is not null )
					{
						if ( item.Photo.State != OrderResourcePhotoStates.UploadPrepare )
							if ( item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested )
								if ( item.Photo.WebFileHandle is not null )
								{
									if ( !string.IsNullOrEmpty( item.Photo.FileThumbnailBlobUrl ) )
									{
										item.DisplayItemsChange( OrderResourcePhotoStates.SuccessUploadThumbnail );
										item.Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;
									}
									else if ( item.Photo.State == OrderResourcePhotoStates.FileToBig )
									{
										item.DisplayItemsChange( OrderResourcePhotoStates.UploadPrepare );
										item.Photo.State = OrderResourcePhotoStates.UploadPrepare;
									}
									else
									{
										item.DisplayItemsChange( OrderResourcePhotoStates.ErrorGeneral );
										item.Photo.State = OrderResourcePhotoStates.ErrorGeneral;
									}
								}
                        
						if ( item.Photo.State != OrderResourcePhotoStates.UploadPrepare )
							if ( item.Photo.IsUploadError || item.Photo.IsUploadCancelled || item.CancellationTokenSource.IsCancellationRequested )
								if ( item.Photo.NativeFileHandle is not null )
								{
									if ( !string.IsNullOrEmpty( item.Photo.FileThumbnailBlobUrl ) )
									{
										item.DisplayItemsChange( OrderResourcePhotoStates.SuccessUploadThumbnail );
										item.Photo.State = OrderResourcePhotoStates.SuccessUploadThumbnail;
									}
									else
									{
										item.DisplayItemsChange( OrderResourcePhotoStates.ErrorGeneral );
										item.Photo.State = OrderResourcePhotoStates.ErrorGeneral;
									}
								}

						// Items not yet on the server get a fresh per-photo token source when
						// theirs was cancelled. They also join the page's new source when it was
						// replaced above.
						if ( item.Photo.State != OrderResourcePhotoStates.OnServer && item.Photo.WebFileHandle is not null )
						{
							if ( item.Photo.CancellationTokenSource.IsCancellationRequested && !item.Photo.CancellationTokenSource.TryReset() )
								item.Photo.CancellationTokenSource = new CancellationTokenSource();

							if ( cancelled )
								item.SetCancellationTokenSource( CancellationTokenSource );
						}

						if ( item.Photo.State != OrderResourcePhotoStates.OnServer && item.Photo.NativeFileHandle is not null )
						{
							if ( item.Photo.CancellationTokenSource.IsCancellationRequested && !item.Photo.CancellationTokenSource.TryReset() )
								item.Photo.CancellationTokenSource = new CancellationTokenSource();

							if ( cancelled )
								item.SetCancellationTokenSource( CancellationTokenSource );
						}
					}
				}
                
				await InvokeAsync( StateHasChanged );
				_logPrepare.AddStep( "Manage items after cancelled" );
			}


			// run upload
			if ( !isTryAgain )
			{
				_logPrepare.AddStep( "Initialize files - start" );
				// Only a fresh upload reads the selected files, while a retry reuses the handles
				// the items already hold.
				await InitializeWebFiles();
				_logPrepare.AddStep( "Initialize files - end" );
			}


			IsPreparing = false;
			await InvokeAsync( StateHasChanged );

			await Task.Delay( 5 );
			_logPrepare.AddStep( "Load thumbnails - start" );
			// Thumbnails load on both paths once the busy flag has been cleared and rendered.
			await LoadThumbnails();
			_logPrepare.AddStep( "Load thumbnails - end" );


		}
		catch ( Exception e )
		{
			IsPreparing = false;
			await InvokeAsync( StateHasChanged );


			// Cancellation ends without an error modal, while any other exception is logged and
			// shown as a generic upload error.
			if ( e is not OperationCanceledException )
			{
				_logPrepare.SwitchTo( PtLogLevel.Error, "Unexpected exception", e );
				await OnModalErrorMessageShow( Lng.ShopApp.EditorPrintsProductPage.Notification_FileUploadTitle,
					Lng.ShopApp.EditorPrintsProductPage.Notification_FileUploadDetails );
			}
			
			// UploadFinish is skipped once the page is disposed.
			if ( !IsDisposed )
			{
				_logPrepare.AddStep( "Upload finish - start" );
				await UploadFinish();
				_logPrepare.AddStep( "Upload finish - end" );
			}
		}
		finally
		{
			// Also clears the busy flag on the early returns, which skip the reset before
			// LoadThumbnails.
			IsPreparing = false;
		}
	}
	
	#endregion
	#endregion
}
