/// <summary>
/// Holds a SizeValue under the Height property type, built either from parsed nodes or from a ready
/// value, with CreateDefault using SizeValue.kwg().
/// </summary>
internal class HeightProperty : CssProperty<SizeValue> {
    internal HeightProperty(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.Height,node,values) {
    }

    internal HeightProperty(SizeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height,value) {
    }

    /// <summary>
    /// Within this class, only CreateEmpty uses this constructor.
    /// </summary>
    private HeightProperty() {
    }

    protected override CssProperty<SizeValue> CreateEmpty() {
        return new HeightProperty();
    }

    public static HeightProperty CreateDefault() {
        return new HeightProperty(SizeValue.kwg());
    }
}
