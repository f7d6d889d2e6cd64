/// <summary>
/// Static helpers for spotting and reading numbers in byte and text data. IsNumericAt treats a
/// leading minus (byte 45) as part of the number and checks the next byte instead, returning false
/// when the minus is the last byte; offset itself must lie inside the array. ParseDouble swaps two
/// separator strings for the invariant decimal separator before an invariant-culture parse; on
/// failure TryParse sets the result to 0, not the MinValue it started with.
/// </summary>
internal class NumberParser {
    public static bool IsNumericAt(byte[] data, int offset) {
        if (data[offset] == 45) {
            if ((offset + 1) > (data.Length - 1)) {
                return false;
            }
            return IsNumericByte(data[(offset + 1)]);
        }
        return IsNumericByte(data[offset]);
    }

    public static string NormalizeDecimal(string text) {
        return text.Replace(LanvoDex.Actions.PdfNamedAction.b("", 16), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator).Replace(LanvoDex.Actions.PdfNamedAction.b("", 16), System.Globalization.CultureInfo.InvariantCulture.NumberFormat.NumberDecimalSeparator);
    }

    public static double ParseDouble(string text) {
        double result = double.MinValue;
        double.TryParse(NormalizeDecimal(text.ToString()), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out result);
        return result;
    }

    private static bool IsNumericByte(byte value) {
        string text = System.Text.Encoding.ASCII.GetString(new byte[] {
                    value});
        double parsed;
        return double.TryParse(text, out parsed);
    }
}
