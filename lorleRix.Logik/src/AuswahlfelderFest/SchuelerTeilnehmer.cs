/*
 * Supplies the two person kinds, Schüler and Teilnehmer, as enum/label pairs.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using System.Data.Entity;
    using DV = lorleRix.DatenVertrag; 

    public class SchuelerTeilnehmer
    {
        public static DV.AuswahlItem<DV.SchuelerTeilnehmer, string>[] GetSchuelerTeilnehmer()
        {
            // Only Schueler needs a label that differs from its enum name, gaining the ü;
            // Teilnehmer is shown as named.
            return new DV.AuswahlItem<DV.SchuelerTeilnehmer, string>[]
                {
                    new DV.AuswahlItem<DV.SchuelerTeilnehmer, string>() { Key = DV.SchuelerTeilnehmer.Schueler, Value = "Schüler" },
                    new DV.AuswahlItem<DV.SchuelerTeilnehmer, string>() { Key = DV.SchuelerTeilnehmer.Teilnehmer, Value = "Teilnehmer" }
                };
        }
    }
}
