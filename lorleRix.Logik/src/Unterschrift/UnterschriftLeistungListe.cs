/*
 * Signs and checks LeistungListe entries using two forms of key data. GetSchluesseldaten starts
 * with LeistungNr and LeistungName, and GetSchluesseldaten_neu starts with LeistungID. Both then
 * continue with the same fields. New signatures always use the LeistungID form, while decryption
 * and verification accept either form.
 */
using lorleRix.DatenVertrag;
using System;
using System.Security.Cryptography;
using System.Text;


namespace lorleRix.Logik.Unterschrift
{
  public class UnterschriftLeistungListe : LogikBase
  {
    public UnterschriftLeistungListe(string benutzername) : base (benutzername)
    {
    }
        
    private byte[] GetSchluesseldaten(LeistungListe leistungListe)
    {
      // Fields are joined without separators. Anfangszeit.Value throws when no start time is set.
      // The examiner's names are added only when PrueferID has a value and are otherwise left out.
      string schluesseldaten = "";
      schluesseldaten += leistungListe.Leistung.LeistungNr.ToString();
      schluesseldaten += leistungListe.Leistung.LeistungName;
      schluesseldaten += leistungListe.Datum.ToString("yyyy-MM-dd");
      schluesseldaten += leistungListe.Anfangszeit.Value.ToString("hh\\:mm");
      schluesseldaten += leistungListe.Dauer.ToString();
      schluesseldaten += leistungListe.Klasse.KlassenBezeichnung;
      schluesseldaten += leistungListe.Fahrzeug.Bezeichnung;
      schluesseldaten += leistungListe.Bestanden.ToString();
      schluesseldaten += leistungListe.Schueler.Name;
      schluesseldaten += leistungListe.Schueler.Vorname;
      schluesseldaten += leistungListe.Fahrlehrer.Name;
      schluesseldaten += leistungListe.Fahrlehrer.Vorname;
      schluesseldaten += leistungListe.PrueferID.HasValue ? leistungListe.Pruefer.Name + leistungListe.Pruefer.Vorname : "";      
      return Encoding.UTF8.GetBytes(schluesseldaten);
    }

    /// <summary>
    /// The order and formatting here must stay exactly as they were at signing, or stored
    /// signatures will no longer decrypt or verify.
    /// </summary>
    private byte[] GetSchluesseldaten_neu(LeistungListe leistungListe)
    {
      string schluesseldaten = "";
      schluesseldaten += leistungListe.LeistungID.ToString();
      schluesseldaten += leistungListe.Datum.ToString("yyyy-MM-dd");
      schluesseldaten += leistungListe.Anfangszeit.Value.ToString("hh\\:mm");
      schluesseldaten += leistungListe.Dauer.ToString();
      schluesseldaten += leistungListe.Klasse.KlassenBezeichnung;
      schluesseldaten += leistungListe.Fahrzeug.Bezeichnung;
      schluesseldaten += leistungListe.Bestanden.ToString();
      schluesseldaten += leistungListe.Schueler.Name;
      schluesseldaten += leistungListe.Schueler.Vorname;
      schluesseldaten += leistungListe.Fahrlehrer.Name;
      schluesseldaten += leistungListe.Fahrlehrer.Vorname;
      schluesseldaten += leistungListe.PrueferID.HasValue ? leistungListe.Pruefer.Name + leistungListe.Pruefer.Vorname : "";
      return Encoding.UTF8.GetBytes(schluesseldaten);
    }

    public DatenVertrag.Unterschrift GetUnterschrift(byte[] unterschrift, LeistungListe leistungListe)
    {
      var schluesseldaten = this.GetSchluesseldaten_neu(leistungListe);
      return UnterschriftFunktionen.ErzeugeUnterschrift(unterschrift, schluesseldaten);
    }
    
    /// <summary>
    /// nimmt die Unterschrift entgegen und gibt das unverschlüsselte Image-Byte[] zurück
    /// </summary>
    public byte[] DecryptUnterschrift(DatenVertrag.Unterschrift unterschrift, LeistungListe leistungListe)
    {
      // The LeistungID form is chosen only when a full verification with it succeeds. Otherwise
      // the LeistungNr form is used, without checking that it matches.
      var schluesseldaten = this.GetSchluesseldaten(leistungListe);
      var schluesseldaten_neu = this.GetSchluesseldaten_neu(leistungListe);
      if (this.NeueSchluesseldatenverwendet(unterschrift, schluesseldaten_neu))
      {
        return UnterschriftFunktionen.EntschluesseleUnterschrift(unterschrift, schluesseldaten_neu);
      }
      return UnterschriftFunktionen.EntschluesseleUnterschrift(unterschrift, schluesseldaten);
    }

    public bool VerifyUnterschrift(DatenVertrag.Unterschrift unterschrift, LeistungListe leistungListe)
    {
      var schluesseldaten = this.GetSchluesseldaten(leistungListe);
      var schluesseldaten_neu = this.GetSchluesseldaten_neu(leistungListe);
      // The result is true if either form verifies; checking the LeistungNr form first does not
      // change the outcome.
      if (UnterschriftFunktionen.VerifiziereUnterschrift(unterschrift, schluesseldaten))
      {
        return true;
      }
      if (UnterschriftFunktionen.VerifiziereUnterschrift(unterschrift, schluesseldaten_neu))
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Returns true when the signature verifies with the given key data; DecryptUnterschrift uses
    /// it to choose the LeistungID form.
    /// </summary>
    public bool NeueSchluesseldatenverwendet(DatenVertrag.Unterschrift unterschrift, byte[] schluesseldaten)
    {      
      return UnterschriftFunktionen.VerifiziereUnterschrift(unterschrift, schluesseldaten);
    }


  }
}
