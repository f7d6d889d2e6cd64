/*
 * Holds a row and column position, a hidden flag and a FontInfo2 target that is created only when
 * first asked for, tied to the owning WorkbookContext. Plain accessors read and write each field.
 * CopyFrom takes another reference's position and copies its target's contents into this
 * instance's own target.
 */
using System.Runtime.CompilerServices;

internal class CellReference
{
    private int row;
    private int column;
    private FontInfo2 target;
    internal WorkbookContext Owner;
    private bool isHidden;

    internal CellReference(int row, int column, WorkbookContext owner, bool isHidden)
    {
        this.row = row;
        this.column = column;
        Owner = owner;
        this.isHidden = isHidden;
    }

    [SpecialName]
    internal bool IsHidden()
    {
        return isHidden;
    }

    [SpecialName]
    internal void IsHidden(bool value)
    {
        isHidden = value;
    }

    [SpecialName]
    public int Row()
    {
        return row;
    }

    [SpecialName]
    public int Column()
    {
        return column;
    }

    internal void Column(int value)
    {
        column = value;
    }

    internal void Row(int value)
    {
        row = value;
    }

    [SpecialName]
    public FontInfo2 Target()
    {
        // The target is built on first access from the hidden flag as it is at that moment, so
        // changing IsHidden later does not reach an already created target.
        if (target == null)
        {
            target = new FontInfo2(Owner, null, isHidden);
        }
        return target;
    }

    /// <summary>
    /// Unlike Target(), this never creates a target, so callers can tell whether one exists yet.
    /// </summary>
    internal FontInfo2 CurrentTarget()
    {
        return target;
    }

    internal void Target(FontInfo2 value)
    {
        target = value;
    }

    internal void CopyFrom(CellReference other)
    {
        // A source without a target leaves this one without a target as well. Otherwise its
        // contents go into this instance's own target, created here if needed, and that target is
        // never replaced by the source's.
        if (other.target == null)
        {
            target = null;
        }
        else
        {
            Target().CopyFrom(other.Target());
        }
        column = other.Column();
        row = other.row;
    }
}
