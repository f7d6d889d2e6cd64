/*
 * Converts lengths and coordinates between points, inches, millimeters, centimeters, picas, twips,
 * EMUs, device units and several fixed scale factors, mostly as one-line static arithmetic. Most
 * conversions go through points. ConvertLength multiplies by the points-per-unit factor of the
 * source unit and divides by the factor of the target unit, and the device-unit helpers use
 * ImageHelper.DefaultDpi as units per inch. Methods that return int either round through
 * ByteUtil.RoundToInt32 or truncate toward zero with a plain cast, so similar-looking pairs can
 * differ by one unit. The members use only constants and arguments, so calls need no particular
 * order.
 */
using System.Drawing;
using MellaRio;

internal partial class UnitConverter
{
	/// <summary>
	/// This is the largest 16.16 fixed value, 32768 minus 1/65536. Multiplied by 65536 it gives
	/// exactly 2147483647 (int.MaxValue), which DoubleToFixed relies on when it clamps.
	/// </summary>
	public const double MaxFixedValue = 32767.99998474121;

	public const double MinFixedValue = -32768.0;

	/// <summary>
	/// The methods below write their factors as literals rather than using these constants, so
	/// editing a constant changes none of them.
	/// </summary>
	public const double MillimetersPerInch = 25.4;

	private const double PointsPerInch = 72.0;

	public const float TenthPointsScale = 0.71999997f;

	public const float HundredthPointsScale = 0.072000004f;

	public const double InchMillimeters = 25.4;

	private const double PointsPerMillimeter = 2.834645669291339;

	private const double PointsPerMillimeterExact = 2.834645669291339;

	public const float PointsPerTenthMillimeter = 0.28346458f;

	public const float CentimetersPerPoint = 0.028346457f;

	public const float MetersPerPoint = 0.0028346458f;

	public const float MmPerPointF = 0.28346458f;

	public const float CmPerPointF = 0.028346457f;

	public const float PointsPerTenthInch = 0.71999997f;

	public const float PointsPerHundredthInch = 0.072000004f;

	private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12.0;

	public const double TwipsPerPoint = 20.0;

	private const double TwipsPerInch = 1440.0;

	private const double TwipsPerMillimeter = 56.69291338582678;

	private const double ScaledUnitsPerInch = 240.0;

	public const float FloatTolerance = 0.05f;

	public const double DoubleTolerance = 0.05;

	public const double EmuPerPoint = 12700.0;

	private const double EmuPerInch = 914400.0;

	private const double EmuPerMillimeter = 36000.00000000001;

	private const double EmuPerTwip = 635.0;

	public const int MilliUnitsScale = 1000;

	private const int MilliPointsPerInch = 72000;

	public const int FiftiethsScale = 50;

	private const int FiveHundredthsScale = 500;

	public const double LegacyDeviceUnits = 1584.0;

	public const int LegacyDeviceUnitsScaled = 1584000;

	/// <summary>
	/// The constructor is private and empty, so the class cannot be instantiated from outside, and
	/// every member here is static.
	/// </summary>
	private UnitConverter()
	{
	}

	// A length in another measure unit (through points; Display and Pixel at 96 dots per inch, Document at 300).
	public static double ConvertLength(double value, MeasureUnits fromUnits, MeasureUnits toUnits)
	{
		// Equal units return the value untouched, with no floating-point drift. For example, 96
		// pixels to Inch is 96 * 0.75 / 72 = 1.0.
		return fromUnits == toUnits ? value : value * PointsPer(fromUnits) / PointsPer(toUnits);
	}

	// A length in pixels in another measure unit.
	public static double ConvertLength(double pixels, MeasureUnits toUnits)
	{
		return ConvertLength(pixels, MeasureUnits.Pixel, toUnits);
	}

	// Points per unit.
	private static double PointsPer(MeasureUnits units)
	{
		switch (units)
		{
			case MeasureUnits.Display:
			case MeasureUnits.Pixel:
				// At 96 units per inch each unit is 0.75 pt. At 300 per inch, for Document, each
				// unit is 0.24 pt.
				return 72.0 / 96.0;
			case MeasureUnits.Document:
				return 72.0 / 300.0;
			case MeasureUnits.Inch:
				return 72.0;
			case MeasureUnits.Millimeter:
				return 72.0 / 25.4;
			case MeasureUnits.Centimeter:
				return 72.0 / 2.54;
			case MeasureUnits.EMU:
				return 72.0 / 914400.0;
			default:
				// Any unit without a case counts as one point per unit, so it converts exactly as
				// points would.
				return 1.0;
		}
	}

	public static double PointsToDeviceUnits(double points)
	{
		return PointsToUnits(points, ImageHelper.DefaultDpi);
	}

	public static double PointsToUnits(double points, double unitsPerInch)
	{
		// For example, 36 pt at 96 units per inch is 36 / 72 * 96 = 48.
		return points / 72.0 * unitsPerInch;
	}

