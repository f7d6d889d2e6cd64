using System.ComponentModel.DataAnnotations;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;

namespace Brinotro.Service.CalriRiaor.Domain.HIPLabReports;

/// <summary>
/// Represents the configurations for HIP Lab report.
/// </summary>
public class HIPLabReportConfigurations : ReportConfigurationsBase
{
    /// <summary>
    /// Gets or sets upload folder
    /// </summary>
    public string? UploadFolder { get; set; }

    /// <summary>
    /// Gets or sets whether to use OCR only method.
    /// </summary>
    public bool UseOCROnly { get; set; } = true;
}
