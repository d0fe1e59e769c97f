namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Ausbildungsrichtlinien : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(Ausbildungsrichtlinien));
        
        string IMigrationMetadata.Id
        {
            get { return "201512031931578_Ausbildungsrichtlinien"; }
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
