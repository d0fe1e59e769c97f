// Stand-in for Crystal Reports (a report renderer that can't be had here): writes the export as a PDF.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>
    /// Writes lines of text as a plain PDF 1.4 document: A4 pages in Helvetica with WinAnsiEncoding,
    /// long lines wrapped, as many pages as the lines need. A line starting with "#" is a heading.
    /// </summary>
    internal static class PdfListe
    {
        private const int Rand = 40;
        private const int Schrift = 9;
        private const int Zeilenabstand = 11;

        internal static byte[] Schreiben(string titel, IEnumerable<string> zeilen, bool quer)
        {
            int breite = quer ? 842 : 595, hoehe = quer ? 595 : 842;
            int zeichenProZeile = (breite - 2 * Rand) * 2 / Schrift;
            int zeilenProSeite = (hoehe - 2 * Rand) / Zeilenabstand;

            // Break the lines into pages; a heading takes an empty line before it.
            var seiten = new List<List<string>> { new List<string>() };
            foreach (string zeile in zeilen)
            {
                bool ueberschrift = zeile.StartsWith("#");
                var teile = Umbrechen(ueberschrift ? zeile.Substring(1) : zeile, zeichenProZeile);
                if (ueberschrift && seiten[seiten.Count - 1].Count > 0)
                {
                    teile.Insert(0, "");
                }
                foreach (string teil in teile)
                {
                    if (seiten[seiten.Count - 1].Count == zeilenProSeite)
                    {
                        seiten.Add(new List<string>());
                    }
                    seiten[seiten.Count - 1].Add(teil);
                }
            }

            var pdf = new MemoryStream();
            var offsets = new List<long>();
            Ascii(pdf, "%PDF-1.4\n%\u00e2\u00e3\u00cf\u00d3\n");
            var kinder = new StringBuilder();
            for (int i = 0; i < seiten.Count; i++)
            {
                kinder.Append(5 + 2 * i).Append(" 0 R ");
            }
            Objekt(pdf, offsets, "<< /Type /Catalog /Pages 2 0 R >>");
            Objekt(pdf, offsets, "<< /Type /Pages /Kids [ " + kinder + "] /Count " + seiten.Count + " >>");
            Objekt(pdf, offsets, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>");
            offsets.Add(pdf.Position);
            Ascii(pdf, "4 0 obj\n<< /Title ");
            Text(pdf, titel);
            Ascii(pdf, " /Producer (lorleRix Crystal Reports stand-in) >>\nendobj\n");
            foreach (var seite in seiten)
            {
                var inhalt = new MemoryStream();
                for (int i = 0; i < seite.Count; i++)
                {
                    int y = hoehe - Rand - Schrift - i * Zeilenabstand;
                    Ascii(inhalt, "BT /F1 " + Schrift + " Tf " + Rand + " " + y + " Td ");
                    Text(inhalt, seite[i]);
                    Ascii(inhalt, " Tj ET\n");
                }
                Objekt(pdf, offsets, "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 " + breite + " " + hoehe + "]"
                    + " /Resources << /Font << /F1 3 0 R >> >> /Contents " + (offsets.Count + 2) + " 0 R >>");
                offsets.Add(pdf.Position);
                Ascii(pdf, offsets.Count + " 0 obj\n<< /Length " + inhalt.Length + " >>\nstream\n");
                inhalt.WriteTo(pdf);
                Ascii(pdf, "\nendstream\nendobj\n");
            }
            long xref = pdf.Position;
            Ascii(pdf, "xref\n0 " + (offsets.Count + 1) + "\n0000000000 65535 f \n");
            foreach (long offset in offsets)
            {
                Ascii(pdf, offset.ToString("D10", CultureInfo.InvariantCulture) + " 00000 n \n");
            }
            Ascii(pdf, "trailer\n<< /Size " + (offsets.Count + 1) + " /Root 1 0 R /Info 4 0 R >>\n");
            Ascii(pdf, "startxref\n" + xref + "\n%%EOF\n");
            return pdf.ToArray();
        }

        /// <summary>
        /// Splits a line at blanks into parts of at most max characters; continuation lines are
        /// indented.
        /// </summary>
        private static List<string> Umbrechen(string zeile, int max)
        {
            var teile = new List<string>();
            string einzug = new string(' ', zeile.Length - zeile.TrimStart(' ').Length + 4);
            while (zeile.Length > max)
            {
                int bruch = zeile.LastIndexOf(' ', max);
                if (bruch <= einzug.Length)
                {
                    bruch = max;
                }
                teile.Add(zeile.Substring(0, bruch));
                zeile = einzug + zeile.Substring(bruch).TrimStart(' ');
            }
            teile.Add(zeile);
            return teile;
        }

        private static void Objekt(MemoryStream pdf, List<long> offsets, string inhalt)
        {
            offsets.Add(pdf.Position);
            Ascii(pdf, offsets.Count + " 0 obj\n" + inhalt + "\nendobj\n");
        }

        /// <summary>
        /// Writes PDF syntax, which is ASCII apart from the binary marker of the header.
        /// </summary>
        private static void Ascii(MemoryStream ziel, string text)
        {
            byte[] bytes = Encoding.GetEncoding(28591).GetBytes(text);
            ziel.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Writes a literal string in WinAnsiEncoding (Windows-1252); characters it lacks become "?".
        /// </summary>
        private static void Text(MemoryStream ziel, string text)
        {
            ziel.WriteByte((byte)'(');
            foreach (byte b in Encoding.GetEncoding(1252).GetBytes(text))
            {
                if (b == '(' || b == ')' || b == '\\')
                {
                    ziel.WriteByte((byte)'\\');
                }
                ziel.WriteByte(b < 32 ? (byte)' ' : b);
            }
            ziel.WriteByte((byte)')');
        }
    }
}
