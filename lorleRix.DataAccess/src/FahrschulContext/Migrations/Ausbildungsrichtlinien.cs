/*
 * Schema migration that permanently removes training-guideline rows flagged as deleted or
 * inactive, then drops the Inaktiv, Standard and Geloescht flag columns from both guideline
 * tables; Down restores only the columns.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Ausbildungsrichtlinien : DbMigration
    {
        public override void Up()
        {
            // The deletes must run before the DropColumn calls, because their WHERE clauses read
            // the Geloescht and Inaktiv columns that are dropped below.
            Sql("DELETE FROM dbo.AusbildungsrichtliniePraxis WHERE Geloescht = 1 OR Inaktiv = 1");
            Sql("DELETE FROM dbo.Ausbildungsrichtlinie WHERE Geloescht = 1 OR Inaktiv = 1");

            DropColumn("dbo.Ausbildungsrichtlinie", "Inaktiv");
            DropColumn("dbo.Ausbildungsrichtlinie", "Standard");
            DropColumn("dbo.Ausbildungsrichtlinie", "Geloescht");
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Geloescht");
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Inaktiv");
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Standard");
        }
        
        public override void Down()
        {
            // The columns come back as non-nullable booleans with no default given here, and rows
            // removed by Up are not brought back.
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Standard", c => c.Boolean(nullable: false));
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Inaktiv", c => c.Boolean(nullable: false));
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Geloescht", c => c.Boolean(nullable: false));
            AddColumn("dbo.Ausbildungsrichtlinie", "Geloescht", c => c.Boolean(nullable: false));
            AddColumn("dbo.Ausbildungsrichtlinie", "Standard", c => c.Boolean(nullable: false));
            AddColumn("dbo.Ausbildungsrichtlinie", "Inaktiv", c => c.Boolean(nullable: false));
        }
    }
}
