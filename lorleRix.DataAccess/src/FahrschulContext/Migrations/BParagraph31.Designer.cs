namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class BParagraph31 : IMigrationMetadata
    {
        private readonly ResourceManager Resources = new ResourceManager(typeof(BParagraph31));
        
        string IMigrationMetadata.Id
        {
            get { return "202101150827146_BParagraph31"; }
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
