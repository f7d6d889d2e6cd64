/*
 * Converts the CSS speak-punctuation value between the SpeakPunctuation enum and its two keywords,
 * code and none. Format maps each member to its keyword. TryReadValue maps the type of the current
 * token from a TokenStream, and TryParse maps lowercased text.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakPunctuationConverter : ValueConverter<SpeakPunctuation>
{
    public override string Format(SpeakPunctuation value)
    {
        switch (value)
        {
            case SpeakPunctuation.Code:
                return "code";
            case SpeakPunctuation.None:
                return "none";
        }
        throw new ArgumentException("invalid value");
    }

    /// <summary>
    /// Looks only at the current token type; for any other token it reports failure and sets Code
    /// as the placeholder result.
    /// </summary>
    public override bool TryReadValue(TokenStream stream, out SpeakPunctuation result)
    {
        TokenType token = stream.GetTokenType();
        switch (token)
        {
            case TokenType.KeywordNone:
                result = SpeakPunctuation.None;
                return true;
            case TokenType.KeywordCode:
                result = SpeakPunctuation.Code;
                return true;
        }
        result = SpeakPunctuation.Code;
        return false;
    }
    public override bool TryParse(String text, out SpeakPunctuation result)
    {
        String v;
        // Lowercasing first makes the match case-insensitive, so "None" and "NONE" both parse;
        // text matching neither keyword falls through to the exception.
        if ((v = text.ToLower()) != null)
        {
            if (v == "code")
            {
                result = SpeakPunctuation.Code;
                return true;
            }
            else if (v == "none")
            {
                result = SpeakPunctuation.None;
                return true;
            }
        }
        throw new ArgumentException("invalid string format");
    }
}
