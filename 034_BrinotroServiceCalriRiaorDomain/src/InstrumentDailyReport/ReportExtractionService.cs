using System.Text.RegularExpressions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;

namespace Brinotro.Service.CalriRiaor.Domain.InstrumentDailyReport;

/// <summary>
/// Represents a service that extracts report from Excel.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly InstrumentDailyReportConfigurations _instrumentDailyReportConfigurations;
    private readonly IMessageQueueClient<InstrumentDailyReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly ReportTraceConfigurations _reportTraceConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IWordReader _wordReader;
    /// <summary>
    /// Instance state, but never read or written by the shown members.
    /// </summary>
    private string _lastSection = string.Empty;

    /// <summary>
    /// Static, so both lists are shared across all instances; nothing shown adds to them.
    /// </summary>
    private static readonly ICollection<SectionMapping> SectionMappings =
        new List<SectionMapping>();
    private static readonly ICollection<SectionMapping> SubSectionMappings =
       new List<SectionMapping>();

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportExtractionService"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="processDataFileBackgroundServiceConfigurations"></param>
    /// <param name="unitOfWork"></param>
    /// <param name="instrumentDailyReportConfigurations"></param>
    /// <param name="messageQueueClient"></param>
    /// <param name="exchangeConfigurations"></param>
    /// <param name="reportTraceService"></param>
    /// <param name="wordReader"></param>
    /// <param name="reportTraceConfigurations"></param>
    /// <param name="workspaceService"></param>
    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<InstrumentDailyReportConfigurations> instrumentDailyReportConfigurations,
        IMessageQueueClient<InstrumentDailyReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWordReader wordReader,
        IOptions<ReportTraceConfigurations> reportTraceConfigurations,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, instrumentDailyReportConfigurations.Value, workspaceService)
    {
        _instrumentDailyReportConfigurations = instrumentDailyReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _wordReader = wordReader;
        _reportTraceConfigurations = reportTraceConfigurations.Value;
    }

    /// <inheritdoc />
    protected override async Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        try
        {
            //Reads a InstrumentDailyReport and converts it to a specially formatted string.
            var extractionResult = await ReadInstrumentDailyReportAsync(stream);

            // Each date section is handled separately, so one file can publish several messages
            // and skip others.
            foreach (var report in extractionResult)
            {
                report.FilePath = filePath;
                var hashedMessage = _reportTraceService.GenerateHashContent(report);

                // The trace is looked up by report type and date, so two files covering the same
                // date share one trace record.
                var reportTrace = await _reportTraceService.GetReportTraceAsync(nameof(InstrumentDailyReport), report.Date);

                // Publishing is skipped only when content checking is on, a trace exists and the
                // hash matches; a missing trace always publishes.
                if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace != null && _reportTraceService.IsHashedMessageSame(reportTrace.ContentHash, hashedMessage))
                {
                    _logger.LogInformation("Content for Message {MessageIdentifier} is same", report.Date);
                    continue;
                }

                await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, typeof(InstrumentDailyReport).Name, cancellationToken);
                await _reportTraceService.UpsertReportTraceAsync(
                    new ReportTrace
                    {
                        ReportType = nameof(InstrumentDailyReport),
                        MessageIdentifier = report.Date,
                        ContentHash = hashedMessage,
                        LastPublishDateTime = DateTimeOffset.UtcNow,
                        PublishStatus = PublishStatus.Completed
                    }
                );
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, @"ReadAsync");
            return ex.Message;
        }

        return null;
    }

    /// <summary>
    /// Reads an InstrumentDailyReport from a stream.
    /// </summary>
    /// <param name="stream">The stream to read.</param>
    /// <returns>A list of <see cref="InstrumentDailyReport"/> instance.</returns>
    public async Task<List<InstrumentDailyReport>> ReadInstrumentDailyReportAsync(Stream stream)
    {
        var reportList = new List<InstrumentDailyReport>();
        // Lines before the first date line fill this placeholder, which is never added to the list
        // and so is discarded.
        var report = new InstrumentDailyReport();
        // The split is on '\n' only, so a trailing '\r' stays on each line and is removed later
        // only by Trim or by the blank-line check.
        var lines = (await _wordReader.ReadAsync(stream)).Split('\n');

        int lineIndex = 0;

        foreach (var line in lines)
        {
            if (string.IsNullOrWhiteSpace(line))
            {
                // lineIndex must rise on every path, including skipped lines, so it keeps matching
                // the index of the current line in lines.
                ++lineIndex;
                continue;
            }

            var date = GetDate(line);

            if (date != null)
            {
                // A line holding a date starts a new report; the checks below also run on that
                // same date line.
                report = new InstrumentDailyReport();
                report.Date = date;
                reportList.Add(report);
            }

            if (line.Contains("Sampling result", StringComparison.OrdinalIgnoreCase))
            {
                report.GasContent = GetSamplingResult(lines, lineIndex, "Gas Content (ml)");
                report.CondyContent = GetSamplingResult(lines, lineIndex, "Condy Content (ml)");
            }

            if (line.Contains("DCS", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("FGS", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("ASD", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("Communication", StringComparison.OrdinalIgnoreCase))
            {
                // The += on a null string starts from empty, so the first appended line gives
                // "text\n".
                report.DCS_FGS_ASD_Communication += GetText(line) + "\n";
            }

            if (line.Contains("LWP VISIT", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("Visit Layang (LWP)", StringComparison.OrdinalIgnoreCase) ||
                line.Contains("LWP", StringComparison.OrdinalIgnoreCase))
            {
                // A line already present in the LWP text is not appended again, so headings
                // repeated inside the section are not duplicated.
                if (string.IsNullOrWhiteSpace(report.LWP) ||
                    !report.LWP.Contains(line.Trim(), StringComparison.OrdinalIgnoreCase))
                {
                    report.LWP += GetText(line) + "\n";
                }

                if (line.Contains("LWP VISIT", StringComparison.OrdinalIgnoreCase) ||
                    line.Contains("Visit Layang (LWP)", StringComparison.OrdinalIgnoreCase))
                {
                    // Scanning starts on the next line; the lines it appends are also checked
                    // again by the outer loop, where the duplicate check above stops a second
                    // copy.
                    GetLWPData(lines, lineIndex + 1, report);
                }
            }

            ++lineIndex;
        }

        return reportList;
    }

    private string? GetDate(string line)
    {
        var match = _dateRegex.Match(line);

        if (match.Success)
        {
            return match.Value;
        }

        return null;
    }

    private string GetText(string line)
    {
        return _textRegex.Replace(line, "").Trim();
    }

    /// <summary>
    /// The keyword is looked for within 20 lines of the heading, and the value is taken exactly 10
    /// lines below the keyword line; e.g. keyword at 57 reads line 67.
    /// </summary>
    private string? GetSamplingResult(string[] lines, int index, string keyword)
    {
        for (int i = index; i < index + 20 && i < lines.Length; i++)
        {
            if (lines[i].Contains(keyword, StringComparison.OrdinalIgnoreCase))
            {
                return i + 10 < lines.Length ? lines[i + 10] : null;
            }
        }

        return null;
    }

    private void GetLWPData(string[] lines, int index, InstrumentDailyReport instrumentDailyReport)
    {
        for (int i = index; i < lines.Length; i++)
        {
            var isDate = GetDate(lines[i]) != null;

            // The section ends at a date line, at a line starting with a digit, or at a line that
            // is neither an "a)"-style item nor begins with a non-word character; a blank line
            // also stops it.
            if (isDate ||
                (!string.IsNullOrWhiteSpace(lines[i]) && char.IsDigit(lines[i][0])) ||
                !_numberingRegex.IsMatch(lines[i]))
            {
                break;
            }

            instrumentDailyReport.LWP += GetText(lines[i]) + "\n";
        }
    }

    /// <summary>
    /// Not used by any shown member.
    /// </summary>
    private string[] _datePatterns = {
        "d MMM yyyy",
        "d MMMM yyyy"
    };

    /// <summary>
    /// Expects a day with a two-letter suffix, then a month name of three or more letters, then a
    /// four-digit year, e.g. "3rd March 2024"; a day without a suffix does not match.
    /// </summary>
    Regex _dateRegex = new Regex(@"(\d{1,2}[a-z]{2})(\s)([a-zA-Z]{3,})(\s)(\d{4})");

    /// <summary>
    /// Strips one leading item marker of one or two word characters and ")", e.g. "a) Pump check"
    /// becomes "Pump check".
    /// </summary>
    Regex _textRegex = new Regex(@"\A(\w{1,2}\))");

    /// <summary>
    /// Unlike the text regex, this also matches any line starting with a non-word character such as
    /// a bullet or a space.
    /// </summary>
    Regex _numberingRegex = new Regex(@"\A(\w{1,2}\)|\W)");
}
