/*
 * Draws the order-process progress indicator for the page type stored on the session. It builds
 * two blocks. The compact one shows the current step's name, its position as index/count and a bar
 * filled by a percentage; CSS hides it from the md breakpoint up. The full row lists every step
 * with its own bar and, where allowed, a click handler that navigates back to that step; it is not
 * built on mobile devices. The step list and the step helpers come from OrderProcessBasePage
 * through the static import.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Texts;
using static LorlaRa.Client.Pages.Main.OrderProcessBasePage;


namespace LorlaRa.Client.Pages.Main.Components;

public class OrderProgressPresenter : ComponentBase
{
    [Inject] public SessionService SessionService { get; set; }

    private LngService Lng => SessionService.Lng;

    private LngCommonService LngCommon => SessionService.LngCommon;

    private string HrColor1 = "#0E84B6";
    private string HrColor2 = "#dee2e6";
    private string HrHeight = "5px";

    private bool IsInitialized { get; set; } = false;

    protected override void OnInitialized()
    {
        IsInitialized = true;
        base.OnInitialized();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Nothing is emitted until OnInitialized has set the flag, so an early render produces an
        // empty tree rather than touching the session.
        if (!IsInitialized)
            return;

        var pageType = SessionService.ReferenceBasePageType;

        // Compact progress bar for small screens
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row d-md-none ptl-presenter-order-progress");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-column ptl-mobile-step-item");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "d-flex flex-row align-items-center justify-content-between");
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", "ptl-mobile-step-item-title");
        builder.AddContent(8, OrderProgressStep.GetCurrentName(OrderProgressSteps, pageType));
        builder.CloseElement();
        builder.OpenElement(9, "span");
        builder.AddAttribute(10, "class", "ptl-mobile-step-value");
        // With a current index of 2 and five steps in the list this prints 2/5, built from three
        // separate content frames.
        builder.AddContent(11, OrderProgressStep.GetCurrentIndex(OrderProgressSteps, pageType));
        builder.AddContent(12, "/");
        builder.AddContent(13, OrderProgressSteps.Count);
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<PtHr>(14);
        builder.AddComponentParameter(15, "Color1", HrColor1);
        builder.AddComponentParameter(16, "Color2", HrColor2);
        builder.AddComponentParameter(17, "Height", HrHeight);
        // The helper's number becomes a CSS width, so a return value of 40 gives "40%" for the
        // filled part.
        builder.AddComponentParameter(18, "Color1Size", $"{OrderProgressStep.GetCurrentProgressPercentage(OrderProgressSteps, pageType)}%");
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseElement();

        // Full step list for larger screens
        if (AppEnvironment.IsMobileDevice == false)
        {
            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "d-none d-md-flex flex-row align-items-end justify-content-center ptl-presenter-order-progress");
            // The loop reuses sequence numbers 21 to 30 for every step; Blazor's diff accepts this
            // because the numbers mark source position, not iteration.
            foreach (OrderProgressStep step in OrderProgressSteps)
            {
                builder.OpenElement(21, "div");
                // A step can carry both extra classes: clickable when CanRedirect allows going
                // back to it, and current when it matches the session's page type. Each
                // iteration's step is a separate variable in C#, so every click handler navigates
                // back to its own step's Url.
                builder.AddAttribute(22, "class", "d-flex flex-column ptl-desktop-step-item "
                    + (step.CanRedirect(OrderProgressSteps, pageType) ? "ptl-desktop-step-item-clickable" : "")
                    + (step.PageType == pageType ? "ptl-desktop-step-item-current" : ""));
                // Only clickable steps get a handler, which goes back to the clicked step.
                if (step.CanRedirect(OrderProgressSteps, pageType))
                    builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                        () => SessionService.ReferenceBasePage.NavigationService.BackNavigateTo(step.Url, "OrderProgressPresenter.razor_1")));
                builder.OpenElement(24, "span");
                builder.AddContent(25, $"{step.Index}. {step.Name}");
                builder.CloseElement();
                builder.OpenComponent<PtHr>(26);
                builder.AddComponentParameter(27, "Color1", HrColor1);
                builder.AddComponentParameter(28, "Color2", HrColor2);
                builder.AddComponentParameter(29, "Height", HrHeight);
                // Each step's bar is either fully filled or empty, as PtHrIsFill decides, unlike
                // the compact bar's percentage.
                builder.AddComponentParameter(30, "Color1Size", step.PtHrIsFill(OrderProgressSteps, pageType) ? "100%" : "0%");
                builder.CloseComponent();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
