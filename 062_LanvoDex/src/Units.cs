/// <summary>
/// Static conversion helpers between the measurement systems used for layout: points (72 per inch),
/// pixels at a fixed 96 dpi or a given dpi, inches, millimetres, centimetres, picas, twips (20 per
/// point), EMUs (12700 per point), milli-units, 16.16 fixed point and angle units of 60000 per
/// degree. Each conversion multiplies or divides by a literal factor, and most rounded integer
/// results go through MathUtil.RoundToInt. Composite helpers chain the scalar ones, for example
/// pixels to points to EMUs, and rectangle helpers apply one scalar method to each edge or to each
/// of position and size. The private constructor keeps the class from being instantiated, and a
/// static constructor sets the pixel and point ratio fields.
/// </summary>
internal class Units
{
	/// <summary>
	/// Largest 16.16 fixed-point value, 32768 minus 1/65536; multiplied by 65536 it is exactly
	/// int.MaxValue, and DoubleToFixedPoint clamps to it.
	/// </summary>
	public const double FixedPointMax = 32767.99998474121;

	public const double FixedPointMin = -32768.99998474121;

	public const double MillimetersPerInch = 25.4;

	public const double PointsPerInch = 72d;

	public const float PointsPerHundredthInch = 0.71999997f;

	public const float PointsPerThousandthInch = 0.072000004f;

	private const double PointsPerMillimeter = 2.834645669291339;

	public const float PointsPerTenthMillimeter = 0.28346458f;

	public const float PointsPerHundredthMillimeter = 0.028346457f;

	public const float PointsPerThousandthMillimeter = 0.0028346458f;

	private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12d;

	public const double TwipsPerPoint = 20d;

	public const double TwipsPerInch = 1440d;

	private const double TwipsPerMillimeter = 56.69291338582678;

	private const double Units240 = 240d;

	public const double MinimumLineWidth = 0.05;

	public const double EmusPerPoint = 12700d;

	private const double EmusPerInch = 914400d;

	private const double EmusPerMillimeter = 36000.00000000001;

	private const double EmusPerTwip = 635d;

	public const int MilliUnitsPerUnit = 1000;

	private const int MilliPointsPerInch = 72000;

	public const int Scale50 = 50;

	private const int Scale500 = 500;

	/// <summary>
	/// ScaleConstantLarge, Units31680 and Units1584000 equal this value times EmusPerPoint,
	/// TwipsPerPoint and MilliUnitsPerUnit respectively.
	/// </summary>
	public const double Units1584 = 1584d;

	public const double ScaleConstantLarge = 20116800d;

	public const double ThreeQuarters = 0.75;

	public const int Units31680 = 31680;

	public const int FifteenUnits = 15;

	public const int Units1584000 = 1584000;

	public const double AngleUnitsPerDegree = 60000d;

	/// <summary>
	/// Public and writable; the conversions in this class use the literals 96 and 72 rather than
	/// reading these fields, so changing them does not alter those results.
	/// </summary>
	public static float PixelsPerPoint;

	public static float PointsPerPixel;

	private Units()
	{
	}

	public static double PointsToPixels(double points)
	{
		return PointsToDpi(points, 96d);
	}

	public static double PointsToDpi(double points, double dpi)
	{
		return points / 72d * dpi;
	}

	public static int PointsToPixelsRounded(double points)
	{
		return MathUtil.RoundToInt(PointsToPixels(points));
	}

	public static int PointsToDpiRounded(double points, double dpi)
	{
		return MathUtil.RoundToInt(PointsToDpi(points, dpi));
	}

	/// <summary>
	/// Rounds up, then floors at one, so 0.1 pt at 96 dpi (0.133 px) gives 1, and zero or negative
	/// input also gives 1.
	/// </summary>
	public static int PointsToDpiAtLeastOne(double points, double dpi)
	{
		return System.Math.Max((int)System.Math.Ceiling(PointsToDpi(points, dpi)), 1);
	}

	/// <summary>
	/// Scales the point size first, then converts each side at dpi with rounding: 72 x 36 pt at
	/// scale 2 and 96 dpi gives 192 x 96 px.
	/// </summary>
	public static System.Drawing.Size ScaleSize(System.Drawing.SizeF size, float scale, double dpi)
	{
		if (0f >= scale)
		{
			throw new System.ArgumentOutOfRangeException("value");
		}
		if (!(dpi <= 0.0))
		{
			return new System.Drawing.Size(PointsToDpiRounded(size.Width * scale, dpi), PointsToDpiRounded(size.Height * scale, dpi));
		}
		throw new System.ArgumentOutOfRangeException("dpi");
	}

