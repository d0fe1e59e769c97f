/*
 * Inserts a 'B196' licence class, a training rule based on class 'B', and a practice entry for
 * that rule. This happens only when classes with a positive KlasseID already exist. The work runs
 * as one SQL batch whose steps depend on each other's IDs.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class InsertB196 : DbMigration
    {
        /// <summary>
        /// The rule asks for 4 extension lessons of 90 minutes and no basic lessons. The 'B' lookup
        /// takes the first row with that name, with no check on its deleted flag. The practice row
        /// needs 10 units of 45 minutes of the first undeleted standard service with
        /// Standardleistung 13.
        /// </summary>
        public override void Up()
        {
            // The class must be inserted first, because the rule looks up its KlasseID by name,
            // and the practice row in turn looks up the rule by that KlasseID.
            Sql(@"DECLARE @anzKlassen as INT = (SELECT COUNT (KlasseID) FROM dbo.Fuehrerscheinklasse WHERE KlasseID > 0)

IF @anzKlassen > 0
BEGIN
	INSERT INTO dbo.Fuehrerscheinklasse (KlassenBezeichnung, Aktuell, Geloescht, Ist_EU_Klasse, Ist_Alt_Klasse, Ist_Standardklasse, Ist_Anhaengerabhaengig, Ist_Begleiterfahrzeugabhaengig, Pruefungsdauer, Inaktiv, Standard)
                  VALUES('B196', 1, 0, 0, 0, 1, 0, 0, NULL, 0, 0)
    
	DECLARE @klasseb196id as INT = (SELECT KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B196')
    DECLARE @vorhandeneklasseBid as int = (SELECT TOP (1) KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B')

	INSERT INTO dbo.Ausbildungsrichtlinie(Antragsart, KlasseID, VorhandeneKlasseID, AnzahlGrundunterricht, DauerGrundunterricht, AnzahlErweiterungsunterricht, DauerErweiterungsunterricht, PraktischePruefung)
                  VALUES(2, @klasseb196id, @vorhandeneklasseBid, 0, 90, 4, 90, 0)

	DECLARE @ausbildungsrichtlinieB196id as INT = (SELECT AusbildungsrichtlinieID FROM dbo.Ausbildungsrichtlinie WHERE KlasseID = @klasseb196id)
	DECLARE @leistungUebungsstundeid as INT = (SELECT TOP (1) LeistungID FROM dbo.Leistung WHERE Standardleistung = 13 AND Ist_Standardleistung = 1 AND Geloescht = 0)
    
    INSERT INTO dbo.AusbildungsrichtliniePraxis(AusbildungsrichtlinieID, LeistungID, Anzahl, Dauer)
                  VALUES(@ausbildungsrichtlinieB196id, @leistungUebungsstundeid, 10, 45)
END");
        }
        
        public override void Down()
        {
        }
    }
}
