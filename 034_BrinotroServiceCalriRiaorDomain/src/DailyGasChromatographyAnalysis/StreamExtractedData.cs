namespace Brinotro.Service.CalriRiaor.Domain.DailyGasChromatographyAnalysis;

/// <summary>
///     Represents chromatographic analysis data for a single stream
///     Each stream contains average and normalized values for gas components
/// </summary>
public class StreamExtractedData
{
    /// <summary>
    ///     Methane concentration value
    /// </summary>
    public string Methane { get; set; }

    /// <summary>
    ///     Methane average concentration value
    /// </summary>
    public string MethaneAverage { get; set; }

    /// <summary>
    ///     Ethane concentration value
    /// </summary>
    public string Ethane { get; set; }

    /// <summary>
    ///     Ethane average concentration value
    /// </summary>
    public string EthaneAverage { get; set; }

    /// <summary>
    ///     Propane concentration value
    /// </summary>
    public string Propane { get; set; }

    /// <summary>
    ///     Propane average concentration value
    /// </summary>
    public string PropaneAverage { get; set; }

    /// <summary>
    ///     I-Butane (Iso-Butane) concentration value
    /// </summary>
    public string IButane { get; set; }

    /// <summary>
    ///     I-Butane average concentration value
    /// </summary>
    public string IButaneAverage { get; set; }

    /// <summary>
    ///     N-Butane (Normal-Butane) concentration value
    /// </summary>
    public string NButane { get; set; }

    /// <summary>
    ///     N-Butane average concentration value
    /// </summary>
    public string NButaneAverage { get; set; }

    /// <summary>
    ///     Neo-Pentane concentration value
    /// </summary>
    public string NeoPentane { get; set; }

    /// <summary>
    ///     Neo-Pentane average concentration value
    /// </summary>
    public string NeoPentaneAverage { get; set; }

    /// <summary>
    ///     I-Pentane (Iso-Pentane) concentration value
    /// </summary>
    public string IPentane { get; set; }

    /// <summary>
    ///     I-Pentane average concentration value
    /// </summary>
    public string IPentaneAverage { get; set; }

    /// <summary>
    ///     N-Pentane (Normal-Pentane) concentration value
    /// </summary>
    public string NPentane { get; set; }

    /// <summary>
    ///     N-Pentane average concentration value
    /// </summary>
    public string NPentaneAverage { get; set; }

    /// <summary>
    ///     Hexane concentration value
    /// </summary>
    public string Hexane { get; set; }

    /// <summary>
    ///     Hexane average concentration value
    /// </summary>
    public string HexaneAverage { get; set; }

    /// <summary>
    ///     Heptane concentration value
    /// </summary>
    public string Heptane { get; set; }

    /// <summary>
    ///     Heptane average concentration value
    /// </summary>
    public string HeptaneAverage { get; set; }

    /// <summary>
    ///     Octane concentration value
    /// </summary>
    public string Octane { get; set; }

    /// <summary>
    ///     Octane average concentration value
    /// </summary>
    public string OctaneAverage { get; set; }

    /// <summary>
    ///     Nonane concentration value
    /// </summary>
    public string Nonane { get; set; }

    /// <summary>
    ///     Nonane average concentration value
    /// </summary>
    public string NonaneAverage { get; set; }

    /// <summary>
    ///     Decane concentration value
    /// </summary>
    public string Decane { get; set; }

    /// <summary>
    ///     Decane average concentration value
    /// </summary>
    public string DecaneAverage { get; set; }

    /// <summary>
    ///     Nitrogen concentration value
    /// </summary>
    public string Nitrogen { get; set; }

    /// <summary>
    ///     Nitrogen average concentration value
    /// </summary>
    public string NitrogenAverage { get; set; }

    /// <summary>
    ///     CarbonDioxide concentration value
    /// </summary>
    public string CarbonDioxide { get; set; }

    /// <summary>
    ///     CarbonDioxide average concentration value
    /// </summary>
    public string CarbonDioxideAverage { get; set; }

    /// <summary>
    ///     Total concentration value
    /// </summary>
    public string Total { get; set; }
}
