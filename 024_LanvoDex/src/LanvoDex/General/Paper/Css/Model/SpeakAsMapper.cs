/*
 * Converts the CSS speak-as values of the SpeakAs enum to and from their keyword text in three
 * ways. Formatting turns a value into its hyphenated keyword. Reading takes the type of the next
 * token from a CSS token reader and maps keyword token types onto enum members. Parsing compares a
 * plain string with the same five keywords, ignoring case. The methods share no state and can be
 * called in any order.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;


namespace LanvoDex.General.Paper.Css.Model
{
    internal class SpeakAsMapper : ValueMapper<SpeakAs>
    {
        /// <summary>
        /// Each of the five members gets its lowercase hyphenated keyword. Normal breaks out of the
        /// switch and reaches the trailing return. Any other value, such as an integer cast to
        /// SpeakAs, throws ArgumentException.
        /// </summary>
        public override string FormatSpeakAs(SpeakAs value)
        {
            switch (value)
            {
                case SpeakAs.Normal:
                    break;
                case SpeakAs.SpellOut:
                    return "spell-out";
                case SpeakAs.Digits:
                    return "digits";
                case SpeakAs.LiteralPunctuation:
                    return "literal-punctuation";
                case SpeakAs.NoPunctuation:
                    return "no-punctuation";
                default:
                    throw new ArgumentException("value");
            }
            return "normal";
        }

        public override bool TryReadSpeakAs(CssTokenReader tokenReader, out SpeakAs result)
        {
            // Only the token type is examined here. Each of the five keyword types maps to exactly
            // one enum member.
            TokenType type = tokenReader.Get();

            switch (type)
            {
                case TokenType.KeywordSpellOut:
                    result = SpeakAs.SpellOut;
                    return true;
                case TokenType.KeywordNormal:
                    result = SpeakAs.Normal;
                    return true;
                case TokenType.KeywordLiteralPunctuation:
                    result = SpeakAs.LiteralPunctuation;
                    return true;
                case TokenType.KeywordNoPunctuation:
                    result = SpeakAs.NoPunctuation;
                    return true;
                case TokenType.KeywordDigits:
                    result = SpeakAs.Digits;
                    return true;
            }

            // For any other token type, result is still assigned Normal, as the out parameter
            // requires, and false reports that nothing matched.
            result = SpeakAs.Normal;
            return false;
        }

        public override bool TryParseSpeakAs(string value, out SpeakAs result)
        {
            string text = value;
            if (text != null)
            {
                // Lowercasing first lets "NORMAL" and "Normal" take the same branch as "normal".
                string text2 = text.ToLower();

                if (text2 == "normal")
                {
                    result = SpeakAs.Normal;
                    return true;
                }
                if (text2 == "spell-out")
                {
                    result = SpeakAs.SpellOut;
                    return true;
                }
                if (text2 == "digits")
                {
                    result = SpeakAs.Digits;
                    return true;
                }
                if (text2 == "literal-punctuation")
                {
                    result = SpeakAs.LiteralPunctuation;
                    return true;
                }
                if (text2 == "no-punctuation")
                {
                    result = SpeakAs.NoPunctuation;
                    return true;
                }
            }
            throw new ArgumentException("value");
        }
    }
}
