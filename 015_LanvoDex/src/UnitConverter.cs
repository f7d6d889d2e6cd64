/*
 * Static unit conversions between points, pixels, twips, EMUs, inches, millimetres, picas and
 * several fixed integer scales. Rectangle, point and size helpers apply one scalar conversion to
 * each component. Point-to-pixel conversions work through 72 points per inch and a dpi that
 * defaults to 96, and most integer results are rounded through MathUtil.RoundToInt. Many methods
 * chain others, such as twips to points to pixels, so changing a base method changes every method
 * that calls it. The only state is the two static pixel-ratio fields, which the static constructor
 * sets.
 */
using System;
using System.Drawing;

internal class UnitConverter
{
    /// <summary>
    /// Bounds of a signed 16.16 fixed-point value; DoubleToFixedPoint clamps to these before
    /// scaling by 65536.
    /// </summary>
    public const double MaxFixedValue = 32767.99998474121;
    public const double MinimumSFixed32Value = -32768.99998474121;
    public const double MmInchRatio = 25.4;
    public const double PointInchRatio = 72.0;
    public const float InchDotMatrixRatio = 0.71999997f;
    public const float JapaneseDotMatrixInchRatio = 0.072000004f;
    private const double PointPica2007PointRatio = 2.834645669291339;
    public const float PointsPerTenthMillimeter = 0.28346458f;
    public const float JapaneseCharacterHeightUnit = 0.028346457f;
    public const float PointsPerMicrometer = 0.0028346458f;
    private const double PointWordRatio = 28.34645669291339;
    private const double DefaultPicaPoint = 12.0;
    public const double TwipsPerPoint = 20.0;
    public const double TwipsPerInch = 1440.0;
    private const double WordPlotPointRatio = 56.69291338582678;
    private const double PictureSizeRatio = 240.0;
    public const double HairlineWidth = 0.05;
    public const double EmusPerPoint = 12700.0;
    private const double EmusPerInch = 914400.0;
    private const double EMUPointRatio = 36000.00000000001;
    private const double EmusPerTwip = 635.0;
    public const int ThousandScale = 1000;
    private const int OpcPointScale = 72000;
    public const int FiftyScale = 50;
    private const int OpcPercentScale = 500;
    public const double UnitBase1584 = 1584.0;
    public const double LargeUnitScale = 20116800.0;
    public const double ThreeQuarterScale = 0.75;
    public const int TwipsScale31680 = 31680;
    public const int UnitPrecision = 15;
    public const int HundredthPointsScale = 1584000;
    public const double SixtyThousandthsPerDegree = 60000.0;
    /// <summary>
    /// Pixels per point at 96 dpi, which is 96/72. The field is public and writable, and
    /// PointsPerPixel is not recomputed if it changes.
    /// </summary>
    public static float PixelsPerPoint;
    public static float PointsPerPixel;

    static UnitConverter()
    {
        PixelsPerPoint = 1.3333334f;
        // Must run after PixelsPerPoint is assigned, because this is its reciprocal, about 0.75.
        PointsPerPixel = (float) (1.0 / PixelsPerPoint);
    }

    /// <summary>
    /// Private, so the class is used only through its static members.
    /// </summary>
    private UnitConverter()
    {
    }

    public static double PointsToPixelsDefault(double point)
    {
        return PointsToPixels(point, 96.0);
    }

    public static double PointsToPixels(double point, double dpi)
    {
        // Converts points to inches, then inches to pixels at the given dpi. Example: 36 points at
        // 96 dpi is 0.5 inch, or 48 pixels.
        return ((point / 72.0) * dpi);
    }

    public static int PointsToPixelsRounded(double point)
    {
        return MathUtil.RoundToInt(PointsToPixelsDefault(point));
    }

    public static int PointsToPixelsRoundedAtDpi(double point, double dpi)
    {
        return MathUtil.RoundToInt(PointsToPixels(point, dpi));
    }

    public static int PointsToPixelsCeiling(double point, double dpi)
    {
        // Never returns less than 1, so a zero or tiny size still gets one pixel. Example: 10
        // points at 96 dpi is 13.33, giving 14.
        return Math.Max((int) Math.Ceiling(PointsToPixels(point, dpi)), 1);
    }

