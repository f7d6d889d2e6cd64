/*
 * Converts lengths and angles between points, inches, millimeters, picas, twips, EMUs, device
 * units at a given DPI, 16.16 fixed-point integers and angle units of 60000 per degree. Most
 * methods are one multiplication or division by a constant declared at the top. The pixel variants
 * fix 96 DPI, and the rounded variants pass their result to MathHelper.RoundToInt. Rectangle,
 * point and size helpers apply a scalar conversion to each component, and the static constructor
 * sets the two shared scale fields.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class UnitConverter
{
	/// <summary>
	/// Equals int.MaxValue / 65536, the top of the signed 16.16 fixed-point range; FixedToDouble,
	/// SingleToFixed and DoubleToFixed compare against it.
	/// </summary>
	public const double MaxFixedValue = 32767.99998474121;

	public const double MinFixedValue = -32768.99998474121;

	public const double MillimetersPerInch = 25.4;

	public const double PointsPerInch = 72.0;

	public const float PointToCmFactor = 0.71999997f;

	public const float PointToMmFactor = 0.072000004f;


	/// <summary>
	/// Equals 72 / 25.4 / 10; each of the next two constants is ten times smaller.
	/// </summary>
	public const float PointsPerTenthMillimeter = 0.28346458f;

	public const float PointsPerHundredthMillimeter = 0.028346457f;

	public const float PointsPerThousandthMillimeter = 0.0028346458f;

	/// <summary>
	/// Equals 72 / 2.54.
	/// </summary>
	private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12.0;


	public const double TwipsPerInch = 1440.0;

	/// <summary>
	/// Equals 1440 / 25.4.
	/// </summary>
	private const double TwipsPerMillimeter = 56.69291338582678;

	private const double TwipsPerLine = 240.0;

	public const double MinimumScale = 0.05;

	public const double EmuPerPoint = 12700.0;

	private const double EmuPerInch = 914400.0;

	/// <summary>
	/// Equals 914400 / 25.4, keeping the floating-point rounding of that division.
	/// </summary>
	private const double EmuPerMillimeter = 36000.00000000001;

	/// <summary>
	/// Equals 12700 / 20, EMUs per point divided by twips per point.
	/// </summary>
	private const double EmuPerTwip = 635.0;

	public const int ThousandthsPerUnit = 1000;

	private const int ThousandthPointsPerInch = 72000;

	public const int PerFiftyFactor = 50;

	private const int FiveHundredthsPerUnit = 500;

	public const double WordUnitsPerInch = 1584.0;

	/// <summary>
	/// Equals WordUnitsPerInch times EmuPerPoint (1584 × 12700); WordTwipsFactor is 1584 × 20 and
	/// WordUnitsThousand is 1584 × 1000.
	/// </summary>
	public const double EmuPerWordUnit = 20116800.0;

	public const double ThreeQuarters = 0.75;

	public const int WordTwipsFactor = 31680;

	public const int DefaultQuantum = 15;

	public const int WordUnitsThousand = 1584000;

	public const double AngleUnitsPerDegree = 60000.0;

	public static float DpiScale;

	public static float InverseDpiScale;


	public static double PointsToPixels(double points)
	{
		return PointsToDpiUnits(points, 96.0);
	}

	public static double PointsToDpiUnits(double points, double dpi)
	{
		// Goes through inches: 36 points at 150 DPI is 0.5 inch, giving 75.
		return points / 72.0 * dpi;
	}

	public static int PointsToPixelsRounded(double points)
	{
		return MathHelper.RoundToInt(PointsToPixels(points));
	}

	public static int PointsToDpiRounded(double points, double dpi)
	{
		return MathHelper.RoundToInt(PointsToDpiUnits(points, dpi));
	}

	public static int PointsToDpiCeiling(double points, double dpi)
	{
		// Rounds up and never returns less than 1, so zero or negative input also yields 1; 0.5
		// point at 96 DPI is about 0.67 and becomes 1.
		return Math.Max((int)Math.Ceiling(PointsToDpiUnits(points, dpi)), 1);
	}

	public static Size ScaleSize(SizeF size, float scale, double dpi)
	{
		// Zero is rejected as well as negatives, for both scale and dpi, before anything is
		// converted.
		if (scale <= 0f)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("\u07f8", 19));
		}
		if (dpi <= 0.0)
		{
			throw new ArgumentOutOfRangeException(BookmarkStart.b("\u07f8", 19));
		}
		// The scale is applied in points before the DPI conversion: 72 × 36 points at scale 0.5
		// and 96 DPI gives 48 × 24.
		return new Size(PointsToDpiRounded(size.Width * scale, dpi), PointsToDpiRounded(size.Height * scale, dpi));
	}

	public static double HundredthsToPoints(double value)
	{
		// Dividing by the PointsPerThousandthMillimeter value multiplies by about 352.78, so 1
		// gives about 352.78.
		return value / 0.002834645882776876;
	}

	public static int HundredthsToPointsRounded(double value)
	{
		return MathHelper.RoundToInt(HundredthsToPoints(value));
	}

	public static double PixelsToPoints(double pixels)
	{
		return ToPointsFromDpi(pixels, 96.0);
	}

	public static RectangleF PixelsToPointsRect(RectangleF rect)
	{
		// Converts the four edges rather than width and height, then rebuilds the rectangle from
		// them.
		return RectangleF.FromLTRB((float)PixelsToPoints(rect.Left), (float)PixelsToPoints(rect.Top), (float)PixelsToPoints(rect.Right), (float)PixelsToPoints(rect.Bottom));
	}

	public static double ToPointsFromDpi(double value, double dpi)
	{
		return value / dpi * 72.0;
	}

	public static int ToTwipsRounded(double value, double dpi)
	{
		// Device units at dpi become twips: 96 at 96 DPI gives 1440.
		return MathHelper.RoundToInt(value / dpi * 1440.0);
	}

	public static int ScaleRounded(double value, double denominator, double numerator)
	{
		// Takes the denominator before the numerator and multiplies first: (10, 3, 2) gives 20 /
		// 3, about 6.67, before rounding.
		return MathHelper.RoundToInt(value * numerator / denominator);
	}

	public static double InchesToPoints(double inches)
	{
		return inches * 72.0;
	}

	public static double PointsToInches(double points)
	{
		return points / 72.0;
	}

	public static double MillimetersToPoints(double millimeters)
	{
		return millimeters * 2.834645669291339;
	}

	public static int TwoCentimetersToPoints(double value)
	{
		// Multiplies by the TwipsPerMillimeter value, so 10 gives 567.
		return MathHelper.RoundToInt(value * 56.69291338582678);
	}

	public static int MillimetersToDpiRounded(double millimeters)
	{
		return MathHelper.RoundToInt(MillimetersToPixelsValue(millimeters));
	}

	public static double MillimetersToPixelsValue(double millimeters)
	{
		return MillimetersScaled(millimeters, 96.0);
	}

	public static double MillimetersScaled(double millimeters, double dpi)
	{
		return millimeters * dpi / 25.4;
	}

	public static double ScaleToDpi(double value)
	{
		return Multiply(value, 96.0);
	}

	public static double Multiply(double value, double factor)
	{
		return value * factor;
	}

	public static double CentimetersToPoints(double centimeters)
	{
		return centimeters * 28.34645669291339;
	}

	public static double PicasToPoints(double picas)
	{
		return picas * 12.0;
	}

	/// <summary>
	/// 100 gives 240, the TwipsPerLine value, and 50 gives 120.
	/// </summary>
	public static int PercentToTwentieths(int percent)
	{
		return MathHelper.RoundToInt(percent * 240.0 / 100.0);
	}

	public static double PointsToPicas(double points)
	{
		return points / 12.0;
	}

	public static int HalfPointsRounded(double points)
	{
		return MathHelper.RoundToInt(points * 2.0);
	}

	public static double HalfPointsToPoints(int halfPoints)
	{
		return halfPoints / 2.0;
	}

	public static int EighthPointsRounded(double points)
	{
		return MathHelper.RoundToInt(points * 8.0);
	}

	public static double EighthPointsToPoints(int eighthPoints)
	{
		return eighthPoints / 8.0;
	}

	public static int TwoPointFiveRounded(int value)
	{
		return MathHelper.RoundToInt(value * 2.5);
	}

	public static int TwentiethPointsRounded(double points)
	{
		return MathHelper.RoundToInt(points * 20.0);
	}

	public static double TwentiethPointsToPoints(int twips)
	{
		return twips / 20.0;
	}

	public static double TwentiethPointsValue(double twips)
	{
		return twips / 20.0;
	}

	public static double PointsFromHalfCentimeters(int value)
	{
		// Divides by the TwipsPerMillimeter value, the inverse of TwoCentimetersToPoints before
		// rounding.
		return value / 56.69291338582678;
	}

	/// <summary>
	/// Divides by 12, as PointsToPicas does, so 24 gives 2.
	/// </summary>
	public static double PicasToPointsInt(int value)
	{
		return value / 12.0;
	}

	public static int PicaFromTwentieths(int twips)
	{
		// Goes twips to points to rounded 96-DPI pixels: 1440 becomes 72, then 96.
		return PointsToPixelsRounded(TwentiethPointsToPoints(twips));
	}

	public static int ToTwipsRoundedValue(double inches)
	{
		return MathHelper.RoundToInt(inches * 1440.0);
	}

	public static int EmuToTwips(int emu)
	{
		// 12700 EMU, one point, gives 20.
		return MathHelper.RoundToInt(emu / 635.0);
	}

	public static int TwipsToEmu(int twips)
	{
		return MathHelper.RoundToInt(twips * 635.0);
	}

	public static int PointsToEmu(double points)
	{
		return MathHelper.RoundToInt(points * 12700.0);
	}

	public static RectangleF RectangleFToEmu(RectangleF rect)
	{
		return RectangleF.FromLTRB((float)PointsToEmu(rect.Left), (float)PointsToEmu(rect.Top), (float)PointsToEmu(rect.Right), (float)PointsToEmu(rect.Bottom));
	}

	public static double EmuToPoints(int emu)
	{
		return emu / 12700.0;
	}

	public static double EmuToPointsExact(double emu)
	{
		return emu / 12700.0;
	}

	public static RectangleF RectangleFromEmu(RectangleF rect)
	{
		return new RectangleF((float)EmuToPointsExact(rect.Left), (float)EmuToPointsExact(rect.Top), (float)EmuToPointsExact(rect.Width), (float)EmuToPointsExact(rect.Height));
	}

	public static double PixelsToEmu(int pixels)
	{
		// One pixel at 96 DPI is 0.75 point, which gives 9525 EMU; the rounded int is then widened
		// to double.
		return PointsToEmu(PixelsToPoints(pixels));
	}

	public static double DpiToEmu(int value, double dpi)
	{
		return PointsToEmu(ToPointsFromDpi(value, dpi));
	}

	public static RectangleF ScaleRectangle(RectangleF rect, double dpi)
	{
		// The int casts drop fractional edges toward zero before conversion, so 10.7 is treated as
		// 10.
		return RectangleF.FromLTRB((float)DpiToEmu((int)rect.Left, dpi), (float)DpiToEmu((int)rect.Top, dpi), (float)DpiToEmu((int)rect.Right, dpi), (float)DpiToEmu((int)rect.Bottom, dpi));
	}

	public static RectangleF RectangleFromPixels(RectangleF rect)
	{
		// Converts width and height, not right and bottom, and also truncates each value to int
		// first.
		return new RectangleF((float)PixelsToEmu((int)rect.Left), (float)PixelsToEmu((int)rect.Top), (float)PixelsToEmu((int)rect.Width), (float)PixelsToEmu((int)rect.Height));
	}

	public static double EmuToInches(int emu)
	{
		return emu / 914400.0;
	}

	public static float EmuToPointsSingle(int emu)
	{
		// Goes EMU to points to 96-DPI pixels: 9525 EMU is 0.75 point and gives 1.
		return (float)PointsToPixels(emu / 12700.0);
	}

	public static RectangleF RectangleEmuToPoints(RectangleF rect)
	{
		return RectangleF.FromLTRB(EmuToPointsSingle((int)rect.Left), EmuToPointsSingle((int)rect.Top), EmuToPointsSingle((int)rect.Right), EmuToPointsSingle((int)rect.Bottom));
	}

	public static double AngleUnitsToDegrees(int value)
	{
		// Divides by the EmuPerMillimeter value, so 36000 gives 1.
		return value / 36000.00000000001;
	}

	public static int ThousandthPointsRounded(double value, double dpi)
	{
		// Takes value as thousandths of a point, 72000 per inch, so 72000 gives dpi.
		return MathHelper.RoundToInt(dpi * value / 72000.0);
	}

	public static int PixelsToThousandthPoints(int pixels)
	{
		// Computes pixels × 96 / 72000 and rounds it, so 750 gives 1.
		return ThousandthPointsRounded(pixels, 96.0);
	}

	public static int ToThousandths(double value)
	{
		return MathHelper.RoundToInt(value * 1000.0);
	}

	public static float ThousandthsToSingle(int value)
	{
		return value / 1000f;
	}

	public static int ScaleByFifty(int value)
	{
		return value * 50;
	}

	public static int DivideByFifty(int value)
	{
		// Integer division truncates toward zero: 149 gives 2 and -149 gives -2.
		return value / 50;
	}

	public static int ToFiveHundredths(double value)
	{
		return MathHelper.RoundToInt(value * 500.0);
	}

	public static float FiveHundredthsToSingle(int value)
	{
		return value / 500f;
	}

	public static RectangleF RectangleToRectangleF(Rectangle rect)
	{
		// Each part is divided by 1000; RectangleFToRectangle reverses this with rounding, so a
		// round trip keeps three decimals.
		return new RectangleF(ThousandthsToSingle(rect.X), ThousandthsToSingle(rect.Y), ThousandthsToSingle(rect.Width), ThousandthsToSingle(rect.Height));
	}

	public static PointF PointToPointF(Point point)
	{
		return new PointF(ThousandthsToSingle(point.X), ThousandthsToSingle(point.Y));
	}

	public static SizeF SizeToSizeF(Size size)
	{
		return new SizeF(ThousandthsToSingle(size.Width), ThousandthsToSingle(size.Height));
	}

	public static Rectangle RectangleFToRectangle(RectangleF rect)
	{
		return new Rectangle(ToThousandths(rect.X), ToThousandths(rect.Y), ToThousandths(rect.Width), ToThousandths(rect.Height));
	}

	public static Point PointFToPoint(PointF point)
	{
		return new Point(ToThousandths(point.X), ToThousandths(point.Y));
	}

	public static float ThousandthsToPicas(int value)
	{
		// 12000 gives one pica.
		return value / 1000f / 12f;
	}

	public static Color NormalizeColor(Color color)
	{
		if (!color.IsEmpty)
		{
			return Color.Empty;
		}
		return color;
	}

	public static double FixedToDouble(int value)
	{
		// Reads value as signed 16.16 fixed point: 98304 gives 1.5.
		double result = value / 65536.0;
		// A result equal to MaxFixedValue, which is what int.MaxValue yields, is widened to the
		// largest float magnitude; a result equal to MinFixedValue becomes its negative, and any
		// other value passes through.
		if (result == 32767.99998474121)
		{
			return 3.4028234663852886E+38;
		}
		if (result == -32768.99998474121)
		{
			return -3.4028234663852886E+38;
		}
		return result;
	}

	public static float FixedToSingle(int value)
	{
		// Divides in single precision and, unlike FixedToDouble, maps no limit values.
		return (float)(value / 65536f);
	}

	public static int SingleToFixed(float value)
	{
		// Values above or below the range are replaced with 32768 or -32769 before scaling, not
		// with the limit constants.
		if (value > 32767.99998474121)
		{
			value = 32768f;
		}
		else if (value < -32768.99998474121)
		{
			value = -32769f;
		}
		return MathHelper.RoundToInt((double)value * 65536.0);
	}

	public static int DoubleToFixed(double value)
	{
		// Clamps to the fixed-point limits; the upper limit times 65536 is int.MaxValue, and 1.5
		// gives 98304.
		if (value > 32767.99998474121)
		{
			value = 32767.99998474121;
		}
		else if (value < -32768.99998474121)
		{
			value = -32768.99998474121;
		}
		return MathHelper.RoundToInt(value * 65536.0);
	}

	public static double FromAngleUnits(double value)
	{
		// 5400000 units is 90 degrees and gives π/2 radians.
		return MathHelper.ToRadians(value / AngleUnitsPerDegree);
	}

	public static double RoundedAngleUnits(double value)
	{
		// π radians is 180 degrees and gives 10800000.
		return MathHelper.ToDegrees(value) * AngleUnitsPerDegree;
	}

	public static double MultiplyByAngleUnits(double value)
	{
		return value * AngleUnitsPerDegree;
	}

	public static double DivideByAngleUnits(double value)
	{
		return value / AngleUnitsPerDegree;
	}

	public static BorderStyle ToBorderStyle(ShapeLineStyle lineStyle, LineDashing dashing)
	{
		// Only Single looks at the dashing; the other styles map the same for every dash, and
		// unlisted styles or dashes fall back to BorderStyle.Single.
		switch (lineStyle)
		{
		case ShapeLineStyle.Single:
			switch (dashing)
			{
			case LineDashing.Solid:
				return BorderStyle.Single;
			case LineDashing.Dash:
				return BorderStyle.DashSmallGap;
			case LineDashing.Dot:
				return BorderStyle.Dot;
			case LineDashing.DashDot:
				return BorderStyle.DotDash;
			case LineDashing.DashDotDot:
				return BorderStyle.DotDotDash;
			default:
				return BorderStyle.Single;
			}
		case ShapeLineStyle.Double:
			return BorderStyle.ThickThinSmallGap;
		case ShapeLineStyle.ThickThin:
			return BorderStyle.ThickThinMediumGap;
		case ShapeLineStyle.ThinThick:
			return BorderStyle.ThinThickMediumGap;
		case ShapeLineStyle.Triple:
			return BorderStyle.ThinThickThinMediumGap;
		default:
			return BorderStyle.Single;
		}
	}

	static UnitConverter()
	{
		// 4/3 is 96 / 72, pixels per point at 96 DPI; InverseDpiScale, 0.75, is derived from it,
		// so this line must run first.
		DpiScale = 4f / 3f;
		InverseDpiScale = (float)(1.0 / DpiScale);
	}
}
