/*
 * Signs and checks an Anwesenheit record by passing the raw signature image to
 * UnterschriftFunktionen, together with key data taken from the lesson and the pupil. The key
 * depends on every field read in GetSchluesseldaten, so a signature verifies only while those
 * values are unchanged since signing.
 */
using lorleRix.DatenVertrag;
using System.Security.Cryptography;
using System.Text;

namespace lorleRix.Logik.Unterschrift
{
  public class UnterschriftAnwesenheit : LogikBase
  {
    public UnterschriftAnwesenheit(string benutzername) : base(benutzername)
    {      
    }

    private byte[] GetSchluesseldaten(Anwesenheit anwesenheit)
    {
      // Fields are joined in a fixed order with no separator, with the date as yyyy-MM-dd and the
      // start time like 09:30. Every navigation property must be loaded, or a
      // NullReferenceException follows.
      string schluesseldaten = "";
      schluesseldaten += anwesenheit.Unterricht.Datum.ToString("yyyy-MM-dd");
      schluesseldaten += anwesenheit.Unterricht.Anfangszeit.ToString("hh\\:mm");
      schluesseldaten += anwesenheit.Unterricht.Dauer.ToString();
      schluesseldaten += anwesenheit.Unterricht.Unterrichtstyp.ToString();
      schluesseldaten += anwesenheit.Unterricht.Klasse.KlassenBezeichnung;
      schluesseldaten += anwesenheit.Unterricht.Fahrlehrer.Name;
      schluesseldaten += anwesenheit.Unterricht.Fahrlehrer.Vorname;
      schluesseldaten += anwesenheit.Unterricht.Thema.ThemaNr.ToString();
      schluesseldaten += anwesenheit.Unterricht.Thema.ThemaTyp.ToString();
      schluesseldaten += anwesenheit.Schueler.Name;
      schluesseldaten += anwesenheit.Schueler.Vorname;          
      return Encoding.UTF8.GetBytes(schluesseldaten);
    }

    public DatenVertrag.Unterschrift GetUnterschrift(byte[] unterschrift, Anwesenheit anwesenheit)
    {
      var schluesseldaten = this.GetSchluesseldaten(anwesenheit);
      return UnterschriftFunktionen.ErzeugeUnterschrift(unterschrift, schluesseldaten);
    }

    public bool VerifyUnterschrift(DatenVertrag.Unterschrift unterschrift, Anwesenheit anwesenheit)
    {      
      var schluesseldaten = this.GetSchluesseldaten(anwesenheit);
      return UnterschriftFunktionen.VerifiziereUnterschrift(unterschrift, schluesseldaten);
    }


  }
}
