namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Berechtigungen : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Berechtigungen));
        
        string IMigrationMetadata.Id
        {
            get { return "201610290003185_Berechtigungen"; }
        }
        
        string IMigrationMetadata.Source
        {
            get { return null; }
        }
        
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }
    }
}
