using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Visions;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PdfSharp.Pdf.IO;
using PdfSharp.Pdf;

namespace Brinotro.Service.CalriRiaor.Domain.HIPLabReports;

public class ReportExtractionServiceGoogle : ReportExtractionServiceBase
{
    private readonly HIPLabReportConfigurations _hipLabReportConfigurations;
    private readonly IMessageQueueClient<ExtractedHIPLabReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IPDFReader _pDFReader;
    private readonly IVisionService _visionService;
    private readonly IVisionHelper _visionHelper;
    private readonly IPDFHelper _pDFHelper;

    /// <summary>
    /// This holds per-report parse state on the service instance, so one instance should read one
    /// report at a time.
    /// </summary>
    private string currentSection = string.Empty;
    private string currentSubSection = string.Empty;
    private List<TextBlock> HeaderRow { get; set; } = [];
    private List<TextBlock> Header2Row { get; set; } = [];

    private List<string> TestReportSectionKeywords = new List<string>()
    {
        "LabNo.",
        "LaboratoryNo.",
        "Type(No.)ofSample",
        "DateSampleReceived",
        "DateReport",
        "PurchaseOrderNo",
        "DateofPO",
        "SamplingPointID(Location)",
        "SamplingDate",
        "SamplingPressure(barg)",
        "SamplingTime(hours)",
        "SamplingTemperature(°C)",
        "CylinderNumber",
        "Sampler",
    };

    private List<string> MolecularWeightSectionKeywords = new List<string>()
    {
        "StockTankDryOil",
        "TotalDryFluid",
        "TotalDryFluidC6+"
    };

    private List<string> DensitySectionKeywords = new List<string>()
    {
        "StockTankDryOil",
        "TotalDryFluid",
        "TotalDryFluidC6+"
    };

    private List<string> APIGravitySectionKeywords = new List<string>()
    {
        "StockTankDryOil",
        "TotalDryFluid",
        "TotalDryFluidC6+",
        "MassFractionDryGasPhase",
        "MassFractionDryOilPhase",
        "FluidGrossCV@15°C",
    };

