/*
 * Copies each TKategorie row into a new Kategorie entity. It resolves SollKonto, HabenKonto and
 * MwStKonto through idz.Konto and the MwSt key through idz.Mwst, saves the entity, and records
 * KategorieKey against the new KategorieID in idz.Kategorie.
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
    public class Kategorie : BaseImport
    {
        public Kategorie(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TKategorie;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // Casting through int? lets a null value become a null Vorgang instead of throwing.
            lorleRix.DatenVertrag.Kategorie f = new lorleRix.DatenVertrag.Kategorie
            {
                Vorgang = (lorleRix.DatenVertrag.Vorgang?)(int?)N(r["VorgangKey"], null),
                KategorieName = (string)N(r["KategorieName"], null),
                SollKontoID = I(r["SollKontoKey"], idz.Konto),
                HabenKontoID = I(r["HabenKontoKey"], idz.Konto),
                MwStID = I(r["MwStKey"], idz.Mwst),
                MwStKontoID = I(r["MwStKontoKey"], idz.Konto),
                Geloescht = (bool)N(r["gelöscht"], null)
            };
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();
            idz.Kategorie.Add((int)r["KategorieKey"], f.KategorieID);
        }
    }
}
