/*
 * Turns a byte buffer into outline polygons. Parse decodes a grid and stores its width and height,
 * which BuildShape then reads to scale and move the outlines into the bounding box, so Parse runs
 * first. BuildPolygons traces each run of non-empty rows into one outline, using the rightmost
 * cell of each row going down and the leftmost cell going back up. Gaps inside a row are not
 * traced.
 */
using System.Drawing;

/// <summary>
/// Builds outline polygons from a pixel grid stored in a byte buffer.
/// </summary>
internal class GeometryBuilder
{
    #region Fields

    /// <summary>
    /// Marks a row with no filled cells, since a real column index is never negative.
    /// </summary>
    private const int NoPixel = -1;

    private float m_width;
    private float m_height;

    #endregion

    internal static PolygonSet BuildShape(byte[] buf, RectangleF boundingBox)
    {
        // When this check holds, no grid is decoded and the bounding box becomes the only polygon.
        if (ByteArrayCheck.__nd4735e3a265e16eee03f5971(buf))
        {
            return new PolygonSet(new Polygon(boundingBox));
        }

        GeometryBuilder builder = new GeometryBuilder();
        PolygonSet polygons = builder.Parse(buf);
        if (polygons.pbm() == 0)
        {
            return new PolygonSet();
        }

        float left = builder.m_width;
        float top = builder.m_height;

        // Skipped when the box already matches the grid size, when a grid side is zero (which
        // would divide by zero) or when the box is empty. Example: a 100 by 50 grid in a 200 by
        // 100 box at (10, 20) gives ratios 2 and 2 and the offset 10, 20.
        if (!(boundingBox.Width == left && boundingBox.Height == top))
        {
            if (left != 0f && top != 0f)
            {
                if (boundingBox != RectangleF.Empty)
                {
                    Transform2 matrix = new Transform2();
                    matrix.__n19581e27de7ced00ff1ce50b(boundingBox.Width / left, boundingBox.Height / top);
                    matrix.__n2c624232cdd221771294dfbb(boundingBox.X, boundingBox.Y);
                    for (int i = 0; i < polygons.pbm(); i++)
                    {
                        polygons.pbm(i).noi(matrix);
                    }
                }
            }
        }

        return polygons;
    }

    private PolygonSet Parse(byte[] buf)
    {
        PolygonSet polygons;
        using (GridDecoder decoder = new GridDecoder(buf))
        {
            Grid grid = decoder.__nb17ef6d19c7a5b1ee83b907c();
            polygons = BuildPolygons(grid, decoder.__n4523540f1504cd17100c4835(), decoder.__n4a44dc15364204a80fe80e90());
            m_width = decoder.__n4523540f1504cd17100c4835();
            m_height = decoder.__n4a44dc15364204a80fe80e90();
        }
        return polygons;
    }

    /// <summary>
    /// Traces the rows of the grid from bottom to top and collects the outlines.
    /// </summary>
    private static PolygonSet BuildPolygons(Grid grid, int width, int height)
    {
        // When this check fails, the result is one rectangle covering the full grid.
        if (!grid.__n7902699be42c8a8e46fbbb45())
        {
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(0f, 0f);
            corners[1] = new PointF(width, 0f);
            corners[2] = new PointF(width, height);
            corners[3] = new PointF(0f, height);
            return new PolygonSet(new Polygon(corners));
        }

        int[] firsts = new int[height];
        int[] lasts = new int[height];
        ScanRows(grid, width, height, firsts, lasts);

        PolygonSet result = new PolygonSet();
        Polygon polygon = new Polygon();
        // Holds one past the top row of the current run, and is reset when a run opens after an
        // empty row.
        int end = height;
        bool isOpen = true;

        // Example with height 5 and row 2 empty: rows 4 and 3 add right points. Row 2 closes the
        // run with AddRun(2, 5), which adds the left points of rows 3 and 4. Rows 1 and 0 then add
        // right points, and row 0 adds the left points of rows 0 and 1 through AddRun(0, 2).
        for (int row = height - 1; row >= 0; row--)
        {
            if (lasts[row] != NoPixel)
            {
                AddPoint(polygon, new PointF(lasts[row], row));
                if (!isOpen)
                {
                    end = row + 1;
                }
                isOpen = true;
                if (row == 0)
                {
                    AddRun(polygon, firsts, row, end);
                }
            }
            else if (isOpen)
            {
                isOpen = false;
                AddRun(polygon, firsts, row, end);
                result.pbm(polygon);
                polygon = new Polygon();
            }
        }

        // Skips the empty polygon that is left when row 0 itself closed a run.
        if (polygon.nok() > 0)
        {
            result.pbm(polygon);
        }
        return result;
    }

    private static void AddRun(Polygon polygon, int[] firsts, int start, int end)
    {
        // Rows go upward here, opposite to the right edge, which closes the outline.
        for (int row = start; row < end; row++)
        {
            if (firsts[row] != NoPixel)
            {
                AddPoint(polygon, new PointF(firsts[row], row));
            }
        }
    }

    private static void ScanRows(Grid grid, int width, int height, int[] firsts, int[] lasts)
    {
        for (int row = 0; row < height; row++)
        {
            firsts[row] = FindFirst(row, width, grid);
            // A row with no first cell has no last cell either, so the second scan is skipped.
            if (firsts[row] == NoPixel)
            {
                lasts[row] = NoPixel;
            }
            else
            {
                lasts[row] = FindLast(row, width, grid);
            }
        }
    }

    private static int FindFirst(int row, int width, Grid grid)
    {
        for (int column = 0; column < width; column++)
        {
            if (grid.__n2c624232cdd221771294dfbb()[row * width + column] != 0)
            {
                return column;
            }
        }
        return NoPixel;
    }

    private static int FindLast(int row, int width, Grid grid)
    {
        for (int column = width - 1; column > -1; column--)
        {
            if (grid.__n2c624232cdd221771294dfbb()[row * width + column] != 0)
            {
                return column;
            }
        }
        return NoPixel;
    }

    /// <summary>
    /// Adds a point, replacing the last one when three points lie on the same vertical line.
    /// </summary>
    private static void AddPoint(Polygon polygon, PointF point)
    {
        int count = polygon.nok();
        if (count >= 2)
        {
            PointF before = polygon.noj(count - 2).vlk();
            PointF last = polygon.noj(count - 1).vlk();
            // When three points lie on one vertical line, the middle one adds nothing, so it is
            // replaced. Example: (5, 4) and (5, 3) followed by (5, 2) leaves (5, 4) and (5, 2).
            if (before.X == last.X && last.X == point.X)
            {
                polygon.noj(count - 1, new IntersectionNode(point));
                return;
            }
        }
        polygon.noj(point);
    }
}
