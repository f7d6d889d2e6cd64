/*
 * Holds one static string-to-int dictionary shared across the program; it stays null until some
 * code assigns it.
 */
using System.Collections.Generic;

internal class NameIndexCache
{
    internal static Dictionary<string, int> NameIndexes;
}