	/// <summary>
	/// Divides by roughly 72/25400, the points in a thousandth of a millimetre, so 1 pt gives about
	/// 352.78.
	/// </summary>
	public static double PointsToMicroUnits(double points)
	{
		return points / 0.002834645882776876;
	}

	public static int PointsToMicroUnitsRounded(double points)
	{
		return MathUtil.RoundToInt(PointsToMicroUnits(points));
	}

	public static double PixelsToPoints(double pixels)
	{
		return RatioToPoints(pixels, 96d);
	}

	public static System.Drawing.RectangleF PixelRectToPoints(System.Drawing.RectangleF rect)
	{
		// Converts the four edges separately and rebuilds with FromLTRB, so width and height
		// follow from the converted edges.
		return System.Drawing.RectangleF.FromLTRB((float)PixelsToPoints(rect.Left), (float)PixelsToPoints(rect.Top), (float)PixelsToPoints(rect.Right), (float)PixelsToPoints(rect.Bottom));
	}

	public static double RatioToPoints(double value, double dpi)
	{
		return value / dpi * 72d;
	}

	public static int RatioToTwipsRounded(double value, double dpi)
	{
		return MathUtil.RoundToInt(value / dpi * 1440d);
	}

	/// <summary>
	/// Multiplies before dividing, so 100 at 72 to 96 dpi gives 133.33 and rounds to 133.
	/// </summary>
	public static int ScaleRounded(double value, double fromDpi, double toDpi)
	{
		return MathUtil.RoundToInt(value * toDpi / fromDpi);
	}

	public static double InchesToPoints(double inches)
	{
		return inches * 72d;
	}

	public static double PointsToInches(double points)
	{
		return points / 72d;
	}

	public static double MillimetersToPoints(double millimeters)
	{
		return millimeters * 2.834645669291339;
	}

	public static int CentimetersToTwips(double value)
	{
		return MathUtil.RoundToInt(value * 56.69291338582678);
	}

	public static int MillimetersToPixelsRounded(double millimeters)
	{
		return MathUtil.RoundToInt(MillimetersToPixels(millimeters));
	}

	public static double MillimetersToPixels(double millimeters)
	{
		return MillimetersToDpi(millimeters, 96d);
	}

	public static double MillimetersToDpi(double millimeters, double dpi)
	{
		return millimeters * dpi / 25.4;
	}

	public static double UnitsToPixels(double value)
	{
		return MultiplyBy(value, 96d);
	}

	public static double MultiplyBy(double value, double factor)
	{
		return value * factor;
	}

	public static double CentimetersToPoints(double centimeters)
	{
		return centimeters * 28.34645669291339;
	}

	public static double PicasToPoints(double picas)
	{
		return picas * 12d;
	}

	/// <summary>
	/// Scales by 2.4 with rounding: 10 gives 24.
	/// </summary>
	public static int ScaleTo240Percent(int value)
	{
		return MathUtil.RoundToInt(value * 240d / 100d);
	}

	public static double PointsToPicas(double points)
	{
		return points / 12d;
	}

	/// <summary>
	/// Together with DivideByTwo this keeps values on a half-unit grid: 10.3 gives 21, which
	/// DivideByTwo turns into 10.5.
	/// </summary>
	public static int DoubleRounded(double value)
	{
		return MathUtil.RoundToInt(value * 2d);
	}

	public static double DivideByTwo(int value)
	{
		return value / 2d;
	}

	/// <summary>
	/// Eighth-unit counterpart: 1.3 gives 10 (10.4 rounded), and EighthsToValue(10) is 1.25.
	/// </summary>
	public static int EighthsRounded(double value)
	{
		return MathUtil.RoundToInt(value * 8d);
	}

	public static double EighthsToValue(int value)
	{
		return value / 8d;
	}

	public static int ScaleByTwoPointFive(int value)
	{
		return MathUtil.RoundToInt(value * 2.5);
	}

	public static int TwipsFromPoints(double points)
	{
		return MathUtil.RoundToInt(points * 20d);
	}

	public static double TwipsToPoints(int twips)
	{
		return twips / 20d;
	}

	public static double TwipsToPointsDouble(double twips)
	{
		return twips / 20d;
	}

