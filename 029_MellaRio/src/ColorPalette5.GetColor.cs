// Rest of ColorPalette5 (src/ColorPalette5.cs): its colour lookups under the names the chart and cell renderers call.
using System.Drawing;

internal partial class ColorPalette5
{
    // The scheme colour by name (GetColorByName).
    internal Color akix(string name)
    {
        return GetColorByName(name);
    }

    internal Color GetColor(string name)
    {
        return GetColorByName(name);
    }

    // count series colours of a chart style (CreateColorScheme).
    internal Color[] akiv(int style, int count)
    {
        return CreateColorScheme(style, count);
    }

    internal Color[] GetColors(int style, int count)
    {
        return CreateColorScheme(style, count);
    }

    // Tint (Lighten) and shade (Darken) of a colour: BrushFactory's Tint/Shade and LineFormat's Theme.Tint/Theme.Shade.
    internal Color akiv(Color color, double factor)
    {
        return Lighten(color, factor);
    }

    internal Color Tint(Color color, double factor)
    {
        return Lighten(color, factor);
    }

    internal Color akiw(Color color, double factor)
    {
        return Darken(color, factor);
    }

    internal Color Shade(Color color, double factor)
    {
        return Darken(color, factor);
    }

    // A palette set from outside (PagePreview.SetPalette): FillPalette.
    internal void akiw(Color[] colors)
    {
        FillPalette(colors);
    }
}
