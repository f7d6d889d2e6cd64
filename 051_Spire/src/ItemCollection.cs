/*
 * Ordered list of CellFormatRecord objects with lookups by format match and by format id. IndexOf
 * and IndexOfId return different things: the first gives the matching record's FormatIndex, the
 * second its list position, and both return -1 when nothing is found. GetItem and SetItem check
 * the index and report a bad one with a resource message formatted with that index.
 */
using System;
using System.Reflection;
using System.Collections;
using Spire.DataExport.CollectionEditors;

[DefaultMember("Item")]
internal class ItemCollection : IEnumerable
{
    private ArrayList items = new System.Collections.ArrayList();
    public ItemCollection(){}
    public IEnumerator GetEnumerator() {return items.GetEnumerator();}
    public int Add(CellFormatRecord A_0) {return items.Add(A_0);}
    public int IndexOf(CellFormatRecord A_0)
    {for (int i = 0; i < Count(); i++) if (GetItem(i).MatchesFormat(A_0)) return GetItem(i).FormatIndex(); return -1;}
    public int IndexOfId(ushort A_0)
    {for (int i = 0; i < Count(); i++) if (GetItem(i).FormatIndex() == A_0) return i; return -1;}
    /// <summary>
    /// Same scan as IndexOfId, but returns null instead of -1 when no record has the id.
    /// </summary>
    public CellFormatRecord FindById(ushort A_0)
    {for (int i = 0; i < Count(); i++) if (GetItem(i).FormatIndex() == A_0) return GetItem(i); return null;}
    public CellFormatRecord GetItem(int A_0)
    {
        int w = 7;

        // Valid range is 0 to Count - 1; anything else throws ArgumentOutOfRangeException.
        switch (A_0 >= 0 && A_0 < items.Count)
        {
            case false: throw new ArgumentOutOfRangeException(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", w)), A_0));
            default: return items[A_0] as CellFormatRecord;
        }
    }
    public void SetItem(int A_0, CellFormatRecord A_1)
    {
        int w = 10;

        // Same bounds rule as GetItem, so it only replaces an existing slot and cannot append.
        switch (A_0 >= 0 && A_0 < items.Count)
        {
            case false: throw new ArgumentOutOfRangeException(string.Format(Spire.DataExport.ResourceMgr.ResManager.GetResourceManager().GetString(HyperlinksCollectionEditor.b("", w)), A_0));
            default: items[A_0] = A_1; break;
        }
    }
    public int Count() {return items.Count;}
}
