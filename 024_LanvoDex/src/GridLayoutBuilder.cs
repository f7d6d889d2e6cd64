/*
 * Keeps integer cells in one of two encodings chosen by Enabled. When it is on, values are read
 * doubled and written halved; when it is off, they pass through unchanged. ComputeWidths decides
 * whether halving can represent every current value.
 */
using System;

internal class GridLayoutBuilder : DataWriterBase
{
    private IntList cells;
    private bool enabled;

    public GridLayoutBuilder()
    {
        this.cells = new IntList();
    }

    public GridLayoutBuilder(bool enabled)
    {
        this.cells = new IntList();
        this.Enabled = enabled;
    }

    public bool Enabled
    {
        get { return this.enabled; }
        set { this.enabled = value; }
    }

    public IntList Cells
    {
        get { return this.cells; }
    }

    /// <summary>
    /// The entry count is length divided by 2 when enabled and by 4 otherwise, with any remainder
    /// dropped: length 10 gives 5 doubled entries or 2 plain ones.
    /// </summary>
    public static GridLayoutBuilder Create(ByteReader2 reader, uint length, bool enabled)
    {
        GridLayoutBuilder builder = new GridLayoutBuilder(enabled);
        if (enabled)
        {
            int count = (int)(length / 2u);
            for (int index = 0; index < count; index++)
            {
                builder.Cells.Add(reader.aazz() * 2);
            }
        }
        else
        {
            int count = (int)(length / 4u);
            for (int index = 0; index < count; index++)
            {
                builder.Cells.Add(reader.aazv());
            }
        }
        return builder;
    }

    internal override void WriteCells(OutputWriter writer)
    {
        for (int index = 0; index < this.Cells.Count; index++)
        {
            if (this.Enabled)
            {
                writer.aazr(this.Cells.asyl(index) / 2);
            }
            else
            {
                writer.aazp(this.Cells.asyl(index));
            }
        }
    }

    /// <summary>
    /// Any odd value turns halving off, because dividing it by 2 would lose its low bit. Otherwise
    /// halving stays on only while the largest value is at most 131070, whose half is 65535. An
    /// empty list leaves Enabled true.
    /// </summary>
    public void ComputeWidths()
    {
        int maxWidth = 0;
        for (int index = 0; index < this.Cells.Count; index++)
        {
            if (this.Cells.asyl(index) % 2 != 0)
            {
                this.Enabled = false;
                return;
            }
            maxWidth = System.Math.Max(maxWidth, this.Cells.asyl(index));
        }
        this.Enabled = maxWidth <= 131070;
    }
}
