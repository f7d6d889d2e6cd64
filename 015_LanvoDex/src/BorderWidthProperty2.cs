/*
 * Expands the border-width shorthand into four longhand width properties, added in the order top,
 * bottom, left, right. ParseValues maps one to four tokens onto those sides and rejects any other
 * count. CreateItems gives the same four sides their initial values in the same order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanvoDex.General.Paper.Css.Model;

// http://www.w3.org/TR/css3-background/#border-width
internal class BorderWidthProperty2 : MultiValueProperty
{
    internal BorderWidthProperty2(Token reader, IList<Token> tokens)
        : base (PropertyType.BorderWidth, reader, tokens)
    {
    }

    BorderWidthProperty2()
    {
    }

    protected override ComponentList ParseValues(IList<Token> tokens, ComponentList values)
    {
        // The token count decides which token feeds each side. Zero tokens, or more than four,
        // throw an UnexpectedTokenException at the declaration's reader.
        switch (tokens.Count)
        {
            case 0:
                throw new UnexpectedTokenException(Reader());

            // One token sets all four sides, so "2px" gives 2px everywhere.
            case 1:
                values.Add(new BorderTopWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderBottomWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderLeftWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderRightWidthProperty(Reader(), new Token[] { tokens[0] }));
                break;

            // With two tokens, the first sets top and bottom and the second sets left and right,
            // so "1px 3px" gives 1px vertically and 3px horizontally.
            case 2:
                values.Add(new BorderTopWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderBottomWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderLeftWidthProperty(Reader(), new Token[] { tokens[1] }));
                values.Add(new BorderRightWidthProperty(Reader(), new Token[] { tokens[1] }));
                break;

            // With three tokens, the first is top, the second is both left and right, and the
            // third is bottom.
            case 3:
                values.Add(new BorderTopWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderBottomWidthProperty(Reader(), new Token[] { tokens[2] }));
                values.Add(new BorderLeftWidthProperty(Reader(), new Token[] { tokens[1] }));
                values.Add(new BorderRightWidthProperty(Reader(), new Token[] { tokens[1] }));
                break;

            // Four tokens run clockwise from the top, so "1px 2px 3px 4px" gives top 1px, right
            // 2px, bottom 3px and left 4px.
            case 4:
                values.Add(new BorderTopWidthProperty(Reader(), new Token[] { tokens[0] }));
                values.Add(new BorderBottomWidthProperty(Reader(), new Token[] { tokens[2] }));
                values.Add(new BorderLeftWidthProperty(Reader(), new Token[] { tokens[3] }));
                values.Add(new BorderRightWidthProperty(Reader(), new Token[] { tokens[1] }));
                break;

            default:
                throw new UnexpectedTokenException(Reader());
        }

        return values;
    }

    /// <summary>
    /// The default list uses the same side order as ParseValues, and each side comes from that
    /// side's own initial-value factory.
    /// </summary>
    protected override ComponentList CreateItems()
    {
        var items = new ComponentList();
        items.Add(BorderTopWidthProperty.CreateDefault());
        items.Add(BorderBottomWidthProperty.InitialBorderBottomWidth());
        items.Add(BorderLeftWidthProperty.CreateInitial());
        items.Add(BorderRightWidthProperty.GetInitial());
        return items;
    }

    protected override CssPropertyValue<ValueListFormatter> CreateInstance()
    {
        return new BorderWidthProperty2();
    }
}
