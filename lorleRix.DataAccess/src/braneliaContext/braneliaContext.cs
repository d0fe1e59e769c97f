/*
 * Entity Framework context for the central braneliaDB with the Benutzer, Fahrschule and Mandant
 * sets; its static constructor registers the logging migrate-to-latest initializer once per
 * AppDomain. GetConnectionString reads the same configuration entry the constructor names, so
 * other classes can reach this server with plain ADO.NET.
 */
namespace lorleRix.DataAccess.braneliaContext
{
    using lorleRix.DatenVertrag.braneliaDB;
    using System.Configuration;
    using System.Data.Entity;

    public class braneliaContext : DbContext
    {
        static braneliaContext()
        {
            Database.SetInitializer(new DatabaseInitializer<braneliaContext, Migrations.Configuration>());
        }

        public static string GetConnectionString()
        {
            return ConfigurationManager.ConnectionStrings["braneliaDB"].ConnectionString;
        }

        /// <summary>
        /// "braneliaDB" is looked up among the application configuration's connection strings; lazy
        /// loading and proxies are off as in FahrschulContext.
        /// </summary>
        public braneliaContext()
            : base("braneliaDB")
        {
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Removing pluralizing keeps table names equal to entity names, e.g. Benutzer.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.PluralizingTableNameConvention>();
            // The migrations create the keys Benutzer -> Fahrschule -> Mandant without cascading
            // deletes.
            modelBuilder.Conventions.Remove<System.Data.Entity.ModelConfiguration.Conventions.OneToManyCascadeDeleteConvention>();
            base.OnModelCreating(modelBuilder);
        }

        public DbSet<lorleRix.DatenVertrag.braneliaDB.Benutzer> Benutzer { get; set; }
        public DbSet<Fahrschule> Fahrschule { get; set; }
        public DbSet<lorleRix.DatenVertrag.braneliaDB.Mandant> Mandant { get; set; }
    }
}
