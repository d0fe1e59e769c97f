using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Reads what the tests need from the pages that come back.
    /// </summary>
    public static class Seiten
    {
        /// <summary>The value of the form field name as the page shows it.</summary>
        public static string Wert(string seite, string name)
        {
            return Regex.Match(seite, "name=\"" + Regex.Escape(name) + "\"[^>]*value=\"([^\"]*)\"").Groups[1].Value;
        }

        /// <summary>The value of the option with the given text in the page's selection lists.</summary>
        public static string Option(string seite, string text)
        {
            return Regex.Match(seite, "<option (?:selected=\"selected\" )?value=\"([^\"]*)\">" + Regex.Escape(Html(text)) + "</option>").Groups[1].Value;
        }

        /// <summary>Text as Razor writes it into the page (umlauts and the like as &amp;#NNN;).</summary>
        public static string Html(string text)
        {
            return Regex.Replace(text.Replace("&", "&amp;"), "[\u00A0-\u00FF]", m => "&#" + (int)m.Value[0] + ";");
        }

        /// <summary>The page's text with its HTML entities decoded, as the browser shows it.</summary>
        public static string Text(string seite)
        {
            return WebUtility.HtmlDecode(seite);
        }

        /// <summary>Form fields from pairs: "Name", "Wert", ...</summary>
        public static Dictionary<string, string> Felder(params string[] paare)
        {
            var felder = new Dictionary<string, string>();
            for (int i = 0; i < paare.Length; i += 2)
                felder[paare[i]] = paare[i + 1];
            return felder;
        }
    }
}
