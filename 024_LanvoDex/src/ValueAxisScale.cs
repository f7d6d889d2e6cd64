/*
 * Builds the tick labels for a numeric chart axis. ComputeTicks first calls InitializeRange, which
 * sets the shared fields and picks a major unit. The range comes from fixed axis scaling, or else
 * from the first and last input points. ComputeTicks then rounds the ends out to multiples of the
 * unit and lays out evenly spaced labels. When the unit is not fixed, the minor unit is not auto
 * and the axis reports the labels do not fit, it moves the unit up the 1-2-5 sequence and tries
 * again, for at most four passes.
 */
using System;

internal class ValueAxisScale : AxisScale
{
    private bool isMinimumFixed;
    private bool isMaximumFixed;
    private bool isMajorUnitFixed;
    private double minimum;
    private double maximum;
    private double majorUnit;
    private double dataMaximum;

    internal ValueAxisScale(ChartAxis A_0) : base(A_0)
    {
    }

    protected override DataPoint2[] ComputeTicks(DataPoint2[] A_0)
    {
        this.InitializeRange(A_0);
        DataPoint2[] array = null;
        int num = 0;
        while (num < 4)
        {
            bool flag;
            // Only the first pass takes its margin from the axis's auto-unit flag. Later passes
            // round with no quarter-unit margin.
            if (num != 0)
            {
                flag = true;
            }
            else
            {
                flag = Axis.GetIsMajorUnitAuto();
            }
            this.minimum = this.isMinimumFixed ? this.minimum : RoundDown(this.minimum, this.majorUnit, flag);
            this.maximum = this.isMaximumFixed ? this.maximum : RoundUp(this.maximum, this.majorUnit, flag);
            // A small positive data maximum is pinned to one unit. For example, data max 0.8 with
            // unit 1 rounds up to 2, and this resets it to 1.
            if (!this.isMaximumFixed && Axis.GetIsMajorUnitAuto() && this.dataMaximum > 0.0 && this.dataMaximum <= this.majorUnit)
            {
                this.maximum = this.majorUnit;
            }
            // For example, 0 to 100 at unit 20 gives 5 + 1 = 6 labels; Math.Round absorbs floating
            // drift in the division.
            int num2 = (int)Math.Round(Math.Abs(this.maximum - this.minimum) / this.majorUnit) + 1;
            array = new DataPoint2[num2];
            int num3 = GetDecimals(this.majorUnit);
            for (int i = 0; i < num2; i++)
            {
                // Rounding to the unit's decimals keeps sums such as 0.1 * 3 from carrying binary
                // noise into the label.
                array[i] = new ChartLabel(i, Math.Round(this.minimum + this.majorUnit * (double)i, num3), Axis.GetTitleText(), Axis.GetCrossAxisScale());
            }
            if (this.maximum > array[array.Length - 1].GetValue())
            {
                base.SetMaximum((float)this.maximum);
            }
            if (this.minimum < array[0].GetValue())
            {
                base.SetMinimum((float)this.minimum);
            }
            // If no pass fits, the array from the last pass is returned anyway.
            if (this.isMajorUnitFixed || Axis.GetIsMinorUnitAuto() || Axis.FitsWithin(array))
            {
                break;
            }
            this.majorUnit = NextMajorUnit(this.majorUnit);
            num++;
        }
        return array;
    }

    private void InitializeRange(DataPoint2[] A_0)
    {
        // NaN in scaling or unit means automatic; any other value fixes that end or the unit.
        this.isMinimumFixed = !double.IsNaN(Axis.GetScaling().GetMinimum());
        this.isMaximumFixed = !double.IsNaN(Axis.GetScaling().GetMaximum());
        this.isMajorUnitFixed = !double.IsNaN(Axis.GetMajorUnit());
        this.minimum = this.isMinimumFixed ? Axis.GetScaling().GetMinimum() : A_0[0].GetValue();
        this.maximum = this.isMaximumFixed ? Axis.GetScaling().GetMaximum() : A_0[A_0.Length - 1].GetValue();
        this.dataMaximum = this.maximum;
        if (Axis.GetIsAutoScaled() && MathUtil.AreEqual(this.maximum, 1.0))
        {
            this.isMaximumFixed = true;
        }
        // Positive data that spreads more than 20% above its low end starts at zero. For example,
        // 10..50 becomes 0..50 because 50 > 12, while 100..110 keeps 100.
        if (!this.isMinimumFixed && this.minimum > 0.0 && this.maximum > this.minimum * 1.2)
        {
            this.minimum = 0.0;
            this.isMinimumFixed = true;
        }
        if (!this.isMaximumFixed && this.maximum < 0.0 && this.minimum < this.maximum * 1.2)
        {
            this.maximum = 0.0;
            this.isMaximumFixed = true;
        }
        // Flat data is anchored at zero on its own side, e.g. 5,5 gives 0..5 and -3,-3 gives
        // -3..0.
        if (MathUtil.AreEqual(this.minimum, this.maximum))
        {
            if (this.minimum >= 0.0)
            {
                this.minimum = 0.0;
                this.isMinimumFixed = true;
            }
            else
            {
                this.maximum = 0.0;
                this.isMaximumFixed = true;
            }
        }
        // Both ends at zero become a fixed 0..1 range, which also keeps ComputeMajorUnit away from
        // a zero span.
        if (MathUtil.IsZero(this.maximum) && MathUtil.IsZero(this.minimum))
        {
            this.maximum = 1.0;
            this.isMaximumFixed = true;
            this.isMinimumFixed = true;
        }
        this.majorUnit = (this.isMajorUnitFixed ? ((float)Axis.GetMajorUnit()) : ComputeMajorUnit(this.minimum, this.maximum, this.isMaximumFixed || (Axis.GetIsMajorUnitAuto() && !Axis.GetIsMinorUnitAuto())));
    }

