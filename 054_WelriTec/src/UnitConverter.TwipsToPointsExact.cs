// UnitConverter's conversions under the names their callers use: the MS-ODRAW fixed 16.16 picture values (contrast 264, brightness
// 265: efd packs a double, efn unpacks one) and TwipsToPointsExact (the name in UnitConverter.3.cs, the second rendering, not built).
internal partial class UnitConverter
{
	internal static int efd(double value) { return DoubleToFixed(value); }

	internal static double efn(int value) { return FixedToDouble(value); }

	internal static double TwipsToPointsExact(double twips) { return TwentiethPointsValue(twips); }
}
