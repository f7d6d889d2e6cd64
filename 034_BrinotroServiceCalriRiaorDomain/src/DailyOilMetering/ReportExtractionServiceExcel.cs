using Brinotro.Core.Domain.MessageQueues;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.Exchange;
using Brinotro.Service.CalriRiaor.Domain.ReportTraces;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Text.RegularExpressions;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

/// <summary>
/// Parses the first sheet of a daily oil metering workbook row by row, tracking which section and
/// sub-section the current row falls under, then uploads, publishes and traces the result.
/// </summary>
public class ReportExtractionServiceExcel : ReportExtractionServiceBase
{
    /// <summary>
    /// Matches a date and time such as 3/14/2024 09:05:00; the hour is two digits from 00 to 23.
    /// </summary>
    private static Regex _dateRegex = new Regex(@"[0-9]{1,2}/[0-9]{1,2}/[0-9]{4} (?:[0-1][0-9]|2[0-3]):[0-5][0-9]:[0-5][0-9]");

    private readonly DailyOilMeteringReportConfigurations _dailyOilMeteringReportConfigurations;

    private readonly IMessageQueueClient<DailyOilMeteringReport> _messageQueueClient;

    private readonly ExchangeConfigurations _exchangeConfigurations;

    private readonly IReportTraceService _reportTraceService;

    private readonly IExcelReader _excelReader;

    /// <summary>
    /// Section state is kept on the instance and never reset between files, so a new file starts in
    /// whatever section the last file ended in until a heading row is seen.
    /// </summary>
    private Section currentSection;

    private Section currentFlowWeightedDataSubSection;

