using System.ComponentModel.DataAnnotations;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Training status of a student. In training, theory passed, finished and broken off are 1 to
    /// 4, as the Ausbildungsstatus print counts them; the lists compare statuses by number
    /// (&lt;= Ausgebildet, &lt; Abgemeldet, &lt;= vorgemerkt). The members after vorgemerkt are the other
    /// names the callers use; each carries the display name of its status, since ToString may
    /// give any name of a value.
    /// </summary>
    public enum Ausbildungsstatus
    {
        [Display(Name = "noch in der Ausbildung")]
        nochInDerAusbildung = 1,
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
        [Display(Name = "Antrag wurde gestellt")]
        AntragWurdeGestellt,
        [Display(Name = "vorgemerkt")]
        vorgemerkt,
        [Display(Name = "noch in der Ausbildung")]
        InAusbildung = nochInDerAusbildung,
        [Display(Name = "noch in der Ausbildung")]
        Angemeldet = nochInDerAusbildung,
        [Display(Name = "noch in der Ausbildung")]
        Als_Schüler_gemeldet_und_bezahlt = nochInDerAusbildung,
        [Display(Name = "Ausbildung abgeschlossen")]
        Ausgebildet = ausbildungAbgeschlossen,
        [Display(Name = "Ausbildung abgebrochen")]
        Abgemeldet = ausbildungAbgebrochen
    }
}
