/*
 * Inserts a 'B §31' licence class, its training rule and one practice entry. This happens only
 * when dbo.Fuehrerscheinklasse already holds rows with a positive KlasseID. Up does it in a single
 * SQL batch.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class BParagraph31 : DbMigration
    {
        /// <summary>
        /// Order matters here: each insert reads the ID written by the step before it, so the class
        /// row must exist before its rule, and the rule before its practice row. The new class
        /// points at the first undeleted class named 'B'. The practice row asks for 10 units of 45
        /// minutes of the first undeleted standard service whose Standardleistung is 13.
        /// </summary>
        public override void Up()
        {
            // The @anzKlassen check turns the whole batch into a no-op when the class table is
            // empty, so an empty database gets none of these rows.
            Sql(@"DECLARE @anzKlassen as INT = (SELECT COUNT (KlasseID) FROM dbo.Fuehrerscheinklasse WHERE KlasseID > 0)

IF @anzKlassen > 0
BEGIN
	INSERT INTO dbo.Fuehrerscheinklasse (KlassenBezeichnung, Aktuell, Geloescht, Ist_EU_Klasse, Ist_Alt_Klasse, Ist_Standardklasse, Ist_Anhaengerabhaengig, Ist_Begleiterfahrzeugabhaengig, Pruefungsdauer, Inaktiv, Standard)
				  VALUES('B §31', 1, 0, 0, 0, 1, 0, 0, NULL, 0, 0)
    
	DECLARE @klassebparagraph31 as INT = (SELECT KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B §31')
    DECLARE @vorhandeneklasseBid as int = (SELECT TOP (1) KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B' and Geloescht = 0)

	INSERT INTO dbo.Ausbildungsrichtlinie(Antragsart, KlasseID, VorhandeneKlasseID, AnzahlGrundunterricht, DauerGrundunterricht, AnzahlErweiterungsunterricht, DauerErweiterungsunterricht, PraktischePruefung)
				  VALUES(5, @klassebparagraph31, @vorhandeneklasseBid, 0, 90, 0, 90, 0)

	DECLARE @ausbildungsrichtlinieBPar31id as INT = (SELECT AusbildungsrichtlinieID FROM dbo.Ausbildungsrichtlinie WHERE KlasseID = @klassebparagraph31)
	DECLARE @leistungUebungsstundeid as INT = (SELECT TOP (1) LeistungID FROM dbo.Leistung WHERE Standardleistung = 13 AND Ist_Standardleistung = 1 AND Geloescht = 0)
    
    INSERT INTO dbo.AusbildungsrichtliniePraxis(AusbildungsrichtlinieID, LeistungID, Anzahl, Dauer)
                  VALUES(@ausbildungsrichtlinieBPar31id, @leistungUebungsstundeid, 10, 45)
END");
        }
        
        public override void Down()
        {
        }
    }
}
