/*
 * Maps ScanType to and from its two text names and its two keyword token kinds.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ScanTypeParser : ValueParser2<ScanType>
{
    public override string Format(ScanType A_0)
    {
        switch (A_0)
        {
            case ScanType.Interlace:
                return "interlace";
            case ScanType.Progressive:
                return "progressive";
            default:
                // Any value other than the two named members, such as a cast integer, cannot be
                // formatted and throws.
                throw new ArgumentException(A_0 + ".");
        }
    }

    public override bool TryParse(string A_0, out ScanType A_1)
    {
        // Lowercasing first makes matching case-insensitive, so "Interlace" parses; an unknown
        // name throws instead of returning false, so this overload never returns false.
        string name = A_0.ToLower();
        if (name == "interlace")
        {
            A_1 = ScanType.Interlace;
            return true;
        }
        else
        {
            if (name == "progressive")
            {
                A_1 = ScanType.Progressive;
                return true;
            }
            else
                throw new ArgumentException(A_0 + ".");
        }
    }

    public override bool TryParse(Token A_0, out ScanType A_1)
    {
        switch (A_0.Kind)
        {
            case TokenType.KeywordProgressive:
            {
                A_1 = ScanType.Progressive;
                return true;
            }
            case TokenType.KeywordInterlace:
            {
                A_1 = ScanType.Interlace;
                return true;
            }
        }

        // Unlike the string overload, any other token kind gives false; Progressive is set here
        // only because an out value must be assigned.
        A_1 = ScanType.Progressive;
        return false;
    }
}
