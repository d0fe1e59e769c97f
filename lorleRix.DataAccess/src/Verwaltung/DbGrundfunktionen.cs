/*
 * Performs maintenance on one database of the braneliaDB server with plain ADO.NET: a copy-only
 * backup, a restore from a backup file followed by migration, and deleting every row while keeping
 * the schema. Every command connects with the central braneliaDB connection string and addresses
 * the target database by name, not through the school's own login. The constructor taking user and
 * school resolves the database name and SQL user through
 * FahrschulContext.GetFahrschulConnectionString; RestoreDatabase uses that user to re-map database
 * rights, and the user and school to open a context for migration. Restore and delete refuse to
 * run without the exact confirmation phrase.
 */
using lorleRix.DataAccess.FSDaten;
using lorleRix.DataAccess.braneliaContext;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;

namespace lorleRix.DataAccess.Verwaltung
{
    /// <summary>
    /// Hier sind grundlegende Funktionen für den Datenbankzugriff ohne EntityFramework enthalten. Z.B. für Backup-Funktionen bzw. alle Daten löschen
    /// </summary>
    public class DBGrundfunktionen
    {
        /// <summary>
        /// Set only by the second constructor and handed to the contexts that RestoreDatabase opens
        /// for migration.
        /// </summary>
        string benutzer, fahrschule;

        /// <summary>
        /// The central braneliaDB connection string serves every command here; dbUser stays null
        /// unless the school lookup filled it.
        /// </summary>
        string cStr;
        string dbName;
        string dbUser;

        public DBGrundfunktionen(string dbName)
        {
            this.cStr = braneliaContext.braneliaContext.GetConnectionString();
            this.dbName = dbName;
        }

        public DBGrundfunktionen(string benutzer, string fahrschule)
        {
            this.benutzer = benutzer;
            this.fahrschule = fahrschule;

            this.cStr = braneliaContext.braneliaContext.GetConnectionString();

            // The lookup throws when the user is unknown or disabled; only the catalog and user
            // name are kept from its result.
            SqlConnectionStringBuilder cs_Builder = new SqlConnectionStringBuilder(FSDaten.FahrschulContext.GetFahrschulConnectionString(benutzer, fahrschule));
            this.dbName = cs_Builder.InitialCatalog;
            this.dbUser = cs_Builder.UserID;
        }

        private static string QuoteName(string name)
        {
            return "[" + (name ?? "").Replace("]", "]]") + "]";
        }

        public void BackupDatabase(string backupname, string pfad = null, string beschreibung = "", int gueltigkeitTage = 0, bool komprimierung = false, bool pruefsummen = false)
        {
            using (SqlConnection con = new SqlConnection(this.cStr))
            {
                con.Open();
                // Only the fixed keywords for compression and checksums go into the text; all
                // values travel as parameters. COPY_ONLY leaves the server's regular backup
                // sequence unchanged, and RETAINDAYS 0 lets the file be overwritten at once.
                var command = "BACKUP DATABASE @db TO DISK = @path WITH COPY_ONLY, RETAINDAYS = @days" +
                                                                    ", NAME = @name, DESCRIPTION = @descr" +
                                                                    ", " + (komprimierung ? "COMPRESSION" : "NO_COMPRESSION") +
                                                                    ", " + (pruefsummen ? "CHECKSUM" : "NO_CHECKSUM");
                // Without a path the file is "<dbName>.bak", a relative name that SQL Server
                // resolves in its own default backup directory, not on the client.
                if (pfad == null)
                    pfad = this.dbName + ".bak";
                new SqlCommand(command, con)
                {
                    // The timeout of 3600 seconds lets a backup run for up to one hour.
                    Parameters =
                    {
                        new SqlParameter("@db", this.dbName),
                        new SqlParameter("@path", pfad),
                        new SqlParameter("@days", gueltigkeitTage),
                        new SqlParameter("@name", backupname),
                        new SqlParameter("@descr", beschreibung),
                    },
                    CommandTimeout = 3600,
                }.ExecuteNonQuery();
            }
        }

