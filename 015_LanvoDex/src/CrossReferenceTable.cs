using System.Collections;

internal class CrossReferenceTable
{
    public Hashtable Lookup;

    public BinaryEntry[] Entries;
}
