/*
 * Two regex-based string checks: whether any character lies in U+2E80 to U+9FFF, and reading the
 * number from a length with an optional unit.
 */
using System.Text.RegularExpressions;

internal static class TextHelpers
{
    internal const char FunctionApplicationChar = '\u2061';
    public static bool ContainsCjk(string text)
    {
        var chars = text.ToCharArray();
        var expression = new Regex(@"^[⺀-鿿]$");

        foreach (var pattern in chars)
        {
            // Characters are tested one at a time, so characters stored as surrogate pairs never
            // match.
            if (expression.IsMatch(pattern.ToString()))
            {
                return true;
            }
        }

        return false;
    }

    internal static double ParseLength(string text, double defaultValue)
    {
        var expression = "^(-?[0-9]*\\.?[0-9]*)(em|ex|px|in|cm|mm|pt|pc|%)?$";
        var regex = new Regex(expression);
        // The unit is matched but dropped, so "12pt" and "12%" both return 12, and "12 pt" does
        // not match and returns defaultValue.
        var match = regex.Match(text.Trim());

        if (match.Success && match.Groups.Count >= 2)
        {
            var attribute = ValueConverter2.ParseDoubleInvariant(match.Groups[1].Value);

            if (double.IsNaN(attribute) == true)
            {
                return defaultValue;
            }
            
            return attribute;
        }
        return defaultValue;
    }
}
