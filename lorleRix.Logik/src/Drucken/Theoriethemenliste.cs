/*
 * Builds the DsThemen data set for the topic list report, starting with one row per driving
 * licence class. For each class, the type 2 topics assigned to it are added. Every topic of type 1
 * or 3 is then placed under the fixed class IDs 101 and 103. All topic rows carry the first letter
 * of their type name, and one text row keyed 1 is appended.
 */
using System.Linq;
using CrystalDecisions.Shared;
using lorleRix.DataAccess.FSDaten;
using lorleRix.Drucken.Reports.Theorie;
using lorleRix.Drucken.DataSources.DsTheorie;


namespace lorleRix.Logik.Drucken
{
    class Theoriethemenliste: DruckenBase
    {
        public Theoriethemenliste(string benutzername)
            :base(benutzername)
        {
        }

        protected override CrystalDecisions.CrystalReports.Engine.ReportDocument GetEmptyReportDocument()
        {
            return new lorleRix.Drucken.Reports.Theorie.Theoriethemenliste();
        }

        protected override System.Data.DataSet CreateDataSet(DruckParameter parameter)
        {
            using (FahrschulContext db = new FahrschulContext(Benutzername, Fahrschule))
            {
                DsThemen ds = new DsThemen();

                foreach (var fsKlasse in db.Fuehrerscheinklasse.Include("Themaklassenzuordnungen"))
                {
                    DsThemen.FuehrerscheinklassenRow klassenRow = ds.Fuehrerscheinklassen.NewFuehrerscheinklassenRow();
                    klassenRow.KlasseID = fsKlasse.KlasseID;
                    klassenRow.Klassenbezeichnung = fsKlasse.KlassenBezeichnung;
                    ds.Fuehrerscheinklassen.Rows.Add(klassenRow);

                    var liste = fsKlasse.ThemaKlassenzuordnungen;

                    foreach (DatenVertrag.ThemaKlassenzuordnung themaklasse in liste)
                    {
                        // thKlasse is always the collection's first assignment; its KlasseID is
                        // overwritten with the current assignment's, so the rows built below take
                        // the current assignment's class ID.
                        DatenVertrag.ThemaKlassenzuordnung thKlasse = liste.First();
                        thKlasse.KlasseID = themaklasse.KlasseID;

                        // One query per assignment fetches the topics whose ThemaID matches it.
                        foreach (var temen in db.Thema.Include("Klassenzuordnungen").Where((e) => e.ThemaID == themaklasse.ThemaID))
                        {
                            DsThemen.ThemenRow row = ds.Themen.NewThemenRow();
                            row.ThemaID = temen.ThemaID;
                            row.ThemaName = temen.ThemaName;
                            row.ThemaNr = temen.ThemaNr;
                            row.ThemaTyp = (int)temen.ThemaTyp;
                            // Takes the first character of the enum member's name, so a member
                            // named Abc gives "A".
                            row.ThemaTypErsterBuchstabe = temen.ThemaTyp.ToString().ElementAt(0).ToString();
                            row.KlasseID = thKlasse.KlasseID;

                            // Only type 2 topics are kept here; rows of other types are created
                            // but never added, so they don't appear in the table.
                            if (row.ThemaTyp == 2)
                            {
                                ds.Themen.Rows.Add(row);
                            }
                        }

                    }
                }

                // Second pass over all topics: type 1 goes under KlasseID 101 and type 3 under 103
                // whatever their class assignments, and every other type is skipped.
                foreach (var themen in db.Thema)
                {
                    DsThemen.ThemenRow row = ds.Themen.NewThemenRow();
                    row.ThemaID = themen.ThemaID;
                    row.ThemaName = themen.ThemaName;
                    row.ThemaNr = themen.ThemaNr;
                    row.ThemaTyp = (int) themen.ThemaTyp;
                    row.ThemaTypErsterBuchstabe = themen.ThemaTyp.ToString().ElementAt(0).ToString();

                    if (row.ThemaTyp == 1)
                    {
                        row.KlasseID = 101;
                        ds.Themen.Rows.Add(row);
                    }

                    if (row.ThemaTyp == 3)
                    {
                        row.KlasseID = 103;
                        ds.Themen.Rows.Add(row);
                    }
                }
                var txt = new Texte.Texte(Benutzer).GetText();
                AddTexteRow(ds, txt, 1, parameter);
                return ds;
            }
        }

    }
}
