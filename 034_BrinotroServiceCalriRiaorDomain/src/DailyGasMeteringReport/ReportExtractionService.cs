using System.Text;
using System.Text.RegularExpressions;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.FileStreams;
using Brinotro.Service.CalriRiaor.Domain.Reports;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Utilities;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;

public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly DailyGasMeteringReportConfigurations _dailyGasMeteringReportConfigurations;
    private readonly IMessageQueueClient<Services.Contracts.DailyGasMeteringReport.DailyGasMeteringReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IWordReader _wordReader;
    /// <summary>
    /// The hour field accepts 00 to 23, and the pattern has no anchors, so a date embedded
    /// anywhere in a line is found. Only the first matching line sets the report date, because the
    /// caller assigns it with ??=.
    /// </summary>
    private static Regex _dateRegex = new(@"[0-9]{1,2}/[0-9]{1,2}/[0-9]{4} (?:[0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]");
    /// <summary>
    /// This format string is not used in the code shown here.
    /// </summary>
    private const string datePattern = "d/M/yyyy hh:mm:ss";
    private const string timePatternFromFile = @"\d+\.\d+\.\d+\.\d+";
    /// <summary>
    /// The current section and subsection are kept on the instance and are never reset between
    /// files. A document that lacks a section header will continue in whatever section the previous
    /// file ended in. They also make a single instance unsuitable for parsing two documents at the
    /// same time.
    /// </summary>
    private Section currentSection;
    private Section currentFlowWeightedDataSubSection;
    public ReportExtractionService(ILogger<ReportExtractionService> logger, 
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations, 
        IUnitOfWork unitOfWork,
        IOptions<DailyGasMeteringReportConfigurations> vendorReportConfigurations,
        IMessageQueueClient<Services.Contracts.DailyGasMeteringReport.DailyGasMeteringReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWordReader wordReader,
        IWorkspaceService workspaceService) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, vendorReportConfigurations.Value, workspaceService)
    {
        _dailyGasMeteringReportConfigurations = vendorReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _wordReader = wordReader;
    }
    
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var dailyGasMeteringReport = await ReadDailyGasMeteringReportAsync(stream, filePath);
            // A null Date covers two cases: the file name did not pass the hourly filter, or no
            // line in the body matched the date pattern. In both cases nothing is uploaded,
            // published or traced, and the file counts as handled without error.
            if (dailyGasMeteringReport.Date == null)
            {
                return null;
            }
            dailyGasMeteringReport.FilePath = filePath;
            // The hash is taken after FilePath is set but before
            // DailyGasMeteringReportWorkspaceFileId is assigned. The upload id is therefore not
            // part of the content hash, while the file path is.
            var hashedMessage = _reportTraceService.GenerateHashContent(dailyGasMeteringReport);
            // The parser has already read the stream to its end, so the position must be reset to
            // 0 before the first page is extracted; otherwise ExtractFirstPageRtf would read an
            // empty string.
            stream.Position = 0;
            using var fileStream = ExtractFirstPageRtf(stream);
            dailyGasMeteringReport.DailyGasMeteringReportWorkspaceFileId = await UploadToWorkspaceAsync(fileStream, filePath!, null, null);
            await _messageQueueClient.PublishAsync(dailyGasMeteringReport, _exchangeConfigurations.ExchangeName, "DailyGasMeteringReport", cancellationToken);
            // The trace is written only after the upload and publish both succeed. If either step
            // throws, no trace is recorded and the exception message is returned to the caller
            // instead.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = "DailyGasMeteringReport",
                MessageIdentifier = dailyGasMeteringReport.Date,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception ex)
        {
            // Any failure in parsing, uploading, publishing or tracing ends up here. The message
            // is returned so the caller can record that the file failed.
            _logger.LogError(ex, nameof(ReadAsync));
            return ex.Message;
        }
        
        return null;
    }

    public async Task<Services.Contracts.DailyGasMeteringReport.DailyGasMeteringReport> ReadDailyGasMeteringReportAsync(Stream stream, string filePath)
    {
        var dailyGasMeteringReport = new Services.Contracts.DailyGasMeteringReport.DailyGasMeteringReport();

        if (!CheckIsRequireToExtract(filePath))
        {
            _logger.LogInformation("Report not required to extract FilePath={FilePath}", filePath);
            return dailyGasMeteringReport;
        }
        
        var text = await _wordReader.ReadAsync(stream);
        var rows = text.Split('\n');
        var lineCount = 0;
        foreach (var row in rows)
        {
            if (string.IsNullOrWhiteSpace(row))
            {
                lineCount += 1;
                continue;
            }

            // A row is split on runs of whitespace, and all indices passed to GetValue count these
            // tokens. A label made of several words shifts the values along: for example, "Std Vol
            // Skm³ 1.2 3.4 5.6 10.2" puts the unit at index 2 and stream 1 at index 3.
            var blocks = Regex.Split(row.Trim(), @"\s+");
            // The tokens are joined with no separator, so the keyword checks below match labels
            // without spaces, such as "StdVolSkm³". Because Contains is used, any row whose joined
            // text includes a header word also changes the section.
            var wholeRowText = string.Join(string.Empty, blocks.Select(x => x).ToList());

            dailyGasMeteringReport.Date ??= GetDate(row);
            // The section and subsection are updated before the current row is dispatched. A
            // header row is therefore itself passed to the new section's setter, which has no
            // effect unless the header text also contains one of that setter's keywords.
            GetSection(wholeRowText);
            GetSubSection(wholeRowText);
            switch (currentSection)
            {
                case Section.CumulativeTotals:
                    SetGasMeteringTotalsData(wholeRowText, blocks, dailyGasMeteringReport.CumulativeTotal);
                    break;
                case Section.DailyTotals:
                    SetGasMeteringTotalsData(wholeRowText, blocks, dailyGasMeteringReport.DailyTotal);
                    break;
                case Section.BuyBackAdjustment:
                    SetBuyBackAdjustmentData(wholeRowText, blocks, dailyGasMeteringReport.BuyBackAdjustment);
                    break;
                case Section.CurrentProcessData:
                    SetCurrentProcessData(wholeRowText, blocks, dailyGasMeteringReport.CurrentProcessData);
                    break;
                case Section.FlowWeightedData:
                    SetFlowWeightedSectionData(wholeRowText, blocks, dailyGasMeteringReport.FlowWeightedData);
                    break;
                case Section.MassComponentTotals:
                    SetMassComponentData(wholeRowText, blocks, dailyGasMeteringReport.MassComponentData);
                    break;
            }

            lineCount += 1;
        }
        
        _logger.LogInformation("Done extract DailyGasMeteringReport Report={@Report}", dailyGasMeteringReport);
        return dailyGasMeteringReport;
    }

    private bool CheckIsRequireToExtract(string filePath)
    {
        var timeStringMatched = Regex.Match(Path.GetFileName(filePath), timePatternFromFile);
        if (!timeStringMatched.Success)
        {
            return false;
        }

        var value = timeStringMatched.Value;
        var firstDotIndex = value.IndexOf('.');
        var firstStringBlock = value.Substring(0, firstDotIndex);
        // Each match from the pattern starts with at least one digit followed by a dot, so
        // firstDotIndex is always greater than 0 here. Leading zeros such as "00" still parse to 0
        // and pass the check.
        return firstDotIndex > 0 && int.TryParse(firstStringBlock, out var minutes) && minutes == 0;
    }

    private void SetGasMeteringTotalsData(string wholeRowText, string[] blocks, ExtractedGasMeteringTotal gasMeteringTotal)
    {
        switch (wholeRowText)
        {
            // The cases are tested in order and Contains matches substrings. "Masst" is found in
            // any row that contains "Masst", and "EnergyGJ" is tested before the more specific
            // component rows. The order of these cases decides which field set a row fills.
            case var _ when wholeRowText.Contains("Masst"):
                gasMeteringTotal.MassUnit = GetValue(blocks, 1, true);
                gasMeteringTotal.MassStream1 = GetValue(blocks, 2);
                gasMeteringTotal.MassStream2 = GetValue(blocks, 3);
                gasMeteringTotal.MassStream3 = GetValue(blocks, 4);
                gasMeteringTotal.MassStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("StdVolSkm³"):
                gasMeteringTotal.StdVolUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.StdVolStream1 = GetValue(blocks, 3);
                gasMeteringTotal.StdVolStream2 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolStream3 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("EnergyGJ"):
                gasMeteringTotal.EnergyUnit = GetValue(blocks, 1, true);
                gasMeteringTotal.EnergyStream1 = GetValue(blocks, 2);
                gasMeteringTotal.EnergyStream2 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyStream3 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Mass(C1-C4)t"):
                gasMeteringTotal.MassC1C4Unit = GetValue(blocks, 2, true);
                gasMeteringTotal.MassC1C4Stream1 = GetValue(blocks, 3);
                gasMeteringTotal.MassC1C4Stream2 = GetValue(blocks, 4);
                gasMeteringTotal.MassC1C4Stream3 = GetValue(blocks, 5);
                gasMeteringTotal.MassC1C4Station = GetValue(blocks, 6);
                break;
            // Both the tonne and the kilogram spelling fill the same fields. The unit token that
            // is captured records which unit was actually present in the document.
            case var _ when wholeRowText.Contains("Mass(C5+)t") ||  wholeRowText.Contains("Mass(C5+)kg"):
                gasMeteringTotal.MassC5PlusUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.MassC5PlusStream1 = GetValue(blocks, 3);
                gasMeteringTotal.MassC5PlusStream2 = GetValue(blocks, 4);
                gasMeteringTotal.MassC5PlusStream3 = GetValue(blocks, 5);
                gasMeteringTotal.MassC5PlusStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("StdVol(C1-C4)Skm³"):
                gasMeteringTotal.StdVolC1C4Unit = GetValue(blocks, 3, true);
                gasMeteringTotal.StdVolC1C4Stream1 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolC1C4Stream2 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolC1C4Stream3 = GetValue(blocks, 6);
                gasMeteringTotal.StdVolC1C4Station = GetValue(blocks, 7);
                break;
            case var _ when wholeRowText.Contains("StdVolume(C5+)Skm³") ||wholeRowText.Contains("StdVol(C5+)Skm³"):
                gasMeteringTotal.StdVolC5PlusUnit = GetValue(blocks, 3, true);
                gasMeteringTotal.StdVolC5PlusStream1 = GetValue(blocks, 4);
                gasMeteringTotal.StdVolC5PlusStream2 = GetValue(blocks, 5);
                gasMeteringTotal.StdVolC5PlusStream3 = GetValue(blocks, 6);
                gasMeteringTotal.StdVolC5PlusStation = GetValue(blocks, 7);
                break;
            case var _ when wholeRowText.Contains("LiqStdVol(C5+)Sm³"):
                gasMeteringTotal.LiqStdVolC5PlusSm3Unit = GetValue(blocks, 3, true);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream1 = GetValue(blocks, 4);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream2 = GetValue(blocks, 5);
                gasMeteringTotal.LiqStdVolC5PlusSm3Stream3 = GetValue(blocks, 6);
                gasMeteringTotal.LiqStdVolC5PlusSm3Station = GetValue(blocks, 7);
                break;
            case var _ when wholeRowText.Contains("LiqStdVol(C5+)bbl"):
                gasMeteringTotal.LiqStdVolC5PlusBblUnit = GetValue(blocks, 3, true);
                gasMeteringTotal.LiqStdVolC5PlusBblStream1 = GetValue(blocks, 4);
                gasMeteringTotal.LiqStdVolC5PlusBblStream2 = GetValue(blocks, 5);
                gasMeteringTotal.LiqStdVolC5PlusBblStream3 = GetValue(blocks, 6);
                gasMeteringTotal.LiqStdVolC5PlusBblStation = GetValue(blocks, 7);
                break;
            case var _ when wholeRowText.Contains("Energy(C1-C4)GJ"):
                gasMeteringTotal.EnergyC1C4GjUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC1C4GjStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC1C4GjStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC1C4GjStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC1C4GjStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("Energy(C1-C4)MBtu"):
                gasMeteringTotal.EnergyC1C4MbtuUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC1C4MbtuStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC1C4MbtuStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC1C4MbtuStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC1C4MbtuStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("Energy(C5+)GJ"):
                gasMeteringTotal.EnergyC5PlusGjUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC5PlusGjStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC5PlusGjStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC5PlusGjStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC5PlusGjStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("Energy(C5+)MBtu"):
                gasMeteringTotal.EnergyC5PlusMbtuUnit = GetValue(blocks, 2, true);
                gasMeteringTotal.EnergyC5PlusMbtuStream1 = GetValue(blocks, 3);
                gasMeteringTotal.EnergyC5PlusMbtuStream2 = GetValue(blocks, 4);
                gasMeteringTotal.EnergyC5PlusMbtuStream3 = GetValue(blocks, 5);
                gasMeteringTotal.EnergyC5PlusMbtuStation = GetValue(blocks, 6);
                break;
            default:
                break;
        }
    }
    
    private void SetBuyBackAdjustmentData(string wholeRowText, string[] blocks, ExtractedBuyBackAdjustment buyBackAdjustment)
    {
        switch (wholeRowText)
        {
            // "Station", "BuyBack" and "Net" are also matched as substrings. A row containing more
            // than one of them is assigned to whichever case comes first.
            case var _ when wholeRowText.Contains("Station"):
                buyBackAdjustment.StationMass = GetValue(blocks, 1);
                buyBackAdjustment.StationStdVol = GetValue(blocks, 2);
                buyBackAdjustment.StationEnergy = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("BuyBack"):
                buyBackAdjustment.BuyBackMass = GetValue(blocks, 1);
                buyBackAdjustment.BuyBackStdVol = GetValue(blocks, 2);
                buyBackAdjustment.BuyBackEnergy = GetValue(blocks, 3);
                break;
            case var _ when wholeRowText.Contains("Net"):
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
            // The stream status is kept as raw text, not parsed as a number, and there is no
            // station column for it.
            case var _ when wholeRowText.Contains("StreamStatus"):
                currentProcessData.StatusStream1 = GetValue(blocks, 2, true);
                currentProcessData.StatusStream2 = GetValue(blocks, 3, true);
                currentProcessData.StatusStream3 = GetValue(blocks, 4, true);
                break;
            // This must stay ahead of any broader rule that could also match "Masst". "Masst/h"
            // only applies within the current process data section, which has its own setter.
            case var _ when wholeRowText.Contains("Masst/h"):
                currentProcessData.MassUnit = GetValue(blocks, 1, true);
                currentProcessData.MassStream1 = GetValue(blocks, 2);
                currentProcessData.MassStream2 = GetValue(blocks, 3);
                currentProcessData.MassStream3 = GetValue(blocks, 4);
                currentProcessData.MassStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("StdVolumeSkm³/h"):
                currentProcessData.StdVolUnit = GetValue(blocks, 2, true);
                currentProcessData.StdVolStream1 = GetValue(blocks, 3);
                currentProcessData.StdVolStream2 = GetValue(blocks, 4);
                currentProcessData.StdVolStream3 = GetValue(blocks, 5);
                currentProcessData.StdVolStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("EnergyGJ/h"):
                currentProcessData.EnergyUnit = GetValue(blocks, 1, true);
                currentProcessData.EnergyStream1 = GetValue(blocks, 2);
                currentProcessData.EnergyStream2 = GetValue(blocks, 3);
                currentProcessData.EnergyStream3 = GetValue(blocks, 4);
                currentProcessData.EnergyStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Pressurebarg"):
                currentProcessData.PressureUnit = GetValue(blocks, 1, true);
                currentProcessData.PressureStream1 = GetValue(blocks, 2);
                currentProcessData.PressureStream2 = GetValue(blocks, 3);
                currentProcessData.PressureStream3 = GetValue(blocks, 4);
                currentProcessData.PressureStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Temperature°C"):
                currentProcessData.TemperatureUnit = GetValue(blocks, 1, true);
                currentProcessData.TemperatureStream1 = GetValue(blocks, 2);
                currentProcessData.TemperatureStream2 = GetValue(blocks, 3);
                currentProcessData.TemperatureStream3 = GetValue(blocks, 4);
                currentProcessData.TemperatureStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("InuseDensitykg/m³"):
                currentProcessData.InUseDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.InUseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.InUseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.InUseDensityStream3 = GetValue(blocks, 5);
                currentProcessData.InUseDensityStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("BaseDensitykg/Sm³"):
                currentProcessData.BaseDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.BaseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.BaseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.BaseDensityStream3 = GetValue(blocks, 5);
                currentProcessData.BaseDensityStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("CVMJ/kg"):
                currentProcessData.CVUnit = GetValue(blocks, 1, true);
                currentProcessData.CVStream1 = GetValue(blocks, 2);
                currentProcessData.CVStream2 = GetValue(blocks, 3);
                currentProcessData.CVStream3 = GetValue(blocks, 4);
                currentProcessData.CVStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("RelativeDensity"):
                // Relative density has no unit column. The label takes two tokens, so stream 1
                // starts at index 2.
                currentProcessData.RelativeDensityUnit = null;
                currentProcessData.RelativeDensityStream1 = GetValue(blocks, 2);
                currentProcessData.RelativeDensityStream2 = GetValue(blocks, 3);
                currentProcessData.RelativeDensityStream3 = GetValue(blocks, 4);
                currentProcessData.RelativeDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("DiffPressmbar"):
                currentProcessData.DiffPressUnit = GetValue(blocks, 2, true);
                currentProcessData.DiffPressStream1 = GetValue(blocks, 3);
                currentProcessData.DiffPressStream2 = GetValue(blocks, 4);
                currentProcessData.DiffPressStream3 = GetValue(blocks, 5);
                currentProcessData.DiffPressStation = GetValue(blocks, 6);
                break;
        }
    }
    
    private void SetFlowWeightedSectionData(string wholeRowText, string[] blocks, ExtractedFlowWeightedDataSection flowWeightedDataSection)
    {
        // Flow-weighted rows are routed by the most recent subsection header. Rows that come
        // before any subsection header in this section are ignored.
        if (currentFlowWeightedDataSubSection == Section.CurrentDay)
        {
            SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.CurrentDay);
        }
        else if (currentFlowWeightedDataSubSection == Section.PreviousDay)
        {
            SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.PreviousDay);
        }
        else if (currentFlowWeightedDataSubSection == Section.StdVolumeFlowrate)
        {
            switch (wholeRowText)
            {
                case var _ when wholeRowText.Contains("DailyAverageSkm³/d"):
                    flowWeightedDataSection.DailyAverageUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyAverageStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyAverageStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyAverageStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyAverageStation = GetValue(blocks, 6);
                    break;
                case var _ when wholeRowText.Contains("DailyMinimumSkm³/d"):
                    flowWeightedDataSection.DailyMinimumUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyMinimumStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyMinimumStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyMinimumStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyMinimumStation = GetValue(blocks, 6);
                    break;
                case var _ when wholeRowText.Contains("DailyMaximumSkm³/d"):
                    flowWeightedDataSection.DailyMaximumUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.DailyMaximumStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.DailyMaximumStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.DailyMaximumStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.DailyMaximumStation = GetValue(blocks, 6);
                    break;
                case var _ when wholeRowText.Contains("C1-C4RateMMSCF/d"):
                    flowWeightedDataSection.C1C4RateUnit = GetValue(blocks, 2, true);
                    flowWeightedDataSection.C1C4RateStream1 = GetValue(blocks, 3);
                    flowWeightedDataSection.C1C4RateStream2 = GetValue(blocks, 4);
                    flowWeightedDataSection.C1C4RateStream3 = GetValue(blocks, 5);
                    flowWeightedDataSection.C1C4RateStation = GetValue(blocks, 6);
                    break;
            }
        }
    }

    private void SetFlowWeightedData(string wholeRowText, string[] blocks, ExtractedFlowWeightedData flowWeightedData)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("Pressurebarg"):
                flowWeightedData.PressureUnit = GetValue(blocks, 1, true);
                flowWeightedData.PressureStream1 = GetValue(blocks, 2);
                flowWeightedData.PressureStream2 = GetValue(blocks, 3);
                flowWeightedData.PressureStream3 = GetValue(blocks, 4);
                flowWeightedData.PressureStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Temperature°C"):
                flowWeightedData.TemperatureUnit = GetValue(blocks, 1, true);
                flowWeightedData.TemperatureStream1 = GetValue(blocks, 2);
                flowWeightedData.TemperatureStream2 = GetValue(blocks, 3);
                flowWeightedData.TemperatureStream3 = GetValue(blocks, 4);
                flowWeightedData.TemperatureStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("InuseDensitykg/m³"):
                flowWeightedData.InUseDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.InUseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.InUseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.InUseDensityStream3 = GetValue(blocks, 5);
                flowWeightedData.InUseDensityStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("BaseDensitykg/Sm³"):
                flowWeightedData.BaseDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.BaseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.BaseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.BaseDensityStream3 = GetValue(blocks, 5);
                flowWeightedData.BaseDensityStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("CVMJ/kg"):
                flowWeightedData.CVUnit = GetValue(blocks, 1, true);
                flowWeightedData.CVStream1 = GetValue(blocks, 2);
                flowWeightedData.CVStream2 = GetValue(blocks, 3);
                flowWeightedData.CVStream3 = GetValue(blocks, 4);
                flowWeightedData.CVStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("RelativeDensity"):
                flowWeightedData.RelativeDensityUnit = null;
                flowWeightedData.RelativeDensityStream1 = GetValue(blocks, 2);
                flowWeightedData.RelativeDensityStream2 = GetValue(blocks, 3);
                flowWeightedData.RelativeDensityStream3 = GetValue(blocks, 4);
                flowWeightedData.RelativeDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("DiffPressmbar"):
                flowWeightedData.DiffPressUnit = GetValue(blocks, 2, true);
                flowWeightedData.DiffPressStream1 = GetValue(blocks, 3);
                flowWeightedData.DiffPressStream2 = GetValue(blocks, 4);
                flowWeightedData.DiffPressStream3 = GetValue(blocks, 5);
                flowWeightedData.DiffPressStation = GetValue(blocks, 6);
                break;
            case var _ when wholeRowText.Contains("StdVolumeSkm³/d"):
                flowWeightedData.StdVolUnit = GetValue(blocks, 2, true);
                flowWeightedData.StdVolStream1 = GetValue(blocks, 3);
                flowWeightedData.StdVolStream2 = GetValue(blocks, 4);
                flowWeightedData.StdVolStream3 = GetValue(blocks, 5);
                flowWeightedData.StdVolStation = GetValue(blocks, 6);
                break;
        }
    }

    private void SetMassComponentData(string wholeRowText, string[] blocks, MassComponentDataSection massComponentDataSection)
    {
        switch (wholeRowText)
        {
            // This is substring matching in a fixed order. "Ethane" is tested after "Methane", so
            // a Methane row never reaches it. Likewise, "I-Pentane" and "N-Pentane" come after
            // "Neo-Pentane", and "Pentanes+" comes last.
            case var _ when wholeRowText.Contains("Methane"):
                SetMassComponentValue(blocks, massComponentDataSection.Methane, 2);
                break;
            case var _ when wholeRowText.Contains("Ethane"):
                SetMassComponentValue(blocks, massComponentDataSection.Ethane, 2);
                break;
            case var _ when wholeRowText.Contains("Propane"):
                SetMassComponentValue(blocks, massComponentDataSection.Propane, 2);
                break;
            case var _ when wholeRowText.Contains("I-Butane"):
                SetMassComponentValue(blocks, massComponentDataSection.IButane, 2);
                break;
            case var _ when wholeRowText.Contains("N-Butane"):
                SetMassComponentValue(blocks, massComponentDataSection.NButane, 2);
                break;
            case var _ when wholeRowText.Contains("Neo-Pentane"):
                SetMassComponentValue(blocks, massComponentDataSection.NeoPentane, 2);
                break;
            case var _ when wholeRowText.Contains("I-Pentane"):
                SetMassComponentValue(blocks, massComponentDataSection.IPentane, 2);
                break;
            case var _ when wholeRowText.Contains("N-Pentane"):
                SetMassComponentValue(blocks, massComponentDataSection.NPentane, 2);
                break;
            case var _ when wholeRowText.Contains("Hexane"):
                SetMassComponentValue(blocks, massComponentDataSection.Hexane, 2);
                break;
            case var _ when wholeRowText.Contains("Heptane"):
                SetMassComponentValue(blocks, massComponentDataSection.Heptane, 2);
                break;
            case var _ when wholeRowText.Contains("Octane"):
                SetMassComponentValue(blocks, massComponentDataSection.Octane, 2);
                break;
            case var _ when wholeRowText.Contains("Nonane"):
                SetMassComponentValue(blocks, massComponentDataSection.Nonane, 2);
                break;
            case var _ when wholeRowText.Contains("Decane"):
                SetMassComponentValue(blocks, massComponentDataSection.Decane, 2);
                break;
            case var _ when wholeRowText.Contains("Nitrogen"):
                SetMassComponentValue(blocks, massComponentDataSection.Nitrogen, 2);
                break;
            case var _ when wholeRowText.Contains("CarbonDioxide"):
                // These two labels span one more token than the others, so their values start at
                // index 3 instead of 2.
                SetMassComponentValue(blocks, massComponentDataSection.CarbonDioxide, 3);
                break;
            case var _ when wholeRowText.Contains("Pentanes+"):
                SetMassComponentValue(blocks, massComponentDataSection.Pentanes, 3);
                break;
        }
    }
    
    /// <summary>
    /// There are five consecutive values per component: three streams, then the daily mass, then
    /// the total mass. For example, with startIndex 2, indices 2 to 6 are read.
    /// </summary>
    private void SetMassComponentValue(string[] blocks, MassComponentData data, int startIndex)
    {
        data.Stream1 = GetValue(blocks, startIndex);
        data.Stream2 = GetValue(blocks, startIndex + 1);
        data.Stream3 = GetValue(blocks, startIndex + 2);
        data.DailyMass = GetValue(blocks, startIndex + 3);
        data.TotalMass = GetValue(blocks, startIndex + 4);
    }

    private void GetSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("CumulativeTotals"):
                currentSection = Section.CumulativeTotals;
                break;
            case var _ when wholeRowText.Contains("DailyTotals"):
                currentSection = Section.DailyTotals;
                break;
            case var _ when wholeRowText.Contains("BuyBackAdjustment"):
                currentSection = Section.BuyBackAdjustment;
                break;
            case var _ when wholeRowText.Contains("CurrentProcessData"):
                currentSection = Section.CurrentProcessData;
                break;
            case var _ when wholeRowText.Contains("FlowWeightedData"):
                currentSection = Section.FlowWeightedData;
                break;
            case var _ when wholeRowText.Contains("MassComponentTotals"):
                currentSection = Section.MassComponentTotals;
                break;
        }
    }

    private void GetSubSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("CurrentDay"):
                currentFlowWeightedDataSubSection = Section.CurrentDay;
                break;
            case var _ when wholeRowText.Contains("PreviousDay"):
                currentFlowWeightedDataSubSection = Section.PreviousDay;
                break;
            case var _ when wholeRowText.Contains("StdVolumeflowrates"):
                currentFlowWeightedDataSubSection = Section.StdVolumeFlowrate;
                break;
        }
    }

    private string? GetDate(string line)
    {
        var dateMatched = _dateRegex.Match(line);
        return dateMatched.Success ? dateMatched.Value : null;
    }

    /// <summary>
    /// Out-of-range positions log a warning and produce null instead of throwing, so a short row
    /// leaves the later fields null. A numeric field is also null when its token does not parse as
    /// a decimal.
    /// </summary>
    private string? GetValue(string[] blocks, int position, bool isStringValue = false)
    {
        if (blocks == null || position < 0 || position >= blocks.Length)
        {
            _logger.LogWarning($"Invalid position {position} for blocks array of size {blocks?.Length ?? 0}");
            return null;
        }

        return isStringValue ? blocks[position] : TryGetDecimalValue(blocks[position]);
    }

    private string? TryGetDecimalValue(string input)
    {
        string? value = null;
        // The "#" and "*" markers are removed before parsing, and the cleaned text is returned
        // rather than a decimal. For example, "12.5*" becomes "12.5". Parsing uses the current
        // culture, so the accepted decimal and group separators depend on the host's settings.
        var trimmedInput = input.Trim().Replace("#", "").Replace("*", "");
        if (decimal.TryParse(trimmedInput, out _))
        {
            value = trimmedInput;
        }

        return value;
    }
    
    private Stream ExtractFirstPageRtf(Stream sourceStream)
    {
        var rtfContent = string.Empty;
        // Disposing this StreamReader also disposes the source stream, so nothing may read the
        // source stream after this method returns. The caller rewinds the stream before calling
        // and does not use it again afterwards.
        using (StreamReader reader = new StreamReader(sourceStream, Encoding.UTF8))
        {
            rtfContent = reader.ReadToEnd();
        }
        
        // The document is treated as RTF text: everything before the first "\page" control word is
        // kept and " }" is appended so the group opened by the RTF header is closed again. If the
        // document has no "\page", Split returns the whole text and the appended brace is still
        // added, so the result is the full document plus one extra closing brace.
        var firstPage = rtfContent.Split("\\page")[0] + " }";
        var firstPageStream = new MemoryStream();
        using (var writer = new StreamWriter(firstPageStream, Encoding.UTF8, -1, leaveOpen: true))
        {
            writer.Write(firstPage);
            writer.Flush();
        }
        firstPageStream.Position = 0;

        return firstPageStream;
    }
}
