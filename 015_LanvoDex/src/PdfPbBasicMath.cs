using System;

#region MathHelper
/// <summary>
/// Basic math functions.
/// </summary>
internal class MathHelper
{
    private MathHelper()
    {
    }

    /// <summary>
    /// Converts an angle in degrees to radians.
    /// </summary>
    /// <param name="pw_ground_deg">Degrees</param>
    /// <returns>Radians</returns>
    public static double ToRadians(double pw_ground_deg)
    {
        return 0.017453292519943295 * pw_ground_deg;
    }

    /// <summary>
    /// Converts radians to degrees.
    /// </summary>
    /// <param name="pw_radian">radians</param>
    /// <returns>degrees</returns>
    public static double ToDegrees(double pw_radian)
    {
        return 57.29577951308232 * pw_radian;
    }

    /// <summary>
    /// Limits a value to the given range.
    /// </summary>
    /// <param name="pw_value">value.</param>
    /// <param name="pw_rLoBound">The minim value</param>
    /// <param name="pw_rHiBound">The maxim value</param>
    /// <returns>The valid value.</returns>
    public static double Clamp(double pw_value, double pw_rLoBound, double pw_rHiBound)
    {
        return Math.Min(Math.Max(pw_value, pw_rLoBound), pw_rHiBound);
    }

    /// <summary>
    /// Limits a value to the given range.
    /// </summary>
    /// <param name="pw_value">value.</param>
    /// <param name="pw_rLoBound">The minim value</param>
    /// <param name="pw_rHiBound">The maxim value</param>
    /// <returns>The valid value.</returns>
    public static Single Clamp(Single pw_value, Single pw_rLoBound, Single pw_rHiBound)
    {
        return Math.Min(Math.Max(pw_value, pw_rLoBound), pw_rHiBound);
    }

    /// <summary>
    /// Delivers the product of a matrix/vector multiplication.
    /// </summary>
    /// <param name="pw_vec">Vector.</param>
    /// <param name="pw_matrix">Matrix.</param>
    /// <returns>Resultant vector.</returns>
    public static double[] KroneckerProduct(double[] pw_vec, double[] pw_matrix)
    {
        int height, size;
        double[] product;
        size = pw_matrix.Length;
        height = size;
        product = new double[height];
        for (int i = 0; i < pw_vec.Length; i++)
        {
            product[i / size] += pw_vec[i] * pw_matrix[i % height];
        }
        return product;
    }

    /// <summary>
    /// Rounds to the nearest int.
    /// </summary>
    /// <param name="rVal">The value to be rounded off.</param>
    /// <returns>The rounded value.</returns>
    public static int RoundToInt(double rVal)
    {
        return (int)Math.Round(rVal);
    }

    /// <summary>
    /// Truncates the value to an int.
    /// </summary>
    /// <param name="rValue">the value</param>
    /// <returns>the truncated value</returns>
    public static int TruncateToInt(double rValue)
    {
        return (int)rValue;
    }

    /// <summary>
    /// Tests, whether a value is virtually zero.
    /// </summary>
    /// <param name="pw_value">The value to be tested.</param>
    /// <returns>Is value zero (true) or not (false).</returns>
    public static bool IsZero(double pw_value)
    {
        return (Math.Abs(pw_value) < Double.Epsilon);
    }

    /// <summary>
    /// Tests, if two doubles are *nearly* equal.
    /// </summary>
    /// <param name="a_value1">First value.</param>
    /// <param name="a_value2">Second value.</param>
    /// <returns>Are both values equal (true) or not (false).</returns>
    public static bool AreApproximatelyEqual(double a_value1, double a_value2)
    {
        return (AreApproximatelyEqual(a_value1, a_value2, 1e-10));
    }

