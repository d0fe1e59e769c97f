using System;
using System.Collections.Generic;
using System.Linq;
using lorleRix.DataAccess.FSDaten;
using System.Data;
using System.Data.OleDb;
using lorleRix.DatenVertrag;
using System.Data.Entity;

namespace lorleRix.Import.Daten
{
    /// <summary>
    /// Gathers every TText row into a single Text record, with each row filling the one property
    /// chosen by its TextObjekt key.
    /// </summary>
    public class Text : BaseImport
    {
        public Text(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TText;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // If the database already holds Text records, FirstOrDefault takes one of them and the
            // import overwrites its fields, so only one record is ever filled.
            lorleRix.DatenVertrag.Text t = fc.Text.Local.FirstOrDefault() ?? fc.Text.FirstOrDefault() ?? new lorleRix.DatenVertrag.Text();

            // N turns DBNull into null. A null key skips the switch, but the record is still
            // marked below, and keys not listed in the switch are ignored.
            var key = (string)N(r["TextObjekt"]);
            var text = (string)N(r["Inhalt"]);

            if (key != null)
                switch (key)
                {
                    // String cases match exactly and case-sensitively, so "agb" fills
                    // Ausbildungsauftrag while "AGBs" fills Agb.
                    case "agb":
                        t.Ausbildungsauftrag = text;
                        break;
                    case "AGBs":
                        t.Agb = text;
                        break;
                    case "briefkopf1":
                        t.Kopf_1 = text;
                        break;
                    case "briefkopf2":
                        t.Kopf_2 = text;
                        break;
                    case "briefkopf3":
                        t.Kopf_3 = text;
                        break;
                    case "briefkopf4":
                        t.Kopf_4 = text;
                        break;
                    case "briefkopf5":
                        t.Kopf_5 = text;
                        break;
                    case "briefkopf6":
                        t.Kopf_6 = text;
                        break;
                    case "briefkopf7":
                        t.Kopf_7 = text;
                        break;
                    case "FSKennNr":
                        t.FSKennziffer = text;
                        break;
                    case "Gesamtrechnungtext":
                        t.Gesamtrechnung = text;
                        break;
                    case "GesamtrechnungtextEinzugsermächtigung":
                        t.GesamtrechnungSepaMandat = text;
                        break;
                    // Keys with ß or umlauts must match the source spelling character for
                    // character, or the row is silently ignored.
                    case "mahnung1fuß":
                        t.MahnungFuss1 = text;
                        break;
                    case "mahnung1kopf":
                        t.MahnungKopf1 = text;
                        break;
                    case "mahnung2fuß":
                        t.MahnungFuss2 = text;
                        break;
                    case "mahnung2kopf":
                        t.MahnungKopf2 = text;
                        break;
                    case "mahnung3fuß":
                        t.MahnungFuss3 = text;
                        break;
                    case "mahnung3kopf":
                        t.MahnungKopf3 = text;
                        break;
                    case "ort":
                        t.Ort = text;
                        break;
                    case "plz":
                        t.Plz = text;
                        break;
                    case "RechnungFußzeile":
                        t.RechnungFuss = text;
                        break;
                    case "rechnungtext":
                        t.Teilrechnung = text;
                        break;
                    case "RechnungtextEinzugsermächtigung":
                        t.TeilrechnungSepaMandat = text;
                        break;
                    case "Steuernummer":
                        t.Steuernummer = text;
                        break;
                    case "straße":
                        t.Strasse = text;
                        break;
                    case "Fahrschule":
                        t.Fahrschule = text;
                        break;
                }

            // TextID stays 0 until the first save, so the record is added once and only modified
            // after that. Later rows find the still unsaved record through Local, so DoCommit
            // saves one combined record.
            fc.Entry<lorleRix.DatenVertrag.Text>(t).State = t.TextID == 0 ? EntityState.Added : EntityState.Modified;
        }

