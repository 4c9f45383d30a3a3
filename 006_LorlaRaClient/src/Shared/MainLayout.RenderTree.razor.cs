/*
 * Builds the main layout's render tree by hand, in a fixed order. First come a version comment and
 * empty Radzen dialog, notification, context-menu and tooltip components. Next is a price-tag
 * graphics block whose image format depends on the browser. Debug, beta and app-build overlays
 * follow, each shown only under its own combination of environment and session flags. Last is an
 * ErrorBoundary around the layout content, which swaps in ErrorPage on an exception and cascades
 * the boundary itself to that page through the errorBoundary field.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.BlazorComponents.Helpers;
using Radzen.Blazor;
using LorlaRa.Client.Services;
using LorlaRa.Client.Pages.Error;

namespace LorlaRa.Client.Shared
{

    public partial class MainLayout : LayoutComponentBase
    {
        #region Fields

        /// <summary>
        /// Added as a value-less attribute to every element emitted here, so that selectors in the
        /// component's isolated stylesheet that target this attribute match these elements.
        /// </summary>
        private const string CssScope = "b-ve4krv8n9o";

        #endregion

        #region Overrides

        /// <summary>
        /// Each builder call site has its own constant sequence number, and the renderer diffs
        /// frames by these numbers between renders. A new call needs a number that no other call
        /// site in this method uses, including sites in other branches.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The cast to MarkupString makes the returned text go into the output as raw markup
            // instead of escaped text.
            builder.AddContent(0, (MarkupString)GetCommentVersion());
            builder.AddMarkupContent(1, "\r\n\r\n\r\n");
            // These Radzen components take no parameters here and are placed once at the top of
            // the layout.
            builder.OpenComponent<RadzenDialog>(2);
            builder.CloseComponent();
            builder.AddMarkupContent(3, "\r\n");
            builder.OpenComponent<RadzenNotification>(4);
            builder.CloseComponent();
            builder.AddMarkupContent(5, "\r\n");
            builder.OpenComponent<RadzenContextMenu>(6);
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n");
            builder.OpenComponent<RadzenTooltip>(8);
            builder.CloseComponent();
            builder.AddMarkupContent(9, "\r\n\r\n");

            // Price tag graphics: Firefox gets the PNG variant, all others SVG.
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, CssScope);
            // If reading the user agent throws for any reason, the catch below falls back to the
            // PNG variant.
            try
            {
                string browser = AppEnvironment.UserAgent.Browser;
                // The `?.` followed by `== true` turns a null browser into false. For example,
                // "Firefox" matches and selects PNG, while null selects SVG.
                bool usePngPriceTag = browser?.Contains("mozilla", StringComparison.InvariantCultureIgnoreCase) == true
                    || browser?.Contains("firefox", StringComparison.InvariantCultureIgnoreCase) == true;
                if (usePngPriceTag)
                {
                    // The two branches use distinct sequence numbers, 12 and 13, so switching
                    // formats between renders is diffed as different content.
                    builder.AddContent(12, (MarkupString)PriceTagHelpers.GenerateHtmlCode("png"));
                }
                else
                {
                    builder.AddContent(13, (MarkupString)PriceTagHelpers.GenerateHtmlCode("svg"));
                }
            }
            catch (Exception)
            {
                builder.AddContent(14, (MarkupString)PriceTagHelpers.GenerateHtmlCode("png"));
            }
            // This paragraph is emitted inside the same scoped div whichever branch ran, including
            // the fallback.
            builder.AddMarkupContent(15, "<p id=\"loadPriceTagFont\" " + CssScope + ">p</p>");
            builder.CloseElement();

            // Both debug sources (a debug environment or session debug mode) enable this block,
            // but it never renders inside the MAUI app.
            if ((AppEnvironment.IsDebug() || SessionService.IsDebugMode) && !SessionService.IsMauiApp)
            {
                // The display utility classes hide each paragraph outside its own breakpoint
                // range, so the visible label reports the current viewport size class.
                builder.AddMarkupContent(16,
                    "<div class=\"ptl-bootstrap-column-size\" " + CssScope + "><div class=\"d-flex flex-row align-content-between\" " + CssScope + "><div class=\"d-flex align-items-center justify-content-center\" style=\"color: red;\" " + CssScope + "><div class=\"align-items-center\" " + CssScope + ">"
                    + "<p class=\"d-block d-sm-none\" " + CssScope + ">Current Size: XS</p>\r\n"
                    + "                    <p class=\"d-none d-sm-block d-md-none\" " + CssScope + ">Current Size: SM</p>\r\n"
                    + "                    <p class=\"d-none d-md-block d-lg-none\" " + CssScope + ">Current Size: MD</p>\r\n"
                    + "                    <p class=\"d-none d-lg-block d-xl-none\" " + CssScope + ">Current Size: LG</p>\r\n"
                    + "                    <p class=\"d-none d-xl-block d-xxl-none\" " + CssScope + ">Current Size: XL</p>\r\n"
                    + "                    <p class=\"d-none d-xxl-block d-extra-1-none\" " + CssScope + ">Current Size: XXL</p>\r\n"
                    + "                    <p class=\"d-none d-extra-1-block d-extra-2-none\" " + CssScope + ">Current Size: Extra 1 (BS5: XXL)</p>\r\n"
                    + "                    <p class=\"d-none d-extra-2-block d-extra-3-none\" " + CssScope + ">Current Size: Extra 2 (BS5: XXL)</p>\r\n"
                    + "                    <p class=\"d-none d-extra-3-block d-extra-4-none\" " + CssScope + ">Current Size: Extra 3 (BS5: XXL)</p>\r\n"
                    + "                    <p class=\"d-none d-extra-4-block d-extra-5-none\" " + CssScope + ">Current Size: Extra 4 (BS5: XXL)</p>\r\n"
                    + "                    <p class=\"d-none d-extra-5-block d-extra-6-none\" " + CssScope + ">Current Size: Extra 5 (BS5: XXL)</p>\r\n"
                    + "                    <p class=\"d-none d-extra-6-block \" " + CssScope + ">Current Size: Extra 6 (BS5: XXL)</p>"
                    + "</div></div></div></div>");

                // Unlike the enclosing block, the developer-info icon needs
                // AppEnvironment.IsDebug() itself, so session debug mode alone does not show it.
                if (AppEnvironment.IsDebug())
                {
                    builder.OpenElement(17, "div");
                    builder.AddAttribute(18, "class", "ptl-dev-info");
                    builder.AddAttribute(19, CssScope);
                    builder.OpenComponent<PtIcon>(20);
                    builder.AddComponentParameter(21, "Class", "ptl-dev-info-icon");
                    builder.AddComponentParameter(22, "Src", PtMaterialIcons.Info);
                    builder.AddComponentParameter(23, "OnClick", EventCallback.Factory.Create(this, OnModalDevInfoShow));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // This check repeats the one above; the navigation-log icon is its own element
                // with its own sequence numbers and click handler.
                if (AppEnvironment.IsDebug())
                {
                    builder.OpenElement(24, "div");
                    builder.AddAttribute(25, "class", "ptl-navigation-info");
                    builder.AddAttribute(26, CssScope);
                    builder.OpenComponent<PtIcon>(27);
                    builder.AddComponentParameter(28, "Class", "ptl-dev-info-icon");
                    builder.AddComponentParameter(29, "Src", PtMaterialIcons.Info);
                    builder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, OnModalNavigationLogShow));
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                // GetValueOrDefault treats an unset (null) query flag as false.
                if (SessionService.DebugQueryParamIsMobileDevice.GetValueOrDefault())
                {
                    builder.AddMarkupContent(31, "<div class=\"ptl-dev-param-is-mobile-device\" " + CssScope + "><span " + CssScope + ">Debug - IsMobileDevice</span></div>");
                }
            }

            // This condition is wider than the debug block, because a beta domain alone also shows
            // the beta-log icon, again only outside the MAUI app.
            if ((SessionService.IsBetaDomain || SessionService.IsDebugMode || AppEnvironment.IsDebug()) && !SessionService.IsMauiApp)
            {
                builder.OpenElement(32, "div");
                builder.AddAttribute(33, "class", "ptl-dev-info3");
                builder.AddAttribute(34, CssScope);
                builder.OpenComponent<PtIcon>(35);
                builder.AddComponentParameter(36, "Class", "ptl-dev-info-icon");
                builder.AddComponentParameter(37, "Src", PtMaterialIcons.Info);
                builder.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, OnModalBetaLogShow));
                builder.CloseComponent();
                builder.CloseElement();
            }

            // The RC and BETA badges are separate checks, so both render if both flags are true.
            if (SessionService.IsMauiApp && SessionService.IsRCVersion)
            {
                builder.AddMarkupContent(39, "<div class=\"ptl-maui-rc-info\" " + CssScope + "><span " + CssScope + ">RC</span></div>");
            }

            if (SessionService.IsMauiApp && SessionService.IsBetaVersion)
            {
                builder.AddMarkupContent(40, "<div class=\"ptl-maui-beta-info\" " + CssScope + "><span " + CssScope + ">BETA</span></div>");
            }

            builder.OpenComponent<ErrorBoundary>(41);
            // The method group RenderLayoutContent is converted to a RenderFragment and becomes
            // the boundary's normal content.
            builder.AddAttribute(42, "ChildContent", (RenderFragment)RenderLayoutContent);
            // The exception argument is not used. The error content wraps ErrorPage in a
            // CascadingValue named "ErrorBoundary" so ErrorPage can receive the boundary as a
            // named cascading parameter.
            builder.AddAttribute(573, "ErrorContent", (RenderFragment<Exception>)(context => errorBuilder =>
            {
                errorBuilder.OpenComponent<CascadingValue<ErrorBoundary>>(574);
                errorBuilder.AddComponentParameter(575, "Name", "ErrorBoundary");
                errorBuilder.AddComponentParameter(576, "Value", errorBoundary);
                errorBuilder.AddComponentParameter(577, "ChildContent", (RenderFragment)(pageBuilder =>
                {
                    pageBuilder.OpenComponent<ErrorPage>(578);
                    pageBuilder.CloseComponent();
                }));
                errorBuilder.CloseComponent();
            }));
            // The capture stores the boundary instance in errorBoundary once it exists. Error
            // content only renders after the boundary has caught something, so by then the field
            // holds that instance.
            builder.AddComponentReferenceCapture(579, value => errorBoundary = (ErrorBoundary)value);
            builder.CloseComponent();
        }

        #endregion
    }

}
