/*
 * Renders a centered flex row of icon links for a shop: one icon per enabled social link, then
 * placeholder icons with no target, then a final More icon. Each icon is an anchor with target
 * "_blank" that wraps a PtIcon.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace MelnoLia.BlazorComponents.Components
{
    public class LinksPresenter : ComponentBase
    {
        [Parameter]
        public MelnoLia.CosmosDb.Model.Mpk.MpkShop Shop { get; set; }

        [Parameter]
        public string Color { get; set; }
        [Parameter]
        public string Class { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Shop and each of its six link objects are read directly, so none of them may be
            // null.
            var iconStyle = $"color: {Color};";

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"d-flex flex-row justify-content-center align-items-center flex-wrap  ml-md-2 mr-md-2 {Class}");

            var count = 0;
            if (Shop.LinkWww.Enabled)
            {
                count++;
                RenderLink(builder, 2, OpenUrlInNewTab(Shop.LinkWww.Url), PtMaterialIcons.WWW, iconStyle);
            }
            if (Shop.LinkFacebook.Enabled)
            {
                count++;
                RenderLink(builder, 3, OpenUrlInNewTab(Shop.LinkFacebook.Url), PtMaterialIcons.Facebook, iconStyle);
            }
            if (Shop.LinkYouTube.Enabled)
            {
                count++;
                RenderLink(builder, 4, OpenUrlInNewTab(Shop.LinkYouTube.Url), PtMaterialIcons.Youtube, iconStyle);
            }
            if (Shop.LinkInstagram.Enabled)
            {
                count++;
                RenderLink(builder, 5, OpenUrlInNewTab(Shop.LinkInstagram.Url), PtMaterialIcons.Instagram, iconStyle);
            }
            if (Shop.LinkTwitter.Enabled)
            {
                count++;
                RenderLink(builder, 6, OpenUrlInNewTab(Shop.LinkTwitter.Url), PtMaterialIcons.Twitter, iconStyle);
            }
            if (Shop.LinkPinterest.Enabled)
            {
                count++;
                RenderLink(builder, 7, OpenUrlInNewTab(Shop.LinkPinterest.Url), PtMaterialIcons.Pinterest, iconStyle);
            }

            // Placeholders pad the row. With 1 to 5 enabled links there are six icons, for example
            // 3 links plus CompanyData, TermsAndConditions and More. With 0 links there are five
            // icons, and with 6 links there are seven.
            if (count < 5)
            {
                RenderLink(builder, 8, null, PtMaterialIcons.CompanyData, iconStyle);
            }
            if (count < 4)
            {
                RenderLink(builder, 9, null, PtMaterialIcons.TermsAndConditions, iconStyle);
            }
            if (count < 3)
            {
                RenderLink(builder, 10, null, PtMaterialIcons.PrivacyPolicy, iconStyle);
            }
            if (count < 2)
            {
                RenderLink(builder, 11, null, PtMaterialIcons.DeliveryAndPayment, iconStyle);
            }
            // The More icon adds a right margin to the shared color style.
            RenderLink(builder, 12, null, PtMaterialIcons.More, $"color: {Color}; margin-right: 10px");

            builder.CloseElement();
        }

        /// <summary>
        /// The region gives each link its own sequence space, so the inner numbers 0–7 can repeat
        /// on every call while the outer sequence keeps the slots distinct for diffing.
        /// </summary>
        private static void RenderLink(RenderTreeBuilder builder, int sequence, string url, PtMaterialIcons icon, string style)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "a");
            // A null url adds href with no value. The two branches use different sequence numbers,
            // so the diff treats them as different attributes.
            if (url == null)
            {
                builder.AddAttribute(1, "href");
            }
            else
            {
                builder.AddAttribute(2, "href", url);
            }
            builder.AddAttribute(3, "target", "_blank");
            builder.OpenComponent<PtIcon>(4);
            builder.AddComponentParameter(5, "Src", icon);
            builder.AddComponentParameter(6, "Class", "ptl-icon");
            builder.AddComponentParameter(7, "Style", style);
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseRegion();
        }

        private string OpenUrlInNewTab(string url)
        {
            try
            {
                var uri = new UriBuilder(url).Uri.ToString();
                return uri;
            }
            catch (Exception)
            {
                return $"http://{url}";
            }
        }
    }
}
