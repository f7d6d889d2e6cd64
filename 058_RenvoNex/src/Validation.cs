/*
 * Provides a loose boolean conversion and an identifier test. The test uses one compiled Regex,
 * built lazily under a lock.
 */
using System.Text.RegularExpressions;

internal class Validation
{
    private static object _sync = new object();

    private static Regex _nameRegex;

    /// <summary>
    /// Returns true only for the strings yes or true in any letter case, or for a boxed true; null
    /// and every other value give false.
    /// </summary>
    public static bool ToBoolean(object o)
    {
        if (o is string)
        {
            string str = (string)o;
            if (string.Compare(str, "yes", true) == 0)
            {
                return true;
            }

            if (string.Compare(str, "true", true) == 0)
            {
                return true;
            }

            return false;
        }

        if (o is bool)
        {
            return (bool)o;
        }

        return false;
    }

    public static bool IsIdentifier(string s)
    {
        return GetNameRegex().IsMatch(s);
    }

    private static Regex GetNameRegex()
    {
        // Double-checked: the lock is taken only while the regex has not been built yet.
        if (_nameRegex == null)
        {
            lock (_sync)
            {
                if (_nameRegex == null)
                {
                    _nameRegex =
                        new Regex(@"^[a-zA-Z_][a-zA-Z0-9_]*$", RegexOptions.Compiled);
                }
            }
        }
        return _nameRegex;
    }
}
