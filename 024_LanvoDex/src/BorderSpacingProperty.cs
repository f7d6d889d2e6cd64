/*
 * Parses border-spacing into a BorderSpacingValue that holds one or two lengths, each paired with
 * the term it came from, and rejects any other term count.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System.Collections.Generic;
internal class BorderSpacingProperty : CssPropertyBase<BorderSpacingValue>
{
    internal BorderSpacingProperty(CssTerm _Inherit, IList<CssTerm> _Initial) : base(PropertyType.BorderSpacing, _Inherit, _Initial) { }
    internal BorderSpacingProperty(BorderSpacingValue _InitialValue) : base(PropertyType.BorderSpacing, _InitialValue) { }
    private BorderSpacingProperty() { }
    /// <summary>
    /// One term gives a single length; two terms are read as horizontal then vertical, so "2px 4px"
    /// yields horizontal 2px and vertical 4px. Each length is parsed by a new CssLengthParser.
    /// </summary>
    internal override BorderSpacingValue ParseValues(IList<CssTerm> value)
    {
        CssLength horizontal;
        CssLength vertical;
        switch (value.Count)
        {
            // With no term to report, the exception is built from the inherit term; three or more
            // terms take the same path in the default branch.
            case 0:
                {
                    throw new CssParseException(this.GetInherit());
                }
            case 1:
                {
                    if (new CssLengthParser().TryParse(value[0], out horizontal))
                    {
                        return new BorderSpacingValue(value[0], horizontal);
                    }

                    throw new CssParseException(value[0]);
                }

            case 2:
                {
                    // The first term is validated before the second is read, so when both are
                    // invalid the exception names the first.
                    if (!new CssLengthParser().TryParse(value[0], out horizontal))
                    {
                        throw new CssParseException(value[0]);
                    }

                    if (new CssLengthParser().TryParse(value[1], out vertical))
                    {
                        return new BorderSpacingValue(value[0], horizontal, value[1], vertical);
                    }

                    throw new CssParseException(value[1]);
                }

            default:
                {
                    throw new CssParseException(this.GetInherit());
                }
        }
    }

    protected override CssPropertyBase<BorderSpacingValue> CreateEmpty()
    {
        return new BorderSpacingProperty();
    }

    public static BorderSpacingProperty CreateInitial()
    {
        return new BorderSpacingProperty(BorderSpacingValue.CreateInitial());
    }

}
