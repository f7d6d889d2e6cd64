/*
 * Holds metering totals as unparsed text, again grouping a unit with stream 1, stream 2 and
 * station values for each quantity; every property starts null.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

public class ExtractedOilMeteringTotal
{
    public string? MassUnit { get; set; }
    public string? MassStream1 { get; set; }
    public string? MassStream2 { get; set; }
    public string? MassStation { get; set; }

    /// <summary>
    /// Standard volume is held twice, once in the SM3 group and once in the BBL group, each with
    /// its own unit string.
    /// </summary>
    public string? StdVolumeSM3Unit { get; set; }
    public string? StdVolumeSM3Stream1 { get; set; }
    public string? StdVolumeSM3Stream2 { get; set; }
    public string? StdVolumeSM3Station { get; set; }

    public string? StdVolumeBBLUnit { get; set; }
    public string? StdVolumeBBLStream1 { get; set; }
    public string? StdVolumeBBLStream2 { get; set; }
    public string? StdVolumeBBLStation { get; set; }

    public string? GrossVolumeM3Unit { get; set; }
    public string? GrossVolumeM3Stream1 { get; set; }
    public string? GrossVolumeM3Stream2 { get; set; }
    public string? GrossVolumeM3Station { get; set; }
}
