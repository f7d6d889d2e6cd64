/*
 * Converts lengths, angles and fixed-point numbers between units: points, pixels at a given dpi
 * (96 unless passed), twips (twenty per point), EMUs (12700 per point), half and eighth points,
 * thousandths and 16.16 fixed values. Most methods are one multiply or divide by a constant
 * declared here, and the Rounded variants pass the result through MathHelper.RoundToInt. Compound
 * conversions chain the simpler ones, usually going through points. ToBorderStyle maps a shape
 * line style and dashing onto a border style. The static constructor sets the two writable
 * pixel-scale fields.
 */
using System;
using System.Drawing;
using WelriTec;
using WelriTec.Documents;

internal partial class UnitConverter2 {

    /// <summary>
    /// Largest 16.16 fixed value, int.MaxValue / 65536. FixedToDouble tests against it and
    /// DoubleToFixed clamps to it.
    /// </summary>
    public const double MaxFixedValue = 32767.99998474121;

    public const double MinFixedValue = -32768.99998474121;

	public const double MillimetersPerInch = 25.4;

    public const double PointsPerInch = 72;

    public const float CompactScaleFactor = 0.71999997f;

    public const float SmallScaleFactor = 0.072000004f;

	private const double PointsPerMillimeter = 2.834645669291339;

    public const float MillimetersPerPoint = 0.28346458f;

    public const float CentimetersPerPoint = 0.028346457f;

    public const float MetersPerPoint = 0.0028346458f;

    private const double PointsPerCentimeter = 28.34645669291339;

	private const double PointsPerPica = 12;

    public const double TwipsPerPoint = 20;

	public const double TwipsPerInch = 1440;

    private const double TwipsPerMillimeter = 56.69291338582678;

    private const double TwipsPerPica = 240;

    public const double TwentiethFactor = 0.05;

    public const double EmusPerPoint = 12700;

    private const double EmusPerInch = 914400;

    private const double EmusPerMillimeter = 36000.00000000001;

    private const double EmusPerTwip = 635;

	public const int ThousandthFactor = 1000;

	private const int MillipointsPerInch = 72000;

    public const int FiftyStep = 50;

	private const int FiveHundredStep = 500;

	public const double DefaultPageUnits = 1584;

	/// <summary>
	/// Equals DefaultPageUnits times EmusPerPoint (1584 × 12700).
	/// </summary>
	public const double EmusPerDefaultUnit = 2.01168e+07;

	public const double ThreeQuarterFactor = 0.75;

    /// <summary>
    /// Equals DefaultPageUnits times TwipsPerPoint (1584 × 20).
    /// </summary>
    public const int TwipsPerChain = 31680;

    public const int SmallStep = 15;

    /// <summary>
    /// Equals DefaultPageUnits times ThousandthFactor (1584 × 1000).
    /// </summary>
    public const int HundredthsPerDefaultUnit = 1584000;

    /// <summary>
    /// Angle units per degree, so 90 degrees is 5,400,000 units.
    /// </summary>
    public const double AngleScale = 60000;

    /// <summary>
    /// Set to 96/72 by the static constructor. It is public and not readonly.
    /// </summary>
    public static float PixelScaleFactor;

    /// <summary>
    /// Reciprocal of PixelScaleFactor, 0.75, computed once in the static constructor. It does not
    /// follow later assignments to PixelScaleFactor.
    /// </summary>
    public static float InversePixelScale;

    private UnitConverter2() {
    }

    /// <summary>
    /// At the fixed 96 dpi, 72 points give 96 pixels.
    /// </summary>
    public static double PointsToPixels(double points) {
        return PointsToPixelsAtDpi(points, 96);
    }

    public static double PointsToPixelsAtDpi(double points,
    double dpi) {
        // Divides before multiplying, so 36 points at 150 dpi is 0.5 × 150 = 75.
        return points / PointsPerInch * dpi;
    }

    public static int PointsToPixelsRounded(double points) {
        return MathHelper.RoundToInt(PointsToPixels(points));
    }

    public static int PointsToPixelsRoundedAtDpi(double points,
    double dpi) {
        return MathHelper.RoundToInt(PointsToPixelsAtDpi(points, dpi));
    }

    public static int PointsToPixelsMinOne(double points, double dpi)
    {
        // Rounds up and never returns less than 1. Both 0.1 point at 96 dpi (about 0.13 pixel) and
        // zero give 1.
        return Math.Max((int) Math.Ceiling(PointsToPixelsAtDpi(points, dpi)), 1);
    }

