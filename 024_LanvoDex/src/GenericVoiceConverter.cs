/*
 * Maps the three generic voice keywords between the enum, parser tokens and plain text. Format and
 * both parse methods cover the same three values: male, female and child.
 */
using System;
using LanvoDex.General.Paper.Uof;
using System.Windows.Forms;
using LanvoDex.General.Paper.Ofd;
using LanvoDex.General.Paper.Css.Syntax;
using LanvoDex.General.Paper.Css.Parser;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;

using LanvoDex.General.Paper.Uof.Op;
using LanvoDex.Xmp.Core;

class GenericVoiceConverter : KeywordConverter<GenericVoice>
{
    public override string Format(GenericVoice A_0)
    {
        switch (A_0)
        {
            case GenericVoice.Female:
                return "female";
            case GenericVoice.Child:
                return "child";
            case GenericVoice.Male:
                return "male";
            default:
                // An enum value with no case, such as a cast integer, reaches this default and
                // throws.
                throw new ArgumentException("value");
        }
    }

    public override bool TryParseToken(TokenReader A_0, out GenericVoice A_1)
    {
        switch (A_0.GetTokenType())
        {
            case TokenType.KeywordMale:
                A_1 = GenericVoice.Male;
                return true;
            case TokenType.KeywordFemale:
                A_1 = GenericVoice.Female;
                return true;
            case TokenType.KeywordChild:
                A_1 = GenericVoice.Child;
                return true;
            default:
                // Male is only a filler for the required out value; callers must check the false
                // return before using it.
                A_1 = GenericVoice.Male;
                return false;
        }
    }

    public override bool TryParseText(string A_0, out GenericVoice A_1)
    {
        // Text is lowercased first, so "FEMALE" yields Female; unrecognized text throws
        // ArgumentException and this method never returns false.
        switch (A_0.ToLower())
        {
            case "male":
                A_1 = GenericVoice.Male;
                return true;
            case "female":
                A_1 = GenericVoice.Female;
                return true;
            case "child":
                A_1 = GenericVoice.Child;
                return true;
            default:
                throw new ArgumentException("value");
        }
    }
}
