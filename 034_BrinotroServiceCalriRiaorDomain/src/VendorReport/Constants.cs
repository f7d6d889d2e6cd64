/*
 * Holds the captions of a vendor report, several with trailing colons; TodaySummary uses a
 * typographic apostrophe, so text with a plain apostrophe will not equal it.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorReport
{
    public static class Constants
    {
        public const string Contractor = "CONTRACTOR";

        public const string Date = "DATE :";

        public const string TodaySummary = "TODAY’S WORK PROGRESS SUMMARY :";

        public const string TomorrowPlan = "PLAN FOR TOMORROW :";

        public const string ManhoursExposure = "MANHOURS EXPOSURE";
    }
}
