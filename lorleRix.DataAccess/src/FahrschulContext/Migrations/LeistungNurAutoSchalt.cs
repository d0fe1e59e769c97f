/*
 * Adds two non-nullable bool columns to Leistung in Up and removes them again in Down.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class LeistungNurAutoSchalt : DbMigration
    {
        public override void Up()
        {
            // The false default fills rows already in Leistung, which a NOT NULL column needs.
            // Both flags therefore start false on every existing row.
            AddColumn("dbo.Leistung", "Ist_NurAutomatik", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Leistung", "Ist_NurSchaltgetriebe", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Leistung", "Ist_NurSchaltgetriebe");
            DropColumn("dbo.Leistung", "Ist_NurAutomatik");
        }
    }
}
