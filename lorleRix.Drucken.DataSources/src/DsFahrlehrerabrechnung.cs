using System;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Data;
using System.Diagnostics;
using System.CodeDom.Compiler;

namespace lorleRix.Drucken.DataSources.Buchhaltung {
    
    
    /// <summary>
    ///Represents a strongly typed in-memory cache of data.
    ///</summary>
    public partial class DsFahrlehrerabrechnung : DataSet {
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        public partial class FahrlehrerDataTable : TypedTable<FahrlehrerRow> {
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn DatumVonBisColumn {
                get {
                    return this.columnDatumVonBis;
                }
            }
            
            [Browsable(false)]
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public FahrlehrerRow this[int index] {
                get {
                    return ((FahrlehrerRow)(this.Rows[index]));
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event FahrlehrerRowChangeEventHandler FahrlehrerRowChanging {
                add {
                    this.ay += value;
                }
                remove {
                    this.ay -= value;
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event FahrlehrerRowChangeEventHandler FahrlehrerRowChanged {
                add {
                    this.az += value;
                }
                remove {
                    this.az -= value;
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event FahrlehrerRowChangeEventHandler FahrlehrerRowDeleting {
                add {
                    this.ba += value;
                }
                remove {
                    this.ba -= value;
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event FahrlehrerRowChangeEventHandler FahrlehrerRowDeleted {
                add {
                    this.bb += value;
                }
                remove {
                    this.bb -= value;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void AddFahrlehrerRow(FahrlehrerRow row) {
                this.Rows.Add(row);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public FahrlehrerRow AddFahrlehrerRow(int FahrlehrerID, string Vorname_Name, string Anrede, string Strasse, string PlzOrt, string DatumVonBis) {
                FahrlehrerRow rowFahrlehrerRow = ((FahrlehrerRow)(this.NewRow()));
                object[] columnValuesArray = new object[] {
                        FahrlehrerID,
                        Vorname_Name,
                        Anrede,
                        Strasse,
                        PlzOrt,
                        DatumVonBis};
                rowFahrlehrerRow.ItemArray = columnValuesArray;
                this.Rows.Add(rowFahrlehrerRow);
                return rowFahrlehrerRow;
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            [DebuggerNonUserCode()]
            public FahrlehrerRow FindByFahrlehrerID(int FahrlehrerID) {
                return ((FahrlehrerRow)(this.Rows.Find(new object[] {
                            FahrlehrerID})));
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            [DebuggerNonUserCode()]
            public override DataTable Clone() {
                FahrlehrerDataTable cln = ((FahrlehrerDataTable)(base.Clone()));
                cln.InitVars();
                return cln;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override DataTable CreateInstance() {
                return new FahrlehrerDataTable();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal void InitVars() {
                this.columnFahrlehrerID = base.Columns["FahrlehrerID"];
                this.columnVorname_Name = base.Columns["Vorname_Name"];
                this.columnAnrede = base.Columns["Anrede"];
                this.columnStrasse = base.Columns["Strasse"];
                this.columnPlzOrt = base.Columns["PlzOrt"];
                this.columnDatumVonBis = base.Columns["DatumVonBis"];
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            private void InitClass() {
                this.columnFahrlehrerID = new DataColumn("FahrlehrerID", typeof(int), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnFahrlehrerID);
                this.columnVorname_Name = new DataColumn("Vorname_Name", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnVorname_Name);
                this.columnAnrede = new DataColumn("Anrede", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnAnrede);
                this.columnStrasse = new DataColumn("Strasse", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnStrasse);
                this.columnPlzOrt = new DataColumn("PlzOrt", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnPlzOrt);
                this.columnDatumVonBis = new DataColumn("DatumVonBis", typeof(string), null, System.Data.MappingType.Element);
                base.Columns.Add(this.columnDatumVonBis);
                this.Constraints.Add(new UniqueConstraint("Constraint1", new DataColumn[] {
                                this.columnFahrlehrerID}, true));
                this.columnFahrlehrerID.AllowDBNull = false;
                this.columnFahrlehrerID.Unique = true;
                this.columnVorname_Name.Caption = "Vorname_N ame";
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public FahrlehrerRow NewFahrlehrerRow() {
                return ((FahrlehrerRow)(this.NewRow()));
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new FahrlehrerRow(builder);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override System.Type GetRowType() {
                return typeof(FahrlehrerRow);
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                if ((this.az != null)) {
                    this.az(this, new FahrlehrerRowChangeEvent(((FahrlehrerRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                if ((this.ay != null)) {
                    this.ay(this, new FahrlehrerRowChangeEvent(((FahrlehrerRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                if ((this.bb != null)) {
                    this.bb(this, new FahrlehrerRowChangeEvent(((FahrlehrerRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                if ((this.ba != null)) {
                    this.ba(this, new FahrlehrerRowChangeEvent(((FahrlehrerRow)(e.Row)), e.Action));
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public void RemoveFahrlehrerRow(FahrlehrerRow row) {
                this.Rows.Remove(row);
            }

            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public static System.Xml.Schema.XmlSchemaComplexType GetTypedTableSchema(System.Xml.Schema.XmlSchemaSet xs) {
                System.Xml.Schema.XmlSchemaComplexType type = new System.Xml.Schema.XmlSchemaComplexType();
                System.Xml.Schema.XmlSchemaSequence sequence = new System.Xml.Schema.XmlSchemaSequence();
                DsFahrlehrerabrechnung ds = new DsFahrlehrerabrechnung();
                System.Xml.Schema.XmlSchemaAny any1 = new System.Xml.Schema.XmlSchemaAny();
                any1.Namespace = "http://www.w3.org/2001/XMLSchema";
                any1.MinOccurs = new decimal(0);
                any1.MaxOccurs = decimal.MaxValue;
                any1.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any1);
                System.Xml.Schema.XmlSchemaAny any2 = new System.Xml.Schema.XmlSchemaAny();
                any2.Namespace = "urn:schemas-microsoft-com:xml-diffgram-v1";
                any2.MinOccurs = new decimal(1);
                any2.ProcessContents = System.Xml.Schema.XmlSchemaContentProcessing.Lax;
                sequence.Items.Add(any2);
                System.Xml.Schema.XmlSchemaAttribute attribute1 = new System.Xml.Schema.XmlSchemaAttribute();
                attribute1.Name = "namespace";
                attribute1.FixedValue = ds.Namespace;
                type.Attributes.Add(attribute1);
                System.Xml.Schema.XmlSchemaAttribute attribute2 = new System.Xml.Schema.XmlSchemaAttribute();
                attribute2.Name = "tableTypeName";
                attribute2.FixedValue = "FahrlehrerDataTable";
                type.Attributes.Add(attribute2);
                type.Particle = sequence;
                System.Xml.Schema.XmlSchema dsSchema = ds.GetSchemaSerializable();
                if (xs.Contains(dsSchema.TargetNamespace)) {
                    System.IO.MemoryStream s1 = new System.IO.MemoryStream();
                    System.IO.MemoryStream s2 = new System.IO.MemoryStream();
                    try {
                        System.Xml.Schema.XmlSchema schema = null;
                        dsSchema.Write(s1);
                        for (System.Collections.IEnumerator schemas = xs.Schemas(dsSchema.TargetNamespace).GetEnumerator(); schemas.MoveNext(); ) {
                            schema = ((System.Xml.Schema.XmlSchema)(schemas.Current));
                            s2.SetLength(0);
                            schema.Write(s2);
                            if ((s1.Length == s2.Length)) {
                                s1.Position = 0;
                                s2.Position = 0;
                                for (; ((s1.Position != s1.Length) 
                                            && (s1.ReadByte() == s2.ReadByte())); ) {
                                    ;
                                }
                                if ((s1.Position == s1.Length)) {
                                    return type;
                                }
                            }
                        }
                    }
                    finally {
                        if ((s1 != null)) {
                            s1.Close();
                        }
                        if ((s2 != null)) {
                            s2.Close();
                        }
                    }
                }
                xs.Add(dsSchema);
                return type;
            }
        }
        
        /// <summary>
        ///Represents the strongly named DataTable class.
        ///</summary>
        [Serializable()]
        [XmlSchemaProvider("GetTypedTableSchema")]
        public partial class LeistungDataTable : TypedTable<LeistungRow> {
            
            private DataColumn columnLeistungsID;
            
            private DataColumn columnFahrlehrerID;
            
            private DataColumn columnKlasseID;
            
            private DataColumn columnKlassenBezeichnung;
            
            private DataColumn columnDatum;
            
            private DataColumn columnDauer;
            
            private DataColumn columnLeistungsBeschreibung;
            
            private DataColumn columnLeistungsNr;
            
            private DataColumn columnUnterrichtsStunden;
            
            private DataColumn columnLeistungsListeID;
            
            private DataColumn columnLeistungsart;
            
            private DataColumn columnLeistungsartID;
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public LeistungDataTable() {
                this.TableName = "Leistung";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            internal LeistungDataTable(DataTable table) {
                this.TableName = table.TableName;
                if ((table.CaseSensitive != table.DataSet.CaseSensitive)) {
                    this.CaseSensitive = table.CaseSensitive;
                }
                if ((table.Locale.ToString() != table.DataSet.Locale.ToString())) {
                    this.Locale = table.Locale;
                }
                if ((table.Namespace != table.DataSet.Namespace)) {
                    this.Namespace = table.Namespace;
                }
                this.Prefix = table.Prefix;
                this.MinimumCapacity = table.MinimumCapacity;
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            protected LeistungDataTable(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : 
                    base(info, context) {
                this.InitVars();
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsIDColumn {
                get {
                    return this.columnLeistungsID;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn FahrlehrerIDColumn {
                get {
                    return this.columnFahrlehrerID;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn KlasseIDColumn {
                get {
                    return this.columnKlasseID;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn KlassenBezeichnungColumn {
                get {
                    return this.columnKlassenBezeichnung;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn DatumColumn {
                get {
                    return this.columnDatum;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn DauerColumn {
                get {
                    return this.columnDauer;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsBeschreibungColumn {
                get {
                    return this.columnLeistungsBeschreibung;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsNrColumn {
                get {
                    return this.columnLeistungsNr;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn UnterrichtsStundenColumn {
                get {
                    return this.columnUnterrichtsStunden;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsListeIDColumn {
                get {
                    return this.columnLeistungsListeID;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsartColumn {
                get {
                    return this.columnLeistungsart;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public DataColumn LeistungsartIDColumn {
                get {
                    return this.columnLeistungsartID;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            [Browsable(false)]
            public int Count {
                get {
                    return this.Rows.Count;
                }
            }
            
            [DebuggerNonUserCode()]
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public LeistungRow this[int index] {
                get {
                    return ((LeistungRow)(this.Rows[index]));
                }
            }
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event LeistungRowChangeEventHandler LeistungRowChanging;
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event LeistungRowChangeEventHandler LeistungRowChanged;
            
            [GeneratedCodeAttribute("System.Data.Design.TypedDataSetGenerator", "4.0.0.0")]
            public event LeistungRowChangeEventHandler LeistungRowDeleting;
        }
    }
}

namespace lorleRix.Drucken.DataSources.Buchhaltung {
    
    
    /// <summary>
    /// Completes the data set above with what it names but lacks: its constructor and tables, the
    /// rows of Fahrlehrer and Leistung, their events, and the tables Zusammenfassung and
    /// Leistungsgruppen that Fahrlehrerabrechnung fills.
    /// </summary>
    public partial class DsFahrlehrerabrechnung {
        
        public DsFahrlehrerabrechnung() : base("DsFahrlehrerabrechnung") {
            this.Tables.Add(this.Fahrlehrer = new FahrlehrerDataTable());
            this.Tables.Add(this.Leistung = new LeistungDataTable());
            this.Tables.Add(this.Zusammenfassung = new ZusammenfassungDataTable());
            this.Tables.Add(this.Leistungsgruppen = new LeistungsgruppenDataTable());
            this.Tables.Add(new TexteDataTable());
        }
        
        public FahrlehrerDataTable Fahrlehrer { get; }
        
        public LeistungDataTable Leistung { get; }
        
        public ZusammenfassungDataTable Zusammenfassung { get; }
        
        public LeistungsgruppenDataTable Leistungsgruppen { get; }
        
        public delegate void FahrlehrerRowChangeEventHandler(object sender, FahrlehrerRowChangeEvent e);
        
        public delegate void LeistungRowChangeEventHandler(object sender, LeistungRowChangeEvent e);
        
        public partial class FahrlehrerDataTable {
            
            private DataColumn columnFahrlehrerID, columnVorname_Name, columnAnrede, columnStrasse, columnPlzOrt, columnDatumVonBis;
            
            private FahrlehrerRowChangeEventHandler ay, az, ba, bb;
            
            public FahrlehrerDataTable() {
                this.TableName = "Fahrlehrer";
                this.BeginInit();
                this.InitClass();
                this.EndInit();
            }
        }
        
        public partial class LeistungDataTable {
            
            public event LeistungRowChangeEventHandler LeistungRowDeleted;
            
            public LeistungRow NewLeistungRow() {
                return ((LeistungRow)(this.NewRow()));
            }
            
            public void AddLeistungRow(LeistungRow row) {
                this.Rows.Add(row);
            }
            
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) {
                return new LeistungRow(builder);
            }
            
            protected override System.Type GetRowType() {
                return typeof(LeistungRow);
            }
            
            protected override void OnRowChanging(DataRowChangeEventArgs e) {
                base.OnRowChanging(e);
                this.LeistungRowChanging?.Invoke(this, new LeistungRowChangeEvent(((LeistungRow)(e.Row)), e.Action));
            }
            
            protected override void OnRowChanged(DataRowChangeEventArgs e) {
                base.OnRowChanged(e);
                this.LeistungRowChanged?.Invoke(this, new LeistungRowChangeEvent(((LeistungRow)(e.Row)), e.Action));
            }
            
            protected override void OnRowDeleting(DataRowChangeEventArgs e) {
                base.OnRowDeleting(e);
                this.LeistungRowDeleting?.Invoke(this, new LeistungRowChangeEvent(((LeistungRow)(e.Row)), e.Action));
            }
            
            protected override void OnRowDeleted(DataRowChangeEventArgs e) {
                base.OnRowDeleted(e);
                this.LeistungRowDeleted?.Invoke(this, new LeistungRowChangeEvent(((LeistungRow)(e.Row)), e.Action));
            }
            
            internal void InitVars() {
                this.columnLeistungsID = base.Columns["LeistungsID"];
                this.columnFahrlehrerID = base.Columns["FahrlehrerID"];
                this.columnKlasseID = base.Columns["KlasseID"];
                this.columnKlassenBezeichnung = base.Columns["KlassenBezeichnung"];
                this.columnDatum = base.Columns["Datum"];
                this.columnDauer = base.Columns["Dauer"];
                this.columnLeistungsBeschreibung = base.Columns["LeistungsBeschreibung"];
                this.columnLeistungsNr = base.Columns["LeistungsNr"];
                this.columnUnterrichtsStunden = base.Columns["UnterrichtsStunden"];
                this.columnLeistungsListeID = base.Columns["LeistungsListeID"];
                this.columnLeistungsart = base.Columns["Leistungsart"];
                this.columnLeistungsartID = base.Columns["LeistungsartID"];
            }
            
            private void InitClass() {
                base.Columns.Add(this.columnLeistungsID = new DataColumn("LeistungsID", typeof(int)));
                base.Columns.Add(this.columnFahrlehrerID = new DataColumn("FahrlehrerID", typeof(int)));
                base.Columns.Add(this.columnKlasseID = new DataColumn("KlasseID", typeof(int)));
                base.Columns.Add(this.columnKlassenBezeichnung = new DataColumn("KlassenBezeichnung", typeof(string)));
                base.Columns.Add(this.columnDatum = new DataColumn("Datum", typeof(string)));
                base.Columns.Add(this.columnDauer = new DataColumn("Dauer", typeof(int)));
                base.Columns.Add(this.columnLeistungsBeschreibung = new DataColumn("LeistungsBeschreibung", typeof(string)));
                base.Columns.Add(this.columnLeistungsNr = new DataColumn("LeistungsNr", typeof(int)));
                base.Columns.Add(this.columnUnterrichtsStunden = new DataColumn("UnterrichtsStunden", typeof(decimal)));
                base.Columns.Add(this.columnLeistungsListeID = new DataColumn("LeistungsListeID", typeof(int)));
                base.Columns.Add(this.columnLeistungsart = new DataColumn("Leistungsart", typeof(string)));
                base.Columns.Add(this.columnLeistungsartID = new DataColumn("LeistungsartID", typeof(int)));
            }
        }
        
        /// <summary>A row of the table "Fahrlehrer".</summary>
        public class FahrlehrerRow : TypedRow {
            internal FahrlehrerRow(DataRowBuilder builder) : base(builder) { }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Vorname_Name { get => Get<string>(); set => Set(value); }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public string DatumVonBis { get => Get<string>(); set => Set(value); }
        }
        
        /// <summary>A row of the table "Leistung".</summary>
        public class LeistungRow : TypedRow {
            internal LeistungRow(DataRowBuilder builder) : base(builder) { }
            public int LeistungsID { get => Get<int>(); set => Set(value); }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public int Dauer { get => Get<int>(); set => Set(value); }
            public string LeistungsBeschreibung { get => Get<string>(); set => Set(value); }
            public int LeistungsNr { get => Get<int>(); set => Set(value); }
            public decimal UnterrichtsStunden { get => Get<decimal>(); set => Set(value); }
            public int LeistungsListeID { get => Get<int>(); set => Set(value); }
            public string Leistungsart { get => Get<string>(); set => Set(value); }
            public int LeistungsartID { get => Get<int>(); set => Set(value); }
        }
        
        /// <summary>Row event data of the table "Fahrlehrer".</summary>
        public class FahrlehrerRowChangeEvent : EventArgs {
            public FahrlehrerRowChangeEvent(FahrlehrerRow row, DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }
            public FahrlehrerRow Row { get; }
            public DataRowAction Action { get; }
        }
        
        /// <summary>Row event data of the table "Leistung".</summary>
        public class LeistungRowChangeEvent : EventArgs {
            public LeistungRowChangeEvent(LeistungRow row, DataRowAction action) {
                this.Row = row;
                this.Action = action;
            }
            public LeistungRow Row { get; }
            public DataRowAction Action { get; }
        }
        
        /// <summary>The table "Zusammenfassung": the totals per class and instructor.</summary>
        public class ZusammenfassungDataTable : TypedTable<ZusammenfassungRow> {
            public ZusammenfassungDataTable() : base("Zusammenfassung") { }
            public ZusammenfassungRow NewZusammenfassungRow() => NewTypedRow();
            public void AddZusammenfassungRow(ZusammenfassungRow row) => Rows.Add(row);
        }
        
        /// <summary>A row of the table "Zusammenfassung".</summary>
        public class ZusammenfassungRow : TypedRow {
            internal ZusammenfassungRow(DataRowBuilder builder) : base(builder) { }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string Fahrlehrername { get => Get<string>(); set => Set(value); }
            public string DatumVonBis { get => Get<string>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public int Dauer { get => Get<int>(); set => Set(value); }
            public decimal UnterrichtsStunden { get => Get<decimal>(); set => Set(value); }
        }
        
        /// <summary>The table "Leistungsgruppen": the totals per class, instructor and kind of service.</summary>
        public class LeistungsgruppenDataTable : TypedTable<LeistungsgruppenRow> {
            public LeistungsgruppenDataTable() : base("Leistungsgruppen") { }
            public LeistungsgruppenRow NewLeistungsgruppenRow() => NewTypedRow();
            public void AddLeistungsgruppenRow(LeistungsgruppenRow row) => Rows.Add(row);
        }
        
        /// <summary>A row of the table "Leistungsgruppen".</summary>
        public class LeistungsgruppenRow : TypedRow {
            internal LeistungsgruppenRow(DataRowBuilder builder) : base(builder) { }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public int KlasseID { get => Get<int>(); set => Set(value); }
            public string KlassenBezeichnung { get => Get<string>(); set => Set(value); }
            public int LeistungsartID { get => Get<int>(); set => Set(value); }
            public string Leistungsart { get => Get<string>(); set => Set(value); }
            public int Dauer { get => Get<int>(); set => Set(value); }
            public decimal UnterrichtsStunden { get => Get<decimal>(); set => Set(value); }
        }
    }
}