    /// <summary>
    /// Decimals needed to show the unit: 0.05 gives 2, 0.2 gives 1, and whole numbers give 0.
    /// </summary>
    private static int GetDecimals(double A_0)
    {
        int result;
        if (A_0 == Math.Floor(A_0))
        {
            result = 0;
        }
        else
        {
            // The value goes through float before decimal, so it is cut to float precision, and
            // the loop then ends after a few digits.
            decimal num = new decimal((float)A_0);
            result = 0;
            while (num != decimal.Truncate(num))
            {
                num *= 10m;
                result++;
            }
        }
        return result;
    }

    private static double RoundUp(double A_0, double A_1, bool A_2)
    {
        int num = (int)(A_0 / A_1);
        double num2 = A_1 * (double)num;
        if (A_0 % A_1 > 0.0)
        {
            num2 += ((A_0 < 0.0) ? A_1 : (-A_1));
        }
        double margin = A_2 ? 0.0 : (A_1 * 0.25);
        // This climbs to the first multiple at or above A_0 plus the margin. With a margin,
        // RoundUp(100, 20, false) gives 120, and RoundUp(95, 20, false) gives 100.
        while (num2 < A_0 + margin)
        {
            num2 += A_1;
        }
        return num2;
    }

    private static double RoundDown(double A_0, double A_1, bool A_2)
    {
        int num = (int)(A_0 / A_1);
        double num2 = A_1 * (double)num;
        if (A_0 % A_1 > 0.0)
        {
            num2 += ((A_0 > 0.0) ? A_1 : (-A_1));
        }
        double margin = A_2 ? 0.0 : (A_1 * 0.25);
        while (num2 > A_0 - margin)
        {
            num2 -= A_1;
        }
        // A zero minimum is returned unchanged; otherwise a margin would push it one unit below
        // zero.
        return MathUtil.IsZero(A_0) ? A_0 : num2;
    }

    private static double NextMajorUnit(double A_0)
    {
        // This follows the 1-2-5 sequence by leading digit: 20 → 50, 50 → 100, 100 → 200.
        int num = (int)Math.Floor(Math.Log10(A_0));
        double num2 = Math.Pow(10.0, (double)num);
        int num3 = (int)(A_0 / num2);
        double result;
        if (num3 == 1)
        {
            result = 2.0 * num2;
        }
        else if (num3 == 2)
        {
            result = 5.0 * num2;
        }
        else
        {
            result = 10.0 * num2;
        }
        return result;
    }

    private static double ComputeMajorUnit(double A_0, double A_1, bool A_2)
    {
        double num = Math.Abs(A_1 - A_0);
        int num2 = (int)Math.Log10(num);
        if (num * Math.Pow(10.0, (double)num2) < 1.0)
        {
            num2--;
        }
        double num3 = Math.Pow(10.0, (double)num2);
        double num4 = num / num3;
        double result;
        // For example, span 100 gives num4 1, so the unit is 10 when A_2 is set and 20 otherwise.
        // Span 0.5 gives num3 0.1 and num4 5, so the unit is 0.05 when A_2 is set and 0.1
        // otherwise.
        if (A_2 && (MathUtil.AreEqual(num4, 1.0) || MathUtil.AreEqual(num4, 2.0) || MathUtil.AreEqual(num4, 5.0)))
        {
            result = num / 10.0;
        }
        else if (num4 >= 1.0 && num4 < 2.0)
        {
            result = 2.0 * (num3 / 10.0);
        }
        else if (num4 >= 2.0 && num4 < 4.0)
        {
            result = 5.0 * (num3 / 10.0);
        }
        else if (num4 >= 4.0 && num4 < 10.0)
        {
            result = 10.0 * (num3 / 10.0);
        }
        else
        {
            result = num / 10.0;
        }
        return result;
    }
}
