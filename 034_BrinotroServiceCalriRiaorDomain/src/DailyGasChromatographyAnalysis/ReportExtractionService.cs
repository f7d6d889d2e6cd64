using System.Text.RegularExpressions;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis;

/// <summary>
/// Turns one Daily Gas Chromatography Analysis Word file into a report message, uploads the file
/// and publishes the message.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private static Regex _dateRegex =
        new("[0-9]{1,2}\\/[0-9]{1,2}\\/[0-9]{4} (?:[0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]");

    private readonly DailyGasChromatographyAnalysisReportConfigurations _dailyGasChromatographyAnalysisReportConfigurations;
    private readonly IMessageQueueClient<DailyGasChromatographyAnalysisReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IWordReader _wordReader;
    private const string datePattern = "d/M/yyyy hh:mm:ss";
    /// <summary>
    /// Instance state that persists between lines of one file; it is reset at the start of each
    /// read, so a new file starts in the default section until a stream heading is seen.
    /// </summary>
    private Section currentSection;

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyGasChromatographyAnalysisReportConfigurations> dailyGasChromatographyAnalysisReportConfigurations,
        IMessageQueueClient<DailyGasChromatographyAnalysisReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWordReader wordReader,
        IWorkspaceService workspaceService) : base(
        logger, processDataFileBackgroundServiceConfigurations, unitOfWork,
        dailyGasChromatographyAnalysisReportConfigurations.Value, workspaceService)
    {
        _dailyGasChromatographyAnalysisReportConfigurations = dailyGasChromatographyAnalysisReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _wordReader = wordReader;
    }

    /// <summary>
    /// Returns null on success or when the file is skipped, and the exception message on failure so
    /// the caller can record it.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var report = await ReadDailyGasChromatographyAnalysisReportAsync(stream, filePath);

            // A null date means the file was not a midnight report or had no timestamp line, so
            // nothing is uploaded or published.
            if (report.Date == null) return null;
            report.FilePath = filePath;
            // Compute Hash for Report
            var hashedMessage = _reportTraceService.GenerateHashContent(report);
            // The Word reader consumed the stream; rewinding lets the upload send the whole file.
            stream.Position = 0;
            report.DailyGasChromatographyAnalysisReportWorkspaceFileId =
                await UploadToWorkspaceAsync(stream, filePath);

            await _messageQueueClient.PublishAsync(report,
                _exchangeConfigurations.ExchangeName,
                "DailyGasChromatographyAnalysisReport",
                cancellationToken);

            // The report date is the trace key, so a later publish for the same date overwrites
            // the earlier trace.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = "DailyGasChromatographyAnalysisReport",
                MessageIdentifier = report.Date,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, nameof(ReadAsync));
            return e.Message;
        }

        return null;
    }

    public async Task<DailyGasChromatographyAnalysisReport> ReadDailyGasChromatographyAnalysisReportAsync(
        Stream stream,
        string filePath)
    {
        var report = new DailyGasChromatographyAnalysisReport();

        // Files outside the midnight run return an empty report whose null date tells the caller
        // to skip it.
        if (!CheckIsRequireToExtract(filePath))
        {
            _logger.LogInformation("Report not required to extract FilePath={FilePath}", filePath);

            return report;
        }

        currentSection = default;
        var text = await _wordReader.ReadAsync(stream);
        var lines = text.Split('\n');
        var index = 0;
        foreach (var line in lines)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                index++;

                continue;
            }

            var wholeRowBlock = Regex.Split(line.Trim(), @"\s+");
            var wholeRowText = string.Join(string.Empty, wholeRowBlock.Select(x => x).ToList());
            // Only the first timestamp found in the document is kept as the report date.
            if (report.Date == null) report.Date = GetDate(line);

            // The section must be updated before the row is parsed, because a heading row switches
            // the stream that subsequent component rows fill.
            GetSection(wholeRowText);
            switch (currentSection)
            {
                case Section.Stream1:
                    SetStreamData(wholeRowText, wholeRowBlock, report.Stream1Data);
                    break;

                case Section.Stream2:
                    SetStreamData(wholeRowText, wholeRowBlock, report.Stream2Data);
                    break;

                case Section.Stream3:
                    SetStreamData(wholeRowText, wholeRowBlock, report.Stream3Data);
                    break;
            }

            index++;
        }

        _logger.LogInformation("Done extract DailyGasChromatographyAnalysisReport Report={@Report}", report);

        return report;
    }

    /// <summary>
    /// True only when the file name holds a dotted run of numbers whose first part is 0, e.g.
    /// "report 0.00.00.12.docx" passes and "report 6.00.00.12.docx" does not.
    /// </summary>
    private bool CheckIsRequireToExtract(string filePath)
    {
        const string timePatternFromFile = "\\d+\\.\\d+\\.\\d+\\.\\d+";
        var match = Regex.Match(Path.GetFileName(filePath), timePatternFromFile);
        if (!match.Success) return false;

        var firstTimePart = match.Value;
        var firstIndexOfDot = firstTimePart.IndexOf('.');
        if (firstIndexOfDot <= 0) return false;

        return int.TryParse(firstTimePart.Substring(0, firstIndexOfDot), out var first) && first == 0;
    }

    /// <summary>
    /// Matching is on the row with all whitespace removed, and the first matching case wins, so
    /// order matters: "Methane" is tested before "Ethane" because "Methane" contains "Ethane".
    /// Names like "I-Butane" are case-sensitive. Values sit at token 2 for the reading and token 3
    /// for the average, but carbon dioxide is shifted one token right, presumably because its label
    /// spans two tokens in the source, and the total has a single value at token 1.
    /// </summary>
    private void SetStreamData(string wholeRowText, string[] blocks, StreamExtractedData data)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("Methane"):
                data.Methane = GetValue(blocks, 2);
                data.MethaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Ethane"):
                data.Ethane = GetValue(blocks, 2);
                data.EthaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Propane"):
                data.Propane = GetValue(blocks, 2);
                data.PropaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("I-Butane"):
                data.IButane = GetValue(blocks, 2);
                data.IButaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("N-Butane"):
                data.NButane = GetValue(blocks, 2);
                data.NButaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Neo-Pentane"):
                data.NeoPentane = GetValue(blocks, 2);
                data.NeoPentaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("i-Pentane"):
                data.IPentane = GetValue(blocks, 2);
                data.IPentaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("n-Pentane"):
                data.NPentane = GetValue(blocks, 2);
                data.NPentaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Hexane"):
                data.Hexane = GetValue(blocks, 2);
                data.HexaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Heptane"):
                data.Heptane = GetValue(blocks, 2);
                data.HeptaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Octane"):
                data.Octane = GetValue(blocks, 2);
                data.OctaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Nonane"):
                data.Nonane = GetValue(blocks, 2);
                data.NonaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Decane"):
                data.Decane = GetValue(blocks, 2);
                data.DecaneAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Nitrogen"):
                data.Nitrogen = GetValue(blocks, 2);
                data.NitrogenAverage = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("CarbonDioxide"):
                data.CarbonDioxide = GetValue(blocks, 3);
                data.CarbonDioxideAverage = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("Total"):
                data.Total = GetValue(blocks, 1);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// A row that names no stream leaves the current section unchanged.
    /// </summary>
    private void GetSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("Stream1"):
                currentSection = Section.Stream1;
                break;

            case var _ when wholeRowText.Contains("Stream2"):
                currentSection = Section.Stream2;
                break;

            case var _ when wholeRowText.Contains("Stream3"):
                currentSection = Section.Stream3;
                break;
        }
    }

    private string GetDate(string line)
    {
        var match = _dateRegex.Match(line);
        if (match.Success) return match.Value;

        return null;
    }

    /// <summary>
    /// An out-of-range position yields null with a warning instead of throwing, so a short row
    /// leaves that field null.
    /// </summary>
    private string? GetValue(string[] blocks, int position, bool isStringValue = false)
    {
        if (blocks == null || position < 0 || position >= blocks.Length)
        {
            _logger.LogWarning(
                $"Invalid position {position} for blocks array of size {(blocks != null ? blocks.Length : 0)}");
            return null;
        }

        return isStringValue ? blocks[position] : TryGetDecimalValue(blocks[position]);
    }

    /// <summary>
    /// Returns the cleaned text rather than the parsed number, keeping the document's own
    /// formatting, e.g. "85.123*" becomes "85.123"; anything that still fails to parse yields null.
    /// </summary>
    private string? TryGetDecimalValue(string input)
    {
        string? result = null;

        // Trim whitespace and remove '#' and '*' markers
        var cleaned = input.Trim()
            .Replace("#", "")
            .Replace("*", "");
        if (decimal.TryParse(cleaned, out _)) result = cleaned;
        return result;
    }
}
