namespace lorleRix.DataAccess.FahrschulContext.Migrations
{
    using System;
    using System.CodeDom.Compiler;
    using System.Data.Entity.Migrations;
    using System.Data.Entity.Migrations.Infrastructure;
    
    [GeneratedCode("EntityFramework.Migrations", "6.1.1-30610")]
    public sealed partial class InitialCreate : DbMigration, IMigrationMetadata
    {
        public override void Up()
        {
            CreateTable(
                "FahrschulServer.Codes",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Name = c.String(),
                        Text = c.DateTime(nullable: false),
                        CodeType_ID = c.Int(nullable: false),
                        Data_ID = c.Int(),
                        Student_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.CodeTypes", t => t.CodeType_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Students", t => t.Student_ID, cascadeDelete: true)
                .Index(t => t.CodeType_ID)
                .Index(t => t.Student_ID);
            
            CreateTable(
                "FahrschulServer.CodeTypes",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Text = c.DateTime(nullable: false),
                        CmpCode_ID = c.Int(nullable: false),
                        Code_ID = c.Int(nullable: false),
                        Name = c.String(),
                        Text1 = c.String(),
                        StrechToll = c.Int(),
                        Start = c.Int(),
                        Italics = c.Int(),
                        Bold = c.Int(),
                        Format = c.Int(),
                        Columns = c.Int(),
                        NextLessonLength = c.Int(),
                        Prices_ID = c.Int(),
                        localLesson_ID = c.Int(),
                        Sketch_ID = c.Int(),
                        BRANELIA_ID = c.Int(),
                        Info = c.String(),
                        Comment = c.String(),
                        Terminate = c.String(),
                        DeleteUUID = c.String(),
                        DateChanged = c.String(),
                        DateCreated = c.DateTime(nullable: false, precision: 0),
                        UUID = c.String(),
                        Deleted = c.Boolean(nullable: false),
                        IsRemote = c.Boolean(nullable: false),
                        Custom_ID = c.Int(nullable: false),
                        Student_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            CreateTable(
                "Custom.Bookings",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        BRANELIA_ID = c.DateTime(),
                        PrimaerSchl = c.String(nullable: false, maxLength: 20),
                        PraeAnsc = c.String(nullable: false, maxLength: 50),
                        SekAnsc = c.String(nullable: false, maxLength: 20),
                        SchulBW = c.DateTime(),
                        Terminierung = c.String(nullable: false, maxLength: 20),
                        FreigabeAubi = c.Boolean(nullable: false),
                        BuchDatAntrag = c.DateTime(nullable: false),
                        BuchDatFrgBW = c.DateTime(),
                        FreigabeBW = c.Boolean(nullable: false),
                        FreiStrassenbahn = c.Boolean(nullable: false),
                        Verlaengerung = c.Boolean(nullable: false),
                        VorraussichtlBW = c.DateTime(nullable: false),
                        AntragBer = c.Boolean(nullable: false),
                        KontzActsID = c.Int(nullable: false),
                        SchlNr = c.Int(nullable: false),
                        Schl = c.Int(nullable: false),
                        Kl = c.Int(nullable: false),
                        Kl68 = c.Int(nullable: false),
                        BestAnt = c.Boolean(nullable: false),
                        BRANELIA_HasError = c.Boolean(nullable: false),
                        Literatur = c.String(),
                        Bemerkung = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.Reports",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        FileName = c.String(),
                        Text = c.String(),
                        Text1 = c.String(),
                        StrechToll = c.Int(),
                        Start = c.Int(),
                        Italics = c.Int(),
                        Bold = c.Int(),
                        Format = c.Int(),
                        Columns = c.Int(),
                        VisitAll = c.Int(),
                        VisitAll1 = c.Int(),
                        NextLessonLength = c.Int(),
                        VisitAllLL = c.Int(),
                        VisitAllLL1 = c.Int(),
                        ProposalAllLL = c.Int(),
                        ProposalAllLL1 = c.Int(),
                        ElVer_AL_Antrag_Klasse = c.Int(),
                        ElVer_AL_Antrag_Klasse1 = c.Int(),
                        StAndr_ASDI = c.Int(),
                        StAndr_ASDI1 = c.Int(),
                        StAndr_PKW = c.Int(),
                        StAndr_PKW1 = c.Int(),
                        StAndr_CKL68D = c.Int(),
                        StAndr_CKL68D1 = c.Int(),
                        Subject = c.String(),
                        Sender = c.String(),
                        Text2 = c.String(),
                        Typesize = c.Int(),
                        Font_ID = c.Int(nullable: false),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.Fonts", t => t.Font_ID, cascadeDelete: true)
                .Index(t => t.Font_ID);
            
            CreateTable(
                "Custom.Fonts",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        FileName = c.String(),
                        Generic_ID = c.Int(nullable: false),
                        Mime_ID = c.Int(nullable: false),
                        WriteMethod_ID = c.Int(nullable: false),
                        CodePage_ID = c.Int(nullable: false),
                        Weight_ID = c.Int(nullable: false),
                        Name = c.String(),
                        Name1 = c.String(),
                        Font_ID = c.Int(nullable: false),
                        FontSample = c.String(),
                        ClipBoard = c.String(),
                        ClipBoardPage = c.String(),
                        TTFName = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.Mime", t => t.Mime_ID, cascadeDelete: true)
                .ForeignKey("Custom.Weight", t => t.Weight_ID, cascadeDelete: true)
                .ForeignKey("Custom.Generic", t => t.Generic_ID, cascadeDelete: true)
                .ForeignKey("Custom.CodePage", t => t.CodePage_ID, cascadeDelete: true)
                .ForeignKey("Custom.WriteMethod", t => t.WriteMethod_ID, cascadeDelete: true)
                .Index(t => t.Generic_ID)
                .Index(t => t.Mime_ID)
                .Index(t => t.WriteMethod_ID)
                .Index(t => t.CodePage_ID)
                .Index(t => t.Weight_ID);
            
            CreateTable(
                "Custom.Mime",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        Name = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.Weight",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        Name = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.Generic",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        Name = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.CodePage",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        Name = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.WriteMethod",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        HomeID = c.Int(),
                        Subject = c.String(),
                        DateTime = c.DateTime(),
                        Inhalt = c.String(),
                        Name = c.String(),
                        UUID = c.String(),
                        DateMfG = c.String(),
                        DeleteUUID = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.Students",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        PersonDetail_ID = c.Int(nullable: false),
                        LogData_ID = c.Int(nullable: false),
                        StudentData_ID = c.Int(nullable: false),
                        Status_ID = c.Int(nullable: false),
                        PassDetail_ID = c.Int(nullable: false),
                        LicenseDetail_ID = c.Int(nullable: false),
                        Custom_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.PersonDetails", t => t.PersonDetail_ID, cascadeDelete: true)
                .ForeignKey("Custom.LicenseDetails", t => t.LicenseDetail_ID, cascadeDelete: true)
                .ForeignKey("Custom.PassDetails", t => t.PassDetail_ID, cascadeDelete: true)
                .ForeignKey("Custom.Statuses", t => t.Status_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.StudentDatas", t => t.StudentData_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.LogDatas", t => t.LogData_ID, cascadeDelete: true)
                .Index(t => t.PersonDetail_ID)
                .Index(t => t.LogData_ID)
                .Index(t => t.StudentData_ID)
                .Index(t => t.Status_ID)
                .Index(t => t.PassDetail_ID)
                .Index(t => t.LicenseDetail_ID);
            
            CreateTable(
                "FahrschulServer.PersonDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        FirstName = c.String(nullable: false, maxLength: 30),
                        LastName = c.String(nullable: false, maxLength: 30),
                        BirthName = c.String(maxLength: 30),
                        TitlePre = c.String(),
                        TitlePost = c.String(),
                        Prefix = c.String(),
                        Gender_ID = c.Int(nullable: false),
                        Nation_ID = c.Int(nullable: false),
                        LicenseState_ID = c.Int(),
                        BirthPlace = c.String(),
                        Religion_ID = c.Int(),
                        AddressEmail = c.String(),
                        Adress = c.String(maxLength: 30),
                        Street = c.String(maxLength: 30),
                        ZIP = c.String(maxLength: 5),
                        City = c.String(maxLength: 30),
                        BubiortNr = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.LicenseStates",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 30),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.Name, unique: true, name: "NDX_ID_Licens");
            
            CreateTable(
                "FahrschulServer.Genders",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Actual = c.Boolean(nullable: false),
                        Mnemonic = c.String(nullable: false, maxLength: 1),
                        Name = c.String(nullable: false, maxLength: 16),
                        Defaultvalue = c.Boolean(nullable: false),
                        ASF_ROW_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.ASF_ROW_Id, unique: true, name: "NDX_ASF_Gend");
            
            CreateTable(
                "FahrschulServer.Nationalities",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Name = c.String(nullable: false, maxLength: 30),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.Name, unique: true, name: "NDX_ID_Nation");
            
            CreateTable(
                "FahrschulServer.Religions",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Actual = c.Boolean(nullable: false),
                        Code = c.String(nullable: false, maxLength: 5),
                        Bezeichnung = c.String(nullable: false, maxLength: 20),
                        Default = c.Boolean(nullable: false),
                        ASF_ROW_Id = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.ASF_ROW_Id, unique: true, name: "NDX_ASF_Relig");
            
            CreateTable(
                "Custom.LicenseDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        LICoreData_ID = c.Int(nullable: false),
                        LICData_ID = c.Int(nullable: false),
                        LIMData_ID = c.Int(nullable: false),
                        LIVData_ID = c.Int(nullable: false),
                        ProgressState_ID = c.Int(nullable: false),
                        Custom_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.LicenseData", t => t.LICData_ID, cascadeDelete: true)
                .ForeignKey("Custom.LicenseData", t => t.LICoreData_ID, cascadeDelete: true)
                .ForeignKey("Custom.LicenseData", t => t.LIMData_ID, cascadeDelete: true)
                .ForeignKey("Custom.LicenseData", t => t.LIVData_ID, cascadeDelete: true)
                .ForeignKey("Custom.ProgressStates", t => t.ProgressState_ID, cascadeDelete: true)
                .Index(t => t.LICoreData_ID)
                .Index(t => t.LICData_ID)
                .Index(t => t.LIMData_ID)
                .Index(t => t.LIVData_ID)
                .Index(t => t.ProgressState_ID);
            
            CreateTable(
                "Custom.LicenseData",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        KontrollId = c.Int(nullable: false),
                        Behoerde = c.Int(nullable: false),
                        BRANELIAAktenzeichen = c.String(nullable: false, maxLength: 20),
                        BubiNummer = c.Int(nullable: false),
                        Fuehrerscheinnummer = c.String(nullable: false, maxLength: 50),
                        BOAberkenntDatum = c.DateTime(),
                        PruefungLTB = c.Boolean(nullable: false),
                        PruefungSEH = c.Boolean(nullable: false),
                        RefresherSEH = c.Boolean(nullable: false),
                        Pass_ID = c.Int(nullable: false),
                        LicenseType = c.Int(nullable: false),
                        Records = c.String(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.Passes", t => t.Pass_ID, cascadeDelete: true)
                .Index(t => t.Pass_ID);
            
            CreateTable(
                "FahrschulServer.Passes",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        GeneratedPassID = c.DateTime(nullable: false),
                        PhotoPath = c.String(nullable: false, maxLength: 260),
                        SerialNumber = c.String(nullable: false, maxLength: 11),
                        AuthenticationNumber = c.String(nullable: false, maxLength: 16),
                        AuthenticationKeyIV = c.String(nullable: false, maxLength: 8),
                        AuthenticationKeyEncrypted = c.String(nullable: false, maxLength: 32),
                        AuthenticationKeyPlain = c.String(nullable: false, maxLength: 32),
                        StudentID = c.Int(nullable: false),
                        CreationState = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.ProgressStates",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        LicenseDetailsID = c.Int(nullable: false),
                        ProgressState_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.ProgressState", t => t.ProgressState_ID, cascadeDelete: true)
                .Index(t => t.ProgressState_ID);
            
            CreateTable(
                "Custom.ProgressState",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Ausbildungsart = c.String(nullable: false),
                        PersoenlicheApp = c.DateTime(),
                        PersoenlicheView = c.DateTime(),
                        Infosheet = c.DateTime(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.PassDetails",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Pass_ID = c.Int(nullable: false),
                        Content_ID = c.Int(nullable: false),
                        Custom_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.Contents", t => t.Content_ID, cascadeDelete: true)
                .Index(t => t.Content_ID);
            
            CreateTable(
                "Custom.Contents",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        GeneratedContentID = c.DateTime(nullable: false),
                        ApplyPassPossibilityDate = c.String(),
                        ApplyPassPossibilityDateFree = c.String(),
                        DriverLicensePossibilityDate = c.String(),
                        DriverLicensePossibilityDateFree = c.String(),
                        ApplyNoDriverLicensePossible = c.Boolean(nullable: false),
                        NextAppointement = c.String(),
                        NextAppointementFree = c.String(),
                        NextToDoTitle = c.String(),
                        NextToDoFree = c.String(),
                        Text = c.String(),
                        PassType = c.String(),
                        BusinessHour = c.String(),
                        BusinessHourFree = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.Statuses",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        LogData_ID = c.Int(nullable: false),
                        Authorization_ID = c.Int(nullable: false),
                        ApplicationDate_ID = c.Int(nullable: false),
                        InternationalDate_ID = c.Int(nullable: false),
                        Custom_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("Custom.ApplicationDate", t => t.ApplicationDate_ID, cascadeDelete: true)
                .ForeignKey("Custom.Authorization", t => t.Authorization_ID, cascadeDelete: true)
                .ForeignKey("Custom.InternationalDate", t => t.InternationalDate_ID, cascadeDelete: true)
                .ForeignKey("Custom.GeneralDatas", t => t.LogData_ID, cascadeDelete: true)
                .Index(t => t.LogData_ID)
                .Index(t => t.Authorization_ID)
                .Index(t => t.ApplicationDate_ID)
                .Index(t => t.InternationalDate_ID);
            
            CreateTable(
                "Custom.ApplicationDate",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        CheckInLTB = c.DateTime(),
                        CheckInSEH = c.DateTime(),
                        CheckInSehRefreshment = c.DateTime(),
                        AppoinmentCounsellingLTB = c.DateTime(),
                        AppoinmentSEH = c.DateTime(),
                        AppoinmentRefreshmentSEH = c.DateTime(),
                        AppoinmentPrintPass = c.DateTime(),
                        AppoinmentTest = c.DateTime(),
                        TodoDate = c.DateTime(),
                        TodoDateProof = c.DateTime(),
                        TodoDateCouncelling = c.DateTime(),
                        ProposalLTB = c.Boolean(nullable: false),
                        PropoaslPrintPass = c.Boolean(nullable: false),
                        ProposalCheckIn = c.Boolean(nullable: false),
                        ProposalCouncelling = c.Boolean(nullable: false),
                        ProposalTest = c.Boolean(nullable: false),
                        ProposalExamSNW = c.Boolean(nullable: false),
                        ProposalExamXX = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.Authorization",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        LegalRepresantive = c.String(nullable: false),
                        AuthorizationPrintPass = c.Boolean(),
                        Courier = c.Boolean(),
                        Lawyer = c.Boolean(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.GeneralDatas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        CorruptionLastPrevious = c.String(nullable: false),
                        EducationPreLicense = c.String(nullable: false),
                        Sehschulung = c.String(nullable: false),
                        AppointementCorruption = c.Boolean(),
                        CorruptionDone = c.Boolean(),
                        CorruptionPersonalAppereance = c.Boolean(),
                        CorruptionCompleteData = c.Boolean(),
                        CorruotionBelongings = c.Boolean(),
                        GpreBelongings = c.Boolean(),
                        EduBelongings = c.Boolean(),
                        VisionBelongings = c.Boolean(),
                        FingerImprintLTB = c.Boolean(),
                        FingerImprintPass = c.Boolean(),
                        PassID = c.Int(nullable: false),
                        LegalGuardianID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "Custom.InternationalDates",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        GenerateApplication = c.DateTime(),
                        EligibilityCheckApproval = c.DateTime(),
                        SetAppointmentSEH = c.DateTime(),
                        SetAppointmentPassprint = c.DateTime(),
                        SetAppointmentTest = c.DateTime(),
                        SetAppointmentPrecondition = c.DateTime(),
                        SetReleaseDate = c.DateTime(),
                        SetDateOfPrintApplication = c.DateTime(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.StudentDatas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Student_ID = c.Int(nullable: false),
                        GebPrae_DatHh = c.Int(nullable: false),
                        GebPrae_DatMm = c.Int(nullable: false),
                        GebPrae_DatJjjj = c.Int(nullable: false),
                        GebPrae_DatMo = c.Int(nullable: false),
                        GebPrae_DatDd = c.Int(nullable: false),
                        GebPrae_DatYy = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.LogDatas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        EMailText = c.String(nullable: false, maxLength: 80),
                        DateAdded = c.DateTime(nullable: false),
                        DateChanged = c.DateTime(nullable: false),
                        DateActivated = c.DateTime(nullable: false),
                        DateActivatedBubi = c.DateTime(nullable: false),
                        DateAccepted = c.DateTime(nullable: false),
                        DateExamination = c.DateTime(nullable: false),
                        BirthPlaceBirthCountry = c.String(nullable: false, maxLength: 25),
                        ProveNumber = c.String(nullable: false, maxLength: 28),
                        LicenseApplicant = c.Boolean(nullable: false),
                        LicenseHolder = c.Int(nullable: false),
                        ZZFCheckDone = c.Boolean(nullable: false),
                        HFPrintLetter = c.Boolean(nullable: false),
                        LegalGuardianDocs = c.Boolean(nullable: false),
                        EducationGpsDocs = c.Boolean(nullable: false),
                        VisionDocs = c.Boolean(nullable: false),
                        AppointmentCounsel = c.Boolean(nullable: false),
                        CriminalityDone = c.Boolean(nullable: false),
                        DocsPersoApDone = c.Boolean(nullable: false),
                        QualPersoApDone = c.Boolean(nullable: false),
                        InfoCorrect = c.Boolean(nullable: false),
                        TrainingPreLicenseDone = c.Boolean(nullable: false),
                        TrainingSVADone = c.Boolean(nullable: false),
                        IdentificationDone = c.Boolean(nullable: false),
                        FingerScanDone = c.Boolean(nullable: false),
                        Notes = c.String(),
                        Resolution = c.String(),
                        CompanyNo = c.Int(nullable: false),
                        Apprentice = c.Int(nullable: false),
                        UniqueKey = c.String(nullable: false, maxLength: 24),
                    })
                .PrimaryKey(t => t.ID)
                .Index(t => t.UniqueKey, unique: true, name: "NDX_ID_PRIMARY");
            
            CreateTable(
                "FahrschulServer.CriminalLogs",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        CreatedAt = c.DateTime(nullable: false),
                        Person_ID = c.Int(nullable: false),
                        CriminalID = c.Int(nullable: false),
                        CriminalData_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.CriminalPersonalDatas", t => t.CriminalData_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.PersonDetails", t => t.Person_ID, cascadeDelete: true)
                .Index(t => t.Person_ID)
                .Index(t => t.CriminalData_ID);
            
            CreateTable(
                "FahrschulServer.CriminalPersonalDatas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        EintragungName = c.String(maxLength: 40),
                        EintragungVorname = c.String(maxLength: 32),
                        EintragungGeburtsn = c.String(maxLength: 40),
                        EintragungGeburtsd = c.String(maxLength: 30),
                        Eintragung_Fahrerlaubnis_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.Strings", t => t.Eintragung_Fahrerlaubnis_ID, cascadeDelete: true)
                .Index(t => t.Eintragung_Fahrerlaubnis_ID);
            
            CreateTable(
                "FahrschulServer.Strings",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Text = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.CriminalDatas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        EintragungLaufendeNummer = c.Int(nullable: false),
                        EintragungEintragTypID = c.Int(nullable: false),
                        EintragungAktenzeichen = c.String(maxLength: 20),
                        EintragungEintragsArt = c.String(maxLength: 30),
                        EintragungsDatum = c.DateTime(),
                        EintragungGeltungsdauerBefristet = c.DateTime(),
                        EintragungGeltungsdauerUnbefristet = c.Boolean(nullable: false),
                        EintragungBeschraenkung1 = c.String(maxLength: 10),
                        EintragungBeschraenkung2 = c.String(maxLength: 10),
                        Eintragung_Fahrerlaubnis_ID = c.Int(nullable: false),
                        EintragungFZGHerstellerID = c.Int(nullable: false),
                        EintragungFZGTypschluesselID = c.Int(nullable: false),
                        EintragungEintragungText = c.String(),
                        EintragungGrundText = c.String(),
                        EintragungHandelstype = c.String(maxLength: 20),
                        EintragungKFZArt = c.String(maxLength: 10),
                        EintragungKrafatbAktenzeichen = c.String(maxLength: 20),
                        EintragungKrafatbBemerkung = c.String(maxLength: 50),
                        EintragungKrafatbBescheid = c.DateTime(),
                        EintragungVVA = c.String(),
                        EintragungWohnsitzbehoSchluessel_ID = c.Int(nullable: false),
                        EintragungNaechsteArbeitsschritt_ID = c.Int(nullable: false),
                        EintragungTilgungsdatum_ID = c.Int(nullable: false),
                        EintragungLoeschungsdatum_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungFZGHerstellerID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.Eintragung_Fahrerlaubnis_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungFZGTypschluesselID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungLoeschungsdatum_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungNaechsteArbeitsschritt_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungTilgungsdatum_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.EintragungWohnsitzbehoSchluessel_ID, cascadeDelete: true)
                .Index(t => t.EintragungFZGHerstellerID)
                .Index(t => t.Eintragung_Fahrerlaubnis_ID)
                .Index(t => t.EintragungFZGTypschluesselID)
                .Index(t => t.EintragungLoeschungsdatum_ID)
                .Index(t => t.EintragungNaechsteArbeitsschritt_ID)
                .Index(t => t.EintragungTilgungsdatum_ID)
                .Index(t => t.EintragungWohnsitzbehoSchluessel_ID);
            
            CreateTable(
                "FahrschulServer.CriminalKAARas",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Kontrollniveau = c.Int(nullable: false),
                        Kzstand = c.Int(),
                        KzstandDatum = c.DateTime(),
                        IDdes = c.DateTime(),
                        IDdesName = c.String(maxLength: 40),
                        IDdesVorname = c.String(maxLength: 32),
                        IDdesGeburtsname = c.String(maxLength: 40),
                        IDdesGeburtsdatum = c.DateTime(),
                        IDdesAktenzeichen = c.String(maxLength: 20),
                        IDdesFArtHerstellen = c.String(maxLength: 30),
                        StatistischerDatensatzDatumVonDer = c.DateTime(),
                        StatistischerDatensatzGueltigkeit = c.Int(),
                        Person_ID = c.Int(nullable: false),
                        BereichEintrag_ID = c.Int(),
                        BereichAuskunftAkteure_ID = c.Int(),
                        BereichFristen_ID = c.Int(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.BereichAuskunftAkteures", t => t.BereichAuskunftAkteure_ID)
                .ForeignKey("FahrschulServer.BereichEintrags", t => t.BereichEintrag_ID)
                .ForeignKey("FahrschulServer.BereichFristens", t => t.BereichFristen_ID)
                .ForeignKey("FahrschulServer.PersonDetails", t => t.Person_ID, cascadeDelete: true)
                .Index(t => t.Person_ID)
                .Index(t => t.BereichEintrag_ID)
                .Index(t => t.BereichAuskunftAkteure_ID)
                .Index(t => t.BereichFristen_ID);
            
            CreateTable(
                "FahrschulServer.EintragFahrtenbuches",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        EintragungLaufendeNummer = c.Int(nullable: false),
                        EintragungEintragTypID = c.Int(nullable: false),
                        EintragungAktenzeichen = c.String(maxLength: 20),
                        EintragungEintragsArt = c.String(maxLength: 30),
                        EintragungsDatum = c.DateTime(),
                        EintragungGeltungsdauerBefristet = c.DateTime(),
                        EintragungGeltungsdauerUnbefristet = c.Boolean(nullable: false),
                        EintragungBeschraenkung1 = c.String(maxLength: 10),
                        EintragungBeschraenkung2 = c.String(maxLength: 10),
                        EintragungFZGHersteller_ID = c.Int(nullable: false),
                        EintragungFahrerlaubnis_ID = c.Int(nullable: false),
                        EintragungFZGTypschluessel_ID = c.Int(nullable: false),
                        EintragungLoeschungsdatum_ID = c.Int(nullable: false),
                        EintragungEintragungText = c.String(),
                        EintragungGrundText = c.String(),
                        EintragungHandelstype = c.String(maxLength: 20),
                        EintragungKFZArt = c.String(maxLength: 10),
                        EintragungKrafatbAktenzeichen = c.String(maxLength: 20),
                        EintragungKrafatbBemerkung = c.String(maxLength: 50),
                        EintragungKrafatbBescheid = c.DateTime(),
                        EintragungKrafatbEntzugDatum = c.DateTime(),
                        EintragungNaechsteArbeitsschritt = c.String(),
                        EintragungTilgungsdatum = c.DateTime(),
                        EintragungVVA = c.String(),
                        EintragungWohnsitzbehoSchluessel = c.Int(nullable: false),
                        EintragungKrafatbZeitraum_ID = c.Int(nullable: false),
                        EintragungBefristungInhalt_ID = c.Int(nullable: false),
                        BereichEintrag_ID = c.Int(),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.DatenallgemeinesFHBS", t => t.EintragungBefristungInhalt_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.BereichEintrags", t => t.BereichEintrag_ID)
                .ForeignKey("FahrschulServer.DatenallgemeinesFHBS", t => t.EintragungFahrerlaubnis_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.DatenFzgHerstellers", t => t.EintragungFZGHersteller_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.DatenFahrzeugtyps", t => t.EintragungFZGTypschluessel_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.DatenallgemeinesFHBS", t => t.EintragungKrafatbZeitraum_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.DatenallgemeinesFHBS", t => t.EintragungLoeschungsdatum_ID, cascadeDelete: true)
                .Index(t => t.EintragungFZGHersteller_ID)
                .Index(t => t.EintragungFahrerlaubnis_ID)
                .Index(t => t.EintragungFZGTypschluessel_ID)
                .Index(t => t.EintragungLoeschungsdatum_ID)
                .Index(t => t.EintragungKrafatbZeitraum_ID)
                .Index(t => t.EintragungBefristungInhalt_ID)
                .Index(t => t.BereichEintrag_ID);
            
            CreateTable(
                "FahrschulServer.DatenallgemeinesFHBS",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Feldinhalt = c.String(),
                        FeldTilgungskennzeichen = c.Int(nullable: false),
                        FeldLoeschungskennzeichen = c.Int(nullable: false),
                        FeldStatusFristenermittlung = c.Int(nullable: false),
                        FeldLoeschungsdatum_ID = c.Int(nullable: false),
                        FeldTilgungsdatum_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.Datums",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        ErsteTagTag = c.Int(nullable: false),
                        ErsteTagMonat = c.Int(nullable: false),
                        ErsteTagJahr = c.Int(nullable: false),
                        LetzteTagTag = c.Int(nullable: false),
                        LetzteTagMonat = c.Int(nullable: false),
                        LetzteTagJahr = c.Int(nullable: false),
                        Hidden_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.Booleans",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        _Value = c.Boolean(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.DatenFzgHerstellers",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Feldinhalt = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.DatenFahrzeugtyps",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Feldinhalt = c.String(),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.BereichEintrags",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.BereichAuskunftAkteures",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Person_ID = c.Int(nullable: false),
                        AabymZeitmarke = c.DateTime(nullable: false),
                        AafspFeststellungenDat = c.DateTime(nullable: false),
                        AafspAktenzeichen = c.String(maxLength: 20),
                        AafspAbgeber = c.String(maxLength: 30),
                        AafspEmpfaenger = c.String(maxLength: 30),
                        AafspEmpfaengerBeh = c.DateTime(nullable: false),
                        Aastth = c.String(maxLength: 20),
                        Aaboabel = c.DateTime(nullable: false),
                        AaboabAktenzeichen = c.String(maxLength: 20),
                        AaboabStelle = c.String(maxLength: 40),
                        Aappol = c.String(maxLength: 20),
                        AappolNahmeStatDienstst = c.String(maxLength: 30),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.BereichFristens",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        BerechnungsbasisUnbeschraenkt = c.String(maxLength: 10),
                        BeschraenkterFuehrerscheinantragVorlage = c.String(maxLength: 10),
                        EntziehungVorlaeufigUngueltig = c.String(maxLength: 10),
                        EntziehungAnordnungErzwBeendABegutachtung = c.String(maxLength: 10),
                        AuflagenFuehrerscheinAntragFiktAblFrist = c.String(maxLength: 10),
                        Person_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID);
            
            CreateTable(
                "FahrschulServer.StringBereichs",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        Text = c.String(),
                        BereichFristen_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.BereichFristens", t => t.BereichFristen_ID, cascadeDelete: true)
                .Index(t => t.BereichFristen_ID);
            
            CreateTable(
                "FahrschulServer.CriminalPersonEntzugeEintrags",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        CreatedAt = c.DateTime(nullable: false),
                        KrafatbAktenzeichen = c.String(maxLength: 20),
                        Start = c.DateTime(nullable: false),
                        Ende = c.DateTime(nullable: false),
                        Grundtext = c.String(),
                        ID_Person_ID = c.Int(nullable: false),
                        Paft_ID = c.Int(nullable: false),
                        Paftzusatz_ID = c.Int(nullable: false),
                        Pringkl_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.PersonDetails", t => t.ID_Person_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.Paft_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.Paftzusatz_ID, cascadeDelete: true)
                .ForeignKey("FahrschulServer.Strings", t => t.Pringkl_ID, cascadeDelete: true)
                .Index(t => t.ID_Person_ID)
                .Index(t => t.Paft_ID)
                .Index(t => t.Paftzusatz_ID)
                .Index(t => t.Pringkl_ID);
            
            CreateTable(
                "FahrschulServer.RequestedEvents",
                c => new
                    {
                        ID = c.Int(nullable: false, identity: true),
                        At = c.DateTime(nullable: false),
                        PersonDetail_ID = c.Int(nullable: false),
                    })
                .PrimaryKey(t => t.ID)
                .ForeignKey("FahrschulServer.PersonDetails", t => t.PersonDetail_ID, cascadeDelete: true)
                .Index(t => t.PersonDetail_ID);
            
        }
        
        public override void Down()
        {
            DropForeignKey("FahrschulServer.RequestedEvents", "PersonDetail_ID", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.CriminalPersonEntzugeEintrags", "Pringkl_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalPersonEntzugeEintrags", "Paftzusatz_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalPersonEntzugeEintrags", "Paft_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalPersonEntzugeEintrags", "ID_Person_ID", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.StringBereichs", "BereichFristen_ID", "FahrschulServer.BereichFristens");
            DropForeignKey("FahrschulServer.CriminalKAARas", "Person_ID", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.CriminalKAARas", "BereichFristen_ID", "FahrschulServer.BereichFristens");
            DropForeignKey("FahrschulServer.CriminalKAARas", "BereichEintrag_ID", "FahrschulServer.BereichEintrags");
            DropForeignKey("FahrschulServer.CriminalKAARas", "BereichAuskunftAkteure_ID", "FahrschulServer.BereichAuskunftAkteures");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungLoeschungsdatum_ID", "FahrschulServer.DatenallgemeinesFHBS");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungKrafatbZeitraum_ID", "FahrschulServer.DatenallgemeinesFHBS");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungFZGTypschluessel_ID", "FahrschulServer.DatenFahrzeugtyps");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungFZGHersteller_ID", "FahrschulServer.DatenFzgHerstellers");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungFahrerlaubnis_ID", "FahrschulServer.DatenallgemeinesFHBS");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "BereichEintrag_ID", "FahrschulServer.BereichEintrags");
            DropForeignKey("FahrschulServer.EintragFahrtenbuches", "EintragungBefristungInhalt_ID", "FahrschulServer.DatenallgemeinesFHBS");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungWohnsitzbehoSchluessel_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungTilgungsdatum_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungNaechsteArbeitsschritt_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungLoeschungsdatum_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungFZGTypschluesselID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "Eintragung_Fahrerlaubnis_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalDatas", "EintragungFZGHerstellerID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalPersonalDatas", "Eintragung_Fahrerlaubnis_ID", "FahrschulServer.Strings");
            DropForeignKey("FahrschulServer.CriminalLogs", "Person_ID", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.CriminalLogs", "CriminalData_ID", "FahrschulServer.CriminalPersonalDatas");
            DropForeignKey("FahrschulServer.Students", "LogData_ID", "FahrschulServer.LogDatas");
            DropForeignKey("FahrschulServer.Students", "StudentData_ID", "FahrschulServer.StudentDatas");
            DropForeignKey("FahrschulServer.Students", "Status_ID", "Custom.Statuses");
            DropForeignKey("Custom.Statuses", "LogData_ID", "Custom.GeneralDatas");
            DropForeignKey("Custom.GeneralDatas", "LegalGuardianID", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Statuses", "InternationalDate_ID", "Custom.InternationalDates");
            DropForeignKey("Custom.Statuses", "Authorization_ID", "Custom.Authorization");
            DropForeignKey("Custom.Authorization", "LegalRepresantive", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Statuses", "ApplicationDate_ID", "Custom.ApplicationDate");
            DropForeignKey("FahrschulServer.Students", "PassDetail_ID", "Custom.PassDetails");
            DropForeignKey("Custom.PassDetails", "Content_ID", "Custom.Contents");
            DropForeignKey("Custom.Contents", "PassType", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "BusinessHour", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.PassDetails", "Pass_ID", "FahrschulServer.Passes");
            DropForeignKey("Custom.Contents", "ApplyPassPossibilityDate", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "ApplyPassPossibilityDateFree", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "DriverLicensePossibilityDate", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "DriverLicensePossibilityDateFree", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "NextAppointement", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "NextAppointementFree", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "NextToDoTitle", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "NextToDoFree", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "Text", "FahrschulServer.PersonDetails");
            DropForeignKey("Custom.Contents", "BusinessHourFree", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.Students", "Custom_ID", "Custom.PassDetails");
            DropForeignKey("Custom.PassDetails", "Custom_ID", "Custom.PassDetails");
            DropForeignKey("FahrschulServer.Students", "LicenseDetail_ID", "Custom.LicenseDetails");
            DropForeignKey("Custom.LicenseDetails", "Custom_ID", "Custom.LicenseDetails");
            DropForeignKey("Custom.LicenseDetails", "ProgressState_ID", "Custom.ProgressStates");
            DropForeignKey("Custom.ProgressStates", "ProgressState_ID", "Custom.ProgressState");
            DropForeignKey("Custom.LicenseDetails", "LIVData_ID", "Custom.LicenseData");
            DropForeignKey("Custom.LicenseData", "Pass_ID", "FahrschulServer.Passes");
            DropForeignKey("Custom.LicenseDetails", "LIMData_ID", "Custom.LicenseData");
            DropForeignKey("Custom.LicenseDetails", "LICoreData_ID", "Custom.LicenseData");
            DropForeignKey("Custom.LicenseDetails", "LICData_ID", "Custom.LicenseData");
            DropForeignKey("FahrschulServer.Students", "PersonDetail_ID", "FahrschulServer.PersonDetails");
            DropForeignKey("FahrschulServer.PersonDetails", "Religion_ID", "FahrschulServer.Religions");
            DropForeignKey("FahrschulServer.PersonDetails", "Nation_ID", "FahrschulServer.Nationalities");
            DropForeignKey("FahrschulServer.PersonDetails", "Gender_ID", "FahrschulServer.Genders");
            DropForeignKey("FahrschulServer.PersonDetails", "LicenseState_ID", "FahrschulServer.LicenseStates");
            DropForeignKey("FahrschulServer.Codes", "Student_ID", "FahrschulServer.Students");
            DropForeignKey("FahrschulServer.Codes", "CodeType_ID", "FahrschulServer.CodeTypes");
            DropForeignKey("Custom.Reports", "Font_ID", "Custom.Fonts");
            DropForeignKey("Custom.Fonts", "CodePage_ID", "Custom.CodePage");
            DropForeignKey("Custom.Fonts", "WriteMethod_ID", "Custom.WriteMethod");
            DropForeignKey("Custom.Fonts", "Generic_ID", "Custom.Generic");
            DropForeignKey("Custom.Fonts", "Weight_ID", "Custom.Weight");
            DropForeignKey("Custom.Fonts", "Mime_ID", "Custom.Mime");
            DropIndex("FahrschulServer.RequestedEvents", new[] { "PersonDetail_ID" });
            DropIndex("FahrschulServer.CriminalPersonEntzugeEintrags", new[] { "Pringkl_ID" });
            DropIndex("FahrschulServer.CriminalPersonEntzugeEintrags", new[] { "Paftzusatz_ID" });
            DropIndex("FahrschulServer.CriminalPersonEntzugeEintrags", new[] { "Paft_ID" });
            DropIndex("FahrschulServer.CriminalPersonEntzugeEintrags", new[] { "ID_Person_ID" });
            DropIndex("FahrschulServer.StringBereichs", new[] { "BereichFristen_ID" });
            DropIndex("FahrschulServer.CriminalKAARas", new[] { "BereichFristen_ID" });
            DropIndex("FahrschulServer.CriminalKAARas", new[] { "BereichAuskunftAkteure_ID" });
            DropIndex("FahrschulServer.CriminalKAARas", new[] { "BereichEintrag_ID" });
            DropIndex("FahrschulServer.CriminalKAARas", new[] { "Person_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "BereichEintrag_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungBefristungInhalt_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungKrafatbZeitraum_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungLoeschungsdatum_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungFZGTypschluessel_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungFahrerlaubnis_ID" });
            DropIndex("FahrschulServer.EintragFahrtenbuches", new[] { "EintragungFZGHersteller_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungWohnsitzbehoSchluessel_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungTilgungsdatum_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungNaechsteArbeitsschritt_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungLoeschungsdatum_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungFZGTypschluesselID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "Eintragung_Fahrerlaubnis_ID" });
            DropIndex("FahrschulServer.CriminalDatas", new[] { "EintragungFZGHerstellerID" });
            DropIndex("FahrschulServer.CriminalPersonalDatas", new[] { "Eintragung_Fahrerlaubnis_ID" });
            DropIndex("FahrschulServer.CriminalLogs", new[] { "CriminalData_ID" });
            DropIndex("FahrschulServer.CriminalLogs", new[] { "Person_ID" });
            DropIndex("FahrschulServer.LogDatas", "NDX_ID_PRIMARY");
            DropIndex("FahrschulServer.Codes", new[] { "Student_ID" });
            DropIndex("FahrschulServer.Codes", new[] { "CodeType_ID" });
            DropIndex("Custom.Statuses", new[] { "InternationalDate_ID" });
            DropIndex("Custom.Statuses", new[] { "ApplicationDate_ID" });
            DropIndex("Custom.Statuses", new[] { "Authorization_ID" });
            DropIndex("Custom.Statuses", new[] { "LogData_ID" });
            DropIndex("Custom.Contents", new[] { "BusinessHourFree" });
            DropIndex("Custom.Contents", new[] { "Text" });
            DropIndex("Custom.Contents", new[] { "NextToDoFree" });
            DropIndex("Custom.Contents", new[] { "NextToDoTitle" });
            DropIndex("Custom.Contents", new[] { "NextAppointementFree" });
            DropIndex("Custom.Contents", new[] { "NextAppointement" });
            DropIndex("Custom.Contents", new[] { "DriverLicensePossibilityDateFree" });
            DropIndex("Custom.Contents", new[] { "DriverLicensePossibilityDate" });
            DropIndex("Custom.Contents", new[] { "ApplyPassPossibilityDateFree" });
            DropIndex("Custom.Contents", new[] { "ApplyPassPossibilityDate" });
            DropIndex("Custom.Contents", new[] { "BusinessHour" });
            DropIndex("Custom.Contents", new[] { "PassType" });
            DropIndex("Custom.PassDetails", new[] { "Content_ID" });
            DropIndex("Custom.ProgressStates", new[] { "ProgressState_ID" });
            DropIndex("Custom.PassDetails", new[] { "Custom_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "ProgressState_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "LIVData_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "LIMData_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "LICData_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "LICoreData_ID" });
            DropIndex("Custom.LicenseData", new[] { "Pass_ID" });
            DropIndex("Custom.LicenseDetails", new[] { "Custom_ID" });
            DropIndex("FahrschulServer.Religions", "NDX_ASF_Relig");
            DropIndex("FahrschulServer.Nationalities", "NDX_ID_Nation");
            DropIndex("FahrschulServer.Genders", "NDX_ASF_Gend");
            DropIndex("FahrschulServer.LicenseStates", "NDX_ID_Licens");
            DropIndex("FahrschulServer.PersonDetails", new[] { "PersonDetail_ID" });
            DropIndex("FahrschulServer.Students", new[] { "Custom_ID" });
            DropIndex("FahrschulServer.Students", new[] { "LicenseDetail_ID" });
            DropIndex("FahrschulServer.Students", new[] { "PassDetail_ID" });
            DropIndex("FahrschulServer.Students", new[] { "Status_ID" });
            DropIndex("FahrschulServer.Students", new[] { "StudentData_ID" });
            DropIndex("FahrschulServer.Students", new[] { "LogData_ID" });
            DropIndex("Custom.Fonts", new[] { "Weight_ID" });
            DropIndex("Custom.Fonts", new[] { "CodePage_ID" });
            DropIndex("Custom.Fonts", new[] { "WriteMethod_ID" });
            DropIndex("Custom.Fonts", new[] { "Generic_ID" });
            DropIndex("Custom.Fonts", new[] { "Mime_ID" });
            DropIndex("Custom.Fonts", new[] { "Font_ID" });
            DropIndex("Custom.Reports", new[] { "Font_ID" });
            DropTable("FahrschulServer.RequestedEvents");
            DropTable("FahrschulServer.CriminalPersonEntzugeEintrags");
            DropTable("FahrschulServer.StringBereichs");
            DropTable("FahrschulServer.BereichFristens");
            DropTable("FahrschulServer.BereichAuskunftAkteures");
            DropTable("FahrschulServer.BereichEintrags");
            DropTable("FahrschulServer.DatenFahrzeugtyps");
            DropTable("FahrschulServer.DatenFzgHerstellers");
            DropTable("FahrschulServer.Booleans");
            DropTable("FahrschulServer.Datums");
            DropTable("FahrschulServer.DatenallgemeinesFHBS");
            DropTable("FahrschulServer.EintragFahrtenbuches");
            DropTable("FahrschulServer.CriminalKAARas");
            DropTable("FahrschulServer.CriminalDatas");
            DropTable("FahrschulServer.Strings");
            DropTable("FahrschulServer.CriminalPersonalDatas");
            DropTable("FahrschulServer.CriminalLogs");
            DropTable("FahrschulServer.LogDatas");
            DropTable("FahrschulServer.StudentDatas");
            DropTable("Custom.InternationalDates");
            DropTable("Custom.GeneralDatas");
            DropTable("Custom.Authorization");
            DropTable("Custom.ApplicationDate");
            DropTable("FahrschulServer.Statuses");
            DropTable("Custom.Contents");
            DropTable("Custom.PassDetails");
            DropTable("Custom.ProgressState");
            DropTable("Custom.ProgressStates");
            DropTable("FahrschulServer.Passes");
            DropTable("Custom.LicenseData");
            DropTable("Custom.LicenseDetails");
            DropTable("FahrschulServer.Religions");
            DropTable("FahrschulServer.Nationalities");
            DropTable("FahrschulServer.Genders");
            DropTable("FahrschulServer.LicenseStates");
            DropTable("FahrschulServer.PersonDetails");
            DropTable("FahrschulServer.Students");
            DropTable("Custom.CodePage");
            DropTable("Custom.Weight");
            DropTable("Custom.WriteMethod");
            DropTable("Custom.Generic");
            DropTable("Custom.Fonts");
            DropTable("Custom.Mime");
            DropTable("Custom.Reports");
            DropTable("Custom.Bookings");
            DropTable("FahrschulServer.CodeTypes");
            DropTable("FahrschulServer.Codes");
        }
    }
}
