/*
 * Adds boolean Inaktiv and Standard flags to dbo.Fuehrerscheinklasse, and Geloescht, Inaktiv and
 * Standard flags to both guideline tables; Down drops all eight in reverse order.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class KlassenAusbildungsrichtlinien : DbMigration
    {
        public override void Up()
        {
            // Every column is non-nullable with defaultValue false, so rows already in the table
            // receive false.
            AddColumn("dbo.Fuehrerscheinklasse", "Inaktiv", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Fuehrerscheinklasse", "Standard", c => c.Boolean(nullable: false, defaultValue: false));
            // These six guideline columns are the ones the Ausbildungsrichtlinien migration
            // filters its deletes on and then drops; the two Fuehrerscheinklasse columns are left
            // alone there.
            AddColumn("dbo.Ausbildungsrichtlinie", "Geloescht", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Ausbildungsrichtlinie", "Inaktiv", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.Ausbildungsrichtlinie", "Standard", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Geloescht", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Inaktiv", c => c.Boolean(nullable: false, defaultValue: false));
            AddColumn("dbo.AusbildungsrichtliniePraxis", "Standard", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            // Dropping a column discards its stored flags, and a later Up brings them back only as
            // false.
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Standard");
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Inaktiv");
            DropColumn("dbo.AusbildungsrichtliniePraxis", "Geloescht");
            DropColumn("dbo.Ausbildungsrichtlinie", "Standard");
            DropColumn("dbo.Ausbildungsrichtlinie", "Inaktiv");
            DropColumn("dbo.Ausbildungsrichtlinie", "Geloescht");
            DropColumn("dbo.Fuehrerscheinklasse", "Standard");
            DropColumn("dbo.Fuehrerscheinklasse", "Inaktiv");
        }
    }
}
