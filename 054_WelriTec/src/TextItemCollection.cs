/*
 * Typed store of TextItem objects with helpers for the last item, summed ᜅ() lengths and a Range.
 */
using System;
using System.Reflection;

[DefaultMember("Item")]
internal class TextItemCollection : ItemStore
{
    public TextItem ᜀ(int index)
    {
        return (TextItem) base.ᜀ(index);
    }

    internal TextItem LastItem()
    {
        // Needs a non-empty store, because Count - 1 is -1 when it is empty.
        return this.ᜀ(base.Count - 1);
    }

    internal int TotalTextLength()
    {
        int num = 0;
        for (int i = 0; i < base.Count; i++)
        {
            // Sums the lengths: items of length 3 and 5 give 8.
            num += this.ᜀ(i).ᜅ().Length;
        }
        return num;
    }

    internal Range GetSelection()
    {
        return this.LastItem().ᜆ().ᜁ().ᜁ();
    }
}
