namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Rechnung_Stornierungsgrund : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Rechnung_Stornierungsgrund));
        
        string IMigrationMetadata.Id
        {
            get { return "202201281418297_Rechnung_Stornierungsgrund"; }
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
