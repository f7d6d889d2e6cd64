/*
 * Turns a value into text with control characters removed. Null becomes an empty string,
 * ErrorValue2 passes through unchanged, and anything else is converted with ToString.
 */
using System.Text;

internal class ValueEscaper
{
    internal static object EscapeValue(object value)
    {
        if (value == null)
        {
            return "";
        }
        if (value is ErrorValue2)
        {
            return value;
        }
        string text = value.ToString();
        if (text.Length == 0)
        {
            return text;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < text.Length; i++)
        {
            int code = text[i];
            // Drops codes below 32, code 127, and the listed individual codes.
            if (code < 32 || code == 127 || code == 129 || code == 141 || code == 143 || code == 144 || code == 157)
            {
                continue;
            }
            builder.Append(text[i]);
        }
        return builder.ToString();
    }
}