	public static int PointsToDeviceUnitsRounded(double points)
	{
		return ByteUtil.RoundToInt32(PointsToDeviceUnits(points));
	}

	public static int PointsToUnitsRounded(double points, double unitsPerInch)
	{
		return ByteUtil.RoundToInt32(PointsToUnits(points, unitsPerInch));
	}

	public static int PointsToUnitsCeiling(double points, double unitsPerInch)
	{
		// The ceiling is taken and then forced to at least 1. So 0.1 pt at 96 gives 0.133, which
		// becomes 1, and zero or negative lengths also return 1.
		return System.Math.Max((int)System.Math.Ceiling(PointsToUnits(points, unitsPerInch)), 1);
	}

	public static double PointsToThousandthMillimeters(double points)
	{
		// The divisor is the number of points in one thousandth of a millimeter, so 1 pt gives
		// about 352.78.
		return points / 0.0028346458827768761;
	}

	public static int PointsToThousandthMillimetersRounded(double points)
	{
		return ByteUtil.RoundToInt32(PointsToThousandthMillimeters(points));
	}

	public static double DeviceUnitsToPoints(double value)
	{
		return UnitsToPoints(value, ImageHelper.DefaultDpi);
	}

	public static double UnitsToPoints(double value, double unitsPerInch)
	{
		return value / unitsPerInch * 72.0;
	}

	public static int UnitsToTwips(double value, double unitsPerInch)
	{
		// The cast truncates rather than rounds. One unit at 96 per inch gives 15 twips, and 1.05
		// units gives 15.75, which becomes 15.
		return (int)(value / unitsPerInch * 1440.0);
	}

	public static int ProportionalScaleToInt(double value, double sourceScale, double targetScale)
	{
		// The result is truncated toward zero. For example, value 10 with source 3 and target 2
		// gives 6.67, which becomes 6.
		return (int)(value * targetScale / sourceScale);
	}

	public static double InchesToPoints(double inches)
	{
		return inches * 72.0;
	}

	public static double MillimetersToPoints(double millimeters)
	{
		return millimeters * 2.8346456692913389;
	}

	public static double PointsToInches(double points)
	{
		return points / 72.0;
	}

	public static double MillimetersToPointsExact(double millimeters)
	{
		return millimeters * 2.8346456692913389;
	}

	public static int MillimetersToTwips(double millimeters)
	{
		// This truncates: 1 mm is 56.69 twips and returns 56. PointsToTwips, by contrast, rounds.
		return (int)(millimeters * 56.692913385826778);
	}

	public static int MillimetersToDeviceUnits(double millimeters)
	{
		// This gives the same result as MillimetersToPoints followed by
		// PointsToDeviceUnitsRounded, computed directly as millimeters times DefaultDpi over 25.4.
		return ByteUtil.RoundToInt32(millimeters * ImageHelper.DefaultDpi / 25.4);
	}

	public static double CentimetersToPoints(double centimeters)
	{
		return centimeters * 28.346456692913389;
	}

	public static double PicasToPoints(double picas)
	{
		return picas * 12.0;
	}

	public static int ScaleByTwoPointFour(int value)
	{
		// For example, 10 gives 24. The result is truncated, so 1 gives 2.4, which becomes 2.
		return (int)(value * 240.0 / 100.0);
	}

	public static double PointsToPicas(double points)
	{
		return points / 12.0;
	}

	public static int DoubledToInt(double value)
	{
		return (int)(value * 2.0);
	}

	public static double HalvesToUnits(int value)
	{
		return value / 2.0;
	}

	public static int UnitsToEighths(double value)
	{
		return (int)(value * 8.0);
	}

	public static double EighthsToUnits(int value)
	{
		return value / 8.0;
	}

	public static int ScaleByTwoAndHalf(int value)
	{
		// For example, 3 gives 7.5, which is truncated to 7, and -3 gives -7.
		return (int)(value * 2.5);
	}

	public static int PointsToTwips(double points)
	{
		// This rounds where InchesToTwips and MillimetersToTwips truncate. For example, 0.03 pt is
		// 0.6 twips and returns 1.
		return ByteUtil.RoundToInt32(points * 20.0);
	}

	public static double TwipsToPoints(int twips)
	{
		return twips / 20.0;
	}

	public static double TwipsToPointsExact(double twips)
	{
		return twips / 20.0;
	}

	public static double TwipsToMillimeters(int twips)
	{
		return twips / 56.692913385826778;
	}

	public static double ScaledUnitsToInches(int value)
	{
		return value / 240.0;
	}

	public static int TwipsToDeviceUnits(int twips)
	{
		// Twips become points by dividing by 20, then become rounded device units. For example,
		// 1440 twips is 72 pt, one inch, which maps to DefaultDpi device units.
		return PointsToDeviceUnitsRounded(TwipsToPoints(twips));
	}

	public static int InchesToTwips(double inches)
	{
		return (int)(1440.0 * inches);
	}

	public static int EmuToTwips(int emu)
	{
		// Integer division drops the remainder toward zero. For example, 1000 EMU gives 1 twip and
		// -1000 gives -1.
		return emu / 635;
	}

