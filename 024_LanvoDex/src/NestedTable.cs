/*
 * Keeps a Hashtable keyed by integer whose values are inner Hashtables of NamedEntry objects keyed
 * by their aetv value. AddEntry creates the inner table the first time an integer key is used.
 */
using System.Collections;

[System.Reflection.DefaultMember("Item")]
internal class NestedTable : System.Collections.Hashtable
{
    public void AddEntry(int A_0, NamedEntry A_1)
    {
        if (!base.ContainsKey(A_0))
        {
            base[A_0] = new Hashtable();
        }
        Hashtable hashtable = (Hashtable) base[A_0];
        // A later entry with the same aetv under the same key is dropped, and the first one is
        // kept.
        if (!hashtable.ContainsKey(A_1.aetv))
        {
            hashtable.Add(A_1.aetv, A_1);
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    public Hashtable GetTable(int A_0)
    {
        if (base.ContainsKey(A_0))
        {
            return (Hashtable) base[A_0];
        }
        // Returns null, not an empty table, for an unknown key.
        return null;
    }
}