    public static Size ScaleSizeToPixelSize(SizeF size, float zoom, double dpi)
    {
        // Zoom is applied in points before the dpi conversion. Example: 72 by 36 points at zoom 2
        // and 96 dpi gives 192 by 96 pixels.
        if (zoom <= 0f)
        {
            throw new ArgumentOutOfRangeException("zoom");
        }
        if (dpi <= 0.0)
        {
            throw new ArgumentOutOfRangeException("dpi");
        }
        return new Size(PointsToPixelsRoundedAtDpi((double) (size.Width * zoom), dpi), PointsToPixelsRoundedAtDpi((double) (size.Height * zoom), dpi));
    }

    public static double PointsToScaledUnits(double value)
    {
        // Divides by a fixed factor, so 1 point gives about 352.8 units.
        return (value / 0.002834645882776876);
    }

    public static int PointsToScaledUnitsRounded(double value)
    {
        return MathUtil.RoundToInt(PointsToScaledUnits(value));
    }

    public static double PixelsToPoints(double pixel)
    {
        return ScaleToPoints(pixel, 96.0);
    }

    public static RectangleF PixelRectangleToPoints(RectangleF value)
    {
        // Converts the four edges rather than width and height; the result is the same because the
        // scale is linear.
        return RectangleF.FromLTRB((float) PixelsToPoints((double) value.Left), (float) PixelsToPoints((double) value.Top), (float) PixelsToPoints((double) value.Right), (float) PixelsToPoints((double) value.Bottom));
    }

    public static double ScaleToPoints(double pixel, double dpi)
    {
        return ((pixel / dpi) * 72.0);
    }

    public static int ToTwipsRounded(double pixel, double dpi)
    {
        // Converts pixels to inches, then uses 1440 twips per inch: 96 pixels at 96 dpi gives
        // 1440.
        return MathUtil.RoundToInt((pixel / dpi) * 1440.0);
    }

    public static int ScaleRounded(double value, double dpiFrom, double dpiTo)
    {
        // Multiplies before dividing. Example: 100 at 96 dpi rescaled to 144 dpi gives 150.
        return MathUtil.RoundToInt((value * dpiTo) / dpiFrom);
    }

    public static double InchesToPoints(double value)
    {
        return (value * 72.0);
    }

    public static double PointsToInches(double value)
    {
        return (value / 72.0);
    }

    public static double CentimetersToPoints(double value)
    {
        // Uses the same factor as PointPica2007PointRatio. CentimetersToTwips and
        // TwipsToCentimeters share the WordPlotPointRatio factor, so those two are inverses up to
        // rounding.
        return (value * 2.834645669291339);
    }

    public static int CentimetersToTwips(double value)
    {
        return MathUtil.RoundToInt(value * 56.69291338582678);
    }

    public static int MillimetersToPixelsRounded(double value)
    {
        return MathUtil.RoundToInt(MillimetersToPixels(value));
    }

    public static double MillimetersToPixels(double value)
    {
        return MillimetersToPixelsAtDpi(value, 96.0);
    }

    public static double MillimetersToPixelsAtDpi(double value, double dpi)
    {
        return ((value * dpi) / 25.4);
    }

    public static double InchesToPixels(double value)
    {
        return ScaleByFactor(value, 96.0);
    }

    public static double ScaleByFactor(double value, double factor)
    {
        return (value * factor);
    }

    public static double MillimetersToPoints(double value)
    {
        // Uses the same factor as PointWordRatio.
        return (value * 28.34645669291339);
    }

    public static double PicasToPoints(double value)
    {
        return (value * 12.0);
    }

    public static int PercentOf240Rounded(int value)
    {
        // Scales by 240 over 100, so 50 gives 120. QuarterHundredthsToValue divides by 240 without
        // the factor of 100.
        return MathUtil.RoundToInt((value * 240.0) / 100.0);
    }

    public static double PointsToPicas(double value)
    {
        return (value / 12.0);
    }

    public static int DoubleRounded(double value)
    {
        return MathUtil.RoundToInt(value * 2.0);
    }

    public static double HalvedValue(int value)
    {
        return ((value) / 2.0);
    }

    /// <summary>
    /// DoubleRounded and HalvedValue, like EighthPointsRounded and EighthPointsToValue, are
    /// round-trip pairs that store halves or eighths as integers. Example: 10.3 times 8 is 82.4,
    /// which rounds to 82 and comes back as 10.25.
    /// </summary>
    public static int EighthPointsRounded(double value)
    {
        return MathUtil.RoundToInt(value * 8.0);
    }

