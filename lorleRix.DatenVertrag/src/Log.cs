using System;
using System.ComponentModel.DataAnnotations;
using System.Runtime.Serialization;

namespace lorleRix.DatenVertrag
{
    /// <summary>
    /// Log entry of the school's database, as created by the Logging migration.
    /// </summary>
    public class Log
    {
        [DataMember]
        [Key]
        public int LogID { get; set; }

        /// <summary>
        /// Time stamp of the entry.
        /// </summary>
        [DataMember]
        public DateTime TS { get; set; }

        [DataMember]
        public int Type { get; set; }

        [DataMember]
        public string Text { get; set; }

        [DataMember]
        [Required]
        public string Message { get; set; }
    }
}
