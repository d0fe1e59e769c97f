/*
 * Inserts a 'B197' licence class with a training rule and one practice entry, only when the class
 * table already holds rows with a positive KlasseID. All steps run in one SQL batch, each feeding
 * its ID to the next.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations;
    
    public partial class InsertB197 : DbMigration
    {
        /// <summary>
        /// The base class is the first 'B' row that is both current and not deleted. The rule asks
        /// for zero basic and zero extension lessons, and the practice row asks for 10 units of 45
        /// minutes. Its rule lookup takes TOP (1), so a single ID is chosen even if one KlasseID
        /// matches several rules.
        /// </summary>
        public override void Up()
        {
            // The order of class, then rule, then practice row is required, because each later
            // insert reads the ID of the row created just before it.
            Sql(@"DECLARE @anzKlassen as INT = (SELECT COUNT (KlasseID) FROM dbo.Fuehrerscheinklasse WHERE KlasseID > 0)

IF @anzKlassen > 0
BEGIN
	INSERT INTO dbo.Fuehrerscheinklasse (KlassenBezeichnung, Aktuell, Geloescht, Ist_EU_Klasse, Ist_Alt_Klasse, Ist_Standardklasse, Ist_Anhaengerabhaengig, Ist_Begleiterfahrzeugabhaengig, Pruefungsdauer, Inaktiv, Standard)
                  VALUES('B197', 1, 0, 0, 0, 1, 0, 0, NULL, 0, 0)
    
	DECLARE @klasseb197id as INT = (SELECT KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B197')
    DECLARE @vorhandeneklasseBid as int = (SELECT TOP (1) KlasseID FROM dbo.Fuehrerscheinklasse WHERE KlassenBezeichnung = 'B' and Aktuell = 1 and Geloescht = 0)

	INSERT INTO dbo.Ausbildungsrichtlinie(Antragsart, KlasseID, VorhandeneKlasseID, AnzahlGrundunterricht, DauerGrundunterricht, AnzahlErweiterungsunterricht, DauerErweiterungsunterricht, PraktischePruefung)
                  VALUES(2, @klasseb197id, @vorhandeneklasseBid, 0, 90, 0, 90, 0)

	DECLARE @ausbildungsrichtlinieB197id as INT = (SELECT TOP (1) AusbildungsrichtlinieID FROM dbo.Ausbildungsrichtlinie WHERE KlasseID = @klasseb197id)
	DECLARE @leistungUebungsstundeid as INT = (SELECT TOP (1) LeistungID FROM dbo.Leistung WHERE Standardleistung = 13 AND Ist_Standardleistung = 1 AND Geloescht = 0)
    
    INSERT INTO dbo.AusbildungsrichtliniePraxis(AusbildungsrichtlinieID, LeistungID, Anzahl, Dauer)
                  VALUES(@ausbildungsrichtlinieB197id, @leistungUebungsstundeid, 10, 45)
END");
        }
        
        public override void Down()
        {
        }
    }
}
