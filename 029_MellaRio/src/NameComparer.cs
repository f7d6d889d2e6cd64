/*
 * Orders ArchiveEntry objects by GetName() text as an IComparer, ignoring case unless constructed
 * with caseSensitive true.
 */
using System.Collections.Generic;
internal class NameComparer : IComparer<ArchiveEntry>
{
    private bool caseSensitive;
    internal NameComparer(bool caseSensitive)
    {
        this.caseSensitive = caseSensitive;
    }

    int IComparer<ArchiveEntry>.Compare(ArchiveEntry left, ArchiveEntry right)
    {
        return string.Compare(left.GetName(), right.GetName(), !caseSensitive);
    }
}
