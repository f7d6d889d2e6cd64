/*
 * Converts AnimationPlayState between its Running and Paused members and CSS text: Format maps a
 * member to a string from PdfNamedAction.b, one TryParse reads the current token type, the other
 * compares a lowercased string.
 */
using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

internal class AnimationPlayStateConverter : CssValueConverter<AnimationPlayState>
{
    // Methods
    public override string Format(AnimationPlayState value)
    {
        switch (value)
        {
            case AnimationPlayState.Running:
                return PdfNamedAction.b("", 4);

            case AnimationPlayState.Paused:
                return PdfNamedAction.b("", 4);
        }
        // Reached for any value outside the two named members, such as a cast integer.
        throw new ArgumentException(PdfNamedAction.b("", 4));
    }


    public override bool TryParse(CssTokenReader reader, out AnimationPlayState result)
    {
        switch (reader.GetTokenType())
        {
            case TokenType.KeywordRunning:
                result = AnimationPlayState.Running;
                return true;

            case TokenType.KeywordPaused:
                result = AnimationPlayState.Paused;
                return true;
        }
        // On no match result must still be assigned as an out parameter, and false signals
        // failure.
        result = AnimationPlayState.Running;
        return false;
    }

    public override bool TryParse(string value, out AnimationPlayState result)
    {
        string str;
        // Lowercasing first makes the keyword comparison ignore case.
        if ((str = value.ToLower()) != null)
        {
            if (str == PdfNamedAction.b("", 9))
            {
                result = AnimationPlayState.Running;
                return true;
            }
            if (str == PdfNamedAction.b("", 9))
            {
                result = AnimationPlayState.Paused;
                return true;
            }
        }
        // An unmatched string throws rather than returning false, unlike the token overload.
        throw new ArgumentException(PdfNamedAction.b("", 9));
    }
}
