/*
 * Shows the end of the Talrenia checkout: a page that embeds the server's order status view in an
 * iframe and offers a button that leads to the order success page. OnParametersSetAsync runs the
 * base logic and then marks the page initialized. On an exception it logs the error and sends the
 * user home. BuildRenderTree uses that flag, together with IsRefreshing and the session's shop, to
 * choose between the full layout and a spinner. The iframe URL is rebuilt on every render from the
 * route values and the session language.
 */
using LorlaRa.Client.Components;
using LorlaRa.Client.Pages.Base;
using LorlaRa.Client.Services;
using LorlaRa.Client.Services.Api;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.WebUtilities;
using Microsoft.JSInterop;
using MelnoLia.CosmosDb.Model;
using MelnoLia.Extensions;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using static LorlaRa.Client.Components.MpkSpinner;

namespace LorlaRa.Client.Pages.Main
{
    /// <summary>
    /// There are two routes, one with a leading config segment and one without. Because of the
    /// :guid constraint, an order segment that is not a GUID matches neither route.
    /// </summary>
    [Route("/{ConfigParameter}/checkout/talrenia/end/{OrderUid:guid}/{OrderShopNumber}")]
    [Route("/checkout/talrenia/end/{OrderUid:guid}/{OrderShopNumber}")]
    public class OrderTalreniaSuccessPage : BasePage
    {
        
        [Inject]
        private IJSRuntime JsRuntime { get; set; }

        [Inject] 
        private OrderApiService OrderApiService { get; set; }

        [Inject]
        private SessionService SessionService { get; set; }

        /// <summary>
        /// Read through SessionService on every access, so both the iframe URL and the button text
        /// follow the session's current language.
        /// </summary>
        private LngService Lng => SessionService.Lng;

        [Parameter]
        public Guid OrderUid { get; set; }

        [Parameter]
        public string OrderShopNumber { get; set; }


        /// <summary>
        /// Only the IsInitialized assignment is inside the try. An exception from
        /// base.OnParametersSetAsync is therefore not caught here and propagates to the caller.
        /// </summary>
        protected override async Task OnParametersSetAsync()
        {

            await base.OnParametersSetAsync();

            try
            {
                
                IsInitialized = true;

            } 
            catch(Exception ex)
            {

                SessionService.SendLogError("OrderSuccessPage.OnParametersSetAsync", ex, "OnParametersSetAsync");
                await RedirectToHomePage("OrderSuccessPage.OnParameterSetAsync_1");
            }
        }

        /// <summary>
        /// Joins the absolute server URL with the fixed return path and the query parameters. new
        /// Uri requires an absolute URI, so it throws UriFormatException if GetServerUrl does not
        /// produce one.
        /// </summary>
        private string GetUrlTalreniaOrderStatus()
        {


            // Only order, shop and lng change between calls. The three hide flags and step=0 are
            // constants. AddQueryString URL-encodes each key and value.
            var queryParams = new Dictionary<string, string>()
            {
                { "order", OrderUid.ToString() },
                { "shop", OrderShopNumber },
                { "lng", Lng.SelectedLng},
                { "hideneworderbutton" , "true" },
                { "hidestatusbutton" , "true" },
                { "hidelogo" , "true" },
                { "step", "0" }
            };


            // Example: with a server URL ending in "/", the result looks like
            // ".../order/talrenia/return?order=<guid>&shop=12&lng=en&hideneworderbutton=true&hidestatusbutton=true&hidelogo=true&step=0";
            // the server URL must end with a slash or the path segments join wrongly.
            return new Uri(QueryHelpers.AddQueryString(
                                        AppEnvironment.GetServerUrl + "order/talrenia/return", queryParams)).ToString();
        }

        /// <summary>
        /// The literal sequence numbers stay fixed and are unique across all branches. This lets
        /// Blazor's diffing match elements between renders, so they must not be renumbered
        /// conditionally.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // A refresh takes precedence over initialization: while IsRefreshing is true, a
            // spinner is shown even on an initialized page.
            if (!IsRefreshing && IsInitialized)
            {
                // Page layout with the order status frame
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex align-items-center justify-content-center flex-fill ptg-order-success-page");

                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "container-fluid container-md ptl-container h-100");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "row h-100");

                builder.OpenElement(6, "div");
                builder.AddAttribute(7, "class", "col-12 col-xl-10 offset-xl-1 col-xxl-8 offset-xxl-2 h-100");

                builder.OpenElement(8, "div");
                builder.AddAttribute(9, "class", "d-flex flex-column justify-content-center align-items-center ptg-order-success-page-return h-100");
                builder.AddAttribute(10, "style");

                // The src is recomputed on every render, so a language change produces a new URL
                // and the frame reloads.
                builder.OpenElement(11, "iframe");
                builder.AddAttribute(12, "loading", "lazy");
                builder.AddAttribute(13, "class", "w-100 h-100");
                builder.AddAttribute(14, "src", GetUrlTalreniaOrderStatus());
                builder.AddAttribute(15, "style", "z-index: 9999;");
                builder.CloseElement();

                // This centered spinner is rendered unconditionally next to the iframe, not only
                // while the frame loads.
                builder.OpenComponent<MpkSpinner>(16);
                builder.AddComponentParameter(17, "Mode", Modes.Center);
                builder.CloseComponent();

                builder.OpenComponent<MpkButton>(18);
                builder.AddComponentParameter(19, "Class", "mx-1 mx-sm-2 mx-md-3 my-1 my-md-2 mt-1 mt-md-5");
                builder.AddComponentParameter(20, "Style", "z-index: 9999;");
                builder.AddComponentParameter(21, "ButtonType", (MpkButtonType?)MpkButtonType.Primary);
                builder.AddComponentParameter(22, "Text", Lng.MainApp.PageOrderSuccess.OrderStatusPanel);
                // The click redirects to the order success page for this page's OrderUid, passing
                // a fixed tag string.
                builder.AddComponentParameter(23, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, () => RedirectToOrderSuccessPage(OrderUid, "OrderSuccessPage.razor_2")));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // While a redirect is in progress, a second centered spinner is rendered after the
                // closed layout.
                if (IsRedirecting)
                {
                    builder.OpenComponent<MpkSpinner>(24);
                    builder.AddComponentParameter(25, "Mode", Modes.Center);
                    builder.CloseComponent();
                }
            }
            else if (SessionService.Shop == null)
            {
                builder.OpenComponent<MpkSpinner>(26);
                builder.AddComponentParameter(27, "Mode", Modes.Full);
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<MpkSpinner>(28);
                builder.AddComponentParameter(29, "Mode", Modes.Center);
                builder.CloseComponent();
            }
        }

    }
}
