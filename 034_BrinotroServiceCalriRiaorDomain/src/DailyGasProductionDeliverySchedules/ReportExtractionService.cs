using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

/// <summary>
/// Reads the 90-day sheet of a delivery schedule workbook and publishes the parsed report; any
/// failure is returned as a message instead of thrown.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private const string Date = "Date";
    private const string Unit = "MMscf/d";
    private const string SK90Days = "SK10 90 Days";
    private const string Firm = "Firm";
    private const string Total = "Total";

    private readonly DailyGasProductionDeliveryScheduleConfigurations _dailyGasProductionDeliveryScheduleConfigurations;

    /// <summary>
    /// Headings that switch the current section; the number is passed through to the helper
    /// unchanged.
    /// </summary>
    private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>
    {
        new(Firm, 1),
        new(Total, 1)
    };

    /// <summary>
    /// Headings that switch the sub-section: Date marks the header row, Unit marks the start of
    /// daily rows.
    /// </summary>
    private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>
    {
        new(Date, 1),
        new(Unit, 2)
    };

    private readonly IMessageQueueClient<NinetyDailyGasProductionDelivery> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyGasProductionDeliveryScheduleConfigurations> dailyGasProductionDeliveryScheduleConfigurations,
        IMessageQueueClient<NinetyDailyGasProductionDelivery> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IExcelReader excelReader,
        IExcelReportHelper excelReportHelper,
        IWorkspaceService workspaceService)
        : base(
            logger,
            processDataFileBackgroundServiceConfigurations,
            unitOfWork,
            dailyGasProductionDeliveryScheduleConfigurations.Value,
            workspaceService)
    {
        _dailyGasProductionDeliveryScheduleConfigurations = dailyGasProductionDeliveryScheduleConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _excelReader = excelReader;
        _excelReportHelper = excelReportHelper;
    }

    /// <summary>
    /// Returns null on success, or the exception message when reading or publishing failed, so the
    /// base can record the outcome.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var ninetyDailyGasProductionDelivery = await ReadDailyGasProductionDeliverySchedulesAsync(stream, filePath);

            // Publishing happens only after the whole sheet is parsed; a null report (no matching
            // sheet) is still passed on as it stands.
            await _messageQueueClient.PublishAsync(
                ninetyDailyGasProductionDelivery,
                _exchangeConfigurations.ExchangeName,
                "NinetyDailyGasProductionDelivery",
                cancellationToken);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }

        return null;
    }

    /// <summary>
    /// Only the first sheet whose name matches "SK10 90 Days", ignoring case, is parsed; returns
    /// null when no sheet matches.
    /// </summary>
    public async Task<NinetyDailyGasProductionDelivery?> ReadDailyGasProductionDeliverySchedulesAsync(Stream stream,
        string filePath)
    {
        var fileStreamResult = await _excelReader.ReadAsync(stream);

        foreach (DataTable table in fileStreamResult.Tables)
        {
            if (table.TableName.Equals(SK90Days, StringComparison.OrdinalIgnoreCase))
            {
                // Section state carries from row to row, so a row with no heading keeps the last
                // heading seen.
                var currentSection = string.Empty;
                var currentSubSection = string.Empty;

                var report = new NinetyDailyGasProductionDelivery { FilePath = filePath };

                // Parse sections
                for (var i = 0; i < table.Rows.Count; i++)
                {
                    // Dumps the first 15 cells of each row; a sheet with fewer than 15 columns
                    // makes this throw when debug logging is on.
                    if (_logger.IsEnabled(LogLevel.Debug))
                    {
                        var debugRow = new List<object>();
                        for (var j = 0; j < 15; j++)
                        {
                            debugRow.Add(new { i, j, column = table.Rows[i][j] });
                        }

                        _logger.LogDebug("Row[{RowIndex}]={@Columns}", i, debugRow);
                    }

                    // The section must be updated before the checks below, so the heading row
                    // itself is classified by its own heading.
                    currentSection = _excelReportHelper.GetCurrentSection(table, i, currentSection, SectionMappings);
                    currentSubSection =
                        _excelReportHelper.GetCurrentSection(table, i, currentSubSection, SubSectionMappings);

                    // Rows under Firm that come before the Date or Unit headings hold the schedule
                    // header values; the three schedules sit side by side at column offsets 0, 6
                    // and 12.
                    if (currentSection == Firm && currentSubSection != Date && currentSubSection != Unit)
                    {
                        _excelReportHelper.CalculateProperties(table, i, report.Firm, 0);
                        _excelReportHelper.CalculateProperties(table, i, report.Outlook1, 6);
                        _excelReportHelper.CalculateProperties(table, i, report.Outlook2, 12);
                    }

                    // Once the Unit heading is seen, every row until Total is a daily row for all
                    // three schedules.
                    if (currentSubSection == Unit && currentSection != Total)
                    {
                        var dailyGasProductionDeliverySchedule = new DailyGasProductionDeliverySchedule();
                        _excelReportHelper.CalculateProperties(table, i, dailyGasProductionDeliverySchedule, 0);
                        // Blank dates and the closing Total row are skipped, so each list holds
                        // only real days.
                        if (!string.IsNullOrEmpty(dailyGasProductionDeliverySchedule.Date) &&
                            dailyGasProductionDeliverySchedule.Date != Total)
                        {
                            report.Firm.DailyGasProductionDeliverySchedules.Add(dailyGasProductionDeliverySchedule);
                        }

                        var dailyGasProductionDeliverySchedule1 = new DailyGasProductionDeliverySchedule();
                        _excelReportHelper.CalculateProperties(table, i, dailyGasProductionDeliverySchedule1, 6);
                        if (!string.IsNullOrEmpty(dailyGasProductionDeliverySchedule1.Date) &&
                            dailyGasProductionDeliverySchedule1.Date != Total)
                        {
                            report.Outlook1.DailyGasProductionDeliverySchedules.Add(dailyGasProductionDeliverySchedule1);
                        }

                        var dailyGasProductionDeliverySchedule2 = new DailyGasProductionDeliverySchedule();
                        _excelReportHelper.CalculateProperties(table, i, dailyGasProductionDeliverySchedule2, 12);
                        if (!string.IsNullOrEmpty(dailyGasProductionDeliverySchedule2.Date) &&
                            dailyGasProductionDeliverySchedule2.Date != Total)
                        {
                            report.Outlook2.DailyGasProductionDeliverySchedules.Add(dailyGasProductionDeliverySchedule2);
                        }
                    }
                }

                _logger.LogDebug("Report={@Report}", report);

                return report;
            }
        }

        return null;
    }
}
