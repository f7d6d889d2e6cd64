/*
 * Chemical injection, water injection, gas injection and gas lift values, each a string located by
 * the label in its Column attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class InjectionAndLift
    {

        [Column("Chemical Injection Type", 1, 5)]
        public string ChemicalInjectionType { get; set; }

        [Column("Water Injection", 1, 5)]
        public string WaterInjection { get; set; }

        [Column("Gas Injection", 1, 5)]
        public string GasInjection { get; set; }

        [Column("Gas Lift", 1, 5)]
        public string GasLift { get; set; }
    }
}
