using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components.Base;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components
{
    /// <summary>
    /// One foldable section of a PtSettingsForm. It finds its parent form through GetForm and
    /// registers itself with it, so the form can collapse or expand all groups.
    /// </summary>
    public class PtSettingsGroup : PtSettingsBase
    {
        /// <summary>
        /// Callback when the group is collapsed or expanded
        /// </summary>
        /// <returns></returns>
        delegate void DelegateFormRefresh();
        /// <summary>
        /// Bound to the parent form's RefreshU, so a toggle here also redraws the form's
        /// collapse-all icon.
        /// </summary>
        DelegateFormRefresh FormRefresh;

        /// <summary>
        /// Child content in this case is the list of controls.
        /// </summary>
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Render Icon for this group.
        /// </summary>
        [Parameter] public PtMaterialIcons PtIcon { get; set; }

        /// <summary>
        /// Renders Icon for this group
        /// </summary>
        [Parameter] public bool DisplayIcon { get; set; } = true;

        /// <summary>
        /// Title for this group
        /// </summary>
        [Parameter] public string Title { get; set; }

        /// <summary>
        /// Title in Upper case for this group
        /// </summary>
        [Parameter] public bool TitleUpperCase { get; set; } = true;

        /// <summary>
        /// Attribute for the title. Default ""
        /// </summary>
        [Parameter] public string TitleStyle { get; set; }

        /// <summary>
        /// Attribute class for title. Default ""
        /// </summary>
        [Parameter] public string TitleClass { get; set; }

        /// <summary>
        /// Defines the class attribute for the main div of the group. Default classes: d-flex flex-column ptg-settings-group
        /// </summary>
        [Parameter] public string Class { get; set; }

        /// <summary>
        /// The group starts collapsed.
        /// </summary>
        [Parameter] public bool CollapsedOnStart { get; set; }

        /// <summary>
        /// Displays topbar. If false, the group is always open
        /// </summary>
        [Parameter] public bool RenderTopbar { get; set; } = true;

        /// <summary>
        /// Display additional button.
        /// </summary>
        [Parameter] public bool DisplayAdditionalButton { get; set; }

        /// <summary>
        /// Icon additional button.
        /// </summary>
        [Parameter] public PtMaterialIcons PtIconForAdditionalButton { get; set; }

        /// <summary>
        /// text additional button.
        /// </summary>
        [Parameter] public string? TextForAdditionalButton { get; set; }

        /// <summary>
        /// Callback delegate. Raised when additional button is clicked.
        /// </summary>
        [Parameter] public EventCallback OnClickAdditionalButton { get; set; }

        /// <summary>
        /// Renders the SA mark.
        /// </summary>
        [Parameter] public bool ShowSA { get; set; }
            
        /// <summary>
        /// Renders the PRO mark.
        /// </summary>
        [Parameter] public bool ShowPro { get; set; }

        /// <summary>
        /// Gets a value indicating whether the object is collapsed. 
        /// </summary>
        public bool IsCollapsed { get; private set; }

        /// <summary>
        /// Lifecycle management.
        /// </summary>
        protected override void OnInitialized()
        {
            // Read once at init; later changes to CollapsedOnStart do not fold or unfold the
            // group.
            IsCollapsed = CollapsedOnStart;

            // Registration happens once, in OnInitialized. The parent keeps the group in its list
            // until the form is disposed.
            PtSettingsForm parentForm = GetForm();
            parentForm.RegisterGroup(this);

            FormRefresh = new DelegateFormRefresh(parentForm.RefreshU);

            base.OnInitialized();
        }

        /// <summary>
        /// Renders the header of the group and, when expanded, its controls
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // When Class is null, string concatenation treats it as empty, leaving only the
            // default classes.
            builder.AddAttribute(1, "class", "d-flex flex-column ptg-settings-group " + Class);

            if (RenderTopbar)
            {
                builder.OpenElement(2, "div");
                builder.AddAttribute(3, "class", "d-flex flex-row justify-content-between ptg-settings-group-header");

                builder.OpenElement(4, "div");
                builder.AddAttribute(5, "class", "d-flex flex-row flex-fill align-items-center");
                // The title area toggles the group as well, and the chevron below has its own
                // handler.
                builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCollapseClick));

                if (DisplayIcon)
                {
                    builder.OpenComponent<PtIcon>(7);
                    builder.AddComponentParameter(8, "Src", this.PtIcon);
                    builder.AddComponentParameter(9, "Class", "ptg-settings-group-icon ptg-pticon-30");
                    builder.CloseComponent();
                }

                builder.OpenElement(10, "span");
                builder.AddAttribute(11, "class", "ptg-settings-group-text-header " + TitleClass);
                // Without the icon, a left margin replaces the spacing the icon would give.
                builder.AddAttribute(12, "style", TitleStyle + " " + (!DisplayIcon ? "margin-left: 10px;" : ""));
                // The null-conditional operator keeps a missing Title from throwing when
                // upper-casing.
                builder.AddContent(13, TitleUpperCase ? Title?.ToUpper() : Title);
                builder.CloseElement();

                if (ShowPro)
                {
                    builder.OpenComponent<ProMark>(14);
                    builder.AddComponentParameter(15, "Class", "ms-2");
                    builder.CloseComponent();
                }

                if (ShowSA)
                {
                    builder.OpenComponent<SAMark>(16);
                    builder.AddComponentParameter(17, "Class", "ms-2");
                    builder.CloseComponent();
                }

                builder.CloseElement();

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "d-flex flex-row justify-content-end align-items-center ptg-settings-group-icon-collapse");

                if (DisplayAdditionalButton)
                {
                    builder.OpenElement(21, "div");
                    builder.AddAttribute(22, "class", "d-flex flex-row ptg-settings-group-additional-button");
                    // This handler is bound inside the header but outside the title div, so
                    // clicking it does not toggle the group.
                    builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnClickAdditionalButton));
                    builder.OpenComponent<PtIcon>(24);
                    builder.AddComponentParameter(25, "Src", PtIconForAdditionalButton);
                    builder.AddComponentParameter(26, "Class", "ptg-pticon-30");
                    builder.CloseComponent();
                    builder.OpenElement(28, "span");
                    builder.AddContent(29, TextForAdditionalButton?.ToUpper());
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenComponent<RadzenIcon>(30);
                builder.AddComponentParameter(31, "Icon", IsCollapsed ? "expand_more" : "expand_less");
                builder.AddComponentParameter(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCollapseClick));
                builder.CloseComponent();

                builder.CloseElement();
                builder.CloseElement();
            }

            // Collapsed groups drop their child controls from the tree rather than hiding them.
            // Child components are disposed and recreated on reopen.
            if (!IsCollapsed)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "pl-4 d-flex flex-column ptg-settings-group-childcontent");
                // Children can receive this group as a cascading value.
                builder.OpenComponent<CascadingValue<PtSettingsGroup>>(35);
                builder.AddComponentParameter(36, "Value", this);
                builder.AddComponentParameter(37, "ChildContent", (RenderFragment)(content => content.AddContent(38, ChildContent)));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Toggles the collapse state of the group and refreshes the form
        /// </summary>
        private void OnCollapseClick()
        {
            // The group does not re-render itself here; FormRefresh triggers the form's render,
            // which redraws the group.
            IsCollapsed = !IsCollapsed;

            FormRefresh(); // Group has changed and the form wants to know
        }

        /// <summary>
        /// Allows you to change the value of the collapse externally
        /// </summary>
        public void ChangeCollapse(bool isCollapsed)
        {
            // No refresh is requested; the caller is expected to re-render, as
            // OnCollapseOrExpandAll does through its event.
            IsCollapsed = isCollapsed;
        }
    }
}
