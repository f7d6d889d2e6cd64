/*
 * Holds string values for a degasser and two CPI trains, each with a reading and a status
 * property, plus three pumps with a single property each.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using System;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class ProducedWaterSeparationSystem
    {

        [Column("Degasser V-4200", 13, 13, 0, StringComparingMode.Contains, -1)]
        public string? DegasserV4200 { get; set; }

        /// <summary>
        /// The status attribute repeats the vessel header with second argument 15 in place of 13.
        /// </summary>
        [Column("Degasser V-4200", 13, 15, 0, StringComparingMode.Contains, -1)]
        public string? DegasserV4200Status { get; set; }

        [Column("CPI Train A V-4210", 13, 13, 0, StringComparingMode.Contains, -1)]
        public string? CPIV4210 { get; set; }

        [Column("CPI Train A V-4210", 13, 15, 0, StringComparingMode.Contains, -1)]
        public string? CPIV4210Status { get; set; }

        [Column("CPI Train B V-4220", 13, 13, 0, StringComparingMode.Contains, -1)]
        public string? CPIV4220 { get; set; }

        [Column("CPI Train B V-4220", 13, 15, 0, StringComparingMode.Contains, -1)]
        public string? CPIV4220Status { get; set; }

        /// <summary>
        /// The pump entries use Equals mode and the argument pair 8 and 9, unlike the vessel
        /// entries above them.
        /// </summary>
        [Column("P-6940", 8, 9, 0, StringComparingMode.Equals, -1)]
        public string? P6940 { get; set; }

        [Column("P-6950", 8, 9, 0, StringComparingMode.Equals, -1)]
        public string? P6950 { get; set; }

        [Column("P-6960", 8, 9, 0, StringComparingMode.Equals, -1)]
        public string? P6960 { get; set; }
    }
}
