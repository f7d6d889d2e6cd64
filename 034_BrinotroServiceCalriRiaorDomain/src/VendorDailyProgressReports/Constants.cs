/*
 * Holds the headings of a vendor daily progress report in capitals with their letter prefixes,
 * such as "D.", plus the "Overall Work" caption.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports
{
    public static class Constants
    {
        public const string VendorDailyProgressReport = "VENDOR DAILY PROGRESS REPORT";

        public const string OverallWork = "Overall Work";

        public const string TodayWorkProgress = "D. TODAY'S WORK PROGRESS SUMMARY";

        public const string PlanForTomorrow = "E. PLAN FOR TOMORROW";

        public const string ManhourExposure = "F. MANHOURS EXPOSURE";
    }
}
