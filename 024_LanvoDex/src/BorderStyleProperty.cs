/*
 * Expands the border-style shorthand into four longhand declarations. ParseValues takes one to
 * four tokens and hands each declaration a single token, chosen by the CSS box-side pattern.
 * CreateDefaults yields the same four declarations in the same order for when no value is given.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class BorderStyleProperty : ListPropertyBase
{

    internal BorderStyleProperty(TokenReader expression, IList<TokenReader> values)
        : base(PropertyType.BorderStyle, expression, values)
    { }

    private BorderStyleProperty() { }

    protected override DeclarationList ParseValues(IList<TokenReader> values, DeclarationList result)
    {
        // Every declaration gets the whole Expression for error reporting, but only its own
        // one-token array to parse.
        switch (values.Count)
        {
            case 0: throw new CssParseException(Expression);
            case 1:
                result.Add(new BorderTopStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new BorderBottomStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new LeftWidthValue(Expression, new TokenReader[] { values[0] }));
                result.Add(new BottomWidthValue(Expression, new TokenReader[] { values[0] }));
                break;
            // Example: "solid dashed" gives solid to BorderTopStyleProperty and
            // BorderBottomStyleProperty, and dashed to LeftWidthValue and BottomWidthValue.
            case 2:
                result.Add(new BorderTopStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new BorderBottomStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new LeftWidthValue(Expression, new TokenReader[] { values[1] }));
                result.Add(new BottomWidthValue(Expression, new TokenReader[] { values[1] }));
                break;
            // With three tokens the middle one is shared: "solid dashed dotted" sends dashed to
            // both LeftWidthValue and BottomWidthValue and dotted to BorderBottomStyleProperty.
            case 3:
                result.Add(new BorderTopStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new BorderBottomStyleProperty(Expression, new TokenReader[] { values[2] }));
                result.Add(new LeftWidthValue(Expression, new TokenReader[] { values[1] }));
                result.Add(new BottomWidthValue(Expression, new TokenReader[] { values[1] }));
                break;
            // Four tokens map by index: 0 to BorderTopStyleProperty, 1 to BottomWidthValue, 2 to
            // BorderBottomStyleProperty, 3 to LeftWidthValue.
            case 4:
                result.Add(new BorderTopStyleProperty(Expression, new TokenReader[] { values[0] }));
                result.Add(new BorderBottomStyleProperty(Expression, new TokenReader[] { values[2] }));
                result.Add(new LeftWidthValue(Expression, new TokenReader[] { values[3] }));
                result.Add(new BottomWidthValue(Expression, new TokenReader[] { values[1] }));
                break;
            // Five or more tokens fail before anything is added, so result is left unchanged.
            default:
                throw new CssParseException(Expression);
        }
        return result;
    }

    protected override DeclarationList CreateDefaults()
    {
        var result = new DeclarationList();
        result.Add(BorderTopStyleProperty.CreateDefault());
        result.Add(BorderBottomStyleProperty.CreateDefault());
        result.Add(LeftWidthValue.CreateDefault());
        result.Add(BottomWidthValue.CreateDefault());
        return result;
    }

    /// <summary>
    /// The instance comes from the private constructor, with no expression or values.
    /// </summary>
    protected override TypedProperty<CommaSeparatedList> CreateInstance()
    {
        return new BorderStyleProperty();
    }
}
