using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag.Enums
{
    /// <summary>
    /// Numbers are fixed for the data exchange; never renumber existing members.
    /// </summary>
    public enum Terminart
    {
        Terminplaner = 1,
        Seminar = 2,
        Leistung =3,
        // Short names used by the day view: T a Terminplaner row, S a seminar, TL a recorded
        // service (LeistungListe).
        T = Terminplaner,
        S = Seminar,
        TL = Leistung
    }
}
