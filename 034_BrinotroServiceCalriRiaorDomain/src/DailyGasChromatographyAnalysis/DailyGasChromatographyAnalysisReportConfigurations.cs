/*
 * Gives the chromatography report its own options type; it adds nothing to
 * ReportConfigurationsBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis;

public class DailyGasChromatographyAnalysisReportConfigurations : ReportConfigurationsBase;
