/*
 * Picks a color to draw against a base color according to a ContrastMode. The two Auto modes are
 * first turned into a concrete darker or lighter mode by comparing the base color's brightness
 * with a threshold set in the static constructor. The switch then either returns a fixed color or
 * picks a signed amount that ColorShade.AdjustBrightness applies to the base color.
 */
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;

#pragma warning disable 109

internal struct ContrastColorHelper
{
    #region Fields

    /// <summary>
    /// Compared with Color.GetBrightness, which lies between 0 and 1; only values strictly above it
    /// count as light, so a brightness of exactly 0.4 is treated as dark.
    /// </summary>
    private static readonly float BrightnessThreshold;

    #endregion

    #region Functions

    public static Color ResolveColor(ContrastMode mode,
                                     Color baseColor)
    {
        // Stays 0 for any mode that no case below matches, so such modes still go through
        // AdjustBrightness with a zero amount.
        float amount = 0.0f;

        if (mode == ContrastMode.AutoSubtle || mode == ContrastMode.AutoStrong)
        {
            mode = ResolveAutoMode(baseColor, mode);
        }
        
        switch (mode)
        {
            case ContrastMode.Transparent:
                return (Color.Transparent);
            case ContrastMode.WindowText:
                return (SystemColors.WindowText);
            case ContrastMode.Original:
                return (baseColor);
            case ContrastMode.Darker:
                // The darker modes pass the negatives of the same amounts the lighter modes pass.
                amount = -ColorShade.SoftAmount;
                break;
            case ContrastMode.MuchDarker:
                amount = -ColorShade.StrongAmount;
                break;
            case ContrastMode.Lighter:
                amount = ColorShade.SoftAmount;
                break;
            case ContrastMode.MuchLighter:
                amount = ColorShade.StrongAmount;
                break;
            case ContrastMode.BlackOrWhite:
                return PickBlackOrWhite(baseColor);
        }

        return (ColorShade.AdjustBrightness(baseColor, amount));
    }

    /// <summary>
    /// White (brightness 1.0) gives Darker or MuchDarker, and a color of brightness 0.25 gives
    /// Lighter or MuchLighter; the strong variant is chosen only when mode is AutoStrong.
    /// </summary>
    private static ContrastMode ResolveAutoMode(Color baseColor,
                                                ContrastMode mode)
    {
        if (baseColor.GetBrightness() > BrightnessThreshold)
        {
            if (mode == ContrastMode.AutoSubtle)
            {
                return (ContrastMode.Darker);
            }

            return (ContrastMode.MuchDarker);
        }

        if (mode == ContrastMode.AutoSubtle)
        {
            return (ContrastMode.Lighter);
        }

        return (ContrastMode.MuchLighter);
    }

    /// <summary>
    /// Uses the same threshold as ResolveAutoMode, so a light base color gets black and a dark one
    /// gets white.
    /// </summary>
    private static Color PickBlackOrWhite(Color baseColor)
    {
        if (baseColor.GetBrightness() > BrightnessThreshold)
        {
            return (Color.Black);
        }
        
        return (Color.White);
    }
    
    #endregion

    #region Constructor

    static ContrastColorHelper()
    {
        BrightnessThreshold = 0.4f;
    }

    #endregion
}
#pragma warning restore 109
