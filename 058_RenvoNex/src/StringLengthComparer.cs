using System;
using System.Collections;

// Written from its caller StorageEntry (the children of a compound-file storage in MsgFileWriter's tree):
// the compound-file directory order - shorter names first, names of one length by their upper-case
// ordinal text - as CompoundStorage's own NameLengthComparer orders its children.
internal sealed class StringLengthComparer : IComparer
{
    private static readonly StringLengthComparer instance = new StringLengthComparer();

    public static StringLengthComparer GetInstance()
    {
        return instance;
    }

    public int Compare(object x, object y)
    {
        string first = (string)x;
        string second = (string)y;
        int v = first.Length.CompareTo(second.Length);
        if (v == 0)
            return String.CompareOrdinal(first.ToUpper(), second.ToUpper());
        return v;
    }
}
