/*
 * Immutable settings pairing an image color mode with strength and softness values clamped to 0–1.
 * IsNeutral reports whether the mode is None and both values sit near 0.5, which is exactly what
 * the parameterless constructor produces.
 */
using LanvoDex.General.Paper.Drawing.Images;

internal class ImageColorOptions
{
    private readonly float strength;
    private readonly ImageColorModeCore colorMode;
    private readonly float softness;

    public ImageColorOptions()
        : this(ImageColorModeCore.None, 0.5f, 0.5f)
    {
    }
    public ImageColorOptions(ImageColorModeCore mode, float strengthValue, float softnessValue)
    {
        colorMode = mode;
        // Clamps into [0, 1], so 1.4 becomes 1.0 and -0.2 becomes 0.0. NaN fails both comparisons
        // and is stored unchanged.
        strength = strengthValue > 1.0f ? 1.0f : (strengthValue < 0.0f ? 0.0f : strengthValue);
        softness = softnessValue > 1.0f ? 1.0f : (softnessValue < 0.0f ? 0.0f : softnessValue);
    }
    public ImageColorModeCore ColorMode
    {
        get { return colorMode; }
    }
    public float Strength
    {
        get { return strength; }
    }
    public float Softness
    {
        get { return softness; }
    }
    /// <summary>
    /// All three checks must pass. Example: mode None with strength 0.5 and softness 0.495 is
    /// neutral, but softness 0.51 is not, because the bounds are exclusive.
    /// </summary>
    public bool IsNeutral()
    {
        if (!IsNearCenter(this.Strength))
            return false;
        if (!IsModeNone(ColorMode))
            return false;
        if (!IsNearMidpoint(Softness))
            return false;
        return true;
    }
    public static bool IsModeNone(ImageColorModeCore mode)
    {
        return mode == ImageColorModeCore.None;
    }
    /// <summary>
    /// Tests the open interval (0.49, 0.51), the same test IsNearMidpoint applies.
    /// </summary>
    public static bool IsNearCenter(float value)
    {
        if (value > 0.49f && value < 0.51f)
            return true;
        return false;
    }
    public static bool IsNearMidpoint(float value)
    {
        if (value > 0.49f && value < 0.51f)
            return true;
        return false;
    }

}
