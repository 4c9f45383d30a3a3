/*
 * Handles the add-to-basket action of the advanced standard editor. It checks that no photo is
 * still uploading and that user, shop, sales channel and order are present, saves the editor data
 * to the session, and refreshes the shop configuration when its ETag has changed. It then records
 * the product into the session order and saves that order. A successful save clears the editor
 * data and redirects to the basket, and failures show localized error modals. The
 * AddToBaskedClicked flag blocks reentrant clicks during a run, and a user-concurrency error from
 * the save reloads the order and runs the whole method again.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using DorroLor.Communication;
using LorlaRa.Client.Interfaces;
using LorlaRa.Client.Services.Api;
using Newtonsoft.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.MelnoLia;
using System.ComponentModel.DataAnnotations;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Editors;

public partial class StandardEditorAdvancePage : StandardEditorBasePage<StandardEditorAdvancePage>
{
    /// <summary>
    /// AddToBasketClick
    /// </summary>
    /// <param name="isAfterExceptionTry"></param>
    /// <param name="redirectToBasket"></param>
    /// <returns></returns>
    protected override async Task AddToBasketClick(bool isAfterExceptionTry = false, bool redirectToBasket = true)
    {
        // Reentry guard: a second click while a previous run is still awaiting returns at once;
        // the flag is set below and cleared by the finally block.
        if (AddToBaskedClicked) return;

        try
        {
            // While any item photo is still uploading, the page only re-renders and returns before
            // the flag is set, so the user can click again once uploads finish.
            if (EditorData!.Items.Any(x => x.Photo!=null && x.Photo.IsUploading)) {
                StateHasChanged();
                return;
            }

            AddToBaskedClicked = true;

            // A failed user data check ends the run without a message; the finally block still
            // clears the flag.
            bool isSuccessCheckUserData = await SessionService.IsSuccessCheckUserData();
            if (!isSuccessCheckUserData) return;

            // Each missing piece of session state is logged as a separate True/False parameter so
            // the log shows which one was null, and the run stops without any modal.
            if (EditorData == null || SessionService.Shop == null || SessionService.SalesChannel == null || SessionService.Order == null || SessionService.Order?.SalesChannel == null || SessionService.User == null)
            {
                var logger = new PtMpkLogger("StandardEditorAdvancePage.AddToBasketClick_0 -> Some data is null", SessionService, "AddToBasketClick");
                logger.AddParams("EditorData is Null", (EditorData == null).ToString());
                logger.AddParams("Shop is Null", (SessionService.Shop == null).ToString());
                logger.AddParams("SalesChannel is Null", (SessionService.SalesChannel == null).ToString());
                logger.AddParams("Order is Null", (SessionService.Order == null).ToString());
                logger.AddParams("Order.SalesChannel is Null", (SessionService.Order?.SalesChannel == null).ToString());
                logger.AddParams("User is Null", (SessionService.User == null).ToString());
                logger.Error("Can't add to basket", "AddToBasketClick");
                logger.Send(null, null, null, PtLogLevel.Error);
                return;
            }

            // When the editor reports the product is not ready for the basket, the validation
            // modal is shown instead; otherwise the current editor data is stored in the session
            // before the order is touched.
            if (!EditorData.IsEnableAddToBasked)
            {
                await ModalValidationShow();
                return;
            }
            else
            {
                await SessionService.UpdateEditorStandardData(EditorData!);
            }


            try
            {
                #region  check shop ETag to refresh basket if need
                // The ETag comparison ignores case, so a fetched tag that differs from the stored
                // one only in letter case counts as unchanged and no reinitialization happens.
                string shopConfigETagNew = await SessionService.GetShopETag();
                if (!SessionService.Shop.ETag.Equals(shopConfigETagNew, StringComparison.InvariantCultureIgnoreCase))
                {
                    // A changed ETag reloads the shop configuration for the same shop number and
                    // preview mode; if that fails, the modal offers a page reload and the order is
                    // not saved.
                    var isShopInitializedSuccess = await SessionService.ShopInitialize(SessionService.Shop.ShopNumber, SessionService.Shop.IsPreview);
                    if (!isShopInitializedSuccess)
                    {
                        await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_ShopConfigRefreshErrorTitle, Lng.ShopApp.EditorMultiProductPage.Notification_ShopConfigRefreshErrorDetails, customAction: EventCallback.Factory.Create(this, () => NavigationService.Reload()));
                        return;
                    }
                }
                #endregion
            }
            catch (Exception ex)
            {
                // An exception while checking the ETag is only logged as a warning and does not
                // stop the run, so the basket step continues with the shop data already held.
                PtMpkLogger
                    .Create("Editor advance - AddToBasketClick - Warn", SessionService, $"{nameof(StandardEditorAdvancePage)}.{nameof(AddToBasketClick)}")
                    .Warn("Unexpected exception - AddToBasketClick - check shop eTag, next try in basket", ex, source: "AddToBasketClick")
                    .Send(null, null, "AddToBasketClick");
            }

            // The product is looked up by both id and version from the editor data; when none is
            // found an error modal is shown and the order is left unchanged.
            var mpkProduct = await SessionService.GetMpkProduct(EditorData.ProductId, EditorData.ProductVersion);
            if (mpkProduct == null)
            {
                await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.Notification_ProductNotFoundTitle,
                                              Lng.ShopApp.EditorMultiProductPage.Notification_ProductNotFoundDetails);
                await InvokeAsync(StateHasChanged);
                return;
            }

            // When isAfterExceptionTry is set, this step is skipped so the product is not recorded
            // into the order a second time.
            if (!isAfterExceptionTry)
            {
                /// Record data updated to order
                await LocalUpdateMpkOrder(SessionService.Order!, mpkProduct!, EditorData);
            }

            try
            {
                #region -> Update Order and prepare fo basket
                //Check and update order seller data if change 
                if (EditorData == null || SessionService.Shop == null || SessionService.SalesChannel == null || SessionService.Order == null || SessionService.Order?.SalesChannel == null || SessionService.User == null)
                {
                    var logger = new PtMpkLogger("StandardEditorAdvancePage.AddToBasketClick_0 -> Some data is null", SessionService, "AddToBasketClick");
                    logger.AddParams("EditorData is Null", (EditorData == null).ToString());
                    logger.AddParams("Shop is Null", (SessionService.Shop == null).ToString());
                    logger.AddParams("SalesChannel is Null", (SessionService.SalesChannel == null).ToString());
                    logger.AddParams("Order is Null", (SessionService.Order == null).ToString());
                    logger.AddParams("Order.SalesChannel is Null", (SessionService.Order?.SalesChannel == null).ToString());
                    logger.AddParams("User is Null", (SessionService.User == null).ToString());
                    logger.Error("Can't add to basket", "AddToBasketClick");
                    logger.Send(null, null, null, PtLogLevel.Error);
                    return;
                }

                // The seller is compared by its JSON serialization against a Seller built from the
                // current sales channel and shop, and replaced only when the two strings differ.
                if (JsonConvert.SerializeObject(SessionService.Order!.SalesChannel!) != JsonConvert.SerializeObject(new Seller(SessionService.SalesChannel!, SessionService.Shop!)))
                {
                    SessionService.Order!.SalesChannel = new Seller(SessionService.SalesChannel, SessionService.Shop);
                }

                // Stats and totals are recomputed after the product was recorded and the seller
                // possibly replaced, so the saved order reflects both.
                SessionService.Order.UpdateStatsAndTotals();

                // On success the order is flagged as added, the editor data is cleared from the
                // session and the page redirects to the basket; a false result shows an update
                // error modal and leaves the editor data in place.
                var success = await SessionService.OrderUpdate(callerMemberName: "AddToBasketClick");
                if (success)
                {
                    IsOrderAddToBasket = true;

                    await SessionService.ClearEditorData();

                    await RedirectToBasket($"{nameof(StandardEditorAdvancePage)}.{nameof(AddToBasketClick)}_2");
                }
                else
                {
                    await OnModalErrorMessageShow(title: Lng.ShopApp.EditorMultiProductPage.Notification_OrderUpdateErrorTitle,
                                                   message: Lng.ShopApp.EditorMultiProductPage.Notification_OrderUpdateErrorDetails);
                    await InvokeAsync(StateHasChanged);
                }
                #endregion
            }
            catch (Exception ex)
            {
                // Every exception from the order update is logged first; only a user-concurrency
                // error is handled here, and all others are rethrown.
                SessionService.SendLogError($"{nameof(StandardEditorAdvancePage)}.{nameof(AddToBasketClick)}_2 -> throw an unexpected exception", ex, callerMemberName: nameof(AddToBasketClick));

                if (ex is MpkRestException && ((MpkRestException)ex).Code == ErrorCode.UserConcurrency)
                {
                    // The flag is cleared before the recursive call so the reentry guard at the
                    // top does not stop the retry.
                    AddToBaskedClicked = false;

                    // The order is reloaded by shop number and order uid; if reloading fails, the
                    // modal offers a page reload instead of retrying.
                    bool isOrderExistsInitialize = await SessionService.OrderExistsInitialize(SessionService.Shop!.ShopNumber, SessionService.Order!.Uid);
                    if (!isOrderExistsInitialize)
                    {
                        await OnModalErrorMessageShow(Lng.ShopApp.EditorMultiProductPage.ModalError_UpdateUserConcurrencyTitle, Lng.ShopApp.EditorMultiProductPage.ModalError_UpdateUserConcurrencyMessage, customAction: EventCallback.Factory.Create(this, () => NavigationService.Reload()));
                    }
                    else
                    {
                        // The retry passes false, so the product is recorded into the reloaded
                        // order before it is saved.
                        await AddToBasketClick(false, redirectToBasket);
                    }
                }
                else
                {
                    // Rethrowing keeps the original stack trace and hands the exception to the
                    // outer catch, which logs it a second time under the _3 tag and shows the
                    // generic error modal.
                    throw;
                }
            }
        }
        catch(Exception ex)
        {
            SessionService.SendLogError($"{nameof(StandardEditorAdvancePage)}.{nameof(AddToBasketClick)}_3 -> throw an unexpected exception", ex, callerMemberName: nameof(AddToBasketClick));

            await OnModalErrorMessageShow(title: Lng.ShopApp.EditorMultiProductPage.Notification_AddToBasketUnexpectedErrorTitle,
                                          message: Lng.ShopApp.EditorMultiProductPage.Notification_AddToBasketUnexpectedDetails);
            await InvokeAsync(StateHasChanged);
        }
        finally
        {
            // Runs on every exit path, including early returns and after a recursive retry, so
            // later clicks are not blocked.
            AddToBaskedClicked = false;
        }
    }
}
