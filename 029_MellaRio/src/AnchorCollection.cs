/*
 * Holds Anchor objects for one ChunkInfo owner. CreateAnchor and RemoveByIndex accept a column
 * index only when it is within the owner sheet's column count; AddAnchor appends with no check.
 */
using System.Collections;

internal class AnchorCollection : CollectionBase
{
    internal ChunkInfo Owner;

    internal AnchorCollection(ChunkInfo owner)
    {
        Owner = owner;
    }

    public Anchor this[int index]
    {
        get { return (Anchor)InnerList[index]; }
    }

    internal void AddAnchor(Anchor anchor)
    {
        InnerList.Add(anchor);
    }

    /// <summary>
    /// Throws IndexOutOfRange unless 0 &lt;= index &lt; column count, and returns the zero-based
    /// list position that InnerList.Add gives the new anchor.
    /// </summary>
    public int CreateAnchor(int index, AnchorStyle style)
    {
        if (index < 0 || index >= Owner.GetSheet().GetColumnCount())
        {
            throw new FormulaException3(ErrorCode.IndexOutOfRange, "");
        }
        Anchor anchor = new Anchor(Owner.Parent.Context);
        anchor.Index = index;
        anchor.Style = style;
        return InnerList.Add(anchor);
    }

    public void RemoveByIndex(int index)
    {
        if (index < 0 || index >= Owner.GetSheet().GetColumnCount())
        {
            throw new FormulaException3(ErrorCode.IndexOutOfRange, "");
        }
        // Matches on the anchor's stored column Index, not on its list position.
        for (int i = 0; i < Count; i++)
        {
            Anchor anchor = this[i];
            if (anchor.Index == index)
            {
                RemoveAt(i);
            }
        }
    }
}
