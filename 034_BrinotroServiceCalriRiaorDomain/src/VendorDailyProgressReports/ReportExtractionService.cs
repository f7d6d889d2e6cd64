namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>
    {
        new("Overall Work", 1, null, StringComparingMode.Contains, false),
        new("D. TODAY'S WORK PROGRESS SUMMARY", 1, null, StringComparingMode.Contains, false),
        new("E. PLAN FOR TOMORROW", 1, null, StringComparingMode.Contains, false),
        new("F. MANHOURS EXPOSURE", 1, null, StringComparingMode.Contains, false),
    };

    private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>
    {
        new("Overall Work", 1, null, StringComparingMode.Contains, false),
        new("D. TODAY'S WORK PROGRESS SUMMARY", 1, null, StringComparingMode.Contains, false),
        new("E. PLAN FOR TOMORROW", 1, null, StringComparingMode.Contains, false),
        new("F. MANHOURS EXPOSURE", 1, null, StringComparingMode.Contains, false),
    };

    private readonly VendorDailyProgressReportConfigurations _configurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IReportTraceService _reportTraceService;
    private readonly IMessageQueueClient<VendorDailyProgressReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly ReportTraceConfigurations _reportTraceConfigurations;

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<VendorDailyProgressReportConfigurations> configurations,
        IExcelReportHelper excelReportHelper,
        IExcelReader excelReader,
        IMessageQueueClient<VendorDailyProgressReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IOptions<ReportTraceConfigurations> reportTraceConfigurations,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, configurations.Value, workspaceService)
    {
        _configurations = configurations.Value;
        _excelReader = excelReader;
        _excelReportHelper = excelReportHelper;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _reportTraceConfigurations = reportTraceConfigurations.Value;
    }

    /// <summary>
    /// Each sheet is checked against its own trace, and only the changed sheets are published,
    /// together in one message.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var vendorDailyProgressReport = await ReadVendorDailyProgressReportAsync(stream);
            vendorDailyProgressReport.FilePath = filePath;

            ICollection<VendorDailyProgressReportDetail> recordsToRemove = new List<VendorDailyProgressReportDetail>();
            ICollection<ReportTrace> tracesToUpsert = new List<ReportTrace>();
            // Serializing is done only to log the result at debug level.
            var result = JsonSerializer.Serialize(vendorDailyProgressReport);
            _logger.LogDebug("VendorDailyProgressReport ExtractionResult={result}", result);

            foreach (var vendorDailyProgressReportDetail in vendorDailyProgressReport.VendorDailyProgressReportDetails)
            {
                // The key combines the file path and tab name, so a renamed file or tab starts
                // with a fresh trace.
                string messageIdentifier = filePath + "-" + vendorDailyProgressReportDetail.TabName;
                byte[] hashedMessage = _reportTraceService.GenerateHashContent(vendorDailyProgressReportDetail);
                var reportTrace = await _reportTraceService.GetReportTraceAsync("VendorDailyProgressReport", messageIdentifier);
                if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace != null
                                                                      && _reportTraceService.IsHashedMessageSame(
                                                                          reportTrace.ContentHash, hashedMessage))
                {
                    _logger.LogInformation("Content for Message {MessageIdentifier} is same", messageIdentifier);
                    recordsToRemove.Add(vendorDailyProgressReportDetail);
                }
                else
                {
                    // The trace is written only after publishing succeeds, so a failed publish
                    // leaves the sheet to be published again on a later run.
                    tracesToUpsert.Add(new ReportTrace()
                    {
                        ReportType = "VendorDailyProgressReport",
                        MessageIdentifier = messageIdentifier,
                        ContentHash = hashedMessage,
                        LastPublishDateTime = DateTimeOffset.UtcNow,
                        PublishStatus = PublishStatus.Completed,
                    });
                }
            }

            // Removal happens after the loop because changing the collection while enumerating it
            // would throw.
            foreach (var vendorDailyProgressReportDetail in recordsToRemove)
            {
                vendorDailyProgressReport.VendorDailyProgressReportDetails.Remove(vendorDailyProgressReportDetail);
            }

            // When every sheet is unchanged, nothing is published.
            if (vendorDailyProgressReport.VendorDailyProgressReportDetails.Count > 0)
            {
                await _messageQueueClient.PublishAsync(vendorDailyProgressReport, _exchangeConfigurations.ExchangeName, "VendorDailyProgressReport", cancellationToken);
                foreach (var reportTrace in tracesToUpsert)
                {
                    await _reportTraceService.UpsertReportTraceAsync(reportTrace);
                }
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, nameof(ReadAsync));
            return e.Message;
        }

        return null;
    }

    /// <summary>
    /// Only sheets whose cell at row 1, column 1 contains the report title are kept; a sheet with
    /// fewer than two rows or columns is skipped.
    /// </summary>
    public async Task<VendorDailyProgressReport> ReadVendorDailyProgressReportAsync(Stream stream)
    {
        var dataSet = await _excelReader.ReadAsync(stream);

        var vendorDailyProgressReport = new VendorDailyProgressReport();
        for (var dataTableIndex = 0; dataTableIndex < dataSet.Tables.Count; dataTableIndex++)
        {
            DataTable table = dataSet.Tables[dataTableIndex];
            string currentSection = string.Empty;
            string currentSubSection = string.Empty;

            var vendorDailyProgressReportDetail = new VendorDailyProgressReportDetail();
            vendorDailyProgressReportDetail.TabName = table.TableName;
            if (table.Rows.Count > 1 && table.Columns.Count > 1
                && table.Rows[1][1].ToString().Contains("VENDOR DAILY PROGRESS REPORT"))
            {
                for (var i = 0; i < table.Rows.Count; i++)
                {
                    // Section and subsection are tracked with identical mappings, so both always
                    // hold the same heading.
                    currentSection = _excelReportHelper.GetCurrentSection(table, i, currentSection, SectionMappings);
                    currentSubSection = _excelReportHelper.GetCurrentSection(table, i, currentSubSection, SubSectionMappings);

                    // Column 1 of the row decides whether a numbered activity row begins.
                    var currentSectionObject = GetCurrentSectionObject(currentSection, currentSubSection, vendorDailyProgressReportDetail, table.Rows[i][1].ToString());
                    _excelReportHelper.CalculateProperties(table, i, currentSectionObject, 0);
                }

                _logger.LogInformation(
                    "Done Extract Report Day={Day} Report={Report}",
                    vendorDailyProgressReportDetail.TabName, JsonSerializer.Serialize(vendorDailyProgressReportDetail));
                vendorDailyProgressReport.VendorDailyProgressReportDetails.Add(vendorDailyProgressReportDetail);
            }
        }

        return vendorDailyProgressReport;
    }

    /// <summary>
    /// Selects the object that the current row's cells fill. Inside the activity sections, a row
    /// whose column 1 parses as an integer adds a new activity; any other row falls back to the
    /// detail.
    /// </summary>
    private object GetCurrentSectionObject(string section, string subSection, VendorDailyProgressReportDetail vendorDailyProgressReportDetail, string currentRowValue)
    {
        int outContractorNumber = 0;
        switch (section)
        {
            case "Overall Work":
                return vendorDailyProgressReportDetail;
            case "D. TODAY'S WORK PROGRESS SUMMARY":
                if (int.TryParse(currentRowValue, out outContractorNumber))
                {
                    vendorDailyProgressReportDetail.TodayWorkProgress.Add(new VendorActivity());
                    return vendorDailyProgressReportDetail.TodayWorkProgress.Last();
                }

                break;
            case "E. PLAN FOR TOMORROW":
                if (int.TryParse(currentRowValue, out outContractorNumber))
                {
                    vendorDailyProgressReportDetail.PlanForTomorrow.Add(new VendorActivity());
                    return vendorDailyProgressReportDetail.PlanForTomorrow.Last();
                }

                break;
            default:
                return vendorDailyProgressReportDetail;
        }

        return vendorDailyProgressReportDetail;
    }
}
