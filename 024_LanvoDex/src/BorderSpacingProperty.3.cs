/// <summary>
/// Holds the border-spacing property as a typed value, built either from CSS terms or from a ready
/// BorderSpacingValue. ParseValues turns one or two length terms into a BorderSpacingValue and
/// throws CssParseException for anything else.
/// </summary>
internal class BorderSpacingProperty : CssProperty2<BorderSpacingValue>
{
    internal BorderSpacingProperty(CssTerm term, System.Collections.Generic.IList<CssTerm> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderSpacing, term, values)
    {
    }

    internal BorderSpacingProperty(BorderSpacingValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderSpacing, value)
    {
    }

    private BorderSpacingProperty()
    {
    }

    internal override BorderSpacingValue ParseValues(System.Collections.Generic.IList<CssTerm> values)
    {
        CssLength horizontal;
        CssLength vertical;
        // The term count picks the form: one term is a single length, two terms are horizontal
        // then vertical. Zero terms, or three or more (which reach the default case), throw.
        switch (values.Count)
        {
        case 0:
            throw new CssParseException(jeo());
        case 1:
            // A single term builds a value from that term and its length alone, with no separate
            // vertical length.
            if (new CssLengthParser().__n5feceb66ffc86f38d952786c(values[0], out horizontal))
                return new BorderSpacingValue(values[0], horizontal);
            throw new CssParseException(values[0]);
        case 2:
            // The first term is checked before the second, so when both are invalid the exception
            // names values[0].
            if (new CssLengthParser().__n5feceb66ffc86f38d952786c(values[0], out horizontal))
            {
                if (new CssLengthParser().__n5feceb66ffc86f38d952786c(values[1], out vertical))
                    return new BorderSpacingValue(values[0], horizontal, values[1], vertical);
                throw new CssParseException(values[1]);
            }
            throw new CssParseException(values[0]);
        default:
            throw new CssParseException(jeo());
        }
    }

    protected override CssProperty2<BorderSpacingValue> CreateInstance()
    {
        // Returns an empty instance through the private constructor, for the base class to fill.
        return new BorderSpacingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderSpacingProperty CreateDefault()
    {
        return new BorderSpacingProperty(BorderSpacingValue.jgw());
    }

}