    public static Size ScaleSizeToPixels(SizeF size, float scale,
            double dpi) {
        // Scale and dpi must be positive. Either check throws ArgumentOutOfRangeException before
        // any conversion.
        if (scale <= 0) {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
        } else if (dpi <= 0) {
            throw new ArgumentOutOfRangeException(BookmarkStart.b("", 1));
        }

        // The scale is applied in points, then each side is converted and rounded on its own. So
        // 72×36 points at scale 2 and 96 dpi give 192×96.
        return new Size(PointsToPixelsRoundedAtDpi((double) (size.Width * scale), dpi), PointsToPixelsRoundedAtDpi(
                    (double) (size.Height * scale), dpi));
    }

    public static double MillimetersToPointsScaled(double value) {
        // Dividing by MetersPerPoint multiplies by about 352.78, so 1 gives roughly 352.78.
        return value / MetersPerPoint;
    }

    public static int MillimetersToPointsScaledRounded(double value) {
        return MathHelper.RoundToInt(MillimetersToPointsScaled(value));
    }

    public static double PixelsToPoints(double pixels) {
        return PixelsToPointsAtDpi(pixels, 96);
    }

    public static RectangleF PixelRectangleToPoints(RectangleF rect) {
        // Converts the four edges rather than width and height, so the size comes from the
        // converted edges.
        return RectangleF.FromLTRB(
                (float) PixelsToPoints(rect.Left),
                (float) PixelsToPoints(rect.Top),
                (float) PixelsToPoints(rect.Right),
                (float) PixelsToPoints(rect.Bottom));
    }

    public static double PixelsToPointsAtDpi(double pixels, double dpi) {
        return pixels / dpi * PointsPerInch;
    }

    public static int RatioToTwipsRounded(double value, double total) {
        // The ratio of value to total is scaled to 1440, so 1 of 2 gives 720.
        return MathHelper.RoundToInt(value / total * TwipsPerInch);
    }

    public static int ProportionalRounded(double value, double source, double target) {
        // Multiplies before dividing, so value 6 with source 4 and target 10 is 60 / 4 = 15.
        return MathHelper.RoundToInt(value * target / source);
    }

    public static double InchesToPoints(double inches) {
        return inches * PointsPerInch;
    }

    public static double PointsToInches(double points) {
        return points / PointsPerInch;
    }

    public static double MillimetersToPoints(double millimeters) {
        return millimeters * PointsPerMillimeter;
    }

    public static int CentimetersToTwipsRounded(double value) {
        // Multiplies by TwipsPerMillimeter, about 56.69, so 10 gives about 566.93 before rounding.
        return MathHelper.RoundToInt(value * TwipsPerMillimeter);
    }

    public static int MillimetersToPixelsRounded(double millimeters) {
        return MathHelper.RoundToInt(MillimetersToPixels(millimeters));
    }

    public static double MillimetersToPixels(double millimeters) {
        return MillimetersToPixelsAtDpi(millimeters, 96);
    }

    public static double MillimetersToPixelsAtDpi(double millimeters, double dpi) {
        // 25.4 millimeters make one inch, so 25.4 at 96 dpi gives 96 pixels.
        return millimeters * dpi / MillimetersPerInch;
    }

    public static double InchesToPixels(double inches) {
        // Uses the generic multiply with 96, so one inch gives 96 pixels.
        return ScaleByFactor(inches, 96);
    }

    public static double ScaleByFactor(double value, double factor) {
        return value * factor;
    }

    public static double CentimetersToPoints(double value) {
        return value * PointsPerCentimeter;
    }

    public static double PicasToPoints(double picas) {
        return picas * PointsPerPica;
    }

    public static int PercentOfBaseRounded(int percent) {
        // Takes a percentage of TwipsPerPica (240), so 50 gives 120.
        return MathHelper.RoundToInt(percent * TwipsPerPica / 100d);
    }

    public static double PointsToPicas(double points) {
        return points / PointsPerPica;
    }

    public static int HalfPointUnitsRounded(double points) {
        // Counts in half points, so 10.5 points gives 21. ToHalfPoints divides back by two.
        return MathHelper.RoundToInt(points * 2);
    }

    public static double ToHalfPoints(int value) {
        return value / 2d;
    }

    public static int EighthPointUnitsRounded(double points) {
        // Counts in eighth points, so 1.5 points gives 12. EighthPointsToPoints divides back by
        // eight.
        return MathHelper.RoundToInt(points * 8);
    }

    public static double EighthPointsToPoints(int value) {
        return value / 8d;
    }

    public static int TwoAndHalfRounded(int value) {
        // Multiplies by 2.5, so 4 gives 10.
        return MathHelper.RoundToInt(value * 2.5);
    }

    public static int PointsToTwipsRounded(double points) {
        return MathHelper.RoundToInt(points * TwipsPerPoint);
    }

