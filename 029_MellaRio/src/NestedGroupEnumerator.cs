using System.Collections;
using System.Runtime.CompilerServices;

/// <summary>
/// Walks every cell across all blocks of a run list, skipping blocks whose event list is null or
/// empty.
/// </summary>
internal class NestedGroupEnumerator : IEnumerator
{
    #region Constructor
    internal NestedGroupEnumerator(CellRunList runs)
    {
        runList = runs;
    }
    #endregion

    #region IEnumerator Members
    /**
     * Returns the current Object the IEnumerator is at.
     */
    System.Object System.Collections.IEnumerator.Current
    {
        // Returns null before the first MoveNext, after the end, or when the indexes fall outside
        // the current block.
        get {
            if (blockIndex >= 0 && blockIndex < runList.Count)
            {
                if (itemIndex >= 0 && itemIndex < items.Count)
                {
                    return (Cell)items[itemIndex];
                }
            }
            return null;
        }
    }

    /**
     * Resets the IEnumerator to the first Object.
     */
    public void Reset()
    {
        // Both indexes go back to -1, so the next MoveNext starts again at the first block.
        itemIndex = blockIndex = -1;
        items = null; 
    }

    /**
     * Moves to the next Object.
     * 
     * @return <tt>false</tt> If there are no more Objects in this IEnumerator.
     */
    public bool MoveNext()
    {
        // With a cell total of zero no block is visited and enumeration ends at once.
        if (runList.CellTotal != 0)
        {
            // A block index of -1 means no block is loaded yet, so the item step is skipped and
            // the scan for the first block begins.
            if (blockIndex != -1)
            {
                if (++itemIndex < items.Count)
                {
                    return true;
                }
            }
            // The current block is used up, so the scan moves on to the next block that has at
            // least one item.
            blockIndex++;
            while (blockIndex >= 0 && blockIndex < runList.Count)
            {
                Track track;
                track = runList.BlockAt(blockIndex);
                items = track.Events();
                if (items != null)
                {
                    if (items.Count > 0)
                    {
                        itemIndex = 0;
                        return true;
                    }
                }
                blockIndex++;
            }
        }
        return false;
    }
    #endregion
    #region Member Fields
    private CellRunList runList;
    private System.Collections.ArrayList items;
    private int itemIndex = -1;
    private int blockIndex = -1;
    #endregion
}
