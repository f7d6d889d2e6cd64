internal partial class PairTable
{
    private static string rawText;

    private static string[] keys;

    private static string[] values;
    public static char[] Delimiters;

    /// <summary>
    /// Keys sit at even indexes, each followed by its value, so ["a","1","b","2"] maps a to 1 and b
    /// to 2.
    /// </summary>
    private static string[] pairs;

    /// <summary>
    /// Returns the key just before the first value that matches exactly, or an empty string when no
    /// value matches.
    /// </summary>
    public static string FindKeyByValue(string value)
    {
        string ret = "";
        int num = pairs.Length;
        int num2 = 0;
        while (num2 < num)
        {
            if (!pairs[num2 + 1].Equals(value))
            {
                num2 += 2;
                continue;
            }

            ret = pairs[num2];
            num2 = num;
            break;
        }

        return ret;
    }

    /// <summary>
    /// Compares only even slots, so an entry equal to key at a value position is never matched; the
    /// first matching key wins.
    /// </summary>
    public static string FindValueByKey(string key)
    {
        string ret = "";
        int num = pairs.Length;
        int num2 = 0;
        while (num2 < num)
        {
            if (pairs[num2].Equals(key))
            {
                ret = pairs[num2 + 1];
                num2 = num;
                break;
            }

            num2 += 2;
        }

        return ret;
    }
}
