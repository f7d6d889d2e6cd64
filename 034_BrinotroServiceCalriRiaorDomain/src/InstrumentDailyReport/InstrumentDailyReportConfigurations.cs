using System.ComponentModel.DataAnnotations;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;

namespace Brinotro.Service.CalriRiaor.Domain.InstrumentDailyReport;

/// <summary>
/// Represents the configurations for Instrument Daily Report.
/// </summary>
public class InstrumentDailyReportConfigurations : ReportConfigurationsBase
{

}
