/*
 * Links imported vehicles to licence classes, one TFahrzeugKlassenZuordnung row at a time,
 * translating both keys through idz.Fahrzeug and idz.Fuehrerscheinklasse. A row whose insert
 * throws is skipped instead of stopping the import, and no mapping is kept for the new link.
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
    public class FahrzeugKlassenZuordnung : BaseImport
    {
        public FahrzeugKlassenZuordnung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrzeugKlassenZuordnung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // Declared outside the try so the catch can reach it. It stays null if building the
            // entity throws, and then there is nothing to detach.
            lorleRix.DatenVertrag.FahrzeugKlassenzuordnung f = null;
            try
            {
                f = new lorleRix.DatenVertrag.FahrzeugKlassenzuordnung
                {
                    FahrzeugID = I(r["FahrzeugKey"], idz.Fahrzeug),
                    KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse)
                };
                fc.Entry(f).State = EntityState.Added;
                fc.SaveChanges();
            }
            catch (Exception)
            {
                // A failed entry is detached, so the next SaveChanges does not send it again.
                if (f != null)
                    fc.Entry(f).State = EntityState.Detached;
            }
        }
    }
}
