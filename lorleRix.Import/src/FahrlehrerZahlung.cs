/*
 * Imports TFahrlehrerZahlung rows as payments between two instructors, saves each one, and records
 * its FahrlehrerZahlungKey against the new FahrlehrerZahlungID in idz.FahrlehrerZahlung.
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
    public class FahrlehrerZahlung : BaseImport
    {
        public FahrlehrerZahlung(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrlehrerZahlung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // Sender and receiver are both looked up in idz.Fahrlehrer, so the Fahrlehrer import
            // must run first. Datum and Betrag are cast to non-nullable types, and unboxing a null
            // into them throws.
            lorleRix.DatenVertrag.FahrlehrerZahlung f = new lorleRix.DatenVertrag.FahrlehrerZahlung
            {
                Datum = (DateTime)N(r["Datum"], null),
                SenderFahrlehrerID = I(r["SenderFahrlehrerKey"], idz.Fahrlehrer),
                EmpfaengerFahrlehrerID = I(r["EmpfaengerFahrlehrerKey"], idz.Fahrlehrer),
                Beschreibung = (string)N(r["Beschreibung"], null),
                Betrag = (decimal)N(r["Betrag"], null)
            };
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();
            idz.FahrlehrerZahlung.Add((int)r["FahrlehrerZahlungKey"], f.FahrlehrerZahlungID);
        }
    }
}
