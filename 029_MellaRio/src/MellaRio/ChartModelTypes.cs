// Written from their callers: the line pattern of a chart border (MS-XLS 2.4.156 LineFormat lns), the display units of
// a value axis (MS-XLS YMult axmid, read as an unsigned 16-bit value: custom -1 = 0xFFFF) and the chart border
// interface, with the members the callers use through it.
namespace MellaRio
{
    public enum ChartLinePatternType
    {
        Solid = 0,
        Dash = 1,
        Dot = 2,
        DashDot = 3,
        DashDotDot = 4,
        None = 5,
        DarkGray = 6,
        MediumGray = 7,
        LightGray = 8
    }

    public enum ChartDisplayUnitType
    {
        None = 0,
        Hundreds = 1,
        Thousands = 2,
        TenThousands = 3,
        HundredThousands = 4,
        Millions = 5,
        TenMillions = 6,
        HundredMillions = 7,
        Billions = 8,
        Trillions = 9,
        Custom = 0xFFFF
    }
}

namespace MellaRio.Core
{
    public interface IChartBorder
    {
        ChartLinePatternType Pattern { get; set; }
        ChartLineWeightType Weight { get; set; }
        bool UseDefaultFormat { get; set; }
    }
}
