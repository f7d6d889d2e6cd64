/// <summary>
/// Holds a ColorValue under the TextDecorationColor property type, either parsed from nodes or
/// built directly from a System.Drawing.Color.
/// </summary>
internal class TextDecorationColorProperty : CssProperty<ColorValue> {
    internal TextDecorationColorProperty(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor,node,values) {
    }

    private TextDecorationColorProperty() {
    }

    /// <summary>
    /// Only CreateBlack uses this constructor. It wraps the color in a ColorValue whose node comes
    /// from CssNode.whc() instead of from parsed input.
    /// </summary>
    private TextDecorationColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor,new ColorValue(CssNode.whc(),color)) {
    }

    protected override CssProperty<ColorValue> CreateEmpty() {
        return new TextDecorationColorProperty();
    }

    /// <summary>Creates a new initial property.</summary>
    /// <returns>
    /// The new property.
    /// </returns>
    public static TextDecorationColorProperty CreateBlack()
    {
        return new TextDecorationColorProperty(System.Drawing.Color.Black);
    }
}
