/*
 * Provides static conversions among points, pixels, inches, millimeters, twips, EMUs, 16.16
 * fixed-point values, thousandth-scaled integers and angle units. Pixel conversions multiply or
 * divide by 72 points per inch against a DPI, which is 96 in the overloads that take none. EMU
 * conversions use 12700 per point and twip conversions use 20 per point. Integer results come from
 * passing the double to MathUtil2.ajqz. The rectangle helpers convert each edge, or the position
 * and size, one value at a time. The only state is two public static float fields set by the
 * static constructor, and no method here reads them.
 */
using System;
internal class UnitConverter
{
    /// <summary>
    /// Equals 32768 minus 1/65536, so DoubleToFixed multiplies it by 65536 to get 2147483647, which
    /// is int.MaxValue.
    /// </summary>
    public const double FixedMaxValue = 32767.99998474121;
    public const double FixedMinValue = -32768.99998474121;
    public const double MillimetersPerInch = 25.4;
    public const double PointsPerInch = 72d;
    public const float PointsPerCm = 0.71999997f;
    public const float PointsPerMmScaled = 0.072000004f;
    /// <summary>
    /// Equals 72 / 25.4.
    /// </summary>
    private const double PointsPerMillimeter = 2.834645669291339;
    public const float PointsPerTenthMillimeter = 0.28346458f;
    public const float PointsPerHundredthMillimeter = 0.028346457f;
    public const float PointsPerThousandthMillimeter = 0.0028346458f;
    private const double PointsPerCentimeter = 28.34645669291339;
    private const double PointsPerPica = 12d;
    public const double TwipsPerPoint = 20d;
    public const double TwipsPerInch = 1440d;
    /// <summary>
    /// Equals 1440 / 25.4.
    /// </summary>
    private const double TwipsPerMillimeter = 56.69291338582678;
    private const double Units240PerInch = 240d;
    public const double Tolerance = 0.05;
    public const double EmusPerPoint = 12700d;
    /// <summary>
    /// Equals 12700 × 72, and EmusPerMillimeter below is this divided by 25.4.
    /// </summary>
    private const double EmusPerInch = 914400d;
    private const double EmusPerMillimeter = 36000.00000000001;
    /// <summary>
    /// Equals 12700 / 20.
    /// </summary>
    private const double EmusPerTwip = 635d;
    public const int MillesimalFactor = 1000;
    private const int ThousandthPointsPerInch = 72000;
    public const int FiftiethsFactor = 50;
    private const int HalfThousandFactor = 500;
    public const double ScaledUnitFactor = 1584d;
    public const double EmusPerDeviceUnit = 2.01168E+07;
    /// <summary>
    /// Equals 72 / 96.
    /// </summary>
    public const double PixelsToPointsRatio = 0.75;
    public const int UnitsPerSpan = 31680;
    public const int DefaultLeading = 15;
    public const int ThousandthUnitsPerCubit = 1584000;
    public const double AngleUnitsPerDegree = 60000d;
    public static float PixelsPerPoint;
    public static float PointsPerPixel;
    /// <summary>
    /// The private constructor stops instances, so the class is used only through its static
    /// members.
    /// </summary>
    private UnitConverter()
    {
    }
    /// <summary>
    /// Example: 72 points give 96 pixels.
    /// </summary>
    public static double PointsToPixels(double A_0)
    {

        return UnitConverter.ScalePointsByDpi(A_0, 96d);
    }
    /// <summary>
    /// Divides by 72 first to get inches, then multiplies by the DPI in A_1.
    /// </summary>
    public static double ScalePointsByDpi(double A_0, double A_1)
    {

        return A_0 / 72d * A_1;
    }
    public static int PointsToPixelsInt(double A_0)
    {

        return MathUtil2.ajqz(UnitConverter.PointsToPixels(A_0));
    }
    public static int ScalePointsByDpiInt(double A_0, double A_1)
    {

        return MathUtil2.ajqz(UnitConverter.ScalePointsByDpi(A_0, A_1));
    }
    /// <summary>
    /// Rounds up and then raises the result to at least 1. Example: 0.1 pt at 96 DPI gives about
    /// 0.133 and becomes 1; zero and negative sizes also become 1.
    /// </summary>
    public static int ScalePointsToMinPixel(double A_0, double A_1)
    {

        return System.Math.Max((int)System.Math.Ceiling(UnitConverter.ScalePointsByDpi(A_0, A_1)), 1);
    }
    /// <summary>
    /// Zoom and resolution must both be positive or ArgumentOutOfRangeException is thrown. The zoom
    /// is applied in float before the DPI scaling. Example: 100×50 pt at zoom 2 and 72 DPI gives
    /// 200×100 before MathUtil2.ajqz.
    /// </summary>
    public static System.Drawing.Size ScaleSize(System.Drawing.SizeF A_0, float A_1, double A_2)
    {
        if (A_1 <= 0f)
        {
            throw new System.ArgumentOutOfRangeException("zoom");
        }
        if (A_2 <= 0.0)
        {
            throw new System.ArgumentOutOfRangeException("resolution");
        }
        return new System.Drawing.Size(UnitConverter.ScalePointsByDpiInt((double)(A_0.Width * A_1), A_2), UnitConverter.ScalePointsByDpiInt((double)(A_0.Height * A_1), A_2));
    }
    /// <summary>
    /// Divides by the same value as PointsPerThousandthMillimeter. Example: 1 point gives about
    /// 352.78.
    /// </summary>
    public static double ScaleToHundredthsMm(double A_0)
    {

        return A_0 / 0.002834645882776876;
    }
    public static int ScaleToHundredthsMmInt(double A_0)
    {

        return MathUtil2.ajqz(UnitConverter.ScaleToHundredthsMm(A_0));
    }
    public static double PixelsToPoints(double A_0)
    {

        return UnitConverter.PixelsToPointsAtDpi(A_0, 96d);
    }
    /// <summary>
    /// Converts the four edges and rebuilds the rectangle with FromLTRB, so width and height come
    /// from the converted edges.
    /// </summary>
    public static System.Drawing.RectangleF PixelsToPointsRect(System.Drawing.RectangleF A_0)
    {

        return System.Drawing.RectangleF.FromLTRB((float)UnitConverter.PixelsToPoints((double)A_0.Left), (float)UnitConverter.PixelsToPoints((double)A_0.Top), (float)UnitConverter.PixelsToPoints((double)A_0.Right), (float)UnitConverter.PixelsToPoints((double)A_0.Bottom));
    }
    public static double PixelsToPointsAtDpi(double A_0, double A_1)
    {

        return A_0 / A_1 * 72d;
    }
    /// <summary>
    /// Example: 96 px at 96 DPI gives 1440 twips.
    /// </summary>
    public static int PixelsToTwipsAtDpi(double A_0, double A_1)
    {

        return MathUtil2.ajqz(A_0 / A_1 * 1440d);
    }
    /// <summary>
    /// Multiplies before it divides, so A_0 × A_2 / A_1. A zero A_1 gives an infinite or NaN double
    /// to MathUtil2.ajqz.
    /// </summary>
    public static int ScaleProportion(double A_0, double A_1, double A_2)
    {

        return MathUtil2.ajqz(A_0 * A_2 / A_1);
    }
    public static double InchesToPoints(double A_0)
    {

        return A_0 * 72d;
    }
    public static double PointsToInches(double A_0)
    {

        return A_0 / 72d;
    }
    public static double MillimetersToPoints(double A_0)
    {

        return A_0 * 2.834645669291339;
    }
    public static int CentimetersToTwips(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 56.69291338582678);
    }
    public static int MillimetersToPixelsInt(double A_0)
    {

        return MathUtil2.ajqz(UnitConverter.MillimetersToPixels(A_0));
    }
    public static double MillimetersToPixels(double A_0)
    {

        return UnitConverter.MillimetersToPixelsAtDpi(A_0, 96d);
    }
    /// <summary>
    /// Example: 25.4 mm at 96 DPI gives 96.
    /// </summary>
    public static double MillimetersToPixelsAtDpi(double A_0, double A_1)
    {

        return A_0 * A_1 / 25.4;
    }
    public static double InchesToPixels(double A_0)
    {

        return UnitConverter.ScaleByFactor(A_0, 96d);
    }
    public static double ScaleByFactor(double A_0, double A_1)
    {

        return A_0 * A_1;
    }
    public static double CentimetersToPoints(double A_0)
    {

        return A_0 * 28.34645669291339;
    }
    public static double PicasToPoints(double A_0)
    {

        return A_0 * 12d;
    }
    /// <summary>
    /// Example: 50 gives 120.
    /// </summary>
    public static int PercentToUnits240(int A_0)
    {

        return MathUtil2.ajqz((double)A_0 * 240d / 100d);
    }
    public static double PointsToPicasExact(double A_0)
    {

        return A_0 / 12d;
    }
    /// <summary>
    /// Example: 10.5 pt gives 21 half points, and HalfPointsToPoints turns 21 back into 10.5.
    /// </summary>
    public static int PointsToHalfPoints(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 2d);
    }
    public static double HalfPointsToPoints(int A_0)
    {

        return (double)A_0 / 2d;
    }
    public static int PointsToEighths(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 8d);
    }
    public static double EighthsToPoints(int A_0)
    {

        return (double)A_0 / 8d;
    }
    public static int ScaleByTwoAndHalf(int A_0)
    {

        return MathUtil2.ajqz((double)A_0 * 2.5);
    }
    /// <summary>
    /// Example: 12 pt gives 240.
    /// </summary>
    public static int PointsToTwips(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 20d);
    }
    public static double TwipsToPoints(int A_0)
    {

        return (double)A_0 / 20d;
    }
    public static double TwipsToPointsDouble(double A_0)
    {

        return A_0 / 20d;
    }
    public static double TwipsToCentimeters(int A_0)
    {

        return (double)A_0 / 56.69291338582678;
    }
    public static double Units240ToInches(int A_0)
    {

        return (double)A_0 / 240d;
    }
    /// <summary>
    /// Reads A_0 as twips, turns it into points and then into 96-DPI pixels. Example: 1440 gives 72
    /// pt and then 96.
    /// </summary>
    public static int PointsToPicas(int A_0)
    {

        return UnitConverter.PointsToPixelsInt(UnitConverter.TwipsToPoints(A_0));
    }
    public static int InchesToTwips(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 1440d);
    }
    /// <summary>
    /// Example: 12700 EMU gives 20 twips.
    /// </summary>
    public static int EmuToTwips(int A_0)
    {

        return MathUtil2.ajqz((double)A_0 / 635.0);
    }
    public static int TwipsToEmu(int A_0)
    {

        return MathUtil2.ajqz((double)A_0 * 635.0);
    }
    public static int PointsToEmu(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 12700d);
    }
    public static System.Drawing.RectangleF RectanglePointsToEmu(System.Drawing.RectangleF A_0)
    {

        return System.Drawing.RectangleF.FromLTRB((float)UnitConverter.PointsToEmu((double)A_0.Left), (float)UnitConverter.PointsToEmu((double)A_0.Top), (float)UnitConverter.PointsToEmu((double)A_0.Right), (float)UnitConverter.PointsToEmu((double)A_0.Bottom));
    }
    public static double IntEmuToPoints(int A_0)
    {

        return (double)A_0 / 12700d;
    }
    public static double EmuToPoints(double A_0)
    {

        return A_0 / 12700d;
    }
    public static System.Drawing.RectangleF RectangleEmuToPoints(System.Drawing.RectangleF A_0)
    {

        return new System.Drawing.RectangleF((float)UnitConverter.EmuToPoints((double)A_0.Left), (float)UnitConverter.EmuToPoints((double)A_0.Top), (float)UnitConverter.EmuToPoints((double)A_0.Width), (float)UnitConverter.EmuToPoints((double)A_0.Height));
    }
    /// <summary>
    /// Example: 96 px gives 72 pt and then 914400 EMU. The value is already an integer from
    /// PointsToEmu and is only widened to double.
    /// </summary>
    public static double PixelsToEmu(int A_0)
    {

        return UnitConverter.PointsToEmu(UnitConverter.PixelsToPoints((double)A_0));
    }
    public static double PixelsToEmuAtDpi(int A_0, double A_1)
    {

        return UnitConverter.PointsToEmu(UnitConverter.PixelsToPointsAtDpi((double)A_0, A_1));
    }
    /// <summary>
    /// Each edge is cast to int before conversion, so fractional pixels are dropped toward zero
    /// before scaling.
    /// </summary>
    public static System.Drawing.RectangleF ScaleRectangleByDpi(System.Drawing.RectangleF A_0, double A_1)
    {

        return System.Drawing.RectangleF.FromLTRB((float)UnitConverter.PixelsToEmuAtDpi((int)A_0.Left, A_1), (float)UnitConverter.PixelsToEmuAtDpi((int)A_0.Top, A_1), (float)UnitConverter.PixelsToEmuAtDpi((int)A_0.Right, A_1), (float)UnitConverter.PixelsToEmuAtDpi((int)A_0.Bottom, A_1));
    }
    /// <summary>
    /// Unlike ScaleRectangleByDpi, this converts position and size rather than edges, each
    /// truncated to int at 96 DPI.
    /// </summary>
    public static System.Drawing.RectangleF RectangleToEmuPixels(System.Drawing.RectangleF A_0)
    {

        return new System.Drawing.RectangleF((float)UnitConverter.PixelsToEmu((int)A_0.Left), (float)UnitConverter.PixelsToEmu((int)A_0.Top), (float)UnitConverter.PixelsToEmu((int)A_0.Width), (float)UnitConverter.PixelsToEmu((int)A_0.Height));
    }
    public static double EmuToInches(int A_0)
    {

        return (double)A_0 / 914400d;
    }
    /// <summary>
    /// Example: 12700 EMU gives 1 pt and then about 1.333 px.
    /// </summary>
    public static float EmuToPixels(int A_0)
    {

        return (float)UnitConverter.PointsToPixels((double)A_0 / 12700d);
    }
    public static System.Drawing.RectangleF RectangleEmuToPixels(System.Drawing.RectangleF A_0)
    {

        return System.Drawing.RectangleF.FromLTRB(UnitConverter.EmuToPixels((int)A_0.Left), UnitConverter.EmuToPixels((int)A_0.Top), UnitConverter.EmuToPixels((int)A_0.Right), UnitConverter.EmuToPixels((int)A_0.Bottom));
    }
    public static double UnitsToDegrees(int A_0)
    {

        return (double)A_0 / 36000.00000000001;
    }
    /// <summary>
    /// Computes A_1 × A_0 / 72000; PixelsToScaledInt passes its value as A_0 with 96 as A_1.
    /// Example: 72000 gives 96.
    /// </summary>
    public static int ScalePointsToThousandths(double A_0, double A_1)
    {

        return MathUtil2.ajqz(A_1 * A_0 / 72000d);
    }
    public static int PixelsToScaledInt(int A_0)
    {

        return UnitConverter.ScalePointsToThousandths((double)A_0, 96d);
    }
    /// <summary>
    /// Used with ThousandthsToFloat to move between float units and integers counting thousandths.
    /// Example: 1.5 gives 1500, and 1500 gives back 1.5.
    /// </summary>
    public static int ScaleByThousand(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 1000d);
    }
    public static float ThousandthsToFloat(int A_0)
    {

        return (float)A_0 / 1000f;
    }
    public static int FiftiethsScale(int A_0)
    {

        return A_0 * 50;
    }
    /// <summary>
    /// Integer division truncates toward zero: 75 gives 1 and −75 gives −1.
    /// </summary>
    public static int FiftiethsToUnits(int A_0)
    {

        return A_0 / 50;
    }
    public static int ScaleByHalfThousand(double A_0)
    {

        return MathUtil2.ajqz(A_0 * 500d);
    }
    public static float HalfThousandsToFloat(int A_0)
    {

        return (float)A_0 / 500f;
    }
    public static System.Drawing.RectangleF RectangleToRectangleF(System.Drawing.Rectangle A_0)
    {

        return new System.Drawing.RectangleF(UnitConverter.ThousandthsToFloat(A_0.X), UnitConverter.ThousandthsToFloat(A_0.Y), UnitConverter.ThousandthsToFloat(A_0.Width), UnitConverter.ThousandthsToFloat(A_0.Height));
    }
    public static System.Drawing.PointF PointToPointF(System.Drawing.Point A_0)
    {

        return new System.Drawing.PointF(UnitConverter.ThousandthsToFloat(A_0.X), UnitConverter.ThousandthsToFloat(A_0.Y));
    }
    public static System.Drawing.SizeF SizeToSizeF(System.Drawing.Size A_0)
    {

        return new System.Drawing.SizeF((float)UnitConverter.ThousandthsToFloat(A_0.Width), (float)UnitConverter.ThousandthsToFloat(A_0.Height));
    }
    public static System.Drawing.Rectangle RectangleFToRectangle(System.Drawing.RectangleF A_0)
    {

        return new System.Drawing.Rectangle(UnitConverter.ScaleByThousand((double)A_0.X), UnitConverter.ScaleByThousand((double)A_0.Y), UnitConverter.ScaleByThousand((double)A_0.Width), UnitConverter.ScaleByThousand((double)A_0.Height));
    }
    public static System.Drawing.Point PointFToPoint(System.Drawing.PointF A_0)
    {

        return new System.Drawing.Point(UnitConverter.ScaleByThousand((double)A_0.X), UnitConverter.ScaleByThousand((double)A_0.Y));
    }
    /// <summary>
    /// Example: 12000 gives 1.
    /// </summary>
    public static float ThousandthsToPicas(int A_0)
    {

        return (float)A_0 / 1000f / 12f;
    }
    /// <summary>
    /// When abhh returns true the colour is returned as is. Otherwise a new ArgbColor is built from
    /// abhe, abhf and abhg.
    /// </summary>
    public static ArgbColor EnsureValid(ArgbColor A_0)
    {
        ArgbColor result;
        if (A_0.abhh())
        {
            result = A_0;
        }
        else
        {
            result = new ArgbColor(A_0.abhe(), A_0.abhf(), A_0.abhg());
        }
        return result;
    }
    /// <summary>
    /// The value is 16.16 fixed point: 65536 gives 1.0 and 98304 gives 1.5.
    /// </summary>
    public static double FixedToDouble(int A_0)
    {

        return (double)A_0 / 65536d;
    }
    /// <summary>
    /// Values above FixedMaxValue are clamped before scaling, so the upper end is exactly
    /// int.MaxValue. Example: 1.5 gives 98304.
    /// </summary>
    public static int DoubleToFixed(double A_0)
    {
        if (A_0 > 32767.99998474121)
        {
            A_0 = 32767.99998474121;
        }
        else
        {
            if (A_0 < -32768.99998474121)
            {
                A_0 = -32768.99998474121;
            }
        }
        return MathUtil2.ajqz(A_0 * 65536d);
    }
    /// <summary>
    /// Divides by 60000 and then passes the quotient to MathUtil2.ajqw, whereas AngleUnitsToDegrees
    /// returns the plain quotient.
    /// </summary>
    public static double SixtyThousandthsToDegrees(double A_0)
    {

        return MathUtil2.ajqw(A_0 / 60000d);
    }
    /// <summary>
    /// Applies MathUtil2.ajqx before multiplying by 60000, not after.
    /// </summary>
    public static double RoundToAngleUnits(double A_0)
    {

        return (double)MathUtil2.ajqx(A_0) * 60000d;
    }
    /// <summary>
    /// Example: 90 gives 5,400,000.
    /// </summary>
    public static double DegreesToAngleUnits(double A_0)
    {

        return A_0 * 60000d;
    }
    public static double AngleUnitsToDegrees(double A_0)
    {

        return A_0 / 60000d;
    }
    static UnitConverter()
    {

        // Equals 96 / 72. PointsPerPixel is its reciprocal, computed in double and cast to float,
        // about 0.75. Both are public writable fields.
        UnitConverter.PixelsPerPoint = 1.3333334f;
        UnitConverter.PointsPerPixel = (float)(1d / (double)UnitConverter.PixelsPerPoint);

    }
}
