/*
 * Static char helpers: case conversion under the invariant culture, so results don't follow the
 * machine locale, and a Unicode private-use category test.
 */
using System.Globalization;

internal class CharUtil {
    private CharUtil() {
    }
    public static char ToUpperChar(char value) {
        return char.ToUpper(value, CultureInfo.InvariantCulture);
    }
    public static char ToLowerChar(char value) {
        return char.ToLower(value, CultureInfo.InvariantCulture);
    }
    public static bool IsPrivateUse(char value) {
        return char.GetUnicodeCategory(value) == UnicodeCategory.PrivateUse;
    }
}
