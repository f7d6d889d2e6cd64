/*
 * Converts CSS word-break values between the WordBreak enum and the keywords normal, break-all and
 * keep-all, via Format and two TryParse overloads. The string overload lowercases its input and
 * throws ArgumentException on no match; the token overload checks the reader's current token type
 * and returns false with Normal on no match.
 */
using System;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css.Model;

class WordBreakConverter : IValueConverter<WordBreak>
{
    public override string Format(WordBreak value)
    {
     switch (value)
     {
         case WordBreak.Normal:
                return "normal";
         case WordBreak.BreakAll:
                return "break-all";
         case WordBreak.KeepAll:
                return "keep-all";             
         default:
               throw new ArgumentException("value");
     }
       
    }

    public override bool TryParse(string value, out WordBreak converted)
    {
        switch (value.ToLower())
        {
            case "normal":
                     converted = WordBreak.Normal;
                     return true;
            case "break-all":
                     converted = WordBreak.BreakAll;
                     return true;
            case "keep-all":
                     converted = WordBreak.KeepAll;
                     return true;               
        }

        // Any string other than the three keywords, after lowercasing, ends here; for example
        // "break-word" throws rather than returning false.
        throw new ArgumentException("value");
    }

    public override bool TryParse(TokenReader value, out WordBreak converted)
    {
        switch (value.GetTokenType())
        {
            case TokenType.KeywordNormal:
                converted = WordBreak.Normal;
                return true;
            case TokenType.KeywordBreakAll:
                converted = WordBreak.BreakAll;
                return true;
            case TokenType.KeywordKeepAll:
                converted = WordBreak.KeepAll;
                return true;
            default:
                converted = WordBreak.Normal;                    
                return false;
        }           
       
    }
}
