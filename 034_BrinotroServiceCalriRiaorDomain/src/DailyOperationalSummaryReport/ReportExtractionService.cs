using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    /// <summary>
    /// Walks the first sheet row by row, tracks section and subsection headings, fills the report
    /// and publishes it.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        /// <summary>
        /// Top-level headings. "Flare/Vent" lists UPD/PD remarks beside it, so it shares a heading
        /// name with the remarks subsections.
        /// </summary>
        private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>
        {
            new SectionMapping("Health, Safety and Environment", 1),
            new SectionMapping("Flare/Vent", 1, new List<string>{"UPD/Remarks", "PD/Remarks" }),
            new SectionMapping("Production", 1),
            new SectionMapping("Injection and Lift", 1),
            new SectionMapping("UPD/Remarks", 1),
            new SectionMapping("PD/Remarks", 1),
            new SectionMapping("Daily Activities", 1),
            new SectionMapping("POB", 1),
            new SectionMapping("Logistics", 1),
            new SectionMapping("Utilities", 1),
            new SectionMapping("Contact Person", 1)
        };

        /// <summary>
        /// Subheadings tracked separately from sections; the same subsection name can appear under
        /// several sections.
        /// </summary>
        private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>
        {
            new SectionMapping("Crude", 1),
            new SectionMapping("Gas", 1),
            new SectionMapping("Condensate", 1),
            new SectionMapping("Flare/Vent", 1),
            new SectionMapping("Vessel", 1, IsListItem: true),
            new SectionMapping("No of Flights", 1),
            new SectionMapping("POB", 1),
            new SectionMapping("Logistics", 1),
            new SectionMapping("Utilities", 1),
        };

        private readonly DailyOperationalSummaryReportConfigurations _configurations;
        private readonly IExcelReader _excelReader;
        private readonly IExcelReportHelper _excelReportHelper;
        private readonly IMessageQueueClient<DailyOperationalSummaryReport> _messageQueueClient;
        private readonly ExchangeConfigurations _exchangeConfigurations;
        /// <summary>
        /// Holds state between rows, and between files if the instance is reused; a report with
        /// no vessel yet always gets a new one.
        /// </summary>
        private string _lastVesselSection = string.Empty;

        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<DailyOperationalSummaryReportConfigurations> configurations,
            IExcelReportHelper excelReportHelper,
            IExcelReader excelReader,
            IMessageQueueClient<DailyOperationalSummaryReport> messageQueueClient,
            IOptions<ExchangeConfigurations> exchangeConfigurations,
            IWorkspaceService workspaceService) :
            base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, configurations.Value, workspaceService)
        {
            _configurations = configurations.Value;
            _excelReader = excelReader;
            _excelReportHelper = excelReportHelper;
            _messageQueueClient = messageQueueClient;
            _exchangeConfigurations = exchangeConfigurations.Value;
        }

        /// <summary>
        /// Returns null on success and the exception message on failure, so the caller sees
        /// failures as a string.
        /// </summary>
        protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
        {
            try
            {
                // The report is published only after every row has been read, never partially.
                var x = await ReadDailyOperationalSummaryReportAsync(stream);
                x.FilePath = filePath;
                await _messageQueueClient.PublishAsync(x, _exchangeConfigurations.ExchangeName, typeof(DailyOperationalSummaryReport).Name, cancellationToken);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, nameof(ReadAsync));
                return ex.Message;
            }
            return null;
        }

        public async Task<DailyOperationalSummaryReport> ReadDailyOperationalSummaryReportAsync(Stream stream)
        {
            // Only the first sheet is read; further sheets are ignored.
            var table = (await _excelReader.ReadAsync(stream)).Tables[0];

            var currentSection = string.Empty;
            var currentSubSection = string.Empty;
            var dailyOperationalSummaryReport = new DailyOperationalSummaryReport();

            for (var i = 0; i < table.Rows.Count; i++)
            {
                // Section and subsection are updated before mapping so a heading row's own cells
                // go to the new section.
                currentSection = _excelReportHelper.GetCurrentSection(table, i, currentSection, SectionMappings);
                // Subsection is not reset when the section changes, so a stale subsection can
                // carry into the next section.
                currentSubSection = _excelReportHelper.GetCurrentSection(table, i, currentSubSection, SubSectionMappings);

                object dailyOperationalSummaryReportSection = GetCurrentSectionObject(currentSection, currentSubSection, dailyOperationalSummaryReport);

                // Each row's labelled cells are written into whichever object matches the current
                // section.
                _excelReportHelper.CalculateProperties(table, i, dailyOperationalSummaryReportSection);
            }

            return dailyOperationalSummaryReport;
        }

        /// <summary>
        /// Picks the object that receives the current row. Unknown sections and subsections fall
        /// back to the parent, so no row is dropped.
        /// </summary>
        private object GetCurrentSectionObject(string section, string subSection,
            DailyOperationalSummaryReport dailyOperationalSummaryReport) =>
            section switch
            {
                "Health, Safety and Environment" => dailyOperationalSummaryReport.HealthSafetyAndEnvironment,
                "Flare/Vent" => dailyOperationalSummaryReport.FlareAndVent,
                "Production" => subSection switch
                {
                    "Crude" => dailyOperationalSummaryReport.Production.Crude,
                    "Gas" => dailyOperationalSummaryReport.Production.Gas,
                    "Condensate" => dailyOperationalSummaryReport.Production.Condensate,
                    _ => dailyOperationalSummaryReport.Production
                },
                "Injection and Lift" => dailyOperationalSummaryReport.InjectionAndLift,
                "UPD/Remarks" => subSection switch
                {
                    "Crude" => dailyOperationalSummaryReport.UPDAndRemarks.Crude,
                    "Gas" => dailyOperationalSummaryReport.UPDAndRemarks.Gas,
                    "Flare/Vent" => dailyOperationalSummaryReport.UPDAndRemarks.FlareAndVent,
                    _ => dailyOperationalSummaryReport.UPDAndRemarks
                },
                "PD/Remarks" => subSection switch
                {
                    "Crude" => dailyOperationalSummaryReport.PDAndRemarks.Crude,
                    "Gas" => dailyOperationalSummaryReport.PDAndRemarks.Gas,
                    "Flare/Vent" => dailyOperationalSummaryReport.PDAndRemarks.FlareAndVent,
                    _ => dailyOperationalSummaryReport.PDAndRemarks
                },
                "Daily Activities" => dailyOperationalSummaryReport.DailyActivities,
                "POB" => dailyOperationalSummaryReport.POB,
                "Logistics" => subSection.Contains("Vessel") switch
                {
                    true => GetCurrentVessel(subSection, dailyOperationalSummaryReport),
                    _ => dailyOperationalSummaryReport.Logistics
                },
                "Utilities" => dailyOperationalSummaryReport.Utilities,
                "Contact Person" => dailyOperationalSummaryReport,
                _ => dailyOperationalSummaryReport
            };

        /// <summary>
        /// A new vessel starts when the subsection text changes or none exists yet; e.g. rows under "Vessel 1"
        /// share one item, then "Vessel 2" adds a second.
        /// </summary>
        private Vessel GetCurrentVessel(string subSection, DailyOperationalSummaryReport dailyOperationalSummaryReport)
        {
            if (subSection != _lastVesselSection || !dailyOperationalSummaryReport.Logistics.Vessels.Any())
            {
                dailyOperationalSummaryReport.Logistics.Vessels.Add(new Vessel());
            }
            _lastVesselSection = subSection;
            // Always returns the newest vessel, as earlier items are never revisited.
            return dailyOperationalSummaryReport.Logistics.Vessels.Last();
        }
    }
}
