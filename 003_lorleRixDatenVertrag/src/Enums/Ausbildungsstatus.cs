using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Training status of a student.
    /// </summary>
    public enum Ausbildungsstatus
    {
        [Display(Name = "noch in der Ausbildung")]
        nochInDerAusbildung,
        [Display(Name = "theoretische Prüfung bestanden")]
        theoretischePrfungBestanden,
        [Display(Name = "Ausbildung abgeschlossen")]
        ausbildungAbgeschlossen,
        [Display(Name = "Ausbildung abgebrochen")]
        ausbildungAbgebrochen,
        [Display(Name = "Inaktiv und Ausbildung abgeschlossen")]
        inaktivUndAusbildungAbgeschlossen,
        [Display(Name = "Inaktiv und Ausbildung abgebrochen")]
        inaktivUndAusbildungAbgebrochen,
        AntragWurdeGestellt,
        Ausgebildet,
        Angemeldet,
        Abgemeldet,
        vorgemerkt,
        Als_Schüler_gemeldet_und_bezahlt,
        InAusbildung
    }
}
