/*
 * Root object for one daily operational summary report. Header fields are plain strings tagged
 * with Column attributes that give the label text to look for, along with integer arguments. Each
 * report section is a separate object created empty when the report is constructed, so code that
 * fills it can write straight into nested properties without first creating them.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;
using System;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class DailyOperationalSummaryReport
    {
        /// <summary>
        /// FilePath has no Column attribute and no initializer, so it stays null until a caller
        /// sets it.
        /// </summary>
        public string FilePath { get; set; }

        [Column("Submission Date:", 1, 2)]
        public string SubmissionDate { get; set; }

        [Column("Report Start Date:", 1, 2)]
        public string ReportStartDate { get; set; }

        [Column("Report End Date:", 1, 2)]
        public string ReportEndDate { get; set; }

        [Column("Operator:", 1, 2)]
        public string Operator { get; set; }

        [Column("Last Updated:", 5, 6)]
        public string LastUpdated { get; set; }

        [Column("Version:", 5, 6)]
        public string Version { get; set; }

        [Column("Contact Person", 1, 5)]
        public string ContactPerson { get; set; }

        public HealthSafetyAndEnvironment HealthSafetyAndEnvironment { get; set; } = new HealthSafetyAndEnvironment();

        public FlareAndVent FlareAndVent { get; set; } = new FlareAndVent();

        public Production Production { get; set; } = new Production();

        public InjectionAndLift InjectionAndLift { get; set; } = new InjectionAndLift();

        public UPDAndRemarks UPDAndRemarks { get; set; } = new UPDAndRemarks();

        public PDAndRemarks PDAndRemarks { get; set; } = new PDAndRemarks();

        public DailyActivities DailyActivities { get; set; } = new DailyActivities();

        public POB POB { get; set; } = new POB();

        public Logistics Logistics { get; set; } = new Logistics();

        public Utilities Utilities { get; set; } = new Utilities();
    }
}
