/*
 * Pairs an EmbeddedFile array with a Hashtable; nothing here links them.
 */
using System.Collections;

internal class ResourceTable2
{
    public EmbeddedFile[] Entries;
    public Hashtable LookupTable;
}
