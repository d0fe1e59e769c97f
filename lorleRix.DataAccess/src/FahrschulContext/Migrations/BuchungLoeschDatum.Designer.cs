namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class BuchungLoeschDatum : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BuchungLoeschDatum));
        
        string IMigrationMetadata.Id
        {
            get { return "201603041406586_BuchungLoeschDatum"; }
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
