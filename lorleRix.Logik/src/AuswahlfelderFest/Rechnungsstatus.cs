/*
 * Supplies the two invoice states, active and credited, as enum/label pairs whose labels equal the
 * enum names.
 */
namespace lorleRix.Logik.AuswahlfelderFest
{
    using System.Data.Entity;
    using DV = lorleRix.DatenVertrag; 

    public class Rechnungsstatus
    {
        /// <summary>
        /// Each call returns a fresh two-element array that the caller may change freely.
        /// </summary>
        public static DV.AuswahlItem<DV.Rechnungsstatus, string>[] GetRechnungsstatus()
        {
            return new DV.AuswahlItem<DV.Rechnungsstatus, string>[]
                {
                    new DV.AuswahlItem<DV.Rechnungsstatus, string>() { Key = DV.Rechnungsstatus.Aktiv, Value = "Aktiv" },
                    new DV.AuswahlItem<DV.Rechnungsstatus, string>() { Key = DV.Rechnungsstatus.Gutgeschrieben, Value = "Gutgeschrieben" }
                };
        }
    }
}