	public static double CentimetersFromTwips(int twips)
	{
		return twips / 56.69291338582678;
	}

	public static double Scale240ToUnits(int value)
	{
		return value / 240d;
	}

	/// <summary>
	/// Goes through points, so 1440 twips is 72 pt and gives 96 pixels.
	/// </summary>
	public static int TwipsToPixels(int twips)
	{
		return PointsToPixelsRounded(TwipsToPoints(twips));
	}

	public static int InchesToTwips(double inches)
	{
		return MathUtil.RoundToInt(inches * 1440d);
	}

	/// <summary>
	/// 635 EMU make one twip, so 12700 EMU (one point) gives 20 twips.
	/// </summary>
	public static int EmusToTwips(int emus)
	{
		return MathUtil.RoundToInt(emus / 635d);
	}

	public static int TwipsToEmus(int twips)
	{
		return MathUtil.RoundToInt(twips * 635d);
	}

	public static int PointsToEmus(double points)
	{
		return MathUtil.RoundToInt(points * 12700d);
	}

	public static System.Drawing.RectangleF RectangleFromPointsToEmus(System.Drawing.RectangleF rect)
	{
		return System.Drawing.RectangleF.FromLTRB((float)PointsToEmus(rect.Left), (float)PointsToEmus(rect.Top), (float)PointsToEmus(rect.Right), (float)PointsToEmus(rect.Bottom));
	}

	public static double EmusToPoints(int emus)
	{
		return emus / 12700d;
	}

	public static double EmusToPointsExact(double emus)
	{
		return (double)(emus / 12700d);
	}

	public static System.Drawing.RectangleF RectangleEmusToPoints(System.Drawing.RectangleF rect)
	{
		// Converts Width and Height directly rather than the far edges; for this purely linear
		// scale the result matches converting Right and Bottom.
		return new System.Drawing.RectangleF((float)EmusToPointsExact(rect.Left), (float)EmusToPointsExact(rect.Top), (float)EmusToPointsExact(rect.Width), (float)EmusToPointsExact(rect.Height));
	}

	/// <summary>
	/// 1 px is 0.75 pt, which PointsToEmus rounds to 9525; the double result is always a whole
	/// number because it comes from that int.
	/// </summary>
	public static double PixelsToEmus(int pixels)
	{
		return PointsToEmus(PixelsToPoints(pixels));
	}

	public static double RatioToEmus(int value, double dpi)
	{
		return PointsToEmus(RatioToPoints(value, dpi));
	}

	public static System.Drawing.RectangleF ScaleRectangle(System.Drawing.RectangleF rect, double dpi)
	{
		// Each edge is cast to int before conversion, so fractional coordinates are truncated
		// toward zero first: 10.9 is treated as 10.
		return System.Drawing.RectangleF.FromLTRB((float)RatioToEmus((int)rect.Left, dpi), (float)RatioToEmus((int)rect.Top, dpi), (float)RatioToEmus((int)rect.Right, dpi), (float)RatioToEmus((int)rect.Bottom, dpi));
	}

	public static System.Drawing.RectangleF RectanglePixelsToEmus(System.Drawing.RectangleF rect)
	{
		return new System.Drawing.RectangleF((float)PixelsToEmus((int)rect.Left), (float)PixelsToEmus((int)rect.Top), (float)PixelsToEmus((int)rect.Width), (float)PixelsToEmus((int)rect.Height));
	}

	public static double EmusToInches(int emus)
	{
		return emus / 914400d;
	}

	public static float EmusToPixels(int emus)
	{
		return (float)PointsToPixels(emus / 12700d);
	}

	public static System.Drawing.RectangleF RectangleEmusToPixels(System.Drawing.RectangleF rect)
	{
		return System.Drawing.RectangleF.FromLTRB(EmusToPixels((int)rect.Left), EmusToPixels((int)rect.Top), EmusToPixels((int)rect.Right), EmusToPixels((int)rect.Bottom));
	}

	public static double AngleUnitsToDegrees(int value)
	{
		return value / 36000.00000000001;
	}

	public static int MilliPointsScaled(double milliPoints, double dpi)
	{
		// Multiplies by dpi before dividing by 72000 milli-points per inch: 72000 at 96 dpi gives
		// 96.
		return MathUtil.RoundToInt(dpi * milliPoints / 72000d);
	}

	public static int MilliPointsToPixels(int milliPoints)
	{
		return MilliPointsScaled(milliPoints, 96d);
	}

