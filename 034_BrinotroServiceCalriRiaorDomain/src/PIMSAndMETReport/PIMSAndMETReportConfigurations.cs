/*
 * Adds an OCR-only switch, on by default, to the shared report settings.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.PIMSAndMETReport
{
    public class PIMSAndMETReportConfigurations : ReportConfigurationsBase
    {
        public bool UseOCROnly { get; set; } = true;

    }
}
