/*
 * Adds two optional columns to dbo.Buchung recording when and by whom a booking was deleted, and
 * removes them on Down.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class BuchungLoeschDatum : DbMigration
    {
        public override void Up()
        {
            // Both columns are nullable, so existing bookings get NULL.
            AddColumn("dbo.Buchung", "GeloeschtDatum", c => c.DateTime());
            AddColumn("dbo.Buchung", "GeloeschtVon", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Buchung", "GeloeschtVon");
            DropColumn("dbo.Buchung", "GeloeschtDatum");
        }
    }
}
