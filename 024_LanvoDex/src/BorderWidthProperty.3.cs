/*
 * Expands the border-width shorthand into four per-side width properties. CreateSpecifiedValue
 * spreads one to four tokens over top, right, bottom and left in CSS shorthand order and adds each
 * side as its own declaration to the given list. CreateInitialDeclarations supplies the four side
 * defaults instead, and any other token count raises CssParseException.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class BorderWidthProperty : ShorthandPropertyBase
{
    #region · Constructor ·

    internal BorderWidthProperty(ComponentValue2 token, IList<ComponentValue2> tokenList)
        : base(PropertyType.BorderWidth, token, tokenList)
    {
    }

    private BorderWidthProperty()
    {
    }

    #endregion

    #region · Override PropertyParser ·

    protected override DeclarationList CreateSpecifiedValue(IList<ComponentValue2> tokenList,
        DeclarationList subParsers)
    {
        // Each side gets a fresh one-element array, so each side parser sees only its own token.
        switch (tokenList.Count)
        {
            case 0:
                throw new CssParseException(Token);
            case 1:
                subParsers.Add(new BorderTopWidthCssProperty(Token, new[] { tokenList[0] }));
                subParsers.Add(new BorderBottomWidthValue(Token, new[] { tokenList[0] }));
                subParsers.Add(new LeftBorderWidth(Token, new[] { tokenList[0] }));
                subParsers.Add(new RightBorderWidth(Token, new[] { tokenList[0] }));
                break;
            // With two values, the first sets top and bottom and the second sets left and right.
            // For example, "1px 2px" gives top=bottom=1px and left=right=2px.
            case 2:
                subParsers.Add(new BorderTopWidthCssProperty(Token, new[] { tokenList[0] }));
                subParsers.Add(new BorderBottomWidthValue(Token, new[] { tokenList[0] }));
                subParsers.Add(new LeftBorderWidth(Token, new[] { tokenList[1] }));
                subParsers.Add(new RightBorderWidth(Token, new[] { tokenList[1] }));
                break;
            // With three values, index 0 is top, index 1 sets left and right together, and index 2
            // is bottom.
            case 3:
                subParsers.Add(new BorderTopWidthCssProperty(Token, new[] { tokenList[0] }));
                subParsers.Add(new BorderBottomWidthValue(Token, new[] { tokenList[2] }));
                subParsers.Add(new LeftBorderWidth(Token, new[] { tokenList[1] }));
                subParsers.Add(new RightBorderWidth(Token, new[] { tokenList[1] }));
                break;
            // Four values follow the order top, right, bottom, left, so index 1 goes to right and
            // index 3 goes to left.
            case 4:
                subParsers.Add(new BorderTopWidthCssProperty(Token, new[] { tokenList[0] }));
                subParsers.Add(new BorderBottomWidthValue(Token, new[] { tokenList[2] }));
                subParsers.Add(new LeftBorderWidth(Token, new[] { tokenList[3] }));
                subParsers.Add(new RightBorderWidth(Token, new[] { tokenList[1] }));
                break;
            // More than four tokens, like zero tokens, is rejected.
            default:
                throw new CssParseException(Token);
        }

        return subParsers;
    }

    /// <summary>
    /// Builds a new list of the four side defaults that does not depend on any parsed tokens.
    /// </summary>
    protected override DeclarationList CreateInitialDeclarations()
    {
        var declarations = new DeclarationList();
        declarations.Add(BorderTopWidthCssProperty.CreateDefault());
        declarations.Add(BorderBottomWidthValue.CreateDefault());
        declarations.Add(LeftBorderWidth.CreateDefault());
        declarations.Add(RightBorderWidth.CreateDefault());
        return declarations;
    }

    protected override CssProperty<BorderWidthValue2> CreateEmptyInstance()
    {
        return new BorderWidthProperty();
    }

    #endregion
}
