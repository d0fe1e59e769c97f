/*
 * Adds the single boolean column UrsprungBranelia6 to dbo.Leistung, and removes it on Down.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class LeistungStandard : DbMigration
    {
        public override void Up()
        {
            // The column is non-nullable, and unlike KlassenAusbildungsrichtlinien no defaultValue
            // is passed.
            AddColumn("dbo.Leistung", "UrsprungBranelia6", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Leistung", "UrsprungBranelia6");
        }
    }
}
