using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly FPSOLabDailyReportConfigurations _FPSOLabDailyReportConfigurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IMessageQueueClient<FPSOLabDailyReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly ReportTraceConfigurations _reportTraceConfigurations;


    /// <summary>
    /// Instance state that survives across rows of one sheet; it is cleared when each sheet starts.
    /// </summary>
    private string _lastSection = string.Empty;

    /// <summary>
    /// Primary sections that switch which object later rows map into.
    /// </summary>
    private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>
    {
        new SectionMapping("Inlet Sep", 1, null, StringComparingMode.Contains, false),
        new SectionMapping("Cargo Tanks Sample", 2, null, StringComparingMode.Contains, false),
        new SectionMapping("PW from MP Sep for salinity", 1, null, StringComparingMode.Contains, false),
        new SectionMapping("Salinity - PW from MP Sep and Cooling Water",1, null, StringComparingMode.Contains, false),
    };

    /// <summary>
    /// Same list as the primary mappings, tracked on its own so the cargo tank rows can tell a
    /// section's first row from the rows after it.
    /// </summary>
    private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>
    {
        new SectionMapping("Inlet Sep", 1, null, StringComparingMode.Contains, false),
        new SectionMapping("Cargo Tanks Sample", 2, null, StringComparingMode.Contains, false),
        new SectionMapping("PW from MP Sep for salinity", 1, null, StringComparingMode.Contains, false),
        new SectionMapping("Salinity - PW from MP Sep and Cooling Water",1, null, StringComparingMode.Contains, false),
    };


    private readonly IReportTraceService _reportTraceService;


    public ReportExtractionService(ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork, IOptions<FPSOLabDailyReportConfigurations> FPSOLabDailyReportConfigurations, 
        IExcelReportHelper excelReportHelper, IExcelReader excelReader, IMessageQueueClient<FPSOLabDailyReport> messageQueueClient, 
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService, IOptions<ReportTraceConfigurations> reportTraceConfigurations, IWorkspaceService workspaceService) :
        base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, FPSOLabDailyReportConfigurations.Value, workspaceService)
    {
        _FPSOLabDailyReportConfigurations = FPSOLabDailyReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _reportTraceConfigurations = reportTraceConfigurations.Value;
    }


    /// <summary>
    /// Each sheet starts with empty section names, so section state from earlier sheets does not
    /// carry into it.
    /// </summary>
    public async Task<ICollection<FPSOLabDailyReportDetail>> ReadFPSOLabDailyReportAsync(Stream stream)
    {
        var dataSet = await _excelReader.ReadAsync(stream);
        var fpsoLabDailyReports = new List<FPSOLabDailyReportDetail>();
        for (int i = 0; i < dataSet.Tables.Count; i++)
        {
            _lastSection = string.Empty;
            var dataTable = dataSet.Tables[i];
            string primarySection = string.Empty;
            string subSection = string.Empty;
            var dailyReport = new FPSOLabDailyReportDetail();
            dailyReport.MessageIdentifier = dataTable.TableName;
            for (int j = 0; j < dataTable.Rows.Count; j++)
            {
                primarySection = _excelReportHelper.GetCurrentSection(dataTable, j, primarySection, SectionMappings);
                subSection = _excelReportHelper.GetCurrentSection(dataTable, j, subSection, SubSectionMappings);
                // Column 1 of the row decides whether a cargo tank row starts a new tank.
                var currentSection = GetCurrentSectionObject(primarySection, subSection, dailyReport, dataTable.Rows[j][1].ToString());
                _excelReportHelper.CalculateProperties(dataTable, j, currentSection);
            }
            //Filter only 'receiving' tank
            dailyReport.CargoTanks = dailyReport.CargoTanks.Where(x => x.Remarks.Contains("Receiving", StringComparison.OrdinalIgnoreCase)).ToList();
            fpsoLabDailyReports.Add(dailyReport);
        }

        return fpsoLabDailyReports;
    }

    /// <summary>
    /// Picks the object that the current row's attributes are written into. Rows outside a known
    /// section map into the detail itself.
    /// </summary>
    private object GetCurrentSectionObject(string section, string subSection, FPSOLabDailyReportDetail FPSOLabDailyReport, string currentRowValue)
    {
        switch (section)
        {
            case "Inlet Sep":
                return FPSOLabDailyReport.FPSOCrudeAPIReading;
            case "Cargo Tanks Sample":
                if (subSection.Contains(("Cargo Tanks Sample")))
                {
                    // The first row of the section only records the section name and returns the
                    // list, so no tank is made from the header row. Only rows after it with a
                    // value in column 1 each add a new tank.
                    if (subSection == _lastSection)
                    {
                        if (!string.IsNullOrEmpty(currentRowValue))
                        {
                            FPSOLabDailyReport.CargoTanks.Add(new CargoTank());
                            return FPSOLabDailyReport.CargoTanks.Last();
                        }
                    }

                    _lastSection = subSection;
                    return FPSOLabDailyReport.CargoTanks;
                }
                // A primary section of "Cargo Tanks Sample" without a matching subsection falls
                // through and returns the tank list.
                break;
            default:
                return FPSOLabDailyReport;
        }
        return FPSOLabDailyReport.CargoTanks;
    }

    /// <summary>
    /// Returns null on success and the exception message on failure. Sheets whose content hash
    /// matches the stored trace are dropped before publishing.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var dailyReport = new FPSOLabDailyReport();
            dailyReport.FilePath = filePath;

            #region To reduce redundant data
                dailyReport.FPSOLabDailyReportDetails = await ReadFPSOLabDailyReportAsync(stream);
                ICollection<FPSOLabDailyReportDetail> recordsToRemove = new List<FPSOLabDailyReportDetail>();
                ICollection<ReportTrace> tracesToUpsert = new List<ReportTrace>();
                foreach (var dailyFPSOLabReport in dailyReport.FPSOLabDailyReportDetails)
                {
                    // The hash is computed after the receiving-tank filter, so changes to tanks
                    // that are not receiving do not count as a change.
                    var hashedMessage = _reportTraceService.GenerateHashContent(dailyFPSOLabReport);
                    var reportTrace = await _reportTraceService.GetReportTraceAsync(nameof(FPSOLabDailyReport), dailyFPSOLabReport.MessageIdentifier);
                    // Content checking can be switched off in configuration; then every sheet is
                    // upserted and published.
                    if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace != null && _reportTraceService.IsHashedMessageSame(reportTrace.ContentHash, hashedMessage))
                    {
                        _logger.LogInformation("Content for Message {MessageIdentifier} is same", dailyFPSOLabReport.MessageIdentifier);
                        recordsToRemove.Add(dailyFPSOLabReport);
                        continue;
                    }

                    // The trace is marked Completed only after publishing succeeds.
                    tracesToUpsert.Add(new()
                    {
                        ReportType = nameof(FPSOLabDailyReport),
                        MessageIdentifier = dailyFPSOLabReport.MessageIdentifier,
                        ContentHash = hashedMessage,
                        LastPublishDateTime = DateTimeOffset.UtcNow,
                        PublishStatus = PublishStatus.Completed
                    });
                }



                // Removal happens after the loop because the collection cannot be changed while it
                // is being enumerated.
                foreach (var dailyFPSOLabReport in recordsToRemove)
                {
                    dailyReport.FPSOLabDailyReportDetails.Remove(dailyFPSOLabReport);
                }
            #endregion

            _logger.LogInformation("Done Extract Report {Report}", JsonSerializer.Serialize(dailyReport));
            // Nothing is published when every sheet matched its stored hash.
            if (dailyReport.FPSOLabDailyReportDetails.Count > 0)
            {
                await _messageQueueClient.PublishAsync(dailyReport, _exchangeConfigurations.ExchangeName, nameof(FPSOLabDailyReport), cancellationToken);
                foreach (var reportTrace in tracesToUpsert)
                {
                    await _reportTraceService.UpsertReportTraceAsync(reportTrace);
                }
            }

            return null;

        }
        catch (Exception ex)
        {
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }
    }
}
