/// <summary>
/// Top border width property holding a BorderWidthValue. It is built either from the parsed
/// property token and its value tokens, or from a ready value. CreateDefault wraps
/// BorderWidthValue.CreateDefault, and CreateEmpty returns a blank instance through the private
/// constructor.
/// </summary>
internal class BorderTopWidthProperty : CssProperty<BorderWidthValue>
{
    internal BorderTopWidthProperty(ComponentValue token, global::System.Collections.Generic.IList<ComponentValue> tokens)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, token, tokens)
    {
    }

    internal BorderTopWidthProperty(BorderWidthValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderTopWidth, value)
    {
    }

    private BorderTopWidthProperty()
    {
    }

    protected override CssProperty<BorderWidthValue> CreateEmpty()
    {
      return new BorderTopWidthProperty();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthProperty CreateDefault()
    {
      return new BorderTopWidthProperty(BorderWidthValue.CreateDefault());
    }
}
