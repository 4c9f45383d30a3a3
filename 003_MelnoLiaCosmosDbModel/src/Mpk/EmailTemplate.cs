/*
 * Fills the {Seller}, {Phone} and {Email} placeholders of e-mail signatures and picks which
 * template and reply-to address apply to an order. The order overloads look up the shop channel
 * whose Uid matches the order's SalesChannelId and pass it on only when that channel has
 * UseCustomEmailTemplate set. Otherwise they pass null, so shop-level data is used. The channel
 * overloads then resolve each value from the channel first and fall back to the shop and its
 * Company.
 */
using System;
using System.Collections.Specialized;
using System.Linq;

namespace MelnoLia.CosmosDb.Model.Mpk
{
    public class EmailTemplate
    {
        public static readonly string ParamsSeller = "{Seller}";
        public static readonly string ParamsPhone = "{Phone}";
        public static readonly string ParamsEmail = "{Email}";

        /// <summary>
        /// Each key and each value is the placeholder token itself.
        /// </summary>
        public static readonly NameValueCollection SignatureParams = new NameValueCollection
        {
            { ParamsSeller, ParamsSeller },
            { ParamsPhone, ParamsPhone },
            { ParamsEmail, ParamsEmail }
        };

        public string EmailAddress { get; set; }

        public string Text { get; set; }

        public ResourceLinks FooterAdvertisements { get; set; }

        /// <summary>
        /// Requires order.SalesChannel to be non-null whenever the shop has any channels.
        /// </summary>
        public static System.String PrepareSignature(System.String value, global::MelnoLia.CosmosDb.Model.Mpk.MpkShop shop, global::MelnoLia.CosmosDb.Model.Mpk.MpkOrder order)
        {
            System.String result = value;
            if (shop.Channels.Count > 0)
            {
                SalesChannel salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomEmailTemplate)
                {
                    return PrepareSignature(result, shop, salesChannel);
                }
            }
            result = PrepareSignature(result, shop, null as global::MelnoLia.CosmosDb.Model.Mpk.SalesChannel);
            return result;
        }

        public static System.String PrepareSignature(System.String value, global::MelnoLia.CosmosDb.Model.Mpk.MpkShop shop, global::MelnoLia.CosmosDb.Model.Mpk.SalesChannel salesChannel)
        {
            // Pokud tu nic není, tak vrátím původní hodnotu
            if (System.String.IsNullOrEmpty(value))
            {
                return value;
            }

            // Mutates the passed channel by attaching the shop as its Parent when none is set.
            if (salesChannel != null && salesChannel.Parent == null)
            {
                salesChannel.Parent = shop;
            }

            // With a channel, the seller name is the channel's ExternalName; without one, it is
            // the shop name.
            System.String name = (salesChannel != null) ? salesChannel.ExternalName : shop.ShopName;
            System.String phone = GetPhone(shop, salesChannel);
            System.String email = GetReplyToEmailAddress(shop, salesChannel);

            System.String result = value;
            // string.Replace with a null replacement removes the token, so a missing name, phone
            // or e-mail leaves an empty spot instead of the raw placeholder.
            result = result.Replace(global::MelnoLia.CosmosDb.Model.Mpk.EmailTemplate.ParamsSeller, name);
            result = result.Replace(global::MelnoLia.CosmosDb.Model.Mpk.EmailTemplate.ParamsPhone, phone);
            result = result.Replace(global::MelnoLia.CosmosDb.Model.Mpk.EmailTemplate.ParamsEmail, email);

            return result;
        }

        /// <summary>
        /// Uses the channel seller's phone only when the channel has UseCustomSeller, a Seller and
        /// a non-empty phone; otherwise it uses the company phone.
        /// </summary>
        internal static System.String GetPhone(global::MelnoLia.CosmosDb.Model.Mpk.MpkShop shop, global::MelnoLia.CosmosDb.Model.Mpk.SalesChannel salesChannel)
        {
            if (salesChannel != null && salesChannel.UseCustomSeller && salesChannel.Seller != null && !System.String.IsNullOrEmpty(salesChannel.Seller.Phone))
            {
                return salesChannel.Seller.Phone;
            }

            return shop.Company.Phone;
        }

        public static EmailTemplate GetEmailTemplate(MpkShop shop, MpkOrder order)
        {
            if (shop.Channels.Count > 0)
            {
                SalesChannel salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                // A channel with the custom flag but no template still falls back to the shop
                // template.
                if (salesChannel != null && salesChannel.EmailTemplate != null && salesChannel.UseCustomEmailTemplate)
                {
                    return salesChannel.EmailTemplate;
                }
            }

            return shop.EmailTemplate;
        }

        public static System.String GetReplyToEmailAddress(MpkShop shop, MpkOrder order)
        {
            if (shop.Channels.Count > 0)
            {
                // Like the signature lookup, this needs order.SalesChannel to be non-null when the
                // shop has channels.
                SalesChannel salesChannel = shop.Channels.FirstOrDefault(x => x.Uid == order.SalesChannel.SalesChannelId);
                if (salesChannel != null && salesChannel.UseCustomEmailTemplate)
                {
                    return GetReplyToEmailAddress(shop, salesChannel);
                }
            }
            return GetReplyToEmailAddress(shop, null as global::MelnoLia.CosmosDb.Model.Mpk.SalesChannel);
        }

        /// <summary>
        /// The priority is the channel template address, then the shop template address, then the
        /// channel seller's e-mail, then the company e-mail, with empty strings counting as
        /// missing. A shop template address therefore wins over a custom seller's e-mail.
        /// </summary>
        public static System.String GetReplyToEmailAddress(MpkShop shop, SalesChannel salesChannel)
        {
            if (salesChannel != null && salesChannel.UseCustomEmailTemplate && salesChannel.EmailTemplate != null && !String.IsNullOrEmpty(salesChannel.EmailTemplate.EmailAddress))
            {
                return salesChannel.EmailTemplate.EmailAddress;
            }
            if (shop.EmailTemplate != null && !String.IsNullOrEmpty(shop.EmailTemplate.EmailAddress))
            {
                return shop.EmailTemplate.EmailAddress;
            }
            if (salesChannel != null && salesChannel.UseCustomSeller && salesChannel.Seller != null && !String.IsNullOrEmpty(salesChannel.Seller.Email))
            {
                return salesChannel.Seller.Email;
            }
            return shop.Company.Email;
        }
    }
}