    private readonly string[] _datePatterns = new[] { "dMMMMyyyy", "dd.MM.yyyy" };
    public ReportExtractionServiceGoogle(
        ILogger<ReportExtractionServiceGoogle> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<HIPLabReportConfigurations> hipLabReportConfigurations,
        IMessageQueueClient<ExtractedHIPLabReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IPDFReader pDFReader,
        IVisionService visionService,
        IVisionHelper visionHelper,
        IPDFHelper pDFHelper,
        IWorkspaceService workspaceService
    ) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, hipLabReportConfigurations.Value, workspaceService)
    {
        _hipLabReportConfigurations = hipLabReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _pDFReader = pDFReader;
        _visionService = visionService;
        _visionHelper = visionHelper;
        _pDFHelper = pDFHelper;
    }

    /// <summary>
    /// Returns null on success and the exception message on failure. Upload, publish and trace run
    /// in that order. A failure after publishing still returns an error, even though the message
    /// has already gone out.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var report = await ReadHIPLabReportAsync(stream, filePath);
            var hashedMessage = _reportTraceService.GenerateHashContent(report);

            // upload report to workspace
            stream.Position = 0;
            // Row text is joined without spaces, so a date such as "5th March 2023" arrives as
            // "5thMarch2023". Removing the suffix leaves "5March2023", which matches "dMMMMyyyy".
            // A null or unmatched date throws here, and the report is not uploaded or published.
            var parsedDate = DateTime.ParseExact(RemoveDateSuffix(report.Date), _datePatterns,
                CultureInfo.InvariantCulture, DateTimeStyles.None);

            var num = GetRevisionNumber(filePath);
            var revisionStr = num == null ? string.Empty : $" Rev {num}";

            // Files go into a folder per report year. The name carries year and month, e.g. "TEST
            // REPORT 2023-03 Rev2.pdf".
            var uploadFolder = Path.Combine(_hipLabReportConfigurations.UploadFolder, parsedDate.ToString("yyyy"));
            Directory.CreateDirectory(uploadFolder);
            report.HIPLabReportWorkspaceFileId = await UploadToWorkspaceAsync(stream, filePath, uploadFolder,
                $"TEST REPORT {parsedDate:yyyy-MM}{revisionStr}.pdf");

            await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, "ExtractedHIPLabReport", cancellationToken);
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace()
            {
                ReportType = "ExtractedHIPLabReport",
                MessageIdentifier = $"{filePath}-{"ExtractedHIPLabReport"}_{report.Date}",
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

        return default;
    }

    public async Task<ExtractedHIPLabReport> ReadHIPLabReportAsync(
        Stream stream,
        string filePath,
        CancellationToken cancellationToken = default)
    {
        var report = new ExtractedHIPLabReport
        {
            FilePath = filePath,
        };

        var isTextFile = false;
        TextAnnotationResult? result = null;

        int totalPageCount = _pDFReader.GetPageCount(stream);
        for (int i = 0; i < totalPageCount; i++)
        {
            // PdfReader reads from the current position, so each page extraction starts again from
            // the beginning.
            stream.Position = 0;
            // Each page is sent on its own as a one-page PDF and disposed after its detection
            // call.
            using var extractedPage = ExtractPage(stream, i);

            result = await _visionService.PDFTextAnnotationsDetectionAsync(
                new FileParameter(extractedPage, Path.GetFileName(filePath)),
                Provider.Google,
                1,
                cancellationToken);

            _logger.LogInformation(
                "HIPLabReport FilePath={FilePath} PageNumber={PageNumber} DetectionResult={@DetectionResult}",
                filePath, i + 1, result);

            // All pages fill the same report. A field found again on a later page is overwritten,
            // except where a setter keeps the first value.
            ReadHIPLabReport(report, result, isTextFile);
        }

        _logger.LogInformation("Done extract HIPLabReport Report={@Report}", report);
        return report;
    }

    public ExtractedHIPLabReport ReadHIPLabReport(
        ExtractedHIPLabReport report,
        TextAnnotationResult textAnnotationResult,
        bool isTextFile = false)
    {
        // Fix rotated table
        if (textAnnotationResult.Angle.HasValue)
        {
            _visionHelper.Rotate(textAnnotationResult, -textAnnotationResult.Angle.Value);
        }

        // 35 is the tolerance passed to GetRows for putting blocks on one row.
        var allRows = _visionHelper.GetRows(textAnnotationResult.TextBlocks, 35);

        _logger.LogInformation("Rows={@Rows}", allRows);

        for (int i = 0; i < allRows.Count; i++)
        {
            var currentRow = allRows[i];

            for (int j = 0; j < currentRow.Count; j++)
            {
                // Section state lives in fields and is never reset. A section carries over to
                // later rows and later pages until another marker row appears. The call repeats
                // once per block in the row, with the same effect each time.
                GetSection(currentRow);
                var wholeRowText = string.Join(string.Empty, currentRow.Select(x => x.Text).ToList());

                switch (currentSection)
                {
                    case "TestReport":
                        SetTestReportSection(report, wholeRowText);
                        break;
                    case "RecombinedTotalFluidComposition":
                        SetRecombinedTotalFluidCompositionData(report, currentRow, wholeRowText);
                        break;
                    case "Result":
                        SetParameterResultData(report, currentRow, wholeRowText);
                        break;
                }

                switch (currentSubSection)
                {
                    case "Molecularweight":
                        SetMolecularWeightSection(report, wholeRowText);
                        break;
                    case "Density@15°C":
                        SetDensitySection(report, wholeRowText);
                        break;
                    case "APIGravity@60°F":
                        SetAPIGravitySection(report, wholeRowText);
                        break;
                }
            }
        }

        return report;
    }

    public string? RemoveDateSuffix(string? dateString)
    {
        if (dateString == null) return null;
        // The lookbehind only strips suffixes that directly follow a digit, so month names such as
        // "August" keep their letters.
        return Regex.Replace(dateString, @"(?<=\d)(st|nd|rd|th)", "");
    }

    private int? GetRevisionNumber(string filePath)
    {
        // Needs "Rev" directly followed by digits as a whole word: "Rev2" gives 2, "Rev 2" gives
        // null. A digit run too large for int throws, and ReadAsync then returns the error.
        var regex = new Regex(@"\bRev(\d+)\b", RegexOptions.IgnoreCase);
        var match = regex.Match(filePath);

        if (match.Success)
        {
            return int.Parse(match.Groups[1].Value);
        }

        return null; // Not found
    }

    private void SetAPIGravitySection(ExtractedHIPLabReport report, string wholeRowText)
    {
        // "TotalDryFluid" is a substring of "TotalDryFluidC6+", so a C6+ row hits both keys. The
        // "??" keeps the first value found for those three fields. The last three fields are
        // overwritten on every matching row.
        var dictionary = new Dictionary<string, Action<string>>
            {
                { "StockTankDryOil", (value) => report.APIGravity_StockTankDryOil = report.APIGravity_StockTankDryOil ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluid", (value) => report.APIGravity_TotalDryFluid = report.APIGravity_TotalDryFluid ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluidC6+", (value) => report.APIGravity_TotalDryFluidC6Plus = report.APIGravity_TotalDryFluidC6Plus ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "MassFractionDryGasPhase", (value) => report.APIGravity_MassFractionDryGasPhase = MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "MassFractionDryOilPhase", (value) => report.APIGravity_MassFractionDryOilPhase = MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "FluidGrossCV@15°C", (value) => report.APIGravity_FluidGrossCV = MassageResultString(value, @"(-?\d+(\.\d+)?)") },
            };

        var content = wholeRowText.ToLower();
        foreach (var item in APIGravitySectionKeywords)
        {
            if (content.Contains(item.ToLower()))
            {
                var value = GetValue(wholeRowText, item);
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item](value);
                }
            }
        }
    }

    private void SetDensitySection(ExtractedHIPLabReport report, string wholeRowText)
    {
        // The "??" keeps the first value, because a "TotalDryFluidC6+" row also contains
        // "TotalDryFluid".
        var dictionary = new Dictionary<string, Action<string>>
            {
                { "StockTankDryOil", (value) => report.Density_StockTankDryOil = report.Density_StockTankDryOil ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluid", (value) => report.Density_TotalDryFluid = report.Density_TotalDryFluid ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluidC6+", (value) => report.Density_TotalDryFluidC6Plus = report.Density_TotalDryFluidC6Plus ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
            };

        var content = wholeRowText.ToLower();
        foreach (var item in DensitySectionKeywords)
        {
            if (content.Contains(item.ToLower()))
            {
                var value = GetValue(wholeRowText, item);
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item](value);
                }
            }
        }
    }

    private void SetMolecularWeightSection(ExtractedHIPLabReport report, string wholeRowText)
    {
        // The "??" keeps the first value, because a "TotalDryFluidC6+" row also contains
        // "TotalDryFluid".
        var dictionary = new Dictionary<string, Action<string>>
            {
                { "StockTankDryOil", (value) => report.MolecularWeight_StockTankDryOil = report.MolecularWeight_StockTankDryOil ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluid", (value) => report.MolecularWeight_TotalDryFluid = report.MolecularWeight_TotalDryFluid ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "TotalDryFluidC6+", (value) => report.MolecularWeight_TotalDryFluidC6Plus = report.MolecularWeight_TotalDryFluidC6Plus ?? MassageResultString(value, @"(-?\d+(\.\d+)?)") },
            };

        var content = wholeRowText.ToLower();
        foreach (var item in MolecularWeightSectionKeywords)
        {
            if (content.Contains(item.ToLower()))
            {
                var value = GetValue(wholeRowText, item);
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item](value);
                }
            }
        }

    }

    private void SetTestReportSection(ExtractedHIPLabReport report, string wholeRowText)
    {
        // Both lab number keys write LabNo. If both appear, the later one in
        // TestReportSectionKeywords wins. Fields with a pattern become null when the value does
        // not match it.
        var dictionary = new Dictionary<string, Action<string>>
            {
                { "LabNo.", (value) => report.LabNo = MassageResultString(value) },
                { "LaboratoryNo.", (value) => report.LabNo = MassageResultString(value) },
                { "Type(No.)ofSample", (value) => report.SampleType = MassageResultString(value) },
                { "DateSampleReceived", (value) => report.SampleReceivedDate = MassageResultString(value) },
                { "DateReport", (value) => report.Date = MassageResultString(value) },
                { "PurchaseOrderNo", (value) => report.PurchaseOrderNo = MassageResultString(value) },
                { "DateofPO", (value) => report.PurchaseOrderDate = MassageResultString(value) },
                { "SamplingPointID(Location)", (value) => report.SamplingPointId = MassageResultString(value) },
                { "SamplingDate", (value) => report.SamplingDate = MassageResultString(value, @"(\d{2}\.\d{2}\.\d{4})") },
                { "SamplingPressure(barg)", (value) => report.SamplingPressure = MassageResultString(value) },
                { "SamplingTime(hours)", (value) => report.SamplingTime = MassageResultString(value, @"(-?\d+(\.\d+)?)") },
                { "SamplingTemperature(°C)", (value) => report.SamplingTemperature = MassageResultString(value) },
                { "CylinderNumber", (value) => report.CylinderNumber = MassageResultString(value, @"(\d{4}-[a-zA-Z]-\d{4})") },
                { "Sampler", (value) => report.Sampler = MassageResultString(value) },
            };

        var textContent = wholeRowText.ToLower();
        foreach (var item in TestReportSectionKeywords)
        {
            if (textContent.Contains(item.ToLower()))
            {
                var value = GetValue(wholeRowText, item);
                if (dictionary.ContainsKey(item))
                {
                    dictionary[item](value);
                }
            }
        }
    }

    private string GetValue(string wholeRowText, string keyword)
    {
        string? result = null;
        // Escapes only parentheses, so a "." in a keyword still matches any character. The lazy
        // group stops before the next run ending in a colon, or at the end of the row. The result
        // is the last non-blank group with colons removed, or null when nothing matches. Example:
        // "LabNo.:A123" gives "A123".
        Match match = Regex.Match(wholeRowText, keyword.Replace("(", @"\(").Replace(")", @"\)") + @"(.*?)(?=(.+:|$))");
        if (match.Success)
        {
            // Later groups override earlier ones, so the lookahead group wins over the capture
            // when both are non-blank.
            for (int i = 1; i < match.Groups.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(match.Groups[i].Value.Trim()))
                {
                    result = match.Groups[i].Value.Trim().Replace(":", string.Empty);
                }
            }
        }
        return result;
    }

    /// <summary>
    /// The order of these checks matters. "Result" is tested last, so a row that also names a
    /// section or subsection is assigned to that one. Subsections never clear currentSection, so a
    /// row can feed both switches.
    /// </summary>
    private void GetSection(List<TextBlock> row)
    {
        var wholeRowText = string.Join(string.Empty, row.Select(x => x.Text).ToList());
        if (wholeRowText != null)
        {
            if (wholeRowText.Contains("TestReport"))
            {
                currentSection = "TestReport";
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("Mole%Mass%Mole%Mass%"))
            {
                currentSection = "RecombinedTotalFluidComposition";
                HeaderRow = row;
            }
            else if (wholeRowText.Contains("Molecularweight"))
            {
                currentSubSection = "Molecularweight";
            }
            else if (wholeRowText.Contains("Density@15°C"))
            {
                currentSubSection = "Density@15°C";
            }
            else if (wholeRowText.Contains("APIGravity@60°F"))
            {
                currentSubSection = "APIGravity@60°F";
            }
            else if (wholeRowText.Contains("Result"))
            {
                currentSection = "Result";
                HeaderRow = row;
            }
        }
    }

    /// <summary>
    /// Without a pattern, the value is returned unchanged. With a pattern, only the first match is
    /// returned, or null when there is none. Example: "12.5 bar" with the number pattern gives
    /// "12.5".
    /// </summary>
    private string? MassageResultString(string? value, string? regex = null)
    {
        if (string.IsNullOrWhiteSpace(regex) || value == null)
        {
            return value;
        }

        Match match = Regex.Match(value, regex);
        if (match.Success)
        {
            return match.Value;
        }

        return null;
    }

    /// <summary>
    /// The first cell has all spaces removed. A cell with more than two space-separated parts keeps
    /// a leading number apart and joins the rest. The joined row is then split on spaces and the
    /// piece at index is taken. "@" becomes "0" and "," becomes ".", e.g. "12,5" gives "12.5". An
    /// index out of range is logged and gives null.
    /// </summary>
    private string? GetSanitizedString(List<TextBlock> row, int index)
    {
        var values = row.Select(x => x.Text).ToList();
        for (int i = 0; i < values.Count; i++)
        {
            if (i == 0)
            {
                values[i] = values[i].Replace(" ", "");
            }

            if (values[i].Contains(" "))
            {
                var splittedValue = values[i].Split(" ").ToList();
                if (splittedValue.Count() > 2)
                {
                    var firstItem = splittedValue[0];
                    if (decimal.TryParse(firstItem, out var decimalResult))
                    {
                        splittedValue.RemoveAt(0);
                        var tailItem = string.Join("", splittedValue);
                        values[i] = firstItem + " " + tailItem;
                    } else
                    {
                        values[i] = string.Join("", splittedValue);
                    }
                }
            }
        }

        var splitted = string.Join(" ", values).Split(" ");
        var result = string.Empty;

        try
        {
            result = splitted[index].Replace("@", "0").Replace(" ", "").Replace(",", ".");
            if (decimal.TryParse(result, out var decimalResult))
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
    /// Concatenates every block in the row that lines up with the header block, within a tolerance
    /// of 10. A missing header block gives null.
    /// </summary>
    private string? GetResult(ICollection<TextBlock> textBlocks, TextBlock? textBlock)
    {
        var stringBuilder = new StringBuilder();
        if (textBlock != null)
        {
            foreach (var item in textBlocks)
            {
                if (_visionHelper.CheckIsSameColumn(item, textBlock, 10))
                {
                    stringBuilder.Append(item.Text);
                }
            }
        }

        var result = stringBuilder.ToString();
        return GetResult(result);
    }

    /// <summary>
    /// Empty text and "NaN" in any case are both treated as no value.
    /// </summary>
    private string? GetResult(string result)
    {
        if (string.IsNullOrEmpty(result) || result.Equals("NaN", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }

        return result;
    }

    /// <summary>
    /// Import mode is what lets pages be added to another document. The caller owns and disposes
    /// the returned stream.
    /// </summary>
    private Stream ExtractPage(Stream pdf, int pageIndex)
    {
        var stream = new MemoryStream();

        using PdfDocument pdfDocument = PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        using var newDoc = new PdfSharp.Pdf.PdfDocument();

        newDoc.AddPage(pdfDocument.Pages[pageIndex]);
        newDoc.Save(stream);

        return stream;
    }

    private void SetRecombinedTotalFluidCompositionData(ExtractedHIPLabReport report, List<TextBlock> row, string wholeRowText)
    {
        try
        {
            // The header holds two Mole/Mass pairs. The first pair is read as dry and the last as
            // wet. With only one pair, dry and wet read the same column.
            var moleColumnTextBlock1 = HeaderRow.Where(x => x.Text.Contains("Mole")).FirstOrDefault();
            var massColumnTextBlock1 = HeaderRow.Where(x => x.Text.Contains("Mass")).FirstOrDefault();

            var moleColumnTextBlock2 = HeaderRow.Where(x => x.Text.Contains("Mole")).LastOrDefault();
            var massColumnTextBlock2 = HeaderRow.Where(x => x.Text.Contains("Mass")).LastOrDefault();

            // Only the first matching name in the chain is used, and "Totals" is checked last. Any
            // exception is logged, and the row's values are left unset.
            if (wholeRowText.Contains("CO2(CarbonDioxide)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.CO2 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.CO2 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.CO2 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.CO2 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("N2(Nitrogen)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.N2 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.N2 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.N2 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.N2 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C1(Methane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C1 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C1 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C1 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C1 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C2(Ethane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C2 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C2 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C2 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C2 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C3(Propane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C3 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C3 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C3 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C3 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("i-C4(Iso-Butane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.IC4 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.IC4 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.IC4 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.IC4 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("n-C4(n-Butane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.NC4 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.NC4 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.NC4 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.NC4 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("i-C5(Iso-Pentane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.IC5 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.IC5 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.IC5 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.IC5 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("n-C5(n-Pentane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.NC5 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.NC5 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.NC5 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.NC5 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("neo-C5(neo-Pentane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.NeoC5 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.NeoC5 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.NeoC5 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.NeoC5 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C6(Hexane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C6 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C6 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C6 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C6 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C7(Heptane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C7 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C7 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C7 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C7 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C8(Octane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C8 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C8 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C8 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C8 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C9(Nonane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C9 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C9 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C9 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C9 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C10(Decane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C10 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C10 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C10 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C10 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C11(Undecane)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C11 = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C11 = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C11 = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C11 = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("C12+(DodecanePlus)", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.C12Plus = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.C12Plus = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.C12Plus = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.C12Plus = GetResult(row, massColumnTextBlock2);
            }
            else if (wholeRowText.Contains("Totals", StringComparison.OrdinalIgnoreCase))
            {
                report.DryCompositionMole.Total = GetResult(row, moleColumnTextBlock1);
                report.DryCompositionMass.Total = GetResult(row, massColumnTextBlock1);
                report.WetCompositionMole.Total = GetResult(row, moleColumnTextBlock2);
                report.WetCompositionMass.Total = GetResult(row, massColumnTextBlock2);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "SetRecombinedTotalFluidCompositionData error. Row={@row}", row);
        }
    }

    private void SetParameterResultData(ExtractedHIPLabReport report, List<TextBlock> row, string wholeRowText)
    {
        try
        {
            // The value column is located by the header block containing "Result". Without one,
            // every value here is null.
            var resultColumnTextBlock = HeaderRow.Where(x => x.Text.Contains("Result", StringComparison.OrdinalIgnoreCase)).FirstOrDefault();
            // Each Karl Fischer row is told apart by its unit text. Mass is checked first, so a
            // row naming both Mass and a ppm unit counts as Mass.
            if (wholeRowText.Contains("WatercontentbyKarlFisher", StringComparison.OrdinalIgnoreCase) &&
                wholeRowText.Contains("Mass", StringComparison.OrdinalIgnoreCase))
            {
                report.WaterContentByKarlFisher_Mass = GetResult(row, resultColumnTextBlock);
            }
            else if (wholeRowText.Contains("WatercontentbyKarlFisher", StringComparison.OrdinalIgnoreCase) &&
                wholeRowText.Contains("ppm(wt)", StringComparison.OrdinalIgnoreCase))
            {
                report.WaterContentByKarlFisher_ppm_wt = GetResult(row, resultColumnTextBlock);
            }
            else if (wholeRowText.Contains("WatercontentbyKarlFisher", StringComparison.OrdinalIgnoreCase) &&
                wholeRowText.Contains("ppm(v)", StringComparison.OrdinalIgnoreCase))
            {
                report.WaterContentByKarlFisher_ppm_v = GetResult(row, resultColumnTextBlock);
            }
            else if (wholeRowText.Contains("MercuryContent", StringComparison.OrdinalIgnoreCase) &&
                wholeRowText.Contains("ng/mL", StringComparison.OrdinalIgnoreCase))
            {
                report.MecuryContent_ng_ml = GetResult(row, resultColumnTextBlock);
            }
            else if (wholeRowText.Contains("SayboltColor", StringComparison.OrdinalIgnoreCase))
            {
                report.SayboltColor = GetResult(row, resultColumnTextBlock);
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "SetParameterResultData error. Row={@row}", row);
        }
    }
}
