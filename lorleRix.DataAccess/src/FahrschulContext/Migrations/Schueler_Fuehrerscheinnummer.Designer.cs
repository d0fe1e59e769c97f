namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Schueler_Fuehrerscheinnummer : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Schueler_Fuehrerscheinnummer));
        
        string IMigrationMetadata.Id
        {
            get { return "202001231529494_Schueler_Fuehrerscheinnummer"; }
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
