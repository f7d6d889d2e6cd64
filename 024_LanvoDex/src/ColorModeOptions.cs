/*
 * Holds an immutable color mode with lightness and contrast, both clamped to the range 0 to 1. The
 * default is mode None with 0.5 for both values. IsNeutral is true only for mode None with both
 * values strictly between 0.49 and 0.51.
 */
using LanvoDex.General.Paper.Drawing.Images;

internal class ColorModeOptions
{
    public ColorModeOptions() : this(LanvoDex.General.Paper.Drawing.Images.ImageColorModeCore.None, 0.5f, 0.5f)
    {
    }

    private readonly System.Single lightness;
    private readonly ImageColorModeCore colorMode;
    private readonly System.Single contrast;

    public ColorModeOptions(ImageColorModeCore mode, float lightnessValue, float contrastValue)
    {
        colorMode = mode;
        // For example, 1.3 becomes 1 and -0.2 becomes 0. NaN fails both comparisons and is stored
        // unchanged.
        lightness = (lightnessValue > 1f ? 1f : (lightnessValue < 0f ? 0f : lightnessValue));
        contrast = (contrastValue > 1f ? 1f : (contrastValue < 0f ? 0f : contrastValue));
    }

    public ImageColorModeCore ColorMode
    {
        get { return colorMode; }
    }

    public float Lightness
    {
        get { return lightness; }
    }

    public float Contrast
    {
        get { return contrast; }
    }

    public bool IsNeutral()
    {
        return IsNone(this.ColorMode) && IsNearHalf(this.Lightness) && IsNearMidpoint(this.Contrast);
    }

    public static bool IsNone(ImageColorModeCore mode)
    {
        return mode == ImageColorModeCore.None;
    }

    public static bool IsNearMidpoint(float value)
    {
        return value < 0.51f && value > 0.49f;
    }

    public static bool IsNearHalf(float value)
    {
        return value < 0.51f && value > 0.49f;
    }
}
