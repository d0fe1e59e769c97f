/*
 * Adds the required boolean InaktiveLehrerInDruckenAnzeigen to dbo.Anpassen. The default of false
 * fills existing rows so the NOT NULL rule is met. Down removes it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class InaktiveLehrerInDruckenAnzeigen : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Anpassen", "InaktiveLehrerInDruckenAnzeigen", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Anpassen", "InaktiveLehrerInDruckenAnzeigen");
        }
    }
}
