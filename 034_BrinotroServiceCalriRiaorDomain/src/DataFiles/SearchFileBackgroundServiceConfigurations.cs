/*
 * Settings for the search loop: seconds between passes and a combined daily report folder path.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class SearchFileBackgroundServiceConfigurations
    {
        public int DelayInSeconds { get; set; }
        public string CombinedDailyReportFolder { get; set; }
    }
}
