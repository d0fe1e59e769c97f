/*
 * Adds a nullable string column Fuehrerscheinnummer to dbo.Schueler, so existing students start
 * with NULL. Down removes the column together with its stored numbers.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Schueler_Fuehrerscheinnummer : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Schueler", "Fuehrerscheinnummer", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Schueler", "Fuehrerscheinnummer");
        }
    }
}
