/*
 * Base for entries identified by a string key: two entries are equal when their keys compare
 * equal, and the hash code follows the key.
 */
using System;

internal abstract class NamedEntry2
{
    public abstract string GetKey();

    public override bool Equals(object obj)
    {
        NamedEntry2 entry = obj as NamedEntry2;
        if (entry != null)
        {
            return string.Compare(this.GetKey(), entry.GetKey()) == 0;
        }
        return base.Equals(obj);
    }

    public override int GetHashCode()
    {
        return this.GetKey().GetHashCode();
    }
}
