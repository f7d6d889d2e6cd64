/*
 * Implements the General number format part: Parse recognises the General keyword at a position in
 * a format string, and ApplyFormat renders a double in plain form, keeping an exponent string only
 * when it is short. Text passes through unchanged.
 */
using System;
using System.Globalization;

internal class GeneralFormatter : FormatPartBase
{
    private const string GeneralToken = "General";

    public GeneralFormatter()
    {
    }

    public override int Parse(string str, int pos)
    {
        int length;
        
        if (str == null)
            throw new ArgumentNullException("str");
        
        length = str.Length;

        if (length == 0)
            throw new ArgumentException(GeneralToken);
        
        if (pos < 0)
            throw new ArgumentOutOfRangeException("pos");

        if (pos > length - 1)
            throw new ArgumentOutOfRangeException("pos");
            
        // The match ignores case under the current culture, so "general" is accepted; with no
        // match pos comes back unchanged, and with a match it moves past the seven keyword
        // characters.
        if (string.Compare(str, pos, GeneralToken, 0,
            GeneralToken.Length, StringComparison.CurrentCultureIgnoreCase) != 0)
            return pos;
        
        pos += GeneralToken.Length;
        return pos;
    }

    
    public override string ApplyFormat(
        ref double value, bool limitLength,
        CultureInfo culture, FormatOptions2 strings)
    {
        string res;
        
        try{
            // Convert.ToDecimal throws OverflowException beyond decimal's range, including NaN and
            // infinities, so res can hold exponent notation only after this fallback.
            decimal decimalValue = Convert.ToDecimal(value);

            res = decimalValue.ToString();     
        
        }
        catch(OverflowException)
        {
            res = value.ToString();
        }
        
        if(!res.Contains("E"))
            return value.ToString(culture);

        // For example, 1e30 fails the decimal conversion, gives "1E+30" of length 5 and is
        // returned as is.
        if ((res.Length < 12))
        {
            return res;
        }


        return value.ToString(culture);
    }

    public override string ApplyFormat(
        string text, bool fullWidth)
    {
        return text;
    }

    internal override MellaRio.Core.FormatParser.FormatTokens.TokenType TokenType
    {
        get{ return MellaRio.Core.FormatParser.FormatTokens.TokenType.General; }
    }
}
