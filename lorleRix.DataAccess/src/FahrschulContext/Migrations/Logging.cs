namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed class Logging : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Logging));
        
        string IMigrationMetadata.Id
        {
            get { return "201409150953219_Logging"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
        
        public override void Up()
        {
            CreateTable(
                "dbo.Log",
                c => new
                    {
                        LogID = c.Int(nullable: false, identity: true),
                        TS = c.DateTime(nullable: false),
                        Type = c.Int(nullable: false),
                        Text = c.String(),
                        Message = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.LogID);
            
            AddColumn("dbo.Fahrlehrer", "Ist_Fahrlehrer", c => c.Boolean(nullable: false));
            Sql("UPDATE dbo.Fahrlehrer SET Ist_Fahrlehrer = 1");
            
        }
        
        public override void Down()
        {
            DropColumn("dbo.Fahrlehrer", "Ist_Fahrlehrer");
            DropTable("dbo.Log");
        }
    }
}
