/*
 * Renders a footer bar for editor pages by building the render tree by hand. It can show an
 * indeterminate progress strip on top. Below that is a Bootstrap row split in two: the left column
 * holds an optional warning icon and ChildContent, and the right column holds either up to two
 * link buttons or a custom fragment. The parameters are read only in BuildRenderTree, so each
 * re-render from the parent rebuilds the markup from their current values. RightContentAdditional
 * is emitted twice, inside the right column from md up and as a full-width row below md, and CSS
 * classes hide whichever copy does not apply.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using LorlaRa.Client.Components;
using MelnoLia.BlazorComponents.Components;
using Radzen;
using Radzen.Blazor;
using System;

namespace LorlaRa.Client.Pages.Editors.Components
{
    public class BottomStatePanel : ComponentBase
    {
        /// <summary>
        /// Added as a bare attribute on every element this component emits itself, so that
        /// selectors from its scoped stylesheet match those elements.
        /// </summary>
        private const string CssScope = "b-1u4y0ut1md";

        #region COMPONENT PARAMETERS

        /// <summary>
        /// The enum name is appended to the root CSS class, so Warning yields ptl-bottom-Warning.
        /// Warning also enables the left-side icon.
        /// </summary>
        [Parameter] public Types Type { get; set; }

        /// <summary>
        /// Buttons renders the positive and negative pair. Custom renders RightContentCustom only
        /// when it is non-null, and leaves that spot empty otherwise.
        /// </summary>
        [Parameter] public RightContents RightContent { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        /// <summary>
        /// Bootstrap column classes. The defaults give the left side 5 of 12 columns on small
        /// screens and 7 from md up, while the right side gets 7 and then 5, so each breakpoint
        /// sums to twelve.
        /// </summary>
        [Parameter] public string ClassLeftSide { get; set; } = "col-5 col-md-7";

        [Parameter] public string ClassRightSide { get; set; } = "col-7 col-md-5";

        #endregion COMPONENT PARAMETERS

        #region COMPONENT PARAMETERS BUTTONS

        [Parameter] public string ButtonPositiveText { get; set; }

        [Parameter] public PtMaterialIcons? ButtonPositiveIcon { get; set; }

        /// <summary>
        /// A button is rendered only when its callback has a delegate; its text and icon are
        /// ignored otherwise.
        /// </summary>
        [Parameter] public EventCallback ButtonPositiveAction { get; set; }

        [Parameter] public string ButtonNegativeText { get; set; }

        [Parameter] public PtMaterialIcons? ButtonNegativeIcon { get; set; }

        [Parameter] public EventCallback ButtonNegativeAction { get; set; }

        [Parameter] public RenderFragment RightContentCustom { get; set; }

        /// <summary>
        /// Shown inline before the buttons from md up, and as its own full-width row below md.
        /// </summary>
        [Parameter] public RenderFragment RightContentAdditional { get; set; }

        [Parameter] public bool DisplayWarningIcon { get; set; } = true;

        /// <summary>
        /// The separator appears when at least one action is bound, so with only one button it
        /// still sits next to that single button.
        /// </summary>
        [Parameter] public bool DisplayButtonSeparator { get; set; } = true;

        /// <summary>
        /// Adds an indeterminate secondary progress strip above the content. Value 100 with
        /// ShowValue off only fills the bar, and no percentage is displayed.
        /// </summary>
        [Parameter] public bool ShowProgress { get; set; } = false;

        #endregion COMPONENT PARAMETERS BUTTONS

        #region RENDERING

        /// <summary>
        /// Sequence numbers are fixed per call site, including those inside branches, so the diff
        /// can match unchanged frames between renders. Renumbering or reusing them can make the
        /// diff replace frames instead of updating them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"ptg-customizable-layout ptg-footer ptg-bottom ptl-bottom ptl-bottom-{Type} d-flex flex-column  ");
            builder.AddAttribute(2, CssScope);

            if (ShowProgress)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "style", "width: 100%;");
                builder.AddAttribute(5, CssScope);
                builder.OpenComponent<RadzenProgressBar>(6);
                builder.AddComponentParameter(7, nameof(RadzenProgressBar.Value), 100d);
                builder.AddComponentParameter(8, nameof(RadzenProgressBar.ShowValue), false);
                builder.AddComponentParameter(9, nameof(RadzenProgressBar.Mode), ProgressBarMode.Indeterminate);
                builder.AddComponentParameter(10, nameof(RadzenProgressBar.ProgressBarStyle), ProgressBarStyle.Secondary);
                builder.AddComponentParameter(11, nameof(RadzenProgressBar.Style), "width: 100%; height: 5px;");
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.OpenElement(12, "div");
            builder.AddAttribute(13, "class", "container ptl-container");
            builder.AddAttribute(14, CssScope);

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "row");
            builder.AddAttribute(17, CssScope);

            // left side
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", ClassLeftSide);
            builder.AddAttribute(20, CssScope);
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "d-flex align-items-center justify-content-start ptl-content");
            builder.AddAttribute(23, CssScope);

            // Requires both the Warning type and DisplayWarningIcon, which defaults to true.
            if (Type == Types.Warning && DisplayWarningIcon)
            {
                builder.OpenComponent<PtIcon>(24);
                builder.AddComponentParameter(25, "Class", "ptl-icon");
                builder.AddComponentParameter(26, "Src", PtMaterialIcons.Warning);
                builder.CloseComponent();
            }

            builder.AddContent(27, ChildContent);
            builder.CloseElement();
            builder.CloseElement();

            // Inserts a whitespace text node between the left and right column divs.
            builder.AddMarkupContent(28, "\r\n            ");

            // right side
            builder.OpenElement(29, "div");
            builder.AddAttribute(30, "class", ClassRightSide);
            builder.AddAttribute(31, CssScope);
            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "d-flex flex-row align-items-center justify-content-end h-100");
            builder.AddAttribute(34, CssScope);

            // This wrapper is emitted even when RightContentAdditional is null. d-none d-md-flex
            // hides it below md, where the col-12 copy after the right column is shown instead.
            builder.OpenElement(35, "div");
            builder.AddAttribute(36, "class", "d-flex align-items-center justify-content-end h-100 d-none d-md-flex");
            builder.AddAttribute(37, CssScope);
            builder.AddContent(38, RightContentAdditional);
            builder.CloseElement();

            if (RightContent == RightContents.Buttons)
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "d-flex flex-row align-items-center justify-content-end ptl-buttons");
                builder.AddAttribute(41, CssScope);

                if (ButtonPositiveAction.HasDelegate)
                {
                    builder.OpenComponent<MpkButtonSimple>(42);
                    builder.AddComponentParameter(43, "Text", ButtonPositiveText);
                    builder.AddComponentParameter(44, "IconPt", ButtonPositiveIcon);
                    // Re-created on each render with this component as receiver, forwarding the
                    // parent's callback to the button's OnClick.
                    builder.AddComponentParameter(45, "OnClick", EventCallback.Factory.Create(this, ButtonPositiveAction));
                    builder.AddComponentParameter(46, "UseDefaultStyle", false);
                    builder.AddComponentParameter(47, "IsLinkButton", true);
                    builder.CloseComponent();
                }

                if ((ButtonPositiveAction.HasDelegate || ButtonNegativeAction.HasDelegate) && DisplayButtonSeparator)
                    builder.AddMarkupContent(48, "<div class=\"ptl-separator\" b-1u4y0ut1md>&nbsp;</div>");

                if (ButtonNegativeAction.HasDelegate)
                {
                    builder.OpenComponent<MpkButtonSimple>(49);
                    builder.AddComponentParameter(50, "Text", ButtonNegativeText);
                    builder.AddComponentParameter(51, "IconPt", ButtonNegativeIcon);
                    builder.AddComponentParameter(52, "OnClick", EventCallback.Factory.Create(this, ButtonNegativeAction));
                    builder.AddComponentParameter(53, "UseDefaultStyle", false);
                    builder.AddComponentParameter(54, "IsLinkButton", true);
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }
            else if (RightContent == RightContents.Custom && RightContentCustom is not null)
            {
                builder.AddContent(55, RightContentCustom);
            }

            builder.CloseElement();
            builder.CloseElement();

            // The small-screen copy is a col-12 row under both columns, skipped when there is
            // nothing to show.
            if (RightContentAdditional is not null)
            {
                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "class", "col-12 d-flex d-md-none");
                builder.AddAttribute(58, CssScope);
                builder.AddContent(59, RightContentAdditional);
                builder.CloseElement();
            }

            // Closes the row, then the container, then the root div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion RENDERING

        public enum Types
        {
            Normal,
            Warning
        }

        public enum RightContents
        {
            Buttons,
            Custom
        }
    }
}
