// UnitConverter2's conversions under the names their callers use: the MS-ODRAW fixed 16.16 values (picture crops 256-259, contrast,
// text spacing: abov/abmx pack a double, abnh unpacks one) and the EMU text insets (dxTextLeft 129, dxTextRight 131: fsk to points,
// fsn from points).
internal partial class UnitConverter2
{
    internal static int abov(double value) { return DoubleToFixed(value); }

    internal static int abmx(double value) { return DoubleToFixed(value); }

    internal static double abnh(int value) { return FixedToDouble(value); }

    internal static double fsk(int emus) { return EmusToPointsValue(emus); }

    internal static int fsn(double points) { return PointsToEmusRounded(points); }
}