    /// <summary>
    /// Tests, if two doubles are <i>nearly</i> equal.
    /// </summary>
    /// <param name="a_value1">First value.</param>
    /// <param name="a_value2">Second value.</param>
    /// <param name="pw_tolerance">A tolerance factor.</param>
    /// <returns>Are both values equal (true) or not (false).</returns>
    public static bool AreApproximatelyEqual(double a_value1, double a_value2, double pw_tolerance)
    {
        return (Math.Abs(a_value1 - a_value2) < Math.Abs(pw_tolerance));
    }
}
#endregion

internal class HslColor2
{
    #region Property
    /// <summary>
    /// Gets or sets the hue in the range of 0 to 1.
    /// </summary>
    public double Hue
    {
        get
        {
            return _hue;
        }
        set
        {
            _hue = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }

    /// <summary>
    /// Gets or sets the saturation in the range of 0 to 1.
    /// </summary>
    public double Saturation
    {
        get
        {
            return _saturation;
        }
        set
        {
            _saturation = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }

    /// <summary>
    /// Gets or sets the lightness in the range of 0 to 1.
    /// </summary>
    public double Lightness
    {
        get
        {
            return _lightness;
        }
        set
        {
            _lightness = MathHelper.Clamp(value, 0.0, 1.0);
        }
    }
    #endregion

    #region Constructor
    /// <summary>
    /// Initializes a new instance of the HslColor2 class.
    /// </summary>
    /// <param name="hue">The hue. 0 &lt;= hue &lt;= 1</param>
    /// <param name="saturation">The saturation. 0 &lt;= saturation &lt;= 1</param>
    /// <param name="luminance">The lightness. 0 &lt;= lightness &lt;= 1</param>
    public HslColor2(double hue, double saturation, double luminance)
    {
        this.Hue = hue;
        this.Saturation = saturation;
        this.Lightness = luminance;
    }

    /// <summary>
    /// Initializes a new instance of the HslColor2 class from an RGB color.
    /// </summary>
    public HslColor2(Color2 color)
    {
        double r = color.ᜃ() / 255.0;
        double g = color.ᜆ() / 255.0;
        double b = color.ᜄ() / 255.0;

        double max = Math.Max(Math.Max(r, g), b);
        double min = Math.Min(Math.Min(r, g), b);
        this.Lightness = this.Hue = this.Saturation = (max + min) / 2;

        if (max != min)
        {
            double delta = max - min;

            this.Saturation = this.Lightness > 0.5 ? delta / (2 - max - min) : delta / (max + min);

            if (r == max)
                this._hue = (g - b) / delta + (g < b ? 6 : 0);
            else if (g == max)
                this._hue = (b - r) / delta + 2;
            else if (b == max)
                this._hue = (r - g) / delta + 4;
        }
        else
        {
            this.Hue = 0;
            this.Saturation = 0;
        }
        this._hue /= 6;
    }
    #endregion

    #region Methods
    /// <summary>
    /// Converts to an RGB color.
    /// </summary>
    public Color2 ToRgb()
    {
        double r, g, b;
        if (Saturation == 0)
        {
            r = g = b = Lightness;
        }
        else
        {
            double t1 = Lightness < 0.5 ? Lightness * (1 + Saturation) : Lightness + Saturation - Lightness * Saturation;
            double t2 = 2 * Lightness - t1;
            r = HueToRGB(t2, t1, Hue + 1.0 / 3);
            g = HueToRGB(t2, t1, Hue);
            b = HueToRGB(t2, t1, Hue - 1.0 / 3);
        }
        return Color2.ᜀ((int)(255 * r), (int)(255 * g), (int)(255 * b));
    }

    static double HueToRGB(double val1, double val2, double hue)
    {
        if (hue < 0) hue += 1;
        if (hue > 1) hue -= 1;

        if (hue < 1.0 / 6) return val1 + (val2 - val1) * 6 * hue;
        else if (hue < 0.5) return val2;
        else if (hue < 2.0 / 3) return val1 + (val2 - val1) * (2.0 / 3 - hue) * 6;
        else return val1;
    }
    #endregion

    private double _hue;
    private double _saturation;
    private double _lightness;
}
