using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

// ReSharper disable StringLiteralTypo

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;

/// <summary>
/// Parses one daily gas metering workbook row by row, fills a DailyGasMeteringReport, then stores
/// the file, publishes the report and records a publish trace. Parsing state lives in instance
/// fields, so one instance should not parse two files at the same time.
/// </summary>
public class ReportExtractionServiceExcel : ReportExtractionServiceBase
{
    private readonly DailyGasMeteringReportConfigurations _dailyGasMeteringReportConfigurations;
    private readonly IMessageQueueClient<DailyGasMeteringReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IExcelReader _excelReader;

    public ReportExtractionServiceExcel(ILogger<ReportExtractionServiceExcel> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyGasMeteringReportConfigurations> dailyGasMeteringReportConfigurations,
        IMessageQueueClient<DailyGasMeteringReport> messageQueueClient, IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService, IExcelReader excelReader, Workspaces.IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, dailyGasMeteringReportConfigurations.Value, workspaceService)
    {
        _dailyGasMeteringReportConfigurations = dailyGasMeteringReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _excelReader = excelReader;
    }

    /// <summary>
    /// Returns null both on success and when the sheet has no date; returns the exception message
    /// when any step fails. Upload, publish and trace run in that order, so a failure part way
    /// leaves the earlier steps done and no trace written.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = new CancellationToken())
    {
        try
        {
            var dailyGasMeteringReport = await ReadDailyGasMeteringReportAsync(stream, filePath);
            // A sheet without a recognisable date is skipped quietly: nothing is uploaded,
            // published or traced, and the caller sees no error.
            if (dailyGasMeteringReport.Date == null)
                return null;

            dailyGasMeteringReport.FilePath = filePath;

            // The hash is taken after FilePath is set but before the workspace file id is
            // assigned, so at this point the id is not part of the hashed content.
            var hashedMessage = _reportTraceService.GenerateHashContent(dailyGasMeteringReport);

            // upload file to workspace
            stream.Position = 0;
            // This using disposes the stream the caller passed in, so the caller must not use it
            // after this method returns.
            using (var fileStream = stream)
            {
                dailyGasMeteringReport.DailyGasMeteringReportWorkspaceFileId = await UploadToWorkspaceAsync(fileStream, filePath);

                // publish to exchange queue
                await _messageQueueClient.PublishAsync(dailyGasMeteringReport, _exchangeConfigurations.ExchangeName,
                    "DailyGasMeteringReport", cancellationToken);

                // upsert report trace
                await _reportTraceService.UpsertReportTraceAsync(new ReportTrace()
                {
                    ReportType = "DailyGasMeteringReport",
                    MessageIdentifier = dailyGasMeteringReport.Date,
                    ContentHash = hashedMessage,
                    LastPublishDateTime = DateTimeOffset.UtcNow,
                    PublishStatus = PublishStatus.Completed
                });
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "ReadAsync");
            return e.Message;
        }

        return null;
    }

