/*
 * Supplies the seven contact channels as enum/label pairs, with Andere as the catch-all entry.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using DV = lorleRix.DatenVertrag; 

    public class Kontaktarten
    {
        /// <summary>
        /// Labels differ from enum names where the name cannot hold the text: Instant_Messenger
        /// becomes "Instant Messenger" and GooglePlus becomes "Google+".
        /// </summary>
        public static DV.AuswahlItem<DV.Kontaktart, string>[] getKontaktarten()
        {
            // The comma after the last item is allowed by C# array initializers and adds no empty
            // element.
            return new DV.AuswahlItem<DV.Kontaktart, string>[]
            {
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.Telefon, Value = "Telefon" }, 
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.Mobil, Value = "Mobil" }, new DV.AuswahlItem<DV.Kontaktart, string>() { 
                    Key = DV.Kontaktart.Fax, Value = "Fax" }, 
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.Instant_Messenger, Value = "Instant Messenger" }, 
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.Facebook, Value = "Facebook" }, 
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.GooglePlus, Value = "Google+" }, 
                new DV.AuswahlItem<DV.Kontaktart, string>() { Key = DV.Kontaktart.Andere, Value = "Andere" }, 
            };
        }
        
    }
}
