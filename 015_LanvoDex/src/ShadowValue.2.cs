/*
 * Parses and holds a shadow made of x and y offsets, an optional blur radius and an optional
 * color, or the none keyword. The token-list constructor does all parsing and validation, throwing
 * ParseException at the first token that does not fit. The parameterless constructor and None()
 * build the none form with every length and the color left null. ToCssString writes the parts back
 * in the parsed order.
 */
using LanvoDex.General.Paper.Css.Parser;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

internal class ShadowValue : ComponentBase
{
    readonly CssLength offsetX;

    readonly CssLength offsetY;

    readonly CssLength blurRadius;

    readonly ColorValue color;

    readonly bool isNone;

    /// <summary>
    /// An empty list fails at tokens[0] in the base call before any check. One token must be the
    /// none keyword; two tokens give only offsets and leave through the final branch's early
    /// return.
    /// </summary>
    internal ShadowValue(IList<TokenReader> tokens) : base(tokens[0])
    {
        if (tokens.Count == 1)
        {
            if (tokens[0].Kind == TokenType.KeywordNone)
            {
                isNone = true;
                return;
            }
            throw new ParseException(tokens[0]);
        }
        isNone = false;
        if (!new CssLengthParser(false).TryParse(tokens[0], out offsetX))
        {
            throw new ParseException(tokens[0]);
        }
        if (!new CssLengthParser(false).TryParse(tokens[1], out offsetY))
        {
            throw new ParseException(tokens[1]);
        }
        // The third token is a blur radius only when its kind is one of the listed length units;
        // any other kind is parsed as a color, so "2px 3px 4px" sets blur and "2px 3px red" sets
        // color.
        if (tokens.Count == 3)
        {
            TokenType tokenType = tokens[2].Kind;
            if (tokenType == TokenType.ValueEms || tokenType == TokenType.ValuePx || tokenType == TokenType.ValuePt || tokenType == TokenType.ValuePc || tokenType == TokenType.ValueCm || tokenType == TokenType.ValueMm || tokenType == TokenType.ValueIn || tokenType == TokenType.ValueExs)
            {
                if (!new CssLengthParser(false).TryParse(tokens[2], out blurRadius))
                {
                    throw new ParseException(tokens[2]);
                }
                return;
            }
            CssColor cssColor;
            if (!new CssColorParser().TryParse(tokens[2], out cssColor))
            {
                throw new ParseException(tokens[2]);
            }
            color = new ColorValue(tokens[2], cssColor);
            return;
        }
        else if (tokens.Count == 4)
        {
            if (!new CssLengthParser(false).TryParse(tokens[2], out blurRadius))
            {
                throw new ParseException(tokens[2]);
            }
            CssColor cssColor;
            if (!new CssColorParser().TryParse(tokens[3], out cssColor))
            {
                throw new ParseException(tokens[3]);
            }
            color = new ColorValue(tokens[2], cssColor);
            return;
        }
        else
        {
            // Only the two-token case reaches here with four or fewer tokens; five or more throw
            // at the fifth token.
            if (tokens.Count <= 4)
            {
                return;
            }
            throw new ParseException(tokens[4]);
        }

    }
    internal ShadowValue() : base(TokenReader.Empty())
    {
        isNone = true;

    }
    public bool IsNone()
    {
        return isNone;

    }
    public Color? ShadowColor()
    {
        if (color != null)
        {
            return new Color?(color.ToColor());
        }
        return null;

    }
    public CssLength BlurRadius()
    {
        return blurRadius;

    }
    public CssLength OffsetY()
    {
        return offsetY;

    }
    public CssLength OffsetX()
    {
        return offsetX;

    }
    /// <summary>
    /// Writes "none", or the offsets followed by blur and color only when they were parsed, each
    /// part separated by one space.
    /// </summary>
    protected override string ToCssString()
    {
        StringBuilder stringBuilder = new StringBuilder();
        if (IsNone())
        {
            stringBuilder.Append("none");
        }
        else
        {
            stringBuilder.AppendFormat("{0} {1}", offsetX, offsetY);
            if (blurRadius != null)
            {
                stringBuilder.AppendFormat(" {0}", blurRadius);
            }
            if (color != null)
            {
                stringBuilder.AppendFormat(" {0}", color);
            }
        }
        return stringBuilder.ToString();
    }
    public static ShadowValue None()
    {
        return new ShadowValue();
    }
}
