/*
 * Compares doubles with a tolerance, and applies the same check to WPF Point, Size, Vector and
 * Rect values. GreaterThan, LessThan and their OrClose forms combine a strict comparison with
 * AreClose, so near-equal values count as equal rather than ordered. A bitwise NaN test,
 * fixed-tolerance zero and one checks and rounding to int complete the set. The decimals overload
 * reads a threshold table filled once by the static constructor.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;

internal static class DoubleUtil {
    internal const double Epsilon = 2.220446049250313e-16;

    internal const float FloatMinimum = 1.175494E-38f;

    private static double[] precisionThresholds;

    /// <summary>
    /// Both fields share offset 0, so writing DoubleValue exposes the raw IEEE 754 bits through
    /// UintValue.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    private struct NanUnion {
        [FieldOffset(0)]
        internal double DoubleValue;

        [FieldOffset(0)]
        internal ulong UintValue;
    }

    public static bool AreClose(double value1, double value2) {
        if (value1 != value2) {
            // The tolerance scales with the magnitudes, and the +10 keeps it near 2.2e-15 around
            // zero. For 1 and 1+1e-15, the tolerance is 12*2.22e-16 ≈ 2.7e-15 and the difference
            // is about -1e-15, so the values are close. If either value is NaN, both bounds fail
            // and the result is false.
            double num = (Math.Abs(value1) + Math.Abs(value2) + 10.0) * 2.220446049250313E-16;
            double num2 = value1 - value2;
            if (-num < num2) {
                return num > num2;
            }
            return false;
        }
        return true;
    }

    public static bool AreClose(double value1, double value2, int decimals) {
        if (value1 == value2) {
            return true;
        }
        // The decimals argument indexes the 17-entry table, so it must lie in 0..16. With 2, the
        // values are close when they differ by less than 0.01.
        return Math.Abs(value1 - value2) < precisionThresholds[decimals];
    }

    public static bool AreClose(Point point1, Point point2) {
        if (AreClose(point1.X, point2.X)) {
            return AreClose(point1.Y, point2.Y);
        }
        return false;
    }

    public static bool AreClose(Rect rect1, Rect rect2) {
        // Two empty rects count as close. A single empty rect never matches a non-empty one.
        if (rect1.IsEmpty) {
            return rect2.IsEmpty;
        }
        if (rect2.IsEmpty) {
            return false;
        }
        if (!AreClose(rect1.X, rect2.X)) {
            return false;
        }
        if (!AreClose(rect1.Y, rect2.Y)) {
            return false;
        }
        if (!AreClose(rect1.Height, rect2.Height)) {
            return false;
        }
        return AreClose(rect1.Width, rect2.Width);
    }

    public static bool AreClose(Size size1, Size size2) {
        if (AreClose(size1.Width, size2.Width)) {
            return AreClose(size1.Height, size2.Height);
        }
        return false;
    }

    public static bool AreClose(Vector vector1, Vector vector2) {
        if (AreClose(vector1.X, vector2.X)) {
            return AreClose(vector1.Y, vector2.Y);
        }
        return false;
    }

    public static bool GreaterThan(double value1, double value2) {
        // For example, 1+1e-16 against 1 returns false, because the two values are close.
        if (value1 > value2) {
            return !AreClose(value1, value2);
        }
        return false;
    }

    public static bool GreaterThanOrClose(double value1, double value2) {
        if (!(value1 > value2)) {
            return AreClose(value1, value2);
        }
        return true;
    }

    public static bool LessThan(double value1, double value2) {
        if (value1 < value2) {
            return !AreClose(value1, value2);
        }
        return false;
    }

    public static bool LessThanOrClose(double value1, double value2) {
        if (!(value1 < value2)) {
            return AreClose(value1, value2);
        }
        return true;
    }

    public static bool IsBetweenZeroAndOne(double value) {
        if (GreaterThanOrClose(value, 0.0)) {
            return LessThanOrClose(value, 1.0);
        }
        return false;
    }

    public static bool IsNaN(double value) {
        NanUnion nanUnion = default(NanUnion);
        nanUnion.DoubleValue = value;
        // Masking with 0xFFF0... keeps the sign and exponent, so both the positive and negative
        // all-ones exponent patterns are accepted. A NaN also needs a non-zero 52-bit mantissa,
        // which rules out the infinities.
        ulong num = nanUnion.UintValue & 0xFFF0000000000000UL;
        ulong num2 = nanUnion.UintValue & 0xFFFFFFFFFFFFFUL;
        if (num == 0x7FF0000000000000UL || num == 0xFFF0000000000000UL) {
            return num2 != 0;
        }
        return false;
    }

    public static bool RectHasNaN(Rect rect) {
        if (IsNaN(rect.X)) {
            return true;
        }
        if (IsNaN(rect.Y)) {
            return true;
        }
        if (IsNaN(rect.Height)) {
            return true;
        }
        return IsNaN(rect.Width);
    }

    public static bool IsOne(double value) {
        // Uses a fixed absolute tolerance of 10*Epsilon, unlike the relative tolerance in
        // AreClose.
        return Math.Abs(value - 1.0) < 2.220446049250313E-15;
    }

    public static bool IsZero(double value) {
        return Math.Abs(value) < 2.220446049250313E-15;
    }

    public static int DoubleToInt(double value) {
        // Rounds half away from zero, because the cast truncates toward zero: 2.5 gives 3, -2.5
        // gives -3, and 0 gives 0.
        if (!(0.0 < value)) {
            return (int)(value - 0.5);
        }
        return (int)(value + 0.5);
    }

    static DoubleUtil() {
        // The entry at index i is 10^-i.
        precisionThresholds = new double[17]
        {
            1.0,
            0.1,
            0.01,
            0.001,
            0.0001,
            1E-05,
            1E-06,
            1E-07,
            1E-08,
            1E-09,
            1E-10,
            1E-11,
            1E-12,
            1E-13,
            1E-14,
            1E-15,
            1E-16
        };
    }
}
