/*
 * Fill style built from a static table that maps color-scheme keys 1, 33 and 41 to the untinted
 * Text1, Dark1 and Light1 theme colors.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class PlainThemeStyles : FillStyle {
    private static readonly SlotList slots;

    static PlainThemeStyles() {
        slots = new SlotList();
        slots.Add(1, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Text1, null)));
        slots.Add(33, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Dark1, null)));
        slots.Add(41, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Light1, null)));
    }

    public PlainThemeStyles(RenderContext3 A_0) : base(A_0) {
        // The scheme is read once, at construction.
        Initialize(slots.Get(A_0.ColorScheme));
    }
}
