/// <summary>
/// Helpers that read numbers from bytes and text: the byte checks test one position for a digit,
/// optionally preceded by a 45 byte, and text is normalized before being read as an
/// invariant-culture double.
/// </summary>
internal class NumberParser
{
    public static bool IsNumericAt(byte[] data, int index)
    {
        if (data[index] == 45)
        {
            // A 45 byte counts only when another byte follows it and that byte is a digit, so a 45
            // in the final position returns false.
            if (index + 1 > data.Length - 1)
                return false;
            return NumberParser.IsDigitByte(data[index + 1]);
        }
        return NumberParser.IsDigitByte(data[index]);
    }

    public static string NormalizeDecimalSeparator(string text)
    {
        int key = 12;
        return text.Replace(LanvoDex.Actions.PdfNamedAction.b("", key), System.Globalization.NumberFormatInfo.InvariantInfo.NumberDecimalSeparator).Replace(LanvoDex.Actions.PdfNamedAction.b("", key), System.Globalization.NumberFormatInfo.InvariantInfo.NumberDecimalSeparator);
    }

    public static double ParseDouble(string text)
    {
        double result = double.MinValue;
        // When parsing fails, TryParse writes 0 to result, so unparsable text also returns 0.
        double.TryParse(NumberParser.NormalizeDecimalSeparator(text.ToString()), System.Globalization.NumberStyles.Float, System.Globalization.NumberFormatInfo.InvariantInfo, out result);
        return result;
    }

    private static bool IsDigitByte(byte value)
    {
        double parsed;
        // Decodes the single byte as ASCII and parses it with the current culture, which accepts
        // the digit characters.
        return double.TryParse(System.Text.Encoding.ASCII.GetString(new byte[] {
            value
        }), out parsed);
    }
}
