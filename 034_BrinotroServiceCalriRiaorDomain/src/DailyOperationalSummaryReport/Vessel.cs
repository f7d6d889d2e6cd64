/*
 * One entry for the Logistics.Vessels list. Name, type, purpose, crew and passenger counts are all
 * held as strings, so the counts are not checked as numbers here.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;
using System;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class Vessel
    {
        [Column("Name", 2, 5)]
        public string Name { get; set; }

        [Column("Type", 2, 5)]
        public string Type { get; set; }

        [Column("Purpose", 2, 5)]
        public string Purpose { get; set; }

        [Column("Total Crew", 2, 5)]
        public string TotalCrew { get; set; }

        [Column("Total Passenger", 2, 5)]
        public string TotalPassenger { get; set; }
    }
}
