/*
 * Converts a byte buffer into polygon outlines of its set pixels, placed in a target rectangle.
 * TraceRegion either returns the whole rectangle or calls TraceImage, which reads a pixel grid and
 * its size through DataReader and passes them to BuildRegion. BuildRegion finds the first and last
 * set column of each row, then walks the rows bottom-up and emits one polygon per unbroken run of
 * non-empty rows. TraceImage must run before TraceRegion reads imageWidth and imageHeight, because
 * those fields hold the grid size used for scaling.
 */
using System;
using System.Drawing;

internal class ContourTracer
{
    private const int NoPixel = -1;

    private float imageWidth;
    private float imageHeight;

    internal static ElementList TraceRegion(byte[] data, RectangleF bounds)
    {
        // When this helper check on the data is true, no tracing happens and the result is one
        // polygon covering the bounds.
        if (BinaryHelper2.__nd4735e3a265e16eee03f5971(data))
        {
            return new ElementList(new PointPolygon(bounds));
        }
        ContourTracer instance = new ContourTracer();
        ElementList path = instance.TraceImage(data);

        // If tracing yields no polygons, a new empty ElementList is returned.
        if (path.Count() != 0)
        {
            float width  = instance.imageWidth;
            float height = instance.imageHeight;
            // The traced points are in pixel units. They are scaled to the bounds size and then
            // moved to its origin, and only when the sizes or origin differ and neither is zero or empty.
            if (bounds.Width != width || bounds.Height != height || bounds.X != 0 || bounds.Y != 0)
            {
                if (width != 0 && height != 0 && bounds != RectangleF.Empty)
                {
                    TransformMatrix matrix = new TransformMatrix();
                    // The scale factors map pixels to bounds units. For example, a 100x50 grid
                    // traced into 200x100 bounds scales both axes by 2.
                    matrix.__n19581e27de7ced00ff1ce50b(bounds.Width / width, bounds.Height / height);
                    matrix.__n2c624232cdd221771294dfbb(bounds.X, bounds.Y);
                    // Each traced polygon is transformed in place, so the returned list holds
                    // bounds coordinates.
                    for (int i = 0; i < path.Count(); ++i)
                    {
                        path.pgz(i).Transform(matrix);
                    }
                }
            }
            return path;
        }
        return new ElementList();
    }

    private ElementList TraceImage(byte[] data)
    {
        ElementList path;

        using (DataReader lq = new DataReader(data))
        {
            var image = lq.__nb17ef6d19c7a5b1ee83b907c();
            // The two reader values passed here as w and h are stored below as the grid size that
            // TraceRegion scales from.
            path = BuildRegion(image, lq.__n4523540f1504cd17100c4835(), lq.__n4a44dc15364204a80fe80e90());
            imageWidth = lq.__n4523540f1504cd17100c4835();
            imageHeight = lq.__n4a44dc15364204a80fe80e90();
        }
        return path;
    }

    private static ElementList BuildRegion(PixelGrid image, int w, int h)
    {
        // When this grid check is false, the result is a single rectangle of the full w by h grid
        // size.
        if (image.__n7902699be42c8a8e46fbbb45())
        {
            var starts = new int[h];
            var ends = new int[h];

            FindEdges(image, w, h, starts, ends);

            ElementList outRegion = new ElementList();

            PointPolygon polygon = new PointPolygon();
            int segmentEnd = h;

            bool open = false;

            // Rows are walked from the bottom up, so right-edge points are added in falling y
            // order. AppendStarts then adds the left edges in rising y order, which closes the
            // outline.
            for (int y = h - 1; y >= 0; y--)
            {
                // An empty row ends the current run. The run's left edges, from this row up to
                // segmentEnd, are added, and the polygon is stored.
                if (ends[y] == -1)
                {
                    if (open)
                    {
                        open = false;
                        AppendStarts(polygon, starts, y, segmentEnd);
                        outRegion.Add(polygon);
                        polygon = new PointPolygon();
                    }
                    continue;
                }

                AddContourPoint(polygon, new PointF(ends[y], y));
                if (!open)
                {
                    // segmentEnd marks the bottom row of the run plus one. For example, if rows 3
                    // and 2 are set and row 1 is empty, segmentEnd is 4. AppendStarts then covers
                    // rows 1 to 3 and skips row 1 because it holds -1.
                    segmentEnd = y + 1;
                }
                open = true;

                // Row 0 has no row after it to close the run, so its left edges are added here.
                // The loop then ends with the polygon still open, and it is added after the loop.
                if (y == 0)
                {
                    AppendStarts(polygon, starts, y, segmentEnd);
                }
            }

            if (polygon.Count() > 0)
            {
                outRegion.Add(polygon);
            }

            return outRegion;
        }
        else
        {
            var corners = new[]
            {
                new PointF(0f, 0f),
                new PointF(w, 0f),
                new PointF(w, h),
                new PointF(0f, h)
            };

            return new ElementList(new PointPolygon(corners));
        }
    }

    private static void AppendStarts(PointPolygon sh, int[] starts, int ini, int fin)
    {
        for (int y = ini; y < fin; y++)
        {
            if (starts[y] == -1)
            {
                continue;
            }
            AddContourPoint(sh, new PointF((float)starts[y], (float)y));
        }
    }

    private static void FindEdges(PixelGrid im, int w, int h, int[] starts, int[] ends)
    {
        for (int y = 0; y < h; y++)
        {
            // FindFirstSet and FindLastSet return -1 for a row with no set pixel. The last set
            // pixel is only searched for when a first one exists.
            starts[y] = FindFirstSet(y, w, im);
            if (starts[y] == -1)
            {
                ends[y] = -1;
            }
            else
            {
                ends[y] = FindLastSet(y, w, im);
            }
        }
    }

    /// <summary>
    /// The caller passes the row as x and the grid width as height. The index x * height + y is
    /// therefore row * width + column, a row-major lookup, and the method returns a column index.
    /// </summary>
    private static int FindFirstSet(int x, int height, PixelGrid bmp)
    {
        for (int y = 0; y < height; y++)
        {
            if (bmp.__n2c624232cdd221771294dfbb()[x * height + y] != 0)
            {
                return y;
            }
        }
        return -1;
    }

    private static int FindLastSet(int x, int height, PixelGrid bmp)
    {
        for (int y = height - 1; y > -1; y--)
        {
            if (bmp.__n2c624232cdd221771294dfbb()[x * height + y] != 0)
            {
                return y;
            }
        }
        return -1;
    }

    private static void AddContourPoint(PointPolygon sh, PointF point)
    {
        int count = sh.Count();

        // If the last two points and the new one share an X, the last point is overwritten instead
        // of appended. For example, (5,3),(5,2) followed by (5,1) becomes (5,3),(5,1), so a
        // straight vertical edge keeps only its end points.
        if (count >= 2)
        {
            PointF beforeLast = sh.rsb(count - 2).yqh();
            PointF last = sh.rsb(count - 1).yqh();

            if (beforeLast.X == last.X && last.X == point.X)
            {
                sh.rsb(count - 1, new PathPoint3(point));
                return;
            }
        }

        sh.AddPoint(point);
    }
}