    public static double TwipsToPoints(int twips) {
        return twips / TwipsPerPoint;
    }

    public static double ConvertTwipsToPoints(double twips) {
        return twips / TwipsPerPoint;
    }

    public static double TwipsToCentimeters(int twips) {
        // Divides by TwipsPerMillimeter (about 56.69), so 567 gives about 10.0.
        return twips / TwipsPerMillimeter;
    }

    public static double TwelfthsToPicas(int value) {
        return value / 12d;
    }

    public static int TwipsToPixelsRounded(int twips) {
        // Goes through points: 1440 twips is 72 points, which is 96 pixels.
        return PointsToPixelsRounded(TwipsToPoints(twips));
    }

    public static int InchesToTwipsRounded(double inches) {
        return MathHelper.RoundToInt(inches * TwipsPerInch);
    }

    public static int EmusToTwipsRounded(int emus) {
        // EmusPerTwip is a double, so the division is floating point before rounding: 1270 gives
        // 2.
        return MathHelper.RoundToInt(emus / EmusPerTwip);
    }

    public static int TwipsToEmusRounded(int twips) {
        return MathHelper.RoundToInt(twips * EmusPerTwip);
    }

    public static int PointsToEmusRounded(double points) {
        return MathHelper.RoundToInt(points * EmusPerPoint);
    }

    public static RectangleF RectangleToEmusRounded(RectangleF rect) {
        // Each edge is rounded to a whole EMU and then stored back as a float.
        return RectangleF.FromLTRB(
                (float) PointsToEmusRounded((double) rect.Left),
                (float) PointsToEmusRounded((double) rect.Top),
                (float) PointsToEmusRounded((double) rect.Right),
                (float) PointsToEmusRounded((double) rect.Bottom));
    }

    public static double EmusToPointsValue(int emus) {
        return emus / EmusPerPoint;
    }

    public static double EmusToPoints(double emus) {
        return emus / EmusPerPoint;
    }

    public static RectangleF RectangleEmusToPoints(RectangleF rect) {
        // Converts width and height directly. The conversion is a plain division, so this matches
        // converting the edges.
        return new RectangleF(
                (float) EmusToPoints((double) rect.Left),
                (float) EmusToPoints((double) rect.Top),
                (float) EmusToPoints((double) rect.Width),
                (float) EmusToPoints((double) rect.Height));
    }

    public static double PixelsToEmus(int pixels) {
        // Returns a double, but the value is already rounded to whole EMUs: 1 pixel is 0.75 point,
        // which is 9525 EMUs.
        return PointsToEmusRounded(PixelsToPoints(pixels));
    }

    public static double PixelsToEmusAtDpi(int pixels, double dpi) {
        return PointsToEmusRounded(PixelsToPointsAtDpi((double) pixels, dpi));
    }

    public static RectangleF RectangleToEmusAtDpi(RectangleF rect, double dpi) {
        // The int casts drop the fractional pixels of each edge before conversion.
        return RectangleF.FromLTRB(
                (float) PixelsToEmusAtDpi((int) rect.Left, dpi),
                (float) PixelsToEmusAtDpi((int) rect.Top, dpi),
                (float) PixelsToEmusAtDpi((int) rect.Right, dpi),
                (float) PixelsToEmusAtDpi((int) rect.Bottom, dpi));
    }

    public static RectangleF RectanglePixelsToEmus(RectangleF rect) {
        // Width and height are truncated on their own. A fractional left edge and width can
        // therefore give a different right edge than truncating Right would.
        return new RectangleF(
                (float) PixelsToEmus((int) rect.Left),
                (float) PixelsToEmus((int) rect.Top),
                (float) PixelsToEmus((int) rect.Width),
                (float) PixelsToEmus((int) rect.Height));
    }

    public static double EmusToInches(int emus) {
        return emus / EmusPerInch;
    }

    public static float EmusToPixels(int emus) {
        // 9525 EMUs is 0.75 point, which is 1 pixel at 96 dpi.
        return (float) PointsToPixels(emus / EmusPerPoint);
    }

    public static RectangleF RectangleEmusToPixels(RectangleF rect) {
        return RectangleF.FromLTRB(
                EmusToPixels((int) rect.Left),
                EmusToPixels((int) rect.Top),
                EmusToPixels((int) rect.Right),
                EmusToPixels((int) rect.Bottom));
    }

    public static double AngleUnitsToTurns(int value) {
        // Divides by EmusPerMillimeter, 36000.
        return value / EmusPerMillimeter;
    }

    public static int ScaleFromMillipoints(double value, double dpi) {
        // Computes dpi times value over 72000, so 72000 at 96 dpi gives 96.
        return MathHelper.RoundToInt(dpi * value / MillipointsPerInch);
    }

