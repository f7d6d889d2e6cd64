/*
 * Adds no members, so it carries exactly the settings of ReportConfigurationsBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;

public class DailyGasMeteringReportConfigurations : ReportConfigurationsBase;
