using System.Text.Json;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Visions;
using Brinotro.Service.CalriRiaor.Domain.VisionAPI;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

/// <summary>
/// Turns a workbook into one WellTestReport, publishes it to the message queue, then records a
/// trace with its content hash.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly WellTestReportConfigurations _wellTestReportConfigurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IMessageQueueClient<CalriRiaor.Domain.WellTestReport.WellTestReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private string _lastSection = string.Empty;

    public ReportExtractionService(ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<WellTestReportConfigurations> wellTestReportConfigurations,
        IExcelReportHelper excelReportHelper,
        [FromKeyedServices("ClosedXML")] IExcelReader excelReader,
        IMessageQueueClient<CalriRiaor.Domain.WellTestReport.WellTestReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork,
            wellTestReportConfigurations.Value, workspaceService)
    {
        _wellTestReportConfigurations = wellTestReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
    }

    protected override async Task<string> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        try
        {
            // FilePath is set only after serializing, so the logged JSON omits it, while the hash
            // and the published message include it.
            var result = await ReadWellTestReportAsync(stream, filePath);
            var message = JsonSerializer.Serialize(result);
            _logger.LogInformation("WellTestReport ExtractionResult={result}", message);
            result.FilePath = filePath;

            // The hash is computed before publishing; the trace stores the hash of exactly what
            // was sent.
            var hashedMessage = _reportTraceService.GenerateHashContent(result);

            await _messageQueueClient.PublishAsync(result, _exchangeConfigurations.ExchangeName,
                typeof(CalriRiaor.Domain.WellTestReport.WellTestReport).Name, cancellationToken);

            // Trace is written only after PublishAsync returns; if publishing throws, no trace is
            // stored for this message.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = nameof(CalriRiaor.Domain.WellTestReport.WellTestReport),
                MessageIdentifier = result.MessageIdentifier,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception ex)
        {
            // Errors are reported by returning the message text; null means success.
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }

        return null;
    }

    public async Task<CalriRiaor.Domain.WellTestReport.WellTestReport> ReadWellTestReportAsync(Stream stream,
        string filePath)
    {
        var dataSet = await _excelReader.ReadAsync(stream);
        // One report per workbook; each matching sheet overwrites MessageIdentifier, so it ends up
        // holding the last "DB" sheet's name.
        var wellTestReport = new CalriRiaor.Domain.WellTestReport.WellTestReport();
        var fileName = Path.GetFileNameWithoutExtension(filePath).Trim();
        for (var i = 0; i < dataSet.Tables.Count; i++)
        {
            var table = dataSet.Tables[i];
            // Only sheets whose trimmed name contains "DB" are read, e.g. "HL1DB"; every other
            // sheet is skipped.
            if (table.TableName.Trim().Contains("DB"))
            {
                wellTestReport.MessageIdentifier = fileName + "-" + table.TableName.Trim();
                for (var j = 0; j < table.Rows.Count; j++)
                {
                    DateTime dateOnly;
                    // Only rows whose first cell parses as a date are data rows; headers and blank
                    // rows fall out here.
                    if (DateTime.TryParse(table.Rows[j][0].ToString(), out dateOnly))
                    {
                        // Every "DB" is removed from the sheet name, so "HL1DB" gives well name
                        // "HL1".
                        string wellName = table.TableName.Trim().Replace("DB", "");
                        // An unlisted well name yields null; such rows are skipped.
                        var report = GetWellTestReportType(wellName);
                        if (report == null)
                        {
                            continue;
                        }
                        _excelReportHelper.CalculateProperties(table, j, report);
                        wellTestReport.WellTestReportDetails.Add(report);
                    }
                }
            }
        }

        return wellTestReport;
    }

    /// <summary>
    /// Maps a well name to its record layout; the match is exact and case-sensitive.
    /// </summary>
    private IWellTestReportDetail GetWellTestReportType(string wellName)
    {
        switch (wellName)
        {
            case "HL1":
            case "HM1":
            case "HL2":
            case "HM2":
            case "HL3":
            case "HL4":
            case "HL5":
            case "HL6":
            case "HL7":
            case "HL8":
            case "HL11":
            case "HL12":
                return new HLWellTestReport
                {
                    WellName = wellName
                };
            case "HM3":
            case "HM4":
            case "HM5":
            case "HL9":
            case "HL10":
                return new HMWellTestReport
                {
                    WellName = wellName
                };
            case "LA1":
            case "LA2RD":
            case "LA4ST1":
                return new LAWellTestReport
                {
                    WellName = wellName
                };
            case "LA3":
                return new LA3WellTestReport
                {
                    WellName = wellName
                };
            case "BU1ST1":
                return new BU1WellTestReport
                {
                    WellName = wellName
                };
            case "BU2":
            case "BU3":
                return new BUWellTestReport
                {
                    WellName = wellName
                };
        }

        return null;
    }
}