        public void RestoreDatabase(string pfad, string sicher)
        {
            // The exact confirmation phrase is required before anything touches the server.
            if (sicher != "Ich weiß was ich tue!")
                throw new Exception("Du weißt nicht was du tust!");

            using (SqlConnection con = new SqlConnection(this.cStr))
            {
                con.Open();
                // Switching to master keeps this connection out of the target database, which is
                // later set to single user and replaced.
                new SqlCommand("USE master", con).ExecuteNonQuery();

                string pfadDaten = "";
                string logicalDaten = "";
                {
                    //Bestielle Default-Dateien
                    var reader = new SqlCommand("SELECT filename FROM master..sysdatabases WHERE name = @db", con)
                    {
                        Parameters =
                        {
                            new SqlParameter("@db", this.dbName),
                        },
                    }.ExecuteReader();
                    // sysdatabases.filename holds the full path of the current primary data file,
                    // reused below as the restore target; if no database has that name, Read finds
                    // no row and GetString throws.
                    reader.Read();
                    pfadDaten = reader.GetString(0);
                    reader.Close();
                }
                // The log path is built from it, e.g. "D:\Data\DB7.mdf" becomes
                // "D:\Data\DB7_log.ldf".
                var pfadLog = Path.ChangeExtension(pfadDaten, null) + "_log.ldf";

                string logicalLog = "";
                {
                    //Kontrolliere Dateinamen in Sicherung (ist das richtige Backup fertig da? :P )
                    var reader = new SqlCommand("RESTORE FILELISTONLY FROM DISK = @path", con)
                    {
                        Parameters =
                        {
                            new SqlParameter("@path", pfad),
                        },
                    }.ExecuteReader();
                    // The first two file-list rows are taken as data and log file; the backup is
                    // refused unless the log's logical name is the data name plus "_log", e.g.
                    // "DB7" and "DB7_log", and this check runs before the database is touched.
                    reader.Read();
                    logicalDaten = (string)reader["LogicalName"];
                    reader.Read();
                    logicalLog = (string)reader["LogicalName"];
                    if (logicalDaten + "_log" != logicalLog)
                        throw new Exception("Ungültige Sicherung");
                    reader.Close();
                }

                // ROLLBACK IMMEDIATE disconnects other sessions and rolls back their open
                // transactions, so they cannot block the restore.
                new SqlCommand("ALTER DATABASE " + QuoteName(this.dbName) + " SET SINGLE_USER WITH ROLLBACK IMMEDIATE", con).ExecuteNonQuery();
                try
                {
                    // REPLACE overwrites the existing database, and the MOVE clauses put the
                    // restored files on the current file paths.
                    new SqlCommand("RESTORE DATABASE " + QuoteName(this.dbName) + " FROM DISK = @path WITH MOVE @logicalName TO @pfadDaten, MOVE @logicalNameLog TO @pfadLog, REPLACE",
                        con)
                    {
                        Parameters =
                        {
                            new SqlParameter("@path", pfad),
                            new SqlParameter("@logicalName", logicalDaten),
                            new SqlParameter("@logicalNameLog", logicalLog),
                            new SqlParameter("@pfadDaten", pfadDaten),
                            new SqlParameter("@pfadLog", pfadLog),
                        },
                        CommandTimeout = 3600,
                    }.ExecuteNonQuery();
                    // When a school user is known, the database user is dropped and created again
                    // for the login of that name, so the restored database grants db_owner to that
                    // login on this server; errors here are ignored and do not stop the restore.
                    if (this.dbUser != null)
                    {
                        try
                        {
                            new SqlCommand("USE " + QuoteName(this.dbName), con).ExecuteNonQuery();
                            try
                            {
                                // DROP USER fails when the backup holds no such user; that failure
                                // is ignored so the user is still created.
                                new SqlCommand(string.Format("DROP USER {0}", QuoteName(this.dbUser)), con).ExecuteNonQuery();
                            }
                            catch (Exception) { }
                            new SqlCommand(string.Format("CREATE USER {0} FOR LOGIN {0}", QuoteName(this.dbUser)), con).ExecuteNonQuery();
                            new SqlCommand(string.Format("ALTER ROLE [db_owner] ADD MEMBER {0}", QuoteName(this.dbUser)), con).ExecuteNonQuery();
                        }
                        catch (Exception) { }
                    }
                }
                finally
                {
                    //Damit nach dem Zurückspielen wieder andere darauf zugreifen können
                    new SqlCommand("ALTER DATABASE " + QuoteName(this.dbName) + " SET MULTI_USER", con).ExecuteNonQuery();
                }
            }
            //Migrationen der Zurückgespielten Datenbank starten. Damit werden die FK-Datenbank ggf.  auf den aktuellen Stand gebracht.
            if(this.dbName.StartsWith("DB"))
            {
                // Only names starting with "DB" go through FahrschulContext, using the stored user
                // and school for the connection lookup; Initialize(true) runs the initializer
                // again even if it already ran, so the restored schema is brought to the latest
                // migration. DatabaseInitializer logs and swallows migration errors, so a failed
                // migration does not throw here.
                using (FSDaten.FahrschulContext db = new FSDaten.FahrschulContext(this.benutzer, this.fahrschule)) // Datenbank migrieren
                {
                    db.Database.Initialize(true);
                }
            }
            else if (this.dbName == "GlobalDB")
            {
                // The database named GlobalDB is initialized the same way through GlobalContext;
                // any other name gets no migration.
                using (GlobalContext.GlobalContext db = new GlobalContext.GlobalContext(this.benutzer, this.fahrschule)) // Datenbank migrieren
                {
                    db.Database.Initialize(true);
                }
            }
        }

