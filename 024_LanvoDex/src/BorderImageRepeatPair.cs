/*
 * Stores a horizontal and a vertical border image repeat value parsed from one or two tokens, and
 * writes them back as text through the same enum parser. The parameterless constructor, reached
 * through CreateDefault, sets both axes to enum value 0 and uses the token from CssToken.zcy as
 * the node's token.
 */
using System.Collections.Generic;
using System.Text;
using LanvoDex.Actions;

internal class BorderImageRepeatPair : CssValueNode
{
    private readonly LanvoDex.General.Paper.Css.
                Model.BorderImageRepeat horizontal;
    private readonly LanvoDex.General.Paper.Css.
                Model.BorderImageRepeat vertical;

    internal BorderImageRepeatPair(IList<CssToken> tokens)
        : base(tokens[0])
    {
        // The first token also becomes the base node token, so the node's token is where the value
        // starts.
        var parser = EnumParser.
                    xgk<LanvoDex.General.Paper.Css.
                    Model.BorderImageRepeat>();

        // With one token both axes take the same value. With two tokens, horizontal comes from the
        // first and vertical from the second.
        if (tokens.Count == 1)
        {
            horizontal = vertical = parser.
                        __n5feceb66ffc86f38d952786c(tokens[0]);
        }
        else if (tokens.Count == 2)
        {
            horizontal = parser.
                        __n5feceb66ffc86f38d952786c(tokens[0]);
            vertical = parser.
                        __n5feceb66ffc86f38d952786c(tokens[1]);
        }
        else
        {
            // Three or more tokens are rejected by reporting the third token, which is the first
            // one that has no axis to fill.
            throw new ParseException2(tokens[2]);
        }
    }

    internal BorderImageRepeatPair()
        : base(CssToken.zcy())
    {
        vertical = horizontal = 0;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string
                BuildValue()
    {
        var text = new StringBuilder();
        var parser = EnumParser.
                    xgk<LanvoDex.General.Paper.Css.
                    Model.BorderImageRepeat>();
        // The format string gets the horizontal text first and the vertical text second, so output
        // order matches parse order.
        text.AppendFormat(PdfNamedAction.b("%s%s", 0),
                    parser.__n6b51d431df5d7f141cbececc
                    (Horizontal()),
                    parser.__n6b51d431df5d7f141cbececc
                    (Vertical()));
        return text.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static BorderImageRepeatPair CreateDefault()
    {
        return new BorderImageRepeatPair();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.
                Css.Model.BorderImageRepeat Horizontal()
    {
        return horizontal;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.
                Css.Model.
                BorderImageRepeat Vertical()
    {
        return vertical;
    }
}
