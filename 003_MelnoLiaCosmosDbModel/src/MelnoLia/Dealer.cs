/*
 * Holds a dealer's settings: codes, plan lists, payment deadlines, and per-country support and
 * payment entries. MpkCountries combines the country codes of all MpkPlans. GetBccAddresses uses
 * SupportList to pick the blind-copy addresses for a country, and falls back to EmailBccAddress
 * when no support data applies.
 */
using MelnoLia.CosmosDb.Model.Mpk;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public class Dealer
    {
        public class SupportInfo
        {
            public string CountryIsoCode { get; set; }
            public string Email { get; set; }
            public string PhoneNumber { get; set; }
            public string TeamViewerLink { get; set; }
            public List<string> BccNotificationEmails { get; set; }
        }

        public class Payment
        {
            public string CountryIsoCode { get; set; }
            public PaymentProviders PaymentProviders { get; set; } = new();
        }

        public string DealerCode { get; set; }
        public string ShortName { get; set; }

        [Obsolete]
        public string EmailBccAddress { get; set; }

        /// <summary>
        /// Rebuilt on every read. Each plan's CountriesIsoCodes are appended, then duplicates are
        /// removed with the first occurrence kept. For example, plans with [DE, AT] and [AT, CH]
        /// give [DE, AT, CH].
        /// </summary>
        public List<string> MpkCountries
        {
            get
            {
                List<string> countryList = [];
                foreach (MpkPlanItem item in MpkPlans)
                {
                    countryList.AddRange(item.CountriesIsoCodes);
                }
                return countryList.Distinct().ToList();
            }
        }

        /// <summary>
        /// The lookup order is an exact country match, then the "*" wildcard entry, then a one-item
        /// list holding EmailBccAddress. The support Email is appended unless the list already
        /// holds it, compared trimmed and ignoring case.
        /// </summary>
        public List<string> GetBccAddresses(string isoCode)
        {
            if (SupportList == null || SupportList.Count == 0)
            {
                return [EmailBccAddress];
            }

            SupportInfo? selSupport = SupportList.FirstOrDefault(s => s.CountryIsoCode == isoCode);

            selSupport ??= SupportList.FirstOrDefault(s => s.CountryIsoCode == "*");

            // A found entry whose BccNotificationEmails is null still falls back to
            // EmailBccAddress. When the list is not null, the entry's own list instance is
            // returned, and the Add below changes it.
            List<string> bccList = selSupport?.BccNotificationEmails ?? [EmailBccAddress];

            if (!string.IsNullOrEmpty(selSupport?.Email) && !bccList.Any(x => string.Equals(x?.Trim(), selSupport.Email.Trim(), StringComparison.InvariantCultureIgnoreCase)))
            {
                bccList.Add(selSupport.Email);
            }

            return bccList;
        }
        public bool CanManageTerminals { get; set; }
        public List<MpkPlanItem> MpkPlans { get; set; } = [];

        public List<MpkPlanItem> MpkNewForCustomerPlans { get; set; } = [];

        public List<MpkPlanItem> MpkNewForDealerPlans { get; set; } = [];

        public int DaysForPaymentToPt { get; set; } = 14;

        public int DaysForPaymentFromShop { get; set; } = 7;

        public bool PermissionDealerManageShopDefault { get; set; } = true;

        public List<SupportInfo> SupportList { get; set; } = [];

        public List<Payment> PaymentList { get; set; } = [];
    }
}
