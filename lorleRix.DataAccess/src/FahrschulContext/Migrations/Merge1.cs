/*
 * Changes no schema in either direction, so applying it only adds its entry to the migration
 * history.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class Merge1 : DbMigration
    {
        public override void Up()
        {
        }
        
        public override void Down()
        {
        }
    }
}
