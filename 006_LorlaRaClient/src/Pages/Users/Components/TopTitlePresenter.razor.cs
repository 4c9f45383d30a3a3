/*
 * Builds the brand-aware title header directly with a RenderTreeBuilder: an outer flex row holds
 * an inner row, which holds an optional logo image and a column of two text spans. SessionService
 * supplies both the current brand and the language texts, so it must be injected before rendering.
 * Each title text from Lng.CommonApp is passed through ToSolutionText with that brand.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using MelnoLia.CosmosDb.Model.Mpk;
using LorlaRa.Shared;
using LorlaRa.Client.Services;
using MelnoLia.CosmosDb.Model.Auth;
using MelnoLia.CosmosDb.Model.Texts;

namespace LorlaRa.Client.Pages.Users.Components
{
    public class TopTitlePresenter : ComponentBase
    {
        private const string TextContainerClass = "d-flex flex-column align-items-start justify-content-center ptg-title-text-container";

        [Inject]
        public SessionService SessionService { get; set; }

        private LngService Lng => SessionService.Lng;
        private LngCommonService LngCommon => SessionService.LngCommon;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Read once, so the logo test and both title texts in this render use the same brand
            // value.
            MpkBrand brand = SessionService.Brand;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-between  ");
            builder.AddAttribute(2, "style", "position: relative; overflow: hidden;");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-flex flex-row align-items-center justify-content-start ptg-title-mpk");

            // The default brand shows its logo in front of the title
            if (brand == default(MpkBrand))
            {
                // Sequence numbers are fixed per call site, so 5 is simply absent when the branch
                // is skipped and the following frames keep 6 onward; this lets Blazor diff renders
                // with and without the logo.
                builder.AddMarkupContent(5, "<div class=\"ptg-title-image-container\"><img class=\"ptg-title-image\" src=\"images/logos/MPK_3.0_Logo_sygnet_white.png\" alt=\"logo.png\"></div>");
            }

            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", TextContainerClass);

            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "ptg-title-big");
            builder.AddContent(10, Lng.CommonApp.MobilePhotoKiosk_Title_1.ToSolutionText(brand));
            builder.CloseElement();

            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "ptg-title-small");
            builder.AddContent(13, Lng.CommonApp.MobilePhotoKiosk_Title_2.ToSolutionText(brand));
            builder.CloseElement();

            builder.CloseElement();

            // Closes the inner title row, then the outer relative container; every OpenElement
            // above must stay matched by one CloseElement.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
