/*
 * Brings an Entity Framework 6 database up to its latest migration in two ways.
 * DatabaseInitializer extends the built-in migrate-to-latest initializer, runs it on the
 * connection of the context being initialized, and writes a start line and any failure to a
 * per-context log file in the temp folder instead of throwing. DatabaseInitializer2 drives a
 * DbMigrator from a new migrations configuration, which can be pointed at a given SQL Server
 * connection string, updates only when migrations are pending, and lets errors reach the caller.
 */
namespace lorleRix.DataAccess
{
    using System;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;
    using System.IO;
    using System.Linq;

    public class DatabaseInitializer<TContext, TMigrationsConfiguration> : MigrateDatabaseToLatestVersion<TContext, TMigrationsConfiguration>
        where TContext : DbContext
        where TMigrationsConfiguration : DbMigrationsConfiguration<TContext>, new()
    {

        /// <summary>
        /// Passing true makes the base class migrate the database of the context handed to
        /// InitializeDatabase, not the one named in the migrations configuration.
        /// </summary>
        public DatabaseInitializer() : base(true)
        {
        }

        public override void InitializeDatabase(TContext context)
        {
            // Failures are logged and swallowed, so Database.Initialize returns normally even when
            // the schema was not migrated.
            try
            {
                Log("InitializeDatabase aufgerufen");
                base.InitializeDatabase(context);
            }
            catch (Exception e)
            {
                Log("Fehler: " + e);
            }
        }

        private void Log(string message)
        {
            // Errors while logging are ignored, so a log problem never surfaces from
            // InitializeDatabase.
            try
            {
                // One log file per context type, e.g. "braneliaDbUpdate_FahrschulContext.log".
                string path = Path.GetTempPath() + "\\braneliaDbUpdate_" + typeof(TContext).Name + ".log";
                using (StreamWriter w = File.AppendText(path))
                {
                    w.WriteLine(DateTime.Now + " " + typeof(TContext).Name + ": " + message);
                }
            }
            catch (Exception)
            { }
        }
    }

    public class DatabaseInitializer2<TContext, TMigrationsConfiguration> : IDatabaseInitializer<TContext>
            where TContext : DbContext
            where TMigrationsConfiguration : DbMigrationsConfiguration<TContext>, new()
    {

        DbMigrationsConfiguration config;

        public DatabaseInitializer2()
        {
            config = new TMigrationsConfiguration();
        }

        public DatabaseInitializer2(string connectionString)
        {
            // TargetDatabase overrides where the migrator connects, using the SqlClient provider.
            this.config = new TMigrationsConfiguration { TargetDatabase = new System.Data.Entity.Infrastructure.DbConnectionInfo(connectionString, "System.Data.SqlClient") };
        }


        public void InitializeDatabase(TContext context)
        {
            // The context is only checked for null; the migrator connects through config, not
            // through the context's connection.
            if (context == null)
            {
                throw new ArgumentException("Context");
            }

            try
            {
                var migrator = new DbMigrator(config);
                // Update runs only if there are pending migrations; any error, including a failed
                // update, is passed on to the caller.
                if (migrator.GetPendingMigrations().Count() > 0)
                {
                    migrator.Update();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