    public static double EighthPointsToValue(int value)
    {
        return ((value) / 8.0);
    }

    public static int TwoAndHalfScaled(int value)
    {
        return MathUtil.RoundToInt(value * 2.5);
    }

    public static int PointsToTwipsRounded(double value)
    {
        return MathUtil.RoundToInt(value * 20.0);
    }

    public static double TwipsToPoints(int value)
    {
        return ((value) / 20.0);
    }

    public static double TwipsToPointsExact(double value)
    {
        return (value / 20.0);
    }

    public static double TwipsToCentimeters(int value)
    {
        return ((value) / 56.69291338582678);
    }

    public static double QuarterHundredthsToValue(int value)
    {
        return ((value) / 240.0);
    }

    public static int TwipsToPixelsRounded(int value)
    {
        // Goes through points: 1440 twips is 72 points, which is 96 pixels.
        return PointsToPixelsRounded(TwipsToPoints(value));
    }

    public static int InchesToTwipsRounded(double value)
    {
        return MathUtil.RoundToInt(value * 1440.0);
    }

    public static int EmuToTwipsRounded(int value)
    {
        // Uses 635 EMUs per twip, which matches EmusPerTwip and equals 12700 EMUs per point over
        // 20 twips per point.
        return MathUtil.RoundToInt((value) / 635.0);
    }

    public static int TwipsToEmuRounded(int value)
    {
        return MathUtil.RoundToInt((value) * 635.0);
    }

    public static int PointsToEmuRounded(double value)
    {
        return MathUtil.RoundToInt(value * 12700.0);
    }

    public static RectangleF RectangleToEmuRounded(RectangleF value)
    {
        // Each edge is rounded to a whole EMU before it is stored as a float.
        return RectangleF.FromLTRB((float) PointsToEmuRounded((double) value.Left), (float) PointsToEmuRounded((double) value.Top), (float) PointsToEmuRounded((double) value.Right), (float) PointsToEmuRounded((double) value.Bottom));
    }

    public static double EmuToPoints(int value)
    {
        return ((value) / 12700.0);
    }

    public static double EmuToPointsExact(double value)
    {
        return (value / 12700.0);
    }

    public static RectangleF RectangleEmuToPoints(RectangleF value)
    {
        // Converts position and size rather than edges, which is equivalent for a linear scale.
        return new RectangleF((float) EmuToPointsExact((double) value.Left), (float) EmuToPointsExact((double) value.Top), (float) EmuToPointsExact((double) value.Width), (float) EmuToPointsExact((double) value.Height));
    }

    public static double PixelsToEmu(int value)
    {
        // Returns a double, but the value is already rounded to a whole EMU. Example: 96 pixels
        // gives 72 points, or 914400 EMUs.
        return PointsToEmuRounded(PixelsToPoints(value));
    }

    public static double ScaleToEmu(int value, double dpi)
    {
        return PointsToEmuRounded(ScaleToPoints(value, dpi));
    }

    public static RectangleF ScaleRectangle(RectangleF value, double dpi)
    {
        // Each edge is truncated to an int before conversion, so fractional pixels are dropped.
        return RectangleF.FromLTRB((float) ScaleToEmu((int) value.Left, dpi), (float) ScaleToEmu((int) value.Top, dpi), (float) ScaleToEmu((int) value.Right, dpi), (float) ScaleToEmu((int) value.Bottom, dpi));
    }

    public static RectangleF RectangleToEmu(RectangleF value)
    {
        // Treats the input as pixels at 96 dpi and truncates each component to an int first.
        return new RectangleF((float) PixelsToEmu((int) value.Left), (float) PixelsToEmu((int) value.Top), (float) PixelsToEmu((int) value.Width), (float) PixelsToEmu((int) value.Height));
    }

    public static double EmuToInches(int value)
    {
        return ((value) / 914400.0);
    }

    public static float EmuToPixelsFloat(int value)
    {
        // Uses 12700 EMUs per point, then converts points to pixels at 96 dpi, so 12700 gives
        // about 1.333.
        return (float) PointsToPixelsDefault((value) / 12700.0);
    }

    public static RectangleF RectangleEmuToPixels(RectangleF value)
    {
        return RectangleF.FromLTRB(EmuToPixelsFloat((int) value.Left), EmuToPixelsFloat((int) value.Top), EmuToPixelsFloat((int) value.Right), EmuToPixelsFloat((int) value.Bottom));
    }

