/*
 * Carries flow-weighted readings as text, in the same four-part layout of unit, stream 1, stream 2
 * and station for each quantity. ExtractedFlowWeightedDataSection holds one instance for the
 * current day and one for the previous day.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering;

public class ExtractedFlowWeightedData
{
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

    public string? StdVolumeUnit { get; set; }
    public string? StdVolumeStream1 { get; set; }
    public string? StdVolumeStream2 { get; set; }
    public string? StdVolumeStation { get; set; }

    /// <summary>
    /// Turbine frequency is the one group not found in ExtractedCurrentProcessData, which in turn
    /// has mass, gross volume and factor groups that this class lacks.
    /// </summary>
    public string? TurbineFrequencyUnit { get; set; }
    public string? TurbineFrequencyStream1 { get; set; }
    public string? TurbineFrequencyStream2 { get; set; }
    public string? TurbineFrequencyStation { get; set; }
}
