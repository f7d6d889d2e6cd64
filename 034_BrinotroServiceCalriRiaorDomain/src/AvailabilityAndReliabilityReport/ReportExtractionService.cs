using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.AvailabilityAndReliabilityReport
{
    /// <summary>
    /// Publishes one message per monthly sheet. A sheet is skipped when its hash matches the last
    /// published one.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private readonly AvailabilityAndReliabilityReportConfigurations _availabilityAndReliabilityReportConfigurations;
        private readonly IMessageQueueClient<AvailabilityAndReliabilityReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        private readonly ReportTraceConfigurations _reportTraceConfigurations;
        private readonly IExcelReader _excelReader;
        private readonly IExcelReportHelper _excelReportHelper;
        /// <summary>
        /// Rows 0–2 are treated as headers. Columns 0 and 1 hold the equipment ID and description.
        /// </summary>
        private const int ReportStartRow = 3;
        private const int ReportStartColumn = 2;
        private readonly IReportTraceService _reportTraceService;
        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<AvailabilityAndReliabilityReportConfigurations> availabilityAndReliabilityReportConfigurations,
            IMessageQueueClient<AvailabilityAndReliabilityReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IExcelReader excelReader, 
            IExcelReportHelper excelReportHelper,
            IReportTraceService reportTraceService,
            IOptions<ReportTraceConfigurations> reportTraceConfigurations,
            IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, availabilityAndReliabilityReportConfigurations.Value, workspaceService)
        {
            _availabilityAndReliabilityReportConfigurations = availabilityAndReliabilityReportConfigurations.Value;
            _messageQueueClient = messageQueueClient;
            _exchangeConfigurations = exchangeConfigurations.Value;
            _excelReader = excelReader;
            _excelReportHelper = excelReportHelper;
            _reportTraceService = reportTraceService;
            _reportTraceConfigurations = reportTraceConfigurations.Value;
        }

        /// <summary>
        /// Returns null on success or the exception message. An error stops the loop, so sheets
        /// processed before it stay published.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await ReadAvailabilityAndReliabilityReportByTabAsync(stream, filePath);

                foreach (var r in result)
                {
                    var hashedMessage = _reportTraceService.GenerateHashContent(r);
                    // Looked up by report type plus sheet name. Renaming a sheet starts a new
                    // trace.
                    var reportTrace = await _reportTraceService.GetReportTraceAsync(nameof(AvailabilityAndReliabilityReport), r.MessageIdentifier!);
                    //if checking is required
                    if (_reportTraceConfigurations.IsRequiredCheckContent && reportTrace != null && _reportTraceService.IsHashedMessageSame(reportTrace.ContentHash, hashedMessage))
                    {
                        _logger.LogInformation("Content for Message {MessageIdentifier} is same", r.MessageIdentifier);
                        continue;
                    }
                    // Publishing comes before the trace upsert, so the hash is only stored once
                    // its message was sent.
                    await _messageQueueClient.PublishAsync(r, _exchangeConfigurations.ExchangeName, nameof(AvailabilityAndReliabilityReport), cancellationToken);
                    await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
                    {
                        ReportType = nameof(AvailabilityAndReliabilityReport),
                        MessageIdentifier = r.MessageIdentifier,
                        ContentHash = hashedMessage,
                        LastPublishDateTime = DateTimeOffset.UtcNow,
                        PublishStatus = PublishStatus.Completed
                    });

                }
                return null!;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(ReadAsync));
                return ex.Message;
            }
        }
        /// <summary>
        /// Builds one report per sheet whose trimmed name ends in a four-digit year and contains an
        /// English month name. Other sheets are ignored.
        /// </summary>
        public async Task<List<AvailabilityAndReliabilityReport>> ReadAvailabilityAndReliabilityReportByTabAsync(Stream stream, string filePath)
        {
            var list = new List<AvailabilityAndReliabilityReport>();

            var dt = await _excelReader.ReadAsync(stream);

            // Declared outside the sheet loop, so a sheet whose first equipment rows come before
            // any type row inherits the last type of the previous sheet.
            string equipmentType = string.Empty;

            for (var i = 0; i < dt.Tables.Count; i++)
            {
                var dataTable = dt.Tables[i];
                if (dataTable.TableName.Trim() != null && dataTable.TableName.Trim().Length >= 4)
                {
                    // The year is taken from the last four characters. For example, "April 2023"
                    // gives 2023.
                    var isYear = int.TryParse(dataTable.TableName.Trim().Substring(dataTable.TableName.Trim().Length - 4), out int year);
                    if (isYear)
                    {
                        //Get sheet month
                        var dataMonth = GetDataMonth(dataTable.TableName.Trim());
                        if (dataMonth != string.Empty)
                        {
                            AvailabilityAndReliabilityReport availabilityAndReliabilityReport = new()
                            {
                                FilePath = filePath,
                                MessageIdentifier = dataTable.TableName.Trim(),
                            };
                            for (var r = ReportStartRow; r < dataTable.Rows.Count; r++)
                            {
                                // A row with an ID cell but an empty description is a type
                                // heading. It sets the type for the equipment rows that follow.
                                if (dataTable.Rows[r][0].ToString() != string.Empty && dataTable.Rows[r][1].ToString() == string.Empty)
                                {
                                    if (equipmentType != dataTable.Rows[r][0].ToString())
                                        equipmentType = dataTable.Rows[r][0].ToString()!;

                                }
                                else if (dataTable.Rows[r][0].ToString() != string.Empty && dataTable.Rows[r][1].ToString() != string.Empty)
                                {
                                    // Safe to parse here because GetDataMonth only returns "01" to
                                    // "12" or empty, and empty was excluded above.
                                    int daysInMonth = DateTime.DaysInMonth(year, short.Parse(dataMonth));
                                    int col = 0;
                                    // Each day takes four columns: uptime, standby, downtime,
                                    // maintenance. Day 1 is columns 2–5, day 2 is 6–9, and day d
                                    // starts at 2 + 4(d−1).
                                    for (var c = ReportStartColumn; c <= dataTable.Rows[r].Table!.Columns.Count; c += 4)
                                    {
                                        col++;
                                        var new1 = new AvailabilityAndReliability
                                        {
                                            EquipmentType = equipmentType,
                                            EquipmentID = dataTable.Rows[r][0].ToString(),
                                            EquipmentDescription = dataTable.Rows[r][1].ToString(),
                                        };
                                        new1.Uptime = dataTable.Rows[r][c].ToString();
                                        new1.Standby = dataTable.Rows[r][c + 1].ToString();
                                        new1.Downtime = dataTable.Rows[r][c + 2].ToString();
                                        new1.Maintenance = dataTable.Rows[r][c + 3].ToString();
                                        new1.Date = GetDate(col.ToString(), dataMonth, year);
                                        availabilityAndReliabilityReport.AvailabilityAndReliabilityList.Add(new1);
                                        // Stops after the month's last day. February 2024 gives 29
                                        // entries, so any trailing total columns are not read as
                                        // days.
                                        if (col == daysInMonth)
                                            break;
                                    }
                                }
                            }
                            list.Add(availabilityAndReliabilityReport);
                        }
                    }
                }
            }
            return list;
        }
        /// <summary>
        /// Zero-pads single-digit days. Day 5 of month "03" in 2024 gives "03/05/2024".
        /// </summary>
        private string GetDate(string day, string month, int year)
        {
            if (day.Length == 1)
            {
                return $"{month}/0{day}/{year}";
            }
            else
            {
                return $"{month}/{day}/{year}";
            }
        }

        /// <summary>
        /// Checked in calendar order, and the first match wins. The result is a two-digit month, or
        /// empty if no month name appears in any case.
        /// </summary>
        private string GetDataMonth(string sheetName)
        {
            var result = string.Empty;

            if (sheetName.ToUpper().Contains("JANUARY")) result = "01";
            else if (sheetName.ToUpper().Contains("FEBRUARY")) result = "02";
            else if (sheetName.ToUpper().Contains("MARCH")) result = "03";
            else if (sheetName.ToUpper().Contains("APRIL")) result = "04";
            else if (sheetName.ToUpper().Contains("MAY")) result = "05";
            else if (sheetName.ToUpper().Contains("JUNE")) result = "06";
            else if (sheetName.ToUpper().Contains("JULY")) result = "07";
            else if (sheetName.ToUpper().Contains("AUGUST")) result = "08";
            else if (sheetName.ToUpper().Contains("SEPTEMBER")) result = "09";
            else if (sheetName.ToUpper().Contains("OCTOBER")) result = "10";
            else if (sheetName.ToUpper().Contains("NOVEMBER")) result = "11";
            else if (sheetName.ToUpper().Contains("DECEMBER")) result = "12";
            else result = string.Empty;

            return result;
        }
    }
}
