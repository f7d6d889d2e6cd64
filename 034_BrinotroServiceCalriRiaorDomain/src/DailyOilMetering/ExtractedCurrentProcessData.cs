/*
 * Holds one snapshot of process readings as raw text, with no parsing or validation. Each quantity
 * is a group of four strings: a unit shared by the group, a stream 1 value, a stream 2 value and a
 * station value. Any of them stays null until a caller sets it.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

public class ExtractedCurrentProcessData
{
    /// <summary>
    /// Status is the only group without a unit or a station value; it has just one entry per
    /// stream.
    /// </summary>
    public string? StatusStream1 { get; set; }
    public string? StatusStream2 { get; set; }

    /// <summary>
    /// Values are kept as strings, so converting them to numbers and handling null or blank entries
    /// is left to the code that reads them.
    /// </summary>
    public string? MassUnit { get; set; }
    public string? MassStream1 { get; set; }
    public string? MassStream2 { get; set; }
    public string? MassStation { get; set; }

    public string? StdVolumeUnit { get; set; }
    public string? StdVolumeStream1 { get; set; }
    public string? StdVolumeStream2 { get; set; }
    public string? StdVolumeStation { get; set; }

    public string? GrossVolumeUnit { get; set; }
    public string? GrossVolumeStream1 { get; set; }
    public string? GrossVolumeStream2 { get; set; }
    public string? GrossVolumeStation { get; set; }

    public string? PressureUnit { get; set; }
    public string? PressureStream1 { get; set; }
    public string? PressureStream2 { get; set; }
    public string? PressureStation { get; set; }

    public string? TemperatureUnit { get; set; }
    public string? TemperatureStream1 { get; set; }
    public string? TemperatureStream2 { get; set; }
    public string? TemperatureStation { get; set; }

    public string? MeterDensityUnit { get; set; }
    public string? MeterDensityStream1 { get; set; }
    public string? MeterDensityStream2 { get; set; }
    public string? MeterDensityStation { get; set; }

    public string? BaseDensityUnit { get; set; }
    public string? BaseDensityStream1 { get; set; }
    public string? BaseDensityStream2 { get; set; }
    public string? BaseDensityStation { get; set; }

    public string? KFactorUnit { get; set; }
    public string? KFactorStream1 { get; set; }
    public string? KFactorStream2 { get; set; }
    public string? KFactorStation { get; set; }

    public string? MFactorUnit { get; set; }
    public string? MFactorStream1 { get; set; }
    public string? MFactorStream2 { get; set; }
    public string? MFactorStation { get; set; }
}