    public static int PixelsToScaledMillipoints(int value) {
        return ScaleFromMillipoints((double) value, 96);
    }

    public static int ToThousandthsRounded(double value) {
        // Scales by 1000, so 1.5 gives 1500. ThousandthsToFloat and the Rectangle, Point and Size
        // methods below convert each component the same way.
        return MathHelper.RoundToInt(value * ThousandthFactor);
    }

    public static float ThousandthsToFloat(int value) {
        return value / 1000f;
    }

    public static int MultiplyByFifty(int value) {
        return value * FiftyStep;
    }

    public static int DivideByFifty(int value) {
        return value / FiftyStep;
    }

    public static int ScaleByFiveHundred(double value) {
        return MathHelper.RoundToInt(value * FiveHundredStep);
    }

    public static float FiveHundredthsToFloat(int value) {
        return value / 500f;
    }

    public static RectangleF RectangleToRectangleF(Rectangle rect) {
        return new RectangleF(ThousandthsToFloat(rect.X),
                ThousandthsToFloat(rect.Y),
                ThousandthsToFloat(rect.Width),
                ThousandthsToFloat(rect.Height));
    }

    public static PointF PointToPointF(Point point) {
        return new PointF(ThousandthsToFloat(point.X),
                ThousandthsToFloat(point.Y));
    }

    public static SizeF SizeToSizeF(Size size) {
        return new SizeF(ThousandthsToFloat(size.Width),
                ThousandthsToFloat(size.Height));
    }

    public static Rectangle RectangleFToRectangle(RectangleF rect) {
        return new Rectangle(ToThousandthsRounded((double) rect.X),
                ToThousandthsRounded((double) rect.Y),
                ToThousandthsRounded((double) rect.Width),
                ToThousandthsRounded((double) rect.Height));
    }

    public static Point PointFToPoint(PointF point) {
        return new Point(ToThousandthsRounded((double) point.X),
                ToThousandthsRounded((double) point.Y));
    }

    public static float ThousandthsToPicas(int value) {
        // Divides into thousandths, then twelfths, so 12000 gives 1.
        return value / 1000f / 12f;
    }

    public static Color NormalizeColor(Color color) {
        if (color.IsEmpty) {
            return color;
        }

        return default(Color);
    }

    public static double FixedToDouble(int value) {
        // int.MaxValue / 65536 equals MaxFixedValue exactly, so that input is read as
        // float.MaxValue instead of about 32768.
        if (value / 65536d == MaxFixedValue) {
            return float.MaxValue;
        } else if (value / 65536d == MinFixedValue) {
            return -float.MaxValue;
        }

        return value / 65536d;
    }

    public static float FixedToFloat(int value) {
        // Has no sentinel check: 65536 gives 1.
        return (float) (value / 65536f);
    }

    public static int FloatToFixed(float value) {
        if (value > MaxFixedValue) {
            value = 32768f;
        } else if (value < MinFixedValue) {
            value = -32769f;
        }

        return MathHelper.RoundToInt(value * 65536d);
    }

    public static int DoubleToFixed(double value) {
        // Clamping to MaxFixedValue makes the largest result 32767.99998474121 × 65536 =
        // 2147483647, which is int.MaxValue.
        if (value > MaxFixedValue) {
            value = MaxFixedValue;
        } else if (value < MinFixedValue) {
            value = MinFixedValue;
        }

        return MathHelper.RoundToInt(value * 65536d);
    }

    public static double DegreesToFixedAngle(double value) {
        // Converts angle units to radians: 5,400,000 is 90 degrees, about 1.5708.
        return MathHelper.ToRadians(value / AngleScale);
    }

    public static double AngleRoundTrip(double value) {
        // Reverses DegreesToFixedAngle: radians become degrees, then are multiplied by 60000.
        return MathHelper.ToDegrees(value) * AngleScale;
    }

    public static double DegreesToAngleUnits(double degrees) {
        return degrees * AngleScale;
    }

    public static double AngleUnitsToDegrees(double value) {
        return value / AngleScale;
    }

    public static BorderStyle ToBorderStyle(ShapeLineStyle type, LineDashing dashing) {
        // Starts as Single, so a ShapeLineStyle not listed below also gives Single.
        BorderStyle result = BorderStyle.Single;
        switch (type) {
            case ShapeLineStyle.Single:
                // Dashing matters only for a single line. The double, thick-thin, thin-thick and
                // triple styles ignore it.
                switch (dashing) {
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

    static UnitConverter2() {
        // 96/72 is the number of pixels per point at 96 dpi.
        PixelScaleFactor = 1.3333334F;
        InversePixelScale = (float)(1d / PixelScaleFactor);
    }
}
