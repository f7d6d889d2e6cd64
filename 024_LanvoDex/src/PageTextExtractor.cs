using System;
using System.Collections.Generic;

internal partial class PageTextExtractor
{
    /// <summary>
    /// Static, so all instances share these; collections start null until assigned.
    /// </summary>
    private static Int32 EntryTotal;
    private static Dictionary<string, List<string>> GroupedEntries;
    private static List<string> Items;
}
