/*
 * Converts Model.AnimationDirection and Model.Align between enum members and CSS text, using the
 * same three CssValueConverter overrides as the other converters: Serialize, a token Deserialize
 * driven by lxa.zcw(), and a string Deserialize that lowercases its input first. An unknown token
 * yields false with the first enum member as a placeholder, while unknown strings and unlisted
 * enum values throw ArgumentException.
 */
using System;
using LanvoDex.Actions;
using Model = LanvoDex.General.Paper.Css.Model;
using Parser = LanvoDex.General.Paper.Css.Parser;

class AnimationDirectionConverter : CssValueConverter<Model.AnimationDirection>
{
    public override string Serialize(Model.AnimationDirection instance)
    {
        // Normal, Reverse, Alternate and AlternateReverse are the only values with a case;
        // anything else throws rather than returning text.
        switch (instance)
        {
            case Model.AnimationDirection.Normal:
                return PdfNamedAction.b("", 15);
            case Model.AnimationDirection.Reverse:
                return PdfNamedAction.b("", 15);
            case Model.AnimationDirection.Alternate:
                return PdfNamedAction.b("", 15);
            case Model.AnimationDirection.AlternateReverse:
                return PdfNamedAction.b("", 15);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 15));
        }
    }

    public override bool Deserialize(CssTokenReader lxa, out Model.AnimationDirection instance)
    {
        // One token is read and matched against four direction keywords.
        var token = lxa.zcw();
        switch (token)
        {
            case Parser.TokenType.KeywordNormal:
                instance = Model.AnimationDirection.Normal;
                return true;
            case Parser.TokenType.KeywordReverse:
                instance = Model.AnimationDirection.Reverse;
                return true;
            case Parser.TokenType.KeywordAlternate:
                instance = Model.AnimationDirection.Alternate;
                return true;
            case Parser.TokenType.KeywordAlternateReverse:
                instance = Model.AnimationDirection.AlternateReverse;
                return true;
            // Normal only satisfies the out parameter; a caller must treat the false result as no
            // match and ignore instance.
            default:
                instance = Model.AnimationDirection.Normal;
                return false;
        }
    }

    public override bool Deserialize(string value, out Model.AnimationDirection instance)
    {
        // Lowercasing makes the comparison case-insensitive under the current culture; a null
        // value fails here.
        string key = value.ToLower();
        if (key == PdfNamedAction.b("", 4))
        {
            instance = Model.AnimationDirection.Normal;
            return true;
        }
        if (key == PdfNamedAction.b("", 4))
        {
            instance = Model.AnimationDirection.Reverse;
            return true;
        }
        if (key == PdfNamedAction.b("", 4))
        {
            instance = Model.AnimationDirection.Alternate;
            return true;
        }
        if (key == PdfNamedAction.b("", 4))
        {
            instance = Model.AnimationDirection.AlternateReverse;
            return true;
        }
        // An unmatched string throws, so a caller of this overload never sees false.
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }
}

class AlignConverter : CssValueConverter<Model.Align>
{
    /// <summary>
    /// Align mixes vertical members (Top, Center, Bottom) and horizontal ones (Left, Right) in one
    /// enum, and Center is shared by both axes.
    /// </summary>
    public override string Serialize(Model.Align instance)
    {
        switch (instance)
        {
            case Model.Align.Top:
                return PdfNamedAction.b("", 0);
            case Model.Align.Center:
                return PdfNamedAction.b("", 0);
            case Model.Align.Bottom:
                return PdfNamedAction.b("", 0);
            case Model.Align.Left:
                return PdfNamedAction.b("", 0);
            case Model.Align.Right:
                return PdfNamedAction.b("", 0);
            default:
                throw new ArgumentException(PdfNamedAction.b("", 0));
        }
    }

    public override bool Deserialize(CssTokenReader lxa, out Model.Align instance)
    {
        // The token cases are listed horizontal first, but since each token type matches at most
        // one case, order does not change the result.
        switch (lxa.zcw())
        {
            case Parser.TokenType.KeywordLeft:
                instance = Model.Align.Left;
                return true;
            case Parser.TokenType.KeywordCenter:
                instance = Model.Align.Center;
                return true;
            case Parser.TokenType.KeywordRight:
                instance = Model.Align.Right;
                return true;
            case Parser.TokenType.KeywordTop:
                instance = Model.Align.Top;
                return true;
            case Parser.TokenType.KeywordBottom:
                instance = Model.Align.Bottom;
                return true;
            // Top is a placeholder for the required out value when the token is none of the five
            // alignment keywords.
            default:
                instance = Model.Align.Top;
                return false;
        }
    }

    public override bool Deserialize(string value, out Model.Align instance)
    {
        // The input is lowercased before the ordered checks, and the first equal key decides the
        // member.
        string key = value.ToLower();
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Align.Top;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Align.Center;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Align.Bottom;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Align.Left;
            return true;
        }
        if (key == PdfNamedAction.b("", 12))
        {
            instance = Model.Align.Right;
            return true;
        }
        // No match among the five checks ends in ArgumentException, unlike the token overload,
        // which returns false.
        throw new ArgumentException(PdfNamedAction.b("", 12));
    }
}
