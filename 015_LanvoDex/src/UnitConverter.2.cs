/*
 * Converts lengths between points and inches, millimeters, centimeters, picas, twips, EMUs and
 * device pixels at a given dpi. It also handles scaled integer forms, 16.16 fixed-point numbers
 * and angle units. All members are static, and the only state is two public ratio fields set by
 * the static constructor. Many conversions chain through points; for example, pixel-to-EMU first
 * turns pixels into points at 96 dpi and then points into EMUs. Integer results are rounded
 * through MathHelper.RoundToInt, and the rectangle helpers apply the scalar methods to each edge
 * or to origin and size.
 */
using System;
using System.Drawing;

	internal class UnitConverter
	{
        #region constants

        /// <summary>
        /// This is the upper clamp for DoubleToFixedPoint: 32767.99998474121 × 65536 is 2147483647,
        /// the largest int.
        /// </summary>
        public const double MaxFixedValue = 32767.99998474121;
        public const double MinFixedValue = -32768.99998474121;

        /// <summary>
        /// millimeters per inch.
        /// </summary>
        public const double MillimetersPerInch = 25.4;

        public const double PointsPerInch = 72d;

        public const float PointsPerTenthInchFactor = 0.71999997f;

        /// <summary>
        /// This is 72 / 1000 at float precision. The three millimeter fractions below are likewise
        /// 2.8346… divided by 10, 100 and 1000.
        /// </summary>
        public const float PointsPerThousandthInch = 0.072000004f;

        /// <summary>
        /// Equals 72 / 25.4. Likewise, TwipsPerMillimeter is 1440 / 25.4 and EmusPerMillimeter is
        /// 914400 / 25.4 = 36000.
        /// </summary>
        private const double PointsPerMillimeter = 2.834645669291339;

        public const float PointsPerTenthMillimeter = 0.28346458f;

        public const float PointsPerHundredthMillimeter = 0.028346457f;

        public const float PointsPerThousandthMillimeter = 0.0028346458f;

        private const double PointsPerCentimeter = 28.34645669291339;

        private const double PointsPerPica = 12d;

        public const double TwipsPerPoint = 20d;

        public const double TwipsPerInch = 1440d;

        private const double TwipsPerMillimeter = 56.69291338582678;

        private const double SpacingScale = 240d;

        public const double MinimumLineWidth = 0.05;

        /// <summary>
        /// EmusPerInch is 12700 × 72 and EmusPerTwip is 12700 / 20.
        /// </summary>
        public const double EmusPerPoint = 12700d;

        private const double EmusPerInch = 914400d;

        private const double EmusPerMillimeter = 36000.00000000001;

        private const double EmusPerTwip = 635d;

        public const int MillesimalScale = 1000;

        private const int MillipointsPerInch = 72000;

        public const int FiftyScale = 50;

        private const int FiveHundredScale = 500;

        /// <summary>
        /// 1584 is 72 × 22. EmusPerCustomUnit, TwipsPerCustomUnit and ThousandthsPerCustomUnit are
        /// that same 22 multiplied by 914400, 1440 and 72000.
        /// </summary>
        public const double CustomPageUnitsBase = 1584d;

        public const double EmusPerCustomUnit = 2.01168e+07;

        public const double PointsPerPixelRatio = 0.75;

        public const int TwipsPerCustomUnit = 31680;

        public const int DefaultDigits = 15;

        public const int ThousandthsPerCustomUnit = 1584000;

        public const double AngleUnitsPerDegree = 60000d;

        /// <summary>
        /// Both ratio fields are public and writable. The static constructor sets them before any
        /// member of the class is first used.
        /// </summary>
        public static float PixelToPointRatio;

        public static float PointToPixelRatio;

        #endregion


        /// <summary>
        /// The private constructor keeps the class from being instantiated; every member is used
        /// statically.
        /// </summary>
        private UnitConverter()
        {
        }

        /// <summary>
        /// Converts points to pixels at 96 dpi.
        /// </summary>
        public static double PointsToPixels(double points)
        {
            // At 96 dpi, 72 points give 96.
            return PointsToUnitsAtDpi(points, 96d);
        }

        /// <summary>
        /// Converts points to device units at the given dpi.
        /// </summary>
        /// <param name="points">length in points</param>
        /// <param name="dpi">the dpi of the device</param>
        public static double PointsToUnitsAtDpi(double points, double dpi)
        {
            // Computes points / 72 × dpi, so 36 points at 300 dpi give 150.
            return points / PointsPerInch * dpi;
        }

        public static int PointsToRoundedPixels(double points)
        {
            return MathHelper.RoundToInt(PointsToPixels(points));
        }

        public static int PointsToRoundedUnitsAtDpi(double points, double dpi)
        {
            return MathHelper.RoundToInt(PointsToUnitsAtDpi(points, dpi));
        }

        /// <summary>
        /// Rounds up and never returns less than 1, so 0 points or 0.1 points at 96 dpi (about 0.13
        /// units) both give 1.
        /// </summary>
        public static int PointsToCeilingUnits(double points, double dpi)
        {
            return Math.Max((int)Math.Ceiling(PointsToUnitsAtDpi(points, dpi)), 1);
        }

        /// <summary>
        /// Scale and dpi must be positive or ArgumentOutOfRangeException is thrown. For example,
        /// width 72 at scale 1.5 and 96 dpi becomes 108 points and then 144 units.
        /// </summary>
        public static Size ScaleSizeToUnits(SizeF size, float scale, double dpi)
        {
            if (scale <= 0f)
            {
                throw new ArgumentOutOfRangeException("scale");
            }
            else if (dpi <= 0)
            {
                throw new ArgumentOutOfRangeException("dpi");
            }
            return new Size(PointsToRoundedUnitsAtDpi(size.Width * scale, dpi), PointsToRoundedUnitsAtDpi(size.Height * scale, dpi));
        }

        /// <summary>
        /// Divides by 0.0028346458, so 1 gives about 352.78.
        /// </summary>
        public static double PointsFromThousandthMillimeters(double value)
        {
            return value / PointsPerThousandthMillimeter;
        }

        public static int RoundedPointsFromThousandthMillimeters(double value)
        {
            return MathHelper.RoundToInt(PointsFromThousandthMillimeters(value));
        }

        public static double PixelsToPoints(double px)
        {
            return ToPointsAtDpi(px, 96d);
        }

        /// <summary>
        /// FromLTRB converts each edge, so width and height are derived from the converted edges.
        /// At 96 dpi, 96 pixels become 72 points.
        /// </summary>
        public static RectangleF PixelRectangleToPoints(RectangleF r)
        {
            return RectangleF.FromLTRB(
                (float)PixelsToPoints(r.Left),
                (float)PixelsToPoints(r.Top),
                (float)PixelsToPoints(r.Right),
                (float)PixelsToPoints(r.Bottom)
                );
        }

        public static double ToPointsAtDpi(double value, double dpi)
        {
            return value / dpi * PointsPerInch;
        }

        /// <summary>
        /// 96 at 96 dpi gives 1440.
        /// </summary>
        public static int RoundedTwipsAtDpi(double value, double dpi)
        {
            return MathHelper.RoundToInt(value / dpi * TwipsPerInch);
        }

        /// <summary>
        /// Multiplies before dividing, so 3 × 4 / 5 gives 2.4, which rounds to 2.
        /// </summary>
        public static int ScaleAndRound(double value, double divisor, double factor)
        {
            return MathHelper.RoundToInt(value * factor / divisor);
        }

        public static double InchesToPoints(double inches)
        {
            return inches * PointsPerInch;
        }

        public static double PointsToInches(double points)
        {
            return points / PointsPerInch;
        }

        public static double MillimetersToPoints(double mm)
        {
            return mm * PointsPerMillimeter;
        }

        public static int MillimetersToRoundedTwips(double mm)
        {
            return MathHelper.RoundToInt(mm * TwipsPerMillimeter);
        }

        public static int MillimetersToRoundedPixels(double mm)
        {
            return MathHelper.RoundToInt(MillimetersToPixels(mm));
        }

        /// <summary>
        /// Goes through DotsToMillimeters with 96, computing mm × 96 / 25.4, so 25.4 mm gives 96.
        /// </summary>
        public static double MillimetersToPixels(double mm)
        {
            return DotsToMillimeters(mm, 96d);
        }

        public static double DotsToMillimeters(double value, double dpi)
        {
            return value * dpi / MillimetersPerInch;
        }

        /// <summary>
        /// Multiplies by 96 through Multiply, so 1 gives 96.
        /// </summary>
        public static double ToPixelsAt96Dpi(double value)
        {
            return Multiply(value, 96d);
        }

        public static double Multiply(double value, double factor)
        {
            return value * factor;
        }

        /// <summary>
        /// Multiplies by 12; PointsToPicas divides by the same 12.
        /// </summary>
        public static double CentimetersToPoints(double cm)
        {
            return cm * PointsPerCentimeter;
        }

        public static double PicasToPoints(double picas)
        {
            return picas * PointsPerPica;
        }

        /// <summary>
        /// Computes value × 240 / 100, so 100 gives 240 and 50 gives 120.
        /// </summary>
        public static int ScaleByPercentBase240(int value)
        {
            return MathHelper.RoundToInt(value * SpacingScale / 100d);
        }

        public static double PointsToPicas(double points)
        {
            return points / PointsPerPica;
        }

        /// <summary>
        /// Halves pair with HalvesToUnits: 1.3 becomes 2.6, rounds to 3 and comes back as 1.5.
        /// Eighths work the same way: 1.3 becomes 10 and then 1.25.
        /// </summary>
        public static int ToRoundedHalves(double value)
        {
            return MathHelper.RoundToInt(value * 2d);
        }

        public static double HalvesToUnits(int halves)
        {
            return halves / 2d;
        }

        public static int ToRoundedEighths(double value)
        {
            return MathHelper.RoundToInt(value * 8d);
        }

        public static double EighthsToUnits(int eighths)
        {
            return eighths / 8d;
        }

        /// <summary>
        /// 4 gives 10.
        /// </summary>
        public static int ScaledByTwoPointFive(int value)
        {
            return MathHelper.RoundToInt(value * 2.5);
        }

        public static int PointsToRoundedTwips(double points)
        {
            return MathHelper.RoundToInt(points * TwipsPerPoint);
        }

        /// <summary>
        /// Dividing by the double constant avoids integer division, so 30 twips give 1.5 points.
        /// </summary>
        public static double TwipsToPoints(int twips)
        {
            return twips / TwipsPerPoint;
        }

        public static double TwipsToPointsExact(double twips)
        {
            return twips / TwipsPerPoint;
        }

        public static double TwipsToMillimeters(int twips)
        {
            return twips / TwipsPerMillimeter;
        }

        public static double DefaultSpacingToUnits(int value)
        {
            return value / SpacingScale;
        }

        /// <summary>
        /// Routes through PointsToRoundedPixels, so 1440 twips become 72 points and then 96 at 96
        /// dpi.
        /// </summary>
        public static int TwipsToRoundedPoints(int twips)
        {
            return PointsToRoundedPixels(TwipsToPoints(twips));
        }

        public static int InchesToRoundedTwips(double inches)
        {
            return MathHelper.RoundToInt(inches * TwipsPerInch);
        }

        /// <summary>
        /// EmusPerTwip is a double, so the division is not truncated before rounding; 12700 gives
        /// 20.
        /// </summary>
        public static int EmusToRoundedTwips(int emus)
        {
            return MathHelper.RoundToInt(emus / EmusPerTwip);
        }

        public static int TwipsToRoundedEmus(int twips)
        {
            return MathHelper.RoundToInt(twips * EmusPerTwip);
        }

        public static int PointsToRoundedEmus(double points)
        {
            return MathHelper.RoundToInt(points * EmusPerPoint);
        }

        /// <summary>
        /// Each edge is rounded to whole EMUs before the cast back to float, so 1 point gives
        /// 12700.
        /// </summary>
        public static RectangleF RectangleToEmus(RectangleF r)
        {
            return RectangleF.FromLTRB(
                (float)PointsToRoundedEmus(r.Left),
                (float)PointsToRoundedEmus(r.Top),
                (float)PointsToRoundedEmus(r.Right),
                (float)PointsToRoundedEmus(r.Bottom));
        }

        public static double EmusToPoints(int emus)
        {
            return emus / EmusPerPoint;
        }

        public static double EmusToPointsExact(double emus)
        {
            return emus / EmusPerPoint;
        }

        /// <summary>
        /// Converts origin and size rather than edges. Because the conversion is a plain division,
        /// the two forms agree up to rounding.
        /// </summary>
        public static RectangleF RectangleFromEmus(RectangleF r)
        {
            return new RectangleF(
                (float)EmusToPointsExact(r.Left),
                (float)EmusToPointsExact(r.Top),
                (float)EmusToPointsExact(r.Width),
                (float)EmusToPointsExact(r.Height));
        }

        /// <summary>
        /// 96 pixels become 72 points at 96 dpi and then 914400 EMUs. The rounded int is returned
        /// as a double.
        /// </summary>
        public static double PixelsToEmus(int pixels)
        {
            return PointsToRoundedEmus(PixelsToPoints(pixels));
        }

        public static double PixelsToEmusAtDpi(int pixels, double dpi)
        {
            return PointsToRoundedEmus(ToPointsAtDpi(pixels, dpi));
        }

        /// <summary>
        /// The (int) casts drop fractional pixels toward zero before conversion, so a left edge of
        /// 10.9 is treated as 10.
        /// </summary>
        public static RectangleF ScaleRectangleByFactor(RectangleF r, double dpi)
        {
            return RectangleF.FromLTRB(
                (float)PixelsToEmusAtDpi((int)r.Left, dpi),
                (float)PixelsToEmusAtDpi((int)r.Top, dpi),
                (float)PixelsToEmusAtDpi((int)r.Right, dpi),
                (float)PixelsToEmusAtDpi((int)r.Bottom, dpi));
        }

        public static RectangleF RectangleFromPixels(RectangleF r)
        {
            return new RectangleF(
                (float)PixelsToEmus((int)r.Left),
                (float)PixelsToEmus((int)r.Top),
                (float)PixelsToEmus((int)r.Width),
                (float)PixelsToEmus((int)r.Height));
        }

        public static double EmusToInches(int emus)
        {
            return emus / EmusPerInch;
        }

        /// <summary>
        /// 914400 EMUs become 72 points and then 96 at 96 dpi.
        /// </summary>
        public static float EmusToPixels(int emus)
        {
            return (float)PointsToPixels(emus / EmusPerPoint);
        }

        public static RectangleF RectangleEmusToPixels(RectangleF r)
        {
            return RectangleF.FromLTRB(
                EmusToPixels((int)r.Left),
                EmusToPixels((int)r.Top),
                EmusToPixels((int)r.Right),
                EmusToPixels((int)r.Bottom));
        }

        /// <summary>
        /// Divides by the 36000 constant, so 72000 gives 2.
        /// </summary>
        public static double AngleUnitsToRevolutions(int value)
        {
            return value / EmusPerMillimeter;
        }

        /// <summary>
        /// Computes dpi × value / 72000. PixelsToRoundedMillipoints passes 96, so 750 gives 1.
        /// </summary>
        public static int ScaleToRoundedMillipoints(double value, double dpi)
        {
            return MathHelper.RoundToInt(dpi * value / MillipointsPerInch);
        }

        public static int PixelsToRoundedMillipoints(int pixels)
        {
            return ScaleToRoundedMillipoints(pixels, 96d);
        }

        public static int ToRoundedThousandths(double value)
        {
            return MathHelper.RoundToInt(value * 1000d);
        }

        public static float ThousandthsToUnits(int value)
        {
            return value / 1000f;
        }

        /// <summary>
        /// Integer division in UnscaleByFifty truncates, so 75 gives 1. Only values produced by
        /// ScaleByFifty round-trip exactly.
        /// </summary>
        public static int ScaleByFifty(int value)
        {
            return value * FiftyScale;
        }

        public static int UnscaleByFifty(int value)
        {
            return value / FiftyScale;
        }

        /// <summary>
        /// 0.01 gives 5, and FiveHundredthsToUnits turns 5 back into 0.01.
        /// </summary>
        public static int ToRoundedFiveHundreds(double value)
        {
            return MathHelper.RoundToInt(value * 500d);
        }

        public static float FiveHundredthsToUnits(int value)
        {
            return value / 500f;
        }

        /// <summary>
        /// Components are read as thousandths, so X = 1500 becomes 1.5. RectangleFToRectangle and
        /// PointFToPoint go the other way and round.
        /// </summary>
        public static RectangleF RectangleToRectangleF(Rectangle r)
        {
            return new RectangleF(
				ThousandthsToUnits(r.X),
				ThousandthsToUnits(r.Y),
				ThousandthsToUnits(r.Width),
				ThousandthsToUnits(r.Height));
        }

        public static PointF PointToPointF(Point p)
        {
            return new PointF(
				ThousandthsToUnits(p.X),
				ThousandthsToUnits(p.Y));
        }

        public static SizeF SizeToSizeF(Size s)
        {
            return new SizeF(
				ThousandthsToUnits(s.Width),
				ThousandthsToUnits(s.Height));
        }

        public static Rectangle RectangleFToRectangle(RectangleF r)
        {
            return new Rectangle(
				ToRoundedThousandths(r.X),
				ToRoundedThousandths(r.Y),
				ToRoundedThousandths(r.Width),
				ToRoundedThousandths(r.Height));
        }

        public static Point PointFToPoint(PointF p)
        {
            return new Point(
				ToRoundedThousandths(p.X),
				ToRoundedThousandths(p.Y));
        }

        /// <summary>
        /// Converts thousandths to units and then divides by 12, so 12000 gives 1.
        /// </summary>
        public static float ThousandthsToPicas(int value)
        {
            return value / 1000f / 12f;
        }

        /// <summary>
        /// Opaque colors come back unchanged. Any other color is rebuilt from its red, green and
        /// blue only, without its alpha component.
        /// </summary>
        public static Color2 NormalizeIfNeeded(Color2 color)
        {
            if (!color.IsOpaque())
            {
                return new Color2(color.GetRed(), color.GetGreen(), color.GetBlue());
            }
            return color;
        }

        /// <summary>
        /// convert a 16.16 fixed-point value to a double value
        /// </summary>
        public static double FixedPointToDouble(int i)
        {
            // 65536 gives 1.0 and 98304 gives 1.5.
            return i / 65536d;
        }

        /// <summary>
        /// Out-of-range input is first clamped to MaxFixedValue or MinFixedValue, then scaled and
        /// rounded; 1.5 gives 98304.
        /// </summary>
        public static int DoubleToFixedPoint(double d)
        {
            if (d > MaxFixedValue)
            {
                d = MaxFixedValue;
            }
            else if (d < MinFixedValue)
            {
                d = MinFixedValue;
            }
            return MathHelper.RoundToInt(d * 65536d);
        }

        /// <summary>
        /// Divides by 60000 before calling MathHelper.ToRadians, so 5400000 enters that call as 90.
        /// NormalizedUnitsToAngle reverses these steps with MathHelper.ToDegrees.
        /// </summary>
        public static double AngleToNormalizedUnits(double angle)
        {
            return MathHelper.ToRadians(angle / AngleUnitsPerDegree);
        }

        public static double NormalizedUnitsToAngle(double value)
        {
            return MathHelper.ToDegrees(value) * AngleUnitsPerDegree;
        }

        public static double DegreesToAngleUnits(double degrees)
        {
            return degrees * AngleUnitsPerDegree;
        }

        public static double AngleUnitsToDegrees(double angleUnits)
        {
            return angleUnits / AngleUnitsPerDegree;
        }

        static UnitConverter()
        {
            // 1.3333334 is 4/3 in float, so PointToPixelRatio comes out near 0.75, the value of
            // PointsPerPixelRatio.
            PixelToPointRatio = 1.3333334f;
            PointToPixelRatio = (float)(1d / PixelToPointRatio);
        }
	}
