/*
 * Returns every payment condition as an ID and Bezeichnung pair for selection lists.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity.Validation;
using System.Linq;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;


namespace lorleRix.Logik.Zahlungsbedingungen
{
  public class Zahlungsbedingungen : LogikBase
  {
    public Zahlungsbedingungen(string benutzerName) : base(benutzerName) { }

    public IEnumerable<AuswahlItem<int, string>> getAuswahlListe()
    {
      using (var context = new FahrschulContext(Benutzername, Fahrschule))
      {
        // ToArray runs the query before the using block disposes the context, so the returned
        // items need no open context.
        return (from e in context.Zahlungsbedingung
                select new AuswahlItem<int, string>
                {
                  Key = e.ZahlungsbedingungID,
                  Value = e.Bezeichnung
                }).ToArray();
      }
    }    
  }
}
