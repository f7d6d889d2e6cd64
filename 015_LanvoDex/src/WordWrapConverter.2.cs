/*
 * Converts WordWrap values to and from the keywords normal and break-word, as plain strings and as
 * tokens. Format and TryParse share the same two pairs, with TryParse lowercasing its input first,
 * while TryParseToken maps only the type of tokens.Current.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;

/// <summary>
/// Defines the word wrap value converter.
/// </summary>
internal sealed class WordWrapConverter : Base<WordWrap>
{
    #region Methods

    public override string Format(WordWrap value)
    {
        switch (value)
        {
            case WordWrap.Normal: return "normal";
            case WordWrap.BreakWord: return "break-word";
        }

        // A value other than Normal or BreakWord throws instead of producing text.
        throw new ArgumentException("value");
    }

    public override bool TryParse(string value, out WordWrap result)
    {
        // Lowercasing makes "Break-Word" parse like "break-word"; a null string fails here with a
        // NullReferenceException.
        switch (value.ToLower())
        {
            case "normal":
                result = WordWrap.Normal;
                return true;
            case "break-word":
                result = WordWrap.BreakWord;
                return true;
        }

        // Unrecognised text throws an ArgumentException rather than returning false.
        throw new ArgumentException("value");
    }

    public override bool TryParseToken(TokenReader tokens, out WordWrap result)
    {
        switch (tokens.Current)
        {
            case TokenType.KeywordNormal:
                result = WordWrap.Normal;
                return true;
            case TokenType.KeywordBreakWord:
                result = WordWrap.BreakWord;
                return true;
        }

        // An unmatched token leaves the out value as Normal, with false marking the failure.
        result = WordWrap.Normal;
        return false;
    }

    #endregion

}
