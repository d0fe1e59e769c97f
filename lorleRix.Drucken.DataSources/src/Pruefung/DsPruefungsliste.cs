/*
 * Holds the data for printing an exam list: a period table with from and to text, an evaluation
 * table with counts and rates per instructor, a table of single exams, and a text table.
 * Evaluation and exam rows share FahrlehrerID, and all data rows carry ParentID. The tables are
 * joined only by equal values, since no DataRelation is declared. Rows follow the usual order:
 * New...Row, set the properties, then Add...Row.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Pruefung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Pruefungsliste.
    /// </summary>
    public class DsPruefungsliste : DataSet
    {
        public DsPruefungsliste() : base("DsPruefungsliste")
        {
            // Tables are added in this order, so Zeitraum is Tables[0], Auswertung is Tables[1]
            // and Pruefung is Tables[2].
            Tables.Add(Zeitraum = new ZeitraumDataTable());
            Tables.Add(Auswertung = new AuswertungDataTable());
            Tables.Add(Pruefung = new PruefungDataTable());
            Tables.Add(new TexteDataTable());
        }

        public ZeitraumDataTable Zeitraum { get; }
        public AuswertungDataTable Auswertung { get; }
        public PruefungDataTable Pruefung { get; }

        /// <summary>The table "Zeitraum".</summary>
        public class ZeitraumDataTable : TypedTable<ZeitraumRow>
        {
            public ZeitraumDataTable() : base("Zeitraum") { }
            public ZeitraumRow NewZeitraumRow() => NewTypedRow();
            public void AddZeitraumRow(ZeitraumRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Zeitraum".</summary>
        public class ZeitraumRow : TypedRow
        {
            internal ZeitraumRow(DataRowBuilder builder) : base(builder) { }
            public int ParentID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// von and bis are strings, so the period is printed as given and its order is not
            /// checked here.
            /// </summary>
            public string von { get => Get<string>(); set => Set(value); }
            public string bis { get => Get<string>(); set => Set(value); }
        }

        /// <summary>The table "Auswertung".</summary>
        public class AuswertungDataTable : TypedTable<AuswertungRow>
        {
            public AuswertungDataTable() : base("Auswertung") { }
            public AuswertungRow NewAuswertungRow() => NewTypedRow();
            public void AddAuswertungRow(AuswertungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Auswertung".</summary>
        public class AuswertungRow : TypedRow
        {
            internal AuswertungRow(DataRowBuilder builder) : base(builder) { }
            public string FahrlehrerNameVorname { get => Get<string>(); set => Set(value); }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// Counts for the period and for all time are separate ints, and the two rates are
            /// doubles stored as given. No property here computes a rate from its counts, so the
            /// filling code sets both rates and decides whether they are fractions or percentages.
            /// </summary>
            public int AllTimeBestanden { get => Get<int>(); set => Set(value); }
            public int AllTimePruefungen { get => Get<int>(); set => Set(value); }
            public int AnzahlBestanden { get => Get<int>(); set => Set(value); }
            public int AnzahlPruefungen { get => Get<int>(); set => Set(value); }
            public double Erfolgsquote { get => Get<double>(); set => Set(value); }
            public double AlltimeErfolgsquote { get => Get<double>(); set => Set(value); }
        }

        /// <summary>The table "Pruefung".</summary>
        public class PruefungDataTable : TypedTable<PruefungRow>
        {
            public PruefungDataTable() : base("Pruefung") { }
            public PruefungRow NewPruefungRow() => NewTypedRow();
            /// <summary>
            /// Rows.Add throws for a row from another table or one already added, so add each row
            /// from NewPruefungRow once.
            /// </summary>
            public void AddPruefungRow(PruefungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Pruefung".</summary>
        public class PruefungRow : TypedRow
        {
            internal PruefungRow(DataRowBuilder builder) : base(builder) { }
            /// <summary>
            /// Bestanden is text, not a bool, so the pass mark appears in whatever form the filling
            /// code writes.
            /// </summary>
            public string Bestanden { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public string FahrlehrerNameVorname { get => Get<string>(); set => Set(value); }
            public bool InAktuellerAnsicht { get => Get<bool>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            public string Pruefer { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// A property named Pruefung is allowed here because its enclosing type is PruefungRow,
            /// not Pruefung.
            /// </summary>
            public string Pruefung { get => Get<string>(); set => Set(value); }
            public int PruefungID { get => Get<int>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
            public string SchuelerNameVorname { get => Get<string>(); set => Set(value); }
        }
    }
}
