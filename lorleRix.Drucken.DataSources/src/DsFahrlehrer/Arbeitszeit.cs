/*
 * Holds the data for a working-time printout in a Zeitraum table and a Leistung table, plus a
 * texts table. The Zeitraum table holds the start and end of a period, and the Leistung rows carry
 * a service, a count, durations and a driving instructor. Rows in both tables are created, filled
 * and added through the typed New and Add methods, and the two tables share no columns.
 */
using System.Data;

namespace lorleRix.Drucken.DataSources.DsFahrlehrer
{
    /// <summary>
    /// Typed data set for printing, with only the tables and columns that the printing code uses.
    /// Filled by lorleRix.Logik.Drucken.Arbeitszeit.
    /// </summary>
    public class Arbeitszeit : DataSet
    {
        /// <summary>
        /// Zeitraum, Leistung and the texts table are added in that order, and only the first two
        /// get properties.
        /// </summary>
        public Arbeitszeit() : base("Arbeitszeit")
        {
            Tables.Add(Zeitraum = new ZeitraumDataTable());
            Tables.Add(Leistung = new LeistungDataTable());
            Tables.Add(new TexteDataTable());
        }

        public ZeitraumDataTable Zeitraum { get; }
        public LeistungDataTable Leistung { get; }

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
            /// The period bounds are strings, so they print exactly as written and cannot be
            /// compared as dates within this set.
            /// </summary>
            public string ZeitraumVon { get => Get<string>(); set => Set(value); }
            public string ZeitraumBis { get => Get<string>(); set => Set(value); }
        }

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
            /// <summary>
            /// Anzahl and Dauer are int while DauerAngeglichen is double, so the adjusted duration
            /// can hold fractions such as 1.5 that Dauer cannot.
            /// </summary>
            public int Anzahl { get => Get<int>(); set => Set(value); }
            public string Beschreibung { get => Get<string>(); set => Set(value); }
            public double DauerAngeglichen { get => Get<double>(); set => Set(value); }
            public int Dauer { get => Get<int>(); set => Set(value); }
            public string Fahrlehrer { get => Get<string>(); set => Set(value); }
            /// <summary>
            /// Each row carries both FahrlehrerID and the instructor's name as a plain string, so
            /// the two must be set consistently by the caller.
            /// </summary>
            public int FahrlehrerID { get => Get<int>(); set => Set(value); }
            public int LeistungID { get => Get<int>(); set => Set(value); }
            public string LeistungKurz { get => Get<string>(); set => Set(value); }
        }
    }
}
