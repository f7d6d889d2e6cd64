/*
 * Gives the vendor daily progress report its own options type, adding nothing to
 * ReportConfigurationsBase.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using System.ComponentModel.DataAnnotations;

using Brinotro.Service.CalriRiaor.Domain.DataFiles;

public class VendorDailyProgressReportConfigurations : ReportConfigurationsBase
{
}
