using System.Collections.Generic;

namespace lorleRix.MVC.Models
{
    /// <summary>
    /// A list of IDs chosen in a form, e.g. the base classes of a new combined class.
    /// </summary>
    public class IntegerArrayModel
    {
        public List<int> Elemente { get; set; }
    }
}
