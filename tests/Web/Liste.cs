using System.Text.RegularExpressions;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Reads records off the list pages the program returns.
    /// </summary>
    public static class Liste
    {
        /// <summary>
        /// The ID in the Details or Edit link (or the link to the given action) of the table row
        /// holding text, or 0 if there is none.
        /// </summary>
        public static int Id(string seite, string text, string aktion = "Details|Edit")
        {
            var m = Regex.Match(seite, "<tr>(?:(?!</tr>).)*>" + Regex.Escape(text) + "<(?:(?!</tr>).)*/(?:" + aktion + ")/(\\d+)\"", RegexOptions.Singleline);
            return m.Success ? int.Parse(m.Groups[1].Value) : 0;
        }
    }
}
