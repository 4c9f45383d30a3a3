/*
 * Adds the edited prints to the session order and saves it. It returns early on a repeated click
 * or while any photo is still uploading, then checks user data, session state and editor validity,
 * saves the editor data, and refreshes the shop configuration if its eTag changed. It then records
 * the product in the order, updates the seller and totals, and saves the order. If that save
 * reports a concurrency conflict, the order is reloaded and the method calls itself again. Other
 * exceptions are logged and shown in an error modal, and the click flag is cleared in the finally
 * block on every exit.
 */
using Microsoft.AspNetCore.Components;
using LorlaRa.Client.Services;
using static LorlaRa.Shared.Localization.SectionsApp.ShopSectionApp;
using MelnoLia.CosmosDb.Model.MelnoLia;
using LorlaRa.Client.Interfaces;
using Radzen;
using Mpk = MelnoLia.CosmosDb.Model.Mpk;
using DorroLor.Communication;
using LorlaRa.Client.Services.Api;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Helpers;
using MelnoLia.Extensions;
using LorlaRa.Shared.Localization.SectionsApp;

namespace LorlaRa.Client.Pages.Editors
{
    public partial class StandardEditorPrintsPage : StandardEditorBasePage<StandardEditorPrintsPage>
    {
        /// <summary>
        /// When isAfterExceptionTry is true, the product is not recorded in the order again, so
        /// only the save steps run. When redirectToBasket is true, the user is sent to the basket
        /// after a successful save.
        /// </summary>
        protected override async Task AddToBasketClick(bool isAfterExceptionTry, bool redirectToBasket)
        {
            //Prevent double click
            if (AddToBaskedClicked || AddToBasketRequested)
            { 
                // A click that arrives while an earlier one is running, or while a deferred
                // request is pending, does nothing.
                return;
            }

            try 
            {
                //The file upload is incomplete a redo order will be performed when done.
                if (EditorData!.Items.Any(x => x.Photo != null && x.Photo.IsUploading))
                {
                    // The request is only flagged here and AddToBaskedClicked stays unset;
                    // StateHasChanged lets the page show the pending state.
                    AddToBasketRequested = true;
                    
                    StateHasChanged();
                    return;
                }

                // Set only after the upload check, so a deferred request does not count as an
                // active click. The finally block clears it again.
                AddToBaskedClicked = true;

                //Check user data
                if (!await SessionService.IsSuccessCheckUserData())
                {
                    return;
                }

                // Each of these values is dereferenced below, so when any is missing the method
                // logs which ones are null and stops without changing the order.
                if (EditorData == null || SessionService.Shop == null || SessionService.SalesChannel == null || SessionService.Order == null || SessionService.Order?.SalesChannel == null || SessionService.User == null)
                {
                    new PtMpkLogger($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_0 -> Some data is null", SessionService, nameof(AddToBasketClick))
                        .AddParams("EditorData is Null", (EditorData == null).ToString())
                        .AddParams("Shop is Null", (SessionService.Shop == null).ToString())
                        .AddParams("SalesChannel is Null", (SessionService.SalesChannel == null).ToString())
                        .AddParams("Order is Null", (SessionService.Order == null).ToString())
                        .AddParams("Order.SalesChannel is Null", (SessionService.Order?.SalesChannel == null).ToString())
                        .AddParams("User is Null", (SessionService.User == null).ToString())
                        .Error("Can't add to basket", nameof(AddToBasketClick))
                        .Send(level: PtLogLevel.Warning);
                    return;
                }

                //Validation of the editor data
                if (!FilesUploadWithoutView && 
                    !EditorData.IsEnableAddToBasked)
                {
                    // Invalid editor data blocks the add unless FilesUploadWithoutView is set. In
                    // that mode the validation modal is skipped.
                    await ModalValidationShow();
                    return;
                }

                //Save to CosmosDB
                await SessionService.UpdateEditorStandardData(EditorData);

                try
                {
                    //Check shop eTag
                    var shopEtag = await SessionService.GetShopETag();
                    // The ETag comparison ignores case. A different server value means the cached
                    // shop configuration is stale and is reloaded before pricing the product.
                    if (!SessionService.Shop.ETag.Equals(shopEtag, StringComparison.InvariantCultureIgnoreCase))
                    {
                        // If the reload fails, the modal's close callback reloads the whole page
                        // instead of continuing with outdated shop data.
                        if (!await SessionService.ShopInitialize(SessionService.Shop.ShopNumber, SessionService.Shop.IsPreview))
                        {
                            await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_ShopConfigRefreshErrorTitle,
                                                        Lng.ShopApp.EditorPrintsProductPage.Notification_ShopConfigRefreshErrorDetails,
                                                        null,
                                                        EventCallback.Factory.Create(this, () => InvokeAsync(NavigationService.Reload)));
                            return;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while checking the eTag is only logged, and the add continues with
                    // the current shop data.
                    SessionService.SendLogError("StandardEditorPrintsPage.AddToBasketClick_1 -> check shop eTag, next try in basket...", ex, nameof(AddToBasketClick));
                }

                // The product is looked up by the editor's product id and version. A missing
                // product ends the add with a not-found modal.
                var product = await SessionService.GetMpkProduct(EditorData.ProductId, EditorData.ProductVersion, true);
                if (product is null)
                {
                    await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_ProductNotFoundTitle, Lng.ShopApp.EditorPrintsProductPage.Notification_ProductNotFoundDetails);

                    await InvokeAsync(StateHasChanged);
                    return;
                }

                // Kept so a retry on the reloaded order starts from the line it had before.
                var orderProductUId = EditorData.OrderProductUId;

                // The concurrency retry passes false here, so the reloaded order gets the product
                // recorded again.
                if (!isAfterExceptionTry)
                {
                    await LocalUpdateMpkOrder(SessionService.Order, product, EditorData);
                }

                //Update CosmosDB
                try
                {
                    if (SessionService.Order == null || SessionService.Order.SalesChannel == null || SessionService.SalesChannel == null || SessionService.Shop == null)
                    {
                        // This block only logs, and execution continues into the code below.
                        new PtMpkLogger($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_2.0 -> Some data is null", SessionService, nameof(AddToBasketClick))
                            .AddParams("EditorData is Null", (EditorData == null).ToString())
                            .AddParams("Shop is Null", (SessionService.Shop == null).ToString())
                            .AddParams("SalesChannel is Null", (SessionService.SalesChannel == null).ToString())
                            .AddParams("Order is Null", (SessionService.Order == null).ToString())
                            .AddParams("Order.SalesChannel is Null", (SessionService.Order?.SalesChannel == null).ToString())
                            .AddParams("User is Null", (SessionService.User == null).ToString())
                            .Error("Can't add to basket", nameof(AddToBasketClick))
                            .Send(level: PtLogLevel.Warning);
                    }

                    //Update order sales channel
                    if (JsonConvert.SerializeObject(SessionService.Order.SalesChannel) != JsonConvert.SerializeObject(new Seller(SessionService.SalesChannel, SessionService.Shop)))
                    {
                        // The seller is replaced only when its JSON form differs from one rebuilt
                        // from the current sales channel and shop, so an unchanged seller is left
                        // as is.
                        SessionService.Order.SalesChannel = new Seller(SessionService.SalesChannel, SessionService.Shop);
                    }

                    //Update order totals
                    SessionService.Order.UpdateStatsAndTotals();

                    //Update CosmosDB order
                    if (await SessionService.OrderUpdate(false))
                    {
                        // The flag is set and the editor data cleared only after the order save
                        // succeeds.
                        IsOrderAddToBasket = true;

                        await SessionService.ClearEditorData();
                        // When redirectToBasket is false, the user stays on the page after the
                        // add.
                        if (redirectToBasket)
                        {
                            await RedirectToBasket($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_2", false, true);
                        }
                    }
                    else
                    {
                        // If the save returns false, the editor data is kept and
                        // IsOrderAddToBasket stays unset, so the user can try again.
                        await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_OrderUpdateErrorTitle, Lng.ShopApp.EditorPrintsProductPage.Notification_OrderUpdateErrorDetails);

                        await InvokeAsync(StateHasChanged);
                    }
                }
                catch (Exception ex)
                {
                    SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_2 -> throw an unexpected exception", ex, nameof(AddToBasketClick));
                    // Only a concurrency conflict reported by the REST layer is handled here.
                    // Every other exception is rethrown.
                    if (ex is MpkRestException restException && restException.Code == ErrorCode.Concurrency)
                    {
                        // This is cleared before the recursive call, because otherwise the
                        // double-click guard at the top would end the retry at once.
                        AddToBaskedClicked = false;
                        // If the order cannot be reloaded, the user can only reload the page.
                        if (!await SessionService.OrderExistsInitialize(SessionService.Shop.ShopNumber, SessionService.Order.Uid))
                        {
                            await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.ModalError_UpdateUserConcurrencyTitle,
                                                          Lng.ShopApp.EditorPrintsProductPage.ModalError_UpdateUserConcurrencyMessage,
                                                          null,
                                                          EventCallback.Factory.Create(this, () => InvokeAsync(NavigationService.Reload)));
                        }
                        else
                        {
                            // The order reloaded by OrderExistsInitialize does not hold the
                            // product yet, so the retry records it again before saving.
                            EditorData.OrderProductUId = orderProductUId;
                            // The retry starts the whole flow again, including the eTag and
                            // product checks. Each further concurrency conflict repeats this
                            // reload and retry.
                            await AddToBasketClick(false, redirectToBasket);
                        }
                        // Returning here keeps the handled conflict from reaching the outer catch
                        // and its generic error modal.
                        return;
                    }

                    // The rethrown exception is logged by the outer catch and shown to the user
                    // there.
                    throw;
                }
            }
            catch (Exception ex)
            {
                // This catch also receives exceptions from the upload check, the user-data check,
                // the editor save and the local order update.
                SessionService.SendLogError($"{nameof(StandardEditorPrintsPage)}.{nameof(AddToBasketClick)}_3 -> throw an unexpected exception", ex, nameof(AddToBasketClick));
                await OnModalErrorMessageShow(Lng.ShopApp.EditorPrintsProductPage.Notification_AddToBasketUnexpectedErrorTitle, Lng.ShopApp.EditorPrintsProductPage.Notification_AddToBasketUnexpectedDetails);

                await InvokeAsync(StateHasChanged);
            }
            finally
            {
                // This runs on every exit, including the early returns and the return after a
                // retry, so the button never stays blocked.
                AddToBaskedClicked = false;
            }
        }
    }
}