        /// <summary>
        /// ImportDataRow never saves, so the combined Text record is written only by this single
        /// SaveChanges.
        /// </summary>
        public override void DoCommit(FahrschulContext fc)
        {
            fc.SaveChanges();
        }
    }

    /// <summary>
    /// Turns each TTextverarbeitungAdressat row into an addressee that points to the newly
    /// generated ID of its imported document.
    /// </summary>
    public class TextverarbeitungAdressat : BaseImport
    {
        public TextverarbeitungAdressat(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TTextverarbeitungAdressat;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.TextverarbeitungAdressat ta = new lorleRix.DatenVertrag.TextverarbeitungAdressat();
            try
            {
                // The document must have been imported before this, or else Value throws on a
                // missing mapping. The catch then drops the row without a message.
                ta.DokumentID = this.I(r["DokumentKey"], this.idz.TextverarbeitungDokument).Value;
                // A DBNull address is stored as an empty string, not null.
                ta.Versandadresse = (string)this.N(r["Versandadresse"], "");

                fc.Entry<lorleRix.DatenVertrag.TextverarbeitungAdressat>(ta).State = EntityState.Added;
                // The row is saved on its own so that a failure affects only this row and can be
                // handled in the catch below.
                fc.SaveChanges();
            }
            catch (Exception)
            {
                // Without detaching, a failed Added entity would stay tracked, and every later
                // SaveChanges on the same context would try to insert it again and fail. If Value
                // threw before the entity was attached, this only leaves it untracked.
                fc.Entry<lorleRix.DatenVertrag.TextverarbeitungAdressat>(ta).State = EntityState.Detached;
            }
        }
    }

    /// <summary>
    /// Saves each document at once so that its generated DokumentID can be recorded against the
    /// source DokumentKey for the addressee import.
    /// </summary>
    public class TextverarbeitungDokument : BaseImport
    {
        public TextverarbeitungDokument(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TTextverarbeitungDokument;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.TextverarbeitungDokument td = new lorleRix.DatenVertrag.TextverarbeitungDokument();

            td.DokumentName = (string)this.N(r["Dokumentname"], null);
            // The value is unboxed as byte before the enum conversion, so the column must hold a
            // byte; a DBNull gives null, and the unboxing then throws.
            td.Briefart = (lorleRix.DatenVertrag.Dokumentart)((byte)this.N(r["Briefart"], null));
            // A DBNull date becomes the current time, and N moves any date before the year 1753 up
            // to that year.
            td.Datum = (DateTime)this.N(r["Datum"], DateTime.Now);
            td.Betreffzeile = (string)this.N(r["Betreffzeile"], null);
            td.Text = (string)this.N(r["Text"], null);
            td.Gruss = (string)this.N(r["Gruß"], null);
            td.Fusszeile = (string)this.N(r["Fußzeile"], null);
            td.Seitennummerierung = (bool)this.N(r["Seitennumerierung"], null);

            fc.Entry<lorleRix.DatenVertrag.TextverarbeitungDokument>(td).State = EntityState.Added;
            fc.SaveChanges();

            // Dictionary.Add throws on a DokumentKey seen twice. That happens after SaveChanges,
            // so the duplicate document is already stored but its ID is not mapped.
            this.idz.TextverarbeitungDokument.Add((int)r["DokumentKey"], td.DokumentID);
        }
    }

    /// <summary>
    /// Imports topics one row at a time and maps each ThemaKey to the generated ThemaID, which
    /// ThemaKlassenzuordnung and Unterricht look up.
    /// </summary>
    public class Thema : BaseImport
    {
        public Thema(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TThema;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Thema t = new lorleRix.DatenVertrag.Thema();
            // These unboxings need exact column types: int for ThemaNr, short for Thematyp and
            // bool for gelöscht. DBNull makes any of them throw.
            t.ThemaNr = (int)this.N(r["ThemaNr"], null);
            t.ThemaTyp = (lorleRix.DatenVertrag.ThemaTyp)((short)this.N(r["Thematyp"], null));
            t.ThemaName = (string)this.N(r["Thema"], null);
            t.Geloescht = (bool)this.N(r["gelöscht"], null);

            fc.Entry<lorleRix.DatenVertrag.Thema>(t).State = EntityState.Added;
            fc.SaveChanges();

            this.idz.Thema.Add((int)r["ThemaKey"], t.ThemaID);
        }
    }

