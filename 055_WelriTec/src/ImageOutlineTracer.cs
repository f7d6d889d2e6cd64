/*
 * Turns a raster picture into polygons that outline its non-zero pixels, then scales them into
 * caller bounds. ParseGeometry runs the instance Trace, which stores the picture size and passes
 * the pixel grid on. FindEdges finds each row's outermost filled columns. The static Trace then
 * walks rows from the bottom up, adding right-edge points. It closes each run of filled rows by
 * walking back down its left edge.
 */
using System.Drawing;

/// <summary>
/// Traces the outline of the non-empty pixels of a picture into polygons.
/// </summary>
internal class ImageOutlineTracer
{
    /// <summary>
    /// Marks a row with no non-zero pixel, in both edge arrays.
    /// </summary>
    private const int NoPixel = -1;
    /// <summary>
    /// Picture size in pixels, set by the instance Trace and read by ParseGeometry to derive the
    /// scale factors.
    /// </summary>
    private float width;
    private float height;

    /// <summary>
    /// Builds the outline polygons of the picture, fitted into the specified bounds.
    /// </summary>
    /// <param name="data">Picture data.</param>
    /// <param name="bounds">Target bounds.</param>
    /// <returns>Outline polygons.</returns>
    internal static PolygonCollection ParseGeometry(byte[] data, RectangleF bounds)
    {
        // Metafiles are not traced; the result is one polygon built from the bounds.
        if (ImageFormatHelper.IsMetafile(data))
        {
            return new PolygonCollection(new PointList(bounds));
        }
        var tracer = new ImageOutlineTracer();
        var polygons = tracer.Trace(data);
        if (polygons.Count == 0)
        {
            return new PolygonCollection();
        }
        float sourceWidth = tracer.width;
        float sourceHeight = tracer.height;
        // Scales only when the sizes differ and no source side is zero, which avoids dividing by
        // zero. When the sizes match, the points keep their pixel coordinates and get no offset.
        // Example: a 100x50 picture placed into 200x25 bounds scales X by 2 and Y by 0.5.
        if ((bounds.Width != sourceWidth || bounds.Height != sourceHeight)
            && sourceWidth != 0f && sourceHeight != 0f && bounds != RectangleF.Empty)
        {
            var transform = new AffineTransform();
            transform.Scale(bounds.Width / sourceWidth, bounds.Height / sourceHeight);
            transform.Translate(bounds.X, bounds.Y);
            for (int i = 0; i < polygons.Count; i++)
            {
                polygons.GetPolygon(i).Transform(transform);
            }
        }
        return polygons;
    }

    private PolygonCollection Trace(byte[] data)
    {
        PolygonCollection result;
        using (var picture = new PictureBuffer(data))
        {
            PixelGrid grid = picture.GetPixelGrid();
            result = Trace(grid, picture.Width, picture.Height);
            width = picture.Width;
            height = picture.Height;
        }
        return result;
    }

    private static PolygonCollection Trace(PixelGrid grid, int width, int height)
    {
        // With no transparent pixels the outline is the full rectangle, with its far corners at
        // width and height rather than at the last pixel index.
        if (!grid.HasTransparentPixels())
        {
            var corners = new PointF[4];
            corners[0] = new PointF(0f, 0f);
            corners[1] = new PointF(width, 0f);
            corners[2] = new PointF(width, height);
            corners[3] = new PointF(0f, height);
            return new PolygonCollection(new PointList(corners));
        }

        var left = new int[height];
        var right = new int[height];
        FindEdges(grid, width, height, left, right);
        var result = new PolygonCollection();
        var points = new PointList();
        // end is the exclusive lower row of the current run. A run first met after an empty row
        // ends at row + 1.
        int end = height;
        bool inside = true;
        for (int row = height - 1; row >= 0; row--)
        {
            if (right[row] == NoPixel)
            {
                // An empty row after a run closes it. The polygon goes up the right side, then
                // back down the left side to end.
                if (inside)
                {
                    inside = false;
                    AddLeftEdge(points, left, row, end);
                    result.Add(points);
                    points = new PointList();
                }
            }
            else
            {
                AddPoint(points, new PointF(right[row], row));
                if (!inside)
                {
                    end = row + 1;
                }
                inside = true;
                // A run that reaches the top row is closed here, and the loop's tail adds it to
                // the result.
                if (row == 0)
                {
                    AddLeftEdge(points, left, row, end);
                }
            }
        }
        if (points.Count > 0)
        {
            result.Add(points);
        }
        return result;
    }

    /// <summary>
    /// Walks rows upward in index from start to end, skipping empty rows, so the empty row that
    /// closed a run adds no point.
    /// </summary>
    private static void AddLeftEdge(PointList points, int[] left, int start, int end)
    {
        for (int row = start; row < end; row++)
        {
            if (left[row] != NoPixel)
            {
                AddPoint(points, new PointF(left[row], row));
            }
        }
    }

    private static void FindEdges(PixelGrid grid, int width, int height, int[] left, int[] right)
    {
        for (int row = 0; row < height; row++)
        {
            left[row] = FindLeft(row, width, grid);
            if (left[row] == NoPixel)
            {
                right[row] = NoPixel;
            }
            else
            {
                right[row] = FindRight(row, width, grid);
            }
        }
    }

    private static int FindLeft(int row, int width, PixelGrid grid)
    {
        for (int column = 0; column < width; column++)
        {
            // Pixels are read row-major at row * width + column, and any non-zero value counts as
            // filled.
            if (grid.GetPixels()[row * width + column] != 0)
            {
                return column;
            }
        }
        return NoPixel;
    }

    private static int FindRight(int row, int width, PixelGrid grid)
    {
        for (int column = width - 1; column > -1; column--)
        {
            if (grid.GetPixels()[row * width + column] != 0)
            {
                return column;
            }
        }
        return NoPixel;
    }

    private static void AddPoint(PointList points, PointF point)
    {
        int count = points.Count;
        // If the last two points and the new one share X, the last point is replaced. Example:
        // (5,9),(5,8) followed by (5,7) leaves (5,9),(5,7).
        if (count >= 2)
        {
            PointF beforeLast = points.GetItem(count - 2).Point;
            PointF last = points.GetItem(count - 1).Point;
            if (beforeLast.X == last.X && last.X == point.X)
            {
                points.SetItem(count - 1, new PointItem(point));
                return;
            }
        }
        points.Add(point);
    }
}
