/*
 * Builds the starting schema in one Up() pass. Most CreateTable calls define one table's columns,
 * primary key, foreign keys and non-unique indexes inline. The last group of tables gets only a
 * primary key, and their indexes and foreign keys follow as separate CreateIndex and AddForeignKey
 * calls once every referenced table exists. The IMigrationMetadata members tell EF where the step
 * sits in the chain and which model snapshot it leaves behind. Many child tables reference their
 * parents without cascade, so the delete rules set here decide which rows can later be removed
 * without first clearing their dependants.
 */
namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System.Data.Entity.Migrations.Infrastructure;
    using System.Resources;

    /// <summary>
    /// Up() and metadata of this version's first migration; its Down() is in
    /// InitialCreate.Designer.cs. It creates the tables and columns of the entity classes that no
    /// later migration adds, plus the tables and columns that Update_1 and UnterrichtHospitation
    /// drop, so that all migrations in order give the current model.
    /// </summary>
    public sealed partial class InitialCreate : IMigrationMetadata
    {
        /// <summary>
        /// ResourceManager looks up the .resources stream named after this type's full name in its
        /// assembly. Target is read from it, so a stream of that name must be embedded, or
        /// GetString throws MissingManifestResourceException.
        /// </summary>
        private readonly ResourceManager Resources = new ResourceManager(typeof(InitialCreate));

        /// <summary>
        /// EF orders migrations by comparing Id strings, and this Id sorts before
        /// FehlendeSpalten's, so on an empty database this step runs ahead of it. The Id is also
        /// the key stored in the history table; changing it makes EF treat the migration as pending
        /// and try to create all these tables again on databases that already have them.
        /// </summary>
        string IMigrationMetadata.Id
        {
            get { return "201406221600000_InitialCreate"; }
        }

        /// <summary>
        /// No source model is returned; EF6 relies on Target when it records this step and compares
        /// models.
        /// </summary>
        string IMigrationMetadata.Source
        {
            get { return null; }
        }

        /// <summary>
        /// Target is the serialized model that EF stores in the history table after Up succeeds.
        /// The next migration or model check compares against it, so it must describe exactly the
        /// schema this Up and the following migrations produce.
        /// </summary>
        string IMigrationMetadata.Target
        {
            get { return Resources.GetString("Target"); }
        }

        /// <summary>
        /// EF6 runs the operations of one migration inside a transaction by default on SQL Server.
        /// If any CreateTable, index or key below fails, the whole step rolls back and no history
        /// row is written, so the next run starts from scratch.
        /// </summary>
        public override void Up()
        {
            // Anpassen holds settings columns, almost all required ints and flags, so an insert
            // must give each one a value. Six nullable keys point to Konto and one to
            // Fuehrerscheinklasse, none cascading: a Konto named here as, say, BarzahlungsKontoID
            // cannot be deleted until that column is set to null or to another account. The
            // Mindestbetrag and Mahnungsgebuehr columns are decimal(18,2), so a fee of 2.50 is
            // stored exactly while 2.505 loses its third decimal place.
            CreateTable(
                "dbo.Anpassen",
                c => new
                    {
                        AnpassenID = c.Int(nullable: false, identity: true),
                        DauerFahrstunde = c.Int(nullable: false),
                        DauerUnterrichtsstunde = c.Int(nullable: false),
                        AnfangszeitTheorieunterricht = c.Time(nullable: false, precision: 7),
                        BasisLohnstundenberechnung = c.Int(nullable: false),
                        VorlaufGeburtstagsliste = c.Int(nullable: false),
                        Preisbindung = c.Int(nullable: false),
                        Lohnbindung = c.Int(nullable: false),
                        StandardfuehrerscheinklasseID = c.Int(),
                        ZeitraumLeistungen = c.Int(nullable: false),
                        ZeitraumRechnungen = c.Int(nullable: false),
                        ZeitraumBuchungen = c.Int(nullable: false),
                        ZeitraumTheoUnterrichte = c.Int(nullable: false),
                        ZeitraumFahrtenbucheintraege = c.Int(nullable: false),
                        ZeitraumStatistiken = c.Int(nullable: false),
                        ZeitraumLehrerkonto = c.Int(nullable: false),
                        StammfahrlehrerVerwenden = c.Boolean(nullable: false),
                        StammfahrlehrerSofortAendern = c.Boolean(nullable: false),
                        StammfahrzeugVerwenden = c.Boolean(nullable: false),
                        StammfahrzeugSofortAendern = c.Boolean(nullable: false),
                        AutomatischeDatensicherung = c.Boolean(nullable: false),
                        AnzeigeGeburtstagserinnerung = c.Boolean(nullable: false),
                        PreisbindungBeimStartPruefen = c.Boolean(nullable: false),
                        PreisbindungBeimErfassenPruefen = c.Boolean(nullable: false),
                        AngezeigtesKontoID = c.Int(),
                        ForderungsKontoID = c.Int(),
                        GutscheinKontoID = c.Int(),
                        BarzahlungsKontoID = c.Int(),
                        ScheckKontoID = c.Int(),
                        UeberweisungsKontoID = c.Int(),
                        IstBesteuerung = c.Boolean(nullable: false),
                        RechnungserstellungAutomatisch = c.Boolean(nullable: false),
                        RechnungserstellungTag = c.Int(nullable: false),
                        RechnungserstellungMindestbetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        RechnungsNrFormat = c.Int(nullable: false),
                        RechnungsNrStellen = c.Int(nullable: false),
                        MahnungserstellungAutomatisch = c.Boolean(nullable: false),
                        MahnungserstellungMindestbetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MahnungsBezeichnung1 = c.String(),
                        MahnungsBezeichnung2 = c.String(),
                        MahnungsBezeichnung3 = c.String(),
                        MahnungserstellungTage1 = c.Int(nullable: false),
                        MahnungserstellungTage2 = c.Int(nullable: false),
                        MahnungserstellungTage3 = c.Int(nullable: false),
                        Mahnungsgebuehr1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Mahnungsgebuehr2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Mahnungsgebuehr3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.AnpassenID)
                .ForeignKey("dbo.Konto", t => t.AngezeigtesKontoID)
                .ForeignKey("dbo.Konto", t => t.BarzahlungsKontoID)
                .ForeignKey("dbo.Konto", t => t.ForderungsKontoID)
                .ForeignKey("dbo.Konto", t => t.GutscheinKontoID)
                .ForeignKey("dbo.Konto", t => t.ScheckKontoID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.StandardfuehrerscheinklasseID)
                .ForeignKey("dbo.Konto", t => t.UeberweisungsKontoID)
                .Index(t => t.StandardfuehrerscheinklasseID)
                .Index(t => t.AngezeigtesKontoID)
                .Index(t => t.ForderungsKontoID)
                .Index(t => t.GutscheinKontoID)
                .Index(t => t.BarzahlungsKontoID)
                .Index(t => t.ScheckKontoID)
                .Index(t => t.UeberweisungsKontoID)
            ;

            // Konto's only outgoing key is MwStID to MwSt, while MwSt points three columns back at
            // Konto. This cycle works only because every key on both sides is nullable and
            // non-cascading: a Konto row can be inserted with MwStID null and linked once the MwSt
            // row exists. KontoNr is a required int with no unique index, so duplicate account
            // numbers are not rejected here.
            CreateTable(
                "dbo.Konto",
                c => new
                    {
                        KontoID = c.Int(nullable: false, identity: true),
                        KontoNr = c.Int(nullable: false),
                        KontoName = c.String(),
                        Kontoart = c.Int(nullable: false),
                        MwStID = c.Int(),
                        KontoInhaber = c.String(),
                        Kontonummer = c.String(),
                        Bankname = c.String(),
                        Bankleitzahl = c.String(),
                        DatevBS = c.String(),
                        DatevAutomatikkonto = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        Ertragskonto = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.KontoID)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .Index(t => t.MwStID)
            ;

            // Kategorie has four columns that reference Konto (SollKontoID, HabenKontoID,
            // MwStKontoID and Konto_KontoID) plus MwStID. All are nullable without cascade, so
            // deleting a Konto fails while any of these columns in any row still holds its id.
            // Vorgang is nullable here, unlike the required Buchung.Vorgang.
            CreateTable(
                "dbo.Kategorie",
                c => new
                    {
                        KategorieID = c.Int(nullable: false, identity: true),
                        Vorgang = c.Int(),
                        KategorieName = c.String(),
                        SollKontoID = c.Int(),
                        HabenKontoID = c.Int(),
                        MwStID = c.Int(),
                        MwStKontoID = c.Int(),
                        Geloescht = c.Boolean(nullable: false),
                        Konto_KontoID = c.Int(),
                    })
                .PrimaryKey(t => t.KategorieID)
                .ForeignKey("dbo.Konto", t => t.HabenKontoID)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .ForeignKey("dbo.Konto", t => t.MwStKontoID)
                .ForeignKey("dbo.Konto", t => t.SollKontoID)
                .ForeignKey("dbo.Konto", t => t.Konto_KontoID)
                .Index(t => t.SollKontoID)
                .Index(t => t.HabenKontoID)
                .Index(t => t.MwStID)
                .Index(t => t.MwStKontoID)
                .Index(t => t.Konto_KontoID)
            ;

            // MwStSatz is decimal(18,2), so a rate such as 19.00 or 7.00 fits exactly. DatevSSID
            // is created as a bare nullable int; its index and its key to DatevSS are added at the
            // end of Up, after DatevSS exists.
            CreateTable(
                "dbo.MwSt",
                c => new
                    {
                        MwStID = c.Int(nullable: false, identity: true),
                        MwStNr = c.Int(nullable: false),
                        MwStSatz = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Geloescht = c.Boolean(nullable: false),
                        UstKontoID = c.Int(),
                        VstKontoID = c.Int(),
                        ZahlungErloeskontoID = c.Int(),
                        DatevSSID = c.Int(),
                    })
                .PrimaryKey(t => t.MwStID)
                .ForeignKey("dbo.Konto", t => t.UstKontoID)
                .ForeignKey("dbo.Konto", t => t.VstKontoID)
                .ForeignKey("dbo.Konto", t => t.ZahlungErloeskontoID)
                .Index(t => t.UstKontoID)
                .Index(t => t.VstKontoID)
                .Index(t => t.ZahlungErloeskontoID)
            ;

            // Buchung references itself through SplittBuchungID, so a row can point to another
            // Buchung row. Without cascade, a row cannot be deleted while other rows still point
            // at it. The Soll, Haben, Vst and Ust amounts are nullable decimals, so a row can fill
            // only the sides it uses, while Datum and EingabeDatum are required. Each of the nine
            // foreign keys has a matching index.
            CreateTable(
                "dbo.Buchung",
                c => new
                    {
                        BuchungID = c.Int(nullable: false, identity: true),
                        SplittBuchungID = c.Int(),
                        Vorgang = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        Beschreibung = c.String(),
                        AusgangsrechnungID = c.Int(),
                        SchuelerID = c.Int(),
                        FahrlehrerID = c.Int(),
                        Beleg = c.String(),
                        Zahlungsart = c.Int(),
                        SollKontoID = c.Int(),
                        SollBetrag = c.Decimal(precision: 18, scale: 2),
                        HabenKontoID = c.Int(),
                        HabenBetrag = c.Decimal(precision: 18, scale: 2),
                        MwStID = c.Int(),
                        VstKontoID = c.Int(),
                        VstBetrag = c.Decimal(precision: 18, scale: 2),
                        UstKontoID = c.Int(),
                        UstBetrag = c.Decimal(precision: 18, scale: 2),
                        Geloescht = c.Boolean(nullable: false),
                        EingabeDatum = c.DateTime(nullable: false),
                    })
                .PrimaryKey(t => t.BuchungID)
                .ForeignKey("dbo.Rechnung", t => t.AusgangsrechnungID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .ForeignKey("dbo.Buchung", t => t.SplittBuchungID)
                .ForeignKey("dbo.Konto", t => t.HabenKontoID)
                .ForeignKey("dbo.Konto", t => t.SollKontoID)
                .ForeignKey("dbo.Konto", t => t.UstKontoID)
                .ForeignKey("dbo.Konto", t => t.VstKontoID)
                .Index(t => t.SplittBuchungID)
                .Index(t => t.AusgangsrechnungID)
                .Index(t => t.SchuelerID)
                .Index(t => t.FahrlehrerID)
                .Index(t => t.SollKontoID)
                .Index(t => t.HabenKontoID)
                .Index(t => t.MwStID)
                .Index(t => t.VstKontoID)
                .Index(t => t.UstKontoID)
            ;

            // RechnungNr is required and limited to 12 characters, RePraefix to 6; both are
            // bounded nvarchar columns rather than nvarchar(max). RechnungsadresseID points to
            // SchuelerRechnungsadresse, whose rows cascade away with their Schueler. This key does
            // not cascade, though, so deleting a Schueler whose address is still named on a
            // Rechnung fails. RechnungBetrag and BereitsGezahlt are required decimal(18,2)
            // amounts.
            CreateTable(
                "dbo.Rechnung",
                c => new
                    {
                        RechnungID = c.Int(nullable: false, identity: true),
                        RePraefix = c.String(maxLength: 6),
                        RechnungNr = c.String(nullable: false, maxLength: 12),
                        RechnungDatum = c.DateTime(nullable: false),
                        ZahlungsbedingungID = c.Int(),
                        RechnungsadresseID = c.Int(),
                        SchuelerID = c.Int(),
                        RechnungBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        BereitsGezahlt = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Gutgeschrieben = c.Boolean(nullable: false),
                        AnzahlMahnungen = c.Int(nullable: false),
                        Gedruckt = c.Boolean(nullable: false),
                        Versandadresse = c.String(),
                    })
                .PrimaryKey(t => t.RechnungID)
                .ForeignKey("dbo.SchuelerRechnungsadresse", t => t.RechnungsadresseID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .ForeignKey("dbo.Zahlungsbedingung", t => t.ZahlungsbedingungID)
                .Index(t => t.ZahlungsbedingungID)
                .Index(t => t.RechnungsadresseID)
                .Index(t => t.SchuelerID)
            ;

            // LeistungListe has the most outgoing keys. Only LeistungID is required, and only it
            // cascades, so deleting a Leistung removes all its list rows. That delete fails if one
            // of those rows is still referenced by Unterricht.LeistungListeID or
            // Mahnung.LeistungListeID, which do not cascade. FahrzeugID and AnhaengerID both
            // target Fahrzeug; SQL Server rejects two cascading paths from one parent table to the
            // same child, and here neither of them cascades.
            CreateTable(
                "dbo.LeistungListe",
                c => new
                    {
                        LeistungListeID = c.Int(nullable: false, identity: true),
                        LeistungID = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        Anfangszeit = c.Time(precision: 7),
                        Dauer = c.Int(),
                        KlasseID = c.Int(),
                        FahrzeugID = c.Int(),
                        Bestanden = c.Boolean(),
                        SchuelerID = c.Int(),
                        Preis = c.Decimal(precision: 18, scale: 2),
                        FahrlehrerID = c.Int(),
                        Lohn = c.Decimal(precision: 18, scale: 2),
                        Bezahlt = c.Boolean(nullable: false),
                        BezahltAm = c.DateTime(),
                        BezahltMit = c.Int(),
                        PrueferID = c.Int(),
                        RechnungID = c.Int(),
                        MwStID = c.Int(),
                        DatumLehrer = c.DateTime(),
                        AnhaengerID = c.Int(),
                        TerminID = c.Int(),
                        UnterschriftID = c.Int(),
                        Geloescht = c.Boolean(nullable: false),
                        Dirty = c.Boolean(nullable: false),
                        BuchungID = c.Int(),
                        FahrtenbuchID = c.Int(),
                    })
                .PrimaryKey(t => t.LeistungListeID)
                .ForeignKey("dbo.Fahrzeug", t => t.FahrzeugID)
                .ForeignKey("dbo.Fahrzeug", t => t.AnhaengerID)
                .ForeignKey("dbo.Buchung", t => t.BuchungID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .ForeignKey("dbo.Fahrtenbuch", t => t.FahrtenbuchID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.Leistung", t => t.LeistungID, cascadeDelete: true)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .ForeignKey("dbo.Fahrpruefer", t => t.PrueferID)
                .ForeignKey("dbo.Rechnung", t => t.RechnungID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .ForeignKey("dbo.Terminplaner", t => t.TerminID)
                .ForeignKey("dbo.Unterschrift", t => t.UnterschriftID)
                .Index(t => t.LeistungID)
                .Index(t => t.KlasseID)
                .Index(t => t.FahrzeugID)
                .Index(t => t.SchuelerID)
                .Index(t => t.FahrlehrerID)
                .Index(t => t.PrueferID)
                .Index(t => t.RechnungID)
                .Index(t => t.MwStID)
                .Index(t => t.AnhaengerID)
                .Index(t => t.TerminID)
                .Index(t => t.UnterschriftID)
                .Index(t => t.BuchungID)
                .Index(t => t.FahrtenbuchID)
            ;

            // Fahrzeug has no outgoing keys, so deleting a vehicle depends only on the tables that
            // point at it. FahrzeugKlassenzuordnung and Fahrtenbuch cascade.
            // Fahrlehrer.StammfahrzeugID, LeistungListe, Terminplaner and LeistungListeStorniert
            // do not, so a vehicle still named in any of those rows cannot be deleted. Kennzeichen
            // and FahrzeugNr are required but have no unique index.
            CreateTable(
                "dbo.Fahrzeug",
                c => new
                    {
                        FahrzeugID = c.Int(nullable: false, identity: true),
                        FahrzeugNr = c.Int(nullable: false),
                        Kennzeichen = c.String(nullable: false),
                        Inaktiv = c.Boolean(nullable: false),
                        Zulassungsdatum = c.DateTime(),
                        Zulassungsstelle = c.String(),
                        NichtDrucken = c.Boolean(nullable: false),
                        FahrgestellNr = c.String(),
                        Hersteller = c.String(),
                        Bezeichnung = c.String(),
                        Typ = c.String(),
                        Kraftstoff = c.String(),
                        HUDatum = c.DateTime(),
                        ASUDatum = c.DateTime(),
                        Bemerkung = c.String(),
                        Geloescht = c.Boolean(nullable: false),
                        Ist_Automatik = c.Boolean(nullable: false),
                        Ist_Anhaengerkupplung = c.Boolean(nullable: false),
                        Ist_Anhaenger = c.Boolean(nullable: false),
                        KMStand = c.Int(),
                    })
                .PrimaryKey(t => t.FahrzeugID)
            ;

            // Fahrlehrer requires eight string columns (code, Name, Vorname, Anrede, address parts
            // and Staatsangehoerigkeit), so an insert with any of them null fails at the database.
            // LohngruppenID points to Lohngruppe.LohngruppeID despite the different spelling, and
            // StammfahrzeugID points to Fahrzeug; neither cascades. Grundlohn is decimal(18,2) and
            // Jahresurlaub a float, so a value such as 12.5 fits.
            CreateTable(
                "dbo.Fahrlehrer",
                c => new
                    {
                        FahrlehrerID = c.Int(nullable: false, identity: true),
                        FahrlehrerCode = c.String(nullable: false),
                        FahrlehrerNr = c.Int(nullable: false),
                        Name = c.String(nullable: false),
                        Vorname = c.String(nullable: false),
                        Anrede = c.String(nullable: false),
                        Strasse = c.String(nullable: false),
                        Plz = c.String(nullable: false),
                        Ort = c.String(nullable: false),
                        Geburtsdatum = c.DateTime(),
                        Geburtsname = c.String(),
                        Geburtsort = c.String(),
                        Staatsangehoerigkeit = c.String(nullable: false),
                        Konfession = c.String(),
                        Familienstand = c.Int(nullable: false),
                        AnzahlKinder = c.Int(),
                        Lohnsteuerklasse = c.Int(),
                        Krankenkasse = c.String(),
                        AnschriftKK = c.String(),
                        FahrlehrerscheinNr = c.String(),
                        AusstellendeBehoerde = c.String(),
                        AusstellungsDatum = c.DateTime(),
                        KrankenkassenNr = c.String(),
                        SozialversicherungsNr = c.String(),
                        Finanzamt = c.String(),
                        Einstellungsdatum = c.DateTime(),
                        Entlassungsdatum = c.DateTime(),
                        LohngruppenID = c.Int(),
                        Bemerkung = c.String(),
                        Bankueberweisung = c.Boolean(nullable: false),
                        Bankname = c.String(),
                        BLZ = c.String(),
                        KontoNr = c.String(),
                        LohnbindungBis = c.DateTime(),
                        Grundlohn = c.Decimal(precision: 18, scale: 2),
                        Jahresurlaub = c.Double(),
                        StammfahrzeugID = c.Int(),
                        Geloescht = c.Boolean(nullable: false),
                        LoeschDatum = c.DateTime(),
                        Inaktiv = c.Boolean(nullable: false),
                        InaktivSeit = c.DateTime(),
                        Farbe = c.String(),
                        EMail = c.String(),
                        Benutzername = c.String(),
                    })
                .PrimaryKey(t => t.FahrlehrerID)
                .ForeignKey("dbo.Lohngruppe", t => t.LohngruppenID)
                .ForeignKey("dbo.Fahrzeug", t => t.StammfahrzeugID)
                .Index(t => t.LohngruppenID)
                .Index(t => t.StammfahrzeugID)
            ;

            // FahrlehrerZahlung links two Fahrlehrer rows through SenderFahrlehrerID and
            // EmpfaengerFahrlehrerID. Both keys target the same parent, so at most one could
            // cascade; here neither does, and an instructor named on either side cannot be
            // deleted. Either side may be null, and Betrag is a required decimal(18,2).
            CreateTable(
                "dbo.FahrlehrerZahlung",
                c => new
                    {
                        FahrlehrerZahlungID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        SenderFahrlehrerID = c.Int(),
                        EmpfaengerFahrlehrerID = c.Int(),
                        Beschreibung = c.String(),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.FahrlehrerZahlungID)
                .ForeignKey("dbo.Fahrlehrer", t => t.EmpfaengerFahrlehrerID)
                .ForeignKey("dbo.Fahrlehrer", t => t.SenderFahrlehrerID)
                .Index(t => t.SenderFahrlehrerID)
                .Index(t => t.EmpfaengerFahrlehrerID)
            ;

            // Fahrtenbuch rows cascade from both Fahrlehrer and Fahrzeug, two different parents,
            // so deleting either removes them. The delete still fails when a cascaded row is named
            // by LeistungListe.FahrtenbuchID, which does not cascade. Example: deleting Fahrzeug
            // 4, whose Fahrtenbuch row 10 is referenced by a LeistungListe row, aborts the whole
            // statement. KM_Anfang and KM_Ende are required ints with no check between them.
            CreateTable(
                "dbo.Fahrtenbuch",
                c => new
                    {
                        FahrtenbuchID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        Anfangszeit = c.Time(nullable: false, precision: 7),
                        Endzeit = c.Time(nullable: false, precision: 7),
                        KM_Anfang = c.Int(nullable: false),
                        KM_Ende = c.Int(nullable: false),
                        FahrzeugID = c.Int(nullable: false),
                        FahrtTyp = c.Int(nullable: false),
                        Zweck = c.String(nullable: false),
                        Zielort = c.String(nullable: false),
                        FahrlehrerID = c.Int(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        Dirty = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FahrtenbuchID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID, cascadeDelete: true)
                .ForeignKey("dbo.Fahrzeug", t => t.FahrzeugID, cascadeDelete: true)
                .Index(t => t.FahrzeugID)
                .Index(t => t.FahrlehrerID)
            ;

            // FahrlehrerKlassenzuordnung has its own identity key rather than the (FahrlehrerID,
            // KlasseID) pair, so the same pair can be stored twice. FahrzeugKlassenzuordnung,
            // further down, uses the pair as its key and cannot store a pair twice. Both keys here
            // cascade, so a row goes when either the instructor or the class is deleted.
            CreateTable(
                "dbo.FahrlehrerKlassenzuordnung",
                c => new
                    {
                        FahrlehrerKlassenzuordnungID = c.Int(nullable: false, identity: true),
                        FahrlehrerID = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.FahrlehrerKlassenzuordnungID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID, cascadeDelete: true)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .Index(t => t.FahrlehrerID)
                .Index(t => t.KlasseID)
            ;

            // Fuehrerscheinklasse is referenced by many tables. Only the assignment tables,
            // Ausbildungsrichtlinie.KlasseID, Diagrammkarte and FahrzeugKlassenzuordnung cascade
            // from it. Schueler, LeistungListe, Terminplaner, Anpassen, Unterricht, PreisLeistung,
            // LohnLeistung and Mehrfachklassenzuordnungen do not, so a class still used there
            // cannot be deleted. Its own Uebungsthema_UebungsthemaID is a nullable key to
            // Uebungsthema.
            CreateTable(
                "dbo.Fuehrerscheinklasse",
                c => new
                    {
                        KlasseID = c.Int(nullable: false, identity: true),
                        KlassenBezeichnung = c.String(),
                        Aktuell = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        Ist_EU_Klasse = c.Boolean(nullable: false),
                        Ist_Alt_Klasse = c.Boolean(nullable: false),
                        Ist_Standardklasse = c.Boolean(nullable: false),
                        Ist_Anhaengerabhaengig = c.Boolean(nullable: false),
                        Ist_Begleiterfahrzeugabhaengig = c.Boolean(nullable: false),
                        Pruefungsdauer = c.Int(),
                        Uebungsthema_UebungsthemaID = c.Int(),
                    })
                .PrimaryKey(t => t.KlasseID)
                .ForeignKey("dbo.Uebungsthema", t => t.Uebungsthema_UebungsthemaID)
            
                .Index(t => t.Uebungsthema_UebungsthemaID);

            // Ausbildungsrichtlinie points at Fuehrerscheinklasse twice: KlasseID is required and
            // cascades, and VorhandeneKlasseID is optional and does not. SQL Server allows only
            // one cascading path from a parent to a child, so only one of the two keys can
            // cascade. As a result, deleting a class that some rule names as VorhandeneKlasseID
            // fails, while a class named only as KlasseID takes its rules with it.
            CreateTable(
                "dbo.Ausbildungsrichtlinie",
                c => new
                    {
                        AusbildungsrichtlinieID = c.Int(nullable: false, identity: true),
                        Antragsart = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                        VorhandeneKlasseID = c.Int(),
                        AnzahlGrundunterricht = c.Int(nullable: false),
                        DauerGrundunterricht = c.Int(nullable: false),
                        AnzahlErweiterungsunterricht = c.Int(nullable: false),
                        DauerErweiterungsunterricht = c.Int(nullable: false),
                        PraktischePruefung = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AusbildungsrichtlinieID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.VorhandeneKlasseID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .Index(t => t.KlasseID)
                .Index(t => t.VorhandeneKlasseID)
            ;

            // Rows cascade from both Ausbildungsrichtlinie and Leistung. A class deletion also
            // reaches them in two steps, class to rule to Praxis row. SQL Server accepts this
            // because Leistung is a separate parent with a single path of its own.
            CreateTable(
                "dbo.AusbildungsrichtliniePraxis",
                c => new
                    {
                        AusbildungsrichtliniePraxisID = c.Int(nullable: false, identity: true),
                        AusbildungsrichtlinieID = c.Int(nullable: false),
                        LeistungID = c.Int(nullable: false),
                        Anzahl = c.Int(nullable: false),
                        Dauer = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.AusbildungsrichtliniePraxisID)
                .ForeignKey("dbo.Ausbildungsrichtlinie", t => t.AusbildungsrichtlinieID, cascadeDelete: true)
                .ForeignKey("dbo.Leistung", t => t.LeistungID, cascadeDelete: true)
                .Index(t => t.AusbildungsrichtlinieID)
                .Index(t => t.LeistungID)
            ;

            // Leistung is the parent of several cascading children (LeistungListe, PreisLeistung,
            // AusbildungsrichtliniePraxis and AutoBuchenLeistung), so one delete can remove many
            // rows. LohnLeistung, Terminplaner and LeistungListeStorniert refer to it without
            // cascade and block that delete while they still name it. ErloesKontoID and MwStID are
            // optional links to Konto and MwSt, and LeistungName is required.
            CreateTable(
                "dbo.Leistung",
                c => new
                    {
                        LeistungID = c.Int(nullable: false, identity: true),
                        LeistungNr = c.Int(nullable: false),
                        LeistungName = c.String(nullable: false),
                        KlassenBezogen = c.Boolean(nullable: false),
                        DoppelklassenBezogen = c.Boolean(nullable: false),
                        ZeitAbhaengig = c.Boolean(nullable: false),
                        Ist_Standardleistung = c.Boolean(nullable: false),
                        Gesetzlich = c.Boolean(nullable: false),
                        FahrzeugAbhaengig = c.Boolean(nullable: false),
                        SchuelerAbhaengig = c.Boolean(nullable: false),
                        LehrerAbhaengig = c.Boolean(nullable: false),
                        Theoriepruefung = c.Boolean(nullable: false),
                        Praxispruefung = c.Boolean(nullable: false),
                        GesonderteAbrechnung = c.Boolean(nullable: false),
                        Standardleistung = c.Int(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        LeistungNameKurz = c.String(),
                        MwStID = c.Int(),
                        Ist_Anhaengerabhaengig = c.Boolean(nullable: false),
                        ErloesKontoID = c.Int(),
                        LeistungFarbe = c.Int(),
                        Autobuchen = c.Boolean(nullable: false),
                        AutobuchenAnzeigen = c.Boolean(nullable: false),
                        Autozahlen = c.Boolean(nullable: false),
                        AutozahlenAnzeigen = c.Boolean(nullable: false),
                        AutozahlenKategorie = c.Int(),
                    })
                .PrimaryKey(t => t.LeistungID)
                .ForeignKey("dbo.Konto", t => t.ErloesKontoID)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .Index(t => t.MwStID)
                .Index(t => t.ErloesKontoID)
            ;

            // Every key of LohnLeistung is nullable and none cascades. A row can therefore exist
            // without a Lohngruppe, Leistung or class, and none of those parents can be deleted
            // while a row names it. Preis is a required decimal(18,2).
            CreateTable(
                "dbo.LohnLeistung",
                c => new
                    {
                        LohnLeistungID = c.Int(nullable: false, identity: true),
                        LohngruppeID = c.Int(),
                        LeistungID = c.Int(),
                        KlasseID = c.Int(),
                        Preis = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.LohnLeistungID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.Leistung", t => t.LeistungID)
                .ForeignKey("dbo.Lohngruppe", t => t.LohngruppeID)
                .Index(t => t.LohngruppeID)
                .Index(t => t.LeistungID)
                .Index(t => t.KlasseID)
            ;

            // Lohngruppe has no outgoing keys. It is referenced by Fahrlehrer.LohngruppenID and
            // LohnLeistung.LohngruppeID, neither cascading, so a group in use cannot be deleted.
            // GueltigAb is nullable, and LohngruppeNr has no unique index.
            CreateTable(
                "dbo.Lohngruppe",
                c => new
                    {
                        LohngruppeID = c.Int(nullable: false, identity: true),
                        LohngruppeNr = c.Int(nullable: false),
                        LohngruppeName = c.String(),
                        GueltigAb = c.DateTime(),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.LohngruppeID)
            ;

            // PreisLeistung cascades from both Preisliste and Leistung, so deleting a price list
            // removes its price rows. KlasseID and MwStID are optional and non-cascading. Preis is
            // nullable, so a row such as (PreislisteID 2, LeistungID 5, KlasseID null, Preis null)
            // is accepted.
            CreateTable(
                "dbo.PreisLeistung",
                c => new
                    {
                        PreisLeistungID = c.Int(nullable: false, identity: true),
                        PreislisteID = c.Int(nullable: false),
                        LeistungID = c.Int(nullable: false),
                        KlasseID = c.Int(),
                        Preis = c.Decimal(precision: 18, scale: 2),
                        MwStID = c.Int(),
                        AnzeigenPreisliste = c.Boolean(nullable: false),
                        AnzeigenAuftrag = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.PreisLeistungID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.Leistung", t => t.LeistungID, cascadeDelete: true)
                .ForeignKey("dbo.MwSt", t => t.MwStID)
                .ForeignKey("dbo.Preisliste", t => t.PreislisteID, cascadeDelete: true)
                .Index(t => t.PreislisteID)
                .Index(t => t.LeistungID)
                .Index(t => t.KlasseID)
                .Index(t => t.MwStID)
            ;

            // Preisliste requires PreislisteName. Filiale and Schueler reference it without
            // cascade, so deleting a list still named by a branch or a student fails, even though
            // its PreisLeistung rows would cascade.
            CreateTable(
                "dbo.Preisliste",
                c => new
                    {
                        PreislisteID = c.Int(nullable: false, identity: true),
                        PreislisteNr = c.Int(nullable: false),
                        PreislisteName = c.String(nullable: false),
                        GueltigAb = c.DateTime(),
                        Geloescht = c.Boolean(nullable: false),
                        Unfertig = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.PreislisteID)
            ;

            // Filiale's key column is FilialID, while Unterricht, Seminar and Terminplaner name
            // their column FilialeID; the foreign keys map them explicitly, so queries must use
            // each table's own spelling. FilialName is required. FilialRePraefix is nvarchar(max),
            // without the six-character limit of Rechnung.RePraefix.
            CreateTable(
                "dbo.Filiale",
                c => new
                    {
                        FilialID = c.Int(nullable: false, identity: true),
                        FilialNr = c.Int(nullable: false),
                        FilialRePraefix = c.String(),
                        FilialName = c.String(nullable: false),
                        Strasse = c.String(),
                        Plz = c.String(),
                        Ort = c.String(),
                        Bemerkung = c.String(),
                        PreislisteID = c.Int(),
                        FilialNameKurz = c.String(),
                        Geloescht = c.Boolean(nullable: false),
                        inaktiv = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FilialID)
                .ForeignKey("dbo.Preisliste", t => t.PreislisteID)
                .Index(t => t.PreislisteID)
            ;

            // Kontakt can belong to a Schueler, Filiale, Fahrlehrer, Fahrpruefer,
            // SchuelerFahrschulwechsel or SchuelerGeschwister through six nullable keys. The
            // schema does not require exactly one of them to be set. None cascades, so deleting an
            // owner fails while a Kontakt row still points to it. KontaktWert is limited to 250
            // characters.
            CreateTable(
                "dbo.Kontakt",
                c => new
                    {
                        KontaktID = c.Int(nullable: false, identity: true),
                        KontaktArt = c.Int(nullable: false),
                        KontaktWert = c.String(maxLength: 250),
                        Bemerkung = c.String(),
                        SchuelerID = c.Int(),
                        FilialID = c.Int(),
                        FahrlehrerID = c.Int(),
                        FahrprueferID = c.Int(),
                        FahrschulwechselID = c.Int(),
                        SchuelerGeschwister_GeschwisterID = c.Int(),
                    })
                .PrimaryKey(t => t.KontaktID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .ForeignKey("dbo.Fahrpruefer", t => t.FahrprueferID)
                .ForeignKey("dbo.SchuelerGeschwister", t => t.SchuelerGeschwister_GeschwisterID)
                .ForeignKey("dbo.SchuelerFahrschulwechsel", t => t.FahrschulwechselID)
                .ForeignKey("dbo.Filiale", t => t.FilialID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .Index(t => t.SchuelerID)
                .Index(t => t.FilialID)
                .Index(t => t.FahrlehrerID)
                .Index(t => t.FahrprueferID)
                .Index(t => t.FahrschulwechselID)
                .Index(t => t.SchuelerGeschwister_GeschwisterID)
            ;

            // Fahrpruefer requires Name and Vorname. LeistungListe.PrueferID,
            // LeistungListeStorniert.PrueferID and Kontakt.FahrprueferID point to it without
            // cascade.
            CreateTable(
                "dbo.Fahrpruefer",
                c => new
                    {
                        FahrprueferID = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false),
                        Vorname = c.String(nullable: false),
                        Bemerkung = c.String(),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.FahrprueferID)
            ;

            // Counts such as Grundunterricht and Fahrstunden are real (single-precision float)
            // columns, so fractional values like 1.5 fit but others may be stored approximately. A
            // row cascades with its Schueler, but that cascade fails if a Kontakt row still
            // references it through the non-cascading FahrschulwechselID.
            CreateTable(
                "dbo.SchuelerFahrschulwechsel",
                c => new
                    {
                        FahrschulwechselID = c.Int(nullable: false, identity: true),
                        SchuelerID = c.Int(nullable: false),
                        KlasseID = c.Int(),
                        Grundunterricht = c.Single(nullable: false),
                        Erweiterungsunterricht = c.Single(nullable: false),
                        Fahrstunden = c.Single(nullable: false),
                        Ueberlandfahrt = c.Single(nullable: false),
                        Autobahnfahrt = c.Single(nullable: false),
                        Nachtfahrt = c.Single(nullable: false),
                        Theoriepruefung = c.Boolean(nullable: false),
                        Pruefungsfahrt = c.Boolean(nullable: false),
                        HKFahrschule = c.String(),
                        HKStrasse = c.String(),
                        HKPlz = c.String(),
                        HKOrt = c.String(),
                    })
                .PrimaryKey(t => t.FahrschulwechselID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID, cascadeDelete: true)
                .Index(t => t.SchuelerID)
                .Index(t => t.KlasseID)
            ;

            // Schueler is the widest parent. SchuelerFahrschulwechsel, Anwesenheit, Diagrammkarte,
            // Mahnung and SchuelerRechnungsadresse cascade from it. Rechnung, Buchung,
            // LeistungListe, Kontakt, Terminplaner, Gutschein, SchuelerGeschwister,
            // VorhandeneKlasse, TextverarbeitungAdressat and LeistungListeStorniert do not. A
            // delete succeeds only once none of the non-cascading rows name the student: a student
            // with one Mahnung and one Rechnung cannot be deleted until the Rechnung is removed or
            // unlinked. Nine string columns and Geburtsdatum are required.
            CreateTable(
                "dbo.Schueler",
                c => new
                    {
                        SchuelerID = c.Int(nullable: false, identity: true),
                        FilialID = c.Int(),
                        SchuelerCode = c.String(nullable: false),
                        SchuelerNr = c.String(nullable: false),
                        Name = c.String(nullable: false),
                        Vorname = c.String(nullable: false),
                        Anrede = c.String(nullable: false),
                        Strasse = c.String(nullable: false),
                        Plz = c.String(nullable: false),
                        Ort = c.String(nullable: false),
                        Anmeldedatum = c.DateTime(),
                        SVAListenNr = c.String(),
                        SVADatum = c.DateTime(),
                        Ausbildungsstatus = c.Int(nullable: false),
                        Antragsart = c.Int(nullable: false),
                        BeantragteKlassenID = c.Int(),
                        BF17 = c.Boolean(nullable: false),
                        PersonalausweisNr = c.String(),
                        PersonalausweisDatum = c.DateTime(),
                        Personalausweisbehoerde = c.String(),
                        KopiePersonalausweis = c.Boolean(nullable: false),
                        KopiePersonalausweisDatum = c.DateTime(),
                        Einverstaendniserklaerung = c.Boolean(nullable: false),
                        EinverstaendniserklaerungDatum = c.DateTime(),
                        Sehtest = c.Boolean(nullable: false),
                        SehtestDatum = c.DateTime(),
                        Lichtbild = c.Boolean(nullable: false),
                        LichtbildDatum = c.DateTime(),
                        AmtlicheBedingungen = c.Boolean(nullable: false),
                        AmtlicheBedingungenDatum = c.DateTime(),
                        ErsteHilfe = c.Boolean(nullable: false),
                        ErsteHilfeDatum = c.DateTime(),
                        AerztlicheUntersuchung = c.Boolean(nullable: false),
                        AerztlicheUntersuchungDatum = c.DateTime(),
                        SVAGebuehren = c.Boolean(nullable: false),
                        SVAGebuehrenDatum = c.DateTime(),
                        PapiereSVA = c.Boolean(nullable: false),
                        PapiereSVADatum = c.DateTime(),
                        PapiereSVAzurueck = c.Boolean(nullable: false),
                        PapiereSVAzurueckDatum = c.DateTime(),
                        Familienstand = c.Int(nullable: false),
                        RechnungsAdresseIstSchuelerAdresse = c.Boolean(nullable: false),
                        Geburtsdatum = c.DateTime(nullable: false),
                        Geburtsort = c.String(),
                        Geburtsname = c.String(),
                        Staatsangehoerigkeit = c.String(nullable: false),
                        Beruf = c.String(),
                        Arbeitgeber = c.String(),
                        Sehhilfen = c.Boolean(nullable: false),
                        Koerperbehinderung = c.String(),
                        Bemerkungen = c.String(),
                        StammfahrlehrerID = c.Int(),
                        PreislisteID = c.Int(),
                        Geloescht = c.Boolean(nullable: false),
                        PreisbindungBis = c.DateTime(),
                        BemerkungenIntern = c.String(),
                        ZahlungsbedingungsID = c.Int(),
                        SeminarID = c.Int(),
                        FahrerlaubnisVorhanden = c.Boolean(nullable: false),
                        BisherigeTeilnahme = c.Boolean(nullable: false),
                        Punkte = c.Int(),
                        Aktenzeichen = c.String(),
                        Teilnahmegrund = c.Int(),
                        LetzteTeilnahmebescheinigung = c.DateTime(),
                        AnordnendeBehoerde = c.String(),
                        AnordnungVom = c.DateTime(),
                        AufgefalleneKlasseID = c.Int(),
                    })
                .PrimaryKey(t => t.SchuelerID)
                .ForeignKey("dbo.Filiale", t => t.FilialID)
                .ForeignKey("dbo.Preisliste", t => t.PreislisteID)
                .ForeignKey("dbo.Seminar", t => t.SeminarID)
                .ForeignKey("dbo.Fahrlehrer", t => t.StammfahrlehrerID)
                .ForeignKey("dbo.Zahlungsbedingung", t => t.ZahlungsbedingungsID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.BeantragteKlassenID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.AufgefalleneKlasseID)
                .Index(t => t.FilialID)
                .Index(t => t.BeantragteKlassenID)
                .Index(t => t.StammfahrlehrerID)
                .Index(t => t.PreislisteID)
                .Index(t => t.ZahlungsbedingungsID)
                .Index(t => t.SeminarID)
            
                .Index(t => t.AufgefalleneKlasseID);

            // Anwesenheit links a Schueler to an Unterricht and cascades from both, so deleting
            // either removes its attendance rows. UnterschriftID is optional and non-cascading, so
            // a signature still linked here cannot be deleted. The key is an identity column, so
            // the same student can be recorded twice for one lesson.
            CreateTable(
                "dbo.Anwesenheit",
                c => new
                    {
                        AnwesenheitID = c.Int(nullable: false, identity: true),
                        UnterrichtID = c.Int(nullable: false),
                        SchuelerID = c.Int(nullable: false),
                        UnterschriftID = c.Int(),
                    })
                .PrimaryKey(t => t.AnwesenheitID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID, cascadeDelete: true)
                .ForeignKey("dbo.Unterricht", t => t.UnterrichtID, cascadeDelete: true)
                .ForeignKey("dbo.Unterschrift", t => t.UnterschriftID)
                .Index(t => t.UnterrichtID)
                .Index(t => t.SchuelerID)
                .Index(t => t.UnterschriftID)
            ;

            // Unterricht requires Datum, Anfangszeit (time(7), resolution 100 ns) and Dauer; all
            // six keys are optional and none cascades. Because LeistungListeID does not cascade, a
            // Leistung delete that cascades into LeistungListe fails for any entry still linked to
            // a lesson here.
            CreateTable(
                "dbo.Unterricht",
                c => new
                    {
                        UnterrichtID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        Anfangszeit = c.Time(nullable: false, precision: 7),
                        Dauer = c.Int(nullable: false),
                        Unterrichtstyp = c.Int(nullable: false),
                        FilialeID = c.Int(),
                        FahrlehrerID = c.Int(),
                        SeminarID = c.Int(),
                        KlasseID = c.Int(),
                        ThemaID = c.Int(),
                        LeistungListeID = c.Int(),
                        IstEUThema = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        Dirty = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.UnterrichtID)
                .ForeignKey("dbo.Filiale", t => t.FilialeID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.LeistungListe", t => t.LeistungListeID)
                .ForeignKey("dbo.Seminar", t => t.SeminarID)
                .ForeignKey("dbo.Thema", t => t.ThemaID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .Index(t => t.FilialeID)
                .Index(t => t.SeminarID)
                .Index(t => t.KlasseID)
                .Index(t => t.ThemaID)
                .Index(t => t.LeistungListeID)
            
                .Index(t => t.FahrlehrerID);

            // Seminar is referenced by Schueler, Unterricht and Terminplaner, all without cascade.
            // SeminarleiterID points to Fahrlehrer, so an instructor who leads a seminar cannot be
            // deleted while that link stands. Kursbeginn and Kursende are both optional and are
            // not checked against each other.
            CreateTable(
                "dbo.Seminar",
                c => new
                    {
                        SeminarID = c.Int(nullable: false, identity: true),
                        Seminarart = c.Int(nullable: false),
                        Ausbildungsart = c.Int(nullable: false),
                        FilialeID = c.Int(),
                        SeminarleiterID = c.Int(),
                        Kursbeginn = c.DateTime(),
                        Kursende = c.DateTime(),
                        Handbuch = c.String(),
                    })
                .PrimaryKey(t => t.SeminarID)
                .ForeignKey("dbo.Filiale", t => t.FilialeID)
                .ForeignKey("dbo.Fahrlehrer", t => t.SeminarleiterID)
                .Index(t => t.FilialeID)
                .Index(t => t.SeminarleiterID)
            ;

            // Terminplaner has eight optional keys, none cascading, so a row can name an
            // instructor, student, class, Leistung, vehicle, seminar, branch and topic at once, or
            // none of them. TerminTitel is the only required text. LeistungListe.TerminID
            // references this table without cascade, so a row still linked to a list entry cannot
            // be deleted.
            CreateTable(
                "dbo.Terminplaner",
                c => new
                    {
                        TerminID = c.Int(nullable: false, identity: true),
                        Datum = c.DateTime(nullable: false),
                        ZeitVon = c.Time(precision: 7),
                        ZeitBis = c.Time(precision: 7),
                        FahrlehrerID = c.Int(),
                        SchuelerID = c.Int(),
                        KlasseID = c.Int(),
                        LeistungID = c.Int(),
                        FahrzeugID = c.Int(),
                        SeminarID = c.Int(),
                        FilialeID = c.Int(),
                        ThemaID = c.Int(),
                        TerminTitel = c.String(nullable: false),
                        TerminDetails = c.String(),
                        Ist_Fahrstunde = c.Boolean(nullable: false),
                        TerminErledigt = c.Boolean(nullable: false),
                        Abgleichen = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                        Dirty = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.TerminID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .ForeignKey("dbo.Fahrzeug", t => t.FahrzeugID)
                .ForeignKey("dbo.Filiale", t => t.FilialeID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID)
                .ForeignKey("dbo.Leistung", t => t.LeistungID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .ForeignKey("dbo.Seminar", t => t.SeminarID)
                .ForeignKey("dbo.Thema", t => t.ThemaID)
                .Index(t => t.FahrlehrerID)
                .Index(t => t.SchuelerID)
                .Index(t => t.KlasseID)
                .Index(t => t.LeistungID)
                .Index(t => t.FahrzeugID)
                .Index(t => t.SeminarID)
                .Index(t => t.FilialeID)
                .Index(t => t.ThemaID)
            ;

            // Thema requires ThemaName, and ThemaNr is not unique at schema level. Unterricht and
            // Terminplaner reference it without cascade, while ThemaKlassenzuordnung cascades.
            CreateTable(
                "dbo.Thema",
                c => new
                    {
                        ThemaID = c.Int(nullable: false, identity: true),
                        ThemaNr = c.Int(nullable: false),
                        ThemaTyp = c.Int(nullable: false),
                        ThemaName = c.String(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ThemaID)
            ;

            // Like FahrlehrerKlassenzuordnung, this table has an identity key and two cascading
            // keys. A topic-class pair can therefore appear more than once, and it disappears when
            // either side is deleted.
            CreateTable(
                "dbo.ThemaKlassenzuordnung",
                c => new
                    {
                        ThemaKlassenzuordnungID = c.Int(nullable: false, identity: true),
                        ThemaID = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ThemaKlassenzuordnungID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .ForeignKey("dbo.Thema", t => t.ThemaID, cascadeDelete: true)
                .Index(t => t.ThemaID)
                .Index(t => t.KlasseID)
            ;

            // Unterschrift stores two varbinary(max) values and has no outgoing keys.
            // LeistungListe, Anwesenheit and LeistungListeStorniert point to it without cascade,
            // so deleting a row fails while any of them still references it.
            CreateTable(
                "dbo.Unterschrift",
                c => new
                    {
                        UnterschriftID = c.Int(nullable: false, identity: true),
                        UnterschriftObjekt = c.Binary(),
                        Hashwert = c.Binary(),
                    })
                .PrimaryKey(t => t.UnterschriftID)
            ;

            // Diagrammkarte cascades from Fuehrerscheinklasse, Schueler and Uebungsthema, three
            // distinct parents with one path each, so a row goes when any of them is deleted.
            // Ergebnis is a required int.
            CreateTable(
                "dbo.Diagrammkarte",
                c => new
                    {
                        DiagrammkarteID = c.Int(nullable: false, identity: true),
                        SchuelerID = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                        UebungsthemaID = c.Int(nullable: false),
                        Ergebnis = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.DiagrammkarteID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID, cascadeDelete: true)
                .ForeignKey("dbo.Uebungsthema", t => t.UebungsthemaID, cascadeDelete: true)
                .Index(t => t.SchuelerID)
                .Index(t => t.KlasseID)
                .Index(t => t.UebungsthemaID)
            ;

            // Uebungsthema is referenced with cascade by Diagrammkarte and
            // UebungsthemaKlassenzuordnung, and without cascade by
            // Fuehrerscheinklasse.Uebungsthema_UebungsthemaID. Deleting a topic that a class still
            // names there fails, even though the cascading rows would go.
            CreateTable(
                "dbo.Uebungsthema",
                c => new
                    {
                        UebungsthemaID = c.Int(nullable: false, identity: true),
                        Leistungsstufe = c.Int(nullable: false),
                        Bezeichnung = c.String(),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.UebungsthemaID)
            ;

            // Same layout as ThemaKlassenzuordnung: an identity key, both keys cascading, and
            // duplicate pairs allowed.
            CreateTable(
                "dbo.UebungsthemaKlassenzuordnung",
                c => new
                    {
                        UebungsthemaKlassenzuordnungID = c.Int(nullable: false, identity: true),
                        UebungsthemaID = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.UebungsthemaKlassenzuordnungID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .ForeignKey("dbo.Uebungsthema", t => t.UebungsthemaID, cascadeDelete: true)
                .Index(t => t.UebungsthemaID)
                .Index(t => t.KlasseID)
            ;

            // SchuelerID is optional and does not cascade, so a sibling row can exist without a
            // student and blocks that student's deletion while it is set. Geburtsdatum is the only
            // required column besides the key. Kontakt rows can point here through
            // SchuelerGeschwister_GeschwisterID.
            CreateTable(
                "dbo.SchuelerGeschwister",
                c => new
                    {
                        GeschwisterID = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Vorname = c.String(),
                        Anrede = c.String(),
                        Strasse = c.String(),
                        Plz = c.String(),
                        Wohnort = c.String(),
                        Geburtsdatum = c.DateTime(nullable: false),
                        SchuelerID = c.Int(),
                    })
                .PrimaryKey(t => t.GeschwisterID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .Index(t => t.SchuelerID)
            ;

            // Gutschein refers to Buchung twice, through BuchungZahlungID and BuchungEinloesungID.
            // At most one of two keys from one table to the same parent could cascade, and here
            // neither does. MwStSatzID points to MwSt.MwStID under a different column name, and
            // Betrag is a required decimal(18,2).
            CreateTable(
                "dbo.Gutschein",
                c => new
                    {
                        GutscheinID = c.Int(nullable: false, identity: true),
                        GutscheinNr = c.Int(nullable: false),
                        SchuelerID = c.Int(),
                        Datum = c.DateTime(nullable: false),
                        Fuer = c.String(),
                        Von = c.String(),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MwStSatzID = c.Int(),
                        BuchungZahlungID = c.Int(),
                        BuchungEinloesungID = c.Int(),
                        Eingeloest = c.Boolean(nullable: false),
                        Geloescht = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.GutscheinID)
                .ForeignKey("dbo.MwSt", t => t.MwStSatzID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .ForeignKey("dbo.Buchung", t => t.BuchungEinloesungID)
                .ForeignKey("dbo.Buchung", t => t.BuchungZahlungID)
                .Index(t => t.SchuelerID)
                .Index(t => t.MwStSatzID)
                .Index(t => t.BuchungZahlungID)
                .Index(t => t.BuchungEinloesungID)
            ;

            // Mahnung cascades with its Schueler, and LeistungListeID is an optional non-cascading
            // link. Betrag and Gebuehr are separate required decimal(18,2) columns, for example
            // Betrag 120.00 and Gebuehr 5.00. LeistungenBis is required.
            CreateTable(
                "dbo.Mahnung",
                c => new
                    {
                        MahnungID = c.Int(nullable: false, identity: true),
                        Nr = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Gebuehr = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Storniert = c.Boolean(nullable: false),
                        SchuelerID = c.Int(nullable: false),
                        LeistungenBis = c.DateTime(nullable: false),
                        MahnungKopf = c.String(),
                        MahnungFuss = c.String(),
                        LeistungListeID = c.Int(),
                    })
                .PrimaryKey(t => t.MahnungID)
                .ForeignKey("dbo.LeistungListe", t => t.LeistungListeID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID, cascadeDelete: true)
                .Index(t => t.SchuelerID)
                .Index(t => t.LeistungListeID)
            ;

            // Rows cascade with their Schueler, while Rechnung.RechnungsadresseID points here
            // without cascade. Standard is a plain bit with no constraint, so several addresses of
            // one student can all be marked.
            CreateTable(
                "dbo.SchuelerRechnungsadresse",
                c => new
                    {
                        RechnungsAdresseID = c.Int(nullable: false, identity: true),
                        SchuelerID = c.Int(nullable: false),
                        Standard = c.Boolean(nullable: false),
                        RAName = c.String(),
                        RAVorname = c.String(),
                        RAAnrede = c.String(),
                        RAStrasse = c.String(),
                        RAPlz = c.String(),
                        RAOrt = c.String(),
                        Bankabbuchung = c.Boolean(nullable: false),
                        Bankname = c.String(),
                        Blz = c.String(),
                        KontoNr = c.String(),
                        Kontoinhaber = c.String(),
                        Einzugsermaechtigung = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.RechnungsAdresseID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID, cascadeDelete: true)
                .Index(t => t.SchuelerID)
            ;

            // Klasse is free text rather than a key to Fuehrerscheinklasse, so any string is
            // accepted. SchuelerID is optional and does not cascade.
            // Ausbildungsrichtlinie.VorhandeneKlasseID points to Fuehrerscheinklasse, not to this
            // table.
            CreateTable(
                "dbo.VorhandeneKlasse",
                c => new
                    {
                        VorhandeneKlasseID = c.Int(nullable: false, identity: true),
                        SchuelerID = c.Int(),
                        Klasse = c.String(),
                        AustellungsDatum = c.DateTime(),
                        ListenNr = c.String(),
                        AusstellendesAmt = c.String(),
                    })
                .PrimaryKey(t => t.VorhandeneKlasseID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .Index(t => t.SchuelerID)
            ;

            // FaelligTage and SkontoTage are required ints, and Skonto is a float, so a value like
            // 2.5 is held as a binary approximation. Schueler.ZahlungsbedingungsID and
            // Rechnung.ZahlungsbedingungID point here without cascade.
            CreateTable(
                "dbo.Zahlungsbedingung",
                c => new
                    {
                        ZahlungsbedingungID = c.Int(nullable: false, identity: true),
                        Bezeichnung = c.String(),
                        FaelligTage = c.Int(nullable: false),
                        SkontoTage = c.Int(nullable: false),
                        Skonto = c.Double(nullable: false),
                        Einzugsermaechtigung = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ZahlungsbedingungID)
            ;

            // The primary key is the (FahrzeugID, KlasseID) pair with no identity column, so
            // inserting vehicle 3 with class 5 twice fails with a key violation. Both keys
            // cascade, so a pair goes when either parent is deleted.
            CreateTable(
                "dbo.FahrzeugKlassenzuordnung",
                c => new
                    {
                        FahrzeugID = c.Int(nullable: false),
                        KlasseID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.FahrzeugID, t.KlasseID })
                .ForeignKey("dbo.Fahrzeug", t => t.FahrzeugID, cascadeDelete: true)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.KlasseID, cascadeDelete: true)
                .Index(t => t.FahrzeugID)
                .Index(t => t.KlasseID)
            ;

            // LohnListe has one optional non-cascading key to Fahrlehrer and otherwise only value
            // columns. Every amount is a required decimal(18,2), and the day counts (Urlaubstage,
            // Krankentage, Feiertage, Resturlaub, Jahresurlaub) are required floats, so an insert
            // must give each one a value, zero included.
            CreateTable(
                "dbo.LohnListe",
                c => new
                    {
                        LohnListeID = c.Int(nullable: false, identity: true),
                        FahrlehrerID = c.Int(),
                        LohnListeDatum = c.DateTime(nullable: false),
                        Fahrstunden = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Pruefungsfahrten = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SonstigeStunden = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Grundlohn = c.Decimal(nullable: false, precision: 18, scale: 2),
                        VL = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SonstigSteuerpflichtig = c.Decimal(nullable: false, precision: 18, scale: 2),
                        SonstigSteuerfrei = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Kirchensteuer_RK = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Frei1 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FreiText1 = c.String(),
                        Frei2 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FreiText2 = c.String(),
                        Frei3 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        FreiText3 = c.String(),
                        Vorauszahlung = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Krankenversicherung = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Rentenversicherung = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Arbeitslosenversicherung = c.Decimal(nullable: false, precision: 18, scale: 2),
                        LohnsteuerFreibetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Lohnsteuer = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Bruttolohn = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Nettolohn = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Urlaubstage = c.Double(nullable: false),
                        UrlaubstageBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Krankentage = c.Double(nullable: false),
                        KrankentageBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Feiertage = c.Double(nullable: false),
                        FeiertageBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Resturlaub = c.Double(nullable: false),
                        Frei4 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Frei4Text = c.String(),
                        Frei5 = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Frei5Text = c.String(),
                        Jahresurlaub = c.Double(nullable: false),
                        ThUnterricht = c.Decimal(nullable: false, precision: 18, scale: 2),
                        Kirchensteuer_EV = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => t.LohnListeID)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .Index(t => t.FahrlehrerID)
            ;

            // The key is the (RechnungID, BuchungID) pair, so one Buchung can be linked to several
            // Rechnung rows and one Rechnung to several Buchung rows, but each pair only once.
            // Rows (1, 7, 100.00) and (2, 7, 50.00) may both exist, while a second (1, 7) row
            // fails. Both keys cascade, so rows go with either parent.
            CreateTable(
                "dbo.RechnungZahlung",
                c => new
                    {
                        RechnungID = c.Int(nullable: false),
                        BuchungID = c.Int(nullable: false),
                        Betrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MwStBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                    })
                .PrimaryKey(t => new { t.RechnungID, t.BuchungID })
                .ForeignKey("dbo.Buchung", t => t.BuchungID, cascadeDelete: true)
                .ForeignKey("dbo.Rechnung", t => t.RechnungID, cascadeDelete: true)
                .Index(t => t.RechnungID)
                .Index(t => t.BuchungID)
            ;

            // Rows cascade with their Leistung. LeistungID is indexed but not unique, so one
            // Leistung can have several rows.
            CreateTable(
                "dbo.AutoBuchenLeistung",
                c => new
                    {
                        AutoBuchenLeistungID = c.Int(nullable: false, identity: true),
                        LeistungID = c.Int(nullable: false),
                        Buchen = c.Boolean(nullable: false),
                        AutoBuchenSchueler = c.Boolean(nullable: false),
                        AutobuchenASF = c.Boolean(nullable: false),
                        AutobuchenASP = c.Boolean(nullable: false),
                        AutobuchenFSF = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.AutoBuchenLeistungID)
                .ForeignKey("dbo.Leistung", t => t.LeistungID, cascadeDelete: true)
                .Index(t => t.LeistungID)
            ;

            // LogoFelder has no keys to other tables. Its position and size columns (Links, Oben,
            // Hoehe, Breite) and its font settings are required ints and flags, while Feldname and
            // Schriftart may be null.
            CreateTable(
                "dbo.LogoFelder",
                c => new
                    {
                        LogoFelderID = c.Int(nullable: false, identity: true),
                        Feldname = c.String(),
                        Links = c.Int(nullable: false),
                        Oben = c.Int(nullable: false),
                        Hoehe = c.Int(nullable: false),
                        Breite = c.Int(nullable: false),
                        TextFarbe = c.Int(nullable: false),
                        Schriftart = c.String(),
                        Schriftgroesse = c.Int(nullable: false),
                        Kursiv = c.Boolean(nullable: false),
                        Unterstrichen = c.Boolean(nullable: false),
                        Schriftstaerke = c.Int(nullable: false),
                        Textausrichtung = c.Int(nullable: false),
                        Anzeigen = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.LogoFelderID)
            ;

            // Text has only value columns. Logo is varbinary(max) paired with LogoContentType, and
            // the header, footer and document texts are optional nvarchar(max).
            CreateTable(
                "dbo.Text",
                c => new
                    {
                        TextID = c.Int(nullable: false, identity: true),
                        Strasse = c.String(),
                        Plz = c.String(),
                        Ort = c.String(),
                        FSKennziffer = c.String(),
                        Steuernummer = c.String(),
                        Logo = c.Binary(),
                        LogoContentType = c.String(),
                        Kopf_1 = c.String(),
                        Kopf_2 = c.String(),
                        Kopf_3 = c.String(),
                        Kopf_4 = c.String(),
                        Kopf_5 = c.String(),
                        Kopf_6 = c.String(),
                        Kopf_7 = c.String(),
                        Kopf_8 = c.String(),
                        Agb = c.String(),
                        Ausbildungsauftrag = c.String(),
                        RechnungFuss = c.String(),
                        Teilrechnung = c.String(),
                        TeilrechnungSepaMandat = c.String(),
                        Gesamtrechnung = c.String(),
                        GesamtrechnungSepaMandat = c.String(),
                        MahnungKopf1 = c.String(),
                        MahnungFuss1 = c.String(),
                        MahnungKopf2 = c.String(),
                        MahnungFuss2 = c.String(),
                        MahnungKopf3 = c.String(),
                        MahnungFuss3 = c.String(),
                    })
                .PrimaryKey(t => t.TextID)
            ;

            // Rows cascade with their TextverarbeitungDokument through the required DokumentID.
            // SchuelerID and FahrlehrerID are optional and non-cascading. Versandadresse is
            // required, so an insert with a null value fails.
            CreateTable(
                "dbo.TextverarbeitungAdressat",
                c => new
                    {
                        AdressatID = c.Int(nullable: false, identity: true),
                        Anzeigename = c.String(),
                        Firma = c.String(),
                        Anrede = c.String(),
                        Name = c.String(),
                        Vorname = c.String(),
                        Straße = c.String(),
                        Plz = c.String(),
                        Ort = c.String(),
                        Telefon1 = c.String(),
                        Bemerkung1 = c.String(),
                        Telefon2 = c.String(),
                        Bemerkung2 = c.String(),
                        Geloescht = c.Boolean(nullable: false),
                        Adressart = c.Int(nullable: false),
                        Versandadresse = c.String(nullable: false),
                        DokumentID = c.Int(nullable: false),
                        SchuelerID = c.Int(),
                        FahrlehrerID = c.Int(),
                    })
                .PrimaryKey(t => t.AdressatID)
                .ForeignKey("dbo.TextverarbeitungDokument", t => t.DokumentID, cascadeDelete: true)
                .ForeignKey("dbo.Fahrlehrer", t => t.FahrlehrerID)
                .ForeignKey("dbo.Schueler", t => t.SchuelerID)
                .Index(t => t.DokumentID)
                .Index(t => t.SchuelerID)
                .Index(t => t.FahrlehrerID)
            ;

            // No outgoing keys. Besides the key, only Briefart, Datum and Seitennummerierung are
            // required.
            CreateTable(
                "dbo.TextverarbeitungDokument",
                c => new
                    {
                        DokumentID = c.Int(nullable: false, identity: true),
                        DokumentName = c.String(),
                        Briefart = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        Betreffzeile = c.String(),
                        Text = c.String(),
                        Gruss = c.String(),
                        Fusszeile = c.String(),
                        Seitennummerierung = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.DokumentID)
            ;

            // UserObjekt stores string triples. Schluessel is nvarchar(max) with no index and no
            // uniqueness, so the same key may occur in several rows, and a lookup by it scans the
            // table.
            CreateTable(
                "dbo.UserObjekt",
                c => new
                    {
                        UserObjektID = c.Int(nullable: false, identity: true),
                        Schluessel = c.String(),
                        Wert = c.String(),
                        Beschreibung = c.String(),
                    })
                .PrimaryKey(t => t.UserObjektID)
            ;

            // The table links Fuehrerscheinklasse to itself through a composite key of two class
            // ids. Two cascading keys from the same parent would be rejected by SQL Server, and
            // here neither cascades. A class therefore cannot be deleted while it appears in
            // either column: the row (8, 2) blocks deleting class 8 and class 2.
            CreateTable(
                "dbo.Mehrfachklassenzuordnungen",
                c => new
                    {
                        MehrfachklassenID = c.Int(nullable: false),
                        GrundklassenklassenID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => new { t.MehrfachklassenID, t.GrundklassenklassenID })
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.MehrfachklassenID)
                .ForeignKey("dbo.Fuehrerscheinklasse", t => t.GrundklassenklassenID)
                .Index(t => t.MehrfachklassenID)
                .Index(t => t.GrundklassenklassenID)
            
        ;

            // LeistungListeStorniert gets only its primary key here; its indexes and foreign keys
            // follow after the last CreateTable. Its LeistungListeID is an identity column of its
            // own, so new rows take ids from this table's counter rather than from LeistungListe
            // unless identity insert is enabled. UEID, OrginalLeistungID, MitHoldID and
            // SchuelerPaketGruppenID receive no foreign key.
            CreateTable(
                "dbo.LeistungListeStorniert",
                c => new
                    {
                        LeistungListeID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        Datum = c.DateTime(nullable: false),
                        DatumZeit = c.DateTime(nullable: false),
                        LeistungID = c.Int(),
                        KlasseID = c.Int(),
                        Anzahl = c.Int(nullable: false),
                        Exportiert = c.Boolean(nullable: false),
                        Preis = c.Decimal(nullable: false, precision: 18, scale: 2),
                        EinzelPreis = c.Decimal(precision: 18, scale: 2),
                        MwStBetrag = c.Decimal(nullable: false, precision: 18, scale: 2),
                        MwStBezahlt = c.Boolean(nullable: false),
                        MwStSatzID = c.Int(),
                        PackageName = c.String(),
                        Bezeichnung = c.String(),
                        BuchungID = c.Int(),
                        RechnungID = c.Int(),
                        BetragEffektiv = c.Decimal(precision: 18, scale: 2),
                        EKPreis = c.Decimal(precision: 18, scale: 2),
                        MitHoldID = c.Int(),
                        FahrzeugID = c.Int(),
                        AnhaengerID = c.Int(),
                        OrginalLeistungID = c.Int(),
                        SchuelerPaketGruppenID = c.Int(),
                        RabattPreis = c.Decimal(precision: 18, scale: 2),
                        VertragsLeistung = c.Boolean(nullable: false),
                        RabattStunden = c.Int(),
                        InsasseName = c.String(),
                        SchuelerID = c.Int(),
                        FahrlehrerID = c.Int(),
                        LeistungsDatum = c.DateTime(),
                        Stundenwert = c.Int(),
                        PrueferID = c.Int(),
                        UnterschriftPflicht = c.Boolean(nullable: false),
                        UnterschriftID = c.Int(),
                        Fahrzeug_FahrzeugID = c.Int(),
                    })
                .PrimaryKey(t => t.LeistungListeID);
            // DatevSS is created after MwSt, whose DatevSSID column points here; that key is added
            // near the end of Up.
            CreateTable(
                "dbo.DatevSS",
                c => new
                    {
                        DatevSSID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        DatevPart = c.String(),
                        LastPart = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.DatevSSID);
            // Berechtigung starts with a group number, text columns, three int masks and Complete.
            // FehlendeSpalten and Druck_Berechtigung add its flag columns.
            // BerechtigungReplikat.BerechtigungID is linked to it by a key added further down.
            CreateTable(
                "dbo.Berechtigung",
                c => new
                    {
                        BerechtigungID = c.Int(nullable: false, identity: true),
                        Gruppe = c.Int(nullable: false),
                        Name = c.String(),
                        Beschreibung = c.String(),
                        ReadMask = c.Int(nullable: false),
                        WriteMask = c.Int(nullable: false),
                        DeleteMask = c.Int(nullable: false),
                        Complete = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.BerechtigungID);
            // SQLStatement holds text and IsSQLQuery is a required flag. BerechtigungID is
            // optional, and its key, added below, does not cascade.
            CreateTable(
                "dbo.BerechtigungReplikat",
                c => new
                    {
                        ReplicatID = c.Int(nullable: false, identity: true),
                        BerechtigungID = c.Int(),
                        BaseTableName = c.String(),
                        Description = c.String(),
                        SQLStatement = c.String(),
                        IsSQLQuery = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ReplicatID);
            // A standalone table with no keys to other tables; VersionDatum is its only required
            // value.
            CreateTable(
                "dbo.BraneliaDatVersion",
                c => new
                    {
                        VersionID = c.Int(nullable: false, identity: true),
                        Version = c.String(),
                        VersionDatum = c.DateTime(nullable: false),
                        Bemerkung = c.String(),
                        Auswirkung = c.String(),
                    })
                .PrimaryKey(t => t.VersionID);
            // SVAAntrag has no outgoing keys. Fahrlehrer and Fahrschueler are plain required ints
            // here, not foreign keys.
            CreateTable(
                "dbo.SVAAntrag",
                c => new
                    {
                        SVAAntragID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        DMV = c.String(),
                        Fahrlehrer = c.Int(nullable: false),
                        Fahrschueler = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.SVAAntragID);
            // BuchungID is required but has no foreign key, so it is not checked against Buchung.
            // SVAAntragID is optional and gets its key to SVAAntrag below.
            CreateTable(
                "dbo.SVAObjekt",
                c => new
                    {
                        SVAObjektID = c.Int(nullable: false, identity: true),
                        UEID = c.Int(nullable: false),
                        SVAAntragID = c.Int(),
                        DatumZeit = c.DateTime(),
                        Storno = c.Boolean(nullable: false),
                        Bezeichnung = c.String(),
                        BuchungID = c.Int(nullable: false),
                        SchuelerLeistungID = c.Int(),
                    })
                .PrimaryKey(t => t.SVAObjektID);

            // These calls give the last-created tables the same IX_<column> nonclustered indexes
            // that the inline Index calls give the others. SQL Server does not index foreign key
            // columns on its own, so without these indexes, joins and the reference checks on
            // parent deletes would scan these tables.
            CreateIndex("dbo.SVAObjekt", "SVAAntragID");
            CreateIndex("dbo.BerechtigungReplikat", "BerechtigungID");
            CreateIndex("dbo.LeistungListeStorniert", "Fahrzeug_FahrzeugID");
            CreateIndex("dbo.LeistungListeStorniert", "UnterschriftID");
            CreateIndex("dbo.LeistungListeStorniert", "AnhaengerID");
            CreateIndex("dbo.LeistungListeStorniert", "MwStSatzID");
            CreateIndex("dbo.LeistungListeStorniert", "BuchungID");
            CreateIndex("dbo.LeistungListeStorniert", "RechnungID");
            CreateIndex("dbo.LeistungListeStorniert", "PrueferID");
            CreateIndex("dbo.LeistungListeStorniert", "FahrlehrerID");
            CreateIndex("dbo.LeistungListeStorniert", "SchuelerID");
            CreateIndex("dbo.LeistungListeStorniert", "FahrzeugID");
            CreateIndex("dbo.LeistungListeStorniert", "KlasseID");
            CreateIndex("dbo.LeistungListeStorniert", "LeistungID");
            // Indexes MwSt.DatevSSID, which was left as a bare int when MwSt was created.
            CreateIndex("dbo.MwSt", "DatevSSID");
            // None of these AddForeignKey calls asks for cascade, so each uses no action: deleting
            // an SVAAntrag, Berechtigung, DatevSS or any parent of LeistungListeStorniert fails
            // while a row still points at it. Placing them after every CreateTable means each
            // referenced table already exists when they run.
            AddForeignKey("dbo.SVAObjekt", "SVAAntragID", "dbo.SVAAntrag", "SVAAntragID");
            AddForeignKey("dbo.BerechtigungReplikat", "BerechtigungID", "dbo.Berechtigung", "BerechtigungID");
            // Links MwSt to DatevSS now that both tables exist. The column is nullable, so an MwSt
            // row needs no DatevSS row.
            AddForeignKey("dbo.MwSt", "DatevSSID", "dbo.DatevSS", "DatevSSID");
            // LeistungListeStorniert gets three keys to Fahrzeug (Fahrzeug_FahrzeugID here,
            // FahrzeugID and AnhaengerID below). None cascades, so a vehicle named in any of them
            // cannot be deleted.
            AddForeignKey("dbo.LeistungListeStorniert", "Fahrzeug_FahrzeugID", "dbo.Fahrzeug", "FahrzeugID");
            AddForeignKey("dbo.LeistungListeStorniert", "UnterschriftID", "dbo.Unterschrift", "UnterschriftID");
            AddForeignKey("dbo.LeistungListeStorniert", "SchuelerID", "dbo.Schueler", "SchuelerID");
            AddForeignKey("dbo.LeistungListeStorniert", "RechnungID", "dbo.Rechnung", "RechnungID");
            AddForeignKey("dbo.LeistungListeStorniert", "PrueferID", "dbo.Fahrpruefer", "FahrprueferID");
            // MwStSatzID is joined to MwSt.MwStID, the principal column given explicitly as with
            // every key in this group.
            AddForeignKey("dbo.LeistungListeStorniert", "MwStSatzID", "dbo.MwSt", "MwStID");
            AddForeignKey("dbo.LeistungListeStorniert", "LeistungID", "dbo.Leistung", "LeistungID");
            AddForeignKey("dbo.LeistungListeStorniert", "KlasseID", "dbo.Fuehrerscheinklasse", "KlasseID");
            AddForeignKey("dbo.LeistungListeStorniert", "FahrzeugID", "dbo.Fahrzeug", "FahrzeugID");
            AddForeignKey("dbo.LeistungListeStorniert", "FahrlehrerID", "dbo.Fahrlehrer", "FahrlehrerID");
            AddForeignKey("dbo.LeistungListeStorniert", "BuchungID", "dbo.Buchung", "BuchungID");
            AddForeignKey("dbo.LeistungListeStorniert", "AnhaengerID", "dbo.Fahrzeug", "FahrzeugID");
        }
    }
}