    /// <summary>
    /// Links topics to licence classes. Both ends are looked up in maps that the Thema import and
    /// the Fuehrerscheinklasse import must already have filled.
    /// </summary>
    public class ThemaKlassenzuordnung : BaseImport
    {
        public ThemaKlassenzuordnung(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TThemaKlassenzuordnung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.ThemaKlassenzuordnung t = new lorleRix.DatenVertrag.ThemaKlassenzuordnung();
            t.ThemaID = I(r["ThemaKey"], idz.Thema).Value;
            t.KlasseID = I(r["EinzelklasseKey"], idz.Fuehrerscheinklasse).Value;

            // Only marked as Added here; all link rows are inserted together by DoCommit.
            fc.Entry<lorleRix.DatenVertrag.ThemaKlassenzuordnung>(t).State = EntityState.Added;
        }

        public override void DoCommit(FahrschulContext fc)
        {
            fc.SaveChanges();
        }
    }

    /// <summary>
    /// Imports practice topics one by one so that each UebungsthemaKey can be mapped to its
    /// generated ID.
    /// </summary>
    public class Uebungsthema : BaseImport
    {
        public Uebungsthema(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TUebungsthema;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Uebungsthema t = new lorleRix.DatenVertrag.Uebungsthema();

            // The raw column value is unboxed straight into the enum, so this succeeds only when
            // the boxed type matches the enum's underlying type.
            t.Leistungsstufe = (lorleRix.DatenVertrag.Leistungsstufe)N(r["LeistungsstufeKey"]);
            t.Bezeichnung = (string)N(r["Bezeichnung"]);

            fc.Entry<lorleRix.DatenVertrag.Uebungsthema>(t).State = EntityState.Added;
            fc.SaveChanges();

            this.idz.Uebungsthema.Add((int)r["UebungsthemaKey"], t.UebungsthemaID);
        }
    }

    /// <summary>
    /// Same pattern as ThemaKlassenzuordnung: both keys must already be mapped, and all rows are
    /// saved in DoCommit.
    /// </summary>
    public class UebungsthemaKlassenzuordnung : BaseImport
    {
        public UebungsthemaKlassenzuordnung(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TUebungsthemaKlassenzuordnung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.UebungsthemaKlassenzuordnung t = new lorleRix.DatenVertrag.UebungsthemaKlassenzuordnung();
            t.UebungsthemaID = I(r["UebungsthemaKey"], idz.Uebungsthema).Value;
            t.KlasseID = I(r["EinzelklasseKey"], idz.Fuehrerscheinklasse).Value;

            fc.Entry<lorleRix.DatenVertrag.UebungsthemaKlassenzuordnung>(t).State = EntityState.Added;
        }

        public override void DoCommit(FahrschulContext fc)
        {
            fc.SaveChanges();
        }
    }

