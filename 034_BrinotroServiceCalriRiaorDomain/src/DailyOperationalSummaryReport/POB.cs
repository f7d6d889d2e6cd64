/*
 * Headcount figures from the summary report, each stored as the string found under its Column
 * label.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;
using System;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class POB
    {
        /// <summary>
        /// Malaysian is contained in the label Non Malaysian, and these two alone pass
        /// StringComparingMode.Equals.
        /// </summary>
        [Column("Malaysian", 1, 5, 0, StringComparingMode.Equals)]
        public string Malaysian { get; set; }

        [Column("Non Malaysian", 1, 5, 0, StringComparingMode.Equals)]
        public string NonMalaysian { get; set; }

        [Column("Total POB", 1, 5)]
        public string TotalPOB { get; set; }

        [Column("Max POB", 1, 5)]
        public string MaxPOB { get; set; }
    }
}
