/*
 * Supplies the three trip kinds, business, commute and private, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Fahrttyp
    {
        public static lorleRix.DatenVertrag.AuswahlItem<DV.Fahrttyp, string>[] getFahrttypen()
        {
            // ArbeitsWeg is shown as Wohnung/Arbeit, so the labels cannot be derived from the enum
            // names.
            return new DV.AuswahlItem<DV.Fahrttyp, string>[]
            {
                new DV.AuswahlItem<DV.Fahrttyp, string>() { Key = DV.Fahrttyp.Geschaeftlich, Value = "Geschäftlich" },
                new DV.AuswahlItem<DV.Fahrttyp, string>() { Key = DV.Fahrttyp.ArbeitsWeg, Value = "Wohnung/Arbeit" },
                new DV.AuswahlItem<DV.Fahrttyp, string>() { Key = DV.Fahrttyp.Privat, Value = "Privat" }
            };
        }
    }
}
