/*
 * Reads, lists, creates, edits and soft-deletes Uebungsthema records, each method opening and
 * disposing its own FahrschulContext. A topic's class assignments are stored as
 * UebungsthemaKlassenzuordnung rows, but callers work with the flat KlassenzuordnungenIDs list.
 * uebungsthemaDetail fills that list from the rows, and uebungsthemaAnlegen and
 * uebungsthemaAendern turn it back into rows. Deleting only sets Geloescht, and
 * uebungsthemaUebersicht hides those topics.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;
using System.Data.Entity.Validation;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Data.Entity.Infrastructure;
using System.Text;


namespace lorleRix.Logik.Uebungsthemen
{
  public class Uebungsthemen : LogikBase
  {
    public Uebungsthemen(string benutzerName)
      : base(benutzerName) { }

    /// <summary>
    /// Loads one topic with its assignments and their classes, including topics marked Geloescht;
    /// Single throws if no row, or more than one row, has the ID.
    /// </summary>
    public Uebungsthema uebungsthemaDetail(int themaID)
    {
      using (var context = new FahrschulContext(Benutzername, Fahrschule))
      {
        var query = from t in context.Uebungsthema.Include("UebungsthemaKlassenzuordnungen.Klasse")
                        where t.UebungsthemaID == themaID
                        select t;

        var res = query.Single();
        // The ID list is rebuilt from the stored rows, so after the caller edits it
        // uebungsthemaAendern can compare it with the database.
        res.KlassenzuordnungenIDs = new List<int>();
        foreach (var kl in res.UebungsthemaKlassenzuordnungen)
        {
          res.KlassenzuordnungenIDs.Add(kl.KlasseID);
        }
        return res;
      }
    }

    /// <summary>
    /// Returns four strings per non-deleted topic: ID, Bezeichnung, Leistungsstufe name and the
    /// class names, sorted and separated by spaces. A null leistungsstufe or klasse skips that
    /// filter.
    /// </summary>
    public string[][] uebungsthemaUebersicht(string filter, Leistungsstufe? leistungsstufe, int? klasse)
    {
      using (var context = new FahrschulContext(Benutzername, Fahrschule))
      {        
        var query = from t in context.Uebungsthema.Include("UebungsthemaKlassenzuordnungen.Klasse")
                    where t.Geloescht == false &&
                    (leistungsstufe == null || t.Leistungsstufe == leistungsstufe) &&
                    (klasse == null || t.UebungsthemaKlassenzuordnungen.Any(z => z.KlasseID == klasse))
                    select t;

        var res = new List<string[]>();
        foreach (var r in query)
        {
          string classes = "";
          foreach (var cs in r.UebungsthemaKlassenzuordnungen)
          {
            // Spaces inside a name become underscores so the Split below keeps multi-word names as
            // one token; for example "A 1" and "BE" give "A_1 BE " here.
            classes = classes + cs.Klasse.KlassenBezeichnung.Replace(' ', '_') + " ";
          }

          
          string[] tokens = classes.Split(' ');
          Array.Sort(tokens);

          StringBuilder builder = new StringBuilder();
          foreach (string token in tokens)
          {
            builder.Append(token);
            builder.Append(' ');
          }
          // After sorting, the underscores turn back into spaces.
          classes = builder.Replace('_', ' ').ToString();
        

          // Leistungsstufe has aliases (Fertigkeitsstufe1..10), so its name comes from the selection list.
          string[] row = { r.UebungsthemaID.ToString(), r.Bezeichnung, AuswahlfelderFest.Leistungsstufe.getLeistungsstufen().Where(x => x.Key == r.Leistungsstufe).Select(x => x.Value).FirstOrDefault() ?? r.Leistungsstufe.ToString(), classes};
          res.Add(row);
        }

        return res.ToArray();

      }
    }

    /// <summary>
    /// Inserts the topic as not deleted and adds one assignment row per ID to any rows already on
    /// the object. Validation errors are rethrown as an Exception whose message comes from
    /// getValidationErrorString, with the original as the inner exception.
    /// </summary>
    public void uebungsthemaAnlegen(Uebungsthema uebungsthema)
    {
      try
      {
        using (var context = new FahrschulContext(Benutzername, Fahrschule))
        {
          uebungsthema.Geloescht = false;
          if (uebungsthema.KlassenzuordnungenIDs != null)
          {
            if (uebungsthema.UebungsthemaKlassenzuordnungen == null)
            {
              uebungsthema.UebungsthemaKlassenzuordnungen = new List<UebungsthemaKlassenzuordnung>();
            }
            foreach (int kl in uebungsthema.KlassenzuordnungenIDs)
            {
              UebungsthemaKlassenzuordnung klassenZuordnung = new UebungsthemaKlassenzuordnung() { KlasseID = kl };
              uebungsthema.UebungsthemaKlassenzuordnungen.Add(klassenZuordnung);
            }
          }
          context.Uebungsthema.Add(uebungsthema);
          context.SaveChanges();
        }
      }
      catch (DbEntityValidationException e)
      {
        throw new Exception(getValidationErrorString(e), e);
      }
    }

    public void uebungsthemaAendern(Uebungsthema uebungsthema)
    {
      using (var context = new FahrschulContext(Benutzername, Fahrschule))
      {
        try
        {
          uebungsthema.Geloescht = false;
          // Marking the object Modified writes all of its scalar properties, so it must carry the
          // complete topic. Because Geloescht is reset first, saving an edit also undoes a soft
          // delete.
          context.Uebungsthema.Attach(uebungsthema);
          context.Entry(uebungsthema).State = System.Data.Entity.EntityState.Modified;
          context.Entry(uebungsthema).Collection("UebungsthemaKlassenzuordnungen").Load();
          if (uebungsthema.KlassenzuordnungenIDs == null)
          {
            // A null list counts as empty, so every stored assignment is deleted.
            uebungsthema.KlassenzuordnungenIDs = new List<int>();
          }
          // ToArray loops over a copy, so rows can be marked Deleted without disturbing the loop.
          foreach (var klZuordnung in uebungsthema.UebungsthemaKlassenzuordnungen.ToArray())
          {
            if (!uebungsthema.KlassenzuordnungenIDs.Contains(klZuordnung.KlasseID))
            {
              context.Entry(klZuordnung).State = System.Data.Entity.EntityState.Deleted;
            }
          }

          foreach (var klID in uebungsthema.KlassenzuordnungenIDs)
          {
            // Only IDs that have no row yet get a new one, so assignments that are kept are not
            // duplicated.
            if (!uebungsthema.UebungsthemaKlassenzuordnungen.Any(x => x.KlasseID == klID))
            {
              uebungsthema.UebungsthemaKlassenzuordnungen.Add(new UebungsthemaKlassenzuordnung() { KlasseID = klID });
            }
          }

          context.SaveChanges();
        }
        catch (DbEntityValidationException e)
        {          
          throw new Exception(getValidationErrorString(e), e);
        }
      }
    }
    /// <summary>
    /// Soft delete: the row stays and only Geloescht is set; Single throws if the ID does not
    /// exist.
    /// </summary>
    public void uebungsthemaLoeschen(int themaID)
    {
      using (var context = new FahrschulContext(Benutzername, Fahrschule))
      {
        var thema = context.Uebungsthema.Single(e => e.UebungsthemaID == themaID);
        thema.Geloescht = true;        
        context.SaveChanges();
      }
    }


  }
}
