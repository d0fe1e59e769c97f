using System;
using lorleRix.DatenVertrag;

namespace lorleRix.Logik.AuswahlfelderFest
{
    /// <summary>
    /// Period presets for lists, with their display texts and the dates each one stands for.
    /// </summary>
    public class Zeitraum
    {
        public static AuswahlItem<DatenVertrag.Zeitraum, string>[] getZeitraeume()
        {
            return new AuswahlItem<DatenVertrag.Zeitraum, string>[] {
                new AuswahlItem<DatenVertrag.Zeitraum, string> { Key = DatenVertrag.Zeitraum.ThisWeek, Value = "Diese Woche" },
                new AuswahlItem<DatenVertrag.Zeitraum, string> { Key = DatenVertrag.Zeitraum.Dieser_Monat, Value = "Dieser Monat" },
                new AuswahlItem<DatenVertrag.Zeitraum, string> { Key = DatenVertrag.Zeitraum.Monat, Value = "Letzter Monat bis heute" }
            };
        }

        /// <summary>
        /// Dates (without time) of the first and last day of the period, seen from today:
        /// ThisWeek runs Monday to Sunday of the current week, Dieser_Monat from the first to the
        /// last day of the current month, Monat from the same day one month ago to today.
        /// </summary>
        public static void GetZeitraumIntervall(DatenVertrag.Zeitraum zeitraum, out DateTime? von, out DateTime? bis)
        {
            DateTime heute = DateTime.Today;
            switch (zeitraum)
            {
                case DatenVertrag.Zeitraum.ThisWeek:
                    von = heute.AddDays(-(((int)heute.DayOfWeek + 6) % 7));
                    bis = von.Value.AddDays(6);
                    break;
                case DatenVertrag.Zeitraum.Dieser_Monat:
                    von = new DateTime(heute.Year, heute.Month, 1);
                    bis = von.Value.AddMonths(1).AddDays(-1);
                    break;
                case DatenVertrag.Zeitraum.Monat:
                    von = heute.AddMonths(-1);
                    bis = heute;
                    break;
                default:
                    throw new ArgumentOutOfRangeException("zeitraum");
            }
        }
    }
}
