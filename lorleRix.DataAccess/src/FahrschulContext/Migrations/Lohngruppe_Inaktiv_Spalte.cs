/*
 * Adds a non-nullable boolean Inaktiv column to dbo.Lohngruppe, and Down drops it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Lohngruppe_Inaktiv_Spalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Lohngruppe", "Inaktiv", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column also discards every stored Inaktiv value.
            DropColumn("dbo.Lohngruppe", "Inaktiv");
        }
    }
}
