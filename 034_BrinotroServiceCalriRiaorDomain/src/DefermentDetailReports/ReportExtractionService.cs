using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    /// <summary>
    /// Reads the gas and oil deferment sheets from one spreadsheet and publishes the combined
    /// report to the configured exchange.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private const string DefermentDetailsGasSheet = "Deferment Detail_GAS";

        private const string DefermentDetailsOilSheet = "Deferment Detail_OIL";

        private const string FieldColName = "Field";

        private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>
        {
            new SectionMapping("No")
        };

        private readonly DefermentDetailReportConfigurations _defermentDetailReportConfigurations;

        private readonly IMessageQueueClient<DefermentDetailReport> _messageQueueClient;

        private readonly ExchangeConfigurations _exchangeConfigurations;

        private readonly IExcelReader _excelReader;

        private readonly IExcelReportHelper _excelReportHelper;

        public ReportExtractionService(ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<DefermentDetailReportConfigurations> defermentDetailReportConfigurations,
            IMessageQueueClient<DefermentDetailReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IExcelReader excelReader,
            IExcelReportHelper excelReportHelper,
            IWorkspaceService workspaceService)
            : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, defermentDetailReportConfigurations.Value, workspaceService)
        {
            _defermentDetailReportConfigurations = defermentDetailReportConfigurations.Value;

            _messageQueueClient = messageQueueClient;

            _exchangeConfigurations = exchangeConfigurations.Value;

            _excelReader = excelReader;
            _excelReportHelper = excelReportHelper;
        }

        /// <summary>
        /// Returns null on success and the exception message on any failure, so the caller records
        /// the file as Failed instead of seeing the exception.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                var resultReport = await ReadDefermentReportAsync(stream, filePath);

                var resultReportJson = JsonSerializer.Serialize(resultReport);
                // The message is published only after both sheets have been read, so a read error
                // publishes nothing for that file.
                await _messageQueueClient.PublishAsync(resultReport, _exchangeConfigurations.ExchangeName, nameof(DefermentDetailReport), cancellationToken);
            }
            catch (Exception exception)
            {
                _logger.LogError(exception, nameof(ReadAsync));
                return exception.Message;
            }

            return null;
        }

        /// <summary>
        /// Sheet names are matched after trimming, so trailing spaces in a tab name still match.
        /// Sheets with other names are ignored, and a missing sheet leaves its list unset.
        /// </summary>
        public async Task<DefermentDetailReport> ReadDefermentReportAsync(Stream stream, string filePath)
        {
            var dataSet = await _excelReader.ReadAsync(stream);

            var resultReport = new DefermentDetailReport
            {
                FilePath = filePath
            };
            for (var i = 0; i < dataSet.Tables.Count; i++)
            {
                var sheetTable = dataSet.Tables[i];

                switch (sheetTable.TableName.Trim())
                {
                    case DefermentDetailsGasSheet:
                        resultReport.DefermentDetail_Gas = ReadDefermentDetailAsync<DefermentDetailGas>(sheetTable).ToList();
                        break;
                    case DefermentDetailsOilSheet:
                        resultReport.DefermentDetail_Oil = ReadDefermentDetailAsync<DefermentDetailOil>(sheetTable).ToList();
                        break;
                }
            }

            return resultReport;
        }

        /// <summary>
        /// Rows are taken only once a section header from SectionMappings has been seen. Rows with
        /// an empty Field, or a Field equal to the header text "Field", are dropped.
        /// </summary>
        private List<T> ReadDefermentDetailAsync<T>(DataTable dataTable) where T : DefermentDetail, new()
        {
            var report = new List<T>();
            var currentSection = string.Empty;
            for (var i = 0; i < dataTable.Rows.Count; i++)
            {
                if (_logger.IsEnabled(LogLevel.Debug))
                {
                    var debugColumns = new List<object>();
                    // This reads 15 columns unconditionally, so a sheet with fewer columns throws
                    // here when Debug logging is on.
                    for (var c = 0; c < 15; c++)
                    {
                        debugColumns.Add(new { Index = i, ColIndex = c, ColValue = dataTable.Rows[i][c] });
                    }

                    _logger.LogDebug("Row[{RowIndex}]={@Columns}", i, debugColumns);
                }

                // The current section carries over from row to row. The helper returns an empty
                // string while no section has started.
                currentSection = _excelReportHelper.GetCurrentSection(dataTable, i, currentSection, SectionMappings);
                if (currentSection == "")
                {
                    continue;
                }

                var summary = new T();
                _excelReportHelper.CalculateProperties(dataTable, i, summary);
                if (!string.IsNullOrEmpty(summary.Field)
                    && summary.Field != FieldColName)
                {
                    // The value passes through a cast, so T must implement IDefermentValue.
                    // Otherwise the method receives null.
                    MassageExtractedDefermentValue(summary as IDefermentValue);
                    report.Add(summary);
                }
            }

            _logger.LogDebug("Report={@Report}", report);
            return report;
        }

        /// <summary>
        /// Rewrites a parseable Month value as the full month name under the current culture, for
        /// example "2024-03-01" becomes "March". Values that do not parse are left unchanged.
        /// </summary>
        private void MassageExtractedDefermentValue(IDefermentValue defermentValue)
        {
            if (DateTime.TryParse(defermentValue.Month, out var date))
            {
                defermentValue.Month = date.ToString("MMMM");
            }
            return;
        }
    }
}
