/*
 * Adds a non-nullable boolean Geloescht column to dbo.LohnListe, and Down drops it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Lohnliste_GeloeschtSpalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.LohnListe", "Geloescht", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column also discards every stored Geloescht value.
            DropColumn("dbo.LohnListe", "Geloescht");
        }
    }
}
