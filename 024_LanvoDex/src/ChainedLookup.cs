using System.Collections;

/// <summary>
/// Key-value table that falls back to a parent: a key missing locally is looked up in the table the
/// parent hands back, so chains of tables resolve outward.
/// </summary>
class ChainedLookup : spr1386
{
    private spr1929 parent;
    private readonly Hashtable entries = new Hashtable();

    public spr1929 Parent
    {
        get { return parent; }
        set { parent = value; }
    }

    public object Lookup(object A_0)
    {
        if (A_0 != null) {

            object result = entries[A_0];

            // A key stored with a null value also falls through to the parent.
            if (result == null) {
                if (Parent != null) {
                    spr1386 next = Parent.__n6b86b273ff34fce19d6b804e();
                    if (next != null) {
                        return next.Lookup(A_0);
                    }
                }
            }
            return result;
        } else return null;
    }

    public void Set(object A_0, object A_1)
    {
        if (A_0 != null) {
            entries[A_0] = A_1;
        }
    }
}
