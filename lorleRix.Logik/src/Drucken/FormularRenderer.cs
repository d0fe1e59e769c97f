using System.IO;
using System.Linq;
using lorleRix.DatenVertrag.GlobalDB;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Renders a filled form as PDF: one A4 page per form page, its template image over the whole
    /// page and each field's text at its position. Positions and corrections are in millimetres
    /// from the top left corner.
    /// </summary>
    public static class FormularRenderer
    {
        public static byte[] CreatePdf(Formular formular)
        {
            using (var pdf = new PdfDocument())
            {
                var schrift = new XFont("DejaVu Sans", 10);
                foreach (var seite in formular.Seiten)
                {
                    PdfPage page = pdf.AddPage();
                    page.Size = PdfSharpCore.PageSize.A4;
                    using (XGraphics g = XGraphics.FromPdfPage(page))
                    {
                        if (seite.Vorlage != null && seite.Vorlage.Length > 0)
                        {
                            g.DrawImage(XImage.FromStream(() => new MemoryStream(seite.Vorlage)), 0, 0, page.Width, page.Height);
                        }
                        foreach (var feld in (seite.Felder ?? Enumerable.Empty<Feld>()).Where(f => !string.IsNullOrEmpty(f.Text)))
                        {
                            double x = XUnit.FromMillimeter(feld.PosX + seite.KorrekturX).Point;
                            double y = XUnit.FromMillimeter(feld.PosY + seite.KorrekturY).Point;
                            g.DrawString(feld.Text, schrift, XBrushes.Black, x, y, XStringFormats.TopLeft);
                        }
                    }
                }
                // A PDF needs at least one page, also when no student was chosen.
                if (pdf.PageCount == 0)
                {
                    pdf.AddPage();
                }
                var ms = new MemoryStream();
                pdf.Save(ms, false);
                return ms.ToArray();
            }
        }
    }
}
