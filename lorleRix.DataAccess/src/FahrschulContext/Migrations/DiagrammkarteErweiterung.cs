namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class DiagrammkarteErweiterung : DbMigration, IMigrationMetadata
    {
        private readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(DiagrammkarteErweiterung));

        string IMigrationMetadata.Id
        {
            get { return "202208091135107_DiagrammkarteErweiterung"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return this.Resources.GetString("Target"); }
        }

        public override void Up()
        {
        }

        public override void Down()
        {
        }
    }
}
