/*
 * Groups a list of availability rows with a file path and a message identifier; the list starts
 * empty rather than null.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.AvailabilityAndReliabilityReport
{
    public class AvailabilityAndReliabilityReport
    {
        public string? FilePath { get; set; }
        public string? MessageIdentifier { get; set; }
        public List<AvailabilityAndReliability> AvailabilityAndReliabilityList { get; set; } = [];
    }
}
