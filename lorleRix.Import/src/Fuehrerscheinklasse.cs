/*
 * Copies each TFührerscheinklasse row into a new Fuehrerscheinklasse entity holding the class
 * name, its flags and exam duration. It saves the entity and records the source KlasseKey against
 * the saved KlasseID in idz.Fuehrerscheinklasse. FahrlehrerKlassenzuordnung and
 * FahrzeugKlassenZuordnung read that map, so this import has to come before both.
 */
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
    public class Fuehrerscheinklasse : BaseImport
    {
        public Fuehrerscheinklasse(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFührerscheinklasse;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Fuehrerscheinklasse f = new lorleRix.DatenVertrag.Fuehrerscheinklasse
            {
                KlassenBezeichnung = (string)N(r["KlassenBezeichnung"], null),
                Aktuell = (bool)N(r["aktuell"], null),
                Geloescht = (bool)N(r["gelöscht"], null),
                Ist_EU_Klasse = (bool)N(r["Ist_EU_Klasse"], null),
                Ist_Alt_Klasse = (bool)N(r["Ist_Alt_Klasse"], null),
                Ist_Standardklasse = (bool)N(r["Ist_Standardklasse"], null),
                Ist_Anhaengerabhaengig = (bool)N(r["Ist_Anhängerabhängig"], null),
                Ist_Begleiterfahrzeugabhaengig = (bool)N(r["Ist_Begleitfahrzeugabhängig"], null),
                Pruefungsdauer = (int?)N(r["Prüfungsdauer"], null)
            };

            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();

            // FahrlehrerKlassenzuordnung looks up its EinzelklasseKey column in this same map, so
            // those values must match KlasseKey values.
            idz.Fuehrerscheinklasse.Add((int)r["KlasseKey"], f.KlasseID);
        }
    }
}
