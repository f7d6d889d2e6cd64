/*
 * Presents an array of child row collections, each covering blockSize consecutive rows, as one
 * collection: row r lives in block r / blockSize at local row r % blockSize. The constructor drops
 * empty children and derives the bounding indices from the rest. Enumeration walks the blocks in
 * order, delegating to the current child and moving to the next non-null block when a child is
 * used up. A new node starts exhausted, so Reset or MoveTo must run before Advance.
 */
using System;

/// <summary>
/// Represents a row collection made of equally sized blocks of child collections.
/// </summary>
internal class CompositeNode : IRowCollection
{
    private readonly IRowCollection[] blocks;
    private readonly int blockSize;
    private readonly int width;
    private readonly int previousIndex;
    private readonly int firstIndex;
    private readonly int nextIndex;
    private readonly int lastIndex;
    private int currentBlock;
    private IRowCollection current;

    /// <summary>
    /// Initializes a new instance of the <see cref="CompositeNode"/> class.
    /// </summary>
    public CompositeNode(IRowCollection[] blocks, int blockSize, int width)
    {
        this.blocks = blocks;
        this.blockSize = blockSize;
        this.width = width;
        int previous = -1;
        int first = -1;
        int next = int.MaxValue;
        int last = -1;
        int maxColumn = width - 1;
        // The loop reuses the current field as scratch. A child whose FirstIndex is -1 or below is
        // set to null in the passed array itself, so the caller's array changes too.
        for (int i = 0; i < blocks.Length; i++)
        {
            current = blocks[i];
            if (current == null)
            {
                continue;
            }
            int blockFirst = current.FirstIndex();
            if (blockFirst <= -1)
            {
                blocks[i] = null;
                continue;
            }
            first = i * blockSize + blockFirst;
            // PreviousIndex comes only from the first non-empty block, offset by that block's
            // first row.
            if (previous < 0)
            {
                previous = i * blockSize + current.PreviousIndex();
            }
            // NextIndex is the smallest child value, is not offset by block, and is no longer
            // updated once it is 0 or below.
            if (next > 0)
            {
                next = Math.Min(current.NextIndex(), next);
            }
            // LastIndex is the largest child value and is no longer updated once it reaches width
            // − 1.
            if (last < maxColumn)
            {
                last = Math.Max(current.LastIndex(), last);
            }
        }
        // When no child had items, all four indices become -1, and Reset then treats the node as
        // having nothing to enumerate.
        if (first >= 0)
        {
            this.firstIndex = first;
            this.previousIndex = previous;
            this.lastIndex = last;
            this.nextIndex = next;
        }
        else
        {
            this.firstIndex = -1;
            this.previousIndex = -1;
            this.lastIndex = -1;
            this.nextIndex = -1;
        }
        // Marks enumeration as finished, so Advance returns false until Reset or MoveTo runs.
        this.currentBlock = blocks.Length;
    }

    /// <summary>
    /// Returns the live array, including the entries that the constructor set to null.
    /// </summary>
    internal IRowCollection[] GetChildren()
    {
        return this.blocks;
    }

    public int TotalLength
    {
        // Example: 4 blocks of 256 rows give 1024, and Rank with width 3 is then 3072.
        get { return this.blockSize * this.blocks.Length; }
    }

    public int Width
    {
        get { return this.width; }
    }

    public int Rank
    {
        get { return this.TotalLength * this.width; }
    }

    public bool IsComplete
    {
        get { return false; }
    }

    public IRangeFormatter Locate(int row, int column)
    {
        // Example: with blockSize 256, row 600 reads row 88 of block 2. Row must be below
        // TotalLength or the array index fails, and a null block yields null.
        IRowCollection block = this.blocks[row / this.blockSize];
        if (block == null)
        {
            return null;
        }
        return block.Locate(row % this.blockSize, column);
    }

    public SlotKind Kind
    {
        get { return SlotKind.Composite; }
    }

    /// <summary>
    /// Positions the enumeration at the first non-empty block.
    /// </summary>
    public void Reset()
    {
        // An empty node returns at once and stays exhausted.
        if (this.firstIndex < 0)
        {
            return;
        }
        this.currentBlock = 0;
        this.current = this.blocks[this.currentBlock];
        while (this.current == null)
        {
            this.currentBlock++;
            if (this.currentBlock == this.blocks.Length)
            {
                return;
            }
            this.current = this.blocks[this.currentBlock];
        }
        // This only resets the child, and the first item is reached by the Advance that follows.
        this.current.Reset();
    }

    public bool MoveTo(int row, int column)
    {
        this.currentBlock = row / this.blockSize;
        this.current = this.blocks[this.currentBlock];
        // A null target block or a failed child MoveTo falls through to the next block that has an
        // item.
        if (this.current != null && this.current.MoveTo(row % this.blockSize, column))
        {
            return true;
        }
        return this.AdvanceBlock();
    }

    public bool Advance()
    {
        // Guards the exhausted state, where current is not a usable child.
        if (this.currentBlock >= this.blocks.Length)
        {
            return false;
        }
        if (this.current.Advance())
        {
            return true;
        }
        return this.AdvanceBlock();
    }

    private bool AdvanceBlock()
    {
        // Skips null blocks and blocks whose Advance fails right after Reset. When none remain,
        // currentBlock is left equal to the block count.
        while (true)
        {
            this.currentBlock++;
            if (this.currentBlock == this.blocks.Length)
            {
                return false;
            }
            this.current = this.blocks[this.currentBlock];
            if (this.current == null)
            {
                continue;
            }
            this.current.Reset();
            if (this.current.Advance())
            {
                return true;
            }
        }
    }

    public IRangeFormatter Current
    {
        get { return this.current.Current(); }
    }

    public int Start
    {
        // Adds the block's first row to the child's Start: block 2 with blockSize 256 and child
        // Start 5 gives 517.
        get { return this.blockSize * this.currentBlock + this.current.Start(); }
    }

    public int End
    {
        get { return this.current.End(); }
    }

    public IRowCollection Slice(int index)
    {
        IRowCollection block = this.blocks[index / this.blockSize];
        if (block == null)
        {
            // A null block still yields a view of the same width, built with no array.
            return new ArrayView((IRangeFormatter[])null, false, 0, this.width, 0, 1, SlotKind.Composite);
        }
        return block.Slice(index % this.blockSize);
    }

    public IRowCollection Trim(int column)
    {
        IRowCollection[] trimmed = new IRowCollection[this.blocks.Length];
        for (int i = 0; i < trimmed.Length; i++)
        {
            if (this.blocks[i] != null)
            {
                trimmed[i] = this.blocks[i].Trim(column);
            }
        }
        // The new node has width 1 and re-runs the constructor, which nulls trimmed blocks that
        // came out empty in the new array only.
        return new CompositeNode(trimmed, this.blockSize, 1);
    }

    public int PreviousIndex
    {
        get { return this.previousIndex; }
    }

    public int FirstIndex
    {
        get { return this.firstIndex; }
    }

    public int NextIndex
    {
        get { return this.nextIndex; }
    }

    public int LastIndex
    {
        get { return this.lastIndex; }
    }
}
