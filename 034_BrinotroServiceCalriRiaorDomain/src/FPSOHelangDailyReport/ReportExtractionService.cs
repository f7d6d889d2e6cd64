using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Brinotro.Core.Domain.MessageQueues;
using System.Data;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport
{
    /// <summary>
    /// Reads the first worksheet of a daily report, tracks section and subsection row by row, fills
    /// the matching part of the report and publishes it.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private readonly FPSOHelangDailyReportConfigurations _configurations;
        private readonly IExcelReader _excelReader;
        private readonly IExcelReportHelper _excelReportHelper;
        private readonly IMessageQueueClient<FPSOHelangDailyReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;

        /// <summary>
        /// Remembers the lifting subsection last seen, so later rows under the same lifting heading
        /// each add a new detail entry; the value lives on the instance and carries over between
        /// files.
        /// </summary>
        private string _lastSection = string.Empty;

        /// <summary>
        /// Order matters: the first mapping whose text appears in column 1 wins, and a row matching
        /// none keeps the section in force.
        /// </summary>
        private static readonly ICollection<SectionMapping> SectionMappings =
        [
            new SectionMapping("HEALTH, SAFETY & ENVIRONMENT"),
            new SectionMapping("2. PRODUCTION SECTION"),
            new SectionMapping("3. MAINTENANCE SECTION"),
            new SectionMapping("4. MARINE SECTION"),
            new SectionMapping("LIFTING OPERATION"),
            new SectionMapping("LOGISTIC"),
        ];

        /// <summary>
        /// Checked separately from the sections, so a subsection can change without the section
        /// changing.
        /// </summary>
        private static readonly ICollection<SectionMapping> SubSectionMappings =
        [
            new SectionMapping("HEALTH, SAFETY & ENVIRONMENT"),
            new SectionMapping("PRODUCTION FIGURES"),
            new SectionMapping("3. MAINTENANCE SECTION"),
            new SectionMapping("4. MARINE SECTION"),
            new SectionMapping("LIFTING NO"),
        ];

        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<FPSOHelangDailyReportConfigurations> configurations,
            IExcelReportHelper excelReportHelper,
            IExcelReader excelReader,
            IMessageQueueClient<FPSOHelangDailyReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IWorkspaceService workspaceService
            ) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, configurations.Value, workspaceService)
        {
            _configurations = configurations.Value;
            _excelReader = excelReader;
            _excelReportHelper = excelReportHelper;
            _messageQueueClient = messageQueueClient;
            _exchangeConfigurations = exchangeConfigurations.Value;
        }

        /// <summary>
        /// Returns null on success and the exception message on failure, so a failed file is
        /// reported to the base class instead of thrown.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                FPSOHelangDailyReport report = await ReadFPSOHelangDailyReportAsync(stream);
                report.FilePath = filePath;

                // The routing key is the report type name, so renaming the class changes where the
                // message goes.
                await _messageQueueClient.PublishAsync(report, _exchangeConfigurations.ExchangeName, typeof(FPSOHelangDailyReport).Name, cancellationToken);

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "ReadAsync");
                return ex.Message;
            }

            return null;
        }

        public async Task<FPSOHelangDailyReport> ReadFPSOHelangDailyReportAsync(Stream stream)
        {
            DataSet dataSet = await _excelReader.ReadAsync(stream);
            // Only the first sheet is read; other sheets are ignored.
            DataTable dataTable = dataSet.Tables[0];

            string currentSection = string.Empty;
            string subSection = string.Empty;
            FPSOHelangDailyReport dailyFPSOHelangReport = new FPSOHelangDailyReport();
            // Section and subsection are updated before the row is mapped, so a heading row is
            // already mapped into its own section.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                currentSection = _excelReportHelper.GetCurrentSection(dataTable, i, currentSection, SectionMappings);
                subSection = _excelReportHelper.GetCurrentSection(dataTable, i, subSection, SubSectionMappings);

                // Column 1 of the row is passed so the lifting branch can detect the row that
                // starts the next block.
                var currentObject = GetCurrentSectionObject(currentSection, subSection, dailyFPSOHelangReport, dataTable.Rows[i][1].ToString());
                _excelReportHelper.CalculateProperties(dataTable, i, currentObject);
            }

            return dailyFPSOHelangReport;
        }

        /// <summary>
        /// Picks the object whose Column properties are read for this row; unknown sections fall
        /// back to the report itself.
        /// </summary>
        private object GetCurrentSectionObject(string section, string subSection, FPSOHelangDailyReport dailyFPSOHelangReport, string currentRowValue)
        {
            switch (section)
            {
                case "HEALTH, SAFETY & ENVIRONMENT":
                    return dailyFPSOHelangReport.HealthSafetyEnvironment;
                case "2. PRODUCTION SECTION":
                    // Within production, only the figures subsection maps to its own object; other
                    // rows map onto the report.
                    return subSection switch
                    {
                        "PRODUCTION FIGURES" => dailyFPSOHelangReport.ProductionFigure,
                        _ => dailyFPSOHelangReport,
                    };
                case "3. MAINTENANCE SECTION":
                    return dailyFPSOHelangReport.ProductGas;
                case "4. MARINE SECTION":
                    return dailyFPSOHelangReport.LiftingOperations;
                case "LIFTING OPERATION":
                    // Contains is used because the subsection text can carry a lifting number
                    // after the label.
                    if (subSection.Contains("LIFTING NO") is true)
                    {
                        // A row under the same lifting heading opens a new detail entry, except
                        // the row naming the next section, which would otherwise add an empty
                        // trailing entry.
                        if (subSection == _lastSection && currentRowValue.Trim().ToUpper().Equals("LOGISTIC") is false)
                        {
                            dailyFPSOHelangReport.LiftingOperations.NextLiftingDetails.Add(new NextLiftingDetail());
                            return dailyFPSOHelangReport.LiftingOperations.NextLiftingDetails.Last();
                        }

                        _lastSection = subSection;
                        // On the heading row itself the list object is returned, so only list
                        // properties, if any, are mapped.
                        return dailyFPSOHelangReport.LiftingOperations.NextLiftingDetails;
                    }

                    return dailyFPSOHelangReport.LiftingOperations;
                default:
                    return dailyFPSOHelangReport;
            }
        }
    }
}
