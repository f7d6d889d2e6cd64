/// <summary>
/// Holds one numeric value wrapped in BookmarkLevelValue, read from the first value token and
/// rejected when negative. CreateInitial wraps BookmarkLevelValue's initial value.
/// </summary>
internal class FlexGrowProperty : TypedCssProperty<BookmarkLevelValue>
{
    internal FlexGrowProperty(CssTokenReader nameToken, System.Collections.Generic.IList<CssTokenReader> valueTokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexGrow, nameToken, valueTokens)
    {

    }

    internal FlexGrowProperty(BookmarkLevelValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.FlexGrow, value)
    {

    }

    private FlexGrowProperty()
    {
    }
    internal override BookmarkLevelValue CreateValue(System.Collections.Generic.IList<CssTokenReader> tokens)
    {
        // Only the first value token is read; the rest of the list is not examined here.
        TokenReader reader = new TokenReader(GetNameToken(), tokens);
        reader.ReadNext();
        BookmarkLevelValue result = new BookmarkLevelValue(reader.GetCurrent());
        // The test is strictly below zero, so 0 passes and -1 raises UrlParseException at that
        // token.
        if (result.GetNumber().GetValue() < 0f)
        {
            throw new UrlParseException(reader.GetCurrent());
        }
        return result;
    }

    protected override TypedCssProperty<BookmarkLevelValue> CreateDefault()
    {
        return new FlexGrowProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static FlexGrowProperty CreateInitial()
    {
        return new FlexGrowProperty(BookmarkLevelValue.CreateInitial());
    }
}
