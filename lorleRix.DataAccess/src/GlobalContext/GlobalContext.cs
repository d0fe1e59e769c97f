/*
 * Sets up the Entity Framework 6 context for GlobalDB, which exposes the Formular, Seite and Feld
 * tables. It reuses the braneliaDB connection string from configuration with only the catalog
 * changed. A static constructor registers a migrations-based initializer once, before any instance
 * exists. Both constructors turn off lazy loading and proxy creation, so queries return plain
 * entities and related data must be loaded explicitly.
 */
using lorleRix.DatenVertrag.GlobalDB;
using System.Collections.Generic;
using System.Data.Entity;
using System.Data.Entity.ModelConfiguration.Conventions;
using System.Data.SqlClient;
using lorleRix.DataAccess.GlobalContext.Migrations;
using System.Configuration;

namespace lorleRix.DataAccess.GlobalContext
{
    public class GlobalContext : DbContext
    {
        /// <summary>
        /// Runs once per application domain before the first instance, so every GlobalContext
        /// shares this initializer.
        /// </summary>
        static GlobalContext()
        {
            var initializer = new DatabaseInitializer<GlobalContext, Migrations.Configuration>();
            Database.SetInitializer(initializer);
        }

        public GlobalContext(string benutzer, string fahrschule)
            : base(GetConnectionString())
        {
            // With these off, navigation properties stay unloaded unless a query includes them
            // explicitly.
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        public GlobalContext()
            : base(GetConnectionString())
        {
            Configuration.LazyLoadingEnabled = false;
            Configuration.ProxyCreationEnabled = false;
        }

        private static string GetConnectionString()
        {
            // Keeps server and credentials of braneliaDB but switches the catalog to GlobalDB; a
            // missing braneliaDB entry throws here.
            return new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["braneliaDB"].ConnectionString)
            {
                InitialCatalog = "GlobalDB"
            }.ConnectionString;
        }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // Tables are named exactly after the entity classes, e.g. Formular, rather than a
            // pluralized form.
            modelBuilder.Conventions.Remove<PluralizingTableNameConvention>();

            base.OnModelCreating(modelBuilder);
        }

        public DbSet<Formular> Formular { get; set; }
        public DbSet<Seite> Seite { get; set; }
        public DbSet<Feld> Feld { get; set; }
    }
}
