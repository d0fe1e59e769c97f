/*
 * Adds the non-nullable bool column SchuelerBraneliaLogin to Anpassen in Up and drops it in Down.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    
    public sealed partial class SchuelerLogin : DbMigration
    {
        public override void Up()
        {
            // The false default gives every existing Anpassen row a value, which the NOT NULL
            // column requires.
            AddColumn("dbo.Anpassen", "SchuelerBraneliaLogin", c => c.Boolean(nullable: false, defaultValue: false));
        }
        
        public override void Down()
        {
            DropColumn("dbo.Anpassen", "SchuelerBraneliaLogin");
        }
    }
}
