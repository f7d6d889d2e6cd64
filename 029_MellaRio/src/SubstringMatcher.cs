using System;

internal class SubstringMatcher
{
    private SubstringMatcher()
    {
    }

    /// <summary>
    /// Compares two strings.
    /// </summary>
    /// <param name="strA">The first string.</param>
    /// <param name="indexA">The index to use for string A.</param>
    /// <param name="strB">The second string.</param>
    /// <param name="indexB">The index to use for string B.</param>
    /// <param name="length">The maximum length to compare.</param>
    /// <returns>True if the strings are the same.</returns>
    public static bool RangeEquals(string strA, int indexA, string strB, int indexB, int length)
    {
        return String.Compare(strA, indexA, strB, indexB, length) == 0;
    }

    /// <summary>
    /// Determines whether two Strings are equal, ignoring case.
    /// </summary>
    /// <param name="strA">The first <see cref="System.String"/> object.</param>
    /// <param name="strB">The second <see cref="System.String"/> object.</param>
    public static bool EqualsIgnoreCase(string strA, string strB)
    {
        return String.Compare(strA, strB, true) == 0;
    }
}
