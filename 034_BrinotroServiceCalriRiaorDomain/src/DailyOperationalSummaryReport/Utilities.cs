/*
 * Utilities section: bunkered diesel and used fuel gas, each the string found under its Column
 * label.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class Utilities
    {

        [Column("Bunkered Diesel", 1, 5)]
        public string BunkeredDiesel { get; set; }

        [Column("Used Fuel Gas", 1, 5)]
        public string UsedFuelGas { get; set; }
    }
}