        /// <summary>
        /// Löscht nur Daten! Der Benutzer und die DB-Struktur bleiben erhalten.
        /// </summary>
        /// <param name="sicher"></param>
        public void AlleDatenLoeschen(string sicher)
        {
            // Same confirmation phrase as RestoreDatabase; any other value throws.
            if (sicher == "Ich weiß was ich tue!")
            {
                using (SqlConnection con = new SqlConnection(this.cStr))
                {
                    con.Open();
                    new SqlCommand("USE " + QuoteName(this.dbName), con).ExecuteNonQuery();
                    // Each command runs over every table before the next starts: all foreign keys
                    // are disabled first so rows can be deleted in any order, then re-enabled WITH
                    // CHECK against the now empty tables, and identities are reseeded to 1, after
                    // which SQL Server gives the next row of a table that had rows 1 plus the
                    // increment, e.g. 2. The TRY/CATCH swallows the error for tables without an
                    // identity column.
                    string[] commands =
                    {
                        "ALTER TABLE ? NOCHECK CONSTRAINT all",
                        "DELETE FROM ?",
                        "ALTER TABLE ? WITH CHECK CHECK CONSTRAINT all",
                        "BEGIN TRY DBCC CHECKIDENT ('?', RESEED, 1); END TRY BEGIN CATCH END CATCH",
                    };
                    foreach (var comm in commands)
                    {
                        // sp_MSforeachtable replaces each ? with a table's quoted name such as
                        // [dbo].[Buchung]; names containing a double underscore, like
                        // [dbo].[__MigrationHistory], are skipped, so the migration record
                        // survives. Each command may take up to 600 seconds.
                        new SqlCommand("EXEC sp_MSforeachtable \"IF CHARINDEX('__', '?') = 0 BEGIN " + comm + " END\"", con)
                        {
                            CommandTimeout = 600,
                        }.ExecuteNonQuery();
                    }
                }
            }
            else
                throw new Exception("Du weißt nicht was du tust!");
        }
    }
}
