/*
 * Fill style keyed by the same scheme values 1, 33 and 41 as PlainThemeStyles, except that Text1
 * and Dark1 get ColorMath.Tint(75d) while Light1 stays untinted.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes;

internal class TintedThemeStyles : FillStyle {
    private static readonly SlotList slots;

    static TintedThemeStyles() {
        slots = new SlotList();
        slots.Add(1, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Text1, ColorMath.Tint(75d), 0)));
        slots.Add(33, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Dark1, ColorMath.Tint(75d), 0)));
        slots.Add(41, new CategoryDataSet(new ThemeColorRef(0, ThemeColor.Light1, null, 0)));
    }

    public TintedThemeStyles(RenderContext3 A_0) : base(A_0) {
        // The scheme is read once here.
        Initialize(slots.Get(A_0.ColorScheme));
    }
}
