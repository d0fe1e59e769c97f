/*
 * Adds fourteen columns to Formular, Seite and Feld, and Down drops them in reverse order. The
 * class supplies its own IMigrationMetadata. Id places it among the migrations and Source is null.
 * Target is the model snapshot read from its resources, which Entity Framework compares with the
 * current model.
 */
namespace lorleRix.DataAccess.GlobalContext.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Adds the columns of Formular, Seite and Feld that the entity classes have and the InitialCreate
    /// migration does not create.
    /// </summary>
    public sealed class FehlendeSpalten : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// The ResourceManager is keyed on this type's full name. It therefore reads this class's
        /// resources and not those of the FehlendeSpalten class in braneliaContext.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(FehlendeSpalten));

        string IMigrationMetadata.Id
        {
            // The timestamp prefix sets the run order. If this string changes after the migration
            // was applied, the history entry no longer matches and the migration counts as
            // pending.
            get { return "201406221559390_FehlendeSpalten"; }
        }

        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        public override void Up()
        {
            // The non-nullable Int, Boolean and Double columns get no defaultValue, so the SQL
            // Server generator emits the CLR default and existing rows receive 0 or false. The
            // String and Binary columns are nullable and stay NULL.
            AddColumn("dbo.Formular", "FormularNr", c => c.Int(nullable: false));
            AddColumn("dbo.Formular", "FormularName", c => c.String());
            AddColumn("dbo.Formular", "Kategorie", c => c.String());
            AddColumn("dbo.Formular", "Bemerkung", c => c.String());
            AddColumn("dbo.Formular", "Aktiv", c => c.Boolean(nullable: false));
            AddColumn("dbo.Seite", "SeiteNr", c => c.Int(nullable: false));
            AddColumn("dbo.Seite", "Aktiv", c => c.Boolean(nullable: false));
            AddColumn("dbo.Seite", "Vorlage", c => c.Binary());
            AddColumn("dbo.Seite", "ContentType", c => c.String());
            AddColumn("dbo.Seite", "KorrekturX", c => c.Double(nullable: false));
            AddColumn("dbo.Seite", "KorrekturY", c => c.Double(nullable: false));
            AddColumn("dbo.Feld", "FeldTyp", c => c.String());
            AddColumn("dbo.Feld", "PosX", c => c.Double(nullable: false));
            AddColumn("dbo.Feld", "PosY", c => c.Double(nullable: false));
        }

        public override void Down()
        {
            DropColumn("dbo.Feld", "PosY");
            DropColumn("dbo.Feld", "PosX");
            DropColumn("dbo.Feld", "FeldTyp");
            DropColumn("dbo.Seite", "KorrekturY");
            DropColumn("dbo.Seite", "KorrekturX");
            DropColumn("dbo.Seite", "ContentType");
            DropColumn("dbo.Seite", "Vorlage");
            DropColumn("dbo.Seite", "Aktiv");
            DropColumn("dbo.Seite", "SeiteNr");
            DropColumn("dbo.Formular", "Aktiv");
            DropColumn("dbo.Formular", "Bemerkung");
            DropColumn("dbo.Formular", "Kategorie");
            DropColumn("dbo.Formular", "FormularName");
            DropColumn("dbo.Formular", "FormularNr");
        }
    }
}
