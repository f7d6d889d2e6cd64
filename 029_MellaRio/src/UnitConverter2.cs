/*
 * Static helpers convert lengths between points, pixels, twips, EMUs and integer-scaled units,
 * with 72 points to the inch. The device methods go through PointsToPixels or PixelsToPoints at
 * ImageHelper.DefaultDpi. The Int variants round through ByteUtil.RoundToInt32, while most other
 * integer results truncate with a cast. The thousandths helpers move System.Drawing structures
 * between float coordinates and integers scaled by 1000. ClampToFixed produces a 16.16 fixed-point
 * integer. The private constructor prevents instances.
 */
using System;
using System.Drawing;

/// <summary>   
/// Define some unit conversions.
/// </summary>  
internal class UnitConverter2
{
    /// <summary>
    /// This is 32768 minus 1/65536, so multiplying it by 65536 gives exactly 2147483647, and
    /// FixedMinValue times 65536 gives -2147483648; both stay within int range.
    /// </summary>
    public const double FixedMaxValue = 32767.99998474121;
    public const double FixedMinValue = -32768.0;
    public const double MillimetersPerInch = 25.4;
    private const double PointsPerInch = 72d;
    public const float PointsPerTenthInch = 0.71999997f;
    public const float PointsPerThousandth = 0.072000004f;
    public const double MillimetersPerInchAlt = 25.4;
    /// <summary>
    /// 72 points per inch divided by 25.4 millimetres per inch.
    /// </summary>
    private const double PointsPerMillimeter = 2.834645669291339;
    private const double PointsPerMillimeterAlt = 2.834645669291339;
    public const float CentimetersPerPoint = 0.28346458f;
    public const float DecimetersPerPoint = 0.028346457f;
    public const float MillimetersPerPoint = 0.0028346458f;
    public const float CentimetersPerPointAlt = 0.28346458f;
    public const float DecimetersPerPointAlt = 0.028346457f;
    public const float PointsPerTenthInchFloat = 0.71999997f;
    public const float PointsPerThousandthFloat = 0.072000004f;
    private const double PointsPerCentimeter = 28.34645669291339;
    private const double PointsPerPica = 12d;
    public const double TwipsPerPoint = 20d;
    /// <summary>
    /// 20 twips per point times 72 points per inch.
    /// </summary>
    private const double TwipsPerInch = 1440d;
    /// <summary>
    /// 1440 twips per inch divided by 25.4.
    /// </summary>
    private const double TwipsPerMillimeter = 56.69291338582678;
    private const double UnitsPerInch240 = 240d;
    public const float MinimumLineWidth = 0.05f;
    public const double MinimumLineWidthDouble = 0.05;
    public const double EmusPerPoint = 12700d;
    /// <summary>
    /// 12700 EMUs per point times 72, with EmusPerMillimeter equal to this divided by 25.4 and
    /// EmusPerTwip equal to 12700 divided by 20.
    /// </summary>
    private const double EmusPerInch = 914400d;
    private const double EmusPerMillimeter = 36000.00000000001;
    private const double EmusPerTwip = 635d;
    public const int ThousandthsPerUnit = 1000;
    /// <summary>
    /// 72 points per inch times the 1000 of ThousandthsPerUnit.
    /// </summary>
    private const int ScaledPointsPerInch = 72000;
    public const int FiftiethsPerUnit = 50;
    private const int HalfThousandthsPerUnit = 500;
    public const double PixelsPerInchBase = 1584d;
    public const int PixelsPerInchScaled = 1584000;

    private UnitConverter2()
    {
    }

    public static double PointsToDevice(double points)
    {
        return PointsToPixels(points, ImageHelper.DefaultDpi);
    }

    public static double PointsToPixels(double points, double dpi)
    {
        // Example: 36 points at 96 dpi is 0.5 inch, which gives 48 pixels.
        return points / 72d * dpi;
    }

    public static int PointsToDeviceInt(double points)
    {
        return ByteUtil.RoundToInt32(PointsToDevice(points));
    }

    public static int PointsToPixelsInt(double points, double dpi)
    {
        return ByteUtil.RoundToInt32(PointsToPixels(points, dpi));
    }

