/*
 * ParseBool reads a bool or a case-insensitive "true"/"yes" string, and IsIdentifier tests text
 * against a regex built lazily on first use.
 */
using System.Text.RegularExpressions;

internal class ValueConverter {
    private static object syncRoot;

    private static Regex identifierRegex;

    static ValueConverter() {
        ValueConverter.syncRoot = new object();
    }

    public static bool ParseBool(object value) {
        if (value is bool) {
            return (bool)value;
        }

        if (!(value is string)) {
            return false;
        }

        string text = (string)value;
        if (string.Compare(text, "true", true) == 0) {
            return true;
        }

        if (string.Compare(text, "yes", true) == 0) {
            return true;
        }

        // Other input, including null, "1" or an int, gives false.
        return false;
    }

    public static bool IsIdentifier(string text) {
        return ValueConverter.IdentifierRegex.IsMatch(text);
    }

    private static Regex IdentifierRegex {
        get {
            if (ValueConverter.identifierRegex == null) {
                // The second null check inside the lock stops a thread that waited on syncRoot
                // from building a second regex.
                lock (ValueConverter.syncRoot) {
                    if (ValueConverter.identifierRegex == null) {
                        // Accepts a letter or underscore, then letters, digits or underscores:
                        // "_a1" matches, while "1a" and "" do not.
                        ValueConverter.identifierRegex = new Regex("^[a-zA-Z_][a-zA-Z0-9_]*$", RegexOptions.Compiled);
                    }
                }
            }

            return ValueConverter.identifierRegex;
        }
    }
}
