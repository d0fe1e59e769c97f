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
        Leistung =3
    }
}