    public static int PointsToPixelsCeiling(double points, double dpi)
    {
        // Rounds up and never returns less than 1. For example, 0.1 point at 96 dpi gives 0.133,
        // which becomes 1, and zero or negative input also returns 1.
        return Math.Max((int)Math.Ceiling(PointsToPixels(points, dpi)), 1);
    }

    public static double PointsToHundredths(double points)
    {
        return points / 0.002834645882776876;
    }

    public static int PointsToHundredthsInt(double points)
    {
        return ByteUtil.RoundToInt32(PointsToHundredths(points));
    }

    public static double DeviceToPoints(double pixels)
    {
        return PixelsToPoints(pixels, ImageHelper.DefaultDpi);
    }

    public static double PixelsToPoints(double pixels, double dpi)
    {
        return pixels / dpi * 72d;
    }

    public static int PixelsToTwips(double pixels, double dpi)
    {
        // Truncates toward zero: 48 pixels at 96 dpi give 720.
        return (int)(pixels / dpi * 1440d);
    }

    public static int ScaleToInt(double value, double divisor, double multiplier)
    {
        // Multiplies before dividing, then truncates the quotient.
        return (int)(value * multiplier / divisor);
    }

    public static double InchesToPoints(double inches)
    {
        return inches * 72d;
    }

    public static double CentimetersToPoints(double value)
    {
        return value * 2.834645669291339;
    }

    public static double PointsToInches(double points)
    {
        return points / 72d;
    }

    public static double MillimetersToPoints(double millimeters)
    {
        return millimeters * 2.834645669291339;
    }

    public static int PointsToTwips(double value)
    {
        // Multiplies by the TwipsPerMillimeter value and truncates, so 10 gives 566.
        return (int)(value * 56.69291338582678);
    }

    public static int MillimetersToDevice(double millimeters)
    {
        return ByteUtil.RoundToInt32(millimeters * ImageHelper.DefaultDpi / 25.4);
    }

    public static double CentimetersToPointsAlt(double centimeters)
    {
        return centimeters * 28.34645669291339;
    }

    public static double PicasToPoints(double picas)
    {
        return picas * 12d;
    }

    public static int PercentToScale(int percent)
    {
        // Scales by 240/100 and truncates, so 50 gives 120 and 3 gives 7.
        return (int)(percent * 240d / 100d);
    }

    public static double PointsToPicas(double points)
    {
        return points / 12d;
    }

    public static int PointsToHalfPoints(double points)
    {
        return (int)(points * 2d);
    }

    public static double HalfPointsToPoints(int halfPoints)
    {
        return halfPoints / 2d;
    }

    public static int PointsToEighths(double points)
    {
        return (int)(points * 8d);
    }

    public static double EighthsToPoints(int eighths)
    {
        return eighths / 8d;
    }

    public static int ScaleByTwoAndHalf(int value)
    {
        // Truncates, so 3 gives 7.
        return (int)(value * 2.5);
    }

    public static int PointsToTwentieths(double points)
    {
        // Rounds, unlike PointsToHalfPoints and PointsToEighths, which truncate.
        return ByteUtil.RoundToInt32(points * 20d);
    }

    public static double TwentiethsToPoints(int twentieths)
    {
        return twentieths / 20d;
    }

    public static double TwipsToPointsDouble(double twips)
    {
        return twips / 20d;
    }

    public static double TwipsToCentimeters(int value)
    {
        return value / 56.69291338582678;
    }

    public static double PercentToPoints(int value)
    {
        return value / 240d;
    }

    public static int TwentiethsToPointsInt(int twentieths)
    {
        // Converts to points first, then to rounded device pixels at DefaultDpi.
        return PointsToDeviceInt(TwentiethsToPoints(twentieths));
    }

    public static int CentimetersToTwips(double value)
    {
        return (int)(value * 1440d);
    }

    public static int TwipsToEmus(int value)
    {
        // Integer division by 635 truncates, so 1000 gives 1.
        return value / 635;
    }

    public static int EmusFromTwips(int value)
    {
        // Multiplies by 635, so 2 gives 1270.
        return (int)(value * 635d);
    }

    public static int PointsToEmu(double points)
    {
        return ByteUtil.RoundToInt32(points * 12700d);
    }

    public static double EmuToPoints(int emus)
    {
        return emus / 12700d;
    }

