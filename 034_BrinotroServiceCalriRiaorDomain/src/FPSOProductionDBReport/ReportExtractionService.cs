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

namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;

/// <summary>
/// Reads the "Sale" sheet of production spreadsheets and publishes every dated row without a
/// content-hash check.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly FPSOProductionDBReportConfigurations _fPSOProductionDBReportConfigurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IMessageQueueClient<FPSOProductionDBReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private string _lastSection = string.Empty;
    private static readonly ICollection<SectionMapping> SectionMappings = new List<SectionMapping>();

    private static readonly ICollection<SectionMapping> SubSectionMappings = new List<SectionMapping>();

    private readonly IReportTraceService _reportTraceService;


    public ReportExtractionService(ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork, IOptions<FPSOProductionDBReportConfigurations> fPSOProductionDBReportConfigurations, IExcelReportHelper excelReportHelper, IExcelReader excelReader, IMessageQueueClient<FPSOProductionDBReport> messageQueueClient, IOptions<ExchangeConfigurations> exchangeConfigurations, IReportTraceService reportTraceService, IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, fPSOProductionDBReportConfigurations.Value, workspaceService)
    {
        _fPSOProductionDBReportConfigurations = fPSOProductionDBReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
    }

    /// <summary>
    /// Returns an empty sales list when no sheet is named "Sale"; rows whose first cell is not a
    /// date, such as headers or totals, are dropped.
    /// </summary>
    public async Task<FPSOProductionDBReport> ReadFPSOProductionDBReportAsync(Stream stream)
    {
        var dataSet = await _excelReader.ReadAsync(stream);
        FPSOProductionDBReport fPSOProductionDBReport = new FPSOProductionDBReport();
        for (int i = 0; i < dataSet.Tables.Count; i++)
        {
            var dataTable = dataSet.Tables[i];
            if (dataTable.TableName.Trim().Equals(Constants.Sale))
            {
                for (int j = 0; j < dataTable.Rows.Count; j++)
                {
                    // The parsed date is discarded; the raw cell text is what gets mapped into
                    // Date.
                    if (DateTime.TryParse(dataTable.Rows[j][0].ToString(), out _))
                    {
                        var FPSOProductionDBSale = new FPSOProductionDBSale();
                        _excelReportHelper.CalculateProperties(dataTable, j, FPSOProductionDBSale);
                        fPSOProductionDBReport.FPSOProductionDBSales.Add(FPSOProductionDBSale);
                    }
                }

            }
        }

        return fPSOProductionDBReport;
    }

    /// <summary>
    /// Returns null on success and the exception message on any failure, including a publish
    /// failure, so the caller gets a string instead of an exception.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var fPSOProductionDBReport = await ReadFPSOProductionDBReportAsync(stream);
            fPSOProductionDBReport.FilePath = filePath;
            var result = JsonSerializer.Serialize(fPSOProductionDBReport);
            // The serialized form is built only for this debug log; the message queue client is
            // handed the object itself.
            _logger.LogDebug("FPSOProductionDBReport ExtractionResult={result}", result);

            await _messageQueueClient.PublishAsync(fPSOProductionDBReport, _exchangeConfigurations.ExchangeName, "FPSOProductionDBReport", cancellationToken);
            return null;

        }
        catch (Exception ex)
        {
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }
    }
}
