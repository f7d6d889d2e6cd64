using System.Text.Json;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private static readonly ICollection<SectionMapping> SectionMappings =
    [
        new SectionMapping("Cooling Medium Sampling", 12, stringComparingMode: StringComparingMode.Contains),
        new SectionMapping("Saybolt Color", 12, stringComparingMode: StringComparingMode.Contains)
    ];

    private static readonly ICollection<SectionMapping> SubSectionMappings =
    [
        new SectionMapping("Cooling Medium Sampling", 12, stringComparingMode: StringComparingMode.Contains), 
        new SectionMapping("Saybolt Color", 12, stringComparingMode: StringComparingMode.Contains)
    ];

    private readonly IMessageQueueClient<ProcessDailyReport>? _messageQueueClient;
    private readonly Exchange.ExchangeConfigurations? _exchangeConfigurations;
    private readonly ProcessDailyReportConfigurations? _processDailyReportConfigurations;
    private readonly IReportTraceService? _reportTraceService;
    private readonly IExcelReader? _excelReader;
    private readonly IExcelReportHelper? _excelReportHelper;
    private string _lastSection = string.Empty;
    private readonly ReportTraceConfigurations _reportTraceConfigurations;

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<ProcessDailyReportConfigurations> processDailyReportConfigurations,
        IExcelReportHelper excelReportHelper,
        IExcelReader excelReader,
        IMessageQueueClient<ProcessDailyReport> messageQueueClient,
        IOptions<Exchange.ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IOptions<ReportTraceConfigurations> reportTraceConfigurations,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, processDailyReportConfigurations.Value, workspaceService)
    {
        _processDailyReportConfigurations = processDailyReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _reportTraceConfigurations = reportTraceConfigurations.Value;
    }

    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var results = await ReadProcessDailyReportAsync(stream);

            foreach (var result in results)
            {
                result.FilePath = filePath;
                var hashedMessage = _reportTraceService.GenerateHashContent(result);
                var reportTrace = await _reportTraceService.GetReportTraceAsync(nameof(ProcessDailyReport), result.MessageIdentifier);
                if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace is not null && _reportTraceService.IsHashedMessageSame(reportTrace.ContentHash, hashedMessage))
                {
                    _logger.LogInformation("Content for Message {MessageIdentifier} is same", result.MessageIdentifier);
                    continue;
                }

                await _messageQueueClient.PublishAsync(result, _exchangeConfigurations.ExchangeName, nameof(ProcessDailyReport), cancellationToken);
                await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
                {
                    ReportType = nameof(ProcessDailyReport),
                    MessageIdentifier = result.MessageIdentifier,
                    ContentHash = hashedMessage,
                    LastPublishDateTime = DateTimeOffset.UtcNow,
                    PublishStatus = PublishStatus.Completed
                });
            }
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }

        return default;
    }

    public async Task<List<ProcessDailyReport>> ReadProcessDailyReportAsync(Stream stream)
    {
        var result = await _excelReader.ReadAsync(stream);

        var processDailyReports = new List<ProcessDailyReport>();

        for (var ctr = 0; ctr < result.Tables.Count; ctr++)
        {
            var table = result.Tables[ctr];
            var currentSection = string.Empty;
            var currentSubSection = string.Empty;
            var processDailyReport = new ProcessDailyReport { MessageIdentifier = table.TableName };
            for (var ctr2 = 0; ctr2 < table.Rows.Count; ctr2++)
            {
                currentSection = _excelReportHelper.GetCurrentSection(table, ctr2, currentSection, SectionMappings);
                currentSubSection = _excelReportHelper.GetCurrentSection(table, ctr2, currentSubSection, SubSectionMappings);
                var currentSectionObject = GetCurrentSectionObject(currentSection, currentSubSection, processDailyReport);
                _excelReportHelper.CalculateProperties(table, ctr2, currentSectionObject);
            }

            processDailyReports.Add(processDailyReport);
        }

        return processDailyReports;
    }

    private object GetCurrentSectionObject(string section, string subSection, ProcessDailyReport processDailyReport)
    {
        switch (section)
        {
            case "Cooling Medium Sampling": return processDailyReport.CoolingMediumSampling;
            case "Saybolt Color": return processDailyReport.SayboltColour;
            default: return processDailyReport;
        }
    }

}