    public ReportExtractionServiceExcel(ILogger<ReportExtractionServiceExcel> logger,
        IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
        IUnitOfWork unitOfWork,
        IOptions<DailyOilMeteringReportConfigurations> dailyOilMeteringReportConfigurations,
        IMessageQueueClient<DailyOilMeteringReport> messageQueueClient,
        IOptions<ExchangeConfigurations> exchangeConfigurations,
        IReportTraceService reportTraceService,
        IExcelReader excelReader,
        IWorkspaceService workspaceService)
        : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, dailyOilMeteringReportConfigurations.Value, workspaceService)
    {
        _dailyOilMeteringReportConfigurations = dailyOilMeteringReportConfigurations.Value;
        _messageQueueClient = messageQueueClient;
        _exchangeConfigurations = exchangeConfigurations.Value;
        _reportTraceService = reportTraceService;
        _excelReader = excelReader;
    }

    /// <summary>
    /// Returns null when the file is handled or has no date, and the exception message when any
    /// step fails.
    /// </summary>
    protected override async Task<string?> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken = default)
    {
        try
        {
            var dailyOilMeteringReport = await ReadDailyOilMeteringReportAsync(stream, filePath);

            // A sheet with no matching date row is skipped: nothing is uploaded, published or
            // traced.
            if (dailyOilMeteringReport.Date is null)
            {
                return null;
            }

            dailyOilMeteringReport.FilePath = filePath;

            // The hash is taken after FilePath is set, so the same content under another path
            // gives a different hash.
            byte[] hashedMessage = _reportTraceService.GenerateHashContent(dailyOilMeteringReport);

            // The extraction read the stream to the end, so it is rewound before the workspace
            // upload copies it.
            stream.Position = 0;
            dailyOilMeteringReport.DailyOilMeteringReportWorkspaceFileId = await UploadToWorkspaceAsync(stream, filePath, null, null);

            // Publishing comes after the upload so the message carries the workspace file id; the
            // trace is written only after the publish returns.
            await _messageQueueClient.PublishAsync(dailyOilMeteringReport, _exchangeConfigurations.ExchangeName, nameof(DailyOilMeteringReport), cancellationToken);
            await _reportTraceService.UpsertReportTraceAsync(new ReportTrace
            {
                ReportType = nameof(DailyOilMeteringReport),
                MessageIdentifier = dailyOilMeteringReport.Date,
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

        return null;
    }

    /// <summary>
    /// Copies the input into a memory stream from position zero so the reader gets a seekable
    /// stream starting at the beginning.
    /// </summary>
    public async Task<DailyOilMeteringReport> ReadDailyOilMeteringReportAsync(Stream stream, string filePath)
    {
        var dailyOilMeteringReport = new DailyOilMeteringReport();

        stream.Position = 0;
        using var workbookStream = new MemoryStream();
        await stream.CopyToAsync(workbookStream);

        workbookStream.Position = 0;

        var dataSet = await _excelReader.ReadAsync(workbookStream);
        var dt = dataSet.Tables[0];

        for (int i = 0; i < dt.Rows.Count; i++)
        {
            var row = dt.Rows[i];
            // Non-blank cells joined with single spaces, e.g. cells "Mass", "t", "12.5" become
            // "Mass t 12.5".
            var rowItemrepresents = string.Join(" ",
                                row.ItemArray.Select(x => x?.ToString() ?? "")
                                             .Where(s => !string.IsNullOrWhiteSpace(s)));

            if (!string.IsNullOrWhiteSpace(rowItemrepresents))
            {
                // Each block is one whitespace-separated token; the setters pick values by block
                // index, so a label spanning several words moves the values to the right.
                var blocks = Regex.Split(rowItemrepresents.Trim(), @"\s+");
                // Tokens joined with no spaces, e.g. "Masst12.5", which is the form every label
                // check matches against.
                var wholeRowText = string.Join(string.Empty, blocks.Select((x) => x).ToList());

                // Only the first row holding a matching date sets the report date; later dates are
                // ignored.
                if (dailyOilMeteringReport.Date == null)
                    dailyOilMeteringReport.Date = GetDate(rowItemrepresents);

                // Headings are checked before the data switch, so a heading row is also passed to
                // the setter for its own section.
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
                    default:
                        break;
                }
            }
        }

        _logger.LogInformation("Done extract DailyOilMeteringReport Report={@Report}", dailyOilMeteringReport);

        return dailyOilMeteringReport;
    }

    /// <summary>
    /// Label "Mass t" takes two blocks, so the unit sits at index 1 and values at 2-4; the volume
    /// labels take three blocks, putting the unit at 2 and values at 3-5.
    /// </summary>
    private void SetOilMeteringTotalsData(string wholeRowText, string[] blocks, ExtractedOilMeteringTotal oilMeteringTotal)
    {
        switch (wholeRowText)
        {
            // Cases are tested in order and only the first match applies.
            case var _ when wholeRowText.Contains("Masst", StringComparison.OrdinalIgnoreCase):
                oilMeteringTotal.MassUnit = GetValue(blocks, 1, isStringValue: true);
                oilMeteringTotal.MassStream1 = GetValue(blocks, 2);
                oilMeteringTotal.MassStream2 = GetValue(blocks, 3);
                oilMeteringTotal.MassStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("StdVolumeSm³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StdVolumeSm3", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm3", StringComparison.OrdinalIgnoreCase):
                oilMeteringTotal.StdVolumeSM3Unit = GetValue(blocks, 2, isStringValue: true);
                oilMeteringTotal.StdVolumeSM3Stream1 = GetValue(blocks, 3);
                oilMeteringTotal.StdVolumeSM3Stream2 = GetValue(blocks, 4);
                oilMeteringTotal.StdVolumeSM3Station = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("StdVolumebbl", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumebbl", StringComparison.OrdinalIgnoreCase):
                oilMeteringTotal.StdVolumeBBLUnit = GetValue(blocks, 2, isStringValue: true);
                oilMeteringTotal.StdVolumeBBLStream1 = GetValue(blocks, 3);
                oilMeteringTotal.StdVolumeBBLStream2 = GetValue(blocks, 4);
                oilMeteringTotal.StdVolumeBBLStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("GrossVolumem³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("GrossVolumem3", StringComparison.OrdinalIgnoreCase):
                oilMeteringTotal.GrossVolumeM3Unit = GetValue(blocks, 2, isStringValue: true);
                oilMeteringTotal.GrossVolumeM3Stream1 = GetValue(blocks, 3);
                oilMeteringTotal.GrossVolumeM3Stream2 = GetValue(blocks, 4);
                oilMeteringTotal.GrossVolumeM3Station = GetValue(blocks, 5);
                break;
        }
    }

    private void SetCurrentProcessData(string wholeRowText, string[] blocks, ExtractedCurrentProcessData currentProcessData)
    {
        switch (wholeRowText)
        {
            // Stream Status has no unit, so the two status texts are read as strings from indexes
            // 2 and 3.
            case var _ when wholeRowText.Contains("StreamStatus", StringComparison.OrdinalIgnoreCase):
                currentProcessData.StatusStream1 = GetValue(blocks, 2, isStringValue: true);
                currentProcessData.StatusStream2 = GetValue(blocks, 3, isStringValue: true);
                break;
            // Checked before the volume cases; a row that contains both labels is treated as mass.
            case var _ when wholeRowText.Contains("Masst/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.MassUnit = GetValue(blocks, 1, isStringValue: true);
                currentProcessData.MassStream1 = GetValue(blocks, 2);
                currentProcessData.MassStream2 = GetValue(blocks, 3);
                currentProcessData.MassStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("StdVolumeSm³/h", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StdVolumeSm3/h", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm³/h", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm3/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.StdVolumeUnit = GetValue(blocks, 2, isStringValue: true);
                currentProcessData.StdVolumeStream1 = GetValue(blocks, 3);
                currentProcessData.StdVolumeStream2 = GetValue(blocks, 4);
                currentProcessData.StdVolumeStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("GrossVolumem³/h", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("GrossVolumem3/h", StringComparison.OrdinalIgnoreCase):
                currentProcessData.GrossVolumeUnit = GetValue(blocks, 2, isStringValue: true);
                currentProcessData.GrossVolumeStream1 = GetValue(blocks, 3);
                currentProcessData.GrossVolumeStream2 = GetValue(blocks, 4);
                currentProcessData.GrossVolumeStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Pressurebarg", StringComparison.OrdinalIgnoreCase):
                currentProcessData.PressureUnit = GetValue(blocks, 1, isStringValue: true);
                currentProcessData.PressureStream1 = GetValue(blocks, 2);
                currentProcessData.PressureStream2 = GetValue(blocks, 3);
                currentProcessData.PressureStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("Temperature°C", StringComparison.OrdinalIgnoreCase):
                currentProcessData.TemperatureUnit = GetValue(blocks, 1, isStringValue: true);
                currentProcessData.TemperatureStream1 = GetValue(blocks, 2);
                currentProcessData.TemperatureStream2 = GetValue(blocks, 3);
                currentProcessData.TemperatureStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("MeterDensitykg/m³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("MeterDensitykg/m3", StringComparison.OrdinalIgnoreCase):
                currentProcessData.MeterDensityUnit = GetValue(blocks, 2, isStringValue: true);
                currentProcessData.MeterDensityStream1 = GetValue(blocks, 3);
                currentProcessData.MeterDensityStream2 = GetValue(blocks, 4);
                currentProcessData.MeterDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("BaseDensitykg/Sm³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("BaseDensitykg/Sm3", StringComparison.OrdinalIgnoreCase):
                currentProcessData.BaseDensityUnit = GetValue(blocks, 2, isStringValue: true);
                currentProcessData.BaseDensityStream1 = GetValue(blocks, 3);
                currentProcessData.BaseDensityStream2 = GetValue(blocks, 4);
                currentProcessData.BaseDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("Kfactorpls/m³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("K-Factorpls/m³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("Kfactorpls/m3", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("K-Factorpls/m3", StringComparison.OrdinalIgnoreCase):
                int kFactorKMinusAdjustment = wholeRowText.Contains('-') ? 1 : 0;
                currentProcessData.KFactorUnit = GetValue(blocks, 2 - kFactorKMinusAdjustment, isStringValue: true);
                currentProcessData.KFactorStream1 = GetValue(blocks, 3 - kFactorKMinusAdjustment);
                currentProcessData.KFactorStream2 = GetValue(blocks, 4 - kFactorKMinusAdjustment);
                currentProcessData.KFactorStation = GetValue(blocks, 5 - kFactorKMinusAdjustment);
                break;
            case var _ when wholeRowText.Contains("Mfactor", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("M-Factor", StringComparison.OrdinalIgnoreCase):
                int mFactorKMinusAdjustment = wholeRowText.Contains('-') ? 1 : 0;
                currentProcessData.MFactorUnit = null;
                currentProcessData.MFactorStream1 = GetValue(blocks, 2 - mFactorKMinusAdjustment);
                currentProcessData.MFactorStream2 = GetValue(blocks, 3 - mFactorKMinusAdjustment);
                currentProcessData.MFactorStation = GetValue(blocks, 4 - mFactorKMinusAdjustment);
                break;
        }
    }

    private void SetFlowWeightedSectionData(string wholeRowText, string[] blocks, ExtractedFlowWeightedDataSection flowWeightedDataSection)
    {
        // Rows before any sub-section heading, or under one not listed here, are ignored.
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
                    case var _ when wholeRowText.Contains("DailyAverageSm³/d", StringComparison.OrdinalIgnoreCase) ||
                                    wholeRowText.Contains("DailyAverageSm3/d", StringComparison.OrdinalIgnoreCase):
                        flowWeightedDataSection.DailyAverageUnit = GetValue(blocks, 2, isStringValue: true);
                        flowWeightedDataSection.DailyAverageStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyAverageStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyAverageStation = GetValue(blocks, 5);
                        break;
                    case var _ when wholeRowText.Contains("DailyMinimumSm³/d", StringComparison.OrdinalIgnoreCase) ||
                                    wholeRowText.Contains("DailyMinimumSm3/d", StringComparison.OrdinalIgnoreCase):
                        flowWeightedDataSection.DailyMinimumUnit = GetValue(blocks, 2, isStringValue: true);
                        flowWeightedDataSection.DailyMinimumStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyMinimumStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyMinimumStation = GetValue(blocks, 5);
                        break;
                    case var _ when wholeRowText.Contains("DailyMaximumSm³/d", StringComparison.OrdinalIgnoreCase) ||
                                    wholeRowText.Contains("DailyMaximumSm3/d", StringComparison.OrdinalIgnoreCase):
                        flowWeightedDataSection.DailyMaximumUnit = GetValue(blocks, 2, isStringValue: true);
                        flowWeightedDataSection.DailyMaximumStream1 = GetValue(blocks, 3);
                        flowWeightedDataSection.DailyMaximumStream2 = GetValue(blocks, 4);
                        flowWeightedDataSection.DailyMaximumStation = GetValue(blocks, 5);
                        break;
                }
                break;
        }
    }

    private void SetFlowWeightedData(string wholeRowText, string[] blocks, ExtractedFlowWeightedData flowWeightedData)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("Pressurebarg", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.PressureUnit = GetValue(blocks, 1, isStringValue: true);
                flowWeightedData.PressureStream1 = GetValue(blocks, 2);
                flowWeightedData.PressureStream2 = GetValue(blocks, 3);
                flowWeightedData.PressureStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("Temperature°C", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.TemperatureUnit = GetValue(blocks, 1, isStringValue: true);
                flowWeightedData.TemperatureStream1 = GetValue(blocks, 2);
                flowWeightedData.TemperatureStream2 = GetValue(blocks, 3);
                flowWeightedData.TemperatureStation = GetValue(blocks, 4);
                break;
            case var _ when wholeRowText.Contains("MeterDensitykg/m³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("MeterDensitykg/m3", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.MeterDensityUnit = GetValue(blocks, 2, isStringValue: true);
                flowWeightedData.MeterDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.MeterDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.MeterDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("BaseDensitykg/Sm³", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("BaseDensitykg/Sm3", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.BaseDensityUnit = GetValue(blocks, 2, isStringValue: true);
                flowWeightedData.BaseDensityStream1 = GetValue(blocks, 3);
                flowWeightedData.BaseDensityStream2 = GetValue(blocks, 4);
                flowWeightedData.BaseDensityStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("StdVolumeSm³/d", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StdVolumeSm3/d", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm³/d", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeSm3/d", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.StdVolumeUnit = GetValue(blocks, 2, isStringValue: true);
                flowWeightedData.StdVolumeStream1 = GetValue(blocks, 3);
                flowWeightedData.StdVolumeStream2 = GetValue(blocks, 4);
                flowWeightedData.StdVolumeStation = GetValue(blocks, 5);
                break;
            case var _ when wholeRowText.Contains("TurbineFrequencyHz", StringComparison.OrdinalIgnoreCase):
                flowWeightedData.TurbineFrequencyUnit = GetValue(blocks, 2, isStringValue: true);
                flowWeightedData.TurbineFrequencyStream1 = GetValue(blocks, 3);
                flowWeightedData.TurbineFrequencyStream2 = GetValue(blocks, 4);
                flowWeightedData.TurbineFrequencyStation = GetValue(blocks, 5);
                break;
        }
    }

    /// <summary>
    /// Leaves the current section unchanged when no heading is found, so data rows inherit the last
    /// heading seen.
    /// </summary>
    private void GetSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            // Headings are tested in this order and only the first match is taken.
            case var _ when wholeRowText.Contains("CumulativeTotals", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.CumulativeTotals;
                break;
            case var _ when wholeRowText.Contains("DailyTotals", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.DailyTotals;
                break;
            case var _ when wholeRowText.Contains("CurrentProcessData", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.CurrentProcessData;
                break;
            case var _ when wholeRowText.Contains("FlowWeightedData", StringComparison.OrdinalIgnoreCase):
                currentSection = Section.FlowWeightedData;
                break;
        }
    }

    /// <summary>
    /// The sub-section is updated on every row, not only inside the flow-weighted section, so a
    /// matching label in an earlier section also changes it.
    /// </summary>
    private void GetSubSection(string wholeRowText)
    {
        switch (wholeRowText)
        {
            case var _ when wholeRowText.Contains("CurrentDay", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.CurrentDay;
                break;
            case var _ when wholeRowText.Contains("PreviousDay", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.PreviousDay;
                break;
            case var _ when wholeRowText.Contains("StdVolumeflowrates", StringComparison.OrdinalIgnoreCase) ||
                            wholeRowText.Contains("StandardVolumeflowrates", StringComparison.OrdinalIgnoreCase):
                currentFlowWeightedDataSubSection = Section.StdVolumeFlowrate;
                break;
        }
    }

    private string? GetDate(string line)
    {
        var match = _dateRegex.Match(line);
        if (match.Success)
        {
            return match.Value;
        }

        return null;
    }

    /// <summary>
    /// Returns null and logs a warning when the index is out of range, so a short row leaves that
    /// field null instead of throwing.
    /// </summary>
    private string? GetValue(string[] blocks, int position, bool isStringValue = false)
    {
        if (blocks is null || position < 0 || position >= blocks.Length)
        {
            _logger.LogWarning("Invalid position {position} for blocks array of size {blockSize}", position, blocks?.Length ?? 0);
            return null;
        }

        if (!isStringValue)
        {
            return TryGetDecimalValue(blocks[position]);

        }

        return blocks[position];
    }

    /// <summary>
    /// Strips "#" and "*" markers before parsing, e.g. "*1234.5#" gives "1234.5". The cleaned text
    /// is returned, not the parsed decimal; text that still fails to parse gives null.
    /// </summary>
    private string? TryGetDecimalValue(string input)
    {
        string? returnVal = null;
        string cleanedInput = input.Trim().Replace("#", "").Replace("*", "");

        // Parsed with the current culture, so the accepted decimal and group separators depend on
        // the host settings.
        if (decimal.TryParse(cleanedInput, out decimal convertedValue))
        {
            returnVal = cleanedInput;
        }

        return returnVal;
    }
}

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<DailyOilMeteringReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
