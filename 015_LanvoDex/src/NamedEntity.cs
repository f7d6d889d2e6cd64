using System;

internal abstract class NamedEntity
{
    //
    // Summary:
    //     Gets the name of the object.
    public abstract string Name { get; }
    //
    // Summary:
    //     Overridden.
    //
    // Parameters:
    //   obj:
    //     The object to test for equality.
    //
    // Returns:
    //     True if equal.
    public override bool Equals(object obj)
    {
        NamedEntity other = obj as NamedEntity;
        if (other != null)
        {
            return string.Compare(this.Name, other.Name) == 0;
        }
        return base.Equals(obj);
    }
    //
    // Summary:
    //     Gets the hash code of the name.
    //
    // Returns:
    //     The hash code of the name.
    public override int GetHashCode()
    {
        return this.Name.GetHashCode();
    }
}
