/*
 * Supplies the three tax types, no tax, output VAT and input VAT, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class SteuerTyp
    {
        public static DV.AuswahlItem<DV.SteuerTyp, string>[] getSteuerTypen()
        {
            // KeineSteuer comes first, so a caller taking the first item gets the no-tax choice.
            return new DV.AuswahlItem<DV.SteuerTyp, string>[]
            {
                new DV.AuswahlItem<DV.SteuerTyp, string>() { Key = DV.SteuerTyp.KeineSteuer, Value = "Keine Steuer" },
                new DV.AuswahlItem<DV.SteuerTyp, string>() { Key = DV.SteuerTyp.Umsatzsteuer, Value = "Umsatzsteuer" }, 
                new DV.AuswahlItem<DV.SteuerTyp, string>() { Key = DV.SteuerTyp.Vorsteuer, Value = "Vorsteuer" },
            };
        }
    }
}
