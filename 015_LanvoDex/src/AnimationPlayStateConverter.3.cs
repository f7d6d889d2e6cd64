/*
 * Converts the CSS animation play state to and from its enum, CSS tokens and strings, split the
 * same way as the other keyword converters. Format yields a string from PdfNamedAction.b,
 * TryParseToken returns false on any non-keyword token, and TryParse throws on unknown text.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

/// <summary>
/// CSS3安动动画的播放状态属性，取值为 Running 和 Paused
/// </summary>
class AnimationPlayStateConverter : CssEnumConverter<AnimationPlayState>
{
    public AnimationPlayStateConverter()
    {
    }

    public override string Format(AnimationPlayState v)
    {
        switch (v)
        {
            case AnimationPlayState.Running:
                return PdfNamedAction.b("", 9);

            case AnimationPlayState.Paused:
                return PdfNamedAction.b("", 9);
        }
        throw new ArgumentException(PdfNamedAction.b("", 9));
    }

    public override bool TryParseToken(TokenReader token, out AnimationPlayState r)
    {
        switch (token.GetTokenType())
        {
            case TokenType.KeywordRunning:
                r = AnimationPlayState.Running;
                return true;

            case TokenType.KeywordPaused:
                r = AnimationPlayState.Paused;
                return true;
        }
        // Running is only the required out value on failure. The false return is what tells the
        // caller there was no match.
        r = AnimationPlayState.Running;
        return false;
    }

    public override bool TryParse(string v, out AnimationPlayState r)
    {
        // "PAUSED" lowercases to "paused" and matches. Any other text, including an empty string,
        // throws ArgumentException rather than returning false.
        switch (v.ToLower())
        {
            case "paused":
                r = AnimationPlayState.Paused;
                return true;

            case "running":
                r = AnimationPlayState.Running;
                return true;
        }
        throw new ArgumentException(PdfNamedAction.b("", 12));
    }
}
