/*
 * Adds a nullable string column Freitext to dbo.Schueler, leaving existing rows NULL. Down drops
 * the column and loses whatever text it held.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    
    public partial class Schueler_Freitext : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Schueler", "Freitext", c => c.String());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Schueler", "Freitext");
        }
    }
}