	public static int MilliUnitsRounded(double value)
	{
		return MathUtil.RoundToInt(value * 1000d);
	}

	public static float MilliUnitsToUnits(int value)
	{
		return value / 1000f;
	}

	public static int ScaleBy50(int value)
	{
		return value * 50;
	}

	public static int DivideBy50(int value)
	{
		// Integer division truncates toward zero, so 99 gives 1 and -99 gives -1; ScaleBy50 cannot
		// restore the lost part.
		return value / 50;
	}

	public static int FiveHundredthsRounded(double value)
	{
		return MathUtil.RoundToInt(value * 500d);
	}

	public static float FiveHundredthsToUnits(int value)
	{
		return value / 500f;
	}

	public static System.Drawing.RectangleF RectangleToRectangleF(System.Drawing.Rectangle rect)
	{
		// Treats the integer rectangle as thousandths and divides each field by 1000;
		// RectangleFToRectangle multiplies by 1000 with rounding, so 1.5 round-trips through 1500.
		return new System.Drawing.RectangleF(MilliUnitsToUnits(rect.X), MilliUnitsToUnits(rect.Y), MilliUnitsToUnits(rect.Width), MilliUnitsToUnits(rect.Height));
	}

	public static System.Drawing.PointF PointToPointF(System.Drawing.Point point)
	{
		return new System.Drawing.PointF(MilliUnitsToUnits(point.X), MilliUnitsToUnits(point.Y));
	}

	public static System.Drawing.SizeF SizeToSizeF(System.Drawing.Size size)
	{
		return new System.Drawing.SizeF(MilliUnitsToUnits(size.Width), MilliUnitsToUnits(size.Height));
	}

	public static System.Drawing.Rectangle RectangleFToRectangle(System.Drawing.RectangleF rect)
	{
		return new System.Drawing.Rectangle(MilliUnitsRounded((double)rect.X), MilliUnitsRounded((double)rect.Y), MilliUnitsRounded((double)rect.Width), MilliUnitsRounded((double)rect.Height));
	}

	public static System.Drawing.Point PointFToPoint(System.Drawing.PointF point)
	{
		return new System.Drawing.Point(MilliUnitsRounded(point.X), MilliUnitsRounded(point.Y));
	}

	public static float ThousandthsPerPica(int value)
	{
		return value / 1000f / 12f;
	}

	public static ArgbColor NormalizeTriple(ArgbColor color)
	{
		// Rebuilds a non-empty colour from its red, green and blue components only; an empty
		// colour is returned as is, keeping its empty state.
		if (!color.IsEmpty)
		{
			return new ArgbColor(color.Red, color.Green, color.Blue);
		}
		return color;
	}

	public static double FixedPointToDouble(int value)
	{
		// 16.16 fixed point: 65536 is 1.0 and 98304 is 1.5.
		return value / 65536d;
	}

	public static int DoubleToFixedPoint(double value)
	{
		// Clamping first caps large inputs: 40000 becomes FixedPointMax, which scales to
		// int.MaxValue, while 1.5 passes through and gives 98304.
		if (value > 32767.99998474121)
		{
			value = 32767.99998474121;
		}
		else if (value < -32768.99998474121)
		{
			value = -32768.99998474121;
		}
		return MathUtil.RoundToInt(value * 65536d);
	}

	public static double DegreesFromAngleUnits(double value)
	{
		// Divides by 60000 angle units per degree, then hands the degree value to
		// MathUtil.DegreesToRadians; 5400000 units is 90 degrees before that step.
		return MathUtil.DegreesToRadians(value / AngleUnitsPerDegree);
	}

	public static double AngleUnitsFromDegrees(double value)
	{
		// Runs the value through MathUtil.RadiansToDegrees and then scales by 60000, the reverse
		// order of DegreesFromAngleUnits.
		return MathUtil.RadiansToDegrees(value) * AngleUnitsPerDegree;
	}

	public static double DegreesToAngleUnits(double degrees)
	{
		return degrees * AngleUnitsPerDegree;
	}

	public static double AngleUnitsToDegreesRaw(double value)
	{
		return value / AngleUnitsPerDegree;
	}

	static Units()
	{
		// 96/72 stored as a float; PointsPerPixel is computed from this rounded value, so it comes
		// out near 0.75 rather than being assigned it.
		PixelsPerPoint = 1.3333334f;
		PointsPerPixel = (float)(1d / PixelsPerPoint);
	}
}
