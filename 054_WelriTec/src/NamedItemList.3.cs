/*
 * Stores NamedEntry items and returns the first one whose gph() exactly equals the given string.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class NamedItemList : ArrayList
{
    [System.Runtime.CompilerServices.SpecialName]
    internal NamedEntry FindByName(string A_0)
    {
        // Scans in insertion order, so with duplicate names the earliest entry wins; null means no
        // match.
        foreach (NamedEntry namedEntry in (ArrayList) this)
        {
            if (namedEntry.gph() == A_0)
                return namedEntry;
        }
        return (NamedEntry) null;
    }
}
