/// <summary>
/// Returns the rest-after and rest-before values of a style context from StyleBase.GetProperty,
/// each with its own declaration class and initial-value factory, and hands back the stored
/// RestValue unchanged.
/// </summary>
internal class RestProperties : StyleBase {
    internal RestProperties(StyleContext context) : base(context) {
    }
    public RestValue RestAfter() {
        return this.GetProperty<RestRightDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.RestAfter, RestRightDeclaration.CreateInitial()).GetValue();
    }
    public RestValue RestBefore() {
        return this.GetProperty<RestLeftDeclaration>(LanvoDex.General.Paper.Css.Model.PropertyType.RestBefore, RestLeftDeclaration.CreateInitial()).GetValue();
    }
}
