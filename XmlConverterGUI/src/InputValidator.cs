/*
 * Checks user input for the organisation-code and country-code boxes: two regex checks filter
 * typed or pasted characters, and a set of two-letter region codes decides whether a whole entry
 * is a known country. The set is static and is built by the first constructor call, so every later
 * instance shares it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace XmlConverterGUI
{
    public class InputValidator
    {
        /// <summary>
        /// A list of all ISO2 country identifers
        /// </summary>
        private static HashSet<string> _CountryCodes;

        public bool IsTextAllowed_OrgCodes(string text)
        {
            Regex regex = new Regex("^[0-9]*$"); //regex that matches allowed text
            return regex.IsMatch(text);
        }

        public bool IsTextAllowed_CountryCodes(string text)
        {
            // Only uppercase Latin letters pass, so typing "g" is blocked while "G" gets through.
            Regex regex = new Regex("^[A-Z]*$");
            return regex.IsMatch(text);
        }

        public bool IsValidCountryCode(String text)
        {
            // HashSet uses its default case-sensitive comparer here, so "gr" fails while "GR"
            // succeeds.
            if (_CountryCodes.Contains(text)) { return true; }
            return false;
        }

        public InputValidator()
        {
            if (_CountryCodes == null)
            {
                _CountryCodes = new HashSet<string>();
                // Each specific culture yields its region, for example el-GR adds "GR". Cultures
                // that share a region add it only once, because the set ignores duplicates.
                CultureInfo[] cultureInfoList = CultureInfo.GetCultures(CultureTypes.SpecificCultures);
                foreach (var cultureInfo in cultureInfoList)
                {
                    RegionInfo regionInfo = new RegionInfo(cultureInfo.Name);
                    _CountryCodes.Add(regionInfo.TwoLetterISORegionName);
                }
            }
        }
    }
}
