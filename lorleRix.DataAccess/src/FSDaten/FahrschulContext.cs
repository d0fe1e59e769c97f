/*
 * Entity Framework context for one driving school's database, together with the lookup that
 * decides which database and SQL login a user of a school gets. GetFahrschulConnectionString
 * checks the user and school in the central braneliaDB, rejects inactive ones, and turns the
 * central connection string into one for the school's catalog and credentials. The two-argument
 * constructor goes through that lookup, the one-string constructor takes a ready connection, and
 * the parameterless one targets MigrationsDB. The static constructor registers the logging
 * migrate-to-latest initializer for the type, and OnModelCreating fixes table and key column names
 * for several relationships.
 */
namespace lorleRix.DataAccess.FSDaten
{
    using lorleRix.DatenVertrag;
    using System;
    using System.Collections.Generic;
    using System.Configuration;
    using System.Data.Entity;
    using System.Data.Entity.Core.Common;
    using System.Data.Entity.Core.EntityClient;
    using System.Data.SqlClient;

    /// <summary>
    /// Context for one driving school's own database. Its connection is taken from the central
    /// directory in braneliaDB.
    /// </summary>
    public class FahrschulContext : DbContext
    {
        /// <summary>
        /// A static constructor runs once per AppDomain before the type is first used, so every
        /// FahrschulContext, whatever its connection, gets this initializer.
        /// </summary>
        static FahrschulContext()
        {
            Database.SetInitializer(new DatabaseInitializer<FahrschulContext, lorleRix.DataAccess.FahrschulContext.Migrations.Configuration>());
        }

        /// <summary>
        /// Throws "Benutzer nicht gefunden!" when no joined row matches the school and user name,
        /// and "Login wurde deaktiviert" when the user's or the school's active flag is false. Each
        /// call opens its own connection to braneliaDB.
        /// </summary>
        public static string GetFahrschulConnectionString(string benutzer, string fahrschule)
        {
            string cStr = ConfigurationManager.ConnectionStrings["braneliaDB"].ConnectionString;
            using (SqlConnection con = new SqlConnection(cStr))
            {
                con.Open();
                using (var cmd = new SqlCommand("SELECT TOP 1 B.aktiv AS B_Aktiv, F.Aktiv AS F_Aktiv, F.DBName, F.DBUser, F.DBPasswort FROM Benutzer B INNER JOIN Fahrschule F ON B.Fahrschulname = F.Fahrschulname WHERE F.Fahrschulname = @Fahrschulname AND B.Benutzername = @Benutzername", con))
                {
                    // Both names go in as parameters, so they are never part of the SQL text.
                    cmd.Parameters.Add(new SqlParameter("@Fahrschulname", fahrschule));
                    cmd.Parameters.Add(new SqlParameter("@Benutzername", benutzer));
                    using (var reader = cmd.ExecuteReader())
                    {
                        if (reader.Read())
                        {
                            // The casts expect non-null columns; a DBNull in any of them throws
                            // InvalidCastException.
                            bool bAktiv = (bool)reader["B_Aktiv"];
                            bool fAktiv = (bool)reader["F_Aktiv"];
                            string dbName = (string)reader["DBName"];
                            string dbUser = (string)reader["DBUser"];
                            string dbPass = (string)reader["DBPasswort"];
                            // The result starts from the central string, so server and other
                            // settings are kept and only catalog and credentials change. For
                            // example "Data Source=S;Initial Catalog=braneliaDB;Integrated
                            // Security=True" with DBName "DB7" and DBUser "u7" becomes a string
                            // with Initial Catalog=DB7, Integrated Security=False, User ID=u7 and
                            // that row's password.
                            if (!bAktiv || !fAktiv)
                                throw new Exception("Login wurde deaktiviert");
                            else
                                return new SqlConnectionStringBuilder
                                {
                                    ConnectionString = cStr,
                                    InitialCatalog = dbName,
                                    IntegratedSecurity = false,
                                    UserID = dbUser,
                                    Password = dbPass
                                }.ConnectionString;
                        }
                        else
                            throw new Exception("Benutzer nicht gefunden!");
                    }
                }
            }
        }

        #region für die Fahrschule

