/*
 * Creates the dbo.Meldung table for categorized, timestamped text messages on Up and drops it on
 * Down.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Meldungen : DbMigration
    {
        public override void Up()
        {
            // MeldungID is an identity primary key; Text and AngelegtAm are required, while
            // Kategorie may be null.
            CreateTable(
                "dbo.Meldung",
                c => new
                    {
                        MeldungID = c.Int(nullable: false, identity: true),
                        Kategorie = c.String(),
                        AngelegtAm = c.DateTime(nullable: false),
                        Text = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.MeldungID);
            
        }
        
        public override void Down()
        {
            DropTable("dbo.Meldung");
        }
    }
}
