using System;
using System.IO;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace lorleRix.Logik.Drucken
{
    /// <summary>
    /// Receipt for a booking: GetModel fills it from the booking, SetModel takes the edited
    /// receipt and CreatePdf prints it on one A4 page with the school as the receiver.
    /// </summary>
    public class Quittung : LogikBase
    {
        private DatenVertrag.Helper.Quittung model;

        public Quittung(string benutzername) : base(benutzername) { }

        /// <summary>
        /// The receipt of the booking with the given ID: its document number, date, amount (the
        /// debit amount, else the credit amount), VAT rate, student and description. Single throws
        /// for an unknown ID.
        /// </summary>
        public DatenVertrag.Helper.Quittung GetModel(int buchungID)
        {
            using (FahrschulContext db = GetFahrschulContext())
            {
                Buchung b = db.Buchung.Include("Schueler").Single(x => x.BuchungID == buchungID);
                return new DatenVertrag.Helper.Quittung
                {
                    BuchungID = b.BuchungID,
                    Beleg = b.Beleg,
                    Datum = b.Datum,
                    Betrag = b.SollBetrag ?? b.HabenBetrag ?? 0,
                    MwStID = b.MwStID,
                    Schueler = b.Schueler != null ? b.Schueler.Vorname + " " + b.Schueler.Name : "",
                    Fuer = b.Beschreibung ?? ""
                };
            }
        }

        public void SetModel(DatenVertrag.Helper.Quittung quittung)
        {
            model = quittung;
        }

        /// <summary>
        /// Prints the receipt set by SetModel. With a VAT rate, the amount is shown as net plus
        /// the VAT it contains.
        /// </summary>
        public byte[] CreatePdf()
        {
            Text text;
            DatenVertrag.MwSt mwst;
            using (FahrschulContext db = GetFahrschulContext())
            {
                text = db.Text.FirstOrDefault() ?? new Text();
                mwst = model.MwStID == null ? null : db.MwSt.SingleOrDefault(m => m.MwStID == model.MwStID);
            }
            var zeilen = new System.Collections.Generic.List<string>
            {
                "Quittung" + (string.IsNullOrEmpty(model.Beleg) ? "" : " Nr. " + model.Beleg),
                "",
                "Betrag: " + model.Betrag.ToString("c")
            };
            if (mwst != null)
            {
                decimal steuer = Math.Round(model.Betrag * mwst.MwStSatz / (100 + mwst.MwStSatz), 2);
                zeilen.Add("darin enthalten " + mwst.MwStSatz.ToString("0.##") + " % MwSt: " + steuer.ToString("c") + " (netto " + (model.Betrag - steuer).ToString("c") + ")");
            }
            zeilen.Add("von: " + model.Schueler);
            zeilen.Add("für: " + model.Fuer);
            zeilen.Add("");
            zeilen.Add("dankend erhalten: " + text.Fahrschule);
            zeilen.Add(text.Ort + ", den " + model.Datum.ToShortDateString());

            using (var pdf = new PdfDocument())
            {
                PdfPage page = pdf.AddPage();
                page.Size = PdfSharpCore.PageSize.A4;
                var schrift = new XFont("DejaVu Sans", 12);
                using (XGraphics g = XGraphics.FromPdfPage(page))
                {
                    double y = XUnit.FromMillimeter(25).Point;
                    foreach (string zeile in zeilen)
                    {
                        g.DrawString(zeile, schrift, XBrushes.Black, XUnit.FromMillimeter(25).Point, y, XStringFormats.TopLeft);
                        y += 20;
                    }
                }
                var ms = new MemoryStream();
                pdf.Save(ms, false);
                return ms.ToArray();
            }
        }
    }
}
