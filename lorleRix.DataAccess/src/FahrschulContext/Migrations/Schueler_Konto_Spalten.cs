/*
 * Adds the string columns EMail and Benutzername and the boolean column Inaktiv to dbo.Schueler,
 * and Down removes all three.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Schueler_Konto_Spalten : DbMigration
    {
        public override void Up()
        {
            // Both string columns are nullable, so existing rows hold NULL until values are
            // written.
            AddColumn("dbo.Schueler", "EMail", c => c.String());
            AddColumn("dbo.Schueler", "Benutzername", c => c.String());
            AddColumn("dbo.Schueler", "Inaktiv", c => c.Boolean(nullable: false));
        }
        
        public override void Down()
        {
            // Drops the columns in reverse order of their addition.
            DropColumn("dbo.Schueler", "Inaktiv");
            DropColumn("dbo.Schueler", "Benutzername");
            DropColumn("dbo.Schueler", "EMail");
        }
    }
}
