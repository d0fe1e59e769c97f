/*
 * Imports TFiliale branch rows. Each becomes a Filiale entity with address, up to two phone
 * contacts, a price list and flags; it is saved at once, and its FilialKey is recorded against the
 * new FilialID in idz.Filiale. The price list key is looked up in idz.Preisliste, so the
 * Preisliste import must run earlier.
 */
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;
using System.Collections.Generic;
using lorleRix;
using lorleRix.DataAccess;
using lorleRix.Import;
using lorleRix.Import.Daten;
using lorleRix.DataAccess.FSDaten;
using lorleRix.DatenVertrag;

namespace lorleRix.Import.Daten
{
    public class Filiale : BaseImport
    {
        public Filiale(ImportIDZuordnungen idz, string cStr) : base(idz, cStr)
        {
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFiliale;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Filiale f = new lorleRix.DatenVertrag.Filiale
            {
                FilialNr = (int)(byte)N(r["FilialNr"], null),
                FilialRePraefix = (string)N(r["FilialRePräfix"], null),
                FilialName = (string)N(r["FilialName"], null),
                Strasse = (string)N(r["Straße"], null),
                Plz = (string)N(r["Plz"], null),
                Ort = (string)N(r["Ort"], null),

            };

            string ek1 = (string)N(r["TelefonNr1"], null);
            string ekb1 = (string)N(r["TelefonNrBemerkung1"], null);
            // Kontakte is always set, even to an empty list, and a number adds a Kontakt only when
            // it is non-empty. With TelefonNr1 empty and TelefonNr2 set, the list holds one entry,
            // and a remark whose number is empty is dropped.
            f.Kontakte = new List<Kontakt>();
            if (!string.IsNullOrEmpty(ek1))
            {
                f.Kontakte.Add(new Kontakt()
                {
                    KontaktWert = ek1,
                    Bemerkung = ekb1,
                    KontaktArt = (Kontaktart.Telefon)
                });
            }


            string ek2 = (string)N(r["TelefonNr2"], null);
            string ekb2 = (string)N(r["TelefonNrBemerkung2"], null);
            if (!string.IsNullOrEmpty(ek2))
            {
                f.Kontakte.Add(new Kontakt()
                {
                    KontaktWert = ek2,
                    Bemerkung = ekb2,
                    KontaktArt = (Kontaktart.Telefon)
                });
            }

            f.Bemerkung = (string)N(r["Bemerkung"], null);
            f.PreislisteID = I(r["PreislisteKey"], idz.Preisliste);
            f.FilialNameKurz = (string)N(r["FilialNameKurz"], null);
            f.Geloescht = (bool)N(r["gelöscht"], null);

            // The FilialID read below is filled in only after SaveChanges.
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();

            idz.Filiale.Add((int)r["FilialKey"], f.FilialID);
        }
    }
}
