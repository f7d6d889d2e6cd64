/*
 * Converts between the WordBreak enum and CSS text in both directions. ToCssValue maps each member
 * to a BlockAttribute string, TryParse compares lowercased text with those strings, and
 * TryParseToken maps keyword tokens from a TokenReader. Unknown text makes TryParse throw, while
 * an unknown token makes TryParseToken return false.
 */
using System;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

using LanvoDex.General.Paper.Css.Property;

namespace LanvoDex.General.Paper.Css.Property
{
    internal class WordBreakConverter : sprឿ<WordBreak>
    {
        public override string ToCssValue(WordBreak value)
        {
            switch (value)
            {
                case WordBreak.Normal:
                    return BlockAttribute.CssNormal;
                case WordBreak.BreakAll:
                    return BlockAttribute.CssBreakAll;
                case WordBreak.KeepAll:
                    return BlockAttribute.CssKeepAll;
                default:
                    // Any other value, such as an integer cast to WordBreak, throws instead of
                    // producing text.
                    throw new ArgumentException(BlockAttribute.CssNotFound);
            }
        }

        public override Boolean TryParse(string strValue, out WordBreak cssValue)
        {
            // A null strValue throws here. Mixed-case input matches only if the constants are
            // lowercase.
            string val = strValue.ToLower();
            if (BlockAttribute.CssNormal == val) { cssValue = WordBreak.Normal; return true; }
            if (BlockAttribute.CssBreakAll == val) { cssValue = WordBreak.BreakAll; return true; }
            if (BlockAttribute.CssKeepAll == val) { cssValue = WordBreak.KeepAll; return true; }
            // Unmatched text throws rather than returning false.
            throw new ArgumentException(BlockAttribute.CssNotFound);
        }

        public override Boolean TryParseToken(TokenReader parser, out WordBreak cssValue)
        {
            // The token is consumed even when it does not match, so after a false result the
            // reader has already advanced.
            TokenType token = parser.NextToken();
            switch (token)
            {
                case TokenType.KeywordNormal:
                    cssValue = WordBreak.Normal;
                    return true;
                case TokenType.KeywordBreakAll:
                    cssValue = WordBreak.BreakAll;
                    return true;
                case TokenType.KeywordKeepAll:
                    cssValue = WordBreak.KeepAll;
                    return true;
                default:
                    // A failed parse still sets cssValue to Normal, because an out parameter must
                    // be assigned.
                    cssValue = WordBreak.Normal;
                    return false;
            }
        }
    }
}
