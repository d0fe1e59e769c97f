/*
 * Appends a fixed German paragraph, preceded by a line break, to the Ausbildungsauftrag text of
 * every row in the Text table.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class Auftrag : DbMigration
    {
        public override void Up()
        {
            // The UPDATE has no WHERE clause, so it changes every row.
            Sql("UPDATE Text SET Ausbildungsauftrag = CONCAT(Ausbildungsauftrag, '\nSofern die auszubildende Person nicht voll geschäftsfähig ist, erhält dieser Vertrag nur Wirksamkeit, wenn die Erziehungsberechtigten durch Unterschrift ihr Einverständnis erklären. Durch die Unterschriften erklären der Vertragsnehmer wie auch der Erziehungsberechtigte für die entstehenden Kosten des Vertrages aufzukommen.\nDatenschutzerklärung: Mit Unterschrift stimmt der Auszubildende der Einsicht der Daten beim TÜV / der DEKRA zu.')");
        }
        
        /// <summary>
        /// Down is empty, so a rollback keeps the appended text, and running Up again appends the
        /// paragraph a second time.
        /// </summary>
        public override void Down()
        {
        }
    }
}
