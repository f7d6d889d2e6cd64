/*
 * Parses a one- or two-token position pair into two BackgroundPosition2 values, nmp and nmq,
 * exposed as First and Second. Left and right keywords set nmp, top and bottom set nmq, and any
 * other token fills nmp first and nmq second. Whichever field stays unset after parsing becomes a
 * centre position. BuildText writes both back through a single format string.
 */
using System;
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Parser;

internal partial class MarginShorthand : CssValueNode
{
    internal MarginShorthand(System.Collections.Generic.IList<CssToken> tokens)
        : base(tokens[0])
    {
        // A third token is rejected with CssUnexpectedTokenException naming that token.
        switch (tokens.Count)
        {
            case 1:
                ParseToken(tokens[0]);
                break;
            case 2:
                // Order matters only for tokens that are not side keywords: "top 10px" sets nmq
                // from top and then nmp from 10px, while "10px 20px" sets nmp to 10px and nmq to
                // 20px.
                ParseToken(tokens[0]);
                ParseToken(tokens[1]);
                break;
            default:
                throw new CssUnexpectedTokenException(tokens[2]);
        }

        if (nmp == null)
        {
            nmp = BackgroundPosition2.CreateCenter();
        }

        if (nmq == null)
        {
            nmq = BackgroundPosition2.CreateCenter();
        }
    }

    private static bool IsHorizontal(CssToken token)
    {
        return token.Type == TokenType.KeywordLeft || token.Type == TokenType.KeywordRight;
    }

    private static bool IsVertical(CssToken token)
    {
        return token.Type == TokenType.KeywordTop || token.Type == TokenType.KeywordBottom;
    }

    private void ParseToken(CssToken token)
    {
        if (IsHorizontal(token))
        {
            nmp = new BackgroundPosition2(token);
        }
        else if (IsVertical(token))
        {
            nmq = new BackgroundPosition2(token);
        }
        else if (nmp == null)
        {
            nmp = new BackgroundPosition2(token);
        }
        else
        {
            nmq = new BackgroundPosition2(token);
        }
    }

    /// <summary>
    /// Builds a value straight from two positions without parsing; the base receives an empty token
    /// because there is no source token.
    /// </summary>
    private MarginShorthand(BackgroundPosition2 first, BackgroundPosition2 second)
        : base(CssToken.CreateEmpty())
    {
        nmp = first;
        nmq = second;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string BuildText()
    {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        builder.AppendFormat(PdfNamedAction.b("", 5), First(), Second());
        return builder.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BackgroundPosition2 First()
    {
        return nmp;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public BackgroundPosition2 Second()
    {
        return nmq;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static MarginShorthand CreateDefault()
    {
        // Both positions are centre, the same result as a parse that sets neither field.
        return new MarginShorthand(BackgroundPosition2.CreateCenter(), BackgroundPosition2.CreateCenter());
    }
}
