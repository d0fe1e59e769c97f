/*
 * Runs a second pass over TKonto. It finds each account created by the KontoPre pass via idz.Konto
 * and sets its MwStID from idz.Mwst, so it must run after KontoPre and after the import that fills
 * idz.Mwst.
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
    public class KontoPost : BaseImport
    {
        public KontoPost(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TKonto;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            var kontoID = (int)I(r["KontoKey"], idz.Konto);
            // Single throws unless exactly one Konto has that ID.
            lorleRix.DatenVertrag.Konto f = fc.Konto.Single(k => k.KontoID == kontoID);
            f.MwStID = I(r["MwStKey"], idz.Mwst);
            fc.Entry(f).State = EntityState.Modified;
            fc.SaveChanges();
        }
    }
}
