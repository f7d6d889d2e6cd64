/*
 * Converts values between points, pixels at 96 dpi or a given dpi, inches, millimetres, twips,
 * EMUs, 16.16 fixed-point numbers and several scaled integer forms, and maps shape line styles
 * with dashing onto border styles. Many compound conversions chain simpler ones through points,
 * such as twips to points to pixels, or EMUs to points to pixels. Each method that turns a
 * computed double into an int, except PointsToPixelsAtLeastOne, does so through
 * BConvertor.FloatToIntInternal rather than a cast. Nothing is per instance: the private
 * constructor prevents instances, and the static constructor sets the two float ratio fields, the
 * second derived from the first.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal class UnitConverter
{
	/// <summary>
	/// These are the 16.16 fixed-point limits; MaxFixed16Value equals int.MaxValue / 65536 exactly,
	/// which FixedPointToDouble tests for.
	/// </summary>
	public const double MaxFixed16Value = 32767.99998474121;

	public const double MinFixed16Value = -32768.99998474121;

	public const double MillimetersPerInch = 25.4;

	public const double PointsPerInch = 72.0;

	public const float PointsPerInchOverHundred = 0.71999997f;

	public const float PointsPerInchOverThousand = 0.072000004f;

	private const double PointsPerMillimeter = 2.834645669291339;

	public const float PointsPerMillimeterTenth = 0.28346458f;

	public const float PointsPerMillimeterHundredth = 0.028346457f;

	public const float PointsPerMillimeterThousandth = 0.0028346458f;

	private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12.0;

	public const double TwipsPerPoint = 20.0;

	public const double TwipsPerInch = 1440.0;

	private const double TwipsPerMillimeter = 56.69291338582678;

	private const double PercentToTwipsFactor = 240.0;

	public const double FiftiethValue = 0.05;

	public const double EmusPerPoint = 12700.0;

	private const double EmusPerInch = 914400.0;

	private const double EnglishMetricPerMillimeter = 36000.00000000001;

	private const double EmusPerTwip = 635.0;

	public const int PerMille = 1000;

	private const int MilliPointsPerInch = 72000;

	public const int FiftiethStep = 50;

	private const int HalfThousandthFactor = 500;

	public const double ThousandthInchFactor = 1584.0;

	public const double MaxPageHeightFactor = 20116800.0;

	public const double ThreeQuartersRatio = 0.75;

	public const int Twips22Inches = 31680;

	public const int FifteenUnit = 15;

	public const int Twips1584000 = 1584000;

	public const double SixtyThousandFactor = 60000.0;

	public static float FourThirdsRatio;

	public static float ThreeQuartersRatioValue;

	static UnitConverter()
	{
		FourThirdsRatio = 1.3333334f;
		// This is computed from the float FourThirdsRatio, so it must be assigned after that
		// field; the result is about 0.75.
		ThreeQuartersRatioValue = (float)(1.0 / FourThirdsRatio);
	}

	private UnitConverter()
	{
	}

	/// <summary>
	/// Uses 96 dpi, so 12 points become 16 pixels.
	/// </summary>
	public static double PointsToDefaultPixels(double pointValue)
	{
		return PointsToPixels(pointValue, 96.0);
	}

	public static double PointsToPixels(double pt, double dpi)
	{
		// Divides first, then scales: 18 pt at 144 dpi is 18 / 72 * 144 = 36 pixels.
		return pt / 72.0 * dpi;
	}

	public static int PointsToPixelInt(double pointValue)
	{
		return BConvertor.FloatToIntInternal(PointsToDefaultPixels(pointValue));
	}

	public static int PointsToPixelsRounded(double pointValue, double dpi)
	{
		return BConvertor.FloatToIntInternal(PointsToPixels(pointValue, dpi));
	}

	public static int PointsToPixelsAtLeastOne(double pointValue, double dpi)
	{
		// Rounds up and never returns less than 1: 0.5 pt at 96 dpi gives 0.67, whose ceiling is
		// 1; zero or negative input also gives 1.
		return Math.Max((int)Math.Ceiling(PointsToPixels(pointValue, dpi)), 1);
	}

	/// <summary>
	/// 
	/// </summary>
	/// <param name="size"></param>
	/// <param name="dpi"></param>
	/// <param name="scaleFactor">[0,1]</param>
	/// <returns></returns>
	public static Size ScaleSizeToDpi(SizeF size, float scaleFactor, double dpi)
	{
		// A zero or negative scaleFactor or dpi is rejected, and no upper bound is checked. Each
		// dimension is multiplied by the factor in float and then converted, so 100 x 50 pt at 0.5
		// and 96 dpi gives about 66.7 x 33.3 pixels before FloatToIntInternal.
		if (scaleFactor <= 0) throw new ArgumentOutOfRangeException("scaleFactor");

		if (dpi <= 0) throw new ArgumentOutOfRangeException("dpi");

		return new Size(UnitConverter.PointsToPixelsRounded((double)(size.Width * scaleFactor), dpi), UnitConverter.PointsToPixelsRounded((double)(size.Height * scaleFactor), dpi));
	}

	public static double MeasureToHundredthMillimeters(double value)
	{
		return value / 0.002834645882776876;
	}

	public static int MeasureToHundredthMillimetersRounded(double value)
	{
		return BConvertor.FloatToIntInternal(MeasureToHundredthMillimeters(value));
	}

	public static double PointsToPixels96(double value)
	{
		// Calls PixelsToPoints, so it computes value / 96 * 72: an input of 96 yields 72.
		return PixelsToPoints(value, 96.0);
	}

	public static RectangleF RectanglePointsToPixels96(RectangleF rect)
	{
		// Converts each edge and rebuilds with FromLTRB, so the new width and height come from the
		// converted edges.
		return RectangleF.FromLTRB((float)PointsToPixels96(rect.Left), (float)PointsToPixels96(rect.Top), (float)PointsToPixels96(rect.Right), (float)PointsToPixels96(rect.Bottom));
	}

	public static double PixelsToPoints(double pixels, double dpi)
	{
		return pixels / dpi * 72.0;
	}

	public static int ToTwipsRounded(double pixels, double dpi)
	{
		// Turns a pixel length at dpi into 1440 units per inch: 96 pixels at 96 dpi give 1440.
		return BConvertor.FloatToIntInternal(pixels / dpi * 1440.0);
	}

	public static int ScaleRounded(double value, double divisor, double multiplier)
	{
		// Multiplies before dividing, so ScaleRounded(3, 4, 2) computes 6 / 4 = 1.5 before
		// conversion.
		return BConvertor.FloatToIntInternal(value * multiplier / divisor);
	}

	public static double InchesToPoints(double inchValue)
	{
		return inchValue * 72.0;
	}

	public static double PointsToInches(double pointValue)
	{
		return pointValue / 72.0;
	}

	public static double MillimetersToPoints(double millimeters)
	{
		return millimeters * 2.834645669291339;
	}

	public static int CentimetersToTwips(double value)
	{
		// Scales by 1440 / 25.4, the TwipsPerMillimeter value, so an input of 25.4 gives 1440
		// before conversion; TwipsToCentimeters divides by the same factor.
		return BConvertor.FloatToIntInternal(value * 56.69291338582678);
	}

	public static int MillimetersToRoundedPixels(double millimetersValue)
	{
		return BConvertor.FloatToIntInternal(MillimetersToDefaultPixels(millimetersValue));
	}

	public static double MillimetersToDefaultPixels(double millimetersValue)
	{
		return MillimetersToPixels(millimetersValue, 96.0);
	}

	public static double MillimetersToPixels(double millimetersValue, double dpi)
	{
		// Multiplies before dividing by 25.4: 25.4 mm at 96 dpi gives 96 pixels.
		return millimetersValue * dpi / 25.4;
	}

	public static double InchesToPixels96(double inchValue)
	{
		return MultiplyBy(inchValue, 96.0);
	}

	public static double MultiplyBy(double value, double factor)
	{
		return value * factor;
	}

	public static double CentimetersToPoints(double value)
	{
		return value * 28.34645669291339;
	}

	public static double PicasToPoints(double value)
	{
		return value * 12.0;
	}

	public static int PercentToTwipsRounded(int value)
	{
		// Works out to a factor of 2.4: 100 gives 240, and 5 gives 12.
		return BConvertor.FloatToIntInternal(value * 240.0 / 100.0);
	}

	public static double PointsToPicas(double value)
	{
		return value / 12.0;
	}

	public static int HalfPointsRounded(double point)
	{
		// Scales to half-point units: 10.5 pt gives 21, and HalfPointsToPoints divides back.
		return BConvertor.FloatToIntInternal(point * 2.0);
	}

	public static double HalfPointsToPoints(int halfPoint)
	{
		return halfPoint / 2.0;
	}

	public static int EighthPointsRounded(double point)
	{
		// Eighths of a point: 1.25 pt gives 10.
		return BConvertor.FloatToIntInternal(point * 8.0);
	}

	public static double EighthPointsToPoints(int eighthPoint)
	{
		return eighthPoint / 8.0;
	}

	public static int TwoAndHalfScaleRounded(int value)
	{
		return BConvertor.FloatToIntInternal(value * 2.5);
	}

	public static int PointsToTwipsRounded(double point)
	{
		return BConvertor.FloatToIntInternal(point * 20.0);
	}

	public static double TwipsToPoints(int twipValue)
	{
		return twipValue / 20.0;
	}

	public static double TwipsToPointsExact(double twipValue)
	{
		return twipValue / 20.0;
	}

	public static double TwipsToCentimeters(int twips)
	{
		return twips / 56.69291338582678;
	}

	public static double TwelfthsToPoints(int value)
	{
		return value / 12.0;
	}

	public static int TwipsToRoundedPixels(int twips)
	{
		// Chains twips to points to 96-dpi pixels: 1440 twips are 72 pt, which become 96 pixels.
		return PointsToPixelInt(TwipsToPoints(twips));
	}

	public static int InchesToTwipsRounded(double inches)
	{
		return BConvertor.FloatToIntInternal(inches * 1440.0);
	}

	public static int EmusToTwipsRounded(int emus)
	{
		// The factor is 635 because 12700 EMUs per point divided by 20 twips per point gives 635;
		// 12700 EMUs therefore give 20 twips.
		return BConvertor.FloatToIntInternal(emus / 635.0);
	}

	public static int TwipsToEmusRounded(int twips)
	{
		return BConvertor.FloatToIntInternal(twips * 635.0);
	}

	public static int PointsToEmusRounded(double pointValue)
	{
		return BConvertor.FloatToIntInternal(pointValue * 12700.0);
	}

	public static RectangleF RectanglePointsToEmus(RectangleF pointRect)
	{
		// Each edge goes through the int-returning PointsToEmusRounded, so every edge lands on a
		// whole EMU; 1 pt becomes 12700.
		return RectangleF.FromLTRB((float)PointsToEmusRounded((double)pointRect.Left), (float)PointsToEmusRounded((double)pointRect.Top), (float)PointsToEmusRounded((double)pointRect.Right), (float)PointsToEmusRounded((double)pointRect.Bottom));
	}

	public static double EmusToPoints(int emus)
	{
		return emus / 12700.0;
	}

	public static double EmusToPointsExact(double emus)
	{
		return emus / 12700.0;
	}

	public static RectangleF RectangleEmusToPoints(RectangleF emuRect)
	{
		// Uses the Left, Top, Width, Height constructor, so width and height are scaled as lengths
		// rather than rebuilt from edges.
		return new RectangleF((float)EmusToPointsExact((double)emuRect.Left), (float)EmusToPointsExact((double)emuRect.Top), (float)EmusToPointsExact((double)emuRect.Width), (float)EmusToPointsExact((double)emuRect.Height));
	}

	public static double PixelsToEmus(int pixels)
	{
		// PointsToPixels96 yields pixels * 72 / 96, which is points, and those are then scaled to
		// EMUs: 96 pixels become 72 pt and then 914400 EMUs.
		return PointsToEmusRounded(PointsToPixels96(pixels));
	}

	public static double PixelsToEmusAtDpi(int pixels, double dpi)
	{
		// Follows the same chain at the dpi the caller passes: 150 pixels at 150 dpi are 72 pt, or
		// 914400 EMUs.
		return PointsToEmusRounded(PixelsToPoints((double)pixels, dpi));
	}

	public static RectangleF ScaleRectangle(RectangleF rect, double dpi)
	{
		// Each edge is cast to int before conversion, which drops fractions toward zero: a Left of
		// 10.9 is treated as 10.
		return RectangleF.FromLTRB((float)PixelsToEmusAtDpi((int)rect.Left, dpi), (float)PixelsToEmusAtDpi((int)rect.Top, dpi), (float)PixelsToEmusAtDpi((int)rect.Right, dpi), (float)PixelsToEmusAtDpi((int)rect.Bottom, dpi));
	}

	public static RectangleF RectanglePixelsToEmus(RectangleF pixels)
	{
		// Truncates Left, Top, Width and Height to int, then converts each one as its own length.
		return new RectangleF((float)PixelsToEmus((int)pixels.Left), (float)PixelsToEmus((int)pixels.Top), (float)PixelsToEmus((int)pixels.Width), (float)PixelsToEmus((int)pixels.Height));
	}

	public static double EmusToInches(int emuValue)
	{
		return emuValue / 914400.0;
	}

	public static float EmusToPixels(int emuValue)
	{
		// Goes through points at 96 dpi: 914400 EMUs are 72 pt, which become 96 pixels.
		return (float)PointsToDefaultPixels(emuValue / 12700.0);
	}

	public static RectangleF RectangleEmusToPixels(RectangleF r)
	{
		// Edges are truncated to whole EMUs before conversion, and the pixel rectangle is rebuilt
		// from the converted edges.
		return RectangleF.FromLTRB(UnitConverter.EmusToPixels((int)r.Left), UnitConverter.EmusToPixels((int)r.Top), UnitConverter.EmusToPixels((int)r.Right), UnitConverter.EmusToPixels((int)r.Bottom));
	}

	public static double AngleToDegrees(int angle)
	{
		return angle / 36000.00000000001;
	}

	public static int AngleUnitsRounded(double point, double dpi)
	{
		// Multiplies by dpi before dividing by 72000: 72000 at 96 dpi gives 96.
		return BConvertor.FloatToIntInternal(dpi * point / 72000.0);
	}

	public static int PixelsToAngleUnits(int point)
	{
		return AngleUnitsRounded((double)point, 96.0);
	}

	public static int ThousandthsRounded(double point)
	{
		// Scales to thousandths, so 1.5 gives 1500; ThousandthsToFloat and the Rectangle, Point
		// and Size helpers below divide by 1000 to go back.
		return BConvertor.FloatToIntInternal(point * 1000.0);
	}

	public static float ThousandthsToFloat(int fontPoint)
	{
		return fontPoint / 1000f;
	}

	public static int MultiplyByFifty(int fontPoint)
	{
		return fontPoint * 50;
	}

	public static int DivideByFifty(int halfFontPoint)
	{
		// Integer division truncates toward zero, so 149 gives 2, and a round trip through
		// MultiplyByFifty is exact only for multiples of 50.
		return halfFontPoint / 50;
	}

	public static int HalfThousandthsRounded(double point)
	{
		// Uses 500 per unit, so 2.5 gives 1250; HalfThousandthsToFloat divides back.
		return BConvertor.FloatToIntInternal(point * 500.0);
	}

	public static float HalfThousandthsToFloat(int halfFontPoint)
	{
		return halfFontPoint / 500f;
	}

	public static RectangleF RectangleToRectangleF(Rectangle widthRect)
	{
		return new RectangleF(ThousandthsToFloat(widthRect.X), ThousandthsToFloat(widthRect.Y), ThousandthsToFloat(widthRect.Width), ThousandthsToFloat(widthRect.Height));
	}

	public static PointF PointToPointF(Point fontPointPoint)
	{
		return new PointF(ThousandthsToFloat(fontPointPoint.X), ThousandthsToFloat(fontPointPoint.Y));
	}

	public static SizeF SizeToSizeF(Size fontPointSize)
	{
		return new SizeF(ThousandthsToFloat(fontPointSize.Width), ThousandthsToFloat(fontPointSize.Height));
	}

	public static Rectangle RectangleFToRectangle(RectangleF rectangleF)
	{
		// Scales every component by 1000, width and height included, so a 0.25 x 2.5 rectangle
		// becomes 250 x 2500.
		return new Rectangle(ThousandthsRounded((double)rectangleF.X), ThousandthsRounded((double)rectangleF.Y), ThousandthsRounded((double)rectangleF.Width), ThousandthsRounded((double)rectangleF.Height));
	}

	public static Point PointFToPoint(PointF pointF)
	{
		return new Point(ThousandthsRounded((double)pointF.X), ThousandthsRounded((double)pointF.Y));
	}

	public static float ThousandthsToPicas(int lines)
	{
		// Divides into thousandths and then into twelfths, so 12000 gives 1.
		return lines / 1000f / 12f;
	}

	public static Color NormalizeEmptyColor(Color color)
	{
		if (color.IsEmpty)
		{
			return color;
		}
		return default(Color);
	}

	public static double FixedPointToDouble(int value)
	{
		// Reads a 16.16 value by dividing by 65536, so 98304 gives 1.5; int.MaxValue, whose
		// quotient equals MaxFixed16Value exactly, is returned as float.MaxValue instead.
		if (value / 65536.0 == MaxFixed16Value)
		{
			return 3.4028234663852886E+38;
		}
		if (value / 65536.0 == MinFixed16Value)
		{
			return -3.4028234663852886E+38;
		}
		return value / 65536.0;
	}

	public static float FixedPointToFloat(int value)
	{
		// Performs a plain 16.16 division in float, with no limit checks.
		return (float)(value / 65536f);
	}

	public static int FloatToFixedPoint(float value)
	{
		// Values past the 16.16 limits are replaced before scaling by 65536; an in-range 1.5
		// becomes 98304.
		if (value > MaxFixed16Value)
		{
			value = 32768f;
		}
		else if (value < MinFixed16Value)
		{
			value = -32769f;
		}
		return BConvertor.FloatToIntInternal(value * 65536.0);
	}

	public static int DoubleToFixedPoint(double iValue)
	{
		// Clamps to the limits, so large inputs scale to 2147483647 at the top end before
		// FloatToIntInternal.
		if (iValue > MaxFixed16Value)
		{
			iValue = MaxFixed16Value;
		}
		else if (iValue < MinFixed16Value)
		{
			iValue = MinFixed16Value;
		}
		return BConvertor.FloatToIntInternal(iValue * 65536.0);
	}

	public static double SixtyThousandthsToUnit(double value)
	{
		// Divides by 60000 before BConvertor.ConvertFromBase; UnitToSixtyThousandths applies the
		// reverse steps in reverse order.
		return BConvertor.ConvertFromBase(value / SixtyThousandFactor);
	}

	public static double UnitToSixtyThousandths(double value)
	{
		return BConvertor.ConvertToBase(value) * SixtyThousandFactor;
	}

	public static double MultiplyBySixtyThousand(double value)
	{
		return value * SixtyThousandFactor;
	}

	public static double DivideBySixtyThousand(double value)
	{
		return value / SixtyThousandFactor;
	}

	public static BorderStyle MapLineStyleToBorder(ShapeLineStyle lineStyle, LineDashing dashing)
	{
		// Starts as Single, so any ShapeLineStyle not listed below yields Single.
		BorderStyle result = BorderStyle.Single;
		switch (lineStyle)
		{
			case ShapeLineStyle.Single:
				// Only the Single style consults dashing; the compound styles map to a fixed
				// border whatever the dashing.
				switch (dashing)
				{
					case LineDashing.Solid:
						result = BorderStyle.Single;
						break;
					case LineDashing.Dash:
						result = BorderStyle.DashSmallGap;
						break;
					case LineDashing.Dot:
						result = BorderStyle.Dot;
						break;
					case LineDashing.DashDot:
						result = BorderStyle.DotDash;
						break;
					case LineDashing.DashDotDot:
						result = BorderStyle.DotDotDash;
						break;
					default:
						result = BorderStyle.Single;
						break;
				}
				break;
			case ShapeLineStyle.Double:
				result = BorderStyle.ThickThinSmallGap;
				break;
			case ShapeLineStyle.ThickThin:
				result = BorderStyle.ThickThinMediumGap;
				break;
			case ShapeLineStyle.ThinThick:
				result = BorderStyle.ThinThickMediumGap;
				break;
			case ShapeLineStyle.Triple:
				result = BorderStyle.ThinThickThinMediumGap;
				break;
		}
		return result;
	}
}
