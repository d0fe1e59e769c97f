/*
 * Sets up Entity Framework migrations for GlobalContext so schema changes apply only through
 * explicit migration classes kept in GlobalContext.Migrations.
 */
namespace lorleRix.DataAccess.GlobalContext.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<GlobalContext>
    {
        public Configuration()
        {
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "GlobalContext.Migrations";
        }

        /// <summary>
        /// Left empty, so applying migrations adds no seed data.
        /// </summary>
        protected override void Seed(GlobalContext context)
        {
        }
    }
}