    /// <summary>
    /// Imports lessons and maps each UnterrichtKey to its generated UnterrichtID. Unlike the link
    /// importers, missing references are stored as null instead of throwing.
    /// </summary>
    public class Unterricht : BaseImport
    {
        public Unterricht(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TUnterricht;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Unterricht t = new lorleRix.DatenVertrag.Unterricht();

            t.Datum = (DateTime)N(r["Datum"]);
            t.FilialeID = I(r["FilialKey"], idz.Filiale);

            // Only the time of day is kept; for example 1899-12-30 08:30 gives 08:30. A start time
            // dated before 1753 has already been reset to midnight by N.
            var dt = (DateTime?)N(r["AnfangsZeit"]);
            if (dt.HasValue)
                t.Anfangszeit = dt.Value.TimeOfDay;

            // Dauer, Unterrichtstyp, gelöscht and IstEUThema are unboxed without a default, so a
            // DBNull in any of them throws.
            t.Dauer = (int)N(r["Dauer"]);
            t.FahrlehrerID = I(r["FahrlehrerKey"], idz.Fahrlehrer);
            t.Unterrichtstyp = (lorleRix.DatenVertrag.Unterrichtstyp)N(r["Unterrichtstyp"]);
            // NachschulungsKey is translated through the Nachschulung map and stored as SeminarID.
            t.SeminarID = I(r["NachschulungsKey"], idz.Nachschulung);
            t.KlasseID = I(r["KlasseKey"], idz.Fuehrerscheinklasse);
            t.ThemaID = I(r["ThemaKey"], idz.Thema);
            t.Geloescht = (bool)N(r["gelöscht"]);
            t.LeistungListeID = I(r["LeistungListeKey"], idz.LeistungListe);
            t.IstEUThema = (bool)N(r["IstEUThema"]);

            fc.Entry<lorleRix.DatenVertrag.Unterricht>(t).State = EntityState.Added;
            fc.SaveChanges();

            this.idz.Unterricht.Add((int)r["UnterrichtKey"], t.UnterrichtID);
        }
    }

