/*
 * Expands the margin shorthand into four side properties using the CSS one-to-four value rule. The
 * tokens are split into groups, and the number of groups decides which group each side gets.
 * CreateDefaultValues builds the same four sides from their defaults, and CreateEmpty supplies a
 * blank instance through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;
using System.Collections.Generic;

internal class MarginProperty : ShorthandProperty
{
    internal MarginProperty(CssToken owner, IList<CssToken> values)
        : base(PropertyType.Margin, owner, values)
    {
    }

    private MarginProperty() :
        base()
    {
    }

    /// <summary>
    /// Throws when no tokens are given, and also when grouping yields zero or more than four
    /// groups, since the default branch covers both. Every case appends top, bottom, left, right in
    /// that order, matching CreateDefaultValues, and returns the list it was given with the four
    /// entries added.
    /// </summary>
    protected override ValueList ExpandSides(IList<CssToken> v, ValueList l)
    {
        if (v.Count == 0)
        {
            throw new CssParseException(GetInformation());
        }
        IList<IList<CssToken>> values = TokenGrouping.SplitValues(v);
        switch (values.Count)
        {
            // One group applies the same value to all four sides.
            case 1:
                {
                    l.Add(new MarginTop(GetInformation(), values[0]));
                    l.Add(new MarginBottom(GetInformation(), values[0]));
                    l.Add(new MarginLeft(GetInformation(), values[0]));
                    l.Add(new MarginRightProperty(GetInformation(), values[0]));
                }
                break;
            // Two groups: the first is vertical and the second horizontal, so "1px 2px" gives top
            // and bottom 1px, left and right 2px.
            case 2:
                {
                    l.Add(new MarginTop(GetInformation(), values[0]));
                    l.Add(new MarginBottom(GetInformation(), values[0]));
                    l.Add(new MarginLeft(GetInformation(), values[1]));
                    l.Add(new MarginRightProperty(GetInformation(), values[1]));
                }
                break;
            // Three groups: "1px 2px 3px" gives top 1px, left and right 2px, bottom 3px.
            case 3:
                {
                    l.Add(new MarginTop(GetInformation(), values[0]));
                    l.Add(new MarginBottom(GetInformation(), values[2]));
                    l.Add(new MarginLeft(GetInformation(), values[1]));
                    l.Add(new MarginRightProperty(GetInformation(), values[1]));
                }
                break;
            // Four groups run clockwise from the top: index 0 is top, 1 right, 2 bottom, 3 left.
            case 4:
                {
                    l.Add(new MarginTop(GetInformation(), values[0]));
                    l.Add(new MarginBottom(GetInformation(), values[2]));
                    l.Add(new MarginLeft(GetInformation(), values[3]));
                    l.Add(new MarginRightProperty(GetInformation(), values[1]));
                }
                break;
            default:
                throw new CssParseException(GetInformation());
        }
        return l;
    }

    protected override ValueList CreateDefaultValues()
    {
        ValueList v = new ValueList();
        v.Add(MarginTop.CreateDefault());
        v.Add(MarginBottom.CreateDefault());
        v.Add(MarginLeft.CreateDefault());
        v.Add(MarginRightProperty.CreateDefault());
        return v;
    }

    protected override PropertyBase2<BackgroundValue> CreateEmpty()
    {
        return new MarginProperty();
    }
}
