/*
 * Runs a full import of a backup archive into the application database. Importieren unpacks the
 * archive to an .mdb file, opens it over OLE DB, checks its version, backs up and then empties the
 * current database, and passes each table to an importer from GetImportObjects in a fixed order.
 * All importers share one ImportIDZuordnungen, so keys recorded for one table can be looked up by
 * later tables. Progress, errors and the result go to the Logger.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.Verwaltung;
using lorleRix.Import.Daten;
using lorleRix.Logik;
using lorleRix.Logik.Fahrschulverwaltung;
using System;
using System.Collections.Generic;
using System.IO;
using System.Data;
using System.Data.OleDb;
using System.Data.Entity.Validation;

namespace lorleRix.Import
{
    public class Import
    {
        Logger logger;
        string benutzer;
        string fahrschule;


        public Import(Logger logger)
        {
            this.logger = logger;
        }

        public void Importieren(string idsDatei, string mdbBenutzer, string mdbPasswort, string benutzer, string fahrschule)
        {
            // For example, backup.ids becomes backup.mdb in the same folder.
            string mdbDatei = Path.ChangeExtension(idsDatei, ".mdb");
            this.benutzer = benutzer;
            this.fahrschule = fahrschule;

            try
            {
                logger.Log("Branelia-Backup wird entpackt");
                IdsEntpacker ent = new IdsEntpacker();
                ent.Entpacken(idsDatei, mdbDatei);


                var cStr = GetConnectionString(mdbDatei, mdbBenutzer, mdbPasswort);

                // The version comes from the row with the highest versionkey; an empty table
                // throws here and ends in the outer catch.
                string dbversion = (string)GetDataSet("SELECT versionnr FROM Tifasdatversion ORDER BY versionkey DESC;", cStr).Tables[0].Rows[0][0];
                // Only this exact version string is accepted; for any other the method logs and
                // returns before any database change.
                if (dbversion != ("5.4.0"))
                {
                    logger.Log("Die Datensicherung stammt von einer nicht unterstützen branelia-Version (" + dbversion + "). Bitte aktualisieren Sie ihr altes branelia auf eine neuere Version und führen Sie den Importvorgang erneut durch. Eine neuere Version finden Sie unter http://hersteller.example/");
                    return;
                }

                var dbGrund = new DBGrundfunktionen(benutzer, fahrschule);
                logger.Log("Bestehende Datenbank wird gesichert");
                // The backup runs before AlleDatenLoeschen, so a copy of the existing data exists
                // before it is erased.
                dbGrund.BackupDatabase("Datensicherung vor Importvorgang", null, "", 100, false, false);
                logger.Log("Bestehende Datenbank wird geleert");
                dbGrund.AlleDatenLoeschen("Ich weiß was ich tue!");

                var idz = new ImportIDZuordnungen();

                int i = 0;
                var l = GetImportObjects(idz, cStr);
                foreach (var imp in l)
                {
                    logger.Log(String.Format("Tabelle {0} von {1} wird importiert: {2}", ++i, l.Count, imp.GetType().Name));
                    // lastcommitted is the index of the last row saved for this table, with -1
                    // meaning none yet.
                    bool neuverbunden = true;
                    int lastcommitted = -1;
                    FahrschulContext fc = null;
                    try
                    {
                        var ds = imp.GetDataSet();
                        // A context is created when fc is null and dropped after a commit at a row
                        // index that is a multiple of 20. Row 0 commits and drops it, rows 1 to 20
                        // share the next context, and so on.
                        for (int k = 0; k < ds.Tables[0].Rows.Count; k++)
                        {
                            var r = ds.Tables[0].Rows[k];
                            // Progress is set before the row is imported, so if the row fails,
                            // LogException records which one it was.
                            logger.LogProgress(k + 1, ds.Tables[0].Rows.Count);
                            if (fc == null)
                            {
                                fc = new FahrschulContext(benutzer, fahrschule);
                                fc.Configuration.ValidateOnSaveEnabled = false;
                            }
                            try
                            {
                                imp.ImportDataRow(r, fc);
                                // A commit happens when k is a nonzero multiple of 20 or when
                                // neuverbunden is true.
                                if ((k > 0 && k % 20 == 0) | neuverbunden)
                                {
                                    imp.DoCommit(fc);
                                    lastcommitted = k;
                                    if (k % 20 == 0)
                                    {
                                        fc.Dispose();
                                        fc = null;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // With the flag clear, it is set and k goes back to lastcommitted,
                                // so the loop's k++ resumes at the first uncommitted row; with the
                                // flag set, the error is logged and the loop moves on.
                                if (!neuverbunden)
                                {
                                    neuverbunden = true;
                                    k = lastcommitted;
                                }
                                else
                                {
                                    // Once logger.ErrorCount reaches 200, the exception is
                                    // rethrown, which ends the whole import in the outer catch;
                                    // the finally still disposes fc.
                                    if (logger.ErrorCount < 200)
                                    {
                                        logger.LogException(ex);
                                    }
                                    else
                                    {
                                        throw;
                                    }

                                }
                                // The failed context may still track the entity that failed, so
                                // the next row starts with a new one.
                                fc.Dispose();
                                fc = null;
                            }
                        }
                        // Saves whatever the last context still tracks, such as rows from
                        // importers that leave saving to DoCommit.
                        if (fc != null)
                        {
                            imp.DoCommit(fc);
                        }
                    }
                    finally
                    {
                        if (fc != null)
                        {
                            fc.Dispose();
                        }
                    }
                }
                logger.ImportEnd(true);
            }
            catch (Exception ex)
            {
                logger.LogException(ex);
                logger.ImportEnd(false);
            }

            try
            {
                File.Delete(mdbDatei);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Joins every property error of every failed entity into one message, one line each, and
        /// wraps it in a plain Exception.
        /// </summary>
        private Exception Validation2Exception(DbEntityValidationException e)
        {
            string s = "Validation Error: ";
            foreach (var i in e.EntityValidationErrors)
            {
                foreach (var k in i.ValidationErrors)
                {
                    s += String.Format("Property: {0} Error: {1}\r\n", k.PropertyName, k.ErrorMessage);
                }
            }
            return new Exception(s);
        }
        /// <summary>
        /// Each importer reads idz maps filled by earlier ones, for example Ausbildungsrichtlinie
        /// before AusbildungsrichtliniePraxis and Unterricht before Anwesenheit.
        /// </summary>
        private List<BaseImport> GetImportObjects(ImportIDZuordnungen idz, string cStr)
        {
            // With MaxFahrlehrer 5 and AnzahlFahrlehrer 3 the result is 2; if the license check
            // throws, the value stays 1. Only Fahrlehrer receives it.
            int freieFL = 1;
            try
            {
                var lp = new Lizenzpruefung(benutzer + "@" + fahrschule);
                var lm = lp.GetLizenzModel();
                freieFL = lm.MaxFahrlehrer - lm.AnzahlFahrlehrer;
            }
            catch (Exception)
            {
            }
            return new List<BaseImport>()
            {
              new Fuehrerscheinklasse(idz, cStr),
              new Mehrfachklassenzuordnung(idz, cStr),
              new Fahrzeug(idz, cStr),
              new FahrzeugKlassenZuordnung(idz, cStr),
              new Fahrpruefer(idz, cStr),
              new Lohngruppe(idz, cStr),
              new Fahrlehrer(idz, cStr, freieFL),
              new FahrlehrerKlassenzuordnung(idz, cStr),
              new FahrlehrerZahlung(idz, cStr),
              new Zahlungsbedingung(idz, cStr),
              new KontoPre(idz, cStr),
              new Mwst(idz, cStr),
              new KontoPost(idz, cStr),
              new Kategorie(idz, cStr),
              new Preisliste(idz, cStr),
              new Filiale(idz, cStr),
              new Nachschulung(idz, cStr),

              new Schueler(idz, cStr),
              new SchuelerFahrschulwechsel(idz, cStr),
              new SchuelerGeschwister(idz, cStr),
              new SchuelerRechnungsadresse(idz, cStr),
              new Rechnung(idz, cStr),
              new Buchung(idz, cStr),
              new Gutschein(idz, cStr),
              new RechnungZahlung(idz, cStr),
              new Leistung(idz, cStr),
              new PreisLeistung(idz, cStr),
              new AutoBuchenLeistung(idz, cStr),

              new Ausbildungsrichtlinie(idz, cStr),
              new AusbildungsrichtliniePraxis(idz, cStr),

              new Thema(idz, cStr),
              new ThemaKlassenzuordnung(idz, cStr),
              new Terminplaner(idz, cStr),
              new LeistungListe(idz, cStr),
              new Fahrtenbuch(idz, cStr),
              new Mahnung(idz, cStr),
              new Uebungsthema(idz, cStr),
              new UebungsthemaKlassenzuordnung(idz, cStr),
              new Diagrammkarte(idz, cStr),

              new Unterricht(idz, cStr),
              new Anwesenheit(idz, cStr),

              new Logo(idz, cStr),
              new LogoFelder(idz, cStr),
              new LohnLeistung(idz, cStr),
              new LohnListe(idz, cStr),
              new Text(idz, cStr),
              new TextverarbeitungDokument(idz, cStr),
              new TextverarbeitungAdressat(idz, cStr),
              new UserObjekt(idz, cStr),

            };
        }

        /// <summary>
        /// Tries the four forms in order and returns the first whose connection opens: Jet 4.0,
        /// then ACE 12.0 with Password, with Database Password, and with SystemDB. Open failures
        /// are swallowed.
        /// </summary>
        string GetConnectionString(string mdbDatei, string benutzer, string passwort)
        {
            // A path containing lorleRix.MVC is redirected to lorleRix.Import; System.mdw is
            // looked for there first and then in its bin subfolder.
            var pfad = AppDomain.CurrentDomain.BaseDirectory.Replace("lorleRix.MVC", "lorleRix.Import");
            var systemMdw = Path.Combine(pfad, "System.mdw");
            if (!File.Exists(systemMdw))
            {
                systemMdw = Path.Combine(pfad, "bin", "System.mdw");
                if (!File.Exists(systemMdw))
                {
                    throw new Exception("System.mdw nicht gefunden");
                }
            }
            string[] formatStrings = {
                "Provider=Microsoft.Jet.OLEDB.4.0;Data Source={0};Persist Security Info=False;User ID={1};Password={2};Jet OLEDB:System Database={3}",
                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False;User ID={1};Password={2};Jet OLEDB:System Database={3}",
                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False;User ID={1};Database Password={2};Jet OLEDB:System Database={3}",
                "Provider=Microsoft.ACE.OLEDB.12.0;Data Source={0};Persist Security Info=False;User ID={1};Database Password={2};Jet OLEDB:SystemDB={3}",
            };
            string connectionString = null;

            foreach (var itm in formatStrings)
            {
                try
                {

                    var testString = String.Format(itm, mdbDatei, benutzer, passwort, systemMdw);
                    using (var conn = new OleDbConnection(testString))
                    {
                        conn.Open();
                        conn.Close();
                        connectionString = testString;
                        break;
                    }
                }
                catch (Exception) { }
            }

            if (connectionString == null)
            {
                throw new Exception("Verbindung zur MDB-Datei konnte nicht hergestellt werden. Bitte Access-Runtime installieren.");
            }
            return connectionString;
        }

        DataSet GetDataSet(string sqlCommand, string cStr)
        {
            OleDbConnection myAccessConn = new OleDbConnection(cStr);
            OleDbDataAdapter da = new OleDbDataAdapter(sqlCommand, myAccessConn);
            DataSet ds = new DataSet();
            da.Fill(ds);
            myAccessConn.Close();
            return ds;
        }

    }
}
