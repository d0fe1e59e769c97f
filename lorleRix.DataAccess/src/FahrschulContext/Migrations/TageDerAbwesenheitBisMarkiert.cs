/*
 * Adds the required integer TageAbwesenheitBisMarkiert to dbo.Anpassen. The default of 3 fills
 * existing rows, so the non-null rule holds. Down drops the column.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class TageDerAbwesenheitBisMarkiert : DbMigration
    {
        public override void Up()
        {
            AddColumn("dbo.Anpassen", "TageAbwesenheitBisMarkiert", c => c.Int(nullable: false, defaultValue: 3));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Anpassen", "TageAbwesenheitBisMarkiert");
        }
    }
}
