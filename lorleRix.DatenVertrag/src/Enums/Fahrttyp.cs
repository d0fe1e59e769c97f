/*
 * Enumerates trip purposes numbered 0 to 3 in declaration order, the first three with German
 * display names.
 */
using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Purpose of a logbook trip.
    /// </summary>
    public enum Fahrttyp
    {
        [Display(Name = "Geschäftlich")]
        Geschaeftlich,
        [Display(Name = "Wohnung/Arbeit")]
        ArbeitsWeg,
        [Display(Name = "Privat")]
        Privat,
        /// <summary>
        /// Value 3; unlike the three purposes above, it carries no Display attribute.
        /// </summary>
        StandardFahrt
    }
}
