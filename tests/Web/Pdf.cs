using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace lorleRix.Tests.Web
{
    /// <summary>
    /// Reads back the texts a PDF of PdfSharpCore shows: its streams unpacked, each shown glyph
    /// string mapped through the ToUnicode ranges of the font.
    /// </summary>
    public static class Pdf
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding(28591);

        /// <summary>The shown texts, one line each.</summary>
        public static string Text(byte[] pdf)
        {
            string inhalt = string.Join("\n", Regex.Matches(Latin1.GetString(pdf), @"stream\r?\n(.*?)\r?\nendstream", RegexOptions.Singleline)
                .Cast<Match>().Select(m => Entpacken(m.Groups[1].Value)));
            var zeichen = new Dictionary<int, char>();
            foreach (Match m in Regex.Matches(inhalt, @"<([0-9A-F]{4})><([0-9A-F]{4})><([0-9A-F]{4})>"))
                for (int g = Hex(m.Groups[1].Value), u = Hex(m.Groups[3].Value); g <= Hex(m.Groups[2].Value); g++, u++)
                    zeichen[g] = (char)u;
            return string.Join("\n", Regex.Matches(inhalt, @"<([0-9A-F]+)>\s*Tj").Cast<Match>().Select(m => new string(Enumerable.Range(0, m.Groups[1].Length / 4)
                .Select(i => Hex(m.Groups[1].Value.Substring(i * 4, 4))).Select(g => zeichen.ContainsKey(g) ? zeichen[g] : '?').ToArray())));
        }

        private static int Hex(string hex)
        {
            return int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
        }

        /// <summary>A zlib stream unpacked (its two header bytes skipped), any other as it is.</summary>
        private static string Entpacken(string stream)
        {
            try
            {
                using (var z = new DeflateStream(new MemoryStream(Latin1.GetBytes(stream), 2, stream.Length - 2), CompressionMode.Decompress))
                using (var r = new StreamReader(z, Latin1))
                    return r.ReadToEnd();
            }
            catch (InvalidDataException)
            {
                return stream;
            }
        }
    }
}
