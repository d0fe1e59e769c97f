using System.Data;

namespace lorleRix.Drucken.DataSources
{
    /// <summary>
    /// The letterhead table "Texte" of the printing data sets, which DruckenBase.AddTexteRow fills
    /// by column name: the school's texts, its logo and the key (TextID, ParentID) that ties the
    /// row to the printed records.
    /// </summary>
    public class TexteDataTable : DataTable
    {
        public TexteDataTable() : base("Texte")
        {
            Columns.Add("TextID", typeof(int));
            Columns.Add("ParentID", typeof(int));
            Columns.Add("Logo", typeof(byte[]));
            string[] texte =
            {
                "FSKennziffer", "Steuernummer", "Kopf_1", "Kopf_2", "Kopf_3", "Kopf_4", "Kopf_5", "Kopf_6", "Kopf_7", "Kopf_8",
                "Agb", "Ausbildungsauftrag", "RechnungFuss", "Teilrechnung", "Gesamtrechnung", "GesamtrechnungSepaMandat",
                "MahnungKopf_1", "MahnungKopf_2", "MahnungKopf_3", "MahnungFuss_1", "MahnungFuss_2", "MahnungFuss_3",
                "Absender", "OrtDatum", "AbsenderBlock"
            };
            foreach (string name in texte)
            {
                Columns.Add(name, typeof(string));
            }
        }
    }
}