    /// <summary>
    /// Reads key/value settings. Known keys set fields on one shared Anpassen record, and any other
    /// key is kept as its own UserObjekt row.
    /// </summary>
    public class UserObjekt : BaseImport
    {
        public UserObjekt(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TUserObjekt;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            // Unlike Text, this record is saved after every row, so the database query finds the
            // record the first row inserted; no Local lookup is needed.
            lorleRix.DatenVertrag.Anpassen a = fc.Anpassen.FirstOrDefault() ?? new lorleRix.DatenVertrag.Anpassen();

            var userObjekt = (string)N(r["UserObjekt"]);
            var s = (string)N(r["Inhalt"]);
            var beschreibung = (string)N(r["UserObjektBeschreibung"]);

            // The content is parsed every possible way up front, and each case picks the form it
            // needs. b is true only for "ja" or "true" in any letter case.
            bool b = "ja".Equals(s, StringComparison.OrdinalIgnoreCase) || "true".Equals(s, StringComparison.OrdinalIgnoreCase);
            int i = 0;
            // TryParse leaves i at 0 when the text is not an integer, e.g. "12.5" or null gives 0.
            int.TryParse(s, out i);
            DateTime d;
            DateTime.TryParse(s, out d);
            decimal m;
            // decimal.TryParse uses the current culture, so under a German culture "2,50" gives
            // 2.50. Unparsable text leaves m at 0.
            decimal.TryParse(s, out m);

            switch (userObjekt)
            {
                case "unterrichtanfang":
                    // Unlike the TryParse calls above, TimeSpan.Parse throws on null or malformed
                    // text such as "8 Uhr"; "08:00" parses.
                    a.AnfangszeitTheorieunterricht = TimeSpan.Parse(s);
                    break;
                case "StandardBuchhaltungskonto":
                    a.AngezeigtesKontoID = I((object)i, idz.Konto);
                    break;
                case "AutoDatensicherung":
                    a.AutomatischeDatensicherung = b;
                    break;
                case "KontoB":
                    a.BarzahlungsKontoID = I((object)i, idz.Konto);
                    break;
                case "lehrerdauer":
                    a.BasisLohnstundenberechnung = i;
                    break;
                case "fahrstundedauer":
                    a.DauerFahrstunde = i;
                    break;
                case "unterrichtdauer":
                    a.DauerUnterrichtsstunde = i;
                    break;
                case "Forderungskonto":
                    a.ForderungsKontoID = I((object)i, idz.Konto);
                    break;
                case "Gutscheinkonto":
                    a.GutscheinKontoID = I((object)i, idz.Konto);
                    break;
                case "BuchhaltungIstBesteuerung":
                    // Only the value -1 counts as true; 1, 0 or unparsable text give false.
                    a.IstBesteuerung = i == -1;
                    break;
                case "lohnbindung":
                    a.Lohnbindung = i;
                    break;
                case "MahnungBezeichnung1":
                    a.MahnungsBezeichnung1 = s;
                    break;
                case "MahnungBezeichnung2":
                    a.MahnungsBezeichnung2 = s;
                    break;
                case "MahnungBezeichnung3":
                    a.MahnungsBezeichnung3 = s;
                    break;
                case "Mahnungautomatisch":
                    a.MahnungserstellungAutomatisch = b;
                    break;
                case "MahnungAb":
                    a.MahnungserstellungMindestbetrag = m;
                    break;
                case "MahnungTage1":
                    a.MahnungserstellungTage1 = i;
                    break;
                case "MahnungTage2":
                    a.MahnungserstellungTage2 = i;
                    break;
                case "MahnungTage3":
                    a.MahnungserstellungTage3 = i;
                    break;
                case "MahnungGebühr1":
                    a.Mahnungsgebuehr1 = m;
                    break;
                case "MahnungGebühr2":
                    a.Mahnungsgebuehr2 = m;
                    break;
                case "MahnungGebühr3":
                    a.Mahnungsgebuehr3 = m;
                    break;
                case "preisbindung":
                    a.Preisbindung = i;
                    break;
                case "PreisbindungErfassen":
                    a.PreisbindungBeimErfassenPruefen = b;
                    break;
                case "AutoPreisbindung":
                    a.PreisbindungBeimStartPruefen = b;
                    break;
                case "Rechnungautomatisch":
                    a.RechnungserstellungAutomatisch = b;
                    break;
                case "rechnungab":
                    a.RechnungserstellungMindestbetrag = m;
                    break;
                case "rechnungtag":
                    a.RechnungserstellungTag = i;
                    break;
                case "FormatRechnungsNr":
                    // The integer is cast to the enum without a range check, so any number is
                    // accepted.
                    a.RechnungsNrFormat = (RechnungsNrFormat)i;
                    break;
                case "RechnungsNrAnzahlStellen":
                    a.RechnungsNrStellen = i;
                    break;
                case "KontoS":
                    a.ScheckKontoID = I((object)i, idz.Konto);
                    break;
                case "StammfahrlehrerHinweis":
                    a.StammfahrlehrerSofortAendern = b;
                    break;
                case "Stammfahrlehrer":
                    a.StammfahrlehrerVerwenden = b;
                    break;
                case "StammfahrzeugHinweis":
                    a.StammfahrzeugSofortAendern = b;
                    break;
                case "Stammfahrzeug":
                    a.StammfahrzeugVerwenden = b;
                    break;
                case "Standardklasse":
                    a.StandardfuehrerscheinklasseID = I((object)i, idz.Fuehrerscheinklasse);
                    break;
                case "KontoÜ":
                    a.UeberweisungsKontoID = I((object)i, idz.Konto);
                    break;
                case "geburtstag":
                    a.VorlaufGeburtstagsliste = i;
                    break;
                // Keys not listed above end up here, a null key included, because a switch on a
                // null string goes to default.
                default:
                    lorleRix.DatenVertrag.UserObjekt uo = new lorleRix.DatenVertrag.UserObjekt { Schluessel = userObjekt, Wert = s, Beschreibung = beschreibung };
                    fc.Entry<lorleRix.DatenVertrag.UserObjekt>(uo).State = EntityState.Added;
                    break;
            }

            // The Anpassen record is marked and saved for every row, including rows handled by the
            // default case. It is Added until it has an ID, and Modified after that.
            fc.Entry<lorleRix.DatenVertrag.Anpassen>(a).State = a.AnpassenID == 0 ? EntityState.Added : EntityState.Modified;
            fc.SaveChanges();
        }
    }

