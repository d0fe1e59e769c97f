/*
 * Adds two non-nullable boolean permission columns to dbo.Berechtigung and fills both from each
 * row's existing Berechtigungen value.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class BerechtigungFilter_Lohnabrechnung_Lohngruppe : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Berechtigung", "Lohnabrechnung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Lohngruppe", c => c.Boolean(nullable: false));

            // Runs after both AddColumn calls because it writes to the new columns; a row whose
            // Berechtigungen is true gets true in both.
            Sql("UPDATE dbo.Berechtigung SET Lohnabrechnung = Berechtigungen, Lohngruppe = Berechtigungen");
        }
        
        public override void Down()
        {
            // Drops the columns in reverse order of creation, and the copied values are lost.
            DropColumn("dbo.Berechtigung", "Lohngruppe");
            DropColumn("dbo.Berechtigung", "Lohnabrechnung");
        }
    }
}
