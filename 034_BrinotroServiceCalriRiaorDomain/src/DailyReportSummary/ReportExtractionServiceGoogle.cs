using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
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

namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary
{
    /// <summary>
    /// Turns each page of a daily gas metering PDF into text blocks through the vision service and
    /// fills a DailyReportSummaryReport section by section. It keeps parsing state (current section
    /// and header rows) in fields, so one instance must not read two files at the same time.
    /// </summary>
    public class ReportExtractionServiceGoogle : ReportExtractionServiceBase
    {
        private readonly DailyReportSummaryReportConfigurations _dailyReportSummaryReportConfigurations;
        private readonly IMessageQueueClient<DailyReportSummaryReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        private readonly IReportTraceService _reportTraceService;
        private readonly IPDFReader _pDFReader;
        private readonly IVisionService _visionService;
        private readonly IVisionHelper _visionHelper;
        private readonly IPDFHelper _pDFHelper;

        /// <summary>
        /// Set by GetSection when a section title row is seen. It is never reset per file or per
        /// page, so a section that starts on one page continues into the rows of the next page
        /// until another title row appears.
        /// </summary>
        private Section currentSection;
        /// <summary>
        /// The title row of the current section. Value columns are found by matching header text in
        /// this row. Its blocks' X positions then decide which cells belong to which column.
        /// </summary>
        private List<TextBlock> HeaderRow { get; set; } = [];
        /// <summary>
        /// Collects header blocks for the TotalCompositionCalculation section across several rows.
        /// It is cleared at the start of each file.
        /// </summary>
        private List<TextBlock> Header2Row { get; set; } = [];

        public ReportExtractionServiceGoogle(ILogger<ReportExtractionService> logger,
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
            IWorkspaceService workspaceService) : base(logger,
                processDataFileBackgroundServiceConfigurations,
                unitOfWork,
                dailyReportSummaryReportConfigurations.Value,
                workspaceService)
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
        /// Returns null on success or the exception message on failure. Any error from extraction,
        /// date parsing, upload, publish or tracing is logged and reported this way, and is never
        /// rethrown.
        /// </summary>
        protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                DailyReportSummaryReport report = await ReadDailyReportSummaryReportAsync(stream, filePath, cancellationToken);

                // The hash is taken before the workspace file id is set on the report, so the id
                // is not part of the content hash.
                byte[] hashedMessage = _reportTraceService.GenerateHashContent(report);

                // Rewinds the stream because extraction has already read it. Without this, the
                // upload would start at the end of the stream and store an empty or cut-off file.
                stream.Position = 0;

                // report.Date comes from the file name, matched as two-digit groups. For example,
                // "05-03-24" becomes 5 March 2024. A name whose digits are not a valid dd-MM-yy
                // date throws here, and the error message is returned.
                DateTime date = DateTime.ParseExact(report.Date, "dd-MM-yy", CultureInfo.InvariantCulture);
                int? revisionNo = GetRevisionNumber(filePath);
                // For example, a file name containing "Rev2" gives " Rev 2", and the stored file
                // is named "FPSO GAS METERING REPORT 2024-03-05 Rev 2.pdf".
                string revisionNoString = revisionNo is null ? string.Empty : $" Rev {revisionNo}";

                // Files are stored under UploadFolder/yyyy/yyyy-MM. For example, 5 March 2024 goes
                // to UploadFolder/2024/2024-03.
                string workspaceFolder = Path.Combine(_dailyReportSummaryReportConfigurations.UploadFolder, date.ToString("yyyy"));
                workspaceFolder = Path.Combine(workspaceFolder, date.ToString("yyyy-MM"));
                Directory.CreateDirectory(workspaceFolder);

                // The upload runs before publishing, so the published message already carries the
                // workspace file id.
                report.DailyReportSummaryReportWorkspaceFileId = await UploadToWorkspaceAsync(stream, filePath, workspaceFolder, $"FPSO GAS METERING REPORT {date:yyyy-MM-dd}{revisionNoString}.pdf");

                // A publish failure skips the trace below, so no Completed trace is written for a
                // report that was not sent.
                await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, "DailyReportSummaryReport", cancellationToken);

                // For example, the identifier for "a.pdf" dated "05-03-24" is
                // "a.pdf-DailyReportSummaryReport_05-03-24". The identifier depends on the file
                // path and the report date, so a file seen again under the same path maps to the
                // same trace.
                await _reportTraceService.UpsertReportTraceAsync(new ReportTrace()
                {
                    ReportType = "DailyReportSummaryReport",
                    MessageIdentifier = $"{filePath}-{"DailyReportSummaryReport"}_{report.Date}",
                    ContentHash = hashedMessage,
                    LastPublishDateTime = DateTimeOffset.UtcNow,
                    PublishStatus = PublishStatus.Completed,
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
        /// Sends each page to the vision service one at a time and merges all pages into one
        /// report. Later pages overwrite any field they match again.
        /// </summary>
        public async Task<DailyReportSummaryReport> ReadDailyReportSummaryReportAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            DailyReportSummaryReport report = new()
            {
                FilePath = filePath
            };

            // Throws when the file path holds no dd-dd-dd date, before any page is sent to the
            // vision service.
            report.Date = GetDate(filePath);

            bool isTextFile = false;
            TextAnnotationResult? textAnnotationResult = null;
            Header2Row.Clear();

            int totalPageCount = _pDFReader.GetPageCount(stream);
            for (int i = 0; i < totalPageCount; i++)
            {
                // ExtractPage reopens the whole document from the stream for every page, so the
                // stream must be rewound each time.
                stream.Position = 0;
                using (Stream extractedPage = ExtractPage(stream, i))
                {
                    textAnnotationResult = await _visionService.PDFTextAnnotationsDetectionAsync(new FileParameter
                        (extractedPage, Path.GetFileName(filePath)), Provider.Google, cancellationToken: cancellationToken);

                    _logger.LogInformation("DailyReportSummaryReport FilePath={FilePath} PageNumber={PageNumber} DetectionResult={@DetectionResult}", filePath, i + 1, textAnnotationResult);

                    ReadDailyReportSummaryReport(report, textAnnotationResult, isTextFile);
                }
            }

            _logger.LogInformation("Done extract DailyReportSummaryReport Report={@Report}", report);
            var s = JsonSerializer.Serialize(report);

            return report;
        }

        /// <summary>
        /// Parses one page's text blocks into the report. It depends on currentSection and
        /// HeaderRow left by earlier rows and pages.
        /// </summary>
        public DailyReportSummaryReport ReadDailyReportSummaryReport(DailyReportSummaryReport report, TextAnnotationResult textAnnotationResult, bool isTextFile = false)
        {
            // Straightens a tilted page first, so that row grouping and column X checks work on
            // level coordinates.
            if (textAnnotationResult.Angle.HasValue)
            {
                _visionHelper.Rotate(textAnnotationResult, -textAnnotationResult.Angle.Value);
            }

            // Blocks whose vertical positions fall within 20 units are grouped as one row.
            var rows = _visionHelper.GetRows(textAnnotationResult.TextBlocks, 20);
            _logger.LogInformation("Rows={@Rows}", rows);
            for (int r = 0; r < rows.Count; r++)
            {
                var row = rows[r];

                if (row.Count > 0)
                {
                    // Must run before the switch. A title row switches the section and becomes the
                    // HeaderRow, and it is then also passed to the section parser as a data row.
                    GetSection(row);

                    var wholeRowText = string.Join(string.Empty, row.Select(x => x.Text).ToList());

                    switch (currentSection)
                    {
                        case Section.PeriodTotal:
                        case Section.FlowAverage:
                        case Section.FlowWeightedAverage:
                        case Section.GasCompositionAverage:
                        case Section.CumulativeTotal:

                            // Columns are chosen by header text. If a header is missing, the
                            // column is null and every field for that column is set to null.
                            var column1 = HeaderRow.Where(x => x.Text.Contains("4601", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            var column2 = HeaderRow.Where(x => x.Text.Contains("4602", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            var column3 = HeaderRow.Where(x => x.Text.Contains("Station", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                            SetPage1Data(report, row, wholeRowText, currentSection, column1, column2, column3);
                            break;

                        case Section.GasCompositionAvereageMass:

                            SetGasCompositionAverageMassData(report, row, wholeRowText);
                            break;

                        case Section.TotalCompositionCalculation:

                            SetTotalCompositionCalculationData(report, row, wholeRowText);
                            break;
                    }
                }
            }

            var s = JsonSerializer.Serialize(report);

            return report;
        }

        /// <summary>
        /// Takes the first dd-dd-dd match in the full path, which can include folder names, not
        /// only the file name. It throws InvalidOperationException when there is no match.
        /// </summary>
        private string GetDate(string filePath)
        {
            Match match = Regex.Match(filePath, @"\b\d{2}-\d{2}-\d{2}\b");

            if (match.Success)
            {
                return match.Value;
            }

            throw new InvalidOperationException($"Invalid date value in {filePath}");
        }

        private int? GetRevisionNumber(string filePath)
        {
            // Matches "Rev" with digits directly after it, ignoring case, such as "Rev3" or
            // "rev12". "Rev 3" does not match. Because of \b, "_Rev3" does not match either, since
            // the underscore is a word character.
            Match match = Regex.Match(filePath, @"\bRev(\d+)\b", RegexOptions.IgnoreCase);

            if (match.Success)
            {
                // int.Parse throws OverflowException for digit runs too large for an int, which
                // fails the whole read.
                return int.Parse(match.Groups[1].Value);
            }

            return null;
        }

        /// <summary>
        /// Text blocks are joined without spaces, so section titles are matched in their spaceless
        /// form, such as "PeriodTotal". Rows that match no title leave the section and header
        /// unchanged.
        /// </summary>
        private void GetSection(List<TextBlock> row)
        {
            string wholeRowText = string.Join(string.Empty, row.Select(x => x.Text).ToList());

            if (wholeRowText is null)
            {
            }
            else if (wholeRowText.Contains("PeriodTotal"))
            {
                currentSection = Section.PeriodTotal;
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("FlowAverages"))
            {
                currentSection = Section.FlowAverage;
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("FlowWeightedAverages"))
            {
                currentSection = Section.FlowWeightedAverage;
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("GasCompositionAverages"))
            {
                // Both gas composition tables share the same title. Only the word "Mass" tells the
                // mass table apart, and that table uses a different column layout.
                currentSection = wholeRowText.Contains("Mass", StringComparison.OrdinalIgnoreCase) ? Section.GasCompositionAvereageMass : Section.GasCompositionAverage;
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("CumulativeTotals"))
            {
                currentSection = Section.CumulativeTotal;
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("TotalCompositionCalculation"))
            {
                currentSection = Section.TotalCompositionCalculation;
                HeaderRow = row;
            }
        }

        /// <summary>
        /// Reads the value at a given space-separated position in a row. It returns null when the
        /// position is out of range or the token is not a decimal. For example, a first block " 15
        /// 000.00" becomes "15000.00".
        /// </summary>
        private string? GetSanitizedString(List<TextBlock> row, int index)
        {
            var wholeRowText = row.Select(x => x.Text).ToList();
            for (int i = 0; i < wholeRowText.Count; i++)
            {
                if (i == 0)
                {
                    //remove empty space in first string to solve situation like " 15 000.00"
                    wholeRowText[i] = wholeRowText[i].Replace(" ", "");
                }
                if (wholeRowText[i].Contains(" "))
                {
                    //get string2 that may contained in string1 "string2 string1"
                    var splitRow = wholeRowText[i].Split(" ").ToList();
                    // Only blocks with three or more space-separated parts are rebuilt. If the
                    // first part is numeric, it is kept and the rest are joined, so "12.5 3 4"
                    // becomes "12.5 34". Otherwise all parts are joined, so "a b c" becomes "abc".
                    if (splitRow.Count() > 2)
                    {
                        //get removed index string's remaining part.
                        var index0String = splitRow[0];
                        if (decimal.TryParse(index0String, out decimal _))
                        {
                            splitRow.RemoveAt(0);
                            var secondPart = string.Join("", splitRow);
                            wholeRowText[i] = index0String + " " + secondPart;
                        }
                        else
                        {
                            wholeRowText[i] = string.Join("", splitRow);
                        }
                    }
                }
            }

            string[] splitText = string.Join(" ", wholeRowText).Split(" ");
            string result = string.Empty;
            try
            {
                // '@' is read as '0' and ',' as '.', so "1@,5" becomes "10.5". An index past the
                // end throws IndexOutOfRangeException, which is caught and logged below.
                result = splitText[index].Replace("@", "0").Replace(" ", "").Replace(",", ".");
                //Check is valid decimal string
                if (decimal.TryParse(result, out decimal _))
                {
                    return result;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Method={Method} Error happen when getting decimal string Message={Message}", nameof(GetSanitizedString), ex.Message);
            }

            return null;
        }

        /// <summary>
        /// Joins, in row order, the text of every block that lines up with the header block within
        /// 10 units. A value split into several blocks, such as "15" and "000.00", comes back as
        /// "15000.00". A null header block gives null.
        /// </summary>
        private string? GetResult(ICollection<TextBlock> textBlocks, TextBlock? textBlock)
        {
            StringBuilder stringBuilder = new StringBuilder();
            if (textBlock is not null)
            {
                foreach (var item in textBlocks)
                {
                    // Alignment is checked on the adjusted block, but the text of the original
                    // block is appended.
                    var adjustedItem = _visionHelper.AdjustForDecimalAlignment(item);

                    if (_visionHelper.CheckIsSameColumn(adjustedItem, textBlock, 10))
                    {
                        stringBuilder.Append(item.Text);
                    }
                }
            }

            string result = stringBuilder.ToString();
            return GetResult(result);
        }

        private string? GetResult(string result)
        {
            // Empty text and "NaN" in any casing are both stored as null, so a missing cell and a
            // "NaN" cell look the same in the report.
            if (string.IsNullOrEmpty(result) || result.Equals("NaN", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }
            return result;

        }

        /// <summary>
        /// Copies one page into a new single-page PDF in a MemoryStream that the caller must
        /// dispose. PdfSharp only lets pages be added to another document when the source is opened
        /// in Import mode. The page index must be below the page count, or the Pages indexer
        /// throws.
        /// </summary>
        private Stream ExtractPage(Stream pdf, int pageIndex)
        {
            var pageStream = new MemoryStream();
            using (PdfDocument inputDocument = PdfReader.Open(pdf, PdfDocumentOpenMode.Import))
            {
                using (PdfDocument outputDocument = new PdfDocument())
                {
                    outputDocument.AddPage(inputDocument.Pages[pageIndex]);
                    outputDocument.Save(pageStream);
                    return pageStream;
                }
            }
        }

        /// <summary>
        /// Fills the per-meter (4601, 4602) and Station columns for the five page-one sections. Any
        /// exception is logged and the row is skipped, so one bad row does not stop the page.
        /// </summary>
        private void SetPage1Data(DailyReportSummaryReport report, List<TextBlock> row, string wholeRowText, Section currentSection, TextBlock column1, TextBlock column2, TextBlock column3)
        {
            try
            {
                switch (currentSection)
                {
                    case Section.PeriodTotal:
                        // The checks run in order and the first match wins. Rows are told apart
                        // only by substrings of the spaceless row text.
                        if (wholeRowText.Contains("GrossVolume", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalGrossVolume_4601 = GetResult(row, column1);
                            report.PeriodTotalGrossVolume_4602 = GetResult(row, column2);
                            report.PeriodTotalGrossVolume_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Metric)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalStandardVolume_Metric_4601 = GetResult(row, column1);
                            report.PeriodTotalStandardVolume_Metric_4602 = GetResult(row, column2);
                            report.PeriodTotalStandardVolume_Metric_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Imperial)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalStandardVolume_Imperial_4601 = GetResult(row, column1);
                            report.PeriodTotalStandardVolume_Imperial_4602 = GetResult(row, column2);
                            report.PeriodTotalStandardVolume_Imperial_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Mass", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalMass_4601 = GetResult(row, column1);
                            report.PeriodTotalMass_4602 = GetResult(row, column2);
                            report.PeriodTotalMass_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Energy", StringComparison.OrdinalIgnoreCase) && row.Last().Text.Equals("GJ", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalEnergy_4601_GJ = GetResult(row, column1);
                            report.PeriodTotalEnergy_4602_GJ = GetResult(row, column2);
                            report.PeriodTotalEnergy_Station_GJ = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Energy", StringComparison.OrdinalIgnoreCase) && row.Last().Text.Equals("MMBTU", StringComparison.OrdinalIgnoreCase))
                        {
                            report.PeriodTotalEnergy_4601_MMBTU = GetResult(row, column1);
                            report.PeriodTotalEnergy_4602_MMBTU = GetResult(row, column2);
                            report.PeriodTotalEnergy_Station_MMBTU = GetResult(row, column3);
                        }
                        break;

                    case Section.FlowAverage:
                        if (wholeRowText.Contains("GrossVolume", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowAveragesGrossVolume_4601 = GetResult(row, column1);
                            report.FlowAveragesGrossVolume_4602 = GetResult(row, column2);
                            report.FlowAveragesGrossVolume_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Metric)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowAveragesStandardVolume_Metric_4601 = GetResult(row, column1);
                            report.FlowAveragesStandardVolume_Metric_4602 = GetResult(row, column2);
                            report.FlowAveragesStandardVolume_Metric_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Imperial)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowAveragesStandardVolume_Imperial_4601 = GetResult(row, column1);
                            report.FlowAveragesStandardVolume_Imperial_4602 = GetResult(row, column2);
                            report.FlowAveragesStandardVolume_Imperial_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Mass", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowAveragesMass_4601 = GetResult(row, column1);
                            report.FlowAveragesMass_4602 = GetResult(row, column2);
                            report.FlowAveragesMass_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Energy", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowAveragesEnergy_4601 = GetResult(row, column1);
                            report.FlowAveragesEnergy_4602 = GetResult(row, column2);
                            report.FlowAveragesEnergy_Station = GetResult(row, column3);
                        }
                        break;

                    case Section.FlowWeightedAverage:
                        // Must stay before the "Pressure" check, because "DifferentialPressure"
                        // also contains "Pressure". Reversing them would store differential
                        // pressure as pressure.
                        if (wholeRowText.Contains("DifferentialPressure", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesDifferentialPressure_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesDifferentialPressure_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesDifferentialPressure_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Pressure", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesPressure_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesPressure_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesPressure_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Temperature", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesTemperature_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesTemperature_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesTemperature_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("LineDensity", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesLineDensity_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesLineDensity_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesLineDensity_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("BaseDensity", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesBaseDensity_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesBaseDensity_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesBaseDensity_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("HeatingValue", StringComparison.OrdinalIgnoreCase))
                        {
                            report.FlowWeightedAveragesHeatingValue_4601 = GetResult(row, column1);
                            report.FlowWeightedAveragesHeatingValue_4602 = GetResult(row, column2);
                            report.FlowWeightedAveragesHeatingValue_Station = GetResult(row, column3);
                        }
                        break;

                    case Section.GasCompositionAverage:
                        if (wholeRowText.Contains("Methane(C1)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesMethane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesMethane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesMethane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Ethane(C2)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesEthane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesEthane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesEthane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Propane(C3)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesPropane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesPropane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesPropane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("i-Butane(iC4)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesiButane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesiButane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesiButane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("n-Butane(nC4)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesnButane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesnButane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesnButane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("i-Pentane(iC5)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesiPentane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesiPentane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesiPentane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("n-Pentane(nC5)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesnPentane_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesnPentane_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesnPentane_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Hexaneplus(C6+)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesHexaneplus_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesHexaneplus_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesHexaneplus_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Nitrogen(N2)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesNitrogen_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesNitrogen_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesNitrogen_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("CarbonDioxide(CO2)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.GasCompositionAveragesCarbonDioxide_4601 = GetResult(row, column1);
                            report.GasCompositionAveragesCarbonDioxide_4602 = GetResult(row, column2);
                            report.GasCompositionAveragesCarbonDioxide_Station = GetResult(row, column3);
                        }
                        break;

                    case Section.CumulativeTotal:
                        if (wholeRowText.Contains("GrossVolume", StringComparison.OrdinalIgnoreCase))
                        {
                            report.CumulativeTotalsGrossVolume_4601 = GetResult(row, column1);
                            report.CumulativeTotalsGrossVolume_4602 = GetResult(row, column2);
                            report.CumulativeTotalsGrossVolume_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Metric)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.CumulativeTotalsStandardVolume_Metric_4601 = GetResult(row, column1);
                            report.CumulativeTotalsStandardVolume_Metric_4602 = GetResult(row, column2);
                            report.CumulativeTotalsStandardVolume_Metric_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("StandardVolume(Imperial)", StringComparison.OrdinalIgnoreCase))
                        {
                            report.CumulativeTotalsStandardVolume_Imperial_4601 = GetResult(row, column1);
                            report.CumulativeTotalsStandardVolume_Imperial_4602 = GetResult(row, column2);
                            report.CumulativeTotalsStandardVolume_Imperial_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Mass", StringComparison.OrdinalIgnoreCase))
                        {
                            report.CumulativeTotalsMass_4601 = GetResult(row, column1);
                            report.CumulativeTotalsMass_4602 = GetResult(row, column2);
                            report.CumulativeTotalsMass_Station = GetResult(row, column3);
                        }
                        else if (wholeRowText.Contains("Energy", StringComparison.OrdinalIgnoreCase) && row.Last().Text.Equals("GJ", StringComparison.OrdinalIgnoreCase))
                        {
                            report.CumulativeTotalsEnergy_4601_GJ = GetResult(row, column1);
                            report.CumulativeTotalsEnergy_4602_GJ = GetResult(row, column2);
                            report.CumulativeTotalsEnergy_Station_GJ = GetResult(row, column3);
                        }
                        break;
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SetPage1Data error. Row={@row}", row);
            }
        }

        /// <summary>
        /// Reads the mass-based composition table. Its header has a "%" column and a "Total" column
        /// for each of 4601 and 4602, plus a Station column.
        /// </summary>
        private void SetGasCompositionAverageMassData(DailyReportSummaryReport report, List<TextBlock> row, string wholeRowText)
        {
            try
            {
                // The first "%" and the first "Total" header blocks are taken as 4601, and the
                // last ones as 4602. If the header has only one of either, both meters read the
                // same column.
                var column1 = HeaderRow.Where(x => x.Text.Contains("%", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                var column2 = HeaderRow.Where(x => x.Text.Contains("Total", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                var column3 = HeaderRow.Where(x => x.Text.Contains("%", StringComparison.OrdinalIgnoreCase)).LastOrDefault();
                var column4 = HeaderRow.Where(x => x.Text.Contains("Total", StringComparison.OrdinalIgnoreCase)).LastOrDefault();
                var column5 = HeaderRow.Where(x => x.Text.Contains("Station", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();

                if (wholeRowText.Contains("Methane(C1)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_C1_4601_Mass = GetResult(row, column1);
                    report.GCA_C1_4601_MassTotal = GetResult(row, column2);
                    report.GCA_C1_4602_Mass = GetResult(row, column3);
                    report.GCA_C1_4602_MassTotal = GetResult(row, column4);
                    report.GCA_C1_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("Ethane(C2)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_C2_4601_Mass = GetResult(row, column1);
                    report.GCA_C2_4601_MassTotal = GetResult(row, column2);
                    report.GCA_C2_4602_Mass = GetResult(row, column3);
                    report.GCA_C2_4602_MassTotal = GetResult(row, column4);
                    report.GCA_C2_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("Propane(C3)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_C3_4601_Mass = GetResult(row, column1);
                    report.GCA_C3_4601_MassTotal = GetResult(row, column2);
                    report.GCA_C3_4602_Mass = GetResult(row, column3);
                    report.GCA_C3_4602_MassTotal = GetResult(row, column4);
                    report.GCA_C3_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("i-Butane(iC4)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_iC4_4601_Mass = GetResult(row, column1);
                    report.GCA_iC4_4601_MassTotal = GetResult(row, column2);
                    report.GCA_iC4_4602_Mass = GetResult(row, column3);
                    report.GCA_iC4_4602_MassTotal = GetResult(row, column4);
                    report.GCA_iC4_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Butane(nC4)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC4_4601_Mass = GetResult(row, column1);
                    report.GCA_nC4_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC4_4602_Mass = GetResult(row, column3);
                    report.GCA_nC4_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC4_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("i-Pentane(iC5)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_iC5_4601_Mass = GetResult(row, column1);
                    report.GCA_iC5_4601_MassTotal = GetResult(row, column2);
                    report.GCA_iC5_4602_Mass = GetResult(row, column3);
                    report.GCA_iC5_4602_MassTotal = GetResult(row, column4);
                    report.GCA_iC5_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Pentane(nC5)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC5_4601_Mass = GetResult(row, column1);
                    report.GCA_nC5_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC5_4602_Mass = GetResult(row, column3);
                    report.GCA_nC5_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC5_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Hexane(nC6)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC6_4601_Mass = GetResult(row, column1);
                    report.GCA_nC6_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC6_4602_Mass = GetResult(row, column3);
                    report.GCA_nC6_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC6_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Heptane(nC7)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC7_4601_Mass = GetResult(row, column1);
                    report.GCA_nC7_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC7_4602_Mass = GetResult(row, column3);
                    report.GCA_nC7_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC7_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Octane(nC8)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC8_4601_Mass = GetResult(row, column1);
                    report.GCA_nC8_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC8_4602_Mass = GetResult(row, column3);
                    report.GCA_nC8_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC8_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Nonane(nC9)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC9_4601_Mass = GetResult(row, column1);
                    report.GCA_nC9_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC9_4602_Mass = GetResult(row, column3);
                    report.GCA_nC9_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC9_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("n-Decane(nC10)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_nC10_4601_Mass = GetResult(row, column1);
                    report.GCA_nC10_4601_MassTotal = GetResult(row, column2);
                    report.GCA_nC10_4602_Mass = GetResult(row, column3);
                    report.GCA_nC10_4602_MassTotal = GetResult(row, column4);
                    report.GCA_nC10_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("Nitrogen(N2)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_N2_4601_Mass = GetResult(row, column1);
                    report.GCA_N2_4601_MassTotal = GetResult(row, column2);
                    report.GCA_N2_4602_Mass = GetResult(row, column3);
                    report.GCA_N2_4602_MassTotal = GetResult(row, column4);
                    report.GCA_N2_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("CarbonDioxide(CO2)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_CO2_4601_Mass = GetResult(row, column1);
                    report.GCA_CO2_4601_MassTotal = GetResult(row, column2);
                    report.GCA_CO2_4602_Mass = GetResult(row, column3);
                    report.GCA_CO2_4602_MassTotal = GetResult(row, column4);
                    report.GCA_CO2_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("Total", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_Total_4601_Mass = GetResult(row, column1);
                    report.GCA_Total_4601_MassTotal = GetResult(row, column2);
                    report.GCA_Total_4602_Mass = GetResult(row, column3);
                    report.GCA_Total_4602_MassTotal = GetResult(row, column4);
                    report.GCA_Total_Station = GetResult(row, column5);
                }
                else if (wholeRowText.Contains("Pentanes+(C5+)", StringComparison.OrdinalIgnoreCase))
                {
                    report.GCA_C5Plus_4601_Mass = GetResult(row, column1);
                    report.GCA_C5Plus_4601_MassTotal = GetResult(row, column2);
                    report.GCA_C5Plus_4602_Mass = GetResult(row, column3);
                    report.GCA_C5Plus_4602_MassTotal = GetResult(row, column4);
                    report.GCA_C5Plus_Station = GetResult(row, column5);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SetGasCompositionAverageMassData error. Row={@row}", row);
            }
        }

        /// <summary>
        /// This table's header spans two rows. A row containing "Station" adds only its Station
        /// block, and a row containing "Component" adds all of its blocks. Every other row is
        /// treated as data.
        /// </summary>
        private void SetTotalCompositionCalculationData(DailyReportSummaryReport report, List<TextBlock> row, string wholeRowText)
        {
            try
            {
                if (wholeRowText.Contains("Station", StringComparison.OrdinalIgnoreCase))
                {
                    // Adds nothing when no block contains "Station" in its own text, such as when
                    // the word is only formed across blocks.
                    var stationBlock = row.Where(x => x.Text.Contains("Station", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                    if (stationBlock is not null)
                    {
                        Header2Row.Add(stationBlock);
                    }
                    return;
                }

                if (wholeRowText.Contains("Component", StringComparison.OrdinalIgnoreCase))
                {
                    Header2Row.AddRange(row);
                    return;
                }

                // Header blocks are sorted left to right, so the first "Total" is 4601 and the
                // last is 4602. This replaces HeaderRow for as long as this section lasts.
                HeaderRow = Header2Row.OrderBy(x => x.X1).ToList();
                var column1 = HeaderRow.Where(x => x.Text.Contains("Total", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                var column2 = HeaderRow.Where(x => x.Text.Contains("Total", StringComparison.OrdinalIgnoreCase)).LastOrDefault();
                // Adjust column3 X2 value due to Total column x2 is same with Station column x1
                var column3 = HeaderRow.Where(x => x.Text.Contains("Station", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
                // Widens the Station block to the right so that values sitting past its right edge
                // still line up with it. This changes the shared header block in place and runs on
                // every data row. It throws when no Station header was collected.
                column3.X2 += 30;

                // The C1-C4 rows differ only by the unit text in the row. Tonne, GJ, MMBTU, kSm3
                // and MMscf are checked in that order, and the first unit found wins.
                if (wholeRowText.Contains("C1-C4", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("Tonne", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C1C4_Tonne_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C1C4_Tonne_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C1C4_Tonne_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C1-C4", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("GJ", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C1C4_GJ_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C1C4_GJ_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C1C4_GJ_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C1-C4", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("MMBTU", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C1C4_MMBtu_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C1C4_MMBtu_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C1C4_MMBtu_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C1-C4", StringComparison.OrdinalIgnoreCase) && (wholeRowText.Contains("kSm3", StringComparison.OrdinalIgnoreCase) || wholeRowText.Contains("«Sm3", StringComparison.OrdinalIgnoreCase)))
                {
                    report.TotalCompositionCalculation_C1C4_kSm3_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C1C4_kSm3_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C1C4_kSm3_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C1-C4", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("MMscf", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C1C4_MMscf_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C1C4_MMscf_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C1C4_MMscf_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C5+", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("Tonne", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C5Plus_Tonne_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C5Plus_Tonne_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C5Plus_Tonne_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C5+", StringComparison.OrdinalIgnoreCase) && (wholeRowText.Contains("kSm3", StringComparison.OrdinalIgnoreCase) || wholeRowText.Contains("«Sm3", StringComparison.OrdinalIgnoreCase)))
                {
                    report.TotalCompositionCalculation_C5Plus_kSm3_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C5Plus_kSm3_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C5Plus_kSm3_Station = GetResult(row, column3);
                }
                else if (wholeRowText.Contains("C5+", StringComparison.OrdinalIgnoreCase) && wholeRowText.Contains("Stb", StringComparison.OrdinalIgnoreCase))
                {
                    report.TotalCompositionCalculation_C5Plus_Stb_4601 = GetResult(row, column1);
                    report.TotalCompositionCalculation_C5Plus_Stb_4602 = GetResult(row, column2);
                    report.TotalCompositionCalculation_C5Plus_Stb_Station = GetResult(row, column3);
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SetTotalCompositionCalculationData error. Row={@row}", row);
            }
        }
    }
}
