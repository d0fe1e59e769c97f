/*
 * Adds a nullable string column StornierungsGrund to dbo.Rechnung, where existing invoices get
 * NULL. Down drops the column and any stored text with it.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Rechnung_Stornierungsgrund : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Rechnung", "StornierungsGrund", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Rechnung", "StornierungsGrund");
        }
    }
}
