/*
 * Adds a non-nullable boolean passwortsetzen column to dbo.Schueler, and Down drops it again.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Schueler_PasswordSetzen_Spalte : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Schueler", "passwortsetzen", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Dropping the column also discards every stored passwortsetzen value.
            DropColumn("dbo.Schueler", "passwortsetzen");
        }
    }
}
