/*
 * Keeps two stream status texts, a serial number and a next-sample value as strings, each tagged
 * with a Column attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class CondensateMetering
    {
        [Column("Stream 1", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string Stream1_Status { get; set; }

        [Column("Stream 2", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string Stream2_Status { get; set; }

        /// <summary>
        /// Serial No and Next Sample are the only entries in these report classes whose third
        /// integer is 1 rather than 0.
        /// </summary>
        [Column("Serial No", 2, 2, 1, StringComparingMode.Contains, -1)]
        public string SerialNo { get; set; }

        [Column("Next Sample", 6, 6, 1, StringComparingMode.Contains, -1)]
        public string NextSample { get; set; }
    }
}
