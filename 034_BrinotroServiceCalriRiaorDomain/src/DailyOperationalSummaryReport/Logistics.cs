/*
 * Logistics section: a flight count found by its label, plus a list of vessels. Vessels has no
 * Column attribute and starts as an empty list rather than null.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class Logistics
    {
        [Column("No of Flights", 1, 5)]
        public string NoOfFlights { get; set; }

        public ICollection<Vessel> Vessels { get; set; } = new List<Vessel>();
    }
}
