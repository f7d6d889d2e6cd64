/*
 * Vendor report options type; it adds nothing to ReportConfigurationsBase.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorReport;

using System.ComponentModel.DataAnnotations;

using Brinotro.Service.CalriRiaor.Domain.DataFiles;

public class VendorReportConfigurations: ReportConfigurationsBase
{
}
