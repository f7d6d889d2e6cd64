/// <summary>
/// Bottom offset property holding an OffsetValue. It is built either from the property token and
/// its value tokens or from a ready value. CreateDefault wraps OffsetValue.CreateDefault, and
/// CreateEmpty returns a blank instance through the private constructor.
/// </summary>
internal class BottomProperty : CssProperty<OffsetValue>
{
    internal BottomProperty(ComponentValue token, global::System.Collections.Generic.IList<ComponentValue> tokens)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, token, tokens)
    {
    }

    internal BottomProperty(OffsetValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Bottom, value)
    {
    }

    private BottomProperty()
    {
    }

    protected override CssProperty<OffsetValue> CreateEmpty()
    {
      return new BottomProperty();
    }

    [global::System.Runtime.CompilerServices.SpecialName]
    public static BottomProperty CreateDefault()
    {
      return new BottomProperty(OffsetValue.CreateDefault());
    }
}