    /// <summary>
    /// The sheet is read as a flat list of rows. Header rows switch the current section and
    /// sub-section, and each data row is matched by its label within that section. Only the first
    /// table of the workbook is read.
    /// </summary>
    public async Task<DailyGasMeteringReport> ReadDailyGasMeteringReportAsync(Stream stream, string filePath)
    {
        var report = new DailyGasMeteringReport();

        // Rewinds first, so this works even if the caller already read part of the stream. The
        // copy leaves the source stream at its end.
        stream.Position = 0;
        await using var memoryStream = new MemoryStream();
        await stream.CopyToAsync(memoryStream);
        memoryStream.Position = 0;

        // Read Excel file => extract section and value.
        var dataSet = await _excelReader.ReadAsync(memoryStream);
        var dataTable = dataSet.Tables[0];
        for (int i = 0; i < dataTable.Rows.Count; i++)
        {
            var row = dataTable.Rows[i];
            // Empty cells are dropped before joining, so the values keep their relative order but
            // not their column positions.
            var wholeRowText = string.Join(" ",
                row.ItemArray.Select(x => x?.ToString() ?? "").Where(s => !string.IsNullOrWhiteSpace(s)));
            if (!string.IsNullOrWhiteSpace(wholeRowText))
            {
                // The blocks are whitespace-separated words, not cells. A cell holding "Std Vol"
                // gives two blocks, so each value index below depends on how many words the row
                // label has.
                var blocks = Regex.Split(wholeRowText.Trim(), @"\s+");
                // The label match runs on the row with all whitespace removed, so "Std Vol Skm3"
                // and "StdVol Skm3" both match "StdVolSkm3".
                var wholeRowTextWithoutSpace = string.Join(string.Empty, blocks.Select(x => x).ToList());

                // Only the first date found in the sheet is kept. Later rows with dates do not
                // override it.
                if (report.Date == null)
                    report.Date = GetDate(wholeRowText);

                // Section detection runs on every row before dispatch. A header row therefore
                // selects its own section, and rows with no header keep the last section seen.
                // Rows before any header fall to the enum's default value.
                GetSection(wholeRowTextWithoutSpace);
                GetSubSection(wholeRowTextWithoutSpace);

                switch (currentSection)
                {
                    case Section.CumulativeTotals:
                        SetGasMeteringTotalsData(wholeRowTextWithoutSpace, blocks, report.CumulativeTotal);
                        break;
                    case Section.DailyTotals:
                        SetGasMeteringTotalsData(wholeRowTextWithoutSpace, blocks, report.DailyTotal);
                        break;
                    case Section.BuyBackAdjustment:
                        SetBuyBackAdjustmentData(wholeRowTextWithoutSpace, blocks, report.BuyBackAdjustment);
                        break;
                    case Section.CurrentProcessData:
                        SetCurrentProcessData(wholeRowTextWithoutSpace, blocks, report.CurrentProcessData);
                        break;
                    case Section.FlowWeightedData:
                        SetFlowWeightedSectionData(wholeRowTextWithoutSpace, blocks, report.FlowWeightedData);
                        break;
                    case Section.MassComponentTotals:
                        SetMassComponentData(wholeRowTextWithoutSpace, blocks, report.MassComponentData);
                        break;
                }
            }
        }

        _logger.LogInformation("Done extract DailyGasMeteringReport Report={@Report}", report);

        return report;
    }

    /// <summary>
    /// The current section and flow-weighted sub-section carry over from row to row and are changed
    /// only when a header row is found.
    /// </summary>
    private Section currentSection;
    private Section currentFlowWeightedDataSubSection;

