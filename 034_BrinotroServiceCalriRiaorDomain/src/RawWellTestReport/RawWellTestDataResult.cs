/*
 * One measurement row of a well test. Every field is a nullable string, including pressures,
 * temperatures, rates and water cut, so values stay as raw text and this type does no parsing or
 * unit conversion.
 */
namespace Brinotro.Service.CalriRiaor.Domain.RawWellTestReport;

public class RawWellTestDataResult
{
    public string? Period { get; set; }

    public string? ChokeOpening { get; set; }

    public string? WHP { get; set; }

    public string? WHT { get; set; }

    public string? FlowlinePressure { get; set; }

    public string? FlowlineTemperature { get; set; }
    public string? TestSeparatorPressure { get; set; }

    public string? GasTestRate { get; set; }

    public string? GasTestTemperature { get; set; }

    public string? CondyTestRate { get; set; }

    public string? WaterCut { get; set; }

    public string? ProduceWater { get; set; }

    public string? DeltaPressureSandFilter { get; set; }

    public string? HighFrequencyFI2001A { get; set; }

    public string? LowFrequencyFI2001B { get; set; }
}
