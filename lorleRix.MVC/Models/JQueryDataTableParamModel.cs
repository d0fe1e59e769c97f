namespace lorleRix.MVC.Models
{
    /// <summary>
    /// Paging parameters that a jQuery DataTables list sends with its server-side request.
    /// </summary>
    public class JQueryDataTableParamModel
    {
        /// <summary>
        /// Request counter, returned unchanged so the table can match the answer.
        /// </summary>
        public string sEcho { get; set; }

        /// <summary>
        /// Index of the first row to show.
        /// </summary>
        public int iDisplayStart { get; set; }

        /// <summary>
        /// Number of rows to show.
        /// </summary>
        public int iDisplayLength { get; set; }
    }
}
