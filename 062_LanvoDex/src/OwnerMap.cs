/*
 * Stores values by key and, when a key has no local non-null value, falls back to the bag exposed
 * by the owner's Stream property. A null key reads as null and is ignored on write.
 */
using System.Collections;
using LanvoDex.General.Paper.Base;

internal partial class OwnerMap : AttributeBag
{
    private readonly Hashtable values = new Hashtable();

    private AttributeOwner owner;

    public object GetValue(object key)
    {
        if (key == null)
        {
            return null;
        }
        object obj = this.values[key];
        // A Hashtable returns null for a missing key, so an explicitly stored null also falls
        // through to the parent.
        if (obj != null)
        {
            return obj;
        }
        if (this.Owner == null)
        {
            return obj;
        }
        AttributeBag parent = this.Owner.Stream;
        if (parent == null)
        {
            return obj;
        }
        return parent.GetValue(key);
    }

    public void SetValue(object key, object value)
    {
        if (key == null)
        {
            return;
        }
        this.values[key] = value;
    }

    public AttributeOwner Owner
    {
        get
        {
            return this.owner;
        }
        set
        {
            this.owner = value;
        }
    }

    AttributeOwner AttributeBag.Instance()
    {
        return this.Owner;
    }
}
