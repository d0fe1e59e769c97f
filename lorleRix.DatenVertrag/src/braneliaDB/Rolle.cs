using System;

namespace lorleRix.DatenVertrag.braneliaDB
{
    /// <summary>
    /// Role of a user. It is checked as flags (every bit of the required role must be set), and
    /// roles from Administrator up count as administrators, so the values rise in that order.
    /// </summary>
    [Flags]
    public enum Rolle
    {
        Schueler = 1,
        Fahrlehrer = 2,
        Rezeption = 4,
        Administrator = 8,
        Admin = 16
    }
}
