/*
 * Supplies the six account kinds, bank and cash, fixed assets, revenue, expenses, receivables and
 * payables, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Kontoart
    {
        public static DV.AuswahlItem<DV.Kontoart, string>[] getKontoart()
        {
            // Labels carry umlauts and a slash the enum names cannot, for example Erloese is shown
            // as Erlöse and BankKasse as Bank/Kasse.
            return new DV.AuswahlItem<DV.Kontoart, string>[]     
            {
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.BankKasse, Value = "Bank/Kasse" },
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.Anlagevermoegen, Value = "Anlagevermögen" }, 
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.Erloese, Value = "Erlöse" }, 
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.Aufwaende, Value = "Aufwände" }, 
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.Forderungen, Value = "Forderungen" }, 
                new DV.AuswahlItem<DV.Kontoart, string>() { Key = DV.Kontoart.Verbindlichkeiten, Value = "Verbindlichkeiten" }
            };
        }
    }
}
