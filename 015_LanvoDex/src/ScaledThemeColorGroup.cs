/// <summary>
/// Theme color group that also carries a double scale, fixed at construction. The shorter
/// constructors chain into the four-argument one. They wrap a single ColorModifier into a
/// one-element array and set the scale to 0 when none is given. Scale() returns the stored value
/// unchanged.
/// </summary>
internal class ScaledThemeColorGroup : ThemeColorGroup {
    
    private readonly double scale;
    
    internal ScaledThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier[] A_2) : 
            this(A_0, A_1, A_2, 0) {
    }
    
    internal ScaledThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier A_2) : 
            this(A_0, A_1, new ColorModifier[] {
                    A_2}, 0) {
    }
    
    internal ScaledThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier A_2, double A_3) : 
            this(A_0, A_1, new ColorModifier[] {
                    A_2}, A_3) {
    }
    
    internal ScaledThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier[] A_2, double A_3) : 
            base(A_0, A_1, A_2) {
        this.scale = A_3;
    }
    
    internal double Scale() {
        return this.scale;
    }
}