	public static int TwipsToEmu(int twips)
	{
		return (int)(twips * 635.0);
	}

	public static int PointsToEmu(double points)
	{
		return ByteUtil.RoundToInt32(points * 12700.0);
	}

	public static double EmuToPoints(int emu)
	{
		return emu / 12700.0;
	}

	public static double EmuToInches(int emu)
	{
		return emu / 914400.0;
	}

	public static float EmuToDeviceUnitsFloat(int emu)
	{
		// The division and the device-unit conversion run in double, and the result is narrowed to
		// float only at the end.
		return (float)PointsToDeviceUnits(emu / 12700.0);
	}

	public static double AngleUnitsToDegrees(int value)
	{
		// 36000 units return 1.0.
		return value / 36000.000000000007;
	}

	public static float ScaleByMilliPointsPerInch(float value, float unitsPerInch)
	{
		// This is the inverse of RatioToMilliPoints: a value of 72000 returns unitsPerInch.
		return unitsPerInch * value / 72000f;
	}

	public static double PixelsToMilliPointsDouble(int value)
	{
		// The int goes in as a float and the float result is widened to double, so the result
		// carries only float precision. For example, 96 gives 72000.
		return RatioToMilliPoints(value, 96f);
	}

	public static float RatioToMilliPoints(float value, float unitsPerInch)
	{
		return value / unitsPerInch * 72000f;
	}

	public static float PixelsToMilliPoints(float pixels)
	{
		return pixels / 96f * 72000f;
	}

	public static Size ScaleSize(Size size, float unitsPerInch)
	{
		// Each dimension is converted separately and then truncated. For example, a width of 100
		// at 96 per inch gives 75000.
		return new Size((int)RatioToMilliPoints((float)size.Width, unitsPerInch), (int)RatioToMilliPoints((float)size.Height, unitsPerInch));
	}

	public static Size SizeFromPixels96(Size size)
	{
		return new Size((int)RatioToMilliPoints((float)size.Width, 96f), (int)RatioToMilliPoints((float)size.Height, 96f));
	}

	public static int ToThousandths(float value)
	{
		// The cast truncates toward zero. For example, 1.2345 gives 1234, and -1.2345 gives -1234.
		return (int)(value * 1000f);
	}

	public static float ThousandthsToUnits(int value)
	{
		return value / 1000f;
	}

	public static int UnitsToFiftieths(float value)
	{
		return (int)(50f * value);
	}

	public static float FiftiethsToUnits(int value)
	{
		return value / 50f;
	}

	public static int UnitsToFiveHundredths(float value)
	{
		return (int)(value * 500f);
	}

	public static float FiveHundredthsToUnits(int value)
	{
		return value / 500f;
	}

	public static RectangleF ToRectangleF(Rectangle rectangle)
	{
		// Every component is divided by 1000, so 1500 becomes 1.5. ToRectangle reverses this,
		// truncating as it goes.
		return new RectangleF(ThousandthsToUnits(rectangle.X), ThousandthsToUnits(rectangle.Y), ThousandthsToUnits(rectangle.Width), ThousandthsToUnits(rectangle.Height));
	}

	public static PointF ToPointF(Point point)
	{
		return new PointF(ThousandthsToUnits(point.X), ThousandthsToUnits(point.Y));
	}

	public static SizeF ToSizeF(Size size)
	{
		return new SizeF(ThousandthsToUnits(size.Width), ThousandthsToUnits(size.Height));
	}

	public static Rectangle ToRectangle(RectangleF rectangle)
	{
		return new Rectangle(ToThousandths(rectangle.X), ToThousandths(rectangle.Y), ToThousandths(rectangle.Width), ToThousandths(rectangle.Height));
	}

	public static Point ToPoint(PointF point)
	{
		return new Point(ToThousandths(point.X), ToThousandths(point.Y));
	}

	public static float MilliPicasToUnits(int value)
	{
		// For example, 12000 gives 1.0.
		return value / 1000f / 12f;
	}

	public static Color ToOpaqueColor(Color color)
	{
		// Red, green and blue are kept and alpha is forced to 255, so any transparency is dropped.
		return Color.FromArgb((int)byte.MaxValue, (int)color.R, (int)color.G, (int)color.B);
	}

	public static double FixedToDouble(int value)
	{
		// For example, 65536 gives 1.0 and 98304 gives 1.5.
		return value / 65536.0;
	}

	public static int DoubleToFixed(double value)
	{
		// Clamping first keeps value times 65536 within int range. The two bounds map to
		// int.MaxValue and int.MinValue, so out-of-range inputs saturate instead of overflowing.
		if (value > 32767.99998474121)
		{
			value = 32767.99998474121;
		}
		else if (value < MinFixedValue)
		{
			value = MinFixedValue;
		}
		// For example, 1.5 times 65536 gives 98304.
		return ByteUtil.RoundToInt32(value * 65536.0);
	}
}
