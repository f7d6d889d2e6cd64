/*
 * Expands a border-radius shorthand into four corner longhands. BuildBorderRadiusValues splits the
 * terms at a single slash into horizontal and vertical lists, Fill widens each list to four
 * entries by CSS-style repetition, and each corner gets one horizontal and one vertical term.
 * CreateInitialValues supplies four default corners.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusFactory : PropertyListBuilder
{
    internal BorderRadiusFactory(CssTerm source, IList<CssTerm> values)
        : base(PropertyType.BorderRadius, source, values) { }

    private BorderRadiusFactory() { }

    protected override ComponentList BuildBorderRadiusValues(IList<CssTerm> values, ComponentList result)
    {
        // An empty declaration is rejected, and the error reports the whole source term.
        if (values.Count == 0)
        {
            throw new ParseException(GetSource());
        }

        IList<CssTerm> first2 = new List<CssTerm>();
        IList<CssTerm> last2 = new List<CssTerm>();

        // Terms before the slash go to first2 and terms after it go to last2; a second slash
        // throws at that slash.
        bool isLeft = true;

        foreach (CssTerm value in values)
        {
            switch (value.TokenType)
            {
                case TokenType.OperatorDevide:
                    if (!isLeft)
                    {
                        throw new ParseException(value);
                    }

                    isLeft = false;

                    continue;

                default:
                    if (isLeft)
                    {
                        first2.Add(value);
                    }
                    else
                    {
                        last2.Add(value);
                    }

                    continue;
            }
        }

        // Each side holds at most four radii, so the error reports the fifth term.
        if (first2.Count > 4)
        {
            throw new ParseException(first2[4]);
        }
        else if (last2.Count > 4)
        {
            throw new ParseException(last2[4]);
        }

        first2 = Fill(first2);

        // With no slash, the vertical radii equal the horizontal ones. Example: 10px 20px / 5px
        // gives first2 10,20,10,20 and last2 5,5,5,5, so top-left is 10px/5px and top-right is
        // 20px/5px.
        if (last2.Count == 0)
        {
            last2 = first2;
        }
        else
        {
            last2 = Fill(last2);
        }

        result.Add(new TopLeftCornerRadius(GetSource(), new[] { first2[0], last2[0] }));
        result.Add(new TopRightCornerRadius(GetSource(), new[] { first2[1], last2[1] }));
        result.Add(new BottomRightCornerRadius(GetSource(), new[] { first2[2], last2[2] }));
        result.Add(new BottomLeftCornerRadius(GetSource(), new[] { first2[3], last2[3] }));

        return result;
    }

    /// <summary>
    /// Returns a four-entry array in top-left, top-right, bottom-right, bottom-left order. One
    /// value fills all four, two give a,b,a,b, three give a,b,c,b, and four are copied unchanged.
    /// </summary>
    private static IList<CssTerm> Fill(IList<CssTerm> values)
    {
        var bounds = new CssTerm[4];

        values.CopyTo(bounds, 0);

        var count = values.Count;

        switch (count)
        {
            case 1:
                bounds[1] = values[0];
                bounds[2] = values[0];
                bounds[3] = values[0];
                break;
            case 2:
                bounds[2] = values[0];
                bounds[3] = values[1];
                break;
            case 3:
                bounds[3] = values[1];
                break;
        }

        return bounds;
    }

    protected override ComponentList CreateInitialValues()
    {
        return new ComponentList()
        {
            TopLeftCornerRadius.DefaultStyle(),
            TopRightCornerRadius.DefaultStyle(),
            BottomRightCornerRadius.DefaultStyle(),
            BottomLeftCornerRadius.DefaultStyle()
        };
    }

    protected override CssProperty<CssParser> CreateInstance()
    {
        return new BorderRadiusFactory();
    }
}
