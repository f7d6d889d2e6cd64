/*
 * Groups current-day and previous-day flow-weighted readings with daily average, minimum and
 * maximum figures, each held as a unit plus stream 1, stream 2 and station text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

public class ExtractedFlowWeightedDataSection
{
    /// <summary>
    /// Both day objects start as empty instances, so callers can set their properties without a
    /// null check unless a setter replaces them with null.
    /// </summary>
    public ExtractedFlowWeightedData CurrentDay { get; set; } = new ExtractedFlowWeightedData();
    public ExtractedFlowWeightedData PreviousDay { get; set; } = new ExtractedFlowWeightedData();

    /// <summary>
    /// Each daily figure is a single set, not one per quantity.
    /// </summary>
    public string? DailyAverageUnit { get; set; }
    public string? DailyAverageStream1 { get; set; }
    public string? DailyAverageStream2 { get; set; }
    public string? DailyAverageStation { get; set; }


    public string? DailyMinimumUnit { get; set; }
    public string? DailyMinimumStream1 { get; set; }
    public string? DailyMinimumStream2 { get; set; }
    public string? DailyMinimumStation { get; set; }


    public string? DailyMaximumUnit { get; set; }
    public string? DailyMaximumStream1 { get; set; }
    public string? DailyMaximumStream2 { get; set; }
    public string? DailyMaximumStation { get; set; }
}
