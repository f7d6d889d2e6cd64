namespace Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis;

/// <summary>
///     Daily Gas Chromatography Analysis Report message
///     Contains chromatographic analysis data for 3 gas streams
/// </summary>
public class DailyGasChromatographyAnalysisReport
{
    /// <summary>
    ///     File path of the Daily Gas Chromatography Analysis Report
    /// </summary>
    public string? FilePath { get; set; }

    /// <summary>
    ///     Report date
    /// </summary>
    public string? Date { get; set; }

    /// <summary>
    ///     Stream 1 chromatographic analysis data
    /// </summary>
    public StreamExtractedData Stream1Data { get; set; } = new();

    /// <summary>
    ///     Stream 2 chromatographic analysis data
    /// </summary>
    public StreamExtractedData Stream2Data { get; set; } = new();

    /// <summary>
    ///     Stream 3 chromatographic analysis data
    /// </summary>
    public StreamExtractedData Stream3Data { get; set; } = new();

    /// <summary>
    /// Id of the uploaded source file in the workspace, set just before the report is published.
    /// </summary>
    public Guid? DailyGasChromatographyAnalysisReportWorkspaceFileId { get; set; }
}
