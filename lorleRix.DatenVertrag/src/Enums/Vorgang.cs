using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Kind of transaction of a booking or a bookkeeping category. The members after
    /// UmbuchungEinnahme are the other names the callers use for these kinds: a student's payment
    /// (EingangVonSchüler, Zahlung, Zahlungseingang) and the money that goes back to him, a
    /// payment's reversal included (Stornorechnung, Ausgangsstorno, Gutschrift).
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
        Eingangsrechnung,
        Überweisung,
        Ausgangsrechnung,
        KombiBuchung,
        Privatentnahme,
        Forderung,
        Interngeldwertstellung,
        UmbuchungEinnahme,
        Buchungssatz = Journalbuchung,
        EingangVonSchüler = Schuelerzahlung,
        Zahlung = Schuelerzahlung,
        Zahlungseingang = Schuelerzahlung,
        AusgangVonSchüler = Schuelerrueckzahlung,
        Stornorechnung = Schuelerrueckzahlung,
        Ausgangsstorno = Schuelerrueckzahlung,
        Gutschrift = Schuelerrueckzahlung,
        Gut = Schuelerrueckzahlung
    }
}
