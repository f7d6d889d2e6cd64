/*
 * Splits a border-radius shorthand into four component properties. ParseValues divides the tokens
 * at a single slash into a first and a second list, and Split expands each list to four tokens.
 * Entry i of both lists then becomes the token pair of the i-th component. Without a slash, the
 * second list reuses the first. CreateItems supplies default components in the same order as
 * ParseValues.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderRadiusProperty : MultiValueProperty
{
    internal BorderRadiusProperty(Token caller, IList<Token> param)
        : base(PropertyType.BorderRadius, caller, param)
    {
    }

    private BorderRadiusProperty() { }

    protected override ComponentList ParseValues(IList<Token> r, ComponentList resultCollector)
    {
        // An empty list is rejected up front, using the current reader token.
        if (r.Count == 0)
        {
            throw new UnexpectedTokenException(Reader());
        }
        IList<Token> sections = new List<Token>();
        IList<Token> second = new List<Token>();
        var first = true;

        foreach (var t in r)
        {
            switch (t.Kind)
            {
                // The first slash switches collection from sections to second; any later slash
                // throws at that token.
                case TokenType.OperatorDevide: //'/'
                    if (first)
                    {
                        first = false;
                    }
                    else
                    {
                        throw new UnexpectedTokenException(t);
                    }
                    break;
                default:
                    if (!first)
                    {
                        second.Add(t);
                    }
                    else
                    {
                        sections.Add(t);
                    }
                    break;
            }
        }

        // Each side of the slash holds at most four values, and the fifth is reported.
        if (sections.Count > 4) throw new UnexpectedTokenException(sections[4]);
        if (second.Count > 4) throw new UnexpectedTokenException(second[4]);

        sections = Split(sections);
        // No slash, or a slash with nothing after it, leaves second empty, so both radii of each
        // component come from the same token; "5px 10px" gives the pairs (5px, 5px), (10px, 10px),
        // (5px, 5px) and (10px, 10px).
        if (second.Count == 0) second = sections;
        else second = Split(second);

        // Each component receives exactly two tokens: the entry from the first list and the entry
        // from the second list at the same index.
        resultCollector.Add(new BoxShadowProperty(Reader(), new[] { sections[0], second[0] }));
        resultCollector.Add(new BorderTopRightRadiusProperty(Reader, new[] { sections[1], second[1] }));
        resultCollector.Add(new BorderBottomRightRadiusProperty(Reader(), new[] { sections[2], second[2] }));
        resultCollector.Add(new BorderBottomLeftRadiusProperty(Reader(), new[] { sections[3], second[3] }));

        return resultCollector;
    }


    /// <summary>
    /// Uses the same shorthand expansion as BorderImageSliceValue.Split: one value fills all four
    /// slots, two give [a, b, a, b], three give [a, b, c, b], and four are unchanged.
    /// </summary>
    private static IList<Token> Split(IList<Token> param)
    {
        var output = new Token[4];
        param.CopyTo(output, 0);

        switch (param.Count)
        {
            case 1:
                output[1] = output[2] = output[3] = param[0];
                break;

            case 2:
                {
                    output[2] = param[0];
                    output[3] = param[1];
                }
                break;

            case 3:
                output[3] = param[1];
                break;

            default:
                break;

        }
        return output;
    }


    /// <summary>
    /// The order of the defaults matches the order of the components that ParseValues adds, so
    /// index i refers to the same component in both lists.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        var output = new ComponentList();
        output.Add(BoxShadowProperty.CreateDefault());
        output.Add(BorderTopRightRadiusProperty.CreateInitial());
        output.Add(BorderBottomRightRadiusProperty.InitialBorderBottomRightRadius());
        output.Add(BorderBottomLeftRadiusProperty.InitialBorderBottomLeftRadius());
        return output;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance() { return new BorderRadiusProperty(); }
}
