/*
 * Converts between ScanType and its CSS keywords. Format returns the resource keyword for
 * progressive or interlace. TryParse(string) lowercases the text and compares it to the same
 * constants. TryParse(Descriptor) decides from the token type set by the parser. Bad input throws
 * ArgumentException in Format and in the string parser, but only yields false in the descriptor
 * parser.
 */
using System;
using LanvoDex.General.Paper.Css;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
/// Defines the types of scan.
/// </summary>
internal class ScanTypeConverter : ValueConverter<ScanType>
{
    public override string Format(ScanType value)
    {
        switch (value)
        {
            case ScanType.Progressive:
                return Res.value_scan_progressive;
            case ScanType.Interlace:
                return Res.value_scan_interlace;
            default:
                throw new ArgumentException(Res.value_scan_error);
        }
    }

    public override bool TryParse(string text, out ScanType result)
    {
        // Lowercasing first lets input in any letter case match the case labels; a null text
        // throws at this call.
        switch (text.ToLower())
        {
            case Res.value_scan_progressive:
                result = ScanType.Progressive;
                return true;
            case Res.value_scan_interlace:
                result = ScanType.Interlace;
                return true;
            // Text other than the two keywords throws rather than returning false.
            default:
                throw new ArgumentException(Res.value_scan_error);
        }
    }

    public override bool TryParse(Descriptor descriptor, out ScanType result)
    {
        switch (descriptor.GetTokenType())
        {
            case TokenType.KeywordProgressive:
                result = ScanType.Progressive;
                return true;
            case TokenType.KeywordInterlace:
                result = ScanType.Interlace;
                return true;
            default:
                // Progressive is only a placeholder for the out parameter; callers must check the
                // false return before using it.
                result = ScanType.Progressive;
                return false;
        }
    }
}
