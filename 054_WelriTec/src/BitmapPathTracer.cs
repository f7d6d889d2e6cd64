/*
 * Builds a vector outline of an image's opaque area. ParseGeometry is the entry point. It returns
 * a rectangle from the bounds for metafile data. Otherwise it has a fresh tracer read a pixel grid
 * and trace it, which stores the image size on that instance, and then it uses that size to scale
 * the traced path into the bounds. Tracing records, for each row, the first and last nonzero cell.
 * It walks the right edges upward and the left edges back down, so each vertical run of filled
 * rows becomes one polygon.
 */
using System.Drawing;

internal class BitmapPathTracer
{
    // Fields
    private const int NotFound = -1;
    /// <summary>
    /// Pixel size of the last traced image; it is set by TraceImage and stays 0 until that call.
    /// </summary>
    private float width;
    private float height;

    // Methods
    public BitmapPathTracer()
    {
        return;
    }

    internal static GeometryPath ParseGeometry(byte[] data, RectangleF bounds)
    {
        if (ImageFormatChecker.IsMetafile(data))
        {
            return new GeometryPath(new NodeCollection(bounds));
        }
        BitmapPathTracer tracer = new BitmapPathTracer();
        GeometryPath path = tracer.TraceImage(data);
        if (path.GetCount() == 0)
        {
            return new GeometryPath();
        }
        float imageWidth = tracer.width;
        float imageHeight = tracer.height;
        // Scaling is skipped when the sizes already match, when the image has a zero side (to
        // avoid dividing by zero), or when the bounds are empty.
        if ((bounds.Width == imageWidth) && (bounds.Height == imageHeight))
        {
            return path;
        }
        if ((imageWidth == 0f) || (imageHeight == 0f))
        {
            return path;
        }
        if (bounds == RectangleF.Empty)
        {
            return path;
        }
        // For example, a 100x50 image with bounds (10, 20, 200, 100) gives scale factors 2 and 2
        // and an offset of (10, 20).
        TransformMatrix matrix = new TransformMatrix();
        matrix.Scale(bounds.Width / imageWidth, bounds.Height / imageHeight);
        matrix.Translate(bounds.X, bounds.Y);
        for (int i = 0; i < path.GetCount(); i++)
        {
            path.GetItem(i).Transform(matrix);
        }
        return path;
    }

    private GeometryPath TraceImage(byte[] data)
    {
        GeometryPath path;
        using (ByteStreamReader2 reader = new ByteStreamReader2(data))
        {
            PixelGrid grid = reader.ReadPixelGrid();
            path = BitmapPathTracer.TraceGrid(grid, reader.GetWidth(), reader.GetHeight());
            // The size is stored after tracing so that ParseGeometry can read it from this
            // instance once TraceImage returns.
            this.width = reader.GetWidth();
            this.height = reader.GetHeight();
        }
        return path;
    }

    private static GeometryPath TraceGrid(PixelGrid grid, int gridWidth, int gridHeight)
    {
        // A grid with no transparency is outlined as its full rectangle, for example (0,0), (w,0),
        // (w,h), (0,h).
        if (!grid.HasTransparency())
        {
            PointF[] corners = new PointF[4];
            corners[0] = new PointF(0f, 0f);
            corners[1] = new PointF((float) gridWidth, 0f);
            corners[2] = new PointF((float) gridWidth, (float) gridHeight);
            corners[3] = new PointF(0f, (float) gridHeight);
            return new GeometryPath(new NodeCollection(corners));
        }
        int[] left = new int[gridHeight];
        int[] right = new int[gridHeight];
        BitmapPathTracer.FindRowBounds(grid, gridWidth, gridHeight, left, right);
        GeometryPath path = new GeometryPath();
        NodeCollection points = new NodeCollection();
        int end = gridHeight;
        bool inShape = true;
        // Rows are walked from the bottom up, adding right-edge points. An empty row after filled
        // rows closes the polygon by adding left-edge points from that row down to end.
        for (int row = gridHeight - 1; row >= 0; row--)
        {
            if (right[row] == NotFound)
            {
                if (inShape)
                {
                    inShape = false;
                    BitmapPathTracer.AddLeftEdge(points, left, row, end);
                    path.Add(points);
                    points = new NodeCollection();
                }
            }
            else
            {
                BitmapPathTracer.AddPoint(points, new PointF((float) right[row], (float) row));
                if (!inShape)
                {
                    // The first filled row after a gap is the lowest row of a new run, so end
                    // marks where its left edge will stop.
                    end = row + 1;
                }
                inShape = true;
                // Row 0 ends the last run. For rows 0..2 with left [1,1,2] and right [5,6,6], the
                // result is (6,2),(6,1),(5,0),(1,0),(1,1),(2,2).
                if (row == 0)
                {
                    BitmapPathTracer.AddLeftEdge(points, left, row, end);
                }
            }
        }
        if (points.GetCount() > 0)
        {
            path.Add(points);
        }
        return path;
    }

    private static void AddLeftEdge(NodeCollection points, int[] left, int start, int end)
    {
        // Rows are taken in ascending order, so the left side runs downward after the right side
        // ran upward. The starting empty row is skipped through NotFound.
        for (int row = start; row < end; row++)
        {
            if (left[row] != NotFound)
            {
                BitmapPathTracer.AddPoint(points, new PointF((float) left[row], (float) row));
            }
        }
        return;
    }

    /// <summary>
    /// The grid is row-major: the cell for (row, column) is at row * gridWidth + column. The right
    /// edge is searched only when the row has any set cell.
    /// </summary>
    private static void FindRowBounds(PixelGrid grid, int gridWidth, int gridHeight, int[] left, int[] right)
    {
        for (int row = 0; row < gridHeight; row++)
        {
            left[row] = BitmapPathTracer.FindFirstSet(row, gridWidth, grid);
            if (left[row] == NotFound)
            {
                right[row] = NotFound;
            }
            else
            {
                right[row] = BitmapPathTracer.FindLastSet(row, gridWidth, grid);
            }
        }
        return;
    }

    private static int FindFirstSet(int row, int gridWidth, PixelGrid grid)
    {
        for (int column = 0; column < gridWidth; column++)
        {
            if (grid.GetData()[(row * gridWidth) + column] != 0)
            {
                return column;
            }
        }
        return NotFound;
    }

    private static int FindLastSet(int row, int gridWidth, PixelGrid grid)
    {
        // Scans from the last column down to column 0.
        for (int column = gridWidth - 1; column > NotFound; column--)
        {
            if (grid.GetData()[(row * gridWidth) + column] != 0)
            {
                return column;
            }
        }
        return NotFound;
    }

    /// <summary>
    /// Collapses vertical runs: with (4,0),(4,1) already present, adding (4,2) replaces (4,1),
    /// leaving (4,0),(4,2).
    /// </summary>
    private static void AddPoint(NodeCollection points, PointF point)
    {
        int count = points.GetCount();
        if (count >= 2)
        {
            PointF beforeLast = points.GetItem(count - 2).GetPoint();
            PointF last = points.GetItem(count - 1).GetPoint();
            if ((beforeLast.X == last.X) && (last.X == point.X))
            {
                points.SetItem(count - 1, new PointWrapper(point));
                return;
            }
        }
        points.Add(point);
        return;
    }
}
