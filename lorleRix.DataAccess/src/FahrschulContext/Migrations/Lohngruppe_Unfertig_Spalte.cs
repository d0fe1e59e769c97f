/*
 * Adds a non-nullable boolean Unfertig column to dbo.Lohngruppe, and Down drops it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Lohngruppe_Unfertig_Spalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Lohngruppe", "Unfertig", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column also discards every stored Unfertig value.
            DropColumn("dbo.Lohngruppe", "Unfertig");
        }
    }
}
