/*
 * Brings dbo.Berechtigung and dbo.Meldung up to the columns the rest of the code reads. Up adds
 * one text column and 48 non-null flag columns to Berechtigung and two columns to Meldung, and
 * Down drops the same columns in reverse. The IMigrationMetadata members place the step in EF's
 * migration chain by its Id and hand EF the model snapshot stored in this class's resources.
 * Nothing here writes data, so the values existing rows receive come only from the column
 * defaults.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Adds the columns of Berechtigung and Meldung that the entity classes have and no other
    /// migration creates. It runs right after Berechtigungen, because BerechtigungFilter_Lohnabrechnung_Lohngruppe
    /// reads Berechtigung.Berechtigungen.
    /// </summary>
    public sealed class FehlendeSpalten : DbMigration, IMigrationMetadata
    {
        /// <summary>
        /// Looks up the .resources stream named after this type's full name in its assembly. Target
        /// depends on it, and GetString throws MissingManifestResourceException when that stream is
        /// absent.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(FehlendeSpalten));

        /// <summary>
        /// EF sorts migrations by comparing Id strings and records the Id in the history table.
        /// This value therefore fixes where the step runs relative to the other migrations.
        /// Changing it makes EF treat the step as not yet applied on every database that already
        /// ran it.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201610290018169_FehlendeSpalten"; }
        }

        /// <summary>
        /// No source model is given; EF6 works from Target when it records this step and compares
        /// models.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        /// <summary>
        /// Target is the serialized model that EF writes to the history table after Up and later
        /// compares with the code model to find pending changes. If it does not match the entity
        /// classes, EF reports model changes even though the columns exist.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        /// <summary>
        /// EF's SQL Server generator gives each non-null column added without a default the type's
        /// default value. Every Berechtigung row present before Up therefore ends with all 48 new
        /// flags false (0), for example Adressbuch = 0 and Drucken = 0. Druck_Berechtigung, by
        /// contrast, sets its print flags to true. The string column is nvarchar(max) and stays
        /// null for existing rows.
        /// </summary>
        public override void Up()
        {
            AddColumn("dbo.Berechtigung", "Bezeichnung", c => c.String());
            AddColumn("dbo.Berechtigung", "Geloescht", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Adressbuch", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Anpassen", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Ausbildungskontrolle", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Benutzerverwaltung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Berechtigungen", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Buchhaltung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Buchhaltungskategorie", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Datev", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Drucken", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Einnahmenabgleich", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Einstellungen", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "ErsteSchritte", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fahrlehrer", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fahrpruefer", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fahrschulverwaltung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fahrtenbuch", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fahrzeug", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Feedback", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Filiale", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "FormularEditor", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Fuehrerscheinklasse", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Geburtstag", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "GlobalDB", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Gutschein", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Home", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Import", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Konto", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Leistung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Leistungserfassung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Login", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Mahnung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "MDE", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Meldung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "MwSt", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "PasswortVergessen", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Preisliste", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Rechnungswesen", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Registrieren", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Schueler", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Schuelerkonto", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Seminar", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Sicherung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Terminplaner", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Text", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Textverarbeitung", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "TheoretischerUnterricht", c => c.Boolean(nullable: false));
            AddColumn("dbo.Berechtigung", "Theoriethema", c => c.Boolean(nullable: false));
            // MeldungTyp is a nullable nvarchar(max), so existing Meldung rows hold null until
            // code sets it.
            AddColumn("dbo.Meldung", "MeldungTyp", c => c.String());
            // ErstellungsDatum is non-null, so existing Meldung rows receive the generator's
            // default for the DateTime type, not a value taken from the row itself.
            AddColumn("dbo.Meldung", "ErstellungsDatum", c => c.DateTime(nullable: false));
        }

        /// <summary>
        /// Down undoes Up column by column in reverse order, Meldung first. Dropping a column
        /// discards its data, so rolling back and applying Up again resets every flag to false.
        /// </summary>
        public override void Down()
        {
            // Before each drop, EF's SQL Server generator removes any default constraint on the
            // column, which SQL Server requires.
            DropColumn("dbo.Meldung", "ErstellungsDatum");
            DropColumn("dbo.Meldung", "MeldungTyp");
            DropColumn("dbo.Berechtigung", "Theoriethema");
            DropColumn("dbo.Berechtigung", "TheoretischerUnterricht");
            DropColumn("dbo.Berechtigung", "Textverarbeitung");
            DropColumn("dbo.Berechtigung", "Text");
            DropColumn("dbo.Berechtigung", "Terminplaner");
            DropColumn("dbo.Berechtigung", "Sicherung");
            DropColumn("dbo.Berechtigung", "Seminar");
            DropColumn("dbo.Berechtigung", "Schuelerkonto");
            DropColumn("dbo.Berechtigung", "Schueler");
            DropColumn("dbo.Berechtigung", "Registrieren");
            DropColumn("dbo.Berechtigung", "Rechnungswesen");
            DropColumn("dbo.Berechtigung", "Preisliste");
            DropColumn("dbo.Berechtigung", "PasswortVergessen");
            DropColumn("dbo.Berechtigung", "MwSt");
            DropColumn("dbo.Berechtigung", "Meldung");
            DropColumn("dbo.Berechtigung", "MDE");
            DropColumn("dbo.Berechtigung", "Mahnung");
            DropColumn("dbo.Berechtigung", "Login");
            DropColumn("dbo.Berechtigung", "Leistungserfassung");
            DropColumn("dbo.Berechtigung", "Leistung");
            DropColumn("dbo.Berechtigung", "Konto");
            DropColumn("dbo.Berechtigung", "Import");
            DropColumn("dbo.Berechtigung", "Home");
            DropColumn("dbo.Berechtigung", "Gutschein");
            DropColumn("dbo.Berechtigung", "GlobalDB");
            DropColumn("dbo.Berechtigung", "Geburtstag");
            DropColumn("dbo.Berechtigung", "Fuehrerscheinklasse");
            DropColumn("dbo.Berechtigung", "FormularEditor");
            DropColumn("dbo.Berechtigung", "Filiale");
            DropColumn("dbo.Berechtigung", "Feedback");
            DropColumn("dbo.Berechtigung", "Fahrzeug");
            DropColumn("dbo.Berechtigung", "Fahrtenbuch");
            DropColumn("dbo.Berechtigung", "Fahrschulverwaltung");
            DropColumn("dbo.Berechtigung", "Fahrpruefer");
            DropColumn("dbo.Berechtigung", "Fahrlehrer");
            DropColumn("dbo.Berechtigung", "ErsteSchritte");
            DropColumn("dbo.Berechtigung", "Einstellungen");
            DropColumn("dbo.Berechtigung", "Einnahmenabgleich");
            DropColumn("dbo.Berechtigung", "Drucken");
            DropColumn("dbo.Berechtigung", "Datev");
            DropColumn("dbo.Berechtigung", "Buchhaltungskategorie");
            DropColumn("dbo.Berechtigung", "Buchhaltung");
            DropColumn("dbo.Berechtigung", "Berechtigungen");
            DropColumn("dbo.Berechtigung", "Benutzerverwaltung");
            DropColumn("dbo.Berechtigung", "Ausbildungskontrolle");
            DropColumn("dbo.Berechtigung", "Anpassen");
            DropColumn("dbo.Berechtigung", "Adressbuch");
            DropColumn("dbo.Berechtigung", "Geloescht");
            DropColumn("dbo.Berechtigung", "Bezeichnung");
        }
    }
}