        /// <summary>
        /// The lookup runs as the base constructor's argument, so a missing or disabled login
        /// throws before any context exists.
        /// </summary>
        public FahrschulContext(string benutzer, string fahrschule) : base(GetFahrschulConnectionString(benutzer, fahrschule))
        {
            // With proxies and lazy loading off, entities are plain instances and navigation
            // properties are filled only by Include or by entities already tracked by the same
            // context; all three constructors set this.
            Configuration.ProxyCreationEnabled = false;
            Configuration.LazyLoadingEnabled = false;
        }

        /// <summary>
        /// The string goes to DbContext unchanged and skips the braneliaDB lookup, so no active
        /// checks apply.
        /// </summary>
        public FahrschulContext(string connectionString) : base(connectionString)
        {
            Configuration.ProxyCreationEnabled = false;
            Configuration.LazyLoadingEnabled = false;
        }
        #endregion

        #region für migrationen

        /// <summary>
        /// Parameterless constructor for the migration tools. It points at MigrationsDB on the
        /// braneliaDB server, not at any school's database.
        /// </summary>
        public FahrschulContext()
        {
            // The connection created by the base constructor gets its string replaced here, before
            // anything opens it; server and credentials come from braneliaDB, only the catalog
            // changes.
            var cString = new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["braneliaDB"].ConnectionString);
            cString.InitialCatalog = "MigrationsDB";
            Database.Connection.ConnectionString = cString.ConnectionString;
            Configuration.ProxyCreationEnabled = false;
            Configuration.LazyLoadingEnabled = false;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Without pluralizing, each table is named like its entity, e.g. Buchung maps to table
            // Buchung. The mappings below also give the optional one-to-one links between
            // LeistungListe and Fahrtenbuch and Buchung the key columns FahrtenbuchID and
            // BuchungID, and link Buchung to itself: SplittBuchungID points at SplittParent, whose
            // SplittBuchungen lists its parts.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();

            //Um die korrekte Benennung der Navigations und der Fremdschlüssel-Spalten für die Mehrfachklassenzuordnung zu erhalten
            //muss diese Konfiguration angewandt werden.
            modelBuilder.Entity<Fuehrerscheinklasse>()
                .HasMany(k => k.MehrfachklassenGrundklassen)
                .WithMany(g => g.Mehrfachklassenzuordnungen)
                .Map(m =>
                {
                    // The left key refers to the Fuehrerscheinklasse whose
                    // MehrfachklassenGrundklassen list is configured, the right key to a class in
                    // that list; each row of Mehrfachklassenzuordnungen is one such pair.
                    m.MapLeftKey("MehrfachklassenID");
                    m.MapRightKey("GrundklassenklassenID");
                    m.ToTable("Mehrfachklassenzuordnungen");
                });

            //Für die Migration 201605271353657_WiederholtesReachaddKeyImFSCOntext
            modelBuilder.Entity<LeistungListe>()
                .HasOptional(l => l.Fahrtenbuch)
                .WithOptionalDependent(f => f.LeistungListe)
                .Map(f => f.MapKey("FahrtenbuchID"));

            //Für die Migration 201605271353657_WiederholtesReachaddKeyImFSCOntext
            modelBuilder.Entity<LeistungListe>()
                .HasOptional(l => l.Buchung)
                .WithOptionalDependent(b => b.LeistungListe)
                .Map(f => f.MapKey("BuchungID"));

            //https://github.com/aspnet/EntityFramework6/wiki/Mapping-to-Non-Primary-Keys
            modelBuilder.Entity<Buchung>()
                .HasOptional(b => b.SplittParent)
                .WithMany(b => b.SplittBuchungen)
                .HasForeignKey(b => b.SplittBuchungID);
        }
        #endregion

        #region Anwendungstabellen

