/*
 * Brings the braneliaContext tables up to the entity classes by adding columns to Benutzer,
 * Fahrschule and Mandant. Down removes them in reverse order. Like its GlobalContext namesake, it
 * supplies its Id and its Target model through IMigrationMetadata.
 */
namespace lorleRix.DataAccess.braneliaContext.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Adds the columns of Benutzer, Fahrschule and Mandant that the entity classes have and no other
    /// migration creates. It runs right after InitialCreate, because BenutzerVorletzterLogin copies
    /// Benutzer.LetzterLogin.
    /// </summary>
    public sealed class FehlendeSpalten : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Resolves resources under this namespace's FehlendeSpalten. It is separate from the
        /// GlobalContext class with the same simple name.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(FehlendeSpalten));

        string IMigrationMetadata.Id
        {
            // This Id orders the migration only within braneliaContext's own history. It does not
            // interact with the GlobalContext Id that uses the same name.
            get { return "201406222010131_FehlendeSpalten"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            // Target is the stored model after this step. Entity Framework diffs the next
            // migration against it.
            get { return Resources.GetString("Target"); }
        }

        public override void Up()
        {
            AddColumn("dbo.Benutzer", "Name", c => c.String());
            AddColumn("dbo.Benutzer", "EMail", c => c.String());
            AddColumn("dbo.Benutzer", "Rolle", c => c.Int(nullable: false));
            // LetzterLogin and Erstelldatum are non-nullable DateTime columns without a default.
            // Existing rows receive whatever default Entity Framework emits for the column type.
            AddColumn("dbo.Benutzer", "LetzterLogin", c => c.DateTime(nullable: false));
            AddColumn("dbo.Benutzer", "Erstelldatum", c => c.DateTime(nullable: false));
            AddColumn("dbo.Fahrschule", "Firma1", c => c.String());
            AddColumn("dbo.Fahrschule", "Firma2", c => c.String());
            AddColumn("dbo.Fahrschule", "Plz", c => c.String());
            AddColumn("dbo.Fahrschule", "Telefon", c => c.String());
            // Aktiv, like Rolle above, receives false or 0 on existing rows through the same
            // generated default.
            AddColumn("dbo.Fahrschule", "Aktiv", c => c.Boolean(nullable: false));
            AddColumn("dbo.Fahrschule", "DBName", c => c.String());
            AddColumn("dbo.Fahrschule", "DBUser", c => c.String());
            AddColumn("dbo.Fahrschule", "DBPasswort", c => c.String());
            AddColumn("dbo.Fahrschule", "Erstelldatum", c => c.DateTime(nullable: false));
            AddColumn("dbo.Mandant", "Firma", c => c.String());
            AddColumn("dbo.Mandant", "LizenzCode", c => c.String());
        }

        public override void Down()
        {
            // Dropping the columns discards their values. Running Up again refills them only with
            // defaults.
            DropColumn("dbo.Mandant", "LizenzCode");
            DropColumn("dbo.Mandant", "Firma");
            DropColumn("dbo.Fahrschule", "Erstelldatum");
            DropColumn("dbo.Fahrschule", "DBPasswort");
            DropColumn("dbo.Fahrschule", "DBUser");
            DropColumn("dbo.Fahrschule", "DBName");
            DropColumn("dbo.Fahrschule", "Aktiv");
            DropColumn("dbo.Fahrschule", "Telefon");
            DropColumn("dbo.Fahrschule", "Plz");
            DropColumn("dbo.Fahrschule", "Firma2");
            DropColumn("dbo.Fahrschule", "Firma1");
            DropColumn("dbo.Benutzer", "Erstelldatum");
            DropColumn("dbo.Benutzer", "LetzterLogin");
            DropColumn("dbo.Benutzer", "Rolle");
            DropColumn("dbo.Benutzer", "EMail");
            DropColumn("dbo.Benutzer", "Name");
        }
    }
}
