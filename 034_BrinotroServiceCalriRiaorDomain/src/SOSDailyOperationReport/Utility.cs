/*
 * Holds utility equipment readings as strings: two hypochlorinator entries and a set of tagged
 * equipment entries. The entries are grouped by the integer argument pairs in their Column
 * attributes.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using System;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class Utility
    {
        /// <summary>
        /// These two use single-letter header texts and are the only entries here in Equals mode;
        /// the rest use Contains.
        /// </summary>
        [Column("A", 0, 5, 0, StringComparingMode.Equals, -1)]
        public string? HypochlorinatorA { get; set; }

        [Column("B", 0, 5, 0, StringComparingMode.Equals, -1)]
        public string? HypochlorinatorB { get; set; }

        [Column("P-5300", 7, 8, 0, StringComparingMode.Contains, -1)]
        public string? P5300 { get; set; }

        [Column("P-5310", 7, 8, 0, StringComparingMode.Contains, -1)]
        public string? P5310 { get; set; }

        [Column("A-5260 RO", 7, 8, 0, StringComparingMode.Contains, -1)]
        public string? A5260 { get; set; }

        [Column("P-4100", 0, 4, 0, StringComparingMode.Contains, -1)]
        public string? P4100 { get; set; }

        [Column("P-4105", 0, 4, 0, StringComparingMode.Contains, -1)]
        public string? P4105 { get; set; }

        [Column("P-4110", 0, 4, 0, StringComparingMode.Contains, -1)]
        public string? P4110 { get; set; }

        /// <summary>
        /// P-4115 and P-4120 use the pair 19 and 20, unlike P-4100 to P-4110 above, which use 0 and
        /// 4.
        /// </summary>
        [Column("P-4115", 19, 20, 0, StringComparingMode.Contains, -1)]
        public string? P4115 { get; set; }

        [Column("P-4120", 19, 20, 0, StringComparingMode.Contains, -1)]
        public string? P4120 { get; set; }

        /// <summary>
        /// The last two entries use their own pair, 17 and 18.
        /// </summary>
        [Column("A-5400", 17, 18, 0, StringComparingMode.Contains, -1)]
        public string? A5400 { get; set; }

        [Column("A-5430", 17, 18, 0, StringComparingMode.Contains, -1)]
        public string? A5430 { get; set; }
    }
}
