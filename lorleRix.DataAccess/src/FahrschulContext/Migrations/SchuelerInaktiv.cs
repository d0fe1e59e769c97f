/*
 * Adds two nullable integer month settings to dbo.Anpassen and sets both to 12 in every existing
 * row.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class SchuelerInaktiv : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Anpassen", "AusbildungAbbrechenNachMonate", c => c.Int());
            AddColumn("dbo.Anpassen", "InaktivSetzenNachMonate", c => c.Int());
            // These UPDATEs have no WHERE clause, so every row gets 12, and later inserts stay
            // NULL unless they supply a value.
            Sql("UPDATE dbo.Anpassen SET AusbildungAbbrechenNachMonate = 12");
            Sql("UPDATE dbo.Anpassen SET InaktivSetzenNachMonate = 12");
        }
        
        public override void Down()
        {
            // Drops the columns in reverse order of their addition.
            DropColumn("dbo.Anpassen", "InaktivSetzenNachMonate");
            DropColumn("dbo.Anpassen", "AusbildungAbbrechenNachMonate");
        }
    }
}
