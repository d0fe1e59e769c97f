/*
 * Adds thirteen non-null bit columns to dbo.Berechtigung, one per print area, and Down removes
 * them again in reverse order. Each column carries a default of true, so every permission row
 * present when Up runs gets print rights for all thirteen areas at once, and rows inserted later
 * without a value get true as well.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;

    public sealed partial class Druck_Berechtigung : DbMigration
    {
        public override void Up()
        {
            // A non-null column added to a table that already has rows needs a value for them.
            // defaultValue: true supplies that value as a default constraint, so a row already
            // present, say BerechtigungID 1, reads DruckenAusbildung = 1 after the migration.
            AddColumn("dbo.Berechtigung", "DruckenAusbildung", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenBlanko", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenBuchhaltung", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenFahrlehrer", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenSchueler", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenGutschein", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenPruefungen", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenRechnungswesen", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenSeminare", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenStatistik", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenSVA", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenText", c => c.Boolean(nullable: false, defaultValue: true));
            AddColumn("dbo.Berechtigung", "DruckenTheorie", c => c.Boolean(nullable: false, defaultValue: true));
        }
        
        public override void Down()
        {
            // EF's SQL Server generator first drops the default constraint that Up created on each
            // column, because SQL Server refuses to drop a column that a default still depends on.
            DropColumn("dbo.Berechtigung", "DruckenTheorie");
            DropColumn("dbo.Berechtigung", "DruckenText");
            DropColumn("dbo.Berechtigung", "DruckenSVA");
            DropColumn("dbo.Berechtigung", "DruckenStatistik");
            DropColumn("dbo.Berechtigung", "DruckenSeminare");
            DropColumn("dbo.Berechtigung", "DruckenRechnungswesen");
            DropColumn("dbo.Berechtigung", "DruckenPruefungen");
            DropColumn("dbo.Berechtigung", "DruckenGutschein");
            DropColumn("dbo.Berechtigung", "DruckenSchueler");
            DropColumn("dbo.Berechtigung", "DruckenFahrlehrer");
            DropColumn("dbo.Berechtigung", "DruckenBuchhaltung");
            DropColumn("dbo.Berechtigung", "DruckenBlanko");
            DropColumn("dbo.Berechtigung", "DruckenAusbildung");
        }
    }
}
