using System.Diagnostics;
using System.Text.Json;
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

namespace Brinotro.Service.CalriRiaor.Domain.PIMSAndMETReport;

/// <summary>
/// Extracts one PIMS &amp; MET daily report from a PDF, publishes it to the message queue and
/// records a hashed trace of what was sent.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly PIMSAndMETReportConfigurations _pIMSAndMETReportConfigurations;
    private readonly IMessageQueueClient<PIMSAndMETReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IPDFReader _pDFReader;
    private readonly IVisionService _visionService;
    private readonly IVisionHelper _visionHelper;
    private readonly IPDFHelper _pDFHelper;
    private string _lastSection = string.Empty;

    public ReportExtractionService(ILogger<ReportExtractionService> logger,
                                   IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
                                   IUnitOfWork unitOfWork,
                                   IOptions<PIMSAndMETReportConfigurations> pIMSAndMETReportConfigurations,
                                   IMessageQueueClient<PIMSAndMETReport> messageQueueClient,
                                   IOptions<ExchangeConfigurations> exchangeConfigurations,
                                   IReportTraceService reportTraceService,
                                   IPDFReader pDFReader,
                                   IVisionService visionService,
                                   IVisionHelper visionHelper,
                                   IPDFHelper pDFHelper,
                                   IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, pIMSAndMETReportConfigurations.Value, workspaceService)
    {
        _pIMSAndMETReportConfigurations = pIMSAndMETReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _pDFReader = pDFReader;
        _visionService = visionService;
        _visionHelper = visionHelper;
        _pDFHelper = pDFHelper;
    }

    /// <summary>
    /// Returns null on success, or the exception message on any failure, so the caller sees a
    /// string instead of an exception.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var report = await ReadPIMSAndMETReportAsync(stream, filePath, cancellationToken);
            // The hash comes from the report before publishing, so the trace holds the content
            // that was actually sent.
            var hashedMessage = _reportTraceService.GenerateHashContent(report);

            await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, "PIMSAndMETReport", cancellationToken);

            // The trace is written only after PublishAsync completes; if publishing throws, no
            // Completed trace is stored.
            await _reportTraceService.UpsertReportTraceAsync(new()
            {
                ReportType = "PIMSAndMETReport",
                MessageIdentifier = report.Date!,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, nameof(ReadAsync));

            return ex.Message;
        }
        return null;
    }

    /// <summary>
    /// The file name must contain "PIMS &amp; MET" and also supplies the report date, so a renamed
    /// file is rejected or gets a wrong date.
    /// </summary>
    public async Task<PIMSAndMETReport> ReadPIMSAndMETReportAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        if (!filePath.Contains("PIMS & MET", StringComparison.OrdinalIgnoreCase))
        {
            throw new InvalidOperationException("Not file PIMSAndMETReport.");
        }

        var report = new PIMSAndMETReport
        {
            FilePath = filePath
        };
        // The date is the file name with the marker removed and trimmed, e.g. "PIMS & MET
        // 01-02.pdf" gives "01-02".
        report.Date = Path.GetFileNameWithoutExtension(filePath).Replace("PIMS & MET", string.Empty, StringComparison.OrdinalIgnoreCase).Trim();

        var isTextFile = false;
        TextAnnotationResult? textAnnotationResult = null;

        if (!_pIMSAndMETReportConfigurations.UseOCROnly)
        {
            // Import mode is needed here because ExtractPage copies pages out of the document.
            using var pdfDocument = PdfReader.Open(stream, PdfDocumentOpenMode.Import);
            var textBlocks = _pDFHelper.ExtractTextBlocks(pdfDocument.Pages[0]);
            // A first page with no text blocks counts as scanned and is sent to OCR instead.
            isTextFile = textBlocks.Count() > 0;
            if (isTextFile)
            {
                textAnnotationResult = new TextAnnotationResult
                {
                    TextBlocks = [.. textBlocks]
                };
            }
        }

        if (!isTextFile)
        {
            // The earlier PdfReader.Open left the stream at its end, so it is rewound before the
            // page is copied.
            stream.Position = 0;
            using Stream extractedPage = ExtractPage(stream, 0);
            textAnnotationResult = await _visionService.PDFTextAnnotationsDetectionAsync(new FileParameter(extractedPage, Path.GetFileName(filePath)), Provider.Microsoft, 1, cancellationToken);
            Debug.WriteLine(JsonSerializer.Serialize(textAnnotationResult));
        }

        _logger.LogInformation("DetectionResult={@DetectionResult}", textAnnotationResult);

        ReadPIMSAndMETReport(report, textAnnotationResult!, isTextFile);

        // The trunkline and diesel figures are only read from OCR documents; for text PDFs they
        // stay unset.
        if (!isTextFile)
        {
            stream.Position = 0;
            var totalPageCount = _pDFReader.GetPageCount(stream);
            // Page 0 has already been handled, so the scan starts at page 1.
            for (var i = 1; i < totalPageCount; i++)
            {
                // Each page read, each extraction and the end of each iteration rewinds the
                // stream, because every PDF call reads from the current position.
                stream.Position = 0;
                var pageContent = await _pDFReader.ReadSinglePageAsync(stream, i, "/CCITTFaxDecode");

                // Only pages naming Trunkline, Pressure and Export are OCRed, which saves one
                // vision call per unrelated page.
                if (pageContent.Contains("Trunkline", StringComparison.OrdinalIgnoreCase) && pageContent.Contains("Pressure", StringComparison.OrdinalIgnoreCase) && pageContent.Contains("Export", StringComparison.OrdinalIgnoreCase))
                {
                    stream.Position = 0;
                    using Stream extractedPage = ExtractPage(stream, i);
                    textAnnotationResult = await _visionService.PDFTextAnnotationsDetectionAsync(new FileParameter(extractedPage, Path.GetFileName(filePath)), Provider.Microsoft, 1, cancellationToken);
                    _logger.LogInformation("DetectionResult={@DetectionResult}", textAnnotationResult);

                    ReadHelangProduction(report, textAnnotationResult!);
                }

                stream.Position = 0;
            }
        }

        _logger.LogInformation("Report={@Report}", report);

        return report;
    }

    /// <summary>
    /// Fills ExportTrunklinePressure and DieselTankStockLevel from rows whose first cell holds the
    /// label.
    /// </summary>
    private PIMSAndMETReport ReadHelangProduction(PIMSAndMETReport report, TextAnnotationResult textAnnotationResult)
    {
        if (textAnnotationResult.Angle.HasValue)
        {
            // Rotating by the negative detected angle levels the blocks so that GetRows can group
            // them by vertical position.
            _visionHelper.Rotate(textAnnotationResult, -textAnnotationResult.Angle.Value);
        }

        foreach (var row in _visionHelper.GetRows(textAnnotationResult.TextBlocks, 20))
        {
            if (row[0].Text.Trim().Contains("Trunkline Pressure", StringComparison.OrdinalIgnoreCase))
            {
                report.ExportTrunklinePressure = GetSanitizedString(row[1]);
            }
            else if (row[0].Text.Trim().Contains("Lean Glyco", StringComparison.OrdinalIgnoreCase))
            {
                // The diesel value is the cell right after the "Diesel Tank" label in the "Lean
                // Glyco" row; if the label is the last cell no value is read.
                var foundItemIndex = row.FirstOrDefault(x => x.Text.Trim().Contains("Diesel Tank", StringComparison.OrdinalIgnoreCase));
                if (foundItemIndex != null && row.IndexOf(foundItemIndex) + 1 < row.Count)
                {
                    var dieselTankLevel = row[row.IndexOf(foundItemIndex) + 1];
                    // The "Ltr" unit is stripped first, because otherwise the value fails the
                    // decimal check and becomes null.
                    dieselTankLevel.Text = dieselTankLevel.Text.Replace("Ltr", "", StringComparison.OrdinalIgnoreCase);
                    report.DieselTankStockLevel = GetSanitizedString(dieselTankLevel);
                }
            }
        }

        return report;
    }

    /// <summary>
    /// After the "Daily Totals" row, each following row is one metric in a fixed order (case 0 to
    /// 12). The last four cells are streams 1 to 3 and a daily total.
    /// </summary>
    private PIMSAndMETReport ReadPIMSAndMETReport(PIMSAndMETReport report, TextAnnotationResult textAnnotationResult, bool isTextFile = false)
    {
        if (textAnnotationResult.Angle.HasValue)
        {
            _visionHelper.Rotate(textAnnotationResult, -textAnnotationResult.Angle.Value);
        }

        var rows = _visionHelper.GetRows(textAnnotationResult.TextBlocks, 20);
        var isDailyTotalsReached = false;
        var currentColumn = 0;
        for (var i = 0; i < rows.Count; i++)
        {
            if (isDailyTotalsReached)
            {
                var row = rows[i];
                if (isTextFile)
                {
                    // Text PDFs can have label-only rows in between; rows are skipped until one
                    // ends in a number. If none remains, reading stops.
                    while (!decimal.TryParse(row.Last().Text, out _))
                    {
                        if (++i >= rows.Count)
                        {
                            return report;
                        }
                        row = rows[i];
                    }
                }

                // Cells are indexed from the end of the row, so label cells of any width on the
                // left do not shift the values.
                var count = row.Count;
                switch (currentColumn)
                {
                    case 0:
                        report.GP_Mass_t_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Mass_t_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Mass_t_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 1:
                        report.GP_Vol_skm3_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Vol_skm3_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Vol_skm3_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 2:
                        report.GP_Energy_GJ_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Energy_GJ_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Energy_GJ_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 3:
                        report.GP_Mass_C1_C4_t_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Mass_C1_C4_t_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Mass_C1_C4_t_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 4:
                        report.GP_Mass_C5plus_kg_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Mass_C5plus_kg_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Mass_C5plus_kg_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 5:
                        report.GP_Std_Vol_C1_C4_skm3_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Std_Vol_C1_C4_skm3_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Std_Vol_C1_C4_skm3_Stream3 = GetSanitizedString(row[count - 2]);
                        // The daily total (the last cell) is kept only for C1-C4 standard volume,
                        // C5+ liquid barrels and C1-C4 MMBtu.
                        report.DailyTotalStdVolC1C4 = GetSanitizedString(row[count - 1]);
                        break;
                    case 6:
                        report.GP_Std_Vol_C5plus_skm3_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Std_Vol_C5plus_skm3_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Std_Vol_C5plus_skm3_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 7:
                        report.GP_Liq_Std_Vol_C5plus_sm3_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Liq_Std_Vol_C5plus_sm3_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Liq_Std_Vol_C5plus_sm3_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 8:
                        report.GP_Liq_Std_Vol_C5plus_bbl_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Liq_Std_Vol_C5plus_bbl_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Liq_Std_Vol_C5plus_bbl_Stream3 = GetSanitizedString(row[count - 2]);
                        report.DailyTotalLiqStdVolC5P = GetSanitizedString(row[count - 1]);
                        break;
                    case 9:
                        report.GP_Energy_C1_C4_GJ_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Energy_C1_C4_GJ_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Energy_C1_C4_GJ_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 10:
                        report.GP_Energy_C1_C4_Mbtu_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Energy_C1_C4_Mbtu_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Energy_C1_C4_Mbtu_Stream3 = GetSanitizedString(row[count - 2]);
                        report.DailyTotalEnergyC1C4 = GetSanitizedString(row[count - 1]);
                        break;
                    case 11:
                        report.GP_Energy_C5plus_GJ_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Energy_C5plus_GJ_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Energy_C5plus_GJ_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    case 12:
                        // In text PDFs this row's values start at the first cell, so they are read
                        // from the left.
                        if (isTextFile)
                        {
                            report.GP_Energy_C5plus_Mbtu_Stream1 = GetSanitizedString(row[0]);
                            report.GP_Energy_C5plus_Mbtu_Stream2 = GetSanitizedString(row[1]);
                            report.GP_Energy_C5plus_Mbtu_Stream3 = GetSanitizedString(row[2]);
                            break;
                        }

                        report.GP_Energy_C5plus_Mbtu_Stream1 = GetSanitizedString(row[count - 4]);
                        report.GP_Energy_C5plus_Mbtu_Stream2 = GetSanitizedString(row[count - 3]);
                        report.GP_Energy_C5plus_Mbtu_Stream3 = GetSanitizedString(row[count - 2]);
                        break;
                    default:
                        break;
                }
                // Rows after case 12 still advance the counter but fall to default and are
                // ignored.
                currentColumn++;
            }
            else if (rows[i][0].Text.Trim().Equals("Daily Totals", StringComparison.OrdinalIgnoreCase))
            {
                isDailyTotalsReached = true;
            }
        }
        return report;
    }

    /// <summary>
    /// Maps '@' to '0', drops spaces and turns ',' into '.'; anything that still does not parse as
    /// a decimal becomes null.
    /// </summary>
    private string? GetSanitizedString(TextBlock textBlock)
    {
        var str = textBlock.Text
                            .Replace("@", "0")
                            .Replace(" ", "")
                            .Replace(",", ".");

        var isDecimal = decimal.TryParse(str, out _);
        if (isDecimal)
        {
            return str;
        }

        return default;
    }

    private void GetHelangProductionData(PIMSAndMETReport report, string[] lines)
    {
        var index = 0;
        foreach (var line in lines)
        {
            if (line == null)
            {
                continue;
            }

            if (line.Trim().Contains("EXPORT TRUNKLINE PRESSURE", StringComparison.OrdinalIgnoreCase))
            {
                report.ExportTrunklinePressure = TryGetDecimalValue(lines, index, 3, "Pressure");
            }
            else if (line.Trim().Contains("DIESEL TANK", StringComparison.OrdinalIgnoreCase) || (report.DieselTankStockLevel == null && line.Trim().Contains("LTR", StringComparison.OrdinalIgnoreCase)))
            {
                report.DieselTankStockLevel = TryGetDecimalValue(lines, index, 3, "Level");
            }

            index++;
        }
    }

    /// <summary>
    /// Looks at up to deepLevel lines from index. The keyword applies only to the first line; later
    /// lines take any decimal.
    /// </summary>
    private string? TryGetDecimalValue(string[] inputs, int index, int deepLevel, string? keyword)
    {
        for (var i = 0; i < deepLevel; i++)
        {
            if (index + i < inputs.Length && TryGetDecimalValue(inputs[index + i], out var result, keyword))
            {
                return result;
            }

            keyword = default;
        }

        return default;
    }

    /// <summary>
    /// Returns the first decimal word at or after the word containing the keyword; with no keyword,
    /// the first decimal word in the line.
    /// </summary>
    private bool TryGetDecimalValue(string input, out string? result, string? keyword = null)
    {
        result = default;
        var arrays = input.Split(' ');
        var isKeyWordFound = false;
        foreach (var array in arrays)
        {
            if (array == null)
            {
                continue;
            }

            isKeyWordFound = isKeyWordFound || keyword == default || array.Contains(keyword, StringComparison.OrdinalIgnoreCase);

            if (isKeyWordFound
                && array != null
                && decimal.TryParse(array, out var result2))
            {
                result = array.Trim();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Unlike the overload above, a match only counts when the word's position in the split equals
    /// decimalIndex.
    /// </summary>
    private string? TryGetDecimalValue(string input, int decimalIndex, string? keyword = null)
    {
        string? result = default;
        var arrays = input.Split(' ');
        var isKeyWordFound = false;
        var foundIndex = 0;
        foreach (var array in arrays)
        {
            if (array == null)
            {
                continue;
            }

            isKeyWordFound = isKeyWordFound || keyword == default || array.Contains(keyword, StringComparison.OrdinalIgnoreCase);

            if (isKeyWordFound
                && array != null
                && decimal.TryParse(array, out var result2) && foundIndex == decimalIndex)
            {
                result = array.Trim();
                break;
            }
            foundIndex++;
        }

        return result;
    }

    /// <summary>
    /// Throws when currentIndex + targetIndex is outside input.
    /// </summary>
    private string? TryGetDecimalValue(string[] input, int currentIndex, int targetIndex)
    {
        string? result = default;
        if (decimal.TryParse(input[currentIndex + targetIndex], out var result2))
        {
            result = input[currentIndex + targetIndex].Trim();
        }

        return result;
    }

    /// <summary>
    /// Copies one page into a new single-page PDF in memory. The caller owns and disposes the
    /// returned stream.
    /// </summary>
    private Stream ExtractPage(Stream pdf, int pageIndex)
    {
        var ms = new MemoryStream();
        using (var inputDocument = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
        {
            using (var outputDocument = new PdfDocument())
            {
                outputDocument.AddPage(inputDocument.Pages[pageIndex]);
                outputDocument.Save(ms);
                // Saving does not rewind ms, so the returned stream is positioned at its end.
                return ms;
            }
        }
    }
}
