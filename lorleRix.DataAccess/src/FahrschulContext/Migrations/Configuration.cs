/*
 * Configures Entity Framework code-first migrations for FahrschulContext, so only explicit
 * migration classes change the schema and seeding adds no data.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using DataAccess.FSDaten;
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<FahrschulContext>
    {
        public Configuration()
        {
            // With automatic migrations off, a model change without a matching migration class is
            // not applied to the database.
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "FahrschulContext.Migrations";
        }

        protected override void Seed(FahrschulContext context)
        {
        }
    }
}
