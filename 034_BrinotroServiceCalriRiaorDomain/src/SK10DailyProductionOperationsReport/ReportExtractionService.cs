using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.PDFs;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly SK10DailyProductionOperationsReportConfigurations _configurations;
    private readonly IMessageQueueClient<SK10DailyProductionOperationsReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IPDFReader _pDFReader;
    private static Regex _dateRegex = new(@"([0-9]\d{1}[/][0-9]\d{1}[/]\d{2})");

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<SK10DailyProductionOperationsReportConfigurations> SK10DailyProductionOperationsReportConfigurations,
        IMessageQueueClient<SK10DailyProductionOperationsReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IPDFReader pDFReader,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, SK10DailyProductionOperationsReportConfigurations.Value, workspaceService)
    {
        _configurations = SK10DailyProductionOperationsReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _pDFReader = pDFReader;
    }

    /// <summary>
    /// Returns null on success and the exception message on failure, so callers treat a non-null
    /// result as an error.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var SK10DailyProductionOperationsReport = ReadSK10DailyProductionOperationsReport(stream, filePath);

            var strSK10DailyProductionOperationsReportEx = JsonSerializer.Serialize(SK10DailyProductionOperationsReport);

            _logger.LogDebug("SK10DailyProductionOperationsReport ExtractionResult={result}", strSK10DailyProductionOperationsReportEx);

            // The report already carries the file path; setting it again here keeps the hash and
            // the trace key tied to this file.
            SK10DailyProductionOperationsReport.FilePath = filePath;

            // The hash is taken before publishing, so it covers the same content as the published
            // message, including the file path.
            byte[] hashedMessage = _reportTraceService.GenerateHashContent(SK10DailyProductionOperationsReport);

            await _messageQueueClient.PublishAsync(SK10DailyProductionOperationsReport, _exchangeConfigurations.ExchangeName, "SK10DailyProductionOperationsReport", cancellationToken);

            // The trace is written only after a successful publish; if publishing throws, no trace
            // is recorded.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = "SK10DailyProductionOperationsReport",
                MessageIdentifier = SK10DailyProductionOperationsReport.FilePath,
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

    public SK10DailyProductionOperationsReport ReadSK10DailyProductionOperationsReport(Stream stream, string filePath)
    {
        var report = new SK10DailyProductionOperationsReport
        {
            FilePath = filePath,
        };

        var text = _pDFReader.ReadText(stream);
        _logger.LogDebug(text);
        // Lines are split on '\n' only, so any '\r' stays on each line; the date regex and Trim
        // tolerate it.
        var inputs = text.Split('\n');

        // Tracks the index of the current line so that values on later lines can be reached by
        // offset.
        var record = 0;

        foreach (var input in inputs)
        {
            // Blank lines still advance the index, so offsets count them too.
            if (string.IsNullOrWhiteSpace(input))
            {
                record++;
                continue;

            }

            if (input.Contains("Operation Date:", StringComparison.OrdinalIgnoreCase))
            {
                // The date is expected on the line after the label; if the label is the last line,
                // this index is out of range and the whole read fails.
                report.Date = GetDate(inputs[record + 1]);
            }

            if (input.Trim().Contains("Loss Time Injury (LTI) FREE", StringComparison.OrdinalIgnoreCase))
            {
                // The value is expected nine lines below the label, blank lines included; for a
                // label on line 20 it reads line 29.
                report.LossTimeInjuryFree = TryGetDecimalValue(inputs, record, 9);
            }

            record++;
        }

        _logger.LogInformation("Report={@Report}", report);

        return report;

    }

    /// <summary>
    /// Returns the first dd/dd/dd-shaped match, such as "12/05/24", as text without validating it
    /// as a date; returns null if there is none.
    /// </summary>
    private string? GetDate(string line)
    {
        var match = _dateRegex.Match(line);
        if (match.Success)
        {
            return match.Value;
        }

        return null;
    }

    /// <summary>
    /// Returns the trimmed text rather than a parsed number so the published value keeps its
    /// original form; returns null if it is not a decimal.
    /// </summary>
    private string TryGetDecimalValue(string[] inputs, int currentIndex, int targetIndex)
    {
        if (decimal.TryParse(inputs[currentIndex + targetIndex].Trim(), out _))
        {
            return inputs[currentIndex + targetIndex].Trim();
        }

        return null;
    }
}
