using System;
using System.Linq;
using System.Text;

namespace lorleRix.Logik
{
    /// <summary>
    /// Collects lines of a CSV file separated by semicolons, the separator the program's own CSV
    /// files use. A value containing a semicolon, a quote or a line break is put in double quotes
    /// with its quotes doubled.
    /// </summary>
    public class CsvExport
    {
        private readonly StringBuilder inhalt = new StringBuilder();

        public void AppendLine(object[] werte)
        {
            inhalt.AppendLine(string.Join(";", werte.Select(Feld)));
        }

        public string GetCsvContent()
        {
            return inhalt.ToString();
        }

        private static string Feld(object wert)
        {
            string text = wert == null ? "" : Convert.ToString(wert);
            if (text.IndexOfAny(new[] { ';', '"', '\r', '\n' }) >= 0)
                return "\"" + text.Replace("\"", "\"\"") + "\"";
            return text;
        }
    }
}