        /// <summary>
        /// Each set maps to a table named like its entity type because pluralizing is removed.
        /// </summary>
        public DbSet<Schueler> Schueler { get; set; }
        public DbSet<Fahrlehrer> Fahrlehrer { get; set; }
        public DbSet<Anpassen> Anpassen { get; set; }
        public DbSet<Anwesenheit> Anwesenheit { get; set; }
        public DbSet<Ausbildungsrichtlinie> Ausbildungsrichtlinie { get; set; }
        public DbSet<AusbildungsrichtliniePraxis> AusbildungsrichtliniePraxis { get; set; }
        public DbSet<AutoBuchenLeistung> AutoBuchenLeistung { get; set; }
        public DbSet<Buchung> Buchung { get; set; }
        public DbSet<Berechtigung> Berechtigung { get; set; }
        public DbSet<Diagrammkarte> Diagrammkarte { get; set; }
        public DbSet<UserObjekt> UserObjekt { get; set; }
        public DbSet<FahrlehrerKlassenzuordnung> FahrlehrerKlassenzuordnung { get; set; }
        /// <summary>
        /// This set is reached through the property FahlehrerZahlung, which is spelled differently
        /// from its entity type FahrlehrerZahlung.
        /// </summary>
        public DbSet<FahrlehrerZahlung> FahlehrerZahlung { get; set; }
        public DbSet<Fahrpruefer> Fahrpruefer { get; set; }
        public DbSet<Fahrtenbuch> Fahrtenbuch { get; set; }
        public DbSet<Fahrzeug> Fahrzeug { get; set; }
        public DbSet<FahrzeugKlassenzuordnung> FahrzeugKlassenzuordnung { get; set; }
        public DbSet<Filiale> Filiale { get; set; }
        public DbSet<Fuehrerscheinklasse> Fuehrerscheinklasse { get; set; }
        public DbSet<Gutschein> Gutschein { get; set; }
        public DbSet<Kategorie> Kategorie { get; set; }
        public DbSet<Kontakt> Kontakt { get; set; }
        public DbSet<Konto> Konto { get; set; }
        public DbSet<Leistung> Leistung { get; set; }
        public DbSet<LeistungListe> LeistungListe { get; set; }
        public DbSet<Log> Log { get; set; }
        public DbSet<LogoFelder> LogoFelder { get; set; }
        public DbSet<Lohngruppe> Lohngruppe { get; set; }
        public DbSet<LohnLeistung> LohnLeistung { get; set; }
        public DbSet<LohnListe> LohnListe { get; set; }
        public DbSet<Mahnung> Mahnung { get; set; }
        /// <summary>
        /// Meldung is the type from the braneliaDB namespace of the data contracts, yet through
        /// this context its table sits in the school database.
        /// </summary>
        public DbSet<lorleRix.DatenVertrag.braneliaDB.Meldung> Meldung { get; set; }
        public DbSet<MwSt> MwSt { get; set; }
        public DbSet<Seminar> Seminar { get; set; }
        public DbSet<PreisLeistung> PreisLeistung { get; set; }
        public DbSet<Preisliste> Preisliste { get; set; }
        public DbSet<Rechnung> Rechnung { get; set; }
        public DbSet<RechnungZahlung> RechnungZahlung { get; set; }
        public DbSet<SchuelerFahrschulwechsel> SchuelerFahrschulwechsel { get; set; }
        public DbSet<SchuelerGeschwister> SchuelerGeschwister { get; set; }
        public DbSet<SchuelerRechnungsadresse> SchuelerRechnungsadresse { get; set; }
        public DbSet<Terminplaner> Terminplaner { get; set; }
        public DbSet<Text> Text { get; set; }
        public DbSet<TextverarbeitungAdressat> TextverarbeitungAdressat { get; set; }
        public DbSet<TextverarbeitungDokument> TextverarbeitungDokument { get; set; }
        public DbSet<Thema> Thema { get; set; }
        public DbSet<ThemaKlassenzuordnung> ThemaKlassenzuordnung { get; set; }
        public DbSet<Uebungsthema> Uebungsthema { get; set; }
        public DbSet<UebungsthemaKlassenzuordnung> UebungsthemaKlassenzuordnung { get; set; }
        public DbSet<Unterricht> Unterricht { get; set; }
        public DbSet<Unterschrift> Unterschrift { get; set; }
        public DbSet<VorhandeneKlasse> VorhandeneKlasse { get; set; }
        public DbSet<Zahlungsbedingung> Zahlungsbedingung { get; set; }
        #endregion
    }
}
