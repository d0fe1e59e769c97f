using lorleRix.DataAccess.Verwaltung;

namespace lorleRix.Logik.Sicherung
{
    /// <summary>
    /// Backup and restore of the school's database and of the GlobalDB, as SQL Server backup files.
    /// </summary>
    public class Sicherung : LogikBase
    {
        /// <summary>The phrase DBGrundfunktionen.RestoreDatabase asks for before it overwrites a database.</summary>
        const string Bestaetigung = "Ich weiß was ich tue!";

        public Sicherung(string benutzer) : base(benutzer)
        {
        }

        /// <summary>Writes a backup of the school's database to the file (a path on the database server).</summary>
        public void Sichern(string pfad)
        {
            new DBGrundfunktionen(Benutzername, Fahrschule).BackupDatabase("Sicherung " + Fahrschule, pfad);
        }

        /// <summary>Overwrites the school's database from the backup file; only when sicher is set.</summary>
        public void Wiederherstellen(string pfad, bool sicher)
        {
            new DBGrundfunktionen(Benutzername, Fahrschule).RestoreDatabase(pfad, sicher ? Bestaetigung : "");
        }

        /// <summary>Writes a backup of the GlobalDB to the file.</summary>
        public void GlobalDBSichern(string pfad)
        {
            new DBGrundfunktionen("GlobalDB").BackupDatabase("GlobalDB", pfad);
        }

        /// <summary>Overwrites the GlobalDB from the backup file.</summary>
        public void GlobalDBWiederherstellen(string pfad)
        {
            new DBGrundfunktionen("GlobalDB").RestoreDatabase(pfad, Bestaetigung);
        }
    }
}
