/*
 * Turns each TFahrlehrerKlassenzuordnung row into a link between an imported Fahrlehrer and a
 * Führerscheinklasse. Both source keys are translated through idz.Fahrlehrer and
 * idz.Fuehrerscheinklasse, and each link is saved one row at a time; no mapping is kept for the
 * link.
 */
using lorleRix;
using lorleRix.DataAccess;
using lorleRix.Import;
using lorleRix.Import.Daten;
using lorleRix.DataAccess.FSDaten;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;
using lorleRix.DatenVertrag;

namespace lorleRix.Import.Daten
{
    public class FahrlehrerKlassenzuordnung : BaseImport
    {
        public FahrlehrerKlassenzuordnung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrlehrerKlassenzuordnung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // Both keys must resolve, because the (int) cast of a null result throws. Fahrlehrer
            // and Fuehrerscheinklasse therefore have to be imported first.
            lorleRix.DatenVertrag.FahrlehrerKlassenzuordnung fkzo = new lorleRix.DatenVertrag.FahrlehrerKlassenzuordnung
            {
                FahrlehrerID = (int)I(r["FahrlehrerKey"], idz.Fahrlehrer),
                KlasseID = (int)I(r["EinzelklasseKey"], idz.Fuehrerscheinklasse)
            };

            fc.Entry(fkzo).State = EntityState.Added;
            fc.SaveChanges();
        }
    }
}
