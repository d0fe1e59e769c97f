/*
 * Adds VorletzterLogin to dbo.Benutzer, fills it from LetzterLogin and then makes it non-nullable.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class BenutzerVorletzterLogin : DbMigration
    {
        public override void Up()
        {
            // The column starts nullable so it can be added while rows already exist; the copy
            // must run before the ALTER, which needs every row filled.
            AddColumn("dbo.Benutzer", "VorletzterLogin", c => c.DateTime());

            //Transfer letzter Login
            Sql("Update Benutzer SET VorletzterLogin = LetzterLogin");

            AlterColumn("dbo.Benutzer", "VorletzterLogin", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Benutzer", "VorletzterLogin");
        }
    }
}
