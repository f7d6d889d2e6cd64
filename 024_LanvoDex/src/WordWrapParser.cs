/*
 * Converts CSS word-wrap values between the WordWrap enum, text and tokens. ToCssValue maps Normal
 * and BreakWord to resource strings and throws ArgumentException for any other value. TryParse
 * compares lowercased text, and TryParseToken checks the reader's current token type. Both set
 * Normal and return false when nothing matches.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;
using System;
using LanvoDex;

internal class WordWrapParser : CssValueParser<WordWrap>
    {
        public override string ToCssValue(WordWrap A_0)
        {
            switch (A_0)
            {
                case WordWrap.Normal:
                    return Resource.NormalName;
                case WordWrap.BreakWord:
                    return Resource.BreakWordName;
                default:
                    throw new ArgumentException(Resource.InvalidValue);
            }
        }

        public override bool TryParse(string A_0, out WordWrap A_1)
        {
            // Lowercasing first lets "Break-Word" or "NORMAL" match.
            switch (A_0.ToLower())
            {
                case "normal":
                    A_1 = WordWrap.Normal;
                    return true;
                case "break-word":
                    A_1 = WordWrap.BreakWord;
                    return true;
                default:
                    // The out value must be assigned, so a failed parse still yields Normal; only
                    // the false return marks the failure.
                    A_1 = WordWrap.Normal;
                    return false;
            }
        }

        public override bool TryParseToken(TokenReader A_0, out WordWrap A_1)
        {
            // Decides by token type alone, without reading the token's text.
            switch (A_0.CurrentTokenType())
            {
                case TokenType.KeywordNormal:
                    A_1 = WordWrap.Normal;
                    return true;
                case TokenType.KeywordBreakWord:
                    A_1 = WordWrap.BreakWord;
                    return true;
                default:
                    A_1 = WordWrap.Normal;
                    return false;
            }
        }
    }
