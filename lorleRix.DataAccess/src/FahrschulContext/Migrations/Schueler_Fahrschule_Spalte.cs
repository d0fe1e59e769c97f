/*
 * Adds a nullable string column Fahrschule to dbo.Schueler, and Down drops it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Schueler_Fahrschule_Spalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Schueler", "Fahrschule", c => c.String());
        }
        
        public override void Down()
        {
            // Dropping the column also discards every stored Fahrschule value.
            DropColumn("dbo.Schueler", "Fahrschule");
        }
    }
}
