/*
 * Builds a CSS position value from one or two tokens, assigning each to a horizontal or a vertical
 * component. Keyword tokens go to their own axis, and other tokens fill horizontal first, then
 * vertical. Any axis still unset after the constructor gets PositionComponent.Default(), and the
 * static Default() builds a value with both axes defaulted.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.General.Paper.Css.Parser;

internal class PositionValue : CssValueBase
{
    private PositionComponent horizontal;
    private PositionComponent vertical;

    internal PositionValue(IList<TokenReader> tokens) : base(tokens[0])
    {
        // Three or more tokens throw a parse error reported at the third token.
        if (tokens.Count == 1)
        {
            AddComponent(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            AddComponent(tokens[0]);
            AddComponent(tokens[1]);
        }
        else
        {
            throw new CssParseException(tokens[2]);
        }
        if (horizontal == null)
        {
            horizontal = PositionComponent.Default();
        }
        if (vertical == null)
        {
            vertical = PositionComponent.Default();
        }
    }

    private static bool IsHorizontal(TokenReader token)
    {
        if (token.Kind == TokenType.KeywordLeft)
        {
            return true;
        }
        return token.Kind == TokenType.KeywordRight;
    }

    private static bool IsVertical(TokenReader token)
    {
        if (token.Kind == TokenType.KeywordTop)
        {
            return true;
        }
        return token.Kind == TokenType.KeywordBottom;
    }

    /// <summary>
    /// Order matters for non-keyword tokens. In 'top 10px', top sets vertical and 10px then fills
    /// the still-unset horizontal. In '10px 20px', horizontal is 10px and vertical is 20px. A later
    /// keyword for the same axis replaces the earlier one, so 'left right' keeps right.
    /// </summary>
    private void AddComponent(TokenReader token)
    {
        if (IsHorizontal(token))
        {
            horizontal = new PositionComponent(token);
        }
        else if (IsVertical(token))
        {
            vertical = new PositionComponent(token);
        }
        else if (horizontal == null)
        {
            horizontal = new PositionComponent(token);
        }
        else
        {
            vertical = new PositionComponent(token);
        }
    }

    private PositionValue(PositionComponent horizontal, PositionComponent vertical) : base(TokenReader.Empty())
    {
        this.horizontal = horizontal;
        this.vertical = vertical;
    }

    protected override string Text()
    {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.AppendFormat(" %1% %2%", Horizontal(), Vertical());
        return stringBuilder.ToString();
    }

    public PositionComponent Horizontal()
    {
        return horizontal;
    }

    public PositionComponent Vertical()
    {
        return vertical;
    }

    public static PositionValue Default()
    {
        return new PositionValue(PositionComponent.Default(), PositionComponent.Default());
    }
}