    public static double EmuToInches(int emus)
    {
        return emus / 914400d;
    }

    public static float EmuToCentimetersFloat(int emus)
    {
        // Converts EMUs to points and then to device pixels at DefaultDpi, so 12700 gives
        // DefaultDpi / 72.
        return (float)PointsToDevice(emus / 12700d);
    }

    public static double EmuToInchesPrecise(int emus)
    {
        // Divides by the EmusPerMillimeter value, 36000.
        return emus / 36000.00000000001;
    }

    public static float FloatPointsScale(float value, float dpi)
    {
        // Treats value as thousandths of a point: 72000 at 96 dpi gives 96.
        return dpi * value / 72000f;
    }

    public static double PixelsToPointsDefault(int value)
    {
        // Uses a fixed 96 dpi, so 96 gives 72000.
        return DivideToPoints(value, 96f);
    }

    public static float DivideToPoints(float value, float dpi)
    {
        return value / dpi * 72000f;
    }

    public static float FloatPixelsToPoints(float pixels)
    {
        return pixels / 96f * 72000f;
    }

    public static Size ScaleSize(Size size, float dpi)
    {
        // Each dimension is truncated by the cast after scaling.
        return new Size((int)DivideToPoints(size.Width, dpi), (int)DivideToPoints(size.Height, dpi));
    }

    public static Size SizeToPoints(Size size)
    {
        return new Size((int)DivideToPoints(size.Width, 96f), (int)DivideToPoints(size.Height, 96f));
    }

    public static int FloatToThousandths(float value)
    {
        // Truncates toward zero after scaling by 1000, so 2.5 gives 2500.
        return (int)(value * 1000f);
    }

    public static float ThousandthsToFloat(int value)
    {
        return value / 1000f;
    }

    public static int FloatToFiftieths(float value)
    {
        return (int)(value * 50f);
    }

    public static float FiftiethsToFloat(int value)
    {
        return value / 50f;
    }

    public static int FloatToHalfThousandths(float value)
    {
        return (int)(value * 500f);
    }

    public static float HalfThousandthsToFloat(int value)
    {
        return value / 500f;
    }

    public static RectangleF RectangleToRectangleF(Rectangle rect)
    {
        // Every component is divided by 1000; RectangleFToRectangle reverses this, but it
        // truncates.
        return new RectangleF(ThousandthsToFloat(rect.X), ThousandthsToFloat(rect.Y), ThousandthsToFloat(rect.Width), ThousandthsToFloat(rect.Height));
    }

    public static PointF PointToPointF(Point point)
    {
        return new PointF(ThousandthsToFloat(point.X), ThousandthsToFloat(point.Y));
    }

    public static SizeF SizeToSizeF(Size size)
    {
        return new SizeF(ThousandthsToFloat(size.Width), ThousandthsToFloat(size.Height));
    }

    public static Rectangle RectangleFToRectangle(RectangleF rect)
    {
        return new Rectangle(FloatToThousandths(rect.X), FloatToThousandths(rect.Y), FloatToThousandths(rect.Width), FloatToThousandths(rect.Height));
    }

    public static Point PointFToPoint(PointF point)
    {
        return new Point(FloatToThousandths(point.X), FloatToThousandths(point.Y));
    }

    public static float IntToTwelfths(int value)
    {
        // Divides by 1000 and then by 12, so 12000 gives 1.
        return value / 1000f / 12f;
    }

    public static Color OpaqueColor(Color color)
    {
        // Keeps the red, green and blue channels and forces alpha to 255.
        return Color.FromArgb(255, color.R, color.G, color.B);
    }

    public static double IntToUnitFraction(int value)
    {
        // Reads the integer as 16.16 fixed-point: 65536 gives 1.0 and 32768 gives 0.5.
        return value / 65536d;
    }

    public static int ClampToFixed(double value)
    {
        // Clamping before scaling keeps value * 65536 within int range, from -2147483648 up to
        // 2147483647.
        if (value > FixedMaxValue)
        {
            value = FixedMaxValue;
        }
        else if (value < FixedMinValue)
        {
            value = FixedMinValue;
        }
        return ByteUtil.RoundToInt32(value * 65536d);
    }
}
