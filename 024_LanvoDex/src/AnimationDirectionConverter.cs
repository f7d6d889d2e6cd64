/*
 * Converts AnimationDirection values to and from CSS text as an override of
 * sprឿ<AnimationDirection>. ToCssName returns a string for each value, TryReadToken maps keyword
 * tokens to a direction, and TryParseName matches a lowercased name. Token reading signals failure
 * with false, while the string conversions throw ArgumentException on input they don't handle.
 */
using System;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class AnimationDirectionConverter : sprឿ<AnimationDirection>
{
    public override string ToCssName(AnimationDirection value)
    {
        // All four members are handled, so only an out-of-range value cast to AnimationDirection
        // reaches the throw.
        switch (value)
        {
            case AnimationDirection.Normal:
                return PdfNamedAction.b("", 11);
            case AnimationDirection.Reverse:
                return PdfNamedAction.b("", 11);
            case AnimationDirection.Alternate:
                return PdfNamedAction.b("", 11);
            case AnimationDirection.AlternateReverse:
                return PdfNamedAction.b("", 11);
        }
        throw new ArgumentException(PdfNamedAction.b("", 11));
    }

    public override bool TryReadToken(TokenReader reader, out AnimationDirection result)
    {
        switch (reader.ᜅ())
        {
            case TokenType.KeywordReverse:
                result = AnimationDirection.Reverse;
                return true;
            case TokenType.KeywordNormal:
                result = AnimationDirection.Normal;
                return true;
            case TokenType.KeywordAlternateReverse:
                result = AnimationDirection.AlternateReverse;
                return true;
            case TokenType.KeywordAlternate:
                result = AnimationDirection.Alternate;
                return true;
            // KeywordInfinite has its own case but ends exactly like an unmatched token: result
            // becomes Normal and the method returns false.
            case TokenType.KeywordInfinite:
                result = AnimationDirection.Normal;
                return false;
        }
        // Normal only fills the required out parameter; the false return tells the caller to
        // ignore it.
        result = AnimationDirection.Normal;
        return false;
    }

    public override bool TryParseName(string name, out AnimationDirection result)
    {
        // The name is lowercased with the current culture before any comparison, and a null name
        // throws NullReferenceException.
        string text = name.ToLower();
        if (text == PdfNamedAction.b("", 3))
        {
            result = AnimationDirection.Normal;
            return true;
        }
        if (text == PdfNamedAction.b("", 3))
        {
            result = AnimationDirection.Reverse;
            return true;
        }
        if (text == PdfNamedAction.b("", 3))
        {
            result = AnimationDirection.Alternate;
            return true;
        }
        if (text == PdfNamedAction.b("", 3))
        {
            result = AnimationDirection.AlternateReverse;
            return true;
        }
        // No match throws ArgumentException, unlike TryReadToken, which reports failure with
        // false.
        throw new ArgumentException(PdfNamedAction.b("", 3));
    }
}
