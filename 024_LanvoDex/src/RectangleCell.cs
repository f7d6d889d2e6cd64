/*
 * Holds a float rectangle and answers containment, overlap and tile-count questions about it. An
 * overlap of one unit or less in either direction counts as no overlap.
 */
using System.Drawing;

internal partial class RectangleCell : TreeNode
{
    internal RectangleCell(float x, float y, float width, float height)
    {
        adrr = -1;
        adrp.X = x;
        adrp.Y = y;
        adrp.Width = width;
        adrp.Height = height;
    }

    internal RectangleCell(RectangleF rectangle)
    {
        adrr = -1;
        adrp = rectangle;
    }

    /// <summary>
    /// True when this rectangle lies inside other, not the reverse; shared edges still count as
    /// inside.
    /// </summary>
    public bool Contains(RectangleCell other)
    {
        RectangleF bounds = other.adrp;
        return adrp.X >= bounds.X
            && adrp.Y >= bounds.Y
            && adrp.Right <= bounds.Right
            && adrp.Bottom <= bounds.Bottom;
    }

    public int CountTiles(RectangleCell tile)
    {
        RectangleF tileBounds = tile.adrp;
        RectangleF cell = default(RectangleF);
        int count = 0;
        // Tiles are laid from the tile's own origin, with two columns and rows beyond the size
        // ratio. For example, with cell (0,0,100,100) and tile (0,0,40,40), columns and rows run
        // from 0 to 4. Tiles at 0, 40 and 80 overlap, giving 9. At column 3, row 3 the tile starts
        // at (120,120), past both edges, so 9 is returned.
        for (int column = 0; column < adrp.Width / tileBounds.Width + 2f; column++)
        {
            for (int row = 0; row < adrp.Height / tileBounds.Height + 2f; row++)
            {
                cell.X = tileBounds.X + tileBounds.Width * column;
                cell.Y = tileBounds.Y + tileBounds.Height * row;
                cell.Width = tileBounds.Width;
                cell.Height = tileBounds.Height;
                if (OverlapsSignificantly(cell, adrp))
                {
                    count++;
                }
                // The exit needs the tile to lie past both the right and the bottom edge. If the
                // loops finish without it, the method returns 1, not count.
                if (cell.Left > adrp.Right && cell.Top > adrp.Bottom)
                {
                    return count;
                }
            }
        }
        return 1;
    }

    private static bool OverlapsSignificantly(RectangleF first, RectangleF second)
    {
        RectangleF overlap = new RectangleF(first.Location, first.Size);
        overlap.Intersect(second);
        // The overlap must be strictly more than 1 unit in both directions, so touching edges and
        // thin slivers don't count.
        return overlap.Size.Height > 1f && overlap.Size.Width > 1f;
    }

    /// <summary>
    /// Uses the same one-unit threshold as OverlapsSignificantly.
    /// </summary>
    public bool Intersects(RectangleCell other)
    {
        RectangleF overlap = new RectangleF(other.adrp.Location, other.adrp.Size);
        overlap.Intersect(adrp);
        return overlap.Size.Height > 1f && overlap.Size.Width > 1f;
    }

    public override void Accept(ExportState state)
    {
    }
}
