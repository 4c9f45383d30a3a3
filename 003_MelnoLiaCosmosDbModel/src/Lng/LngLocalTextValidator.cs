/*
 * Checks a translated (local) string against its reference string by running a fixed series of
 * regular expressions over both and requiring the two texts to yield matching hits. The checks run
 * in a set order, and the first one that fails decides the returned Results value.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace MelnoLia.CosmosDb.Model.Lng
{
    public static class LngLocalTextValidator
    {
        public enum Results
        {
            OK = 1,
            Params = 2,
            Tags = 3,
            RowsNumber = 4,
            WhiteChars = 5,
            AndChars = 6,
        }

        /// <summary>
        /// Passes when both texts give the same number of matches and every reference match value
        /// appears among the local matches; presence is tested, not per-value counts, so reference
        /// hits x,x against local x,y pass.
        /// </summary>
        private static Boolean validateByRegex(string refText, string localText, string pattern)
        {
            MatchCollection refMatchCollection = Regex.Matches(refText, pattern);
            MatchCollection localMatchCollection = Regex.Matches(localText, pattern);

            if (refMatchCollection.Count != localMatchCollection.Count)
            {
                return false;
            }
            else if (refMatchCollection.Count == 0)
            {
                return true;
            }
            else
            {
                bool isValid = true;

                foreach (Match match in refMatchCollection)
                {
                    string matchToFind = match.Value;
                    if (!localMatchCollection.Cast<Match>().Any(rm => matchToFind.Equals(rm.Value)))
                    {
                        isValid = false;
                        break;
                    }
                }

                if (!isValid)
                {
                    return false;
                }
            }

            return true;
        }

        public static Results Validate(string refText, string localText)
        {
            Results validateResult;

            validateResult = Results.OK;
            if (string.IsNullOrEmpty(localText))
                return Results.OK;

            // parameters {} 
            if (validateByRegex(refText, localText, @"(?<=\{)\S+?(?=\})") == false)
            {
                // Brace contents are compared, e.g. reference "{0} of {1}" yields 0 and 1, so
                // local "{1} de {0}" passes while "{0} de {2}" fails.
                return Results.Params;
            }

            // tags
            if (validateByRegex(refText, localText, @"\<[\S-[\>]]+(\:[^\>]+)?\>") == false)
            {
                return Results.Tags;
            }

            // tags start-end
            if (validateByRegex(refText, localText, @"\</?\w+([^\>]*)\>") == false)
            {
                return Results.Tags;
            }

            // -->  "&"  good index for and elements
            if (localText.Contains('&') && validateByRegex(refText, localText, @"\&+") == false)
            {
                // The '&' step runs only when the local text contains '&', so a local text without
                // any '&' skips it; a run such as '&&' counts as one match.
                return Results.AndChars;
            }

            // rows number
            if (validateByRegex(refText, localText, @"\n") == false)
            {
                return Results.RowsNumber;
            }

            // white space before punctuation
            if (validateByRegex(refText, localText, @"\s+[\:\;\.\,]") == false)
            {
                return Results.WhiteChars;
            }

            // multiple white spaces   (allow in middle of text, so use " " = 1 space)
            if (validateByRegex(refText, localText, @"[\s-[\r\n]]{2,}") == false)
            {
                // [\s-[\r\n]]{2,} finds runs of two or more whitespace characters other than CR
                // and LF.
                return Results.WhiteChars;
            }

            return validateResult;
        }
    }
}
