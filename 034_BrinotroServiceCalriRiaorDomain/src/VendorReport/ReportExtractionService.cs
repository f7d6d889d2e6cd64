namespace Brinotro.Service.CalriRiaor.Domain.VendorReport;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>();

    private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>();
    private readonly VendorReportConfigurations _vendorReportConfigurations;

    private readonly IMessageQueueClient<VendorReport> _messageQueueClient;

    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly ReportTraceConfigurations _reportTraceConfigurations;

    private readonly IReportTraceService _reportTraceService;
    private readonly IWordReader _wordReader;
    private string _lastSection = string.Empty;

    private string datePattern = "dd.MM.yyyy";
    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<VendorReportConfigurations> vendorReportConfigurations,
        IMessageQueueClient<VendorReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWordReader wordReader,
        IOptions<ReportTraceConfigurations> reportTraceConfigurations,
        IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, vendorReportConfigurations.Value, workspaceService)
    {
        _vendorReportConfigurations = vendorReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _wordReader = wordReader;
        _reportTraceService = reportTraceService;
        _reportTraceConfigurations = reportTraceConfigurations.Value;
    }

    /// <summary>
    /// Returns null when the report was published or skipped as unchanged, and the exception
    /// message when any step fails; a thrown exception never escapes.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var vendorReport = await ReadVendorReportAsync(stream);
            vendorReport.FilePath = filePath;

            byte[] hashedMessage = _reportTraceService.GenerateHashContent(vendorReport);
            // The trace key depends only on the report date, so two files with the same date share
            // one trace, and a null date yields the key "VendorReport ".
            var reportTrace = await _reportTraceService.GetReportTraceAsync("VendorReport", "VendorReport " + vendorReport.Date);
            // A report is skipped only when content checking is on, a trace exists and its hash
            // matches; with checking off every file is published again.
            if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace != null
                                                                  && _reportTraceService.IsHashedMessageSame(reportTrace.ContentHash, hashedMessage))
            {
                _logger.LogInformation("Content for Message {MessageIdentifier} is same", vendorReport.Date);
                return null;
            }

            // Publishing comes before the trace upsert, so a failed publish leaves the old trace
            // in place and the next run retries.
            await _messageQueueClient.PublishAsync(vendorReport, _exchangeConfigurations.ExchangeName, "VendorReport", cancellationToken);

            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace()
            {
                ReportType = "VendorReport",
                MessageIdentifier = "VendorReport " + vendorReport.Date,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed,
            });
        }
        catch (Exception e)
        {
            _logger.LogError(e, nameof(ReadAsync));
            return e.Message;
        }

        return null;
    }

    /// <summary>
    /// Scans the extracted text line by line for fixed headings; a field whose heading is absent
    /// stays null.
    /// </summary>
    public async Task<VendorReport> ReadVendorReportAsync(Stream stream)
    {
        VendorReport vendorReport = new VendorReport();

        var results = await _wordReader.ReadAsync(stream);
        // Splitting on '\n' alone leaves a trailing '\r' on lines from CRLF text, which is why the
        // matches below trim each line.
        var lines = results.Split('\n'); // Convert text to lines
        int index = 0;
        foreach (var line in lines)
        {
            // Skip empty lines
            if (string.IsNullOrWhiteSpace(line))
            {
                // The index has to advance on skipped lines too, or it would drift from the line
                // being read.
                index++;
                continue;
            }

            // Only the exact heading text matches after trimming and ignoring case; a heading with
            // extra words on the same line is missed.
            if (line.Trim().Equals("DATE :", StringComparison.OrdinalIgnoreCase))
            {
                vendorReport.Date = GetDate(lines, index + 1);
            }

            if (line.Trim().Equals("CONTRACTOR", StringComparison.OrdinalIgnoreCase))
            {
                // The contractor name is taken two lines below its heading, so the layout must
                // keep one line between them.
                vendorReport.VendorName = GetText(lines, index + 2);
            }

            // The heading uses a typographic apostrophe, so a straight apostrophe in the document
            // will not match.
            if (line.Trim().Equals("TODAY’S WORK PROGRESS SUMMARY :", StringComparison.OrdinalIgnoreCase))
            {
                vendorReport.TodaySummary = GetTodaySummary(lines, index);
            }

            if (line.Trim().Equals("PLAN FOR TOMORROW :", StringComparison.OrdinalIgnoreCase))
            {
                vendorReport.TomorrowPlan = GetTomorrowPlan(lines, index);
            }

            index++;
        }

        return vendorReport;
    }

    /// <summary>
    /// Returns the text only when it parses as "dd.MM.yyyy", for example "05.03.2024", and null
    /// otherwise; an index past the end throws.
    /// </summary>
    private string GetDate(string[] lines, int index)
    {
        var date = lines[index].Replace("\r", "").Trim();
        if (DateTimeOffset.TryParseExact(date, datePattern, CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
        {
            return date.Trim();
        }

        return null;
    }

    private string GetText(string[] lines, int index)
    {
        return lines[index].Trim();
    }

    /// <summary>
    /// The result includes the heading line itself and runs to the end of the text when "PLAN FOR
    /// TOMORROW :" never appears.
    /// </summary>
    private string GetTodaySummary(string[] lines, int index)
    {
        string todaySummary = string.Empty;
        for (int i = index; i < lines.Length; i++)
        {
            if (lines[i].Trim().Equals("PLAN FOR TOMORROW :", StringComparison.OrdinalIgnoreCase))
            {
                break;
            }

            todaySummary += lines[i].Trim() + "\n";
        }

        return todaySummary;
    }

    /// <summary>
    /// Also starts with its own heading and stops at "MANHOURS EXPOSURE", or at the end of the text
    /// if that heading is missing.
    /// </summary>
    private string GetTomorrowPlan(string[] lines, int index)
    {
        string tomorrowPlan = string.Empty;
        for (int i = index; i < lines.Length; i++)
        {
            if (lines[i].Trim().Equals("MANHOURS EXPOSURE", StringComparison.OrdinalIgnoreCase))
            {
                break;
            }

            tomorrowPlan += lines[i].Trim() + "\n";
        }

        return tomorrowPlan;
    }
}
