/// <summary>
/// Holds the column-gap property as a ColumnGapValue that is either parsed from tokens or given
/// directly. Its default is normal, and CreateEmpty uses the private constructor.
/// </summary>
internal class ColumnGapProperty : PropertyBase<ColumnGapValue>
{
    internal ColumnGapProperty(CssToken A_0, System.Collections.Generic.IList<CssToken> A_1) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap, A_0, A_1)
    {
    }

    internal ColumnGapProperty(ColumnGapValue A_0) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnGap, A_0)
    {
    }

    private ColumnGapProperty()
    {
    }

    internal override ColumnGapValue ParseValue(System.Collections.Generic.IList<CssToken> A_0)
    {
        // The parser is built over the whole list and EnsureSingleToken is called on it. Only the
        // parser's current token is then wrapped into the value.
        CssValueParser a = new CssValueParser(GetPropertyType(), A_0);
        a.EnsureSingleToken();
        return new ColumnGapValue(a.Current());
    }

    protected override PropertyBase<ColumnGapValue> CreateEmpty()
    {
        return new ColumnGapProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ColumnGapProperty DefaultColumnGap()
    {
        return new ColumnGapProperty(ColumnGapValue.Normal());
    }
}
