/*
 * Moves Kontakt values of KontaktArt 4 into Schueler.EMail and then deletes those Kontakt rows.
 * Down is empty, so a rollback keeps both changes.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;

    public sealed partial class KontaktMigration : DbMigration
    {
        public override void Up()
        {
            // The copy runs before the delete inside one transaction. A student with several such
            // rows gets any one of their values, and rows whose KontaktWert is NULL are deleted
            // without being copied.
            Sql("BEGIN TRANSACTION; UPDATE Schueler SET EMail = Kontakt.KontaktWert FROM Kontakt WHERE Kontakt.KontaktArt = 4 AND Schueler.SchuelerID = Kontakt.SchuelerID AND Kontakt.KontaktWert IS NOT NULL; DELETE FROM Kontakt WHERE KontaktArt = 4 AND SchuelerID IN (SELECT SchuelerID FROM Schueler); COMMIT TRANSACTION;");
        }
        
        public override void Down()
        {
        }
    }
}
