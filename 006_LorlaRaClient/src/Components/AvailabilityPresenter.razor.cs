/*
 * Shows an Availability as a row of its visibility state and four platform icons, with an optional
 * line of sales-channel names under the row. Channel names come from the shop in SessionService,
 * and texts come from its language service. Display flags switch each section on or off. The
 * Override classes replace the default layout classes of a section but keep its ptl- class.
 * Assigning a different Availability raises AvailabilityChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.BlazorComponents.Components;
using Radzen.Blazor;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Components
{
    public class AvailabilityPresenter : ComponentBase
    {
        /// <summary>
        /// Backing field for Availability, so the setter can compare against the previous value.
        /// </summary>
        private Availability availability;



        [Inject]
        private SessionService SessionService { get; set; }
        /// <summary>
        /// Looked up from SessionService on every access, so a language change there shows up on
        /// the next render.
        /// </summary>
        private Services.LngService Lng { get => SessionService.Lng; }
        private MelnoLia.CosmosDb.Model.Texts.LngCommonService LngCommon { get => SessionService.LngCommon; }


        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public string Style { get; set; }

        [Parameter]
        public EventCallback OnClick { get; set; }

        [Parameter]
        public bool DisplayVisibility { get; set; } = true;

        [Parameter]
        public bool DisplayPlatforms { get; set; } = true;

        [Parameter]
        public bool DisplaySalesChannels { get; set; } = true;

        /// <summary>
        /// When non-empty it replaces the default flex classes of the visibility block; "
        /// ptl-state" is still appended.
        /// </summary>
        [Parameter]
        public string OverrideClassVisibility { get; set; }

        [Parameter]
        public string OverrideClassPlatforms { get; set; }

        [Parameter]
        public string OverrideClassChannels { get; set; }


        [Parameter]
        public Availability Availability
        {
            get => availability;
            set
            {
                // Assigning the same value returns early, so no change event is raised.
                if(availability == value)
                {
                    return;
                }
                availability = value;

                if(AvailabilityChanged.HasDelegate)
                {
                    // The task is not awaited, so the setter returns before the handler finishes.
                    AvailabilityChanged.InvokeAsync(availability);
                }
            }
        }

        [Parameter]
        public EventCallback<Availability> AvailabilityChanged { get; set; }


        /// <summary>
        /// For each Guid in Availability.Channels, the name of the first shop channel with that Uid
        /// is appended with ", ". Guids with no match are skipped, and the last separator is
        /// removed. Example: names "Web" and "Shop" build "Web, Shop, "; LastIndexOf finds position
        /// 9, and Remove(9, 2) yields "Web, Shop".
        /// </summary>
        private string salesChannels
        {
            get
            {
                string chs = string.Empty;
                if(Availability == null)
                {
                    // No Availability gives an empty string.
                    return chs;
                }
                foreach (Guid c in Availability.Channels)
                {
                    foreach (SalesChannel cha in SessionService.Shop.Channels)
                    {
                        if(c == cha.Uid)
                        {
                            chs = chs + cha.Name + ", ";
                            // Stops at the first match, so each Guid contributes at most one name.
                            break;
                        }
                    }

                }
                // When nothing matched, pos is -1 and the empty string is returned unchanged.
                int pos = chs.LastIndexOf(", ", StringComparison.InvariantCultureIgnoreCase);
                return pos != -1 ? chs.Remove(pos, 2) : chs;
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // The hoverable class is added only when OnClick has a handler; the caller's Class
            // always comes last.
            builder.AddAttribute(1, "class", "d-flex flex-column justify-content-between ptl-availability-presenter " + (OnClick.HasDelegate ? "ptl-availability-presenter-hoverable" : "") + " " + Class);
            builder.AddAttribute(2, "style", Style);
            // The click handler is attached even when OnClick has no delegate.
            builder.AddAttribute(3, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClick));
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-row ");
            builder.AddAttribute(6, "style", "height: 100%;");
            // The visibility and platform sections read Availability without a null check, so it
            // must be set when they are shown; only the channels section checks for null.
            if (DisplayVisibility)
            {
                // One class shared by the icon and the label, so both show the same selected or
                // unselected state.
                string stateClass = Availability.Visible ? "ptl-state-selected" : "ptl-state-unselected";
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", (!string.IsNullOrEmpty(OverrideClassVisibility) ? OverrideClassVisibility : "d-flex flex-row flex-fill justify-content-start align-items-center") + "  ptl-state");
                builder.OpenComponent<RadzenIcon>(9);
                builder.AddComponentParameter(10, "Icon", Availability.Visible ? "visibility" : "visibility_off");
                builder.AddComponentParameter(11, "class", stateClass);
                builder.CloseComponent();
                builder.AddMarkupContent(12, " ");
                builder.OpenComponent<RadzenLabel>(13);
                builder.AddComponentParameter(14, "Text", Availability.Visible ? Lng.ComponentsApp.AvailabilityFilter.AvailabilityEnabled : Lng.ComponentsApp.AvailabilityFilter.AvailabilityDisabled);
                builder.AddComponentParameter(15, "class", stateClass);
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Each of the four icons is marked selected or unselected from its own flag: mobile,
            // desktop, web and kiosk.
            if (DisplayPlatforms)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", (!string.IsNullOrEmpty(OverrideClassPlatforms) ? OverrideClassPlatforms : "d-flex flex-row flex-fill justify-content-end align-items-center") + "  ptl-icons");
                builder.OpenComponent<PtIcon>(18);
                builder.AddComponentParameter(19, "Src", PtMaterialIcons.Smartphone);
                builder.AddComponentParameter(20, "Class", "ptl-image " + (Availability.IsForMobiles ? "ptl-image-selected" : "ptl-image-unselected"));
                builder.CloseComponent();
                builder.AddMarkupContent(21, " ");
                builder.OpenComponent<PtIcon>(22);
                builder.AddComponentParameter(23, "Src", PtMaterialIcons.Computer);
                builder.AddComponentParameter(24, "Class", "ptl-image " + (Availability.IsForDesktop ? "ptl-image-selected" : "ptl-image-unselected"));
                builder.CloseComponent();
                builder.AddMarkupContent(25, " ");
                builder.OpenComponent<PtIcon>(26);
                builder.AddComponentParameter(27, "Src", PtMaterialIcons.Language);
                builder.AddComponentParameter(28, "Class", "ptl-image " + (Availability.IsForWeb ? "ptl-image-selected" : "ptl-image-unselected"));
                builder.CloseComponent();
                builder.AddMarkupContent(29, " ");
                builder.OpenComponent<PtIcon>(30);
                builder.AddComponentParameter(31, "Src", PtMaterialIcons.Storefront);
                builder.AddComponentParameter(32, "Class", "ptl-image " + (Availability.IsForKiosk ? "ptl-image-selected" : "ptl-image-unselected"));
                builder.CloseComponent();
                builder.CloseElement();
            }
            // Closes the icon row before the channels line, so the channels line sits below the
            // row inside the outer column.
            builder.CloseElement();
            // Shown only when enabled and when the channel list exists and is non-empty.
            if (DisplaySalesChannels && Availability?.Channels != null && Availability.Channels.Count != 0)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", (!string.IsNullOrEmpty(OverrideClassChannels) ? OverrideClassChannels : " d-flex justify-content-end") + " ptl-text-saleschannels");
                builder.OpenElement(35, "span");
                builder.AddContent(36, salesChannels);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();
        }
    }
}
