/*
 * Wraps a ColorData and, if it is marked IsCurrentColor, resolves it at construction against the
 * context's CurrentColor, so Color returns the resolved value.
 */
using System.Drawing;

internal class ColorResolver
{
    private ColorData colorData;

    public ColorResolver(ColorData colorData, StyleContext context)
    {
        this.colorData = colorData;
        if (colorData != null && colorData.IsCurrentColor)
        {
            colorData.Resolve(context.CurrentColor);
        }
    }

    public Color Color
    {
        get
        {
            return colorData.Value;
        }
    }
}
