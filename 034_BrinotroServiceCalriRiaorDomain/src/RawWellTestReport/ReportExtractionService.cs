using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.Visions;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PdfSharp.Pdf;
using PdfSharp.Pdf.Content;
using PdfSharp.Pdf.Content.Objects;
using PdfSharp.Pdf.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Brinotro.Service.CalriRiaor.Domain.PDFs;

namespace Brinotro.Service.CalriRiaor.Domain.RawWellTestReport
{
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private readonly IVisionHelper _visionHelper;
        private readonly RawWellTestReportConfigurations _rawWellTestReportConfigurations;
        private readonly Regex _timeRegex = new Regex("(\\d{4})");
        private readonly Regex _decimalRegex = new Regex("(\\d*[.]\\d{2})");
        private readonly Regex _wellNumberRegex = new Regex("([A-Z]{2}\\d{1,2})$");
        private readonly Regex _dateRegex = new Regex("\\d{1,2}\\/\\d{1,2}\\/\\d{2,4}$");
        private readonly Regex _dateRegex1 = new Regex("\\d{1,2}\\-[a-zA-Z]{1,4}\\-\\d{2,4}$");
        private readonly Regex _timeFormatRegex = new Regex("\\d{1,2}\\:\\d{1,2}\\:\\d{1,2}$");
        private readonly IMessageQueueClient<RawWellTestReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        private readonly IReportTraceService _reportTraceService;
        private readonly IVisionService _visionService;
        private readonly IPDFReader _pDFReader;
        private readonly ICollection<bool> _boolList = new List<bool>();
        /// <summary>
        /// The order must match the column indexes used in SetRawWellTestDataProperty. Entry 0
        /// (TIME) and entry 4 (Press) are also used as layout anchors, and the lengths of the
        /// entries drive the header merging.
        /// </summary>
        private static ICollection<string> ExpectedColumns = new List<string>
                        {
                            "TIME", "CHOKE", "WHP", "WHT", "Press", "Temp", "PC2006", "FQ2002A", "TI2002", "FQ2002", "QI2002", "FQ2003/4", "PDI0400", "FI2001A", "FI2001B",
                        };

        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<RawWellTestReportConfigurations> rawWellTestReportConfigurations,
            IMessageQueueClient<RawWellTestReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IReportTraceService reportTraceService,
            IPDFReader pDFReader,
            IVisionService visionService,
            IVisionHelper visionHelper,
            IWorkspaceService workspaceService)
            : base(
                logger,
                processDataFileBackgroundServiceConfigurations,
                unitOfWork,
                rawWellTestReportConfigurations.Value,
                workspaceService)
        {
            this._rawWellTestReportConfigurations = rawWellTestReportConfigurations.Value;
            this._messageQueueClient = messageQueueClient;
            this._exchangeConfigurations = exchangeConfigurations.Value;
            this._reportTraceService = reportTraceService;
            this._pDFReader = pDFReader;
            this._visionService = visionService;
            this._visionHelper = visionHelper;
        }

        /// <summary>
        /// Returns null on success and the exception message on failure. The error is reported this
        /// way instead of being thrown.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                var report = await this.ReadRawWellTestReportAsync(stream, filePath, cancellationToken);
                // The hash is taken from the report before it is published.
                byte[] hashedMessage = this._reportTraceService.GenerateHashContent(report);
                await this._messageQueueClient.PublishAsync(report, this._exchangeConfigurations.ExchangeName, "RawWellTestReport", cancellationToken);
                // The trace is written only after publishing succeeds, keyed by the report date.
                await this._reportTraceService.UpsertReportTraceAsync(new ReportTrace()
                {
                    ReportType = "RawWellTestReport",
                    MessageIdentifier = report.Date,
                    ContentHash = hashedMessage,
                    LastPublishDateTime = DateTimeOffset.UtcNow,
                    PublishStatus = PublishStatus.Completed,
                });
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, nameof(ReadAsync));
                return ex.Message;
            }

            return null;
        }

        public async Task<RawWellTestReport> ReadRawWellTestReportAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            RawWellTestReport report = new RawWellTestReport() { FilePath = filePath };
            // Only the first page of the PDF is sent for text detection.
            Domain.VisionAPI.TextAnnotationResult detectionResult = await this._visionService.PDFTextAnnotationsDetectionAsync(new Domain.VisionAPI.FileParameter(stream, Path.GetFileNameWithoutExtension(filePath)), page: 1, cancellationToken: cancellationToken);
            try
            {
                RawWellTestData data = this.ProcessExtractionResult(detectionResult);
                report.RawWellTests.Add(data);
                // The report takes its date from the single extracted test, and that date becomes
                // the trace identifier.
                report.Date = report.RawWellTests.First().TestStartDate;
                _logger.LogInformation("Report={@Report}", report);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "DetectionResult={@DetectionResult}", detectionResult);
                throw;
            }

            return report;
        }

        private RawWellTestData ProcessExtractionResult(TextAnnotationResult textAnnotationResult, int retryCount = 0)
        { 
            // The page is deskewed before any row or column comparison, because all alignment
            // checks use the box coordinates.
            if (textAnnotationResult.Angle != null)
            {
                this._visionHelper.Rotate(textAnnotationResult, -textAnnotationResult.Angle.Value);
            }

            // Blocks with null text are ignored throughout, because the later matching reads Text
            // directly.
            var textBlocks = textAnnotationResult.TextBlocks.Where(x => x.Text is not null).ToList();
            List<TextBlock> filteredTextBlock = new List<TextBlock>();
            TextBlock xCenterTextBlock = null;
            TextBlock yCenterTextBlock = null;
            List<TextBlock> columns = new List<TextBlock>();
            var orderedByXTextBlocks = textBlocks.OrderBy(x => x.X1).ToList();
            var orderedByYTextBlocks = textBlocks.OrderBy(x => x.Y1).ToList();

            // This pass takes the leftmost block of each visual line, stopping after 41 lines. It
            // also finds the TIME header, which anchors the columns, and the Well label, which
            // anchors the header row.
            foreach (var block in orderedByXTextBlocks)
            {
                // Blocks are visited in X order, so each line keeps only its leftmost block, which
                // is the time cell.
                if (!filteredTextBlock.Any(x => this._visionHelper.CheckIsSameRow(block, x, 10)))
                {
                    filteredTextBlock.Add(block);
                }

                if (xCenterTextBlock == null && 
                    block.Text.Equals(ExpectedColumns.ElementAt(0), StringComparison.OrdinalIgnoreCase))
                {
                    xCenterTextBlock = block;
                }

                if (yCenterTextBlock == null)
                {
                    if (block.Text.Equals("Well", StringComparison.OrdinalIgnoreCase) ||
                        block.Text.Equals("Well Number", StringComparison.OrdinalIgnoreCase))
                    {
                        yCenterTextBlock = block;
                    }
                }

                // The cap of 41 lines only limits the scan. It is not the number of data rows.
                if (filteredTextBlock.Count > 40)
                {
                    break;
                }
            }

            // The row anchors are re-sorted top to bottom so that their index follows the table
            // order.
            filteredTextBlock = filteredTextBlock.OrderBy(x => x.Y1).ToList();
            List<TextBlock> wellNameColumnTextBlocks = new List<TextBlock>();
            foreach (var textBlock in orderedByYTextBlocks)
            {
                // This collects the header line that holds the well name and the date, using a
                // looser tolerance of 20.
                if (this._visionHelper.CheckIsSameRow(textBlock, yCenterTextBlock, 20))
                {
                    wellNameColumnTextBlocks.Add(textBlock);
                }

                if (this._visionHelper.CheckIsSameRow(textBlock, xCenterTextBlock, 10))
                {
                    columns.Add(textBlock);
                }

                // At most 27 blocks are gathered from the TIME header row.
                if (columns.Count == 27)
                {
                    break;
                }
            }

            wellNameColumnTextBlocks = wellNameColumnTextBlocks.OrderBy(x => x.X1).ToList();
            columns = columns.OrderBy(x => x.X1).ToList();

            // Each retry turns the page a further 90 degrees, so at most four orientations are
            // tried. After the third retry the layout is used as it stands, even if the first
            // header is still not TIME.
            if (retryCount < 3 && !columns[0].Text.Equals(ExpectedColumns.ElementAt(0), StringComparison.OrdinalIgnoreCase))
            {
                this._visionHelper.Rotate(textAnnotationResult, 90);
                return this.ProcessExtractionResult(textAnnotationResult, retryCount + 1);
            }

            // The fifth header-row block is the group heading over the flowline columns. When
            // recognition splits it in two, blocks 4 and 5 are merged so that its horizontal span
            // covers both sub-columns.
            var flowLine = columns[4].Text != "Flow line" ? this._visionHelper.Merge(columns[4], columns[5]) : columns[4];
            // Only TIME, CHOKE, WHP and WHT come from the main header row. The other columns come
            // from the sub-header row under the flowline heading.
            columns = columns.Take(4).ToList();
            TextBlock columnTitleGrep = null;
            foreach (var block in orderedByYTextBlocks)
            {
                // The sub-header row is located by the "Press" block (ExpectedColumns index 4)
                // that lies in the same column as the flowline heading. If none is found,
                // columnTitleGrep stays null.
                if (this._visionHelper.CheckIsSameColumn(block, flowLine, 10) && block.Text == ExpectedColumns.ElementAt(4))
                {
                    columnTitleGrep = block;
                    break;
                }
            }

            foreach (var block in orderedByXTextBlocks)
            {
                // The row tolerance here is wider (40) because the sub-header labels can sit at
                // uneven heights.
                if (this._visionHelper.CheckIsSameRow(block, columnTitleGrep, 40))
                {
                    columns.Add(block);
                }
            }

            // When recognition splits a header, adjacent blocks are merged left to right until the
            // text is at least as long as the expected name. For example, "FQ2003" (6 characters)
            // is merged with "/4" to reach the 8 characters of "FQ2003/4". Matching is by length
            // only, not by text.
            if (columns.Count != ExpectedColumns.Count)
            {
                var newColumns = new List<TextBlock>();
                var i = 0;
                for (int j = 0; j < ExpectedColumns.Count; j++)
                {
                    // When the detected blocks run out, the loop stops, and newColumns holds fewer
                    // than ExpectedColumns.Count entries.
                    if (i >= columns.Count)
                    {
                        break;
                    }

                    var textBlock = columns[i];
                    while (textBlock.Text.Length < ExpectedColumns.ElementAt(j).Length && i < columns.Count - 1)
                    {
                        i++;
                        textBlock = this._visionHelper.Merge(textBlock, columns[i]);
                    }

                    newColumns.Add(textBlock);
                    i++;
                }

                columns = newColumns;
            }

            // Data rows are found from the leftmost block of each line. The first row is the first
            // one whose text starts with '0', and the last is the last one starting with '0', '1'
            // or '2', which covers times from 0000 to 2359.
            var start = filteredTextBlock.Where(x => x.Text[0] == '0').FirstOrDefault();
            var startIndex = filteredTextBlock.IndexOf(start);
            // Last() throws when no line starts with one of those digits. The exception reaches
            // ReadAsync and is returned as the error message.
            var end = filteredTextBlock.Where(x => x.Text[0] == '0' || x.Text[0] == '1' || x.Text[0] == '2').Last();
            var endIndex = filteredTextBlock.IndexOf(end);
            List<(RawWellTestDataResult RawWellTestDataResult, List<TextBlock> TextBlocks)> rawWellTestDataList = new List<(RawWellTestDataResult RawWellTestDataResult, List<TextBlock> TextBlocks)>();

            for (int i = startIndex; i <= endIndex; i++)
            {
                rawWellTestDataList.Add((new RawWellTestDataResult(), new()));
            }

            // Each block is assigned only to the first data row it lines up with. Blocks outside
            // the start to end range are dropped.
            foreach (var textBlock in textBlocks)
            {
                for (int i = startIndex; i <= endIndex; i++)
                {
                    if (this._visionHelper.CheckIsSameRow(textBlock, filteredTextBlock[i], 10))
                    {
                        rawWellTestDataList[i - startIndex].TextBlocks.Add(textBlock);
                        break;
                    }
                }
            }

            // Period counts the rows in steps of 15 minutes and replaces the time read from column
            // 0. For example, the third row gets "0045". hhmm formats only the hour component, so
            // after 96 rows the 24-hour total prints as "0000".
            TimeSpan period = TimeSpan.Zero;
            foreach (var (RawWellTestDataResult, TextBlocks) in rawWellTestDataList)
            {
                period = period.Add(TimeSpan.FromMinutes(15));
                this.SetRawWellTestDataProperty(RawWellTestDataResult, TextBlocks, columns);
                RawWellTestDataResult.Period = period.ToString("hhmm");
            }

            string date = this.GetDate(wellNameColumnTextBlocks);

            RawWellTestData rawWellTestData = new RawWellTestData()
            {
                Confidence = textAnnotationResult.Confidence,
                WellName = this.FormatWellName(wellNameColumnTextBlocks),
                TestStartDate = date,
                TestEndDate = date,
                TestStartTime = "0000",
                TestEndTime = period.ToString("hhmm"),
                RawWellTestResults = rawWellTestDataList.Select(x => x.RawWellTestDataResult).ToList()
            };

            return rawWellTestData;
        }

        /// <summary>
        /// Both corners are rotated about (x, y), then re-sorted so that X1 &lt;= X2 and Y1 &lt;=
        /// Y2 still hold. Without this, a 90-degree turn would leave the box inverted.
        /// </summary>
        private void RotatePoint(TextBlock pointToRotate, double x, double y, double angleInDegrees)
        {
            double angleInRadians = angleInDegrees * (Math.PI / 180);
            double cosTheta = Math.Cos(angleInRadians);
            double sinTheta = Math.Sin(angleInRadians);
            var x1 = (cosTheta * (pointToRotate.X1 - x)) - (sinTheta * (pointToRotate.Y1 - y)) + x;
            var y1 = (sinTheta * (pointToRotate.X1 - x)) + (cosTheta * (pointToRotate.Y1 - y)) + y;
            var x2 = (cosTheta * (pointToRotate.X2 - x)) - (sinTheta * (pointToRotate.Y2 - y)) + x;
            var y2 = (sinTheta * (pointToRotate.X2 - x)) + (cosTheta * (pointToRotate.Y2 - y)) + y;
            pointToRotate.X1 = Math.Min(x1.Value, x2.Value);
            pointToRotate.Y1 = Math.Min(y1.Value, y2.Value);
            pointToRotate.X2 = Math.Max(x1.Value, x2.Value);
            pointToRotate.Y2 = Math.Max(y1.Value, y2.Value);
        }

        private void SetRawWellTestDataProperty(RawWellTestDataResult rawWellTestData, List<TextBlock> textBlocks, List<TextBlock> columns)
        {
            // A result whose ChokeOpening is already set is left unchanged.
            if (rawWellTestData.ChokeOpening != null)
            {
                return;
            }

            // When columns has fewer than 15 entries, the index error is caught and logged. The
            // fields assigned before the missing column keep their values and the rest stay null.
            try
            {
                textBlocks = textBlocks.OrderBy(x => x.X1).ToList();
                rawWellTestData.Period = this.GetResult(textBlocks, columns[0]);
                rawWellTestData.ChokeOpening = this.GetResult(textBlocks, columns[1]);
                rawWellTestData.WHP = this.GetResult(textBlocks, columns[2]);
                rawWellTestData.WHT = this.GetResult(textBlocks, columns[3]);
                rawWellTestData.FlowlinePressure = this.GetResult(textBlocks, columns[4]);
                rawWellTestData.FlowlineTemperature = this.GetResult(textBlocks, columns[5]);
                rawWellTestData.TestSeparatorPressure = this.GetResult(textBlocks, columns[6]);
                rawWellTestData.GasTestRate = this.GetResult(textBlocks, columns[7]);
                rawWellTestData.GasTestTemperature = this.GetResult(textBlocks, columns[8]);
                rawWellTestData.CondyTestRate = this.GetResult(textBlocks, columns[9]);
                rawWellTestData.WaterCut = this.GetResult(textBlocks, columns[10]);
                rawWellTestData.ProduceWater = this.GetResult(textBlocks, columns[11]);
                rawWellTestData.DeltaPressureSandFilter = this.GetResult(textBlocks, columns[12]);
                rawWellTestData.HighFrequencyFI2001A = this.GetResult(textBlocks, columns[13]);
                rawWellTestData.LowFrequencyFI2001B = this.GetResult(textBlocks, columns[14]);
            }
            catch (Exception ex)
            {
                this._logger.LogError(ex, "SetRawWellTestDataProperty error. rawWellTestData={@rawWellTestData} textBlocks={@textBlocks}", rawWellTestData, textBlocks);
            }
        }

        /// <summary>
        /// All blocks in the row that fall within the column's span are joined in X order. A split
        /// number is rejoined this way, and a null column gives an empty string.
        /// </summary>
        private string GetResult(List<TextBlock> textBlocks, TextBlock textBlock)
        {
            var builder = new StringBuilder();
            if (textBlock != null)
            {
                foreach (var textblock1 in textBlocks)
                {
                    if (this._visionHelper.CheckIsSameColumn(textblock1, textBlock, 10))
                    {
                        builder.Append(textblock1.Text);
                    }
                }
            }

            var resultString = builder.ToString();
            return this.GetResult(resultString);
        }

        /// <summary>
        /// Only "NaN" becomes null, matched without regard to case. An empty cell stays an empty
        /// string.
        /// </summary>
        private string GetResult(string result)
        {
            if (result.Equals("NaN", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            return result;
        }

        /// <summary>
        /// Returns the first header block that maps to a known well, or an empty string if none
        /// does.
        /// </summary>
        private string FormatWellName(List<TextBlock> textBlocks)
        {
            foreach (var item in textBlocks)
            {
                var result = this.FormatWellName(item.Text);
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Every block to the right of the exact "DATE" label is concatenated. Without that label
        /// the date is empty.
        /// </summary>
        private string GetDate(List<TextBlock> textBlocks)
        {
            bool start = false;
            var stringBuilder = new StringBuilder();
            foreach (var textBlock in textBlocks)
            {
                if (start)
                {
                    stringBuilder.Append(textBlock.Text);
                }

                if (textBlock.Text == "DATE")
                {
                    start = true;
                }
            }

            return stringBuilder.ToString();
        }

        /// <summary>
        /// Only the listed codes are recognised. BU1 deliberately maps to "BU-1ST1", unlike the
        /// other codes.
        /// </summary>
        private string FormatWellName(string resultString)
        {
            switch (resultString)
            {
                case "HL1":
                    return "HL-1";
                case "HL2":
                    return "HL-2";
                case "HL3":
                    return "HL-3";
                case "HL4":
                    return "HL-4";
                case "HL5":
                    return "HL-5";
                case "HL6":
                    return "HL-6";
                case "HL7":
                    return "HL-7";
                case "HL8":
                    return "HL-8";
                case "HL9":
                    return "HL-9";
                case "HL10":
                    return "HL-10";
                case "HL11":
                    return "HL-11";
                case "HL12":
                    return "HL-12";
                case "HM1":
                    return "HM-1";
                case "HM2":
                    return "HM-2";
                case "HM3":
                    return "HM-3";
                case "HM4":
                    return "HM-4";
                case "HM5":
                    return "HM-5";
                case "BU1":
                    return "BU-1ST1";
                case "BU2":
                    return "BU-2";
                case "BU3":
                    return "BU-3";
            }

            return string.Empty;
        }

        protected override bool CheckShouldBeSkippedBasedOnLastModifiedDateTime(DataFile dataFile)
        {
            // Files last modified more than one month ago are skipped. The comparison is made in
            // local time.
            return dataFile.LastModifiedDateTime.ToLocalTime() < (DateTimeOffset)DateTime.Now.AddMonths(-1);
        }
    }
}