    /// <summary>
    /// Imports payment terms and maps each ZahlungsbedingungKey to its generated ID.
    /// </summary>
    public class Zahlungsbedingung : BaseImport
    {
        public Zahlungsbedingung(ImportIDZuordnungen idz, string cStr)
            : base(idz, cStr)
        {

        }

        public override DataSet GetDataSet()
        {
            return GetDataSet("SELECT * FROM TZahlungsbedingung;");
        }

        public override void ImportDataRow(DataRow r, FahrschulContext fc)
        {
            lorleRix.DatenVertrag.Zahlungsbedingung z = new lorleRix.DatenVertrag.Zahlungsbedingung();

            z.Bezeichnung = (string)N(r["Bezeichnung"]);
            // The value is unboxed as short and then widened, so the column must hold a short;
            // Skonto must likewise be a boxed double.
            z.FaelligTage = (int)((short)N(r["FaelligTage"]));
            z.SkontoTage = (int)((short)N(r["SkontoTage"]));
            z.Skonto = (double)N(r["Skonto"]);
            z.Einzugsermaechtigung = (bool)N(r["Einzugsermaechtigung"]);

            fc.Entry<lorleRix.DatenVertrag.Zahlungsbedingung>(z).State = EntityState.Added;
            fc.SaveChanges();

            this.idz.Zahlungsbedingung.Add((int)r["ZahlungsbedingungKey"], z.ZahlungsbedingungID);
        }
    }

    /// <summary>
    /// Shared base of all importers. It holds the ID maps and the source connection string, and
    /// offers the helpers N and I.
    /// </summary>
    public abstract class BaseImport
    {
        /// <summary>
        /// Old-key to new-ID dictionaries that importers write after saving and read when resolving
        /// foreign keys.
        /// </summary>
        protected ImportIDZuordnungen idz;
        protected string cStr;

        public abstract DataSet GetDataSet();
        public abstract void ImportDataRow(DataRow r, FahrschulContext fc);

        public BaseImport(ImportIDZuordnungen idz, string cStr)
        {
            this.idz = idz;
            this.cStr = cStr;
        }

        /// <summary>
        /// No-op by default, for importers that already save in ImportDataRow; importers that only
        /// mark entities override it to save them.
        /// </summary>
        public virtual void DoCommit(FahrschulContext fc)
        {

        }

        /// <summary>
        /// Loads the whole result of the query into memory through a new connection built from
        /// cStr.
        /// </summary>
        protected DataSet GetDataSet(string sqlCommand)
        {
            OleDbConnection oleDbConnection = new OleDbConnection(cStr);
            OleDbDataAdapter odda = new OleDbDataAdapter(sqlCommand, oleDbConnection);
            DataSet ds = new DataSet();
            odda.Fill(ds);
            oleDbConnection.Close();
            return ds;
        }

        /// <summary>
        /// Replaces DBNull with def and moves dates before 1753 into that year. The new date keeps
        /// month and day but drops the time, e.g. 0100-03-05 14:00 becomes 1753-03-05 00:00, and 29
        /// February throws because 1753 is not a leap year.
        /// </summary>
        protected object N(object obj, object def = null)
        {
            if (obj is DBNull)
                return def;

            if (obj is DateTime && ((DateTime)obj).Year < 1753)
            {
                obj = new DateTime(1753, ((DateTime)obj).Month, ((DateTime)obj).Day);
            }

            return obj;
        }

        /// <summary>
        /// Translates a source key into the new ID. It returns null for DBNull or an unmapped key;
        /// with a map {5→12}, 5 gives 12 and 7 gives null.
        /// </summary>
        protected int? I(object id, Dictionary<int, int> dict)
        {
            if (id is DBNull)
                return (int?)null;

            // This is an unboxing, so id must be a boxed int; a short or long value throws
            // InvalidCastException.
            int k = (int)id;
            if (!dict.ContainsKey(k))
                return (int?)null;

            return dict[k];
        }
    }
}
