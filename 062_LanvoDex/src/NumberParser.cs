/// <summary>
/// Detects and parses numbers in raw bytes and strings. IsNumericAt tests one byte, or a minus sign
/// followed by one byte, using a single-character double parse. ParseDouble first replaces two
/// alternative separators with the invariant "." and then parses with the invariant culture.
/// </summary>
internal class NumberParser {
    public static bool IsNumericAt(byte[] data, int index) {
        // Byte 45 is the ASCII minus; a minus in the last position has no following byte and
        // yields false.
        if (data[index] == 45) {
            if (index + 1 > data.Length - 1) {
                return false;
            }
            return IsNumericByte(data[index + 1]);
        }
        return IsNumericByte(data[index]);
    }

    public static string NormalizeDecimalSeparator(string value) {
        int key = 18;
        return value.Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(LanvoDex.Actions.PdfNamedAction.DecryptString("", key), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
    }

    public static double ParseDouble(string value) {
        double result = double.MinValue;
        // A null value throws from ToString before any parsing.
        double.TryParse(NormalizeDecimalSeparator(value.ToString()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        return result;
    }

    private static bool IsNumericByte(byte value) {
        double parsed;
        // The byte is decoded as ASCII and parsed with the current culture.
        string text = System.Text.Encoding.ASCII.GetString(new byte[] { value });
        return double.TryParse(text, out parsed);
    }
}
