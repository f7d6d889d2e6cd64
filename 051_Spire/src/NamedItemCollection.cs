/*
 * List of CellProtection entries looked up by name through ajc, with GetIdByName returning ajb and
 * IndexOfName the position.
 */
using System.Reflection;
using System.Collections;

[DefaultMember("Item")]
internal class NamedItemCollection : IEnumerable
{
    private ArrayList items = new ArrayList();
    public NamedItemCollection(){}
    public IEnumerator GetEnumerator() {return items.GetEnumerator();}
    public int Add(CellProtection A_0) {return items.Add(A_0);}
    public int GetIdByName(string A_0)
    {
        // Returns ajb of the first entry whose ajc equals the name under case-sensitive,
        // culture-sensitive string.Compare, or -1.
        foreach (CellProtection e in this) if (string.Compare(e.ajc(), A_0) == 0) return e.ajb();  return -1;
    }
    public int IndexOfName(string A_0)
    {
        for (int i = 0; i < Count(); i++) if (string.Compare(GetItem(i).ajc(), A_0) == 0) return i; return -1;
    }
    public int Count() {return items.Count;}
    /// <summary>
    /// No bounds check here; ArrayList throws ArgumentOutOfRangeException for a bad index.
    /// </summary>
    public CellProtection GetItem(int A_0) {return items[A_0] as CellProtection;}
    public void SetItem(int A_0, CellProtection A_1) {items[A_0] = A_1;}
}
