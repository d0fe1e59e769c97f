/*
 * Copies each TFahrprüfer row into a new Fahrpruefer entity with name, first name, remark and
 * deleted flag. It saves the entity at once and records the source FahrprüferKey against the saved
 * FahrprueferID in idz.Fahrpruefer.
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
    public class Fahrpruefer : BaseImport
    {
        public Fahrpruefer(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrprüfer;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Fahrpruefer f = new lorleRix.DatenVertrag.Fahrpruefer
            {
                Name = (string)N(r["Name"], null),
                Vorname = (string)N(r["Vorname"], "-"),
                Bemerkung = (string)N(r["Bemerkungen"], null),
                Geloescht = (bool)N(r["gelöscht"], null)
            };

            // SaveChanges runs before the key is read, so FahrprueferID holds the value set on
            // save.
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();

            idz.Fahrpruefer.Add((int)r["FahrprüferKey"], f.FahrprueferID);
        }
    }
}
