/*
 * Builds a frozen SolidColorBrush from a base color whose alpha is replaced by the given value.
 */
using System.Windows.Media;

internal class BrushFactory
{
    public static SolidColorBrush CreateFrozenBrush(byte derivedAlpha, Color baseColor)
    {
        SolidColorBrush derivedSolidColorBrush = new SolidColorBrush();
        // Color is a struct, so setting A changes only this local copy, not the caller's color.
        baseColor.A = derivedAlpha;
        derivedSolidColorBrush.Color = baseColor;
        derivedSolidColorBrush.Freeze();
        return derivedSolidColorBrush;
    }
}
