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

namespace Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport
{
    /// <summary>
    /// Turns a condensate workbook into one report, publishes it and records its content hash.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private readonly CondensateStreamReportConfigurations _condensateStreamReportConfigurations;
        private readonly IExcelReader _excelReader;
        private readonly IExcelReportHelper _excelReportHelper;
        private readonly IMessageQueueClient<CondensateStreamReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        private static readonly ICollection<SectionMapping> SectionMappings = [];
        private static readonly ICollection<SectionMapping> SubSectionMappings = [];
        private readonly IReportTraceService _reportTraceService;
        /// <summary>
        /// Kept for section-by-section parsing. This reader never sets or reads it.
        /// </summary>
        private string _lastSection = string.Empty;

        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<CondensateStreamReportConfigurations> condensateStreamReportConfigurations,
            IExcelReportHelper excelReportHelper,
            IExcelReader excelReader,
            IMessageQueueClient<CondensateStreamReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IReportTraceService reportTraceService,
            IWorkspaceService workspaceService)
            : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, condensateStreamReportConfigurations.Value, workspaceService)
        {
            _condensateStreamReportConfigurations = condensateStreamReportConfigurations.Value;
            _excelReportHelper = excelReportHelper;
            _excelReader = excelReader;
            _messageQueueClient = messageQueueClient;
            _exchangeConfigurations = exchangeConfigurations.Value;
            _reportTraceService = reportTraceService;
        }

        /// <summary>
        /// Returns null on success and the exception message on failure, so callers can tell the
        /// two apart by the return value.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                var result = await ReadCondensateStreamReportAsync(stream);
                result.FilePath = filePath;
                var serializedResult = JsonSerializer.Serialize(result);
                _logger.LogDebug("CondensateStreamReport ExtractionResult={result}", serializedResult);
                // The hash is taken before publishing so the stored trace matches the exact
                // content that was sent.
                var hashedMessage = _reportTraceService.GenerateHashContent(result);
                // Every file is published with no comparison against an earlier hash, unlike the
                // availability reader.
                await _messageQueueClient.PublishAsync(result, _exchangeConfigurations.ExchangeName, nameof(CondensateStreamReport), cancellationToken);
                // The trace is written only after the publish returns. A failed publish throws
                // first, so no Completed trace is stored for it.
                await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
                {
                    ReportType = nameof(CondensateStreamReport),
                    MessageIdentifier = result.MessageIdentifier,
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

            return null!;
        }

        /// <summary>
        /// Walks every sheet. Sheets are chosen by a substring of the trimmed name, so "C1-C4 Calc"
        /// matches too. A sheet matching neither constant is skipped.
        /// </summary>
        public async Task<CondensateStreamReport> ReadCondensateStreamReportAsync(Stream stream)
        {
            var dt = await _excelReader.ReadAsync(stream);
            var report = new CondensateStreamReport();
            for (var i = 0; i < dt.Tables.Count; i++)
            {
                var dataTable = dt.Tables[i];
                // Tested before C1-C5+. "C1-C5+" does not contain "C1-C4", so one sheet never
                // fills both lists.
                if (dataTable.TableName.Trim().Contains(Constants.C1_C4))
                {
                    for (var r = 0; r < dataTable.Rows.Count; r++)
                    {
                        // Runs on every row, including header rows, so report-level fields such as
                        // MessageIdentifier can be picked up wherever their label appears.
                        _excelReportHelper.CalculateProperties(dataTable, r, report);
                        // Only rows whose column 1 parses as a date are data rows. Titles, headers
                        // and blank rows are dropped.
                        if (DateTime.TryParse(dataTable.Rows[r][1].ToString(), out _))
                        {
                            var current = new CalculatedC1C4();
                            _excelReportHelper.CalculateProperties(dataTable, r, current);
                            report.CalculatedC1C4List.Add(current);
                        }
                    }
                }
                else if (dataTable.TableName.Trim().Contains(Constants.C1_C5P))
                {
                    for (var r = 0; r < dataTable.Rows.Count; r++)
                    {
                        if (DateTime.TryParse(dataTable.Rows[r][1].ToString(), out _))
                        {
                            var current = new CalculatedC1C5P();
                            _excelReportHelper.CalculateProperties(dataTable, r, current);
                            report.CalculatedC1C5PList.Add(current);
                        }
                    }
                }
            }
            return report;
        }
    }
}
