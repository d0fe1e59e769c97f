/*
 * Supplies the six booking actions, income, expense, journal entry, student refund, student
 * payment and transfer, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Vorgang
    {
        public static DV.AuswahlItem<DV.Vorgang, string>[] getVorgaenge()
        {
            // The order callers receive is set here by the array, independent of how the enum
            // numbers its members; the labels restore the ü that Schuelerrueckzahlung and
            // Schuelerzahlung spell as ue.
            return new DV.AuswahlItem<DV.Vorgang, string>[]
                {
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Einnahme, Value = "Einnahme" },
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Ausgabe, Value = "Ausgabe" },
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Journalbuchung, Value = "Journalbuchung" },
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Schuelerrueckzahlung, Value = "Schülerrückzahlung" },
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Schuelerzahlung, Value = "Schülerzahlung" },
                    new DV.AuswahlItem<DV.Vorgang, string>() { Key = DV.Vorgang.Umbuchung, Value = "Umbuchung" }
                };
        }
    }
}
