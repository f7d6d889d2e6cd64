/*
 * Parses an asterisk followed by one fill character in a number format string, keeping that
 * character in Text. Both ApplyFormat overloads output an empty string, so this token adds no text
 * of its own.
 */
using System;
using System.Globalization;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Converter;
using MellaRio.Core.FormatParser.FormatTokens;
using MellaRio.Core.FormatParser.ValueParser;

internal class AsteriskToken : FormatPart
{
    private const Char AsteriskChar = '*';

    public AsteriskToken()
        : base()
    {
    }

    public override Int32 Parse( String formatName, Int32 pos )
    {
        if( formatName == null )
            throw new ArgumentNullException( "formatName" );
        if( formatName.Length == 0 )
            throw new ArgumentException( "An error was found on formatName", "formatName" );
        // pos must index an existing character, 0 through Length - 1.
        if( pos < 0 || pos > formatName.Length - 1 )
            throw new ArgumentOutOfRangeException( "pos", "Position is outside of the format string." );

        // Returns pos unchanged when it is the last index or the character there isn't '*', so the
        // caller sees no progress. For "0*-" at pos 1, Text becomes "-" and 3 is returned.
        if( pos < formatName.Length - 1 )
        {
            if( formatName[pos] == '*' )
            {
                Text = formatName[pos + 1].ToString();
                pos += 2;
            }
        }
        return pos;
    }
    public override String ApplyFormat( ref Double value, Boolean showHidden, CultureInfo culture, NumberFormat2 section )
    {
        return String.Empty;
    }

    public override String ApplyFormat( String value, Boolean showHidden )
    {
        return String.Empty;
    }

    internal override TokenType TokenType { get { return TokenType.Asterix; } }
}
