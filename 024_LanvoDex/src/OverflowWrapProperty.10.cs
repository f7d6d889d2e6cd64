/// <summary>
/// Stores an OverflowWrap enum value under the OverflowWrap property type, either parsed from nodes
/// or passed in directly.
/// </summary>
internal class OverflowWrapProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.OverflowWrap> {
    internal OverflowWrapProperty(CssNode node, System.Collections.Generic.IList<CssNode> values):base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap,node,values) {
    }

    internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap,value) {
    }

    /// <summary>
    /// Used only by CreateEmpty, to make a blank instance.
    /// </summary>
    private OverflowWrapProperty() {
    }

    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateEmpty() {
        return new OverflowWrapProperty();
    }

    /// <summary>
    /// Builds the default instance, set to OverflowWrap.Normal; each call returns a new object.
    /// </summary>
    public static OverflowWrapProperty CreateNormal() {
        return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
    }
}
