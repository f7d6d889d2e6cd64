/*
 * Maps a small set of preset ids to line and fill style references, built once in the static
 * constructor. Each instance looks up its context's preset id in this table and applies the entry
 * it finds.
 */
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class PresetShapeStyle : ShapeStyle
{
    private static readonly StyleTable Styles = null;

    static PresetShapeStyle()
    {
        Styles = new StyleTable();
        Styles.Add(1, new StyleEntry(new LineReference(0, ThemeColor.Text1, ColorTransformFactory.Percent(75.0)), null, null));
        Styles.Add(33, new StyleEntry(new LineReference(0, ThemeColor.Dark1, ColorTransformFactory.Percent(75.0)), new FillReference(0, ThemeColor.Dark1, ColorTransformFactory.Percent(20.0)), null));
        StyleTable table = Styles;
        // Unlike the other entries, this fill takes the default theme colors with a one-element
        // transform array instead of a single theme color.
        table.Add(35, new StyleEntry(new LineReference(0, ThemeColor.Dark1, ColorTransformFactory.Percent(75.0)), new FillReference(0, ColorTransformFactory.DefaultThemeColors, new ColorTransform[1]), null));
        Styles.Add(41, new StyleEntry(null, new FillReference(0, ThemeColor.Dark1, ColorTransformFactory.Percent(95.0)), null));
    }

    public PresetShapeStyle(ShapeStyleContext context)
        : base(context)
    {
        // The style is applied while the object is being constructed, so every instance starts
        // from its preset's table entry.
        ApplyStyle(Styles.Get(context.GetPresetId()));
    }
}
