/*
 * Returns the HTML text of the consent document that best fits a requested culture string. The
 * search falls back from the exact culture, to its parent culture, to any culture with the same
 * two-letter language, then to en-US and finally pl-PL. Each lookup filters the list and hands the
 * matches to GetDocument, which settles ties between several documents of one culture by their
 * validity dates.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

namespace MelnoLia.CosmosDb.Model.MelnoLia
{
    public static class PtDocumentExtensions
    {
        public static string GetBestConsentString(string culture, List<DocumentCultureString> consents)
        {
            // A null or empty culture returns null without looking at the consents. A null or
            // empty consent list falls through to the final null.
            if (culture == null || culture.Length == 0)
            {
                return null;
            }
            else if (consents != null && consents.Count > 0)
            {
                CultureInfo culture2 = null;
                // Only the part before the first ';' is parsed, so "de-AT;q=0.8" becomes "de-AT".
                // An unknown name throws and is swallowed, which leaves culture2 null. Then the
                // culture and language lookups match nothing, and only the en-US or pl-PL
                // fallbacks can return text.
                try
                {
                    if (culture.Contains(";"))
                    {
                        culture2 = new CultureInfo(culture.Substring(0, culture.IndexOf(';')));
                    }
                    else
                    {
                        culture2 = new CultureInfo(culture);
                    }
                }
                catch { }

                var document = GetDocumentByCulture(culture2, consents);
                if (document != null)
                {
                    return document.HtmlText;
                }
                else
                {
                    // For "de-AT" the parent is the neutral "de". A neutral culture skips this
                    // step because its parent is the invariant culture.
                    if (culture2 != null && !culture2.IsNeutralCulture)
                    {
                        document = GetDocumentByCulture(culture2.Parent, consents);
                        if (document != null)
                        {
                            return document.HtmlText;
                        }
                    }
                    document = GetDocumentByLanguageIso(culture2?.TwoLetterISOLanguageName, consents);
                    if (document != null)
                    {
                        return document.HtmlText;
                    }
                    else if (consents.Any(x => x.Culture.Equals("en-US", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return GetDocumentByCultureName("en-US", consents)?.HtmlText;
                    }
                    else if (consents.Any(x => x.Culture.Equals("pl-PL", StringComparison.InvariantCultureIgnoreCase)))
                    {
                        return GetDocumentByCultureName("pl-PL", consents)?.HtmlText;
                    }
                }
            }
            return null;
        }

        public static DocumentCultureString GetDocumentByCulture(CultureInfo culture, List<DocumentCultureString> consents)
        {
            return GetDocument(consents.Where(r => r.CultureInfo.Equals(culture)).ToList());
        }

        public static DocumentCultureString GetDocumentByLanguageIso(string twoLetterISOLanguageName, List<DocumentCultureString> consents)
        {
            return GetDocument(consents.Where(r => r.CultureInfo.TwoLetterISOLanguageName.Equals(twoLetterISOLanguageName)).ToList());
        }

        public static DocumentCultureString GetDocumentByCultureName(string cultureName, List<DocumentCultureString> consents)
        {
            return GetDocument(consents.Where(r => r.CultureInfo.Name.Equals(cultureName)).ToList());
        }

        private static DocumentCultureString GetDocument(List<DocumentCultureString> documents)
        {
            // An empty list gives null. A single match is returned whatever its dates. Among
            // several, only those valid now are kept (DateStart <= now <= DateExpired), and the
            // one with the latest start wins; if none is valid now, the result is null.
            if (documents.Any())
            {
                if (documents.Count == 1)
                {
                    return documents.FirstOrDefault();
                }
                else
                {
                    return documents.Where(x => x.DateStart <= DateTimeOffset.Now && x.DateExpired >= DateTimeOffset.Now).OrderByDescending(x => x.DateStart).FirstOrDefault();
                }
            }
            return null;
        }
    }
}
