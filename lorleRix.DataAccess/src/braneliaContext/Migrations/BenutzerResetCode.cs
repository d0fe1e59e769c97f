/*
 * Adds a nullable ResetCode text column and a nullable ResetCodeGueltigBis timestamp to
 * dbo.Benutzer. Down drops both again in reverse order.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class BenutzerResetCode : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Benutzer", "ResetCode", c => c.String());
            AddColumn("dbo.Benutzer", "ResetCodeGueltigBis", c => c.DateTime());
        }

        public override void Down()
        {
            DropColumn("dbo.Benutzer", "ResetCodeGueltigBis");
            DropColumn("dbo.Benutzer", "ResetCode");
        }
    }
}
