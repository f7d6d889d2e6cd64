/*
 * Converts flex-wrap values between the FlexWrap enum and keyword text: Format writes a member as
 * its Keywords constant, and the two TryParse overloads read a member back from a raw string or
 * from a Token already classified by the tokenizer.
 */
using Spire;
using System;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class FlexWrapConverter : ValueParser2<FlexWrap>
{
    public override string Format(FlexWrap value)
    {
        switch (value)
        {
            case FlexWrap.Nowrap:
                return Keywords.Nowrap;
            case FlexWrap.Wrap:
                return Keywords.Wrap;
            case FlexWrap.WrapReverse:
                return Keywords.WrapReverse;
            default:
                // Reached only by a value outside the three named members, such as a cast integer;
                // the message is always the Nowrap keyword.
                throw new ArgumentException(Keywords.Nowrap);
        }
    }

    public override bool TryParse(string value, out FlexWrap result)
    {
        // Lowering first makes the match case-insensitive against lowercase constants, and a null
        // value throws here.
        string keyword = value.ToLower();
        if (keyword == Keywords.Nowrap)
        {
            result = FlexWrap.Nowrap;
            return true;
        }
        else if (keyword == Keywords.Wrap)
        {
            result = FlexWrap.Wrap;
            return true;
        }
        if (keyword == Keywords.WrapReverse)
        {
            result = FlexWrap.WrapReverse;
            return true;
        }
        // An unknown string throws instead of giving false, so this overload returns true whenever
        // it returns at all.
        throw new ArgumentException(Keywords.Nowrap);
    }

    public override bool TryParse(Token token, out FlexWrap result)
    {
        TokenType type = token.Kind;
        switch (type)
        {
            case TokenType.KeywordNowrap:
                result = FlexWrap.Nowrap;
                return true;
            case TokenType.KeywordWrap:
                result = FlexWrap.Wrap;
                return true;
            case TokenType.KeywordWrapReverse:
                result = FlexWrap.WrapReverse;
                return true;
            default:
                // Nowrap only satisfies the out parameter; callers must check the false return.
                result = FlexWrap.Nowrap;
                return false;
        }
    }
}
