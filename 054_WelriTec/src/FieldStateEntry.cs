/*
 * An immutable pair of a FieldState owner and an integer index, both fixed when it is constructed.
 */
using WelriTec.Utilities;

internal class FieldStateEntry
{
    private readonly FieldState owner;
    private readonly int index;

    internal FieldStateEntry(FieldState owner, int index)
    {
        this.owner = owner;
        this.index = index;
    }

    internal FieldState Owner
    {
        get { return this.owner; }
    }

    internal int Index
    {
        get { return this.index; }
    }
}
