using System.ComponentModel.DataAnnotations;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;

namespace Brinotro.Service.CalriRiaor.Domain.LogFiles;

/// <summary>
/// Represents the configurations for log file.
/// </summary>
public class LogFileConfigurations : ReportConfigurationsBase
{

}
