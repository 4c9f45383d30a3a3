/*
 * Renders one address as a card by building the Blazor render tree in code. The card holds
 * optional delete and edit link buttons, a divider, the address lines and an optional select
 * chevron. Which parts appear depends on which callbacks the parent bound. Selection is allowed
 * only when the address country is in the sales channel's country list. BuildRenderTree delegates
 * repeated pieces to AddLinkButton and AddValueSpan. SelectButtonIsDisabled is checked while
 * rendering and again when a click arrives.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using MelnoLia.BlazorComponents.Components;
using MelnoLia.CosmosDb.Model.Mpk;
using MelnoLia.CosmosDb.Model.Texts;
using MelnoLia.Extensions;
using LorlaRa.Client.Components;
using LorlaRa.Client.Services;

namespace LorlaRa.Client.Pages.Users.Components
{
    public class AddressPresenter
        : ComponentBase
    {
        /// <summary>
        /// Added as a valueless attribute on every element, including raw markup, so scoped CSS
        /// rules keyed on this attribute also match markup built in code.
        /// </summary>
        private const string CssScope = "b-uvnelx8sn2";

        private const string LinkButtonClass = "ptg-components-mpk-button-link ptl-button-delete";

        [Inject]
        public SessionService SessionService { get; set; }

        LngService Lng => SessionService.Lng;

        LngCommonService LngCommon => SessionService.LngCommon;

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public CustomerData Address { get; set; }

        [Parameter]
        public EventCallback OnEditClick { get; set; }

        /// <summary>
        /// Nullable so an unsupplied callback can be told apart; the delete button renders only
        /// when this has a value and that value has a delegate.
        /// </summary>
        [Parameter]
        public EventCallback? OnDeleteClick { get; set; }

        [Parameter]
        public EventCallback<CustomerData> OnSelect { get; set; }

        [Parameter]
        public bool DisplayEmail { get; set; }


        /// <summary>
        /// A null or empty Class is replaced by a default grid-column width; the default is written
        /// into the parameter itself and stays until the parent passes a new value.
        /// </summary>
        protected override void OnParametersSet()
        {
            if (string.IsNullOrEmpty(Class))
            {
                Class = "col-12 col-md-6 col-lg-4 col-xl-3";
            }

            base.OnParametersSet();
        }

        /// <summary>
        /// Returns true only when the sales channel lists countries and the address country is not
        /// among them; a null or empty list enables every address. Example: list ["DE","AT"] with
        /// address "at" gives a match, so false; "FR" gives true. Exceptions are logged and
        /// rethrown.
        /// </summary>
        private bool SelectButtonIsDisabled()
        {
            try
            {
                if (SessionService.SalesChannel.CountriesIsoCodes == null)
                {
                    return false;
                }
                if (SessionService.SalesChannel.CountriesIsoCodes.Count == 0)
                {
                    return false;
                }
                // Codes are compared lower-cased; a null address country becomes null and matches
                // no listed code, so it is disabled whenever the list is non-empty.
                return !SessionService.SalesChannel.CountriesIsoCodes.Any(x => x.ToLower() == Address.CountryIsoCode?.ToLower());
            }
            catch (Exception ex)
            {
                SessionService.SendLogError("AddressPresenter.SelectButtonIsDisabled -> throw an unexpected exception.", ex, "SelectButtonIsDisabled");
                throw;
            }
        }

        /// <summary>
        /// The container's onclick is attached unconditionally, so this method checks again that a
        /// select callback exists and the country is allowed.
        /// </summary>
        private async Task OnSelectClick()
        {
            if (OnSelect.HasDelegate && !SelectButtonIsDisabled())
            {
                await OnSelect.InvokeAsync(Address);
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Computed once, because it decides both the delete button and the divider below.
            bool canDelete = OnDeleteClick.HasValue && OnDeleteClick.Value.HasDelegate;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", " " + Class);
            builder.AddAttribute(2, CssScope);

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-column ptl-address-item");
            builder.AddAttribute(5, CssScope);

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "d-flex flex-column ptl-address-value");
            builder.AddAttribute(8, CssScope);

            // Action buttons
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "d-flex flex-row align-items-center justify-content-end");
            builder.AddAttribute(11, CssScope);
            if (canDelete)
            {
                // The buttons use fixed, distinct sequence numbers 12 and 13, so the diff still
                // matches each button when only one of them is rendered.
                AddLinkButton(builder, 12, Lng.UserApp.AddressPresenter.Button_Delete, PtMaterialIcons.Delete, OnDeleteClick.Value);
            }
            if (OnEditClick.HasDelegate)
            {
                AddLinkButton(builder, 13, Lng.UserApp.AddressPresenter.Button_Edit, PtMaterialIcons.Edit, OnEditClick);
            }
            builder.CloseElement();

            // The divider appears only when at least one action button was rendered.
            if (canDelete || OnEditClick.HasDelegate)
            {
                // AddMarkupContent takes raw HTML, so the scope attribute is concatenated into the
                // string by hand.
                builder.AddMarkupContent(14, "<div class=\" d-flex align-items-center justify-content-center h-100 ptl-hr-container\" " + CssScope + "><div class=\"ptl-hr\" " + CssScope + "></div></div>");
            }

            // Address values
            string selectClass = OnSelect.HasDelegate
                ? (!SelectButtonIsDisabled() ? "ptl-address-value-container-can-select" : "ptl-address-value-container-cant-select")
                : "";
            // selectClass is empty without a select callback; otherwise it marks the container as
            // selectable or not.
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "d-flex flex-column ptl-address-value-container " + selectClass + " ");
            // OnSelectClick decides whether the click does anything.
            builder.AddAttribute(17, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, OnSelectClick));
            builder.AddAttribute(18, CssScope);

            builder.OpenElement(19, "div");
            builder.AddAttribute(20, "class", "d-flex flex-row align-items-center justify-content-between");
            builder.AddAttribute(21, CssScope);

            builder.OpenElement(22, "div");
            builder.AddAttribute(23, "class", "d-flex flex-column flex-grow-1");
            builder.AddAttribute(24, CssScope);

            // Phone is shown when present; email also needs DisplayEmail; company addresses add
            // the company name and a formatted VAT line.
            if (!string.IsNullOrEmpty(Address.Phone))
            {
                AddValueSpan(builder, 25, string.Format(Lng.UserApp.AddressPresenter.ShortInfoPhone, Address.Phone));
            }
            if (DisplayEmail && !string.IsNullOrEmpty(Address.Email))
            {
                AddValueSpan(builder, 26, string.Format(Lng.UserApp.AddressPresenter.ShortInfoEmail, Address.Email));
            }
            if (Address.AddressType == AddressType.Company)
            {
                AddValueSpan(builder, 27, Address.CompanyName);
                AddValueSpan(builder, 28, string.Format(Lng.UserApp.AddressPresenter.ShortInfoVat, Address.VatId));
            }
            // These four lines always render; missing name, post code or city parts still leave
            // the joining space.
            AddValueSpan(builder, 29, Address.FirstName + " " + Address.LastName);
            AddValueSpan(builder, 30, Address.Address);
            AddValueSpan(builder, 31, Address.PostCode + " " + Address.City);
            // The ISO code is shown through the country display-text lookup, not as the raw code.
            AddValueSpan(builder, 32, SessionService.LngCountries.GetDisplayText(Address.CountryIsoCode));

            builder.CloseElement();

            // The chevron renders only with a select callback, greyed by the disabled class when
            // the country is not allowed.
            if (OnSelect.HasDelegate)
            {
                builder.OpenElement(33, "div");
                builder.AddAttribute(34, "class", "d-flex flex-row align-items-center justify-content-end ptl-button-select " + (SelectButtonIsDisabled() ? "ptl-button-select-disabled" : ""));
                builder.AddAttribute(35, CssScope);
                builder.OpenElement(36, "span");
                builder.AddAttribute(37, "class", "ptg-text-link");
                builder.AddAttribute(38, CssScope);
                builder.OpenComponent<PtIcon>(39);
                builder.AddComponentParameter(40, "Src", PtMaterialIcons.ChevronRight);
                builder.CloseComponent();
                builder.CloseElement();
                builder.CloseElement();
            }

            // These five closes end, in order, the row, the value container, the value block, the
            // item and the outer column div.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// The region gives the button component its own sequence space, so its inner numbers 0 to
        /// 6 never clash with those of the caller.
        /// </summary>
        private void AddLinkButton(RenderTreeBuilder builder, int sequence, string text, PtMaterialIcons icon, EventCallback onClick)
        {
            builder.OpenRegion(sequence);
            builder.OpenComponent<MpkButtonSimple>(0);
            builder.AddComponentParameter(1, "Text", text);
            builder.AddComponentParameter(2, "IconPt", (PtMaterialIcons?)icon);
            builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, onClick));
            builder.AddComponentParameter(4, "Class", LinkButtonClass);
            builder.AddComponentParameter(5, "UseDefaultStyle", false);
            builder.AddComponentParameter(6, "IsLinkButton", true);
            builder.CloseComponent();
            builder.CloseRegion();
        }

        /// <summary>
        /// Static because it needs only the builder and the scope constant; the region keeps the
        /// span's inner sequence numbers local.
        /// </summary>
        private static void AddValueSpan(RenderTreeBuilder builder, int sequence, string content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "ptl-text-address-value");
            builder.AddAttribute(2, CssScope);
            builder.AddContent(3, content);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
