/*
 * Converts between the AnimationDirection enum and its text and token forms. Format turns a member
 * into a string literal. One TryParse reads the TokenType returned by tokenator.ᜅ(), and the other
 * compares a lowercased string against literals. The two parsers fail differently: the token
 * overload returns false with Normal, while the string overload throws ArgumentException.
 */
using LanvoDex.General.Paper.Css.Model;
using System;

internal class AnimationDirectionConverter : sprᴉ<LanvoDex.General.Paper.Css.Model.AnimationDirection>
{
    /// <summary>
    /// Any value other than the four named members, such as an integer cast to AnimationDirection,
    /// falls out of the switch and throws ArgumentException.
    /// </summary>
    public override string Format(LanvoDex.General.Paper.Css.Model.AnimationDirection value)
    {
        switch (value)
        {
            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal:
                return "";

            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse:
                return "";

            case LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate:
                return "";

            case LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse:
                return "";
        }
        throw new ArgumentException("");
    }

    public override bool TryParse(TokenReader tokenator, out LanvoDex.General.Paper.Css.Model.AnimationDirection result)
    {
        // The outcome depends only on the TokenType that tokenator.ᜅ() returns. Callers must check
        // the bool, because result is Normal on every failure as well as on a real Normal.
        switch (tokenator.ᜅ())
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNormal:
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordReverse:
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternate:
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
                return true;

            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlternateReverse:
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
                return true;

            // KeywordInfinite has its own case but ends exactly like any unlisted token type:
            // Normal with false.
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInfinite:
                result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
                return false;
        }
        result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
        return false;
    }

    public override bool TryParse(string token, out LanvoDex.General.Paper.Css.Model.AnimationDirection result)
    {
        // Lowercasing first lets differently cased input reach the same comparisons. A null token
        // throws NullReferenceException here.
        string key = token.ToLower();
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Normal;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Reverse;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.AnimationDirection.Alternate;
            return true;
        }
        if (key == "")
        {
            result = LanvoDex.General.Paper.Css.Model.AnimationDirection.AlternateReverse;
            return true;
        }
        // Only input that matches none of the literals reaches this line, so this overload never
        // returns false.
        throw new ArgumentException("");
    }
}
