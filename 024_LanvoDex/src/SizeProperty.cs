/// <summary>
/// Holds a page size declaration as a PageSizeValue built from the full parameter token list,
/// leaving all validation to PageSizeValue. The default is PageSizeValue.Auto.
/// </summary>
internal class SizeProperty : TypedProperty<PageSizeValue>
{
    internal SizeProperty(
      TokenReader name,
      System.Collections.Generic.IList<TokenReader> parameters)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Size, name, parameters)
    {
    }

    internal SizeProperty(PageSizeValue value)
      : base(LanvoDex.General.Paper.Css.Model.PropertyType.Size, value)
    {
    }

    private SizeProperty()
    {
    }

    internal override PageSizeValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
      // The whole token list is passed on unread, so PageSizeValue alone decides which tokens it
      // accepts.
      return new PageSizeValue(tokens);
    }

    protected override TypedProperty<PageSizeValue> CreateEmpty()
    {
      return new SizeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static SizeProperty CreateDefault()
    {
      return new SizeProperty(PageSizeValue.Auto());
    }
}
