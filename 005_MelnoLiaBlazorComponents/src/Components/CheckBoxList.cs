/*
 * Renders a generic multi-select list of checkboxes with an optional "select all" tri-state box,
 * plus Apply and Cancel buttons. The choice is written into a caller-owned CheckBoxListResult and
 * reported through OnClose. The component works in two modes. In dialog mode it shows inside a
 * card and takes the initial selection once, at initialization. Otherwise it re-reads the initial
 * selection from Settings on every parameter update, and it can attach to a cascading PopupButton,
 * PopupIcon or MenuButton. In that case closing the popup can itself commit the selection when
 * ApplyOnOverlayClick is set. Both modes track the current selection in selectedItems and mirror
 * its size in the tri-state "all" flag.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Extensions;
using Radzen;
using Radzen.Blazor;

namespace MelnoLia.BlazorComponents.Components;

public class CheckBoxList<TItem> : ComponentBase
{
    #region Vars
    /// <summary>
    /// Must be non-null before initialization, because Items, DefaultSelected, PropertyText and the
    /// button and label texts are read from it unconditionally.
    /// </summary>
    [Parameter] public CheckBoxListSettings<TItem> Settings { get; set; } = default!;

    /// <summary>
    /// The caller keeps a reference to this object and reads Cancelled and Result from it after
    /// OnClose fires. If it is left null, OnInitialized creates one from Settings.PropertyText.
    /// </summary>
    [Parameter] public CheckBoxListResult<TItem> Result { get; set; } = default!;

    /// <summary>
    /// When true and the component sits in a parent popup, any popup close commits the current
    /// selection, and the Apply and Cancel buttons are not rendered unless IsDialog is also true.
    /// </summary>
    [Parameter] public bool ApplyOnOverlayClick { get; set; }
    [Parameter] public bool IsDialog { get; set; } = false;
    [Parameter] public bool DisableAllOption { get; set; } = false;
    [Parameter] public bool Disabled { get; set; } = false;
    [Parameter] public bool DisplayCancelButton { get; set; } = true;
    [Parameter] public EventCallback<CheckBoxListResult<TItem>> OnClose { get; set; }

    /// <summary>
    /// These three cascading parents are optional. Whichever ones are present get their OnClose and
    /// OnShow replaced in InitParentPopup and are closed by the Apply and Cancel handlers.
    /// </summary>
    [CascadingParameter] public PopupButton? ParentPopupButton { get; set; } = null;
    [CascadingParameter] public PopupIcon? ParentPopupIcon { get; set; } = null;
    [CascadingParameter] public MenuButton? ParentMenuButton { get; set; } = null;
    [Parameter] public string? Style { get; set; }

    private EventCallback onParentPopupClose;
    private EventCallback onParentPopupShow;

    /// <summary>
    /// Set by OnCancelClick and reset to false each time a parent popup reports that it is shown.
    /// </summary>
    private bool parentPopupIsCancelClickCache = false;
    /// <summary>
    /// Holds the working selection. It stays null until initialization or a change event assigns
    /// it, and null is committed as an empty list.
    /// </summary>
    private IEnumerable<TItem>? selectedItems = null;
    /// <summary>
    /// Tracks the "all" box: true means every item is selected, false means none, and null means
    /// some.
    /// </summary>
    private bool? triStateCheckBox = null;
    #endregion

    #region Methods
    /// <summary>
    /// Only runs outside dialog mode and only when at least one parent popup is cascaded. It builds
    /// one pair of callbacks and assigns the same pair to every parent present, which overwrites
    /// any handlers those parents already had.
    /// </summary>
    private void InitParentPopup()
    {
        if (!IsDialog)
        {
            if (ParentPopupButton is not null || ParentPopupIcon is not null || ParentMenuButton is not null)
            {
                this.onParentPopupClose = EventCallback.Factory.Create(this, () =>
                {
                    // Without ApplyOnOverlayClick, closing the popup leaves Result untouched, so
                    // only the buttons commit a choice.
                    if (ApplyOnOverlayClick)
                    {
                        Result.Cancelled = false;
                        // ToList copies the selection, so later checkbox changes do not alter the
                        // committed result.
                        Result.Result = selectedItems is not null ? selectedItems.ToList() : new List<TItem>();

                        if (OnClose.HasDelegate)
                        {
                            OnClose.InvokeAsync(Result);
                        }
                    }
                });
                this.onParentPopupShow = EventCallback.Factory.Create(this, () => parentPopupIsCancelClickCache = false);
            }

            if (ParentPopupButton is not null)
            {
                ParentPopupButton.OnClose = onParentPopupClose;
                ParentPopupButton.OnShow = onParentPopupShow;
            }

            if (ParentPopupIcon is not null)
            {
                ParentPopupIcon.OnClose = onParentPopupClose;
                ParentPopupIcon.OnShow = onParentPopupShow;
            }

            if (ParentMenuButton is not null)
            {
                ParentMenuButton.OnClose = onParentPopupClose;
                ParentMenuButton.OnShow = onParentPopupShow;
            }
        }
    }

    protected override void OnInitialized()
    {
        InitParentPopup();

        // Result must exist before AllItemsCount and TextAllSelected are written to it on the next
        // lines.
        if (Result is null)
            Result = new CheckBoxListResult<TItem>(Settings.PropertyText);

        Result.AllItemsCount = Settings.Items.Count;
        Result.TextAllSelected = Settings.TextAllSelected;

        // In dialog mode the initial selection is taken only here. OnParametersSet skips dialog
        // mode, so a re-render from the dialog host does not reset the user's ticks.
        if (IsDialog)
        {
            selectedItems = Settings.DefaultSelected;

            if (selectedItems is not null)
            {
                int selItems = selectedItems.Count();

                // The tri-state is derived from the count. For example, with 5 items, 0 selected
                // gives false, 5 gives true and 2 gives null (partial).
                if (selItems == 0)
                    triStateCheckBox = false;
                else if (selItems == Settings.Items.Count)
                    triStateCheckBox = true;
                else
                    triStateCheckBox = null;
            }
            else
                triStateCheckBox = false;
        }

        base.OnInitialized();
    }

    protected override void OnParametersSet()
    {
        // Outside dialog mode, every parameter update resets the selection to
        // Settings.DefaultSelected and recomputes the tri-state, which discards any unapplied
        // ticks.
        if (!IsDialog)
        {
            selectedItems = Settings.DefaultSelected;

            if (selectedItems is not null)
            {
                int selItems = selectedItems.Count();

                if (selItems == 0)
                    triStateCheckBox = false;
                else if (selItems == Settings.Items.Count)
                    triStateCheckBox = true;
                else
                    triStateCheckBox = null;
            }
            else
                triStateCheckBox = false;

            StateHasChanged();
        }

        base.OnParametersSet();
    }

    #region Methods for CheckBoxList
    /// <summary>
    /// A true state selects every item by reusing Settings.Items, and a false state selects none.
    /// </summary>
    public void OnTriStateChange(bool? state)
    {
        if (state.HasValue)
        {
            if (state.Value)
                selectedItems = Settings.Items;
            else
                selectedItems = new List<TItem>();

            triStateCheckBox = state.Value;
        }
        else
            OnTriStateChange(triStateCheckBox.HasValue ? !triStateCheckBox : null);
    }

    /// <summary>
    /// Receives the full new selection from the checkbox list and recomputes the tri-state with the
    /// same count rule as initialization.
    /// </summary>
    public void OnCheckBoxListChange(IEnumerable<TItem> selectedItems)
    {
        this.selectedItems = selectedItems;

        int selItems = this.selectedItems.Count();

        if (selItems == 0)
            triStateCheckBox = false;
        else if (selItems == Settings.Items.Count)
            triStateCheckBox = true;
        else
            triStateCheckBox = null;
    }
    #endregion

    /// <summary>
    /// Commits the selection before closing the parents and invoking OnClose, so handlers see the
    /// final Result. Closing a parent may also fire onParentPopupClose.
    /// </summary>
    public void OnApplyClick()
    {
        Result.Cancelled = false;
        Result.Result = selectedItems is not null ? selectedItems.ToList() : new List<TItem>();

        ParentPopupButton?.Close();
        ParentPopupIcon?.Close();
        ParentMenuButton?.Close();

        if (OnClose.HasDelegate)
        {
            OnClose.InvokeAsync(Result);
        }
    }

    /// <summary>
    /// Only Cancelled is set here, so Result.Result keeps whatever value it held before.
    /// </summary>
    public void OnCancelClick()
    {
        parentPopupIsCancelClickCache = true;

        Result.Cancelled = true;

        ParentPopupButton?.Close();
        ParentPopupIcon?.Close();
        ParentMenuButton?.Close();

        if (OnClose.HasDelegate)
        {
            OnClose.InvokeAsync(Result);
        }
    }

    /// <summary>
    /// Opens the list in a Radzen dialog and completes when the dialog closes. The OnClose callback
    /// closes the dialog once Apply or Cancel is clicked. The same result instance passed in as a
    /// parameter is returned, so it carries whatever the component wrote.
    /// </summary>
    public static async Task<CheckBoxListResult<TItem>> ShowModal(object invoker, DialogService dService, string title, CheckBoxListSettings<TItem> settings)
    {
        var result = new CheckBoxListResult<TItem>(settings.PropertyText);

        await dService.OpenAsync<CheckBoxList<TItem>>(title, new Dictionary<string, object>
        {
            { "Settings", settings },
            { "Result", result },
            { "IsDialog", false },
            { "OnClose", EventCallback.Factory.Create<CheckBoxListResult<TItem>>(invoker, () => dService.Close()) }
        }, new DialogOptions
        {
            Width = "auto",
            Height = "auto",
            Draggable = true,
            AutoFocusFirstElement = false,
        });

        return result;
    }
    #endregion

    #region Rendering
    /// <summary>
    /// Sequence numbers here are fixed literals, as Blazor's diffing expects for hand-written
    /// render trees.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex justify-content-center");
        builder.AddAttribute(2, "style", " margin-top: 10px;");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex-column");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "align-self-center p-2");
        builder.AddAttribute(7, "style", "max-height: 60vh; overflow-x: auto; " + Style);

        // The dialog branch passes BuildCheckBoxes as a RenderFragment into a RadzenCard.
        if (IsDialog)
        {
            builder.OpenComponent<RadzenCard>(8);
            builder.AddComponentParameter(9, "Style", "height: 100%;");
            builder.AddComponentParameter(10, "ChildContent", (RenderFragment)BuildCheckBoxes);
            builder.CloseComponent();
        }
        else
        {
            // The region gives BuildCheckBoxes its own sequence-number scope, because it restarts
            // numbering at 0, so its numbers cannot clash with those in this method.
            builder.OpenRegion(11);
            BuildCheckBoxes(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();

        builder.OpenElement(12, "div");

        // The buttons are hidden only outside dialog mode with ApplyOnOverlayClick set, where a
        // popup close commits instead.
        if (IsDialog || !ApplyOnOverlayClick)
        {
            builder.OpenElement(13, "div");
            builder.AddAttribute(14, "class", "mt-2 d-flex justify-content-center flex-row");
            builder.AddAttribute(15, "style", "width: 100%;");

            builder.OpenComponent<PtButton>(16);
            builder.AddComponentParameter(17, "Text", Settings.TextApply);
            builder.AddComponentParameter(18, "ButtonStyle", ButtonStyle.Secondary);
            builder.AddComponentParameter(19, "Click", EventCallback.Factory.Create(this, OnApplyClick));
            builder.AddComponentParameter(20, "Disabled", Disabled);
            builder.CloseComponent();

            if (DisplayCancelButton)
            {
                builder.OpenComponent<PtButton>(21);
                builder.AddComponentParameter(22, "Text", Settings.TextCancel);
                builder.AddComponentParameter(23, "ButtonStyle", ButtonStyle.Light);
                builder.AddComponentParameter(24, "Click", EventCallback.Factory.Create(this, OnCancelClick));
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildCheckBoxes(RenderTreeBuilder builder)
    {
        // DisableAllOption removes the tri-state "all" row entirely, leaving only the item list.
        if (!DisableAllOption)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "style", "border-bottom: 1px solid lightgrey; margin-bottom: -5px;");

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex");
            builder.AddAttribute(4, "style", "margin-bottom: 10px;");

            builder.OpenComponent<RadzenCheckBox<bool?>>(5);
            builder.AddComponentParameter(6, "Name", "AllCBox");
            builder.AddComponentParameter(7, "Value", triStateCheckBox);
            builder.AddComponentParameter(8, "TriState", true);
            builder.AddComponentParameter(9, "Change", EventCallback.Factory.Create<bool?>(this, args => OnTriStateChange(args)));
            builder.CloseComponent();

            builder.OpenComponent<RadzenLabel>(10);
            builder.AddComponentParameter(11, "class", "flex-fill");
            builder.AddComponentParameter(12, "Text", Settings.TextAllSelected);
            builder.AddComponentParameter(13, "Component", "AllCBox");
            builder.AddComponentParameter(14, "Style", "margin-left: 5px; cursor: pointer;");
            // Clicking the label toggles the state: true goes to false and false goes to true. A
            // partial (null) state maps to false, which clears the selection.
            builder.AddComponentParameter(15, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this,
                _ => OnTriStateChange(triStateCheckBox.HasValue ? !triStateCheckBox : false)));
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        // Value and Change form a manual binding. Each tick replaces selectedItems through
        // OnCheckBoxListChange.
        builder.OpenComponent<RadzenCheckBoxList<TItem>>(16);
        builder.AddComponentParameter(17, "Value", selectedItems);
        builder.AddComponentParameter(18, "Data", Settings.Items);
        builder.AddComponentParameter(19, "TextProperty", Settings.PropertyText);
        builder.AddComponentParameter(20, "Orientation", Orientation.Vertical);
        builder.AddComponentParameter(21, "Disabled", Disabled);
        builder.AddComponentParameter(22, "Change", EventCallback.Factory.Create<IEnumerable<TItem>>(this, args => OnCheckBoxListChange(args)));
        builder.CloseComponent();
    }
    #endregion
}
