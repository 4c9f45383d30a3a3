/*
 * Builds a two-level product filter: each parameter pass folds the flat ProductStat list into
 * groups keyed by the kind rounded down to a multiple of 1000. The render then emits one
 * ProductFilterTreeItem per group and cascades the tree itself as a value. Children share the
 * SelectedProducts list instance and edit it in place. They then call back Refresh to re-render
 * the tree and OnSelectionChange to publish the result through SelectedProductsChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using MelnoLia.CosmosDb.Model.Mpk;
using System;
using System.Collections.Generic;
using System.Linq;
using static LorlaRa.Client.Pages.Main.Components.ProductFilterTreeItem;

namespace LorlaRa.Client.Pages.Main.Components
{
    public class ProductFilterTree : ComponentBase
    {
        [Parameter]
        public List<ProductKind> SelectedProducts { get; set; } = new List<ProductKind>();
        [Parameter]
        public EventCallback<List<ProductKind>> SelectedProductsChanged { get; set; }

        [Parameter]
        public List<ProductStat> AllItems { get; set; } = new List<ProductStat>();
        /// <summary>
        /// Persists across parameter passes: groups and products are added but never removed, so a
        /// kind missing from a later AllItems stays listed with Quantity 0.
        /// </summary>
        Dictionary<ProductKind, List<ProductKindInfo>> AllGroupedItems { get; set; } = new Dictionary<ProductKind, List<ProductKindInfo>>();

        /// <summary>
        /// Sum of all product quantities in the tree, compared against the selection count in
        /// OnSelectionChange.
        /// </summary>
        private int AllProductsCount { get; set; }
        protected override void OnInitialized()
        {
            base.OnInitialized();
        }
        protected override void OnParametersSet()
        {
            // Zero every known product first so the counts below reflect only the current
            // AllItems.
            foreach (KeyValuePair<ProductKind, List<ProductKindInfo>> group in AllGroupedItems)
            {
                foreach (ProductKindInfo productInGroup in group.Value)
                {
                    productInGroup.Quantity = 0;
                }
            }
            foreach (ProductStat item in AllItems)
            {
                // Integer division truncates to the group: Kind 2345 gives 2345 / 1000 * 1000 =
                // 2000.
                ProductKind groupKind = (ProductKind)((int)item.Kind / 1000 * 1000);

                // Check if group exists in all groups
                if (AllGroupedItems.TryGetValue(groupKind, out List<ProductKindInfo>? productsInGroup))
                {
                    // Product also exists in group
                    ProductKindInfo? productExisting = productsInGroup.FirstOrDefault(pki => pki.Kind == item.Kind);
                    if (productExisting != null)
                    {
                        // Each stat with a positive quantity adds one, so Quantity counts stats
                        // rather than summing their amounts: two stats of the same kind with
                        // quantities 5 and 3 give 2.
                        productExisting.Quantity += item.Quantity > 0 ? 1 : 0;
                    }
                    else
                    {
                        // Math.Min caps a new entry at 1, in step with the one-per-stat increment
                        // above.
                        productsInGroup.Add(new ProductKindInfo(item.Kind, Math.Min(1, item.Quantity)));
                    }
                }
                else
                {
                    // Product has to be added to a new group
                    AllGroupedItems.Add(groupKind, new List<ProductKindInfo>() { new ProductKindInfo(item.Kind, Math.Min(1, item.Quantity)) });
                }
            }
            AllProductsCount = AllGroupedItems.Sum(g => g.Value.Sum(p => p.Quantity));
            base.OnParametersSet();
        }
        public void Refresh()
        {
            // Passed to every group as OnTreeRefresh so any node can force the whole tree to
            // re-render after editing the shared list.
            StateHasChanged();
        }
        private void OnSelectionChange()
        {
            // An empty selection and a selection whose count equals AllProductsCount both hand
            // null to the callback. Any other selection is sent as a ToList copy, so the receiver
            // does not hold the list the children keep editing.
            if (SelectedProducts.Count == 0)
            {
                SelectedProductsChanged.InvokeAsync(null);
                return;
            }
            if (SelectedProducts.Count == AllProductsCount)
            {
                SelectedProductsChanged.InvokeAsync(default);
                return;
            }
            SelectedProductsChanged.InvokeAsync(SelectedProducts.ToList());
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Cascades this instance to descendants as CascadingValue<ProductFilterTree>.
            builder.OpenComponent<CascadingValue<ProductFilterTree>>(0);
            builder.AddComponentParameter(1, "Value", this);
            builder.AddComponentParameter(2, "ChildContent", (RenderFragment)(childBuilder =>
            {
                childBuilder.OpenElement(3, "div");
                childBuilder.AddAttribute(4, "class", "d-flex flex-column");
                foreach (KeyValuePair<ProductKind, List<ProductKindInfo>> group in AllGroupedItems)
                {
                    childBuilder.OpenComponent<ProductFilterTreeItem>(5);
                    childBuilder.AddComponentParameter(6, "IsGroup", true);
                    childBuilder.AddComponentParameter(7, "Group", (KeyValuePair<ProductKind, List<ProductKindInfo>>?)group);
                    childBuilder.AddComponentParameter(8, "OnTreeRefresh", EventCallback.Factory.Create(this, Refresh));
                    childBuilder.AddComponentParameter(9, "OnSelectionChange", EventCallback.Factory.Create(this, OnSelectionChange));
                    // The same list instance goes to every group, which is why edits made in any
                    // group are visible here without a callback.
                    childBuilder.AddComponentParameter(10, "SelectedItems", SelectedProducts);
                    childBuilder.AddComponentParameter(11, "SelectedItemsChanged", EventCallback.Factory.Create<List<ProductKind>>(this, value =>
                    {
                        SelectedProducts = value;
                    }));
                    childBuilder.CloseComponent();
                }
                childBuilder.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
