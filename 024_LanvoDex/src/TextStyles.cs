/*
 * A text fill style that takes its definition from a static table. The table is filled once in the
 * static constructor and keyed by the render context's style index.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TextStyles : FillStyle
{
    private static readonly SlotList Defaults;

    static TextStyles()
    {
        TextStyles.Defaults = new SlotList();
        // Slots 1, 33, 35 and 41 use theme colours Text1, Dark1, Dark1 tinted by 25.0, and Light1.
        TextStyles.Defaults.Set(1, new CategoryDataSet(new ThemeColorFill(0, ThemeColor.Text1, null), null, null));
        TextStyles.Defaults.Set(33, new CategoryDataSet(new ThemeColorFill(0, ThemeColor.Dark1, null), null, null));
        TextStyles.Defaults.Set(35, new CategoryDataSet(new ThemeColorFill(0, ThemeColor.Dark1, ColorMath.Tint(25.0)), null, null));
        TextStyles.Defaults.Set(41, new CategoryDataSet(new ThemeColorFill(0, ThemeColor.Light1, null), null, null));
    }

    public TextStyles(RenderContext3 A_0) : base(A_0)
    {
        base.SetDefinition(TextStyles.Defaults.Get(A_0.GetStyleIndex()));
    }
}
