/*
 * Imports TFahrtenbuch logbook rows, resolving vehicle, instructor and LeistungListe keys through
 * maps filled by earlier imports. A row that names a LeistungListe also links that existing record
 * to the new entry, and one SaveChanges writes both changes. The new FahrtenbuchID is then
 * recorded under the source FahrtenbuchKey.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Linq;
using System.Transactions;
using lorleRix;
using lorleRix.DataAccess;
using lorleRix.Import;
using lorleRix.Import.Daten;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Import.Daten
{
    public class Fahrtenbuch : BaseImport
    {
        public Fahrtenbuch(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrtenbuch;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Fahrtenbuch f = new lorleRix.DatenVertrag.Fahrtenbuch
            {
                Datum = (DateTime)N(r["Datum"], null)
            };
            // Only the time of day is kept from the start and end columns, so a value at 14:30
            // becomes the TimeSpan 14:30:00. A null leaves the field unset.
            DateTime? aTime = (DateTime?)N(r["Anfangszeit"], null);
            if (aTime != null) f.Anfangszeit = aTime.Value.TimeOfDay;
            DateTime? eTime = (DateTime?)N(r["Endzeit"], null);
            if (eTime != null) f.Endzeit = eTime.Value.TimeOfDay;
            f.KM_Anfang = (int)N(r["KM_Anfang"], 0);
            f.KM_Ende = (int)N(r["KM_Ende"], 0);
            f.FahrzeugID = I(r["FahrzeugKey"], idz.Fahrzeug);
            f.FahrtTyp = (lorleRix.DatenVertrag.Fahrttyp)N(r["FahrtTypKey"], null);
            f.Zweck = (string)N(r["Zweck"], null);
            f.Zielort = (string)N(r["Zielort"], null);
            // When the instructor key does not resolve, the first value held in idz.Fahrlehrer is
            // used instead.
            f.FahrlehrerID = I(r["Fahrlehrerkey"], idz.Fahrlehrer) ?? idz.Fahrlehrer.Values.FirstOrDefault();
            var leistungListeID = I(r["LeistungListeKey"], idz.LeistungListe);
            if (leistungListeID != null)
            {
                // Single throws unless exactly one LeistungListe has the mapped ID.
                lorleRix.DatenVertrag.LeistungListe ll = fc.LeistungListe.Single(l => l.LeistungListeID == leistungListeID);
                ll.Fahrtenbuch = f;
                fc.Entry(ll).State = EntityState.Modified;                
            }
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();
            idz.Fahrtenbuch.Add((int)r["FahrtenbuchKey"], f.FahrtenbuchID);
        }
    }
}
