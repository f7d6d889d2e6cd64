using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.Json;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    #region Constructor

    /// <summary>
    /// Extracts every day sheet from a daily operations workbook, drops days whose content hash
    /// matches the stored trace, and publishes the rest as one message.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        #region Private Variables

        private readonly SOSDailyOperationReportConfigurations _SOSDailyOperationReportConfigurations;
        private readonly IExcelReader _excelReader;
        private readonly IExcelReportHelper _excelReportHelper;
        private readonly IMessageQueueClient<SOSDailyOperationReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        private readonly ReportTraceConfigurations _reportTraceConfigurations;
        private readonly IReportTraceService _reportTraceService;
        /// <summary>
        /// Instance state carried across calls to GetCurrentSectionObject. It is never reset
        /// between sheets or files, so a wellhead subsection seen at the end of one sheet counts as
        /// "already entered" at the start of the next.
        /// </summary>
        private string _lastSection = string.Empty;

        #endregion

        #region Public Constructors

        public ReportExtractionService(ILogger<ReportExtractionService> logger,
                                       IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
                                       IUnitOfWork unitOfWork,
                                       IOptions<SOSDailyOperationReportConfigurations> SOSDailyOperationReportConfigurations,
                                       IExcelReportHelper excelReportHelper,
                                       IExcelReader excelReader,
                                       IMessageQueueClient<SOSDailyOperationReport> messageQueueClient,
                                       IOptions<ExchangeConfigurations> exchangeConfigurations,
                                       IReportTraceService reportTraceService,
                                       IOptions<ReportTraceConfigurations> reportTraceConfigurations,
                                       IWorkspaceService workspaceService)
                                       : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, SOSDailyOperationReportConfigurations.Value, workspaceService)
        {
            _SOSDailyOperationReportConfigurations = SOSDailyOperationReportConfigurations.Value;
            _excelReportHelper = excelReportHelper;
            _excelReader = excelReader;
            _messageQueueClient = messageQueueClient;
            _exchangeConfigurations = exchangeConfigurations.Value;
            _reportTraceService = reportTraceService;
            _reportTraceConfigurations = reportTraceConfigurations.Value;
        }

        #endregion
        #endregion

        #region Private static variables

        /// <summary>
        /// Section headers, matched in list order against each row. The extra number on some
        /// entries is the column where that header sits. The glycol entry appears twice, so
        /// removing one copy changes nothing.
        /// </summary>
        private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>()
        {
            new SectionMapping("1.0 HSE RELATED ISSUE", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("2.0 PRODUCTION & TRENDING", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("CORROSION INHIBITOR MEC 1310A", 9, null, StringComparingMode.Contains, false),
            new SectionMapping("4.0 WELLHEAD PARAMETER (2400HRS TO 2400HRS)", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("6.0 GAS COMPRESSION", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("8.0 GAS & CONDENSATE METERING SYSTEM", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("9.0 GLYCOL REGENERATION SYSTEM", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("9.0 GLYCOL REGENERATION SYSTEM", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("Wellhead Activity Helang & Layang / Desander Activities", 6, null, StringComparingMode.Contains, false),
            new SectionMapping("10.0 POWER GENERATION", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("14.0 PRODUCED WATER SEPARATION SYSTEM", 13, null, StringComparingMode.Contains, false),
            new SectionMapping("A-8800 Hypochlorite Generator", 0, null, StringComparingMode.Contains, false),

        };

        /// <summary>
        /// Tracked separately from sections so a row can belong to, for example, "6.0 GAS
        /// COMPRESSION" and "CONDENSATE SYSTEM" at once. The switch in GetCurrentSectionObject
        /// relies on these exact strings.
        /// </summary>
        private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>()
        {
            new SectionMapping("4.0 WELLHEAD PARAMETER (2400HRS TO 2400HRS)", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("LWP WELLHEAD PARAMETERS (2400HRS TO 2400HRS)", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("Wellhead Activity Helang & Layang / Desander Activities", 6, null, StringComparingMode.Contains, false),
            new SectionMapping("6.1 GAS COMPRESSOR THROUGHPUT (midnight)", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("CONDENSATE SYSTEM", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("8.1 GAS METERING", 0, null, StringComparingMode.Contains, false),
            new SectionMapping("8.2 CONDENSATE METERING", 0, null, StringComparingMode.Contains, false),
        };

        #endregion
        #region Public Methods

        /// <summary>
        /// Returns null on success and the exception message on failure. No exception leaves this
        /// method, so the caller must check the return value.
        /// </summary>
        protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                SOSDailyOperationReport dailyOperationReport = new()
                {
                    SOSDailyOperationReportDetails = await ReadSOSDailyOperationReportAsync(stream),
                };

                // Unchanged days are collected here and removed after the loop, because removing
                // from the collection while enumerating it would throw.
                ICollection<SOSDailyOperationReportDetail> recordsToRemove = new List<SOSDailyOperationReportDetail>();
                ICollection<ReportTrace> tracesToUpsert = new List<ReportTrace>();
                dailyOperationReport.FilePath = filePath;

                _logger.LogInformation("Done Extract Report {Report}", JsonSerializer.Serialize(dailyOperationReport));

                foreach (var dailyOperationalSummaryReport in dailyOperationReport.SOSDailyOperationReportDetails)
                {
                    var hashedMessage = _reportTraceService.GenerateHashContent(dailyOperationalSummaryReport);
                    // MessageIdentifier is the sheet name, so the trace key is report type plus
                    // day number. A second workbook using the same day numbers shares its traces.
                    var existingReportTrace = await _reportTraceService.GetReportTraceAsync(nameof(SOSDailyOperationReport), dailyOperationalSummaryReport.MessageIdentifier!);
                    // The unchanged-day skip only applies when IsRequiredCheckContent is set.
                    // Otherwise every day is republished and its trace overwritten.
                    if (_reportTraceConfigurations.IsRequiredCheckContent && existingReportTrace != null && _reportTraceService.IsHashedMessageSame(existingReportTrace.ContentHash, hashedMessage))
                    {
                        _logger.LogInformation("Content for Message {MessageIdentifier} is same", dailyOperationalSummaryReport.MessageIdentifier);
                        recordsToRemove.Add(dailyOperationalSummaryReport);
                    }
                    else
                    {
                        // The trace is written as Completed only after PublishAsync succeeds, so
                        // a failed publish leaves these days to be sent again on a rerun.
                        tracesToUpsert.Add(new ReportTrace()
                        {
                            ReportType = nameof(SOSDailyOperationReport),
                            MessageIdentifier = dailyOperationalSummaryReport.MessageIdentifier!,
                            ContentHash = hashedMessage,
                            LastPublishDateTime = DateTimeOffset.UtcNow,
                            PublishStatus = PublishStatus.Completed
                        });
                    }

                }
                foreach (var record in recordsToRemove)
                {
                    dailyOperationReport.SOSDailyOperationReportDetails.Remove(record);
                }

                // If every day is unchanged, nothing is published, yet the method still returns
                // null (success).
                if (dailyOperationReport.SOSDailyOperationReportDetails.Count > 0)
                {
                    await _messageQueueClient.PublishAsync(dailyOperationReport, _exchangeConfigurations.ExchangeName, typeof(SOSDailyOperationReport).Name, cancellationToken);
                    foreach (var trace in tracesToUpsert)
                    {
                        await _reportTraceService.UpsertReportTraceAsync(trace);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(ReadAsync));
                return ex.Message;
            }


            return null;
        }

        /// <summary>
        /// Builds one detail per sheet whose name is all digits. Other sheets are skipped. A sheet
        /// named "" passes All(char.IsDigit), because All is true on an empty sequence.
        /// </summary>
        public async Task<ICollection<SOSDailyOperationReportDetail>> ReadSOSDailyOperationReportAsync(Stream stream)
        {
            var dataSet = await _excelReader.ReadAsync(stream);
            SOSDailyOperationReport dLCMReportCertificate = new();

            for (int tableIndex = 0; tableIndex < dataSet.Tables.Count; tableIndex++)
            {
                var dataTable = dataSet.Tables[tableIndex];

                if (!dataTable.TableName.All(char.IsDigit))
                {
                    _logger.LogInformation("Skip as Table name {TableName} is not all digit.", dataTable.TableName);
                    continue;
                }


                // Section state starts empty for each sheet, so a sheet never inherits headers
                // from the one before it.
                var section = string.Empty;
                var subSection = string.Empty;

                SOSDailyOperationReportDetail dLCMReport = new()
                {
                    MessageIdentifier = dataTable.TableName
                };

                for (int rowIndex = 0; rowIndex < dataTable.Rows.Count; rowIndex++)
                {
                    // Section and subsection are resolved before the row is read, so a header
                    // row's own cells are filled into the object for the section that header
                    // begins.
                    section = _excelReportHelper.GetCurrentSection(dataTable, rowIndex, section, SectionMappings);
                    subSection = _excelReportHelper.GetCurrentSection(dataTable, rowIndex, subSection, SubSectionMappings);
                    // Column 0 of the row is passed so wellhead rows that start with an integer
                    // each create a new wellhead entry.
                    var currentData = GetCurrentSectionObject(section, subSection, dLCMReport, dataTable.Rows[rowIndex][0].ToString()!);
                    _excelReportHelper.CalculateProperties(dataTable, rowIndex, currentData, 0);
                }



                // The spreadsheet gives PV-2015 as a fraction, so it is scaled to a percent:
                // "0.45" becomes "45.00". Text that does not parse as a decimal stays as it is.
                if (decimal.TryParse(dLCMReport.GlycolRegenerationSystem.StationRecyclePV2015Percentage, out var value))
                {
                    dLCMReport.GlycolRegenerationSystem.StationRecyclePV2015Percentage = (value * 100).ToString();
                }



                _logger.LogInformation("Done Extract Report Day={Day} Report={Report}", dLCMReport.MessageIdentifier, JsonSerializer.Serialize(dLCMReport));
                dLCMReportCertificate.SOSDailyOperationReportDetails.Add(dLCMReport);
            }
            return dLCMReportCertificate.SOSDailyOperationReportDetails;
        }

        /// <summary>
        /// Returns the object that the current row's cells are filled into. Rows outside any known
        /// section fall to the detail itself, which is where Day and TimeRange are read.
        /// </summary>
        private object GetCurrentSectionObject(string section, string subSection, SOSDailyOperationReportDetail SOSDailyOperationReport, string currentRowValue)
        {
            int index = 0;
            switch (section)
            {
                case "1.0 HSE RELATED ISSUE":

                    return SOSDailyOperationReport.HSERelatedIssue;
                case "2.0 PRODUCTION & TRENDING":

                    return SOSDailyOperationReport.ProductionAndTrending;
                case "CORROSION INHIBITOR MEC 1310A":
                    return SOSDailyOperationReport.ChemicalInjection;
                case "4.0 WELLHEAD PARAMETER (2400HRS TO 2400HRS)":
                    if (subSection.Contains("4.0 WELLHEAD PARAMETER (2400HRS TO 2400HRS)"))
                    {
                        // The first row of a wellhead subsection only records _lastSection and
                        // returns the list. After that, each row whose first cell is an integer
                        // adds a new wellhead and returns it, so its cells fill that entry.
                        if (subSection == _lastSection && int.TryParse(currentRowValue, out index))
                        {
                            SOSDailyOperationReport.WellheadParameter.HIPWellheads.Add(new HIPWellhead());
                            return SOSDailyOperationReport.WellheadParameter.HIPWellheads.Last();
                        }
                        _lastSection = subSection;
                        return SOSDailyOperationReport.WellheadParameter.HIPWellheads;
                    }
                    else if (subSection.Contains("LWP WELLHEAD PARAMETERS (2400HRS TO 2400HRS)"))
                    {
                        if (subSection == _lastSection && int.TryParse(currentRowValue, out index))
                        {
                            SOSDailyOperationReport.WellheadParameter.LWPWellheads.Add(new LWPWellhead());
                            return SOSDailyOperationReport.WellheadParameter.LWPWellheads.Last();
                        }
                        _lastSection = subSection;
                        return SOSDailyOperationReport.WellheadParameter.LWPWellheads;
                    }
                    else
                    {
                        // Rows in section 4.0 that are under neither wellhead subsection, for
                        // example after "Wellhead Activity", go to the parent WellheadParameter.
                        return SOSDailyOperationReport.WellheadParameter;
                    }

                case "6.0 GAS COMPRESSION":

                    switch (subSection)
                    {
                        case "6.1 GAS COMPRESSOR THROUGHPUT (midnight)":
                            return SOSDailyOperationReport.GasCompressorThroughput;
                        case "CONDENSATE SYSTEM":
                            return SOSDailyOperationReport.CondensateSystem;
                        default:
                            return SOSDailyOperationReport.GasCompression;
                    }
                case "8.0 GAS & CONDENSATE METERING SYSTEM":
                    switch (subSection)
                    {
                        case "8.1 GAS METERING":
                            return SOSDailyOperationReport.GasCondensateMeteringSystem.GasMetering;
                        case "8.2 CONDENSATE METERING":
                            return SOSDailyOperationReport.GasCondensateMeteringSystem.CondensateMetering;
                        default:
                            return SOSDailyOperationReport.GasCondensateMeteringSystem;
                    }
                case "9.0 GLYCOL REGENERATION SYSTEM":

                    return SOSDailyOperationReport.GlycolRegenerationSystem;
                // This header is in both mapping lists with column 6. As a section it sends rows
                // to WellheadParameter, the same object used for section 4.0's unmatched rows.
                case "Wellhead Activity Helang & Layang / Desander Activities":

                    return SOSDailyOperationReport.WellheadParameter;
                case "10.0 POWER GENERATION":

                    return SOSDailyOperationReport.PowerGeneration;
                case "14.0 PRODUCED WATER SEPARATION SYSTEM":

                    return SOSDailyOperationReport.ProducedWaterSeparationSystem;
                case "A-8800 Hypochlorite Generator":
                    return SOSDailyOperationReport.Utility;
                default:
                    return SOSDailyOperationReport;
            }

        }
        #endregion
    }
}
