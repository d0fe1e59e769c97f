namespace lorleRix.DataAccess.FahrschulContext.Migrations {
    using System.CodeDom.Compiler;
    using System.Data.Entity;
    using System.Data.Entity.Infrastructure;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.2-31219")]
    public sealed partial class Merge1 : IMigrationMetadata {
        private readonly ResourceManager Resources = new global::System.Resources.ResourceManager(typeof(Merge1));
        
        string IMigrationMetadata.Id {
            get { return "202301041319161_Merge1"; }
        }
        
        string IMigrationMetadata.Source {
            get { return null; }
        }
        
        string IMigrationMetadata.Target {
            get { return this.Resources.GetString("Target"); }
        }
    }
}
