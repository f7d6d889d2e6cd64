using System.Text.RegularExpressions;
using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Words;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

/// <summary>
/// Extracts the daily oil metering report from a word-processor file. It uploads the original file,
/// publishes the extracted report and records a publish trace.
/// </summary>
public class ReportExtractionService : ReportExtractionServiceBase
{
    private readonly DailyOilMeteringReportConfigurations _dailyOilMeteringReportConfigurations;
    private readonly IMessageQueueClient<DailyOilMeteringReport> _messageQueueClient;
    private readonly ExchangeConfigurations _exchangeConfigurations;
    private readonly IReportTraceService _reportTraceService;
    private readonly IWordReader _wordReader;
    

    public ReportExtractionService(
        ILogger<ReportExtractionService> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyOilMeteringReportConfigurations> dailyOilMeteringReportConfigurations,
        IMessageQueueClient<DailyOilMeteringReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IWordReader wordReader,
        IWorkspaceService workspaceService
    ) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork,
        dailyOilMeteringReportConfigurations.Value, workspaceService)
    {
        _dailyOilMeteringReportConfigurations = dailyOilMeteringReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _wordReader = wordReader;
    }

    /// <summary>
    /// Returns null both on success and when the file is skipped; on failure it returns the
    /// exception message. It never rethrows.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath,
        CancellationToken cancellationToken = default)
    {
        try
        {
            var dailyOilMeteringReport = await ReadDailyOilMeteringReportAsync(stream, filePath);
            // A null Date means the file was not a midnight report, or no date line was found.
            // Nothing is uploaded, published or traced in that case.
            if (dailyOilMeteringReport.Date == null)
            {
                return null;
            }

            dailyOilMeteringReport.FilePath = filePath;
            // The hash is taken after FilePath is set but before the workspace file id is
            // assigned. It therefore covers the path but not the id.
            var hashedMessage = _reportTraceService.GenerateHashContent(dailyOilMeteringReport);

            // The word reader has already read to the end of the stream, so the stream must be
            // rewound for the upload. This needs a seekable stream.
            stream.Position = 0;
            // The upload happens before publishing so that the published message carries the
            // workspace file id.
            dailyOilMeteringReport.DailyOilMeteringReportWorkspaceFileId = await UploadToWorkspaceAsync(stream, filePath);
            
            
            await _messageQueueClient.PublishAsync(dailyOilMeteringReport,
                _exchangeConfigurations.ExchangeName,
                "DailyOilMeteringReport",
                cancellationToken);
            // The trace is written only after a successful publish. If publishing throws, no
            // Completed trace is recorded for this date.
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace()
            {
                ReportType = "DailyOilMeteringReport",
                MessageIdentifier = dailyOilMeteringReport.Date,
                ContentHash = hashedMessage,
                LastPublishDateTime = DateTimeOffset.UtcNow,
                PublishStatus = PublishStatus.Completed
            });
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, nameof(ReadAsync));
            return exception.Message;
        }

        return null;
    }
    
    /// <summary>
    /// If the file name does not mark a midnight report, this returns an empty report with a null
    /// Date.
    /// </summary>
    public async Task<DailyOilMeteringReport> ReadDailyOilMeteringReportAsync(Stream stream, string filePath)
    {
        var dailyOilMeteringReport = new DailyOilMeteringReport();

        if (!CheckIsRequireToExtract(filePath))
        {
            _logger.LogInformation("Report not required to extract FilePath={FilePath}",filePath);
            return dailyOilMeteringReport;
        }

        var content = await _wordReader.ReadAsync(stream);
        // Each line is handled on its own. Section state carries over from earlier lines.
        var texts = content.Split('\n');

        int sequence = 0;
        foreach (var t in texts)
        {
            if (string.IsNullOrWhiteSpace(t))
            {
                sequence++;
                continue;
            }

            var text = t.Trim();

            // Splitting on whitespace gives cells by position. Joining them without spaces lets
            // labels match regardless of spacing, so "Mass t" becomes "Masst".
            var blocks = Regex.Split(text, @"\s+");
            var wholeRowText = string.Join(string.Empty, blocks.Select(x => x).ToList());
            // Only the first line that matches the date pattern sets the date; later matches are
            // ignored.
            if (dailyOilMeteringReport.Date == null)
            {
                dailyOilMeteringReport.Date = GetDate(text);
            }

            // The section and subsection are updated before dispatch, so a header row is itself
            // checked against the new section's labels. Both states persist until another header
            // appears.
            GetSection(wholeRowText);
            GetSubSection(wholeRowText);
            switch (currentSection)
            {
                case Section.CumulativeTotals:
                    SetOilMeteringTotalsData(wholeRowText, blocks, dailyOilMeteringReport.CumulativeTotals);
                    break;
                case Section.DailyTotals:
                    SetOilMeteringTotalsData(wholeRowText, blocks, dailyOilMeteringReport.DailyTotals);
                    break;
                case Section.CurrentProcessData:
                    SetCurrentProcessData(wholeRowText, blocks, dailyOilMeteringReport.CurrentProcessData);
                    break;
                case Section.FlowWeightedData:
                    SetFlowWeightedSectionData(wholeRowText, blocks, dailyOilMeteringReport.FlowWeightedData);
                    break;
            }

            sequence++;
        }

        _logger.LogInformation("Done extract DailyOilMeteringReport Report={@Report}",dailyOilMeteringReport);

        
        return dailyOilMeteringReport;
    }

    private bool CheckIsRequireToExtract(string filePath)
    {
        var timeMatches = Regex.Match(Path.GetFileName(filePath), timePatternFromFile);
        if (!timeMatches.Success)
        {
            return false;
        }

        var time = timeMatches.Value;

        var dotIndex = time.IndexOf('.');

        // A leading dot gives dotIndex 0 and fails, as does a hour text that does not parse.
        return dotIndex > 0 && int.TryParse(time.Substring(0, dotIndex), out int hour) && hour == 0;
    }

    private void SetOilMeteringTotalsData(string wholeRowText, string[] blocks,
        ExtractedOilMeteringTotal oilMeteringTotal)
    {
        // The first matching case wins. "StdVolumeSm³" would also match a row labelled "Sm³/h", so
        // these labels rely on the section being set correctly.
        switch (wholeRowText)
        {
            case var text when text.Contains("Masst"):
                // The label is one cell here, so the unit is at index 1. For example, blocks
                // [Mass, t, 10, 20, 30] give unit t, stream values 10 and 20, and station 30.
                oilMeteringTotal.MassUnit = GetValue(blocks, 1, true);
                oilMeteringTotal.MassStream1 = GetValue(blocks, 2);
                oilMeteringTotal.MassStream2 = GetValue(blocks, 3);
                oilMeteringTotal.MassStation = GetValue(blocks, 4);

                break;
            case var text when text.Contains("StdVolumeSm³"):
                // The label spans two cells, so every position shifts by one. For example, [Std,
                // Volume, Sm³, 10, 20, 30] gives unit Sm³, and 10, 20, 30 at indices 3 to 5.
                oilMeteringTotal.StdVolumeSM3Unit = GetValue(blocks, 2, true);
                oilMeteringTotal.StdVolumeSM3Stream1 = GetValue(blocks, 3);
                oilMeteringTotal.StdVolumeSM3Stream2 = GetValue(blocks, 4);
                oilMeteringTotal.StdVolumeSM3Station = GetValue(blocks, 5);
                break;
            case var text when text.Contains("StdVolumebbl"):
                oilMeteringTotal.StdVolumeBBLUnit = GetValue(blocks, 2, true);
                oilMeteringTotal.StdVolumeBBLStream1 = GetValue(blocks, 3);
                oilMeteringTotal.StdVolumeBBLStream2 = GetValue(blocks, 4);
                oilMeteringTotal.StdVolumeBBLStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("GrossVolumem³"):
                oilMeteringTotal.GrossVolumeM3Unit = GetValue(blocks, 2, true);
                oilMeteringTotal.GrossVolumeM3Stream1 = GetValue(blocks, 3);
                oilMeteringTotal.GrossVolumeM3Stream2 = GetValue(blocks, 4);
                oilMeteringTotal.GrossVolumeM3Station = GetValue(blocks, 5);
                break;
        }
    }

    private void SetCurrentProcessData(string wholeRowText, string[] blocks,
        ExtractedCurrentProcessData currentProcessData)
    {
        // The first matching case wins. Each label includes its unit, which keeps apart rows that
        // share a word.
        switch (wholeRowText)
        {
            case var text when text.Contains("StreamStatus"):
                // Status cells are taken as raw text from the two cells after the two-cell label.
                currentProcessData.StatusStream1 = GetValue(blocks, 2, true);
                currentProcessData.StatusStream2 = GetValue(blocks, 3, true);
                break;
            case var text when text.Contains("Masst/h"):
                currentProcessData.MassUnit = GetValue(blocks, 1, true);
                currentProcessData.MassStream1 = GetValue(blocks, 2);
                currentProcessData.MassStream2 = GetValue(blocks, 3);
                currentProcessData.MassStation = GetValue(blocks, 4);
                break;
            case var text when text.Contains("StdVolumeSm³/h"):
                currentProcessData.StdVolumeUnit = GetValue(blocks, 2, true);
                currentProcessData.StdVolumeStream1 = GetValue(blocks, 3);
                currentProcessData.StdVolumeStream2 = GetValue(blocks, 4);
                currentProcessData.StdVolumeStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("GrossVolumem³/h"):
                currentProcessData.GrossVolumeUnit = GetValue(blocks, 2, true);
                currentProcessData.GrossVolumeStream1 = GetValue(blocks, 3);
                currentProcessData.GrossVolumeStream2 = GetValue(blocks, 4);
                currentProcessData.GrossVolumeStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("Pressurebarg"):
                currentProcessData.PressureUnit = GetValue(blocks, 1, true);
                currentProcessData.PressureStream1 = GetValue(blocks, 2);
                currentProcessData.PressureStream2 = GetValue(blocks, 3);
                currentProcessData.PressureStation = GetValue(blocks, 4);
                break;
            case var text when text.Contains("Temperature°C"):
                currentProcessData.TemperatureUnit = GetValue(blocks, 1, true);
                currentProcessData.TemperatureStream1 = GetValue(blocks, 2);
                currentProcessData.TemperatureStream2 = GetValue(blocks, 3);
                currentProcessData.TemperatureStation = GetValue(blocks, 4);
                break;
            case var text when text.Contains("MeterDensitykg/m³"):
                currentProcessData.MeterDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.MeterDensityStream1 = GetValue(blocks, 3);
                currentProcessData.MeterDensityStream2 = GetValue(blocks, 4);
                currentProcessData.MeterDensityStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("BaseDensitykg/Sm³"):
                currentProcessData.BaseDensityUnit = GetValue(blocks, 2, true);
                currentProcessData.BaseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.BaseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.BaseDensityStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("Kfactorpls/m³"):
                currentProcessData.KFactorUnit = GetValue(blocks, 2, true);
                currentProcessData.KFactorStream1 = GetValue(blocks, 3);
                currentProcessData.KFactorStream2 = GetValue(blocks, 4);
                currentProcessData.KFactorStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("Mfactor"):
                // The M factor row has no unit cell, so its values start directly after the
                // two-cell label.
                currentProcessData.MFactorUnit = null;
                currentProcessData.MFactorStream1 = GetValue(blocks, 2);
                currentProcessData.MFactorStream2 = GetValue(blocks, 3);
                currentProcessData.MFactorStation = GetValue(blocks, 4);
                break;
        }
    }

    /// <summary>
    /// Rows are routed by the flow-weighted subsection that was last seen, which may have been set
    /// by an earlier row.
    /// </summary>
    private void SetFlowWeightedSectionData(string wholeRowText, string[] blocks,
        ExtractedFlowWeightedDataSection flowWeightedDataSection)
    {
        switch (currentFlowWeightedDataSubSection)
        {
            case Section.CurrentDay:
                SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.CurrentDay);
                break;
            case Section.PreviousDay:
                SetFlowWeightedData(wholeRowText, blocks, flowWeightedDataSection.PreviousDay);
                break;
            case Section.StdVolumeFlowrate:
                switch (wholeRowText)
                {
                    case var text when text.Contains("DailyAverageSm³/d"):
                        flowWeightedDataSection.DailyAverageUnit = GetValue(blocks, 2, true);
                        flowWeightedDataSection.DailyAverageStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyAverageStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyAverageStation = GetValue(blocks, 5);
                        break;
                    case var text when text.Contains("DailyMinimumSm³/d"):
                        flowWeightedDataSection.DailyMinimumUnit = GetValue(blocks, 2, true);
                        flowWeightedDataSection.DailyMinimumStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyMinimumStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyMinimumStation = GetValue(blocks, 5);
                        break;
                    case var text when text.Contains("DailyMaximumSm³/d"):
                        flowWeightedDataSection.DailyMaximumUnit = GetValue(blocks, 2, true);
                        flowWeightedDataSection.DailyMaximumStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyMaximumStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyMaximumStation = GetValue(blocks, 5);
                        break;
                }

                break;
        }
    }

    /// <summary>
    /// Same layout rules as the other setters: a one-cell label puts the unit at index 1, and a
    /// two-cell label puts it at index 2.
    /// </summary>
    private void SetFlowWeightedData(string wholeRowText, string[] blocks, ExtractedFlowWeightedData flowWeightedData)
    {
        switch (wholeRowText)
        {
            case var text when text.Contains("Pressurebarg"):
                flowWeightedData.PressureUnit = GetValue(blocks, 1, true);
                flowWeightedData.PressureStream1 = GetValue(blocks, 2);
                flowWeightedData.PressureStream2 = GetValue(blocks, 3);
                flowWeightedData.PressureStation = GetValue(blocks, 4);
                break;
            case var text when text.Contains("Temperature°C"):
                flowWeightedData.TemperatureUnit = GetValue(blocks, 1, true);
                flowWeightedData.TemperatureStream1 = GetValue(blocks, 2);
                flowWeightedData.TemperatureStream2 = GetValue(blocks, 3);
                flowWeightedData.TemperatureStation = GetValue(blocks, 4);
                break;
            case var text when text.Contains("MeterDensitykg/m³"):
                flowWeightedData.MeterDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.MeterDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.MeterDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.MeterDensityStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("BaseDensitykg/Sm³"):
                flowWeightedData.BaseDensityUnit = GetValue(blocks, 2, true);
                flowWeightedData.BaseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.BaseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.BaseDensityStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("StdVolumeSm³/d"):
                flowWeightedData.StdVolumeUnit = GetValue(blocks, 2, true);
                flowWeightedData.StdVolumeStream1 = GetValue(blocks, 3);
                flowWeightedData.StdVolumeStream2 = GetValue(blocks, 4);
                flowWeightedData.StdVolumeStation = GetValue(blocks, 5);
                break;
            case var text when text.Contains("TurbineFrequencyHz"):
                flowWeightedData.TurbineFrequencyUnit = GetValue(blocks, 2, true);
                flowWeightedData.TurbineFrequencyStream1 = GetValue(blocks, 3);
                flowWeightedData.TurbineFrequencyStream2 = GetValue(blocks, 4);
                flowWeightedData.TurbineFrequencyStation = GetValue(blocks, 5);
                break;
        }
    }


    /// <summary>
    /// Parser state shared across the lines of a read, and held on the service instance.
    /// </summary>
    private Section currentSection;
    private Section currentFlowWeightedDataSubSection;

    /// <summary>
    /// Only a row whose joined text contains a known header changes the section. Any other row
    /// leaves it unchanged.
    /// </summary>
    private void GetSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var text when text.Contains("CumulativeTotals"):
                currentSection = Section.CumulativeTotals;
                break;
            case var text when text.Contains("DailyTotals"):
                currentSection = Section.DailyTotals;
                break;
            case var text when text.Contains("CurrentProcessData"):
                currentSection = Section.CurrentProcessData;
                break;
            case var text when text.Contains("FlowWeightedData"):
                currentSection = Section.FlowWeightedData;
                break;
        }
    }

    /// <summary>
    /// This runs on every row, not only inside the flow-weighted section. A matching label in
    /// another section also changes the subsection.
    /// </summary>
    private void GetSubSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var text when text.Contains("CurrentDay"):
                currentFlowWeightedDataSubSection = Section.CurrentDay;
                break;
            case var text when text.Contains("PreviousDay"):
                currentFlowWeightedDataSubSection = Section.PreviousDay;
                break;
            case var text when text.Contains("StdVolumeflowrates"):
                currentFlowWeightedDataSubSection = Section.StdVolumeFlowrate;
                break;
        }
    }

    /// <summary>
    /// Matches a day/month/year date followed by a two-digit time with seconds. Single-digit day
    /// and month are accepted.
    /// </summary>
    private static Regex _dateRegex = new Regex(@"[0-9]{1,2}/[0-9]{1,2}/[0-9]{4} (?:[0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]");
    const string datePattern = "d/M/yyyy hh:mm:ss";

    /// <summary>
    /// Four groups of digits separated by dots, searched for in the file name only.
    /// </summary>
    const string timePatternFromFile = @"\d+\.\d+\.\d+\.\d+";

    /// <summary>
    /// get date of report
    /// </summary>
    private string? GetDate(string line)
    {
        var matches = _dateRegex.Match(line);
        if (matches.Success)
        {
            return matches.Value;
        }

        return null;
    }

    /// <summary>
    /// An out-of-range position logs a warning and returns null, so a short row leaves its field
    /// null instead of throwing.
    /// </summary>
    private string? GetValue(string[] blocks, int position, bool isStringValue = false)
    {
        if (blocks == null || position < 0 || position >= blocks.Length)
        {
            _logger.LogWarning("Invalid position {position} for blocks array of size {blockSize}", position,
                blocks?.Length ?? 0);
            return null;
        }

        // With isStringValue set, the cell is returned unchanged. Otherwise the cell must parse as
        // a decimal.
        if (isStringValue == false)
        {
            return TryGetDecimalValue(blocks[position]);
        }

        return blocks[position];
    }


    /// <summary>
    /// Returns the cleaned text rather than the parsed decimal, so the report's number formatting
    /// is kept. For example, "*12.5#" gives "12.5", and "n/a" gives null.
    /// </summary>
    private string? TryGetDecimalValue(string input)
    {
        string? result = null;
        string sanitized = input.Trim().Replace("#", "").Replace("*", "");
        // Parsing uses the current culture, so which separators are accepted depends on the host
        // settings.
        if (decimal.TryParse(sanitized, out decimal value))
        {
            result = sanitized;
        }

        return result;
    }
}
