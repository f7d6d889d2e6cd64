/*
 * Report settings that extend ReportConfigurationsBase with an upload folder and a UseOCROnly
 * flag, which defaults to true.
 */
using System.Net.Mail;
using standardLibrary = Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary
{
    public class DailyReportSummaryReportConfigurations : standardLibrary.ReportConfigurationsBase
    {
        public string UploadFolder { get; set; }
        public bool UseOCROnly { get; set; } = true;
    }
}
