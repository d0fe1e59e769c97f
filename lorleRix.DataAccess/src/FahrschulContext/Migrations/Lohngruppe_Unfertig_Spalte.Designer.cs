namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Lohngruppe_Unfertig_Spalte : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Lohngruppe_Unfertig_Spalte));
        
        string IMigrationMetadata.Id
        {
            get { return "201804241422333_Lohngruppe_Unfertig_Spalte"; }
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
