/*
 * Renders one settings column: an optional caption row with optional Pro, SA and EA marks, then a
 * row holding the child content. The column class comes from the Class parameter, else from the
 * cascading PtSettingsBase parent's layout default, else col-12. SetLayout picks it on every
 * parameter update, before rendering.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.BlazorComponents.Components.Base;

namespace MelnoLia.BlazorComponents.Components
{
    public class PtSettingsCol : ComponentBase
    {
        /// <summary>
        /// Holds the parent's default column class; it is only ever assigned, never cleared, so a
        /// value taken once stays for later renders.
        /// </summary>
        private string effectiveLayoutColClass;

        [CascadingParameter] public PtSettingsBase Parent { get; set; }

        [Parameter] public string Caption { get; set; }

        [Parameter] public RenderFragment ChildContent { get; set; }

        [Parameter] public string Class { get; set; }

        [Parameter] public string Style { get; set; }

        [Parameter] public bool ShowPro { get; set; }
        [Parameter] public bool ShowSA { get; set; }
        [Parameter] public bool ShowEA { get; set; }
        [Parameter] public string HintEA { get; set; }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();
            SetLayout();
        }

        /// <summary>
        /// Acts only when Class is empty. Example: a parent default of "col-6" gives the class
        /// "ptg-settings-col col-6 ", while no parent or a blank default sets Class to "col-12".
        /// Once Class holds col-12 it is no longer empty, so later calls leave it alone unless a
        /// new Class parameter replaces it.
        /// </summary>
        private void SetLayout()
        {
            if (string.IsNullOrEmpty(Class))
            {
                if (Parent != null && !string.IsNullOrWhiteSpace(Parent.EffectiveLayout.ColsDefaultClass))
                {
                    effectiveLayoutColClass = Parent.EffectiveLayout.ColsDefaultClass;
                }
                if (string.IsNullOrEmpty(effectiveLayoutColClass))
                {
                    Class = "col-12";
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptg-settings-col " + effectiveLayoutColClass + " " + Class);
            builder.AddAttribute(2, "style", Style);

            // The caption row and its marks appear only for a non-blank Caption; ShowPro, ShowSA
            // and ShowEA have no effect without one.
            if (!string.IsNullOrWhiteSpace(Caption))
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "row");
                builder.OpenElement(5, "div");
                builder.AddAttribute(6, "class", "d-flex flex-row align-items-center justify-content-start w-100");

                builder.OpenElement(7, "span");
                builder.AddAttribute(8, "class", "ptg-settings-col-text-description");
                builder.AddContent(9, Caption);
                builder.CloseElement();

                if (ShowPro)
                {
                    builder.OpenComponent<ProMark>(10);
                    builder.AddComponentParameter(11, "Class", "ms-2");
                    builder.CloseComponent();
                }
                if (ShowSA)
                {
                    builder.OpenComponent<SAMark>(12);
                    builder.AddComponentParameter(13, "Class", "ms-2");
                    builder.CloseComponent();
                }
                if (ShowEA)
                {
                    builder.OpenComponent<EaMark>(14);
                    builder.AddComponentParameter(15, "HintInfo", HintEA);
                    builder.CloseComponent();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "row");
            builder.OpenElement(18, "div");
            builder.AddAttribute(19, "class", "ptg-settings-col-childcontent");
            // The content row is always rendered, and is left empty when ChildContent is null.
            if (ChildContent != null)
            {
                builder.AddContent(20, ChildContent);
            }
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
        }
    }
}
