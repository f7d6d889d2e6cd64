/*
 * Holds the licenses fetched for a contact ID, starting as an empty sequence rather than null.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrideNex.Desktop.Models
{
    public class GetLicensesModel
    {
        public GetLicensesModel()
        {
            Licenses = Enumerable.Empty<License>();
        }
        public IEnumerable<License> Licenses { get; set; }
    }
}
