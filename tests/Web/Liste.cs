using System.Text.RegularExpressions;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Reads records off the list pages the program returns.
    /// </summary>
    public static class Liste
    {
        /// <summary>
        /// The ID in the Details or Edit link of the table row holding text, or 0 if there is none.
        /// </summary>
        public static int Id(string seite, string text)
        {
            var m = Regex.Match(seite, "<tr>(?:(?!</tr>).)*>" + Regex.Escape(text) + "<(?:(?!</tr>).)*/(?:Details|Edit)/(\\d+)\"", RegexOptions.Singleline);
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }
    }
}
