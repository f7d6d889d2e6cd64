/*
 * Resolves a key first from a local Hashtable, then through the parent provider's template if
 * there is one, so lookups chain up a hierarchy.
 */
using System.Collections;


internal class ObjectResolver : ElementTemplate
{
    private readonly Hashtable values = new Hashtable();
    private IProvider parent;

    public IProvider Parent
    {
        get
        {
            return this.parent;
        }
        set
        {
            this.parent = value;
        }
    }

    public object Resolve(object key)
    {
        if (key == null)
        {
            return null;
        }

        // The Hashtable indexer returns null for a missing key, so a key stored with a null value
        // counts as absent and falls through to the parent.
        object obj2 = this.values[key];
        if (obj2 != null)
        {
            return obj2;
        }

        if (this.Parent == null)
        {
            return obj2;
        }

        ElementTemplate local1 = this.Parent.Template();
        if (local1 == null)
        {
            return obj2;
        }

        return local1.Resolve(key);
    }

    public void Store(object key, object value)
    {
        if (key == null)
        {
            return;
        }

        this.values[key] = value;
    }
}
