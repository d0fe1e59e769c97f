/*
 * Builds a list of services for printing as a DataSet with three tables: Leistung, Zeitraum and
 * texts, created in that order by the constructor, which keeps typed properties for the first two.
 * Filling code adds one Leistung row per service through NewLeistungRow and AddLeistungRow, and
 * adds the covered period as Zeitraum rows. No relation joins the two tables, so the period is
 * read on its own, apart from the list.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Leistungsliste.
    /// </summary>
    public class Leistungsliste : DataSet
    {
        public Leistungsliste() : base("Leistungsliste")
        {
            Tables.Add(Leistung = new LeistungDataTable());
            Tables.Add(Zeitraum = new ZeitraumDataTable());
            Tables.Add(new TexteDataTable());
        }

        public LeistungDataTable Leistung { get; }
        public ZeitraumDataTable Zeitraum { get; }

        /// <summary>The table "Leistung".</summary>
        public class LeistungDataTable : TypedTable<LeistungRow>
        {
            public LeistungDataTable() : base("Leistung") { }
            public LeistungRow NewLeistungRow() => NewTypedRow();
            public void AddLeistungRow(LeistungRow row) => Rows.Add(row);
        }

        /// <summary>A row of the table "Leistung".</summary>
        public class LeistungRow : TypedRow
        {
            internal LeistungRow(DataRowBuilder builder) : base(builder) { }
            public string AnfangsZeit { get => Get<string>(); set => Set(value); }
            public string Bestanden { get => Get<string>(); set => Set(value); }
            public string Datum { get => Get<string>(); set => Set(value); }
            public string Dauer { get => Get<string>(); set => Set(value); }
            public string FahrzeugKlasse { get => Get<string>(); set => Set(value); }
            public string FahrzeugNr { get => Get<string>(); set => Set(value); }
            public string LehrerCode { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// LeistungID is the only integer column; money and duration columns such as Preis,
            /// Lohn, MwSt and Dauer are text, so they carry whatever formatting the filling code
            /// chose and cannot be summed without parsing first.
            /// </summary>
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public string LeistungKurz { get => Get<string>(); set => Set(value); }
            public string LeistungNr { get => Get<string>(); set => Set(value); }
            public string Lohn { get => Get<string>(); set => Set(value); }
            public string MwSt { get => Get<string>(); set => Set(value); }
            public string Preis { get => Get<string>(); set => Set(value); }
            public string Pruefer { get => Get<string>(); set => Set(value); }
            public string SchuelerCode { get => Get<string>(); set => Set(value); }
        }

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
            /// <summary>
            /// ZeitraumVon and ZeitraumBis are plain text too, so any check that the start comes
            /// before the end must happen before the row is filled.
            /// </summary>
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }
    }
}
