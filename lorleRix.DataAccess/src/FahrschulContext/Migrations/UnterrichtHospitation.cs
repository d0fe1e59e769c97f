/*
 * Moves the teacher link of dbo.Unterricht from FahrlehrerID to a new column
 * Fahrlehrer_FahrlehrerID and adds an optional HospitationID. Both columns reference
 * dbo.Fahrlehrer. Down undoes these steps in reverse order.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class UnterrichtHospitation : DbMigration
    {
        public override void Up()
        {
            DropForeignKey("dbo.Unterricht", "FahrlehrerID", "dbo.Fahrlehrer");
            AddColumn("dbo.Unterricht", "HospitationID", c => c.Int(nullable: true));
            // The following UPDATE copies each lesson's FahrlehrerID into this column before the
            // foreign key is created, so existing lessons keep pointing at the same teacher.
            AddColumn("dbo.Unterricht", "Fahrlehrer_FahrlehrerID", c => c.Int(nullable: false));
            Sql("UPDATE dbo.Unterricht SET Fahrlehrer_FahrlehrerID = FahrlehrerID");
            CreateIndex("dbo.Unterricht", "HospitationID");
            CreateIndex("dbo.Unterricht", "Fahrlehrer_FahrlehrerID");
            AddForeignKey("dbo.Unterricht", "HospitationID", "dbo.Fahrlehrer", "FahrlehrerID");
            AddForeignKey("dbo.Unterricht", "Fahrlehrer_FahrlehrerID", "dbo.Fahrlehrer", "FahrlehrerID");
        }
        
        public override void Down()
        {
            DropForeignKey("dbo.Unterricht", "Fahrlehrer_FahrlehrerID", "dbo.Fahrlehrer");
            DropForeignKey("dbo.Unterricht", "HospitationID", "dbo.Fahrlehrer");
            DropIndex("dbo.Unterricht", new[] { "Fahrlehrer_FahrlehrerID" });
            DropIndex("dbo.Unterricht", new[] { "HospitationID" });
            DropColumn("dbo.Unterricht", "Fahrlehrer_FahrlehrerID");
            DropColumn("dbo.Unterricht", "HospitationID");
            // This constraint can be restored because Up never dropped FahrlehrerID, so that
            // column still holds the original teacher IDs.
            AddForeignKey("dbo.Unterricht", "FahrlehrerID", "dbo.Fahrlehrer", "FahrlehrerID");
        }
    }
}
