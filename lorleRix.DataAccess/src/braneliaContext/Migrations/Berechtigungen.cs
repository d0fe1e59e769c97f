/*
 * Adds a non-nullable integer BerechtigungID column to dbo.Benutzer and declares VorletzterLogin
 * non-nullable. Down reverses both steps in the opposite order.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Berechtigungen : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Benutzer", "BerechtigungID", c => c.Int(nullable: false));
            AlterColumn("dbo.Benutzer", "VorletzterLogin", c => c.DateTime(nullable: false));
        }
        
        public override void Down()
        {
            AlterColumn("dbo.Benutzer", "VorletzterLogin", c => c.DateTime());
            DropColumn("dbo.Benutzer", "BerechtigungID");
        }
    }
}
