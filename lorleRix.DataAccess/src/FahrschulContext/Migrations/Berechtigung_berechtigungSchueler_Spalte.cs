/*
 * Adds a non-nullable boolean column Schuelerseite to dbo.Berechtigung, and Down removes it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Berechtigung_berechtigungSchueler_Spalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Berechtigung", "Schuelerseite", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column also discards every value stored in it.
            DropColumn("dbo.Berechtigung", "Schuelerseite");
        }
    }
}
