/// <summary>
/// Holds only compile-time int and float constants, with no logic. Several repeat a value under
/// different names: EightUnits, EightUnitsB, EightUnitsC and EightUnitsD are all 8, and EmuPerPoint
/// and EmuPerPointFloat both hold 12700.
/// </summary>
internal class MeasurementConstants
{
	internal const float FullCircleUnits = 21600f;

	public const int TenUnits = 10;

	public const int FifteenUnits = 15;

	public const int TwentyUnits = 20;

	public const int EightUnits = 8;

	public const float TwentyPoints = 20f;

	public const float TwoPoints = 2f;

	public const float FourPoints = 4f;

	public const int EmuPerPoint = 12700;

	internal const float EmuPerPointFloat = 12700f;

	public const int ScaleBaseA = 16891;

	internal const int HundredUnits = 100;

	internal const int ThousandUnits = 1000;

	internal const int SixtyThousandUnits = 60000;

	internal const int FixedPointScale = 65536;

	internal const int HundredThousandUnits = 100000;

	internal const int FourUnits = 4;

	internal const int TwoUnits = 2;

	internal const int EightUnitsB = 8;

	internal const int SixteenUnits = 16;

	internal const int EightUnitsC = 8;

	internal const int EightUnitsD = 8;

	internal const float TwelvePoints = 12f;

	internal const float PointsPerInch = 144f;
}
