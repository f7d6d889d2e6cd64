using System.Data;
using System.Text.Json;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.QAQCDailyProductionReport;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly IMessageQueueClient<QAQCDailyProductionReport>? _messageQueueClient;
    private readonly Exchange.ExchangeConfigurations? _exchangeConfigurations;
    private readonly QAQCDailyProductionReportConfigurations? _qAQCDailyProductionReportConfigurations;
    private readonly IReportTraceService? _reportTraceService;
    private readonly IExcelReader? _excelReader;
    private readonly IExcelReportHelper? _excelReportHelper;

    private static readonly ICollection<SectionMapping> SectionMappings = [];
    private static readonly ICollection<SectionMapping> SubSectionMappings = [];

    private bool isCurrentDayData;
    private string dateValue = string.Empty;
    public ReportExtractionService(ILogger<ReportExtractionService> logger, IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations, IUnitOfWork unitOfWork, IOptions<QAQCDailyProductionReportConfigurations> qAQCDailyProductionReportConfigurations, IExcelReportHelper excelReportHelper, IExcelReader excelReader, IMessageQueueClient<QAQCDailyProductionReport> messageQueueClient, IOptions<Exchange.ExchangeConfigurations> exchangeConfigurations, IReportTraceService reportTraceService, IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, qAQCDailyProductionReportConfigurations.Value, workspaceService)
    {
        _qAQCDailyProductionReportConfigurations = qAQCDailyProductionReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
    }

    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var result = await ReadQAQCDailyProductionReportAsync(stream);
            var @string = JsonSerializer.Serialize(result);
            _logger.LogDebug("QAQCDailyProductionReport ExtractionResult={result}", @string);
            result.FilePath = filePath;

            var hashedMessage = _reportTraceService.GenerateHashContent(result);
            await _messageQueueClient.PublishAsync(result, _exchangeConfigurations.ExchangeName, nameof(QAQCDailyProductionReport), cancellationToken);
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = nameof(QAQCDailyProductionReport),
                MessageIdentifier = result.FilePath,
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

        return default;
    }

    public async Task<QAQCDailyProductionReport?> ReadQAQCDailyProductionReportAsync(Stream stream)
    {
        var result = await _excelReader.ReadAsync(stream);
        for (var ctr = 0; ctr < result.Tables.Count; ctr++)
        {
            var table = result.Tables[ctr];
            if (table.TableName.Trim() == Constants.IMPORT)
            {
                return ReadQAQCDailyProductionReportData(table);
            }
        }
        return default;
    }

    private QAQCDailyProductionReport? ReadQAQCDailyProductionReportData(DataTable dataTable)
    {
        var result = new QAQCDailyProductionReport();
        isCurrentDayData = false;
        dateValue = string.Empty;

        for (var ctr = 0; ctr < dataTable.Rows.Count; ctr++)
        {
            var value = CheckIsNewDayData(dataTable.Rows[ctr][0].ToString(), result);
            if (value is null)
                continue;

            _excelReportHelper.CalculateProperties(dataTable, ctr, value);
        }

        return result;
    }
    
    private object? CheckIsNewDayData(string? value, QAQCDailyProductionReport? result)
    {
        if (string.IsNullOrWhiteSpace(value))
            return default;

        if (DateTime.TryParse(value, out _))
        {
            isCurrentDayData = true;
            dateValue = value;
            return default;
        }

        if (isCurrentDayData)
        {
            var data = new QAQCDailyProductionReportDetail()
            {
                Date = dateValue
            };
            result.QAQCDailyProductionReportDetails.Add(data);

            return result.QAQCDailyProductionReportDetails.Last();
        }

        return default;
    }
}
