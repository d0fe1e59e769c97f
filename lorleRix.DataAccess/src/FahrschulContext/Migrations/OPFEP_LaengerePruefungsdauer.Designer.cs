namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class OPFEP_LaengerePruefungsdauer : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(OPFEP_LaengerePruefungsdauer));
        
        string IMigrationMetadata.Id
        {
            get { return "202103050839115_OPFEP_LaengerePruefungsdauer"; }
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
