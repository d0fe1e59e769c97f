/*
 * Copies each TFahrzeug row into a new Fahrzeug entity, saves it, and records the source
 * FahrzeugKey against the saved FahrzeugID in idz.Fahrzeug. The Fahrlehrer, Fahrtenbuch and
 * FahrzeugKlassenZuordnung imports use that map to resolve vehicle keys. The gelöscht column
 * becomes Inaktiv.
 */
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;
using lorleRix;
using lorleRix.DataAccess;
using lorleRix.Import;
using lorleRix.Import.Daten;
using lorleRix.DataAccess.FSDaten;

namespace lorleRix.Import.Daten
{
    public class Fahrzeug : BaseImport
    {
        public Fahrzeug(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrzeug;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Fahrzeug f = new lorleRix.DatenVertrag.Fahrzeug
            {
                FahrzeugNr = (int)(byte)N(r["FahrzeugNr"], null),
                Kennzeichen = (string)N(r["Kennzeichen"], null),
                Zulassungsdatum = (DateTime?)N(r["Zulassungsdatum"], null),
                Zulassungsstelle = (string)N(r["Zulassungsstelle"], null),
                FahrgestellNr = (string)N(r["FahrgestellNr"], null),
                Hersteller = (string)N(r["Hersteller"], null),
                Bezeichnung = (string)N(r["Bezeichnung"], null),
                Typ = (string)N(r["Typ"], null),
                Kraftstoff = (string)N(r["Kraftstoff"], null),
                HUDatum = (DateTime?)N(r["HUDatum"], null),
                ASUDatum = (DateTime?)N(r["ASUDatum"], null),
                Bemerkung = (string)N(r["Bemerkung"], null),
                Inaktiv = (bool)N(r["gelöscht"], null),
                Ist_Automatik = (bool)N(r["Ist_Automatik"], null),
                Ist_Anhaengerkupplung = (bool)N(r["Ist_Anhängerkupplung"], null),
                Ist_Anhaenger = (bool)N(r["Ist_Anhänger"], null),
                KMStand = (int?)N(r["KMStand"], null)
            };

            // Saving per row makes FahrzeugID available for the mapping below.
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();

            idz.Fahrzeug.Add((int)r["FahrzeugKey"], f.FahrzeugID);
        }
    }
}
