/*
 * Supplies the three payment methods, cash, cheque and bank transfer, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Zahlungsart
    {
        public static DV.AuswahlItem<DV.Zahlungsart, string>[] getZahlungsarten()
        {
            // Each call returns a new array; Ueberweisung is shown as Überweisung, while the other
            // two labels equal their enum names.
            return new DV.AuswahlItem<DV.Zahlungsart, string>[]
            {
                new DV.AuswahlItem<DV.Zahlungsart, string>() { Key = DV.Zahlungsart.Bar, Value = "Bar" },
                new DV.AuswahlItem<DV.Zahlungsart, string>() { Key = DV.Zahlungsart.Scheck, Value = "Scheck"  },
                new DV.AuswahlItem<DV.Zahlungsart, string>() { Key = DV.Zahlungsart.Ueberweisung, Value = "Überweisung"  }
            };
        }
    }
}
