/*
 * Holds text values for four generators as pairs of string properties. In each pair, both Column
 * attributes share the header text and comparing mode. They differ only in the second integer
 * argument: 0 for the reading and 2 for the status.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class PowerGeneration
    {

        [Column("TG-A 7500 (New engine)", 0, 0, 0, StringComparingMode.Contains, -1)]
        public string? TGA7500 { get; set; }

        /// <summary>
        /// The status entry repeats the reading's header with 2 in place of 0, so editing one
        /// header without the other breaks the pair.
        /// </summary>
        [Column("TG-A 7500 (New engine)", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string? TGA7500_Status { get; set; }

        [Column("TG-B 7550 (New engine)", 0, 0, 0, StringComparingMode.Contains, -1)]
        public string? TGB7550 { get; set; }

        [Column("TG-B 7550 (New engine)", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string? TGB7550_Status { get; set; }

        [Column("TG-C 7600 (New engine)", 0, 0, 0, StringComparingMode.Contains, -1)]
        public string? TGC7600 { get; set; }

        [Column("TG-C 7600 (New engine)", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string? TGC7600_Status { get; set; }

        [Column("G-7700", 0, 0, 0, StringComparingMode.Contains, -1)]
        public string? G7700 { get; set; }

        [Column("G-7700", 0, 2, 0, StringComparingMode.Contains, -1)]
        public string? G7700_Status { get; set; }
    }
}
