namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class TageDerAbwesenheitBisMarkiert : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(TageDerAbwesenheitBisMarkiert));
        
        string IMigrationMetadata.Id
        {
            get { return "202204070931348_TageDerAbwesenheitBisMarkiert"; }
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
