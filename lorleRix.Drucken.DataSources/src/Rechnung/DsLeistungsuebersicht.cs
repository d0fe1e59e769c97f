/*
 * Holds the data for printing a service overview: a student table with invoice totals, a table of
 * positions, a table of VAT lines, and a text table. Position and VAT rows refer to a student only
 * through SchuelerID values, since no DataRelation is declared. A VAT row can be added either as a
 * filled row or directly from values through the second AddMwStRow overload, which takes the ID
 * from the given student row.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.Rechnung
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Leistungsuebersicht.
    /// </summary>
    public class DsLeistungsuebersicht : DataSet
    {
        public DsLeistungsuebersicht() : base("DsLeistungsuebersicht")
        {
            // Tables are added in this order, so Schueler is Tables[0], followed by Positionen,
            // MwSt and the text table.
            Tables.Add(Schueler = new SchuelerDataTable());
            Tables.Add(Positionen = new PositionenDataTable());
            Tables.Add(MwSt = new MwStDataTable());
            Tables.Add(new TexteDataTable());
        }

        public SchuelerDataTable Schueler { get; }
        public PositionenDataTable Positionen { get; }
        public MwStDataTable MwSt { get; }

        /// <summary>The table "Schueler".</summary>
        public class SchuelerDataTable : TypedTable<SchuelerRow>
        {
            public SchuelerDataTable() : base("Schueler") { }
            public SchuelerRow NewSchuelerRow() => NewTypedRow();
            public void AddSchuelerRow(SchuelerRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Schueler".</summary>
        public class SchuelerRow : TypedRow
        {
            internal SchuelerRow(DataRowBuilder builder) : base(builder) { }
            public string Anrede { get => Get<string>(); set => Set(value); }
            public string Vorname { get => Get<string>(); set => Set(value); }
            public string Name { get => Get<string>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string SchuelerNr { get => Get<string>(); set => Set(value); }
            public string Strasse { get => Get<string>(); set => Set(value); }
            public string PlzOrt { get => Get<string>(); set => Set(value); }
            public int ParentID { get => Get<int>(); set => Set(value); }
            /// <summary>
            /// The three totals are separate decimals, and nothing here derives ZuZahlenderBetrag
            /// from the other two, so the filling code must keep them consistent.
            /// </summary>
            public decimal Rechnungsbetrag { get => Get<decimal>(); set => Set(value); }
            public decimal BisherigeZahlungen { get => Get<decimal>(); set => Set(value); }
            public decimal ZuZahlenderBetrag { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "Positionen".</summary>
        public class PositionenDataTable : TypedTable<PositionenRow>
        {
            public PositionenDataTable() : base("Positionen") { }
            public PositionenRow NewPositionenRow() => NewTypedRow();
            public void AddPositionenRow(PositionenRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Positionen".</summary>
        public class PositionenRow : TypedRow
        {
            internal PositionenRow(DataRowBuilder builder) : base(builder) { }
            public int PositionID { get => Get<int>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
            public string Leistung { get => Get<string>(); set => Set(value); }
            public string Klasse { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Dauer and Std45 are text, so any conversion of a duration into units is done before
            /// the row is filled.
            /// </summary>
            public string Dauer { get => Get<string>(); set => Set(value); }
            public string Std45 { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// The MwSt table holds its own Satz, Summe and MwStBetrag, and nothing here ties those
            /// values to the MwSt and Preis of these positions.
            /// </summary>
            public decimal MwSt { get => Get<decimal>(); set => Set(value); }
            public decimal Preis { get => Get<decimal>(); set => Set(value); }
        }

        /// <summary>The table "MwSt".</summary>
        public class MwStDataTable : TypedTable<MwStRow>
        {
            public MwStDataTable() : base("MwSt") { }
            public MwStRow NewMwStRow() => NewTypedRow();
            public void AddMwStRow(MwStRow row) => Rows.Add(row);
            /// <summary>
            /// Values are passed in the order of the MwStRow properties Satz, Summe, MwStBetrag and
            /// SchuelerID. For example, (19, 100, 19, s) with s.SchuelerID 7 passes 19, 100, 19 and
            /// 7. A null schueler throws NullReferenceException before any row is made, and this
            /// overload returns the row while the other returns nothing.
            /// </summary>
            public MwStRow AddMwStRow(decimal satz, decimal summe, decimal mwStBetrag, SchuelerRow schueler)
                => AddTypedRow(satz, summe, mwStBetrag, schueler.SchuelerID);
        }

        /// <summary>A row of the table "MwSt".</summary>
        public class MwStRow : TypedRow
        {
            /// <summary>
            /// The internal constructor means VAT rows come only from this table's NewMwStRow or
            /// from the value overload of AddMwStRow.
            /// </summary>
            internal MwStRow(DataRowBuilder builder) : base(builder) { }
            public decimal Satz { get => Get<decimal>(); set => Set(value); }
            public decimal Summe { get => Get<decimal>(); set => Set(value); }
            public decimal MwStBetrag { get => Get<decimal>(); set => Set(value); }
            public int SchuelerID { get => Get<int>(); set => Set(value); }
        }
    }
}
