using CrystalDecisions.CrystalReports.Engine;

namespace lorleRix.Drucken.Reports.Rechnung
{
    /// <summary>
    /// The report RechnungEinzel.
    /// Its layout is not rebuilt; see the Crystal Reports stand-in in stubs/CrystalDecisions.
    /// </summary>
    public class RechnungEinzel : ReportClass
    {
        public RechnungEinzel()
        {
            GroupHeaderSection1 = AddSection("GroupHeaderSection1");
            AddTextObject("Storniert", "STORNIERT", GroupHeaderSection1, true);
        }

        /// <summary>
        /// The invoice head, with the text object "Storniert" that is suppressed unless the invoice
        /// is cancelled.
        /// </summary>
        public Section GroupHeaderSection1 { get; }
    }
}
