/// <summary>
/// Adds no state to ThemeColorGroup and only supplies constructors. One of them wraps a single
/// ThemeColor in a one-element array, so a group can be built from one color and one modifier.
/// </summary>
internal class DefaultThemeColorGroup : ThemeColorGroup {
    
    internal DefaultThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor A_1, ColorModifier A_2) : 
            base(A_0, new LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] { A_1 }, A_2) {
    }
    
    internal DefaultThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier[] A_2) : 
            base(A_0, A_1, A_2) {
    }
    
    internal DefaultThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier A_2) : 
            base(A_0, A_1, A_2) {
    }
}