    public static double AngleUnitsToTenthDegrees(int value)
    {
        // Divides by the same value as EMUPointRatio.
        return ((value) / 36000.00000000001);
    }

    public static int ScaledPointsRounded(double point, double dpi)
    {
        // Divides by 72000, the OpcPointScale value, so IntToPixelsRounded maps 72000 to 96
        // pixels.
        return MathUtil.RoundToInt((dpi * point) / 72000.0);
    }

    public static int IntToPixelsRounded(int value)
    {
        return ScaledPointsRounded(value, 96.0);
    }

    public static int ThousandthsRounded(double value)
    {
        // Pairs with ThousandthsToFloat. Values are stored as integer thousandths, so precision is
        // 0.001: 1.25 becomes 1250 and converts back to 1.25. The Rectangle, Point and Size
        // helpers below apply this pair to each component.
        return MathUtil.RoundToInt(value * 1000.0);
    }

    public static float ThousandthsToFloat(int value)
    {
        return ((value) / 1000f);
    }

    public static int ScaleByFifty(int value)
    {
        return (value * 50);
    }

    public static int UnscaleByFifty(int value)
    {
        // Integer division truncates toward zero, so 99 gives 1 and -99 gives -1. ScaleByFifty
        // therefore does not restore values that were not multiples of 50.
        return (value / 50);
    }

    public static int HalfThousandRounded(double value)
    {
        return MathUtil.RoundToInt(value * 500.0);
    }

    public static float HalfThousandToFloat(int value)
    {
        return ((value) / 500f);
    }

    public static RectangleF RectangleToRectangleF(Rectangle value)
    {
        return new RectangleF(ThousandthsToFloat(value.X), ThousandthsToFloat(value.Y), ThousandthsToFloat(value.Width), ThousandthsToFloat(value.Height));
    }

    public static PointF PointToPointF(Point value)
    {
        return new PointF(ThousandthsToFloat(value.X), ThousandthsToFloat(value.Y));
    }

    public static SizeF SizeToSizeF(Size value)
    {
        return new SizeF(ThousandthsToFloat(value.Width), ThousandthsToFloat(value.Height));
    }

    public static Rectangle RectangleFToRectangle(RectangleF value)
    {
        return new Rectangle(ThousandthsRounded((double) value.X), ThousandthsRounded((double) value.Y), ThousandthsRounded((double) value.Width), ThousandthsRounded((double) value.Height));
    }

    public static Point PointFToPoint(PointF value)
    {
        return new Point(ThousandthsRounded((double) value.X), ThousandthsRounded((double) value.Y));
    }

    public static float ThousandthsPerPicaToFloat(int value)
    {
        // Converts from thousandths first, then divides by 12, so 12000 gives 1.
        return (((value) / 1000f) / 12f);
    }

    public static ArgbColor CopyOrSame(ArgbColor value)
    {
        // A non-empty color is rebuilt from only its Red, Green and Blue values; an empty one is
        // returned unchanged.
        if (!value.IsEmpty)
        {
            return new ArgbColor(value.Red, value.Green, value.Blue);
        }
        return value;
    }

    public static double FixedPointToDouble(int value)
    {
        return ((value) / 65536.0);
    }

    public static int DoubleToFixedPoint(double value)
    {
        // Clamped so that the product with 65536 fits in an int. Example: 1.5 becomes 98304, and
        // 40000 is clamped to the maximum.
        if (value < -32768.99998474121)
        {
            value = -32768.99998474121;
        }
        else if (value > 32767.99998474121)
        {
            value = 32767.99998474121;
        }
        return MathUtil.RoundToInt(value * 65536.0);
    }

    public static double DegreesFromAngleUnits(double value)
    {
        // Divides by 60000 and passes the result to MathUtil.ToRadians; DegreesToAngleUnits goes
        // the other way through MathUtil.ToDegrees. The Exact variants below skip the MathUtil
        // step and only scale by 60000.
        return MathUtil.ToRadians(value / 60000.0);
    }

    public static double DegreesToAngleUnits(double value)
    {
        return (MathUtil.ToDegrees(value) * 60000.0);
    }

    public static double DegreesToAngleUnitsExact(double value)
    {
        return (value * 60000.0);
    }

    public static double AngleUnitsToDegreesExact(double value)
    {
        return (value / 60000.0);
    }
}
