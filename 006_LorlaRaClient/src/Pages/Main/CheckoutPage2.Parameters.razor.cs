/*
 * Prepares the checkout page each time its parameters are set. After the base step it stops if a
 * redirect is under way, and it sends the user home when the session has no order or user. It then
 * compares the current URL with the open modal and may switch or close address modals, using
 * native back navigation. Only when none of those branches returns does it sync the order's
 * seller, build the form model and snapshot the order. It then marks company addresses for
 * invoicing and loads delivery time and consent data.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using LorlaRa.Client.Services;
using System.Text.Json;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.BlazorComponents;
using System.Diagnostics.CodeAnalysis;
using MelnoLia.Extensions;
using Newtonsoft.Json;

namespace LorlaRa.Client.Pages.Main
{
    public partial class CheckoutPage2 : OrderProcessBasePage, IDisposable, IAsyncDisposable
    {
        protected override async Task PtOnParametersSetAsync()
        {
            await base.PtOnParametersSetAsync();

            if (IsRedirecting)
                return;

            if (SessionService.Order == null || SessionService.User == null)
            {
                RedirectToHomePage(nameof(CheckoutPage2) + "." + nameof(PtOnParametersSetAsync) + "_1");
                return;
            }

            // The URL already carries the contact-select postfix while address change is recorded,
            // so only the modal state moves forward, with no navigation.
            if (NavigationService.CurrentUrl.EndsWith(GetPostfix(ModalViews.AddressContactSelect)) &&
                CurrentModal == ModalViews.AddressChange)
            {
                CurrentModal = ModalViews.AddressContactSelect;
                return;
            }

            // Contact select stays the current modal and one history entry is popped.
            if (NavigationService.CurrentUrl.EndsWith(GetPostfix(ModalViews.AddressChange)) &&
                CurrentModal == ModalViews.AddressContactSelect)
            {
                CurrentModal = ModalViews.AddressContactSelect;
                await NavigationService.NativeBack(nameof(CheckoutPage2) + "." + nameof(PtOnParametersSetAsync) + "_2");
                return;
            }

            // Any remaining URL containing the contact-select postfix closes every modal and steps
            // back.
            if (NavigationService.CurrentUrl.Contains(GetPostfix(ModalViews.AddressContactSelect)))
            {
                CurrentModal = ModalViews.None;
                await NavigationService.NativeBack(nameof(CheckoutPage2) + "." + nameof(PtOnParametersSetAsync) + "_3");
                return;
            }

            if (CurrentModal == ModalViews.AddressContactSelect || CurrentModal == ModalViews.Demo ||
                CurrentModal == ModalViews.Error)
                CurrentModal = ModalViews.None;

            // With a consent component present, a URL ending in these suffixes is left by going
            // back.
            if (NavigationService.Uri.EndsWith("pp") && consentComponent != null)
            {
                await NavigationService.NativeBack(nameof(CheckoutPage2) + "." + nameof(PtOnParametersSetAsync) + "_4");
                return;
            }

            if (NavigationService.Uri.EndsWith("tc") && consentComponent != null)
            {
                await NavigationService.NativeBack(nameof(CheckoutPage2) + "." + nameof(PtOnParametersSetAsync) + "_5");
                return;
            }
            
            // Sellers are compared by their serialized JSON, so the seller is replaced only when
            // that content differs.
            if (JsonConvert.SerializeObject(SessionService.Order.SalesChannel)
                != JsonConvert.SerializeObject(new Seller(SessionService.SalesChannel, SessionService.Shop)))
                SessionService.Order.SalesChannel = new Seller(SessionService.SalesChannel, SessionService.Shop);
            
            FormModel = new CheckoutPageFormModel(SessionService.Order, SessionService.User, SessionService);
            // The snapshot is taken before Invoice may be set below.
            SourceMpkOrder = JsonConvert.SerializeObject(FormModel.Order, Formatting.None, new JsonSerializerSettings());
            // The order's own delivery address decides; otherwise the user's default does. Invoice
            // is only ever set to true here, never cleared.
            if (SessionService.Order.DeliveryAddress != null)
            {
                if (SessionService.Order.DeliveryAddress?.AddressType == AddressType.Company)
                    SessionService.Order.Invoice = true;
            }
            else
            {
                var defaultDeliveryAddress = SessionService.User.GetDefaultDeliveryAddress();
                if (defaultDeliveryAddress != null && defaultDeliveryAddress.AddressType == AddressType.Company)
                    SessionService.Order.Invoice = true;
            }
            IsInitialized = true;
            await GetProductDeliveryTime();
            await SessionService.CheckMpkConsentsLastUpdate();
        }
    }
}
