using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of transaction of a booking or a bookkeeping category.
    /// </summary>
    public enum Vorgang
    {
        [Display(Name = "Einnahme")]
        Einnahme,
        [Display(Name = "Ausgabe")]
        Ausgabe,
        [Display(Name = "Journalbuchung")]
        Journalbuchung,
        [Display(Name = "Schülerrückzahlung")]
        Schuelerrueckzahlung,
        [Display(Name = "Schülerzahlung")]
        Schuelerzahlung,
        [Display(Name = "Umbuchung")]
        Umbuchung,
        Gutschein,
        GutscheinEinloesung,
        Buchungssatz,
        Eingangsrechnung,
        Überweisung,
        Ausgangsrechnung,
        Gutschrift,
        KombiBuchung,
        Privatentnahme,
        EingangVonSchüler,
        Stornorechnung,
        AusgangVonSchüler,
        Zahlung,
        Gut,
        Ausgangsstorno,
        Zahlungseingang,
        Forderung,
        Interngeldwertstellung,
        UmbuchungEinnahme
    }
}
