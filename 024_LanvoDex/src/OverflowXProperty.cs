/// <summary>
/// Represents overflow-x as one keyword from the Overflow enum. KeywordPropertyBase parses it from
/// tokens or the value constructor sets it directly; the default is Visible.
/// </summary>
internal class OverflowXProperty : KeywordPropertyBase<LanvoDex.General.Paper.Css.Model.Overflow>
{
    internal OverflowXProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, name, parameters)
    {
    }

    internal OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, value)
    {
    }

    /// <summary>
    /// Reached only through CreateEmpty, which hands the base class an instance with nothing set.
    /// </summary>
    private OverflowXProperty()
    {
    }

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.Overflow>> CreateEmpty()
    {
      return new OverflowXProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static OverflowXProperty CreateDefault()
    {
      return new OverflowXProperty(LanvoDex.General.Paper.Css.Model.Overflow.Visible);
    }
}
