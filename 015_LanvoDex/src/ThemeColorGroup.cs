/// <summary>
/// Holds an integer id, an array of theme colors and an array of color modifiers in read-only
/// fields. The arrays are stored and returned as the same references, so anyone holding them sees
/// changes made to their elements.
/// </summary>
internal class ThemeColorGroup {
    
    private readonly ColorModifier[] styles;
    
    private readonly LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] colors;
    
    private readonly int id;
    
    internal ThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier A_2) : 
            this(A_0, A_1, new ColorModifier[] {
                    A_2}) {
    }
    
    internal ThemeColorGroup(int A_0, LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] A_1, ColorModifier[] A_2) {
        this.id = A_0;
        this.colors = A_1;
        this.styles = A_2;
    }
    
    internal int Id() {
        return this.id;
    }
    
    internal LanvoDex.General.Paper.Drawing.Rendering.Dml.Themes.ThemeColor[] Colors() {
        return this.colors;
    }
    
    internal ColorModifier[] Styles() {
        return this.styles;
    }
}
