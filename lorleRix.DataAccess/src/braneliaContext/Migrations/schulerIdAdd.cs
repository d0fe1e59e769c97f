/*
 * Adds a nullable integer SchuelerID column to dbo.Benutzer, so existing rows keep NULL. Down
 * drops the column.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class schulerIdAdd : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Benutzer", "SchuelerID", c => c.Int());
        }
        
        public override void Down()
        {
            DropColumn("dbo.Benutzer", "SchuelerID");
        }
    }
}
