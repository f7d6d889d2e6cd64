namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary;

using Brinotro.Core.Domain.Fakers;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.Visions;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly DailyReportSummaryReportConfigurations _dailyReportSummaryReportConfigurations;
    private readonly IMessageQueueClient<DailyReportSummaryReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IPDFReader _pDFReader;
    private readonly IVisionService _visionService;
    private readonly IVisionHelper _visionHelper;
    private readonly IPDFHelper _pDFHelper;

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyReportSummaryReportConfigurations> dailyReportSummaryReportConfigurations,
        IMessageQueueClient<DailyReportSummaryReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IPDFReader pDFReader,
        IVisionService visionService,
        IVisionHelper visionHelper,
        IPDFHelper pDFHelper,
        IWorkspaceService workspaceService
        ) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, dailyReportSummaryReportConfigurations.Value, workspaceService)
    {
        _dailyReportSummaryReportConfigurations = dailyReportSummaryReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _pDFReader = pDFReader;
        _visionService = visionService;
        _visionHelper = visionHelper;
        _pDFHelper = pDFHelper;
    }

    /// <summary>
    /// Runs the whole read, publish and trace for one file. It returns null on success and the
    /// exception message on any failure, so callers must treat a non-null result as an error rather
    /// than as data. Nothing is rethrown.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var report = await ReadDailyReportSummaryReportAsync(stream, filePath);
            // The hash is taken from the fully built report before publishing, so the stored trace
            // describes exactly the content that was sent.
            var hashedMessage = _reportTraceService.GenerateHashContent(report);
            // The routing key is the report type name. Consumers bound to the exchange must use
            // that same key to receive these reports.
            await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, routingKey: nameof(DailyReportSummaryReport), cancellationToken);
            // The trace is written only after the publish returns. If publishing throws, no
            // Completed trace is recorded for this file.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = nameof(DailyReportSummaryReport),
                MessageIdentifier = $"{filePath}-{nameof(DailyReportSummaryReport)}_{report.Date}",
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "ReadAsync");
            return ex.Message;
        }
        return null;
    }

    /// <summary>
    /// Builds one report from every page of the PDF. All pages write into the same report object,
    /// so a field found on a later page overwrites the value from an earlier page. A field never
    /// found stays at its default.
    /// </summary>
    public async Task<DailyReportSummaryReport> ReadDailyReportSummaryReportAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        var report = new DailyReportSummaryReport { FilePath = filePath };
        var dateFileName = Path.GetFileNameWithoutExtension(filePath);
        // The date is whatever is left of the file name after the fixed prefix is removed and the
        // rest is trimmed. A file without that prefix keeps its whole name as the date. The text
        // is not parsed or checked.
        report.Date = dateFileName.Replace("FPSO Helang Metering", string.Empty).Trim();

        var isTextFile = false;
        TextAnnotationResult p = null;
        // Getting the page count reads the stream, and so does each page extraction. That is why
        // the position is reset to zero before every extraction.
        var totalPageCount = _pDFReader.GetPageCount(stream);
        for (int i = 0; i < totalPageCount; i++)
        {
            stream.Position = 0;
            // Each page is copied into its own single-page PDF before recognition. The copy is
            // disposed at the end of each loop pass.
            using var extractedPage = ExtractPage(stream, i);
            p = await _visionService.PDFTextAnnotationsDetectionAsync(new FileParameter(extractedPage, Path.GetFileName(filePath)),
                provider: Provider.Microsoft, cancellationToken: cancellationToken);
            _logger.LogInformation($"{nameof(DailyReportSummaryReport)} FilePath={{FilePath}} PageNumber={{PageNumber}} DetectionResult={{@DetectionResult}}",
                filePath, i + 1, p);

            // Section flags are local to the called method, so they start cleared for every page.
            // Rows on a page that come before its first section header are ignored, even if the
            // previous page ended inside a section.
            ReadDailyReportSummaryReport(report, p, isTextFile);
        }

        _logger.LogInformation($"Done extract {nameof(DailyReportSummaryReport)} Report={{@Report}}", report);

        return report;
    }

    /// <summary>
    /// Parses one page of recognized text into the report. A label cell selects the field group,
    /// and the cells to its right hold the values. For most rows these are meter run 4601, meter
    /// run 4602 and then the station total. The report passed in is changed in place and also
    /// returned.
    /// </summary>
    public DailyReportSummaryReport ReadDailyReportSummaryReport(DailyReportSummaryReport report, TextAnnotationResult textAnnotationResult, bool isTextFile = false)
    {
        // The text blocks are rotated back by the detected angle so that blocks on one visual line
        // end up in the same row when rows are grouped.
        if (textAnnotationResult.Angle != null)
        {
            _visionHelper.Rotate(textAnnotationResult, -1 * textAnnotationResult.Angle.Value);
        }
        var rows = _visionHelper.GetRows(textAnnotationResult.TextBlocks, 20);
        _logger.LogInformation("Rows={@Rows}", rows);

        // Define boundary
        var periodTotalSection = false;
        var flowAveragesSection = false;
        var flowWeightedAceragesSection = false;
        var gasCompositionAveragesSection = false;
        var cumulativeTotalsSection = false;
        var gasCompositionAverageseMassSection = false;
        var totalCompositionCalculationSection = false;

        for (int rowIndex = 0; rowIndex < rows.Count; rowIndex++)
        {
            var currentRow = rows[rowIndex];
            for (int colIndex = 0; colIndex < currentRow.Count; colIndex++)
            {
                var currentText = currentRow[colIndex].Text;
                var nextText = currentRow.Count > colIndex + 1 ? currentRow[colIndex + 1].Text : string.Empty;
                // The section check runs on every cell before the label checks. So a header cell
                // that shares a row with data switches the section first, and the cells after it
                // are read under the new section.
                GetSection(ref periodTotalSection, ref flowAveragesSection, ref flowWeightedAceragesSection, ref gasCompositionAveragesSection,
                    ref cumulativeTotalsSection, ref gasCompositionAverageseMassSection, ref totalCompositionCalculationSection, currentText, nextText);
                // Label matches ignore case, but header matches in GetSection are exact. A header
                // recognized with different casing does not switch the section.
                if (periodTotalSection)
                {
                    if (currentRow[colIndex].Text.Equals("Gross Volume", StringComparison.OrdinalIgnoreCase))
                    {
                        // The value indexes count cells after the label. They rely on the label
                        // being one cell with values in the next three cells. GetSanitizedString
                        // returns null when a cell is missing or not numeric.
                        report.PeriodTotalGrossVolume_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalGrossVolume_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalGrossVolume_Station = GetSanitizedString(currentRow, colIndex + 3);
                        // The break stops the scan of this row once a label matches, so value
                        // cells are never tested as labels or headers.
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Metric)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.PeriodTotalStandardVolume_Metric_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalStandardVolume_Metric_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalStandardVolume_Metric_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Imperial)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.PeriodTotalStandardVolume_Imperial_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalStandardVolume_Imperial_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalStandardVolume_Imperial_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Mass", StringComparison.OrdinalIgnoreCase))
                    {
                        report.PeriodTotalMass_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalMass_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalMass_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Energy", StringComparison.OrdinalIgnoreCase) &&
                        currentRow.Last().Text.Equals("GJ", StringComparison.OrdinalIgnoreCase))
                    {
                        report.PeriodTotalEnergy_4601_GJ = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalEnergy_4602_GJ = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalEnergy_Station_GJ = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Energy", StringComparison.OrdinalIgnoreCase) &&
                        currentRow.Last().Text.Equals("MMBTU", StringComparison.OrdinalIgnoreCase))
                    {
                        report.PeriodTotalEnergy_4601_MMBTU = GetSanitizedString(currentRow, colIndex + 1);
                        report.PeriodTotalEnergy_4602_MMBTU = GetSanitizedString(currentRow, colIndex + 2);
                        report.PeriodTotalEnergy_Station_MMBTU = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    // This continue only moves on to the next cell. An unmatched cell in this
                    // section never falls through to the checks of other sections.
                    continue;
                }
                if (flowAveragesSection)
                {
                    if (currentRow[colIndex].Text.Equals("Gross Volume", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowAveragesGrossVolume_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowAveragesGrossVolume_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowAveragesGrossVolume_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Metric)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowAveragesStandardVolume_Metric_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowAveragesStandardVolume_Metric_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowAveragesStandardVolume_Metric_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Imperial)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowAveragesStandardVolume_Imperial_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowAveragesStandardVolume_Imperial_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowAveragesStandardVolume_Imperial_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Mass", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowAveragesMass_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowAveragesMass_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowAveragesMass_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Energy", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowAveragesEnergy_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowAveragesEnergy_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowAveragesEnergy_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    continue;
                }
                if (flowWeightedAceragesSection)
                {
                    if (currentRow[colIndex].Text.Equals("Differential Pressure", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesDifferentialPressure_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesDifferentialPressure_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesDifferentialPressure_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Pressure", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesPressure_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesPressure_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesPressure_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Temperature", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesTemperature_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesTemperature_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesTemperature_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Line Density", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesLineDensity_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesLineDensity_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesLineDensity_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Base Density", StringComparison.OrdinalIgnoreCase) &&
                        currentRow.Last().Text.Equals("kg/Sm³", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesBaseDensity_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesBaseDensity_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesBaseDensity_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Heating Value", StringComparison.OrdinalIgnoreCase) &&
                        currentRow.Last().Text.Equals("MJ/kg", StringComparison.OrdinalIgnoreCase))
                    {
                        report.FlowWeightedAveragesHeatingValue_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.FlowWeightedAveragesHeatingValue_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.FlowWeightedAveragesHeatingValue_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    continue;
                }
                if (gasCompositionAveragesSection)
                {
                    if (currentRow[colIndex].Text.Equals("Methane (C1)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesMethane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesMethane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesMethane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Ethane (C2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesEthane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesEthane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesEthane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Propane (C3)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesPropane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesPropane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesPropane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("i-Butane (iC4)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesiButane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesiButane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesiButane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Butane (nC4)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesnButane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesnButane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesnButane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("i-Pentane (iC5)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesiPentane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesiPentane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesiPentane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Pentane (nC5)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesnPentane_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesnPentane_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesnPentane_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Hexaneplus (C6+)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesHexaneplus_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesHexaneplus_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesHexaneplus_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Nitrogen (N2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesNitrogen_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesNitrogen_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesNitrogen_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Carbon Dioxide (CO2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GasCompositionAveragesCarbonDioxide_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.GasCompositionAveragesCarbonDioxide_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.GasCompositionAveragesCarbonDioxide_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    continue;
                }
                if (cumulativeTotalsSection)
                {
                    if (currentRow[colIndex].Text.Equals("Gross Volume", StringComparison.OrdinalIgnoreCase))
                    {
                        report.CumulativeTotalsGrossVolume_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.CumulativeTotalsGrossVolume_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.CumulativeTotalsGrossVolume_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Metric)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.CumulativeTotalsStandardVolume_Metric_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.CumulativeTotalsStandardVolume_Metric_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.CumulativeTotalsStandardVolume_Metric_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Standard Volume (Imperial)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.CumulativeTotalsStandardVolume_Imperial_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.CumulativeTotalsStandardVolume_Imperial_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.CumulativeTotalsStandardVolume_Imperial_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Mass", StringComparison.OrdinalIgnoreCase))
                    {
                        report.CumulativeTotalsMass_4601 = GetSanitizedString(currentRow, colIndex + 1);
                        report.CumulativeTotalsMass_4602 = GetSanitizedString(currentRow, colIndex + 2);
                        report.CumulativeTotalsMass_Station = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Energy", StringComparison.OrdinalIgnoreCase) &&
                        currentRow.Last().Text.Equals("GJ", StringComparison.OrdinalIgnoreCase))
                    {
                        report.CumulativeTotalsEnergy_4601_GJ = GetSanitizedString(currentRow, colIndex + 1);
                        report.CumulativeTotalsEnergy_4602_GJ = GetSanitizedString(currentRow, colIndex + 2);
                        report.CumulativeTotalsEnergy_Station_GJ = GetSanitizedString(currentRow, colIndex + 3);
                        break;
                    }
                    continue;
                }
                // The mass composition table has five value cells per row: mass and mass total for
                // 4601, the same pair for 4602, and then the station value.
                if (gasCompositionAverageseMassSection)
                {
                    if (currentRow[colIndex].Text.Equals("Methane (C1)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_C1_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_C1_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_C1_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_C1_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_C1_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Ethane (C2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_C2_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_C2_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_C2_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_C2_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_C2_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Propane (C3)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_C3_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_C3_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_C3_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_C3_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_C3_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("i-Butane (iC4)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_iC4_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_iC4_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_iC4_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_iC4_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_iC4_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Butane (nC4)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC4_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC4_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC4_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC4_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC4_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("i-Pentane (iC5)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_iC5_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_iC5_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_iC5_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_iC5_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_iC5_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Pentane (nC5)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC5_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC5_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC5_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC5_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC5_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Hexane (nC6)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC6_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC6_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC6_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC6_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC6_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Heptane (nC7)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC7_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC7_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC7_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC7_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC7_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Octane (nC8)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC8_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC8_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC8_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC8_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC8_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Nonane (nC9)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC9_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC9_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC9_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC9_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC9_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("n-Decane (nC10)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_nC10_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_nC10_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_nC10_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_nC10_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_nC10_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Nitrogen (N2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_N2_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_N2_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_N2_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_N2_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_N2_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Carbon Dioxide (CO2)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_CO2_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_CO2_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_CO2_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_CO2_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_CO2_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Total", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_Total_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_Total_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_Total_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_Total_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_Total_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("Pentanes+ (C5+)", StringComparison.OrdinalIgnoreCase))
                    {
                        report.GCA_C5Plus_4601_Mass = GetSanitizedString(currentRow, colIndex + 1);
                        report.GCA_C5Plus_4601_MassTotal = GetSanitizedString(currentRow, colIndex + 2);
                        report.GCA_C5Plus_4602_Mass = GetSanitizedString(currentRow, colIndex + 3);
                        report.GCA_C5Plus_4602_MassTotal = GetSanitizedString(currentRow, colIndex + 4);
                        report.GCA_C5Plus_Station = GetSanitizedString(currentRow, colIndex + 5);
                        break;
                    }
                    continue;
                }
                // In these rows the cell right after the label is the unit and picks the field
                // set. Values are read from cells 2, 5 and 6 after the label, and cells 3 and 4
                // are never read.
                if (totalCompositionCalculationSection)
                {
                    // The unit cell is read directly, so a cell with nothing after it is skipped.
                    if (colIndex + 1 >= currentRow.Count)
                    {
                        continue;
                    }
                    if (currentRow[colIndex].Text.Equals("C1 - C4", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("Tonne", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C1C4_Tonne_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C1C4_Tonne_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C1C4_Tonne_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C1 - C4", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("GJ", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C1C4_GJ_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C1C4_GJ_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C1C4_GJ_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C1 - C4", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("MMBTU", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C1C4_MMBtu_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C1C4_MMBtu_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C1C4_MMBtu_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C1 - C4", StringComparison.OrdinalIgnoreCase) &&
                        (currentRow[colIndex + 1].Text.Equals("kSm3", StringComparison.OrdinalIgnoreCase) || currentRow[colIndex + 1].Text.Equals("«Sm3", StringComparison.OrdinalIgnoreCase)))
                    {
                        report.TotalCompositionCalculation_C1C4_kSm3_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C1C4_kSm3_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C1C4_kSm3_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C1 - C4", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("MMscf", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C1C4_MMscf_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C1C4_MMscf_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C1C4_MMscf_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C5+", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("Tonne", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C5Plus_Tonne_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C5Plus_Tonne_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C5Plus_Tonne_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C5+", StringComparison.OrdinalIgnoreCase) &&
                        (currentRow[colIndex + 1].Text.Equals("kSm3", StringComparison.OrdinalIgnoreCase) || currentRow[colIndex + 1].Text.Equals("«Sm3", StringComparison.OrdinalIgnoreCase)))
                    {
                        report.TotalCompositionCalculation_C5Plus_kSm3_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C5Plus_kSm3_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C5Plus_kSm3_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    else if (currentRow[colIndex].Text.Equals("C5+", StringComparison.OrdinalIgnoreCase) &&
                        currentRow[colIndex + 1].Text.Equals("Stb", StringComparison.OrdinalIgnoreCase))
                    {
                        report.TotalCompositionCalculation_C5Plus_Stb_4601 = GetSanitizedString(currentRow, colIndex + 2);
                        report.TotalCompositionCalculation_C5Plus_Stb_4602 = GetSanitizedString(currentRow, colIndex + 5);
                        report.TotalCompositionCalculation_C5Plus_Stb_Station = GetSanitizedString(currentRow, colIndex + 6);
                        break;
                    }
                    continue;
                }
            }
        }
        return report;
    }

    /// <summary>
    /// Switches the active section when the current cell is one of the known header texts. Any
    /// other text leaves every flag as it was. Matching is exact and case-sensitive.
    /// </summary>
    private void GetSection(
                ref bool periodTotalSection,
                ref bool flowAveragesSection,
                ref bool flowWeightedAceragesSection,
                ref bool gasCompositionAveragesSection,
                ref bool cumulativeTotalsSection,
                ref bool gasCompositionAverageseMassSection,
                ref bool totalCompositionCalculationSection,
                string currentText,
                string nextText)
    {
        switch (currentText)
        {
            case "Period Total":
                periodTotalSection = true;
                flowAveragesSection = false;
                flowWeightedAceragesSection = false;
                gasCompositionAveragesSection = false;
                cumulativeTotalsSection = false;
                gasCompositionAverageseMassSection = false;
                totalCompositionCalculationSection = false;
                return;
            case "Flow Averages":
                periodTotalSection = false;
                flowAveragesSection = true;
                flowWeightedAceragesSection = false;
                gasCompositionAveragesSection = false;
                cumulativeTotalsSection = false;
                gasCompositionAverageseMassSection = false;
                totalCompositionCalculationSection = false;
                return;
            case "Flow Weighted Averages":
                periodTotalSection = false;
                flowAveragesSection = false;
                flowWeightedAceragesSection = true;
                gasCompositionAveragesSection = false;
                cumulativeTotalsSection = false;
                gasCompositionAverageseMassSection = false;
                totalCompositionCalculationSection = false;
                return;
            // The same header text begins two different tables. When the next cell in the row is
            // "Mass(%)", the mass table is selected; otherwise the plain composition table is.
            // When the header is the last cell, the next text is empty, so the plain table is
            // chosen.
            case "Gas Composition Averages":
                periodTotalSection = false;
                flowAveragesSection = false;
                flowWeightedAceragesSection = false;
                gasCompositionAveragesSection = !nextText.Equals("Mass(%)", StringComparison.OrdinalIgnoreCase);
                cumulativeTotalsSection = false;
                gasCompositionAverageseMassSection = nextText.Equals("Mass(%)", StringComparison.OrdinalIgnoreCase);
                totalCompositionCalculationSection = false;
                return;
            case "Cumulative Totals":
                periodTotalSection = false;
                flowAveragesSection = false;
                flowWeightedAceragesSection = false;
                gasCompositionAveragesSection = false;
                cumulativeTotalsSection = true;
                gasCompositionAverageseMassSection = false;
                totalCompositionCalculationSection = false;
                return;
            case "Total Composition Calculation":
                periodTotalSection = false;
                flowAveragesSection = false;
                flowWeightedAceragesSection = false;
                gasCompositionAveragesSection = false;
                cumulativeTotalsSection = false;
                gasCompositionAverageseMassSection = false;
                totalCompositionCalculationSection = true;
                return;
            default:
                return;
        }
    }

    /// <summary>
    /// Returns the cleaned numeric text of one value, or null. The index counts tokens in the row
    /// after it is rebuilt, not the original cells. The rebuild removes spaces so that each value
    /// becomes a single token.
    /// </summary>
    private string GetSanitizedString(List<TextBlock> row, int index)
    {
        List<string> rowTexts = row.Select(x => x.Text).ToList();
        for (int i = 0; i < rowTexts.Count; i++)
        {
            // Hard code for some PDF contain number + space  
            if (i == 0)
            {
                rowTexts[i] = rowTexts[i].Replace(" ", "");
            }
            // A cell with two parts, such as "1 234", is left as it is, so it splits into two
            // tokens and shifts the indexes of the cells that follow.
            if (rowTexts[i].Contains(" "))
            {
                var splitRowText = rowTexts[i].Split(" ").ToList();
                // For three or more parts, the first part stays apart when it is numeric and the
                // rest are joined together. For example, "12 345 678" becomes "12 345678".
                // Otherwise all the parts are joined with no spaces.
                if (splitRowText.Count() > 2)
                {
                    var firstNumberValue = splitRowText[0];
                    if (decimal.TryParse(firstNumberValue, out decimal numericalFirstNumberValue))
                    {
                        // Remove the first element  
                        splitRowText.RemoveAt(0);
                        var joined = string.Join("", splitRowText);
                        rowTexts[i] = firstNumberValue + " " + joined;
                    }
                    else
                    {
                        rowTexts[i] = string.Join("", splitRowText);
                    }

                }
            }
        }
        // The cells are joined with spaces and split again. For example, ["Gross
        // Volume","100.5","200.1","300.6"] gives GrossVolume, 100.5, 200.1 and 300.6, and index 1
        // returns "100.5".
        var fullRow = string.Join(" ", rowTexts);
        var splitTexts = fullRow.Split(" ");
        var correctString = string.Empty;
        try
        {
            // "@" is read as the digit zero and "," as the decimal point. Text is returned only if
            // it then parses as a decimal.
            correctString = splitTexts[index].Replace("@", "0").Replace(" ", "").Replace(",", ".");
            if (decimal.TryParse(correctString, out decimal deme))
                return correctString;
        }
        catch (Exception ex)
        {
            // An index past the last token throws here and is only logged, and null is returned.
            // Missing values therefore leave report fields null instead of failing the file.
            _logger.LogError(ex, "Method={Method} Error happen when getting decimal string Message={Message}", nameof(GetSanitizedString), ex.Message);
        }
        return null;
    }

    /// <summary>
    /// Copies one page into a new single-page PDF held in memory. The caller owns and disposes the
    /// returned stream.
    /// </summary>
    private Stream ExtractPage(Stream pdf, int pageIndex)
    {
        // PdfSharp only lets pages be copied into another document when the source is opened in
        // Import mode. The source document is disposed when this method returns, after the save.
        using var sourceDocument = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        using PdfDocument pdfDocument = new();
        pdfDocument.AddPage(sourceDocument.Pages[pageIndex]);
        var stream = new MemoryStream();
        // Saving leaves the stream position where the write ended. It is not rewound here.
        pdfDocument.Save(stream);
        return stream;
    }
}
