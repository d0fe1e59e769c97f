/*
 * Copies each row of the TFahrlehrer table into a new DatenVertrag.Fahrlehrer entity, saves it
 * through the FahrschulContext passed in, and records the row's FahrlehrerKey against the saved
 * FahrlehrerID in idz.Fahrlehrer. Coded columns such as Anrede, Konfession and Familienstand are
 * turned into text or enum values, and up to two phone numbers become Kontakt entries. The
 * Lohngruppe and Stammfahrzeug keys are resolved through maps that earlier imports filled. The
 * maxFahrlehrer count carries over between rows of one instance and limits how many instructors
 * stay active.
 */
using lorleRix;
using lorleRix.DataAccess;
using lorleRix.Import;
using lorleRix.Import.Daten;
using lorleRix.DataAccess.FSDaten;
using System;
using System.Data;
using System.Data.Entity;
using System.Data.SqlClient;
using System.Transactions;
using System.Collections.Generic;
using lorleRix.DatenVertrag;

namespace lorleRix.Import.Daten
{
    public class Fahrlehrer : BaseImport
    {
        /// <summary>
        /// Number of active instructors still allowed to stay active. ImportDataRow lowers it for
        /// each row not marked gelöscht, so the count carries over between rows of the same
        /// instance.
        /// </summary>
        private int maxFahrlehrer;
        public Fahrlehrer(ImportIDZuordnungen idz, string cStr, int maxFahrlehrer) : base(idz, cStr)
        {
            this.maxFahrlehrer = maxFahrlehrer;
        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TFahrlehrer;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Fahrlehrer f = new lorleRix.DatenVertrag.Fahrlehrer
            {
                FahrlehrerCode = (string)N(r["FahrlehrerCode"], "0000"),
                FahrlehrerNr = (int)N(r["FahrlehrerNr"], 0),
                Name = (string)N(r["Name"], null),
                Vorname = (string)N(r["Vorname"], null)
            };


            // Anrede codes 1, 2 and 3 become Herr, Frau and Firma. Any other code throws before
            // SaveChanges, so the row is not saved and nothing is added to idz.Fahrlehrer.
            int? anrede = (byte)N(r["Anrede"], null);
            switch (anrede)
            {
                case 1:
                    f.Anrede = "Herr";
                    break;
                case 2:
                    f.Anrede = "Frau";
                    break;
                case 3:
                    f.Anrede = "Firma";
                    break;
                default:
                    throw new Exception("Unbekannte Anrede: " + anrede);
            }
            f.Strasse = (string)N(r["Straße"], "");
            f.Plz = (string)N(r["Plz"], "");
            f.Ort = (string)N(r["Ort"], "");


            string ek1 = (string)N(r["TelefonNr1"], null);
            string ekb1 = (string)N(r["TelefonNrBemerkung1"], null);
            // The list is created even when both numbers are empty, so KontaktListe is never null.
            // A remark is stored only together with its number, so an empty TelefonNr1 with
            // TelefonNrBemerkung1 set adds nothing.
            f.KontaktListe = new List<Kontakt>();
            if (!string.IsNullOrEmpty(ek1))
            {
                f.KontaktListe.Add(new Kontakt()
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
                f.KontaktListe.Add(new Kontakt()
                {
                    KontaktWert = ek2,
                    Bemerkung = ekb2,
                    KontaktArt = (Kontaktart.Telefon)

                });
            }

            f.Geburtsdatum = (DateTime?)N(r["Geburtsdatum"], null);
            f.Geburtsname = (string)N(r["Geburtsname"], null);
            f.Geburtsort = (string)N(r["Geburtsort"], null);
            f.Staatsangehoerigkeit = (string)N(r["Staatsangehörigkeit"], "Deutsch");
            // If bkonf is null or outside 1 to 5, Konfession stays unset; code 4 sets an empty
            // string.
            var bkonf = (byte?)N(r["Konfession"], null);
            if (bkonf != null)
            {
                switch ((byte)bkonf)
                {
                    case 1:
                        f.Konfession = "rk";
                        break;
                    case 2:
                        f.Konfession = "ev";
                        break;
                    case 3:
                        f.Konfession = "--";
                        break;
                    case 4:
                        f.Konfession = "";
                        break;
                    case 5:
                        f.Konfession = "rk/ev";
                        break;
                }
            }
            // The value is unboxed as byte first, because a boxed byte can only be unboxed to
            // byte, and is then converted to the enum. Lohnsteuerklasse goes through byte? in the
            // same way.
            f.Familienstand = (Familienstand)(byte)N(r["Familienstand"], null);
            f.AnzahlKinder = (int?)N(r["AnzahlKinder"], null);
            f.Lohnsteuerklasse = (int?)(byte?)N(r["Lohnsteuerklasse"], null);
            f.Krankenkasse = (string)N(r["Krankenkasse"], null);
            f.AnschriftKK = (string)N(r["AnschriftKK"], null);
            f.FahrlehrerscheinNr = (string)N(r["FahrlehrerscheinNr"], null);
            f.AusstellendeBehoerde = (string)N(r["AusstellendeBehörde"], null);
            f.AusstellungsDatum = (DateTime?)N(r["AusstellungsDatum"], null);
            f.KrankenkassenNr = (string)N(r["KrankenkassenNr"], null);
            f.SozialversicherungsNr = (string)N(r["SozialversicherungsNr"], null);
            f.Finanzamt = (string)N(r["Finanzamt"], null);
            f.Einstellungsdatum = (DateTime?)N(r["Einstellungsdatum"], null);
            f.Entlassungsdatum = (DateTime?)N(r["Entlassungsdatum"], null);
            // Lohngruppe and Fahrzeug must be imported before this, because their keys are looked
            // up in idz.Lohngruppe and idz.Fahrzeug.
            f.LohngruppenID = I(r["LohngruppeKey"], idz.Lohngruppe);
            f.Bemerkung = (string)N(r["Bemerkungen"], null);
            f.Bankueberweisung = (bool)N(r["Banküberweisung"], null);
            f.Bankname = (string)N(r["Bankname"], null);
            f.BLZ = (string)N(r["Blz"], null);
            f.KontoNr = (string)N(r["KontoNr"], null);
            f.LohnbindungBis = (DateTime?)N(r["LohnbindungBis"], null);
            f.Grundlohn = (decimal?)N(r["Grundlohn"], null);
            f.Jahresurlaub = (double?)N(r["Jahresurlaub"], null);
            f.StammfahrzeugID = I(r["StammfahrzeugKey"], idz.Fahrzeug);
            f.Ist_Fahrlehrer = true;
            f.Inaktiv = (bool)N(r["gelöscht"], null);
            // The decrement happens after the check. With maxFahrlehrer 2 and three active rows,
            // the checks see 2, 1 and 0, so only the third row is stored as inactive. Rows already
            // marked gelöscht do not use up the count.
            if (!f.Inaktiv)
            {
                if (maxFahrlehrer-- <= 0)
                {
                    f.Inaktiv = true;
                }
            }

            // Saving comes before the key is read, so f.FahrlehrerID holds the value set on save.
            // It is mapped to the source key for later imports such as FahrlehrerKlassenzuordnung,
            // FahrlehrerZahlung and Fahrtenbuch.
            fc.Entry(f).State = EntityState.Added;
            fc.SaveChanges();
            idz.Fahrlehrer.Add((int)r["FahrlehrerKey"], f.FahrlehrerID);
        }
    }
}