    /// <summary>
    /// The first matching case wins. A row that holds two section names takes the one listed first.
    /// "BuyBackAdjustment" is matched case-sensitively, unlike the others.
    /// </summary>
    private void GetSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var s when s.Contains("CumulativeTotals", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.CumulativeTotals;
                break;
            case var s when s.Contains("DailyTotals", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.DailyTotals;
                break;
            case var s when s.Contains("BuyBackAdjustment"):
                currentSection = Section.BuyBackAdjustment;
                break;
            case var s when s.Contains("CurrentProcessData", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.CurrentProcessData;
                break;
            case var s when s.Contains("FlowWeightedData", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.FlowWeightedData;
                break;
            case var s when s.Contains("MassComponentTotals", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.MassComponentTotals;
                break;
        }
    }

    /// <summary>
    /// Sub-sections matter only while the current section is FlowWeightedData. Elsewhere they are
    /// tracked but ignored.
    /// </summary>
    private void GetSubSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var s when s.Contains("CurrentDay", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.CurrentDay;
                break;
            case var s when s.Contains("PreviousDay", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.PreviousDay;
                break;
            case var s when s.Contains("StdVolumeflowrates", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StandardVolumeflowrates", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.StdVolumeFlowrate;
                break;
        }
    }

    /// <summary>
    /// Matches d/m/yyyy or m/d/yyyy with a time. The hour is two digits from 00 to 23, so "7/3/2024
    /// 08:00:00" and "7/3/2024 21:00:00" both match.
    /// </summary>
    private static Regex _dateRegex = new Regex("[0-9]{1,2}/[0-9]{1,2}/[0-9]{4} (?:[0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]");

    /// <summary>
    /// Returns the matched text as-is. It is not parsed into a date, so the report carries the
    /// sheet's own format.
    /// </summary>
    private string? GetDate(string line)
    {
        var matchResult = _dateRegex.Match(line);
        if (matchResult.Success)
            return matchResult.Value;
        return null;
    }

    /// <summary>
    /// An index past the end of the row, for example a row with fewer stream columns, gives null
    /// and a warning instead of an exception. The other fields of that row are still set.
    /// </summary>
    private string? GetValue(string[]? blocks, int position, bool isStringValue = false)
    {
        if (blocks == null || position < 0 || position >= blocks.Length)
        {
            _logger.LogWarning(
                $"Invalid position {position} for blocks array of size {(blocks != null ? blocks.Length : 0)}");
            return null;
        }

        // Numeric positions that do not parse come back as null, so a text or blank block in a
        // value column leaves that field null instead of failing the row.
        if (!isStringValue)
        {
            return TryGetDecimalValue(blocks[position]);
        }
        return blocks[position];
    }

    // use when read value from cell excel only. Kind of cell value can be: 1608,*623, #1, 1,245.50019
    private string? TryGetDecimalValue(string input)
    {
        string? returnValue = null;
        var strValue = input.Trim().Replace("#", "").Replace("*", "");
        if (decimal.TryParse(strValue, out var value))
        {
            returnValue = strValue;
        }

        return returnValue;
    }

    /// <summary>
    /// Each label sets a unit and then the values for streams 1 to 3 and the station. The unit
    /// index is the number of words in the label. "Mass t" puts the unit at 1 and the values at 2
    /// to 5. "Std Vol Skm3" puts the unit at 2 and the values at 3 to 6. "Std Vol (C1-C4) Skm3"
    /// puts the unit at 3 and the values at 4 to 7.
    /// </summary>
    private void SetGasMeteringTotalsData(string wholeRowText, string[] blocks, ExtractedGasMeteringTotal gasMeteringTotal)
    {
        switch (wholeRowText)
        {
            case var s when s.Contains("Masst", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.MassUnit = GetValue(blocks, 1, true);
                gasMeteringTotal.MassStream1 = GetValue(blocks, 2);
                gasMeteringTotal.MassStream2 = GetValue(blocks, 3);
                gasMeteringTotal.MassStream3 = GetValue(blocks, 4);
                gasMeteringTotal.MassStation = GetValue(blocks, 5);
                break;
            // Both the superscript and the plain "3" spelling are accepted because the sheet may
            // use either.
            case var s when s.Contains("StdVolSkm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVolSkm3", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.StdVolUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.StdVolStream1 = GetValue(blocks, 3);
                gasMeteringTotal.StdVolStream2 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolStream3 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("EnergyGJ", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.EnergyUnit = GetValue(blocks, 1, true);
                gasMeteringTotal.EnergyStream1 = GetValue(blocks, 2);
                gasMeteringTotal.EnergyStream2 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyStream3 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("Mass(C1-C4)t", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.MassC1C4Unit = GetValue(blocks, 2, true);
                gasMeteringTotal.MassC1C4Stream1 = GetValue(blocks, 3);
                gasMeteringTotal.MassC1C4Stream2 = GetValue(blocks, 4);
                gasMeteringTotal.MassC1C4Stream3 = GetValue(blocks, 5);
                gasMeteringTotal.MassC1C4Station = GetValue(blocks, 6);
                break;
            // Both t and kg labels write the same fields. The unit block records which one was
            // found.
            case var s when s.Contains("Mass(C5+)t", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("Mass(C5+)kg", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.MassC5PlusUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.MassC5PlusStream1 = GetValue(blocks, 3);
                gasMeteringTotal.MassC5PlusStream2 = GetValue(blocks, 4);
                gasMeteringTotal.MassC5PlusStream3 = GetValue(blocks, 5);
                gasMeteringTotal.MassC5PlusStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("StdVol(C1-C4)Skm³", StringComparison.OrdinalIgnoreCase)
                            || s.Contains("StdVol(C1-C4)Skm3", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.StdVolC1C4Unit = GetValue(blocks, 3, true);
                gasMeteringTotal.StdVolC1C4Stream1 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolC1C4Stream2 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolC1C4Stream3 = GetValue(blocks, 6);
                gasMeteringTotal.StdVolC1C4Station = GetValue(blocks, 7);
                break;
            case var s when s.Contains("StdVolume(C5+)Skm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVol(C5+)Skm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVolume(C5+)Skm3", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVol(C5+)Skm3", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.StdVolC5PlusUnit = GetValue(blocks, 3, true);
                gasMeteringTotal.StdVolC5PlusStream1 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolC5PlusStream2 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolC5PlusStream3 = GetValue(blocks, 6);
                gasMeteringTotal.StdVolC5PlusStation = GetValue(blocks, 7);
                break;
            // "Sm3" and "bbl" rows both contain "LiqStdVol(C5+)", but they are told apart by the
            // unit text and go to separate fields.
            case var s when s.Contains("LiqStdVol(C5+)Sm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("LiqStdVol(C5+)Sm3", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.LiqStdVolC5PlusSm3Unit = GetValue(blocks, 3, true);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream1 = GetValue(blocks, 4);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream2 = GetValue(blocks, 5);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream3 = GetValue(blocks, 6);
                gasMeteringTotal.LiqStdVolC5PlusSm3Station = GetValue(blocks, 7);
                break;
            case var s when s.Contains("LiqStdVol(C5+)bbl", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.LiqStdVolC5PlusBblUnit = GetValue(blocks, 3, true);
                gasMeteringTotal.LiqStdVolC5PlusBblStream1 = GetValue(blocks, 4);
                gasMeteringTotal.LiqStdVolC5PlusBblStream2 = GetValue(blocks, 5);
                gasMeteringTotal.LiqStdVolC5PlusBblStream3 = GetValue(blocks, 6);
                gasMeteringTotal.LiqStdVolC5PlusBblStation = GetValue(blocks, 7);
                break;
            case var s when s.Contains("Energy(C1-C4)GJ", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.EnergyC1C4GjUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC1C4GjStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC1C4GjStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC1C4GjStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC1C4GjStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("Energy(C1-C4)MBtu", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.EnergyC1C4MbtuUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC1C4MbtuStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC1C4MbtuStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC1C4MbtuStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC1C4MbtuStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("Energy(C5+)GJ", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.EnergyC5PlusGjUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC5PlusGjStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC5PlusGjStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC5PlusGjStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC5PlusGjStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("Energy(C5+)MBtu", StringComparison.OrdinalIgnoreCase):
                gasMeteringTotal.EnergyC5PlusMbtuUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC5PlusMbtuStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC5PlusMbtuStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC5PlusMbtuStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC5PlusMbtuStation = GetValue(blocks, 6);
                break;
        }
    }

    /// <summary>
    /// The case order matters when a label contains more than one of these words, because the first
    /// match wins. Values sit at blocks 1 to 3, so each label is taken as a single word.
    /// </summary>
    private void SetBuyBackAdjustmentData(string wholeRowText, string[] blocks, ExtractedBuyBackAdjustment buyBackAdjustment)
    {
        switch (wholeRowText)
        {
            // A row that contains "Station" anywhere, even inside a longer word, is taken as the
            // station row before the buy-back and net rows are checked.
            case var s when s.Contains("Station", StringComparison.OrdinalIgnoreCase):
                buyBackAdjustment.StationMass = GetValue(blocks, 1);
                buyBackAdjustment.StationStdVol = GetValue(blocks, 2);
                buyBackAdjustment.StationEnergy = GetValue(blocks, 3);
                break;
            case var s when s.Contains("BuyBack", StringComparison.OrdinalIgnoreCase):
                buyBackAdjustment.BuyBackMass = GetValue(blocks, 1);
                buyBackAdjustment.BuyBackStdVol = GetValue(blocks, 2);
                buyBackAdjustment.BuyBackEnergy = GetValue(blocks, 3);
                break;
            case var s when s.Contains("Net", StringComparison.OrdinalIgnoreCase):
                buyBackAdjustment.NetMass = GetValue(blocks, 1);
                buyBackAdjustment.NetStdVol = GetValue(blocks, 2);
                buyBackAdjustment.NetEnergy = GetValue(blocks, 3);
                break;
        }
    }

    private void SetCurrentProcessData(string wholeRowText, string[] blocks, ExtractedCurrentProcessData currentProcessData)
    {
        switch (wholeRowText)
        {
            // Stream status is kept as text, and there is no station status.
            case var s when s.Contains("StreamStatus", StringComparison.OrdinalIgnoreCase):
                currentProcessData.StatusStream1 = GetValue(blocks, 2, true);
                currentProcessData.StatusStream2 = GetValue(blocks, 3, true);
                currentProcessData.StatusStream3 = GetValue(blocks, 4, true);
                break;
            // "Masst/h" is checked before "EnergyGJ/h" and the density rows. Each label here is
            // unique, so the order only matters if a new label contains one of these.
            case var s when s.Contains("Masst/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.MassUnit = GetValue(blocks, 1, true);
                currentProcessData.MassStream1 = GetValue(blocks, 2);
                currentProcessData.MassStream2 = GetValue(blocks, 3);
                currentProcessData.MassStream3 = GetValue(blocks, 4);
                currentProcessData.MassStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("StdVolumeSkm³/h", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVolumeSkm3/h", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StandardVolumeSkm3/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.StdVolUnit = GetValue(blocks, 2, true);
                currentProcessData.StdVolStream1 = GetValue(blocks, 3);
                currentProcessData.StdVolStream2 = GetValue(blocks, 4);
                currentProcessData.StdVolStream3 = GetValue(blocks, 5);
                currentProcessData.StdVolStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("EnergyGJ/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.EnergyUnit = GetValue(blocks, 1, true);
                currentProcessData.EnergyStream1 = GetValue(blocks, 2);
                currentProcessData.EnergyStream2 = GetValue(blocks, 3);
                currentProcessData.EnergyStream3 = GetValue(blocks, 4);
                currentProcessData.EnergyStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("Pressurebarg", StringComparison.OrdinalIgnoreCase):
                currentProcessData.PressureUnit = GetValue(blocks, 1, true);
                currentProcessData.PressureStream1 = GetValue(blocks, 2);
                currentProcessData.PressureStream2 = GetValue(blocks, 3);
                currentProcessData.PressureStream3 = GetValue(blocks, 4);
                currentProcessData.PressureStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("Temperature°C", StringComparison.OrdinalIgnoreCase):
                currentProcessData.TemperatureUnit = GetValue(blocks, 1, true);
                currentProcessData.TemperatureStream1 = GetValue(blocks, 2);
                currentProcessData.TemperatureStream2 = GetValue(blocks, 3);
                currentProcessData.TemperatureStream3 = GetValue(blocks, 4);
                currentProcessData.TemperatureStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("InuseDensitykg/m³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("InuseDensitykg/m3", StringComparison.OrdinalIgnoreCase):
                currentProcessData.InUseDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.InUseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.InUseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.InUseDensityStream3 = GetValue(blocks, 5);
                currentProcessData.InUseDensityStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("BaseDensitykg/Sm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("BaseDensitykg/Sm3", StringComparison.OrdinalIgnoreCase):
                currentProcessData.BaseDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.BaseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.BaseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.BaseDensityStream3 = GetValue(blocks, 5);
                currentProcessData.BaseDensityStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("CVMJ/kg", StringComparison.OrdinalIgnoreCase):
                currentProcessData.CVUnit = GetValue(blocks, 1, true);
                currentProcessData.CVStream1 = GetValue(blocks, 2);
                currentProcessData.CVStream2 = GetValue(blocks, 3);
                currentProcessData.CVStream3 = GetValue(blocks, 4);
                currentProcessData.CVStation = GetValue(blocks, 5);
                break;
            // Relative density has no unit block. The unit is set to null, and the values start
            // after the two-word label.
            case var s when s.Contains("RelativeDensity", StringComparison.OrdinalIgnoreCase):
                currentProcessData.RelativeDensityUnit = null;
                currentProcessData.RelativeDensityStream1 = GetValue(blocks, 2);
                currentProcessData.RelativeDensityStream2 = GetValue(blocks, 3);
                currentProcessData.RelativeDensityStream3 = GetValue(blocks, 4);
                currentProcessData.RelativeDensityStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("DiffPressmbar", StringComparison.OrdinalIgnoreCase):
                currentProcessData.DiffPressUnit = GetValue(blocks, 2, true);
                currentProcessData.DiffPressStream1 = GetValue(blocks, 3);
                currentProcessData.DiffPressStream2 = GetValue(blocks, 4);
                currentProcessData.DiffPressStream3 = GetValue(blocks, 5);
                currentProcessData.DiffPressStation = GetValue(blocks, 6);
                break;
        }
    }

    /// <summary>
    /// Rows in this section go to current day, previous day or the volume flow-rate block according
    /// to the last sub-section header. Before any sub-section header is seen, rows here are
    /// dropped.
    /// </summary>
    private void SetFlowWeightedSectionData(string wholeRowText, string[] blocks, ExtractedFlowWeightedDataSection flowWeightedDataSection)
    {
        if (currentFlowWeightedDataSubSection == Section.CurrentDay)
            SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.CurrentDay);
        else if (currentFlowWeightedDataSubSection == Section.PreviousDay)
            SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.PreviousDay);
        else if (currentFlowWeightedDataSubSection == Section.StdVolumeFlowrate)
        {
            switch (wholeRowText)
            {
                case var s when s.Contains("DailyAverageSkm³/d", StringComparison.OrdinalIgnoreCase) ||
                                s.Contains("DailyAverageSkm3/d", StringComparison.OrdinalIgnoreCase):
                    flowWeightedDataSection.DailyAverageUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyAverageStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyAverageStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyAverageStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyAverageStation = GetValue(blocks, 6);
                    break;
                case var s when s.Contains("DailyMinimumSkm³/d", StringComparison.OrdinalIgnoreCase) ||
                                s.Contains("DailyMinimumSkm3/d", StringComparison.OrdinalIgnoreCase):
                    flowWeightedDataSection.DailyMinimumUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyMinimumStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyMinimumStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyMinimumStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyMinimumStation = GetValue(blocks, 6);
                    break;
                case var s when s.Contains("DailyMaximumSkm³/d", StringComparison.OrdinalIgnoreCase) ||
                                s.Contains("DailyMaximumSkm3/d", StringComparison.OrdinalIgnoreCase):
                    flowWeightedDataSection.DailyMaximumUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyMaximumStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyMaximumStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyMaximumStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyMaximumStation = GetValue(blocks, 6);
                    break;
                case var s when s.Contains("C1-C4RateMMSCF/d", StringComparison.OrdinalIgnoreCase):
                    flowWeightedDataSection.C1C4RateUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.C1C4RateStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.C1C4RateStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.C1C4RateStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.C1C4RateStation = GetValue(blocks, 6);
                    break;
            }
        }
    }

    /// <summary>
    /// These use the same labels and positions as the current process data rows, but they write to
    /// the flow-weighted day that was passed in.
    /// </summary>
    private void SetFlowWeightedData(string wholeRowText, string[] blocks, ExtractedFlowWeightedData flowWeightedData)
    {
        switch (wholeRowText)
        {
            case var s when s.Contains("Pressurebarg", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.PressureUnit = GetValue(blocks, 1, true);
                flowWeightedData.PressureStream1 = GetValue(blocks, 2);
                flowWeightedData.PressureStream2 = GetValue(blocks, 3);
                flowWeightedData.PressureStream3 = GetValue(blocks, 4);
                flowWeightedData.PressureStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("Temperature°C", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.TemperatureUnit = GetValue(blocks, 1, true);
                flowWeightedData.TemperatureStream1 = GetValue(blocks, 2);
                flowWeightedData.TemperatureStream2 = GetValue(blocks, 3);
                flowWeightedData.TemperatureStream3 = GetValue(blocks, 4);
                flowWeightedData.TemperatureStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("InuseDensitykg/m³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("InuseDensitykg/m3", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.InUseDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.InUseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.InUseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.InUseDensityStream3 = GetValue(blocks, 5);
                flowWeightedData.InUseDensityStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("BaseDensitykg/Sm³", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("BaseDensitykg/Sm3", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.BaseDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.BaseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.BaseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.BaseDensityStream3 = GetValue(blocks, 5);
                flowWeightedData.BaseDensityStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("CVMJ/kg", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.CVUnit = GetValue(blocks, 1, true);
                flowWeightedData.CVStream1 = GetValue(blocks, 2);
                flowWeightedData.CVStream2 = GetValue(blocks, 3);
                flowWeightedData.CVStream3 = GetValue(blocks, 4);
                flowWeightedData.CVStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("RelativeDensity", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.RelativeDensityUnit = null;
                flowWeightedData.RelativeDensityStream1 = GetValue(blocks, 2);
                flowWeightedData.RelativeDensityStream2 = GetValue(blocks, 3);
                flowWeightedData.RelativeDensityStream3 = GetValue(blocks, 4);
                flowWeightedData.RelativeDensityStation = GetValue(blocks, 5);
                break;
            case var s when s.Contains("DiffPressmbar", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.DiffPressUnit = GetValue(blocks, 2, true);
                flowWeightedData.DiffPressStream1 = GetValue(blocks, 3);
                flowWeightedData.DiffPressStream2 = GetValue(blocks, 4);
                flowWeightedData.DiffPressStream3 = GetValue(blocks, 5);
                flowWeightedData.DiffPressStation = GetValue(blocks, 6);
                break;
            case var s when s.Contains("StdVolumeSkm³/d", StringComparison.OrdinalIgnoreCase) ||
                            s.Contains("StdVolumeSkm3/d", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.StdVolUnit = GetValue(blocks, 2, true);
                flowWeightedData.StdVolStream1 = GetValue(blocks, 3);
                flowWeightedData.StdVolStream2 = GetValue(blocks, 4);
                flowWeightedData.StdVolStream3 = GetValue(blocks, 5);
                flowWeightedData.StdVolStation = GetValue(blocks, 6);
                break;
        }
    }

    /// <summary>
    /// Case order is required. "Methane" contains "ethane" when matched case-insensitively, so
    /// Methane must be tested before Ethane or methane rows would fill Ethane.
    /// </summary>
    private void SetMassComponentData(string wholeRowText, string[] blocks, MassComponentDataSection massComponentDataSection)
    {
        switch (wholeRowText)
        {
            // Single-word component names put stream 1 at block 2, one block after a unit word.
            case var s when s.Contains("Methane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Methane, 2);
                break;
            case var s when s.Contains("Ethane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Ethane, 2);
                break;
            case var s when s.Contains("Propane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Propane, 2);
                break;
            case var s when s.Contains("I-Butane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.IButane, 2);
                break;
            case var s when s.Contains("N-Butane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.NButane, 2);
                break;
            case var s when s.Contains("Neo-Pentane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.NeoPentane, 2);
                break;
            case var s when s.Contains("I-Pentane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.IPentane, 2);
                break;
            case var s when s.Contains("N-Pentane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.NPentane, 2);
                break;
            case var s when s.Contains("Hexane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Hexane, 2);
                break;
            case var s when s.Contains("Heptane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Heptane, 2);
                break;
            case var s when s.Contains("Octane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Octane, 2);
                break;
            case var s when s.Contains("Nonane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Nonane, 2);
                break;
            case var s when s.Contains("Decane", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Decane, 2);
                break;
            case var s when s.Contains("Nitrogen", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Nitrogen, 2);
                break;
            // "Carbon Dioxide" and "Pentanes +" take one more block, so their values start at 3.
            case var s when s.Contains("CarbonDioxide", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.CarbonDioxide, 3);
                break;
            // "Pentanes+" does not contain "N-Pentane" or "I-Pentane", so it reaches this case
            // even though it is listed last.
            case var s when s.Contains("Pentanes+", StringComparison.OrdinalIgnoreCase):
                SetMassComponentValue(blocks, massComponentDataSection.Pentanes, 3);
                break;
        }
    }

    /// <summary>
    /// Reads five consecutive blocks: streams 1 to 3, then daily mass, then total mass. With
    /// startIndex 2 that is blocks 2 to 6.
    /// </summary>
    private void SetMassComponentValue(string[] blocks, MassComponentData data, int startIndex)
    {
        data.Stream1 = GetValue(blocks, startIndex);
        data.Stream2 = GetValue(blocks, startIndex + 1);
        data.Stream3 = GetValue(blocks, startIndex + 2);
        data.DailyMass = GetValue(blocks, startIndex + 3);
        data.TotalMass = GetValue(blocks, startIndex + 4);
    }
}
