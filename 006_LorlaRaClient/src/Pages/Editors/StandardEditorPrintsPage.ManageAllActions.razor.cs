/*
 * Runs page-wide actions on the editor's print items. It can delete every item after disposing its
 * croppers, or apply a border or custom crop to the selected items, or to all items when none are
 * selected. It also attaches or detaches a JavaScript observer that controls how many items are
 * displayed. These methods share EditorData.Items, CurrentDisplayedElements,
 * IsObserverDisplayElementSet and CurrentModal. The observer is created only while no modal is
 * open and is removed once one opens.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Primitives;
using LorlaRa.Client.Components;
using LorlaRa.Client.Interfaces;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model;
using MelnoLia.CosmosDb.Model.Mpk;
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
{
    /// <summary>
    /// Disposes croppers first, then empties the list, refreshes, hides the manage-all modal and
    /// finally closes the delete question if it is still the current modal.
    /// </summary>
    private async Task OnModalDeleteAllQuestionDeleteClick()
    {
        {
            //CodeBlockId=64
            foreach (var item in EditorData.Items)
            {
                // Items whose photo is marked Deleted are skipped, while items with no photo at
                // all still have their croppers disposed.
                if (item.Photo == null || item.Photo.State != OrderResourcePhotoStates.Deleted)
                {
                    if (item.DisplayItems != null)
                    {
                        foreach (var croper in item.DisplayItems)
                        {

                            // Only croppers that exist and report IsInitialized are disposed, so
                            // null or never-initialized ones are left alone.
                            if (croper.Cropper != null && croper.Cropper.IsInitialized)
                            {
                                await croper.Cropper.DisposeAsync();
                            }
                        }
                    }
                }
            }

            // Clearing comes after the loop because the loop enumerates this same list, and
            // changing it mid-enumeration would throw.
            EditorData.Items.Clear();

            //CodeBlockId=65
            await RefreshChildRequest();

            //CodeBlockId=66
            await OnModalManageAllHide(true);

            //delay of react
            //CodeBlockId=67
            await Task.Delay(5);

            //CodeBlockId=68
            await InvokeAsync(StateHasChanged);

            //delay of react
            //CodeBlockId=69
            await Task.Delay(5);

            //CodeBlockId=70
            if (CurrentModal == ModalViews.DeleteAllQuestion)
            {
                // Checked after the delays, so a different modal opened in the meantime is not
                // closed here.
                OnModalDeleteAllQuestionHide();
            }
        }
    }

    /// <summary>
    /// currentTry limits retries: a failed Create at try 0 recurses with 1, then 2, and at 2 it
    /// stops, so Create runs at most three times per outer call.
    /// </summary>
    private async Task ManageAutoLoadDisplayElementsInitializeIfNeed(int currentTry = 0)
    {
        {
            // ToResetObserver
            //CodeBlockId=172
            if (!IsObserverDisplayElementSet && !FilesUploadWithoutView && ((EditorData?.Items.Count) > CurrentDisplayedElements) && (CurrentModal == ModalViews.None))
            {
                //CodeBlockId=173
                if (CurrentDisplayedElements == 0)
                {
                    // On the first load the starting count is PrintsDrawingCroppers when positive,
                    // otherwise DisplayStartElementPage; for example, 0 croppers falls back to
                    // DisplayStartElementPage.
                    if (EditorData.PrintsDrawingCroppers > 0)
                    {
                        CurrentDisplayedElements = EditorData.PrintsDrawingCroppers;
                    }
                    else
                    {
                        CurrentDisplayedElements = DisplayStartElementPage;
                    }
                }
                //method error catch
                //CodeBlockId=174
                try
                {
                    //CodeBlockId=175
                    if (await JsRuntime.InvokeAsync<bool>("PrintsPageObserverFunctions.Create",
                        dotNetReferencePrintsPage,
                        IdElementToAutoLoadDisplayElements))
                    {
                        // Setting the flag makes the outer check fail on later calls, so the
                        // observer is not created twice.
                        IsObserverDisplayElementSet = true;
                    }
                    else if (currentTry < 2)
                    {
                        // A render and a short wait happen before the next Create attempt.
                        await InvokeAsync(StateHasChanged);

                        //delay of react
                        await Task.Delay(50);

                        // A nested call that passes the outer check runs its own StateHasChanged
                        // and ServerProcessing, and this level runs them again after it returns.
                        await ManageAutoLoadDisplayElementsInitializeIfNeed(currentTry + 1);
                    }

                }
                catch (Exception)
                {
                    // If the JavaScript call throws, every item is displayed instead, or 0 when
                    // there is no editor data.
                    CurrentDisplayedElements = (EditorData?.Items.Count()) ?? 0;
                }

                //CodeBlockId=176
                await InvokeAsync(StateHasChanged);

                //CodeBlockId=177
                ServerProcessing(CurrentDisplayedElements);
            }

            // ToRemoveObserver
            //CodeBlockId=178
            if (IsObserverDisplayElementSet && (CurrentModal != ModalViews.None))
            {
                //method error catch
                //CodeBlockId=179
                try
                {
                    //CodeBlockId=180
                    IsObserverDisplayElementSet = false;

                    //CodeBlockId=181
                    await JsRuntime.InvokeAsync<bool>("PrintsPageObserverFunctions.Remove",
                        dotNetReferencePrintsPage,
                        IdElementToAutoLoadDisplayElements);

                    //CodeBlockId=182
                    await InvokeAsync(StateHasChanged);

                }
                catch (Exception)
                {


                }
            }
        }
    }


    private async Task OnModalManageAllBorderCheckboxClick(MouseEventArgs args, Border border)
    {
        {
            //CodeBlockId=155
            try
            {
                // When any element is selected only selected items are affected, otherwise every
                // item is.
                foreach (var item in EditorData?
                    .Items
                    .Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
                {
                    // Items with display items get the border once per non-disposed display item,
                    // and items without any get a single call with null.
                    if (item.DisplayItems?.Count > 0)
                    {
                        foreach (var displayItem in item.DisplayItems)
                        {
                            if (!displayItem.IsDisposed)
                            {
                                item.OperationWhiteBorder(displayItem, border);
                            }
                        }
                    }
                    else
                    {
                        item.OperationWhiteBorder(null, border);
                    }
                }

            }
            catch (Exception ex)
            {
                // The error is logged and then rethrown, so the caller still receives the
                // exception.
                SessionService.SendLogError("StandardEditorPrintsPage.OnModalManageAllBorderCheckboxClick -> throw an unexpected exception",
                    ex,
                    "OnModalManageAllBorderCheckboxClick");
                throw;
            }
        }
    }

    private async Task OnModalManageAllCustomCropClick(Effect effect)
    {
        {
            //CodeBlockId=164
            try
            {
                // Uses the same selection rule as the border action: the selected items if any are
                // selected, otherwise all items.
                foreach (var item in EditorData?
                    .Items
                    .Where(x => CurrentSelectedElements > 0 ? x.IsSelected : true))
                {
                    if (item.DisplayItems?.Count > 0)
                    {
                        foreach (var displayItem in item.DisplayItems)
                        {
                            if (!displayItem.IsDisposed)
                            {
                                // Disposed display items are skipped, and items with no display
                                // items get one call with null.
                                item.OperationCustomCrop(displayItem);
                            }
                        }
                    }
                    else
                    {
                        item.OperationCustomCrop(null);
                    }
                }

            }
            catch (Exception ex)
            {
                SessionService.SendLogError("StandardEditorPrintsPage.OnModalManageAllCustomCropClick -> throw an unexpected exception",
                    ex,
                    "OnModalManageAllCustomCropClick");
                throw;
            }
        }
    }
}
