/*
 * Supplies the fixed list of six training states as enum/label pairs, returned in the order
 * written here, for any caller that needs a selectable status.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using System.Data.Entity;
    using DV = lorleRix.DatenVertrag; 

    public class Ausbildungsstatus
    {
        /// <summary>
        /// Each call builds a new array, so a caller may reorder or change it without affecting
        /// later calls; the return type spells out lorleRix.DatenVertrag but is the same type the
        /// body builds through the DV alias.
        /// </summary>
        public static lorleRix.DatenVertrag.AuswahlItem<DV.Ausbildungsstatus, string>[] getausbildungsstatus()
        {
            // Labels are written out rather than taken from the enum names, since names such as
            // theoretischePrfungBestanden lack the umlaut and spacing the label needs.
            return new DV.AuswahlItem<DV.Ausbildungsstatus, string>[]
                {
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() { Key = DV.Ausbildungsstatus.nochInDerAusbildung, Value = "noch in der Ausbildung" },
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() { Key = DV.Ausbildungsstatus.theoretischePrfungBestanden, Value = "theoretische Prüfung bestanden" },
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() { Key = DV.Ausbildungsstatus.ausbildungAbgeschlossen, Value = "Ausbildung abgeschlossen" },
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() { Key = DV.Ausbildungsstatus.ausbildungAbgebrochen, Value = "Ausbildung abgebrochen" },
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() {Key = DV.Ausbildungsstatus.inaktivUndAusbildungAbgeschlossen, Value = "Inaktiv und Ausbildung abgeschlossen"},
                    new DV.AuswahlItem<DV.Ausbildungsstatus, string>() {Key = DV.Ausbildungsstatus.inaktivUndAusbildungAbgebrochen, Value = "Inaktiv und Ausbildung abgebrochen" }
                };
        }
    }
}
