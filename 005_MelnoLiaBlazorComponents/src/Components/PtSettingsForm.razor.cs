using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components.Base;
using Radzen;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components
{
    /// <summary>
    /// Form that edits Data and renders a quick-action bar (hide info, collapse or expand all), the
    /// caller's content, and a footer with custom, preview, apply and cancel buttons. Groups inside
    /// it register themselves so the form can fold them all at once.
    /// </summary>
    public class PtSettingsForm : PtSettingsBase, IDisposable
    {
        /// <summary>
        /// Radzen.Blazor.RadzenTemplateForm component reference.
        /// </summary>
        public RadzenTemplateForm<object> RadzenTemplateForm;

        [Inject] TooltipService TooltipService { get; set; }

        /// <summary>
        /// Object which the form will edit.
        /// </summary>
        [Parameter] public object Data { get; set; }

        /// <summary>
        /// Content of form. It is used to render the controls.
        /// </summary>
        [Parameter] public RenderFragment? ChildContent { get; set; }

        /// <summary>
        /// Additional content of form. The content will be added after the content of ChildContent.
        /// </summary>
        [Parameter] public RenderFragment<PtSettingsForm>? ChildContentWithContext { get; set; }

        /// <summary>
        /// Configuration for form. It allows to enable form functionality
        /// </summary>
        [Parameter] public bool DisableFormFunctionality { get; set; } = false;

        #region Preview Button
        /// <summary>
        /// Visible Preview Button.
        /// </summary>
        [Parameter] public bool VisiblePreviewButton {get; set; } = true;

        /// <summary>
        /// Callback delegate. Raised when top preview button is called
        /// </summary>
        [Parameter] public EventCallback OnPreview { get; set; }

        /// <summary>
        /// Text button for preview button. Default "Preview"
        /// </summary>
        [Parameter] public string? TextPreviewButton { get; set; } = "Preview";

        /// <summary>
        /// Disables preview button
        /// </summary>
        [Parameter] public bool DisablePreviewButton { get; set; }
        #endregion

        #region Apply Button
        /// <summary>
        /// Visible Accept Button.
        /// </summary>
        [Parameter] public bool VisibleAcceptButton {get; set; } = true;

        /// <summary>
        /// Callback delegate. Raised when the form is correct and the button "Apply" is clicked.
        /// </summary>
        [Parameter] public EventCallback OnAcceptSuccess { get; set; }

        /// <summary>
        /// Callback delegate. Raised when the form is incorrect and the button "Apply" is clicked.
        /// </summary>
        [Parameter] public EventCallback OnAcceptInvalid { get; set; }

        /// <summary>
        /// Text button for accept button. Default "Apply"
        /// </summary>
        [Parameter] public string? TextAcceptButton { get; set; } = "Apply";

        /// <summary>
        /// Disables accept button
        /// </summary>
        [Parameter] public bool AcceptButtonDisabled { get; set; }
        #endregion

        #region Cancel Button
        /// <summary>
        /// Visible Cancel Button.
        /// </summary>
        [Parameter] public bool VisibleCancelButton {get; set; } = true;

        /// <summary>
        /// Callback delegate. Raised when the cancel button is clicked.
        /// </summary>
        [Parameter] public EventCallback OnCancel { get; set; }

        /// <summary>
        /// Text button for cancel button. Default "Cancel"
        /// </summary>
        [Parameter] public string? TextCancelButton { get; set; } = "Cancel";
        #endregion

        #region Custom Button
        /// <summary>
        /// Visible Custom Button. Default hidden. To show the button, the delegate 'OnCustomButton' is necessary.
        /// </summary>
        [Parameter] public bool VisibleCustomButton { get; set; } = false;

        /// <summary>
        /// Callback delegate. Raised when the custom button is clicked.
        /// </summary>
        [Parameter] public EventCallback OnCustomButton { get; set; }

        /// <summary>
        /// Text button for custom button.
        /// </summary>
        [Parameter] public string? TextCustomButton { get; set; }
        #endregion

        #region Other Buttons

        /// <summary>
        /// Hide or shows the suppress info button. Default show.
        /// </summary>
        [Parameter] public bool VisibleSuppressButton { get; set; } = true;

        /// <summary>
        /// Hide or shows the collapse button. Default show.
        /// </summary>
        [Parameter] public bool VisibleCollapseButton { get; set; } = true;

        /// <summary>
        /// Suppress the rendering of components that are informative. Default renderize.
        /// </summary>
        [Parameter] public bool SuppressInfo { get; set; } = false;
        #endregion

        /// <summary>
        /// Attribute for the div object form. Default value "overflow: hidden; height: 100%; display: flex; flex-direction: column;"
        /// </summary>
        [Parameter] public string StyleForMainDiv { get; set; } = "overflow: hidden; height: 100%; display: flex; flex-direction: column;";

        # region RenderFragments
        /// <summary>
        /// Content fragment for top buttons bar
        /// </summary>
        [Parameter] public RenderFragment? ButtonsTopRenderFragment { get; set; }
        # endregion

        /// <summary>
        /// Filled by RegisterGroup as each PtSettingsGroup initializes, so it holds only groups
        /// that have been created. It is emptied on Dispose.
        /// </summary>
        private List<PtSettingsGroup> ptSettingsGroup { get; } = new List<PtSettingsGroup>();

        /// <summary>
        /// Splatted onto the RadzenTemplateForm as HTML attributes; filled once in OnInitialized.
        /// </summary>
        readonly Dictionary<string, object> FormAttributes = new Dictionary<string, object>();

        /// <summary>
        /// True while at least one registered group is open. With no groups registered it is false,
        /// so the quick-action icon shows the expand variant.
        /// </summary>
        private bool CanCollapseAll => ptSettingsGroup.Any(x => x.IsCollapsed == false);

        #region Lifecycle
        protected override void OnInitialized()
        {
            // Adding the same key twice to a Dictionary throws, so these entries must stay in
            // OnInitialized, which runs once per instance.
            FormAttributes.Add("style", "padding: 0px; display: flex;flex-direction: column;max-height: 100%;overflow: hidden;");

            // Stops the browser from offering stored values in the settings inputs.
            FormAttributes.Add("autocomplete", "off");

            base.OnInitialized();
        }

        /// <summary>
        /// Groups register during the first render, after this form has already drawn its
        /// quick-action bar. The extra render on the first pass lets the collapse icon reflect
        /// CanCollapseAll with the groups in place.
        /// </summary>
        protected override Task OnAfterRenderAsync(bool firstRender)
        {
            if (firstRender)
            {
                // Rendering again here runs only on the first render, so it cannot cause a loop.
                this.StateHasChanged();
            }

            return base.OnAfterRenderAsync(firstRender);
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Sequence numbers are fixed per call site so the diff can match elements across renders;
        /// keep each one unique within this method and do not compute them.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "ptg-components-settings-form");
            builder.AddAttribute(2, "style", StyleForMainDiv);

            // The bar is left out entirely when both quick actions are hidden.
            if (VisibleSuppressButton || VisibleCollapseButton)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "d-flex flex-row flex-wrap justify-content-end align-items-center ptg-components-settings-form-quick-actions");
                builder.AddAttribute(5, "style", "font-size: 20px;");

                if (VisibleSuppressButton)
                {
                    builder.OpenElement(6, "div");
                    builder.AddAttribute(7, "class", "d-flex align-items-center  ptg-other-onhover-pointer");
                    // Toggling flips the parameter locally. A later re-render of the parent will
                    // overwrite it with the parent's value.
                    builder.AddAttribute(8, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSuppressInfo));
                    builder.OpenComponent<PtIcon>(9);
                    // The icon shows the action that a click will take, not the current state.
                    // With info suppressed it shows "visibility" to bring the info back.
                    builder.AddComponentParameter(10, "Src", SuppressInfo ? PtMaterialIcons.Visibility : PtMaterialIcons.VisibilityOff);
                    builder.AddComponentParameter(11, "Class", "ptg-pticon-40");
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                if (VisibleCollapseButton)
                {
                    builder.OpenElement(12, "div");
                    builder.AddAttribute(13, "class", "d-flex align-items-center ptg-other-onhover-pointer");
                    builder.AddAttribute(14, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCollapseOrExpandAll));
                    builder.OpenComponent<PtIcon>(15);
                    // With any group open the icon offers "unfold less", a collapse of everything.
                    // Otherwise it offers "unfold more".
                    builder.AddComponentParameter(16, "Src", CanCollapseAll ? PtMaterialIcons.UnfoldLess : PtMaterialIcons.UnfoldMore);
                    builder.AddComponentParameter(17, "Class", "ptg-pticon-40");
                    builder.CloseComponent();
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.OpenComponent<RadzenTemplateForm<object>>(18);
            builder.AddComponentParameter(19, "Attributes", (IReadOnlyDictionary<string, object>)FormAttributes);
            builder.AddComponentParameter(20, "Data", Data);
            builder.AddComponentParameter(21, "Submit", EventCallback.Factory.Create<object>(this, OnSubmit));
            builder.AddComponentParameter(22, "InvalidSubmit", EventCallback.Factory.Create<FormInvalidSubmitEventArgs>(this, OnSubmitInvalid));
            // The EditContext argument is ignored. The content is built from this component's own
            // fields.
            builder.AddComponentParameter(23, "ChildContent", (RenderFragment<EditContext>)(context => BuildFormContent));
            // The sequence number 76 is set apart from the numbers in BuildFormContent, which
            // share the same range. OnPreviewClick and OnManualSubmit dereference this captured
            // reference, so they must only be used after the first render.
            builder.AddComponentReferenceCapture(76, value => RadzenTemplateForm = (RadzenTemplateForm<object>)value);
            builder.CloseComponent();

            builder.CloseElement();
        }

        /// <summary>
        /// Renders the controls of the form and its footer with the buttons
        /// </summary>
        private void BuildFormContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(24, "div");
            builder.AddAttribute(25, "class", "d-flex flex-column justify-content-between ptl-radzen-template-form-div-first");
            builder.AddAttribute(26, "style", "overflow: auto; padding-left: 5px; padding-right: 5px;");
            builder.OpenElement(27, "div");

            // Two separate cascades let children in both ChildContent and ChildContentWithContext
            // find this form. PtSettingsGroup relies on that to register itself.
            builder.OpenComponent<CascadingValue<PtSettingsForm>>(28);
            builder.AddComponentParameter(29, "Value", this);
            builder.AddComponentParameter(30, "ChildContent", (RenderFragment)(content => content.AddContent(31, ChildContent)));
            builder.CloseComponent();

            builder.OpenComponent<CascadingValue<PtSettingsForm>>(33);
            builder.AddComponentParameter(34, "Value", this);
            builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(content =>
            {
                // ChildContentWithContext is optional; when null, the cascade renders nothing.
                if (ChildContentWithContext != null)
                {
                    content.AddContent(36, ChildContentWithContext(this));
                }
            }));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();

            // With the form functionality turned off, no footer and no buttons are rendered. The
            // form itself still wraps the content.
            if (!DisableFormFunctionality)
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "d-flex flex-column ptg-components-settings-form-footer ptl-radzen-template-form-div-second");
                builder.AddAttribute(39, "style", "position: sticky; ");

                if (ButtonsTopRenderFragment != null)
                {
                    builder.AddContent(40, ButtonsTopRenderFragment);
                }

                builder.OpenElement(41, "div");
                builder.AddAttribute(42, "class", "d-flex flex-row align-items-center w-100");

                builder.OpenElement(43, "div");
                builder.AddAttribute(44, "class", "d-flex flex-row flex-wrap justify-content-start align-items-center ptg-components-settings-form-footer-content");
                builder.AddAttribute(45, "style", "padding-top: 10px;");
                // Both the flag and a bound handler are required. Setting VisibleCustomButton
                // alone shows nothing.
                if (VisibleCustomButton && OnCustomButton.HasDelegate)
                {
                    builder.OpenComponent<RadzenButton>(46);
                    builder.AddComponentParameter(47, "class", "ptl-button-custom");
                    builder.AddComponentParameter(48, "Text", TextCustomButton);
                    builder.AddComponentParameter(49, "Size", ButtonSize.Medium);
                    builder.AddComponentParameter(50, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCustomButton));
                    builder.AddComponentParameter(51, "ButtonStyle", ButtonStyle.Light);
                    builder.CloseComponent();
                }
                builder.CloseElement();

                builder.OpenElement(53, "div");
                builder.AddAttribute(54, "class", "d-flex flex-row flex-fill flex-wrap justify-content-end align-items-center ptg-components-settings-form-footer-content");
                builder.AddAttribute(55, "style", "padding-top: 10px;");

                // The preview button also needs a handler, unlike Apply and Cancel.
                if (OnPreview.HasDelegate && VisiblePreviewButton)
                {
                    builder.OpenComponent<RadzenButton>(56);
                    builder.AddComponentParameter(57, "class", "ptl-button-on-preview");
                    builder.AddComponentParameter(58, "Text", TextPreviewButton);
                    builder.AddComponentParameter(59, "Size", ButtonSize.Medium);
                    builder.AddComponentParameter(60, "Disabled", DisablePreviewButton);
                    builder.AddComponentParameter(61, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnPreviewClick));
                    builder.AddComponentParameter(62, "ButtonStyle", ButtonStyle.Light);
                    builder.CloseComponent();
                }

                if (VisibleAcceptButton)
                {
                    builder.OpenComponent<RadzenButton>(63);
                    builder.AddComponentParameter(64, "class", "ptl-button-accept");
                    builder.AddComponentParameter(65, "Text", TextAcceptButton);
                    builder.AddComponentParameter(66, "Size", ButtonSize.Medium);
                    builder.AddComponentParameter(67, "ButtonStyle", ButtonStyle.Secondary);
                    builder.AddComponentParameter(68, "Disabled", AcceptButtonDisabled);
                    // Apply has no Click handler; as a submit button it triggers the form's
                    // validation. That leads to OnSubmit or OnSubmitInvalid.
                    builder.AddComponentParameter(69, "ButtonType", ButtonType.Submit);
                    builder.CloseComponent();
                }

                if (VisibleCancelButton)
                {
                    builder.OpenComponent<RadzenButton>(70);
                    builder.AddComponentParameter(71, "class", "ptl-button-cancell");
                    builder.AddComponentParameter(72, "Text", TextCancelButton);
                    builder.AddComponentParameter(73, "Size", ButtonSize.Medium);
                    builder.AddComponentParameter(74, "Click", EventCallback.Factory.Create<MouseEventArgs>(this, OnCancelClick));
                    builder.AddComponentParameter(75, "ButtonStyle", ButtonStyle.Light);
                    builder.CloseComponent();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
            }
        }
        #endregion

        #region Button Buttons
        /// <summary>
        /// Collapse or Expand all the group children
        /// </summary>
        private void OnCollapseOrExpandAll()
        {
            // The rule is all-or-nothing: if any group is open, every group collapses. Only when
            // all are closed does every group expand.
            if (CanCollapseAll)
            {
                // ChangeCollapse sets state without asking the form to refresh; the event
                // handler's automatic re-render of this form redraws the groups.
                ptSettingsGroup.ForEach(x => x.ChangeCollapse(true));
            }
            else
            {
                ptSettingsGroup.ForEach(x => x.ChangeCollapse(false));
            }
        }

        /// <summary>
        /// Suppress or Activate the information labels
        /// </summary>
        private void OnSuppressInfo()
        {
            SuppressInfo = !SuppressInfo;
        }
        #endregion

        #region Callbacks
        /// <summary>
        /// Raise callback functions for preview button
        /// </summary>
        /// <returns></returns>
        private async Task OnPreviewClick()
        {
            // Validation runs only once the form holds an EditContext; without one, preview
            // proceeds unvalidated. A failed validation raises no callback.
            if (RadzenTemplateForm.EditContext == null || RadzenTemplateForm.EditContext.Validate())
            {
                if (OnPreview.HasDelegate)
                {
                    // Data is passed even though OnPreview is an untyped EventCallback, so the
                    // handler receives it as an object argument.
                    await OnPreview.InvokeAsync(Data);
                }
            }
        }

        /// <summary>
        /// Raise callback functions for cancel button
        /// </summary>
        /// <returns></returns>
        async Task OnCancelClick()
        {
            if (OnCancel.HasDelegate)
            {
                await OnCancel.InvokeAsync();
            }
        }

        /// <summary>
        /// Raise callback functions for form when the form is submitted and the model is valid
        /// </summary>
        /// <returns></returns>
        async Task OnSubmit()
        {
            if (OnAcceptSuccess.HasDelegate)
            {
                await OnAcceptSuccess.InvokeAsync();
            }
        }

        /// <summary>
        /// Raise callback functions for form when the form is submitted and the model is invalid
        /// </summary>
        /// <returns></returns>
        async Task OnSubmitInvalid(FormInvalidSubmitEventArgs args)
        {
            if (OnAcceptInvalid.HasDelegate)
            {
                // The validation errors from Radzen are forwarded as the callback argument.
                await OnAcceptInvalid.InvokeAsync(args.Errors);
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Register the group to control the collapse of groups
        /// </summary>
        /// <param name="group"></param>
        public void RegisterGroup(PtSettingsGroup group)
        {
            // Duplicates are not checked; a group that initializes twice would be listed twice.
            ptSettingsGroup.Add(group);
        }

        /// <summary>
        /// Refresh the form (StateHasChanged)
        /// </summary>
        public void RefreshU()
        {
            // InvokeAsync marshals the re-render onto the renderer's sync context. That lets
            // groups call this from their own event handlers.
            InvokeAsync(StateHasChanged);
        }

        public void ShowTooltip(ElementReference elementReference, TooltipOptions options)
        {
            TooltipService.Open(elementReference, options.Text, options);
        }

        /// <summary>
        /// async void: the caller cannot await it, and exceptions are not returned to the caller.
        /// The call invokes the form's Submit callback directly and skips validation.
        /// </summary>
        public async void OnManualSubmit()
        {
            await RadzenTemplateForm.Submit.InvokeAsync(Data);
        }
        #endregion

        public void Dispose()
        {
            // Releases group references so the collapse logic no longer reaches disposed groups.
            ptSettingsGroup.Clear();

            RadzenTemplateForm?.Dispose();
        }
    }
}
