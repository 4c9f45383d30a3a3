/*
 * Renders one node of the product filter tree in one of two modes chosen by IsGroup: a group
 * header that totals and lists its products, or a single product row with a checkbox.
 * OnParametersSet recomputes state from the shared SelectedItems list: for a group, the product
 * map, header number and tri-state checked state; for a product, its checked flag. Check handlers
 * edit that list in place and then invoke OnTreeRefresh and OnSelectionChange. The group forwards
 * both to its product children, so a change anywhere lands on the root's callbacks. The nested
 * ProductKindInfo carries a kind and its quantity between root, groups and rows.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Client.Services;
using Radzen.Blazor;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace LorlaRa.Client.Pages.Main.Components
{
    public class ProductFilterTreeItem : ComponentBase
    {
        /// <summary>
        /// Kind-to-quantity map for a group, kept across parameter passes. Entries are zeroed
        /// rather than removed, so kinds absent from a later Group stay listed with 0. Null until
        /// the first group pass.
        /// </summary>
        private Dictionary<ProductKind, int>? productsInGroup;

        [Inject]
        private SessionService SessionService { get; set; } = null!;

        [Parameter]
        public bool IsGroup { get; set; }
        [Parameter]
        public KeyValuePair<ProductKind, List<ProductKindInfo>>? Group { get; set; }
        [Parameter]
        public ProductKindInfo? TreeItem { get; set; }
        [Parameter]
        public int Quantity { get; set; }

        [Parameter]
        public List<ProductKind> SelectedItems { get; set; } = null!;
        [Parameter]
        public EventCallback<List<ProductKind>> SelectedItemsChanged { get; set; }
        [Parameter]
        public EventCallback OnSelectionChange { get; set; }
        [Parameter]
        public EventCallback OnTreeRefresh { get; set; }

        private bool IsProduct => !IsGroup;
        private bool IsProductChecked { get; set; } = false;
        /// <summary>
        /// Tri-state: true when every product of the group is selected, false when none is, null
        /// when only some are.
        /// </summary>
        private bool? IsCategoryChecked { get; set; } = false;
        /// <summary>
        /// Last state reported upward; OnCategoryCheck fires callbacks only when the new state
        /// differs from it.
        /// </summary>
        private bool? isCategoryCheckedOld = false;

        private bool CanExpand { get; set; }
        private bool IsExpanded { get; set; }

        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        protected override void OnParametersSet()
        {
            if (IsProduct)
            {
                // Compares against TreeItem?.Kind, so with a null TreeItem no entry matches and
                // the box stays unchecked.
                if (SelectedItems.Any(x => x == TreeItem?.Kind))
                {
                    IsProductChecked = true;
                }
                else
                {
                    IsProductChecked = false;
                }
            }
            if (IsGroup)
            {
                if (Group.HasValue)
                {
                    if (productsInGroup == null)
                    {
                        productsInGroup = new Dictionary<ProductKind, int>();
                    }

                    Quantity = 0;
                    // Build dictionary of products in group
                    foreach (KeyValuePair<ProductKind, int> product in productsInGroup)
                    {
                        productsInGroup[product.Key] = 0;
                    }
                    foreach (ProductKindInfo productInGroup in Group.Value.Value)
                    {
                        if (productsInGroup.ContainsKey(productInGroup.Kind))
                        {
                            // A kind listed twice in Group has its quantities added together.
                            productsInGroup[productInGroup.Kind] += productInGroup.Quantity;
                        }
                        else
                        {
                            productsInGroup.Add(productInGroup.Kind, productInGroup.Quantity);
                        }
                    }
                    // The header number is the largest single product quantity, not the sum:
                    // quantities 1, 0 and 1 show [1].
                    Quantity = productsInGroup.Max(p => p.Value);
                    // CanExpand is only ever set to true here, so once a group has had entries it
                    // stays expandable.
                    if (productsInGroup.Count > 0 || Quantity > 0)
                    {
                        CanExpand = true;
                    }

                    // Counts how many of the group's kinds are selected to derive the tri-state:
                    // with three kinds and one selected, checkedCount is 1 and the state becomes
                    // null.
                    int checkedCount = 0;
                    foreach (KeyValuePair<ProductKind, int> productInGroup in productsInGroup)
                    {
                        if (SelectedItems.Any(t => productInGroup.Key == t))
                        {
                            checkedCount++;
                        }
                    }
                    if (checkedCount == 0)
                    {
                        IsCategoryChecked = false;
                        // The old value is synced as well, so a later OnCategoryCheck compares
                        // against what the current selection implies.
                        isCategoryCheckedOld = false;
                    }
                    else if (checkedCount == productsInGroup.Count)
                    {
                        IsCategoryChecked = true;
                        isCategoryCheckedOld = true;
                    }
                    else
                    {
                        IsCategoryChecked = null;
                        isCategoryCheckedOld = null;
                    }
                }

            }
            base.OnParametersSet();
        }
        private void OnProductCheck(bool value)
        {
            // FirstOrDefault yields the enum's zero value when the kind is absent, so a non-zero
            // result means it is already selected.
            ProductKind productFounded = SelectedItems.FirstOrDefault(x => x == TreeItem?.Kind);
            if (productFounded != 0)
            {
                if (value == false)
                {
                    // List.Remove drops only the first matching entry.
                    SelectedItems.Remove(productFounded);
                }
                else
                {
                    SelectedItems.Add(productFounded);
                }
            }
            else
            {
                // Not yet selected: checking adds the row's kind, while unchecking leaves the list
                // untouched.
                if (value == true)
                {
                    if (TreeItem != null)
                    {
                        SelectedItems.Add(TreeItem.Kind);
                    }
                }
            }
            IsProductChecked = value;
            // The list was edited in place, so these callbacks carry no value: the root re-renders
            // and then publishes its own SelectedProducts.
            OnTreeRefresh.InvokeAsync();
            OnSelectionChange.InvokeAsync();
        }
        private void OnCategoryCheck(bool? value)
        {
            // Checking the group adds each of its kinds not already selected and unchecking
            // removes them. A null value leaves the list unchanged. Both paths assume
            // productsInGroup was built by a group pass.
            if (value == true)
            {
                foreach (KeyValuePair<ProductKind, int> product in productsInGroup!)
                {
                    if (SelectedItems.FirstOrDefault(x => x == product.Key) == 0)
                    {
                        SelectedItems.Add(product.Key);
                    }
                }
            }
            else if (value == false)
            {
                foreach (KeyValuePair<ProductKind, int> product in productsInGroup!)
                {
                    ProductKind productFounded = SelectedItems.FirstOrDefault(x => x == product.Key);
                    if (productFounded != 0)
                    {
                        SelectedItems.Remove(productFounded);
                    }
                }
            }
            IsCategoryChecked = value;
            // Callbacks fire only on an actual change of state, and the old value is updated first
            // so the next call compares against this one.
            if (IsCategoryChecked != isCategoryCheckedOld)
            {
                isCategoryCheckedOld = IsCategoryChecked;
                OnTreeRefresh.InvokeAsync();
                OnSelectionChange.InvokeAsync();
            }
        }
        private void OnCategoryExpand()
        {
            // The onclick handler is created with this component as receiver, so the toggle
            // re-renders the node without an explicit StateHasChanged.
            IsExpanded = !IsExpanded;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (IsProduct)
            {
                builder.OpenElement(0, "div");
                builder.AddAttribute(1, "class", "d-flex flex-row align-items-center ptl-tree-item  pt-1 pb-1");
                builder.OpenComponent<RadzenCheckBox<bool>>(3);
                // Change runs OnProductCheck for user clicks. Value, ValueChanged and
                // ValueExpression give the checkbox the usual two-way binding on IsProductChecked.
                builder.AddComponentParameter(4, "Change", EventCallback.Factory.Create<bool>(this, OnProductCheck));
                builder.AddComponentParameter(5, "Value", IsProductChecked);
                builder.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<bool>(this, value =>
                {
                    IsProductChecked = value;
                }));
                builder.AddComponentParameter(7, "ValueExpression", (Expression<Func<bool>>)(() => IsProductChecked));
                builder.CloseComponent();
                builder.OpenElement(9, "span");
                builder.AddAttribute(10, "class", "ptl-item-name");
                // The ProductKindDisplay indexer supplies the displayed name; TreeItem must be
                // non-null in product mode.
                builder.AddContent(12, SessionService.LngCommon.Enums.ProductKindDisplay[TreeItem!.Kind]);
                builder.CloseElement();
                builder.OpenElement(14, "span");
                builder.AddAttribute(15, "class", "ptl-item-quantity");
                builder.AddContent(17, $"[{TreeItem?.Quantity}]");
                builder.CloseElement();
                builder.CloseElement();
            }
            if (IsGroup)
            {
                builder.OpenElement(18, "div");
                builder.AddAttribute(19, "class", "d-flex flex-column ptl-tree-item");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "d-flex flex-row align-items-center pt-1 pb-1");
                builder.OpenElement(24, "div");
                builder.AddAttribute(25, "class", "d-flex flex-row flex-fill justify-content-between ptg-other-onhover-pointer");
                // The whole header row toggles expansion on click.
                builder.AddAttribute(26, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnCategoryExpand));
                builder.OpenElement(28, "div");
                builder.OpenElement(30, "span");
                builder.AddAttribute(31, "class", "ptl-item-name");
                LngEnum<ProductKind> productKindDisplay = SessionService.LngCommon.Enums.ProductKindDisplay;
                // Without a Group, the header falls back to the ProductKind.Select entry.
                builder.AddContent(33, productKindDisplay[Group.HasValue ? Group.Value.Key : ProductKind.Select]);
                builder.CloseElement();
                builder.OpenElement(35, "span");
                builder.AddAttribute(36, "class", "ptl-item-quantity");
                builder.AddContent(38, $"[{Quantity}]");
                builder.CloseElement();
                builder.CloseElement();
                builder.OpenElement(40, "div");
                if (CanExpand)
                {
                    builder.OpenComponent<PtIcon>(42);
                    builder.AddComponentParameter(43, "Src", PtMaterialIcons.ExpandMore);
                    builder.AddComponentParameter(44, "Class", "ptg-pticon-25 ptg-other-onhover-pointer ptl-icon-expand " + (IsExpanded ? "ptl-icon-expand-isExpanded" : ""));
                    builder.CloseComponent();
                }
                else
                {
                    // A placeholder div takes the icon's place when the group cannot expand.
                    builder.AddMarkupContent(45, "<div class=\"ptg-pticon-30\"></div>");
                }
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();
                // Children are built only while expanded, and only after a group pass has created
                // productsInGroup.
                if (IsExpanded && productsInGroup != null)
                {
                    builder.OpenElement(46, "div");
                    builder.AddAttribute(47, "class", "ptl-tree-item-child");
                    foreach (KeyValuePair<ProductKind, int> product in productsInGroup)
                    {
                        // Each child gets a fresh ProductKindInfo from the map, so a row's
                        // quantity is the group's summed value for that kind.
                        ProductKindInfo childItem = new ProductKindInfo(product.Key, product.Value);
                        builder.OpenComponent<ProductFilterTreeItem>(49);
                        builder.AddComponentParameter(50, "IsGroup", false);
                        builder.AddComponentParameter(51, "TreeItem", childItem);
                        // Wrapping the parent's callbacks forwards each child's events up to the
                        // root's Refresh and OnSelectionChange.
                        builder.AddComponentParameter(52, "OnTreeRefresh", EventCallback.Factory.Create(this, OnTreeRefresh));
                        builder.AddComponentParameter(53, "OnSelectionChange", EventCallback.Factory.Create(this, OnSelectionChange));
                        // Passing the same list keeps every row editing the root's selection.
                        builder.AddComponentParameter(54, "SelectedItems", SelectedItems);
                        builder.AddComponentParameter(55, "SelectedItemsChanged", EventCallback.Factory.Create<List<ProductKind>>(this, value =>
                        {
                            SelectedItems = value;
                        }));
                        builder.CloseComponent();
                    }
                    builder.CloseElement();
                }
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Kind and count pair used by the root to tally stats and by groups to build their rows.
        /// </summary>
        public class ProductKindInfo
        {
            public ProductKindInfo(ProductKind kind, int quantity, bool isSelected = false)
            {
                Kind = kind;
                Quantity = quantity;
            }
            public ProductKind Kind { get; set; }
            public int Quantity { get; set; }
        }
    }
}
