using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ProductionAccountLines;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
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

namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

/// <summary>
/// Turns one monthly petroleum engineering workbook into a PEMonthlyReport, publishes it and
/// records a trace of what was sent.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly PEMonthlyReportConfigurations _pEMonthlyReportConfigurations;
    private readonly IExcelReader _excelReader;
    private readonly IExcelReportHelper _excelReportHelper;
    private readonly IMessageQueueClient<PEMonthlyReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private string _lastSection = string.Empty;
    /// <summary>
    /// Spreadsheet spellings without hyphens. The Reservoir sheet treats a row as a new well
    /// heading only when its first cell matches one of these exactly, case-sensitively.
    /// </summary>
    private readonly List<string> WellNames = ["HL1", "HL1ST1", "HL2", "HL3", "HL4", "HL5", "HL6", "HL7", "HL8", "HL9", "HL10", "HL11", "HL11ST1", "HL12", "HL13ST2", "HM1", "HM2", "HM3", "HM4", "HM5", "HM6", "LA1", "LA2", "LA2RD", "LA3", "LA4", "LA4ST1", "BU1", "BU1ST1", "BU2", "BU3"];
    /// <summary>
    /// Only headers in this list become production zones on a calibration sheet. Any other
    /// first-level header is dropped. Matching is exact and case-sensitive, so "CD" and "C/D" are
    /// both listed.
    /// </summary>
    private readonly List<string> ProductionZoneList = ["B", "CD", "C/D", "EL", "P2c", "F", "G", "P1", "P1a", "H", "I", "Eu", "Z1", "Z2", "Z3", "Z4"];

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<PEMonthlyReportConfigurations> pEMonthlyReportConfigurations,
        IExcelReportHelper excelReportHelper,
        IExcelReader excelReader,
        IMessageQueueClient<PEMonthlyReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWorkspaceService workspaceService)
    : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, pEMonthlyReportConfigurations.Value, workspaceService)
    {
        _pEMonthlyReportConfigurations = pEMonthlyReportConfigurations.Value;
        _excelReportHelper = excelReportHelper;
        _excelReader = excelReader;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
    }

    /// <summary>
    /// Returns null on success and the exception message on any failure, so callers see errors as a
    /// string rather than as an exception.
    /// </summary>
    protected override async Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var pEMonthlyReport = await ReadPEMonthlyReportAsync(stream);
            pEMonthlyReport.FilePath = filePath;
            var resultJson = JsonSerializer.Serialize(pEMonthlyReport);
            _logger.LogDebug("PEMonthlyReport ExtractionResult={result}", resultJson);

            // The hash is taken before publishing so the trace stores exactly the content that was
            // sent.
            byte[] hashedMessage = _reportTraceService.GenerateHashContent(pEMonthlyReport);
            await _messageQueueClient.PublishAsync(pEMonthlyReport, _exchangeConfigurations.ExchangeName, typeof(PEMonthlyReport).Name, cancellationToken);
            // The trace is written only after PublishAsync returns. If publishing throws, no trace
            // is recorded and the catch block returns the message.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace { ReportType = "PEMonthlyReport", MessageIdentifier = pEMonthlyReport.MessageIdentifier, ContentHash = hashedMessage, LastPublishDateTime = DateTimeOffset.UtcNow, PublishStatus = PublishStatus.Completed });
        }
        catch (Exception ex)
        {

            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }

        return null;
    }

    /// <summary>
    /// Sheets are dispatched by trimmed name, and unknown sheets are ignored. If the workbook has
    /// no matching sheet, an empty report is returned.
    /// </summary>
    public async Task<PEMonthlyReport> ReadPEMonthlyReportAsync(Stream stream)
    {
        var dataSet = await _excelReader.ReadAsync(stream);

        PEMonthlyReport pEMonthlyReport = new();
        for (int i = 0; i < dataSet.Tables.Count; i++)
        {
            var dataTable = dataSet.Tables[i];
            switch (dataTable.TableName.Trim())
            {
                case "Cover":
                    GetMonthlyReportDate(dataTable, pEMonthlyReport);
                    break;

                case "Reservoir":
                    pEMonthlyReport.ReservoirWellZoneProductionDataDict = ReadReservoir(dataTable);
                    break;

                case "Alloc G":
                    pEMonthlyReport.AllocatedWellGasProductions = ReadAllocatedWellGas(dataTable);
                    break;

                case "Alloc C":
                    pEMonthlyReport.AllocatedWellCondensateProductions = ReadAllocatedWellCondensate(dataTable);
                    break;

                // Old and sidetracked sheet names share one key. If both sheets are present, the
                // later one in the workbook overwrites the earlier.
                case "Cal HL1":
                case "Cal HL1ST1":
                    pEMonthlyReport.WellProductionDataDict["HL-1ST1"] = ReadWellCalData(dataTable, "HL-1ST1");
                    break;
                case "Cal HL2":
                    pEMonthlyReport.WellProductionDataDict["HL-2"] = ReadWellCalData(dataTable, "HL-2");
                    break;
                case "Cal HL3":
                    pEMonthlyReport.WellProductionDataDict["HL-3"] = ReadWellCalData(dataTable, "HL-3");
                    break;
                case "Cal HL4":
                    pEMonthlyReport.WellProductionDataDict["HL-4"] = ReadWellCalData(dataTable, "HL-4");
                    break;
                case "Cal HL5":
                    pEMonthlyReport.WellProductionDataDict["HL-5"] = ReadWellCalData(dataTable, "HL-5");
                    break;
                case "Cal HL6":
                    pEMonthlyReport.WellProductionDataDict["HL-6"] = ReadWellCalData(dataTable, "HL-6");
                    break;
                case "Cal HL7":
                    pEMonthlyReport.WellProductionDataDict["HL-7"] = ReadWellCalData(dataTable, "HL-7");
                    break;
                case "Cal HL8":
                    pEMonthlyReport.WellProductionDataDict["HL-8"] = ReadWellCalData(dataTable, "HL-8");
                    break;
                case "Cal HL9":
                    pEMonthlyReport.WellProductionDataDict["HL-9"] = ReadWellCalData(dataTable, "HL-9");
                    break;
                case "Cal HL10":
                    pEMonthlyReport.WellProductionDataDict["HL-10"] = ReadWellCalData(dataTable, "HL-10");
                    break;
                case "Cal HL11":
                case "Cal HL11ST1":
                    pEMonthlyReport.WellProductionDataDict["HL-11ST1"] = ReadWellCalData(dataTable, "HL-11ST1");
                    break;
                case "Cal HL12":
                    pEMonthlyReport.WellProductionDataDict["HL-12"] = ReadWellCalData(dataTable, "HL-12");
                    break;
                case "Cal HL13":
                case "Cal HL13ST2":
                    pEMonthlyReport.WellProductionDataDict["HL-13ST2"] = ReadWellCalData(dataTable, "HL-13ST2");
                    break;

                case "Cal HM1":
                    pEMonthlyReport.WellProductionDataDict["HM-1"] = ReadWellCalData(dataTable, "HM-1");
                    break;
                case "Cal HM2":
                    pEMonthlyReport.WellProductionDataDict["HM-2"] = ReadWellCalData(dataTable, "HM-2");
                    break;
                case "Cal HM3":
                    pEMonthlyReport.WellProductionDataDict["HM-3"] = ReadWellCalData(dataTable, "HM-3");
                    break;
                case "Cal HM4":
                    pEMonthlyReport.WellProductionDataDict["HM-4"] = ReadWellCalData(dataTable, "HM-4");
                    break;
                case "Cal HM5":
                    pEMonthlyReport.WellProductionDataDict["HM-5"] = ReadWellCalData(dataTable, "HM-5");
                    break;
                case "Cal HM6":
                    pEMonthlyReport.WellProductionDataDict["HM-6"] = ReadWellCalData(dataTable, "HM-6");
                    break;

                case "Cal LA1":
                    pEMonthlyReport.WellProductionDataDict["LA-1"] = ReadWellCalData(dataTable, "LA-1");
                    break;
                // Both LA2 sheet names store under "LA-2RD", which keeps this key in line with
                // ResolveWellName.
                case "Cal LA2RD":
                case "Cal LA2":
                    pEMonthlyReport.WellProductionDataDict["LA-2RD"] = ReadWellCalData(dataTable, "LA-2RD");
                    break;
                case "Cal LA3":
                    pEMonthlyReport.WellProductionDataDict["LA-3"] = ReadWellCalData(dataTable, "LA-3");
                    break;
                case "Cal LA4":
                case "Cal LA4ST1":
                    pEMonthlyReport.WellProductionDataDict["LA-4ST1"] = ReadWellCalData(dataTable, "LA-4ST1");
                    break;

                case "Cal BU1ST1":
                    pEMonthlyReport.WellProductionDataDict["BU-1ST1"] = ReadWellCalData(dataTable, "BU-1ST1");
                    break;
                case "Cal BU2":
                    pEMonthlyReport.WellProductionDataDict["BU-2"] = ReadWellCalData(dataTable, "BU-2");
                    break;
                case "Cal BU3":
                    pEMonthlyReport.WellProductionDataDict["BU-3"] = ReadWellCalData(dataTable, "BU-3");
                    break;
                default:
                    break;
            }
        }

        return pEMonthlyReport;
    }

    /// <summary>
    /// Each row is handed to the helper, which fills matching properties on the report. Nothing is
    /// returned.
    /// </summary>
    private void GetMonthlyReportDate(DataTable dataTable, object obj)
    {
        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            _excelReportHelper.CalculateProperties(dataTable, i, obj);
        }
    }

    /// <summary>
    /// Only rows whose first cell parses as a date become records, so headers and totals are
    /// skipped. Date parsing follows the current culture.
    /// </summary>
    private List<AllocatedWellCondensateProduction> ReadAllocatedWellCondensate(DataTable dataTable)
    {
        var allocatedWellCondensateProductions = new List<AllocatedWellCondensateProduction>();
        // Headers come from row 5 only, so the key is a single header text such as "Total Condy
        // Divert".
        var columnMapWithSubHdr = _excelReportHelper.BuildColumnMap(dataTable, [5]);
        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            bool isRowContainDate = DateTime.TryParse(dataTable.Rows[i][0].ToString(), out DateTime date);

            if (isRowContainDate)
            {
                var row = dataTable.Rows[i];
                var allocatedWellCondensateProduction = new AllocatedWellCondensateProduction
                {
                    Date = row[0].ToString(),
                    TotalCondyDivert = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, "Total Condy Divert"),
                };
                allocatedWellCondensateProductions.Add(allocatedWellCondensateProduction);
            }

        }

        return allocatedWellCondensateProductions;
    }

    private List<AllocatedWellGasProduction> ReadAllocatedWellGas(DataTable dataTable)
    {
        var allocatedWellGasProductions = new List<AllocatedWellGasProduction>();
        var allocatedWellGasText = "Allocated Well Gas Production, MMscf";
        // With header rows 4 and 5, keys combine both levels with "|", as in "Allocated Well Gas
        // Production, MMscf|HL1". The ratio columns have only a row 4 header, so they need a
        // separate map.
        var columnMapWithSubHdr = _excelReportHelper.BuildColumnMap(dataTable, [4, 5]);
        var ratioHdrKeyMap = _excelReportHelper.BuildColumnMap(dataTable, [4]);
        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            bool isRowContainDate = DateTime.TryParse(dataTable.Rows[i][0].ToString(), out DateTime date);

            if (isRowContainDate)
            {
                var row = dataTable.Rows[i];
                var allocatedWellGasProduction = new AllocatedWellGasProduction
                {
                    Date = row[0].ToString(),
                    HL1 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL1"),
                    HL2 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL2"),
                    HL3 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL3"),
                    HL4 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL4"),
                    HL5 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL5"),
                    HL6 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL6"),
                    HL7 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL7"),
                    HL8 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL8"),
                    HL9 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL9"),
                    HL10 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL10"),
                    HL11 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL11"),
                    HL12 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL12"),
                    HL13 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HL13"),
                    HM1 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM1"),
                    HM2 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM2"),
                    HM3 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM3"),
                    HM4 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM4"),
                    HM5 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM5"),
                    HM6 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|HM6"),
                    LA1 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|LA1"),
                    LA2 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|LA2"),
                    LA3 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|LA3"),
                    BU1ST1 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|BU1ST1"),
                    BU2 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|BU2"),
                    BU3 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|BU3"),
                    LA4 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|LA4"),
                    TotalHIP = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|Total HIP"),
                    TotalFPSO = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|Total FPSO"),
                    TotalSK10 = _excelReportHelper.GetColumnValue(row, columnMapWithSubHdr, $"{allocatedWellGasText}|Total SK10"),
                    RatioHelang = _excelReportHelper.GetColumnValue(row, ratioHdrKeyMap, "Ratio Helang"),
                    RatioLayang = _excelReportHelper.GetColumnValue(row, ratioHdrKeyMap, "Ratio Layang"),
                    RatioBeryl = _excelReportHelper.GetColumnValue(row, ratioHdrKeyMap, "Ratio Beryl"),
                };
                allocatedWellGasProductions.Add(allocatedWellGasProduction);
            }

        }
        return allocatedWellGasProductions;
    }

    /// <summary>
    /// Groups zone rows under a resolved well name. A well heading row sets the current well, and
    /// the zone rows that follow are filed under it until the next heading.
    /// </summary>
    private Dictionary<string, List<ReservoirWellZoneProduction>> ReadReservoir(DataTable dataTable)
    {
        var reservoirDataDict = new Dictionary<string, List<ReservoirWellZoneProduction>>(StringComparer.OrdinalIgnoreCase);

        string currentWell = string.Empty;

        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            var a0 = dataTable.Rows[i][0].ToString();
            // A heading row can also carry data in column 1, so it is recorded under the well it
            // has just set.
            var isWell = WellNames.Contains(a0);

            if (isWell)
            {
                currentWell = a0;
            }

            // Reading stops at the monthly section, so only the block above it is parsed.
            if (dataTable.Rows[i][0].ToString().Equals("4.2 Monthly Reservoir Production", StringComparison.OrdinalIgnoreCase))
            {
                break;
            }

            // The section-end check runs before the skip check. A "4.2 Monthly Reservoir
            // Production" row with an empty column 1 therefore still stops the scan.
            if (dataTable.Rows[i][1].ToString().Equals("Sub-Total", StringComparison.OrdinalIgnoreCase) || string.IsNullOrWhiteSpace(dataTable.Rows[i][1].ToString()))
            {
                continue;
            }

            // Columns 1 to 12 are read by fixed position. A shifted layout would mislabel values,
            // and a sheet with fewer than 13 columns throws.
            var reservoirData = new ReservoirWellZoneProduction
            {
                ProductionZone = dataTable.Rows[i][1].ToString(),
                SplitRatioGas = dataTable.Rows[i][2].ToString(),
                SplitRatioCondensate = dataTable.Rows[i][3].ToString(),
                MonthlyProductionGas = dataTable.Rows[i][4].ToString(),
                MonthlyProductionCondensate = dataTable.Rows[i][5].ToString(),
                MonthlyProductionWater = dataTable.Rows[i][6].ToString(),
                MonthlyProductionCGR = dataTable.Rows[i][7].ToString(),
                MonthlyProductionWGR = dataTable.Rows[i][8].ToString(),
                MonthlyProductionWaterCut = dataTable.Rows[i][9].ToString(),
                CumulativeProductionGas = dataTable.Rows[i][10].ToString(),
                CumulativeProductionCondensate = dataTable.Rows[i][11].ToString(),
                CumulativeProductionWater = dataTable.Rows[i][12].ToString()
            };

            // Zone rows that come before any well heading are dropped.
            if (!string.IsNullOrEmpty(currentWell))
            {
                var wellName = ResolveWellName(currentWell);

                if (!reservoirDataDict.ContainsKey(wellName))
                {
                    reservoirDataDict[wellName] = [];
                }

                reservoirDataDict[wellName].Add(reservoirData);
            }
        }

        return reservoirDataDict;
    }

    /// <summary>
    /// Each dated row is one calibration record. Coefficients are read from columns 5 to 10 by
    /// fixed position, while zone values are looked up through headers from rows 4 and 5.
    /// </summary>
    private List<WellProduction> ReadWellCalData(DataTable dataTable, string wellName)
    {
        var wellProductions = new List<WellProduction>();

        var columnMapWithSubHdr = _excelReportHelper.BuildColumnMap(dataTable, [4, 5]);

        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            var row = dataTable.Rows[i];
            var wellProduction = new WellProduction();
            if (DateTime.TryParse(row[0].ToString(), out var date))
            {
                wellProduction.Date = row[0].ToString();
                wellProduction.ProductionZoneName = row[1].ToString().Trim();
                wellProduction.WellName = wellName;
                wellProduction.CoefficientGasA = row[5].ToString();
                wellProduction.CoefficientGasB = row[6].ToString();
                wellProduction.CoefficientCondensateA = row[7].ToString();
                wellProduction.CoefficientCondensateB = row[8].ToString();
                wellProduction.CoefficientWaterA = row[9].ToString();
                wellProduction.CoefficientWaterB = row[10].ToString();
                ReadProductionZoneData(row, columnMapWithSubHdr, wellProduction);
                wellProductions.Add(wellProduction);
            }
        }


        return wellProductions;
    }

    private void ReadProductionZoneData(DataRow row, Dictionary<string, int> columnMaps, WellProduction obj)
    {
        // Groups the two-level map by its first header, for example "B", and keeps only known
        // zones. Each zone then looks up its own second-level headers.
        var groupByFirstHeaderWithPatternFilter = _excelReportHelper.GroupByFirstHeader(columnMaps)
            .Where(kvp => ProductionZoneList.Contains(kvp.Key))
            .ToDictionary(kvp => kvp.Key, kvp => kvp.Value);

        foreach (var columnMapByHdr in groupByFirstHeaderWithPatternFilter)
        {
            var columnMap = columnMapByHdr.Value.ToDictionary(x => x.Item1, x => x.Item2);
            var productionZone = new WellProductionZone
            {
                Name = columnMapByHdr.Key,
                SplitRatio = _excelReportHelper.GetColumnValue(row, columnMap, "Split Ratio*"),
                Gas = _excelReportHelper.GetColumnValue(row, columnMap, "Gas"),
                CGR = _excelReportHelper.GetColumnValue(row, columnMap, "CGR**"),
                Condensate = _excelReportHelper.GetColumnValue(row, columnMap, "Cond."),
                Water = _excelReportHelper.GetColumnValue(row, columnMap, "Water"),
            };

            obj.ProductionZones.Add(productionZone);
        }
    }

    /// <summary>
    /// Maps hyphenless or older spellings to the hyphenated keys used for calibration sheets. For
    /// example, "HL11" becomes "HL-11ST1". Unlisted names pass through unchanged.
    /// </summary>
    private string ResolveWellName(string wellName)
    {
        return wellName switch
        {
            "HL-1" or "HL1" or "HL1ST1" or "HL-1ST1" => "HL-1ST1",
            "HL-2" or "HL2" => "HL-2",
            "HL-3" or "HL3" => "HL-3",
            "HL-4" or "HL4" => "HL-4",
            "HL-5" or "HL5" => "HL-5",
            "HL-6" or "HL6" => "HL-6",
            "HL-7" or "HL7" => "HL-7",
            "HL-8" or "HL8" => "HL-8",
            "HL-9" or "HL9" => "HL-9",
            "HL10" or "HL-10" => "HL-10",
            "HL11" or "HL11ST1" or "HL-11" or "HL-11ST1" => "HL-11ST1",
            "HL12" or "HL-12" => "HL-12",
            "HL13" or "HL13ST2" or "HL-13" => "HL-13ST2",
            "HM-1" or "HM1" => "HM-1",
            "HM-2" or "HM2" => "HM-2",
            "HM-3" or "HM3" => "HM-3",
            "HM-4" or "HM4" => "HM-4",
            "HM-5" or "HM5" => "HM-5",
            "HM-6" or "HM6" => "HM-6",
            "LA-1" or "LA1" => "LA-1",
            "LA-2" or "LA2" or "LA-2RD" or "LA2RD" => "LA-2RD",
            "LA-3" or "LA3" => "LA-3",
            "LA4" or "LA-4" or "LA4ST1" or "LA-4ST1" => "LA-4ST1",
            "BU1ST1" or "BU-1ST1" => "BU-1ST1",
            "BU-2" or "BU2" => "BU-2",
            "BU-3" or "BU3" => "BU-3",
            _ => wellName
        };
    }

    private static readonly ICollection<SectionMapping> SectionMappings =
        new List<SectionMapping>
        {
        };

    private static readonly ICollection<SectionMapping> SubSectionMappings =
    new List<SectionMapping>
    {
    };
}

/// <summary>
/// One zone row from the Reservoir sheet, kept as raw cell text with no numeric parsing.
/// </summary>
public class ReservoirWellZoneProduction
{
    public string ProductionZone { get; set; }
    public string SplitRatioGas { get; set; }
    public string SplitRatioCondensate { get; set; }
    public string MonthlyProductionGas { get; set; }
    public string MonthlyProductionCondensate { get; set; }
    public string MonthlyProductionWater { get; set; }
    public string MonthlyProductionCGR { get; set; }
    public string MonthlyProductionWGR { get; set; }
    public string MonthlyProductionWaterCut { get; set; }
    public string CumulativeProductionGas { get; set; }
    public string CumulativeProductionCondensate { get; set; }
    public string CumulativeProductionWater { get; set; }
}
