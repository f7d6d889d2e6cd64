/*
 * Holds the key highlight text from a report's daily activities, found by the label given in its
 * Column attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class DailyActivities
    {

        [Column("Key Highlight", 1, 5)]
        public string KeyHighlighs { get; set; }
    }
}
