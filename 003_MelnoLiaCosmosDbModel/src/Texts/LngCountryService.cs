/*
 * Keeps the country-name translations in Countries and exposes them as a lazily built, cached
 * code-to-name dictionary. RefInitialize appends regions taken from .NET's specific cultures, plus
 * four extra territories. SetValues replaces Countries with a JSON copy. Both clear the cache so
 * the next read rebuilds it. Any other change to Countries.Values shows up only after the cache is
 * cleared. GetDisplayValue and GetDisplayText read through the cached dictionary.
 */
using Newtonsoft.Json;
using System.Globalization;
using MelnoLia.CosmosDb.Model.Lng;
using MelnoLia.Extensions;

namespace MelnoLia.CosmosDb.Model.Texts
{
    public class LngCountryService : LngBaseService
    {
        /// <summary>
        /// The cache is not persisted, and an empty cache means it has not been built yet.
        /// </summary>
        [JsonIgnore]
        private Dictionary<string, string> countriesAsDictionary = [];

        [JsonIgnore]
        public Dictionary<string, string> CountriesAsDictionary
        {
            get
            {
                // The build always adds four territories, so after the first build the cache is
                // never empty. It is rebuilt only after RefInitialize or SetValues clears it.
                if (countriesAsDictionary.Count == 0)
                {
                    if (Countries.Values.Count > 0)
                    {
                        foreach (LngDynamic.LngItem cItem in Countries.Values)
                        {
                            // When Countries.Values repeats a key, the first item wins.
                            if (!countriesAsDictionary.ContainsKey(cItem.Key))
                            {
                                countriesAsDictionary.Add(cItem.Key, cItem.Value);
                            }
                        }
                    }

                    // Entries with a null or empty name are collected here and dropped at the end
                    // of the build.
                    List<KeyValuePair<string, string>> emptyValues = new List<KeyValuePair<string, string>>();

                    foreach (KeyValuePair<string, string> item in countriesAsDictionary)
                    {
                        if (string.IsNullOrEmpty(item.Value))
                        {
                            emptyValues.Add(item);
                        }
                    }

                    // These four codes are always present, even when Countries is empty.
                    if (!countriesAsDictionary.ContainsKey("RE"))
                    {
                        countriesAsDictionary.Add("RE", "Réunion");
                    }

                    if (!countriesAsDictionary.ContainsKey("GG"))
                    {
                        countriesAsDictionary.Add("GG", "Guernsey");
                    }

                    if (!countriesAsDictionary.ContainsKey("JE"))
                    {
                        countriesAsDictionary.Add("JE", "Jersey");
                    }

                    if (!countriesAsDictionary.ContainsKey("IM"))
                    {
                        countriesAsDictionary.Add("IM", "Isle of Man");
                    }

                    // verify duplicates
                    List<IGrouping<string, KeyValuePair<string, string>>> listDuplicat = countriesAsDictionary.GroupBy(s => s.Key).Where(g => g.Count() > 1).ToList();

                    if (listDuplicat.Count > 0)
                    {
                        foreach (IGrouping<string, KeyValuePair<string, string>> cDuplicates in listDuplicat)
                        {
                            List<KeyValuePair<string, string>> tempDuplicates = cDuplicates.ToList();
                            if (!emptyValues.Any(x => x.Equals(tempDuplicates[0])))
                            {
                                emptyValues.Add(tempDuplicates[0]);
                            }
                        }
                    }

                    // remove empty values
                    if (emptyValues.Count > 0)
                    {
                        foreach (KeyValuePair<string, string> item in emptyValues)
                        {
                            countriesAsDictionary.Remove(item.Key);
                        }
                    }
                }

                return countriesAsDictionary;
            }
        }

        /// <summary>
        /// Does a linear search. An unknown code returns a pair whose key and value are both null.
        /// </summary>
        public KeyValuePair<string, string> GetDisplayValue(string countryIsoCode)
        {
            KeyValuePair<string, string> selKvp = CountriesAsDictionary.FirstOrDefault(x => x.Key == countryIsoCode);
            return new KeyValuePair<string, string>(selKvp.Key, selKvp.Value);
        }
        /// <summary>
        /// Falls back to the code itself; for example, "XX" with no entry, or with an empty name,
        /// returns "XX".
        /// </summary>
        public string GetDisplayText(string countryIsoCode)
        {
            KeyValuePair<string, string> selKvp = CountriesAsDictionary.FirstOrDefault(x => x.Key == countryIsoCode);
            return string.IsNullOrEmpty(selKvp.Value) ? countryIsoCode : selKvp.Value;
        }
        /// <summary>
        /// Appends to the existing Countries.Values rather than replacing them. A repeated call
        /// adds repeated keys, and the dictionary build then keeps the first of each.
        /// </summary>
        public void RefInitialize()
        {
            List<CultureInfo> cultures = new List<CultureInfo>();

            foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                if (culture.LCID != 4096)
                {
                    RegionInfo region = new RegionInfo(culture.LCID);
                    // Regions whose Name starts with a digit are left out, so only letter codes
                    // remain.
                    if (!char.IsDigit(region.Name[0]))
                    {
                        cultures.Add(culture);
                    }
                }
            }
            List<LngDynamic.LngItem> newItems = new List<LngDynamic.LngItem>();

            foreach (CultureInfo cultureInfo in cultures)
            {
                RegionInfo region = new RegionInfo(cultureInfo.LCID);
                LngDynamic.LngItem newItem = new LngDynamic.LngItem
                {
                    Key = region.TwoLetterISORegionName,
                    Value = region.EnglishName
                };
                newItems.Add(newItem);
            }

            // Several cultures share one region, so only the first item per two-letter code is
            // kept.
            List<LngDynamic.LngItem> noswedishCountrieslList = newItems.DistinctBy(x => x.Key).ToList();

            Countries.Values.AddRange(noswedishCountrieslList);
            // Forces the next read of CountriesAsDictionary to rebuild from the updated list.
            countriesAsDictionary.Clear();

            // This is a substring test on each key, so any key containing "RE" counts as present.
            if (!Countries.Values.Any(x => x.Key.Contains("RE")))
            {
                LngDynamic.LngItem newItem = new LngDynamic.LngItem
                {
                    Key = "RE",
                    Value = "Réunion"
                };
                Countries.Values.Add(newItem);
            }
            if (!Countries.Values.Any(x => x.Key.Contains("GG")))
            {
                LngDynamic.LngItem newItem = new LngDynamic.LngItem
                {
                    Key = "GG",
                    Value = "Guernsey"
                };
                Countries.Values.Add(newItem);
            }
            if (!Countries.Values.Any(x => x.Key.Contains("JE")))
            {
                LngDynamic.LngItem newItem = new LngDynamic.LngItem
                {
                    Key = "JE",
                    Value = "Jersey"
                };
                Countries.Values.Add(newItem);
            }
            if (!Countries.Values.Any(x => x.Key.Contains("IM")))
            {
                LngDynamic.LngItem newItem = new LngDynamic.LngItem
                {
                    Key = "IM",
                    Value = "Isle of Man"
                };
                Countries.Values.Add(newItem);
            }
        }

        public LngDynamic Countries { get; set; } = new LngDynamic();

        public const string CurrentTranslationId = "Countries_1.0.0";

        public void SetValues(LngCountryService newValue)
        {
            // The JSON round trip gives a separate copy, so later changes to newValue.Countries do
            // not reach this instance. Clearing the cache makes the next read use the copy.
            Countries = JsonConvert.DeserializeObject<LngDynamic>(JsonConvert.SerializeObject(newValue.Countries));
            countriesAsDictionary.Clear();
        }
    }
}
