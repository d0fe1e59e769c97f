/*
 * Converts text to a plain form by writing the German umlauts and ß as two letters and stripping
 * all other combining accent marks. For example, "Müße" becomes "Muesse" and "é" becomes "e".
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace lorleRix.Logik.Schueler
{
    public static class StringUtils
    {

        public static string RemoveDiacritics(this string s)
        {
            // normalize as seom apps like to replace special letters with their own like 'ä' -> 'â'
            var normalizedString = s.Normalize(NormalizationForm.FormD);
            // FormD splits ä into a plus a combining diaeresis, which is why the table keys are in
            // FormD too. The table is applied before the mark-stripping loop, because otherwise ä
            // would end up as plain a.
            var stringBuilder = new StringBuilder(normalizedString);

            foreach (KeyValuePair<string, string> c in SPECIAL_DIACRITICS)
            {
                stringBuilder.Replace(c.Key, c.Value);
            }

            for (int i = 0; i < stringBuilder.Length; i++)
            {
                var c = stringBuilder[i];
                var category = System.Globalization.CharUnicodeInfo.GetUnicodeCategory(c);
                if (category == System.Globalization.UnicodeCategory.NonSpacingMark)
                {
                    stringBuilder.Remove(i, 1);
                    // Step back, because the removal shifts the next character into index i.
                    i--;
                }
            }
            return stringBuilder.ToString();

        }

        /// <summary>
        /// ß has no decomposition, so its key stays a single character and maps to ss.
        /// </summary>
        public static IReadOnlyDictionary<string, string> SPECIAL_DIACRITICS = new Dictionary<string,string>()
        {
            { "ä".Normalize(NormalizationForm.FormD), "ae".Normalize(NormalizationForm.FormD) },
            { "Ä".Normalize(NormalizationForm.FormD), "Ae".Normalize(NormalizationForm.FormD) },
            { "ö".Normalize(NormalizationForm.FormD), "oe".Normalize(NormalizationForm.FormD) },
            { "Ö".Normalize(NormalizationForm.FormD), "Oe".Normalize(NormalizationForm.FormD) },
            { "ü".Normalize(NormalizationForm.FormD), "ue".Normalize(NormalizationForm.FormD) },
            { "Ü".Normalize(NormalizationForm.FormD), "Ue".Normalize(NormalizationForm.FormD) },
            { "ß".Normalize(NormalizationForm.FormD), "ss".Normalize(NormalizationForm.FormD) }
        };
    }
}
