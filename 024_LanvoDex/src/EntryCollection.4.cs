/*
 * Collects font sources in an untyped list and returns them as a typed FontSource2 array, which is
 * empty when nothing was added. Each AddPayload wraps raw bytes or a file path and re-creates the
 * list first if it is null.
 */
using System.Collections;

internal class EntryCollection : ContentBase
{
    private ArrayList items = new ArrayList();

    internal override FontSource2[] GetItems()
    {
        if (items == null || items.Count == 0)
        {
            return new FontSource2[0];
        }
        return (FontSource2[])items.ToArray(typeof(FontSource2));
    }

    internal void AddPayload(byte[] data)
    {
        if (items == null)
        {
            items = new ArrayList();
        }
        items.Add(new FileFontSource(data));
    }

    internal void AddPayload(string path)
    {
        if (items == null)
        {
            items = new ArrayList();
        }
        items.Add(new FileFontSource(path));
    }
}
