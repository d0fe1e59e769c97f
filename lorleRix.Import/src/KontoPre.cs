/*
 * Runs the first pass over TKonto. Each row becomes a new Konto with its number, name, type, bank
 * and DATEV fields, is saved, and its KontoKey is recorded against the new KontoID in idz.Konto.
 * The MwSt link is left null here and is set later by KontoPost.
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
    public class KontoPre : BaseImport
    {
        public KontoPre(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TKonto;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Konto f = new lorleRix.DatenVertrag.Konto
            {
                KontoNr = (int)N(r["KontoNr"], null),
                KontoName = (string)N(r["KontoName"], null),
                Kontoart = (lorleRix.DatenVertrag.Kontoart)N(r["KontoartKey"], null),
                MwStID = null,
                KontoInhaber = (string)N(r["Kontoinhaber"], null),
                Kontonummer = (string)N(r["Kontonummer"], null),
                Bankname = (string)N(r["Bankname"], null),
                Bankleitzahl = (string)N(r["Bankleitzahl"], null),
                DatevBS = (string)N(r["DatevBS"], null),
                DatevAutomatikkonto = (bool)N(r["DatevAutomatikkonto"], null),
                Geloescht = (bool)N(r["gelöscht"], null),
                Ertragskonto = (bool)N(r["Ertragskonto"], null)
            };
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();

            // Kategorie and KontoPost resolve account keys through this map.
            idz.Konto.Add((int)r["KontoKey"], f.KontoID);
        }
    }
}
