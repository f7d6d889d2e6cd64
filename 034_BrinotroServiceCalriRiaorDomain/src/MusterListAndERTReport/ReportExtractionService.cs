using System.Data;
using System.Text.RegularExpressions;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.MusterListAndERTReport;

/// <summary>
/// Represents a service that extracts report from Excel.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly MusterListAndERTReportConfigurations _configurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IMessageQueueClient<MusterListAndERTReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;

    /// <summary>
    /// Initializes a new instance of the <see cref="ReportExtractionService"/> class.
    /// </summary>
    /// <param name="logger"></param>
    /// <param name="processDataFileBackgroundServiceConfigurations"></param>
    /// <param name="unitOfWork"></param>
    /// <param name="musterListAndERTReportConfigurations"></param>
    /// <param name="excelReportHelper"></param>
    /// <param name="excelReader"></param>
    /// <param name="messageQueueClient"></param>
    /// <param name="exchangeConfigurations"></param>
    /// <param name="reportTraceService"></param>
    /// <param name="workspaceService"></param>
    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<MusterListAndERTReportConfigurations> musterListAndERTReportConfigurations,
        IExcelReportHelper excelReportHelper,
        IExcelReader excelReader,
        IMessageQueueClient<MusterListAndERTReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, musterListAndERTReportConfigurations.Value, workspaceService)
    {
        _configurations = musterListAndERTReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
    }

    /// <inheritdoc />
    protected override async Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        // Any failure is caught and its message returned instead of thrown, so a null return means
        // the report was extracted, published and traced.
        try
        {
            //Reads a MusterListAndERTReport and converts it to a specially formatted string.
            var extractionResult = await ReadMusterListAndERTReportAsync(stream, filePath);
            // The debug JSON is serialized before FilePath is assigned, so the logged payload
            // shows the path as the reader left it.
            var message = System.Text.Json.JsonSerializer.Serialize(extractionResult);
            _logger.LogDebug("MusterListAndERTReport ExtractionResult={result}", message);
            extractionResult.FilePath = filePath;
            // The hash is taken after FilePath is set, so the same content arriving under another
            // file name gives a different hash.
            var hashedMessage = _reportTraceService.GenerateHashContent(extractionResult);

            // Unlike the instrument report, there is no hash comparison here: every read publishes
            // again, and the trace is only upserted after the publish.
            await _messageQueueClient.PublishAsync(extractionResult, _exchangeConfigurations.ExchangeName, "MusterListAndERTReport", cancellationToken);
            // The trace is keyed by file path, not by report date, so each file gets its own trace
            // record.
            await _reportTraceService.UpsertReportTraceAsync(
                new ReportTrace
                {
                    ReportType = "MusterListAndERTReport",
                    MessageIdentifier = extractionResult.FilePath,
                    ContentHash = hashedMessage,
                    LastPublishDateTime = DateTimeOffset.UtcNow,
                    PublishStatus = PublishStatus.Completed
                }
            );
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, @"ReadAsync");
            return ex.Message;
        }

        return null;
    }

    /// <summary>
    /// Reads an MusterListAndERT from a stream with one record only.
    /// </summary>
    /// <param name="filePath"></param>
    /// <param name="stream">The stream to read.</param>
    /// <returns>A <see cref="MusterListAndERTReport"/> instance.</returns>
    public async Task<MusterListAndERTReport> ReadMusterListAndERTReportAsync(Stream stream, string filePath)
    {
        // Only the first sheet whose trimmed name equals "MusterList" is read; the comparison is
        // case-sensitive and any later matching sheet is ignored.
        var dataSet = await _excelReader.ReadAsync(stream);

        for (int dataSetIndex = 0; dataSetIndex < dataSet.Tables.Count; dataSetIndex++)
        {
            DataTable dataTable = dataSet.Tables[dataSetIndex];

            if (dataTable.TableName.Trim() == "MusterList")
            {
                return ReadMusterListAndERTReportData(dataTable, filePath);
            }
        }

        // When no such sheet exists the result is null, so ReadAsync fails on the FilePath
        // assignment and returns that exception's message.
        return null!;
    }

    private MusterListAndERTReport ReadMusterListAndERTReportData(DataTable dataTable, string filePath)
    {
        var result = new MusterListAndERTReport();

        result.Date = GetDateFromFileName(filePath);

        for (int rowIndex = 0; rowIndex < dataTable.Rows.Count; rowIndex++)
        {
            // Every row is fed into the same result object, so a later row can overwrite values an
            // earlier row set.
            _excelReportHelper.CalculateProperties(dataTable, rowIndex, result, 0);
        }

        return result;
    }

    private string? GetDateFromFileName(string filePath)
    {
        var fileName = Path.GetFileNameWithoutExtension(filePath);
        // Only the first date-like match in the name without its extension is used; with none,
        // Date stays null.
        var match = _dateRegex.Match(fileName);

        if (match.Success)
        {
            return match.Value;
        }

        return null;
    }

    /// <summary>
    /// Matches two digits, dash, two digits, dash, two digits, e.g. "daily 05-03-24" gives
    /// "05-03-24"; the order of the parts is taken as written.
    /// </summary>
    static Regex _dateRegex = new Regex(@"([0-9]\d{1}[-][0-9]\d{1}[-]\d{2})");
}
