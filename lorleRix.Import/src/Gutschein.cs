/*
 * Imports TGutschein voucher rows, resolving pupil, VAT rate and two bookings through maps from
 * earlier imports. It saves each voucher and records its GutscheinKey against the new GutscheinID
 * in idz.Gutschein.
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
    public class Gutschein : BaseImport
    {
        public Gutschein(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TGutschein;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // ZahlungKey and BuchungKey are both resolved through idz.Buchung, into
            // BuchungZahlungID and BuchungEinloesungID. The amount comes from the Preis column,
            // and the VAT rate comes from MwStSatz via idz.Mwst.
            lorleRix.DatenVertrag.Gutschein f = new lorleRix.DatenVertrag.Gutschein
            {
                GutscheinNr = (int)N(r["GutscheinNr"], null),
                SchuelerID = I(r["SchülerKey"], idz.Schueler),
                Datum = (DateTime)N(r["Datum"], null),
                Fuer = (string)N(r["Für"], null),
                Von = (string)N(r["Von"], null),
                Betrag = (decimal)N(r["Preis"], null),
                MwStSatzID = I(r["MwStSatz"], idz.Mwst),
                BuchungZahlungID = I(r["ZahlungKey"], idz.Buchung),
                BuchungEinloesungID = I(r["BuchungKey"], idz.Buchung),
                Eingeloest = (bool)N(r["IstEingeloest"], null)
            };
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();
            idz.Gutschein.Add((int)r["GutscheinKey"], f.GutscheinID);
        }
    }
}
