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
        public partial class FahrlehrerDataTable : TypedTableBase<FahrlehrerRow> {
            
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
        public partial class LeistungDataTable : TypedTableBase<LeistungRow> {
            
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
