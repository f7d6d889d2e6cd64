/*
 * Converts between the speak-punctuation keywords none and code and the SpeakPunctuation enum, for
 * tokens, strings and output text.
 */
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class SpeakPunctuationConverter : ValueParser2<SpeakPunctuation>
{
    /// <summary>
    /// The output is the enum member name in lower case, for example Code becomes "code". Any other
    /// value throws an ArgumentException.
    /// </summary>
    public override string Format(SpeakPunctuation type)
    {
        switch (type)
        {
            case SpeakPunctuation.None:
                return SpeakPunctuation.None.ToString().ToLower();
            case SpeakPunctuation.Code:
                return SpeakPunctuation.Code.ToString().ToLower();
            default:
                throw new ArgumentException(" is an invalid keyword for speak-punctuation shortocut.");
        }
       
    }

    /// <summary>
    /// Keeps the try-pattern. An unrecognized token kind returns false and sets the out value to
    /// Code, which callers should ignore.
    /// </summary>
    public override bool TryParse(Token term, out SpeakPunctuation castTerm)
    {
        switch (term.Kind)
        {
            case TokenType.KeywordNone:
                castTerm = SpeakPunctuation.None;
                return true;
            case TokenType.KeywordCode:
                castTerm = SpeakPunctuation.Code;
                return true;
            default:
                castTerm = SpeakPunctuation.Code;
                return false;
        }
    }

    /// <summary>
    /// The text is lower-cased first, so "NONE" and "None" are both accepted. Unlike the token
    /// overload, unknown text throws an ArgumentException instead of returning false.
    /// </summary>
    public override bool TryParse(string cssToken, out SpeakPunctuation result)
    {
        switch (cssToken.ToLower())
        {
            case "none":
                result = SpeakPunctuation.None;
                return true;
            case "code":
                result = SpeakPunctuation.Code;
                return true;
            default:
                throw new ArgumentException(" is an invalid keyword for speak-punctuation shortocut.");
        }
    }
}
