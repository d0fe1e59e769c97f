/*
 * Migration settings for braneliaContext, where seeding does nothing.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System.Data.Entity;
    using System.Data.Entity.Migrations;

    internal sealed class Configuration : DbMigrationsConfiguration<braneliaContext>
    {
        public Configuration()
        {
            // Schema changes apply only through explicit migration classes in the
            // braneliaContext.Migrations folder.
            AutomaticMigrationsEnabled = false;
            MigrationsDirectory = "braneliaContext.Migrations";
        }

        protected override void Seed(braneliaContext context)
        {
        }
    }
}
