/*
 * Resamples a tilted region of a byte image into an upright AnnotatedGrid, and can reduce such a
 * grid to one on/off value per column. RotateByAngle picks one of three nearest-neighbour samplers
 * from the sign and size of shape.Weight2. It then copies the shape's four corner points and
 * Weight2 onto the grid. Each sampler sizes the grid from the distances between two corners. It
 * rotates every (column, row) offset about one corner by a quarter turn plus or minus Weight2, and
 * writes fill wherever the rotated point lands outside the width×height image.
 */
using System;
using System.Drawing;

internal class BarcodeRotator
{
    /// <summary>
    /// Gives 255 for a column when strictly more than half of its cells are above zero, and 0
    /// otherwise. With a height of 10, six nonzero cells give 0.6 and 255, while exactly five give
    /// 0.5 and 0. A zero height gives 0/0, which is NaN; the comparison fails and the column stays
    /// 0.
    /// </summary>
    public static int[] BuildScanlineIndex(AnnotatedGrid grid)
    {
        int[] levels = new int[grid.Width];
        for (int x = 0; x < levels.Length; x++)
        {
            int filled = 0;
            for (int y = 0; y < grid.Height; y++)
            {
                if (grid.Cells[x, y] > 0)
                {
                    filled++;
                }
            }

            levels[x] = 0;
            if ((double)filled / (double)grid.Height > 0.5)
            {
                levels[x] = 255;
            }
        }
        return levels;
    }

    public static AnnotatedGrid RotateBitmap(ShapeBase shape, byte[,] pixels, int width, int height)
    {
        // Uses no padding, and 255 for cells that map outside the image.
        return RotateByAngle(shape, pixels, width, height, 0, 255);
    }

    public static AnnotatedGrid RotateByAngle(ShapeBase shape, byte[,] pixels, int width, int height, int padding, byte fill)
    {
        AnnotatedGrid grid;
        // Weight2 is used as radians. A magnitude above π/4 uses RotateAlternate. Otherwise a
        // negative angle goes clockwise and zero or a positive angle goes counter-clockwise; for
        // example, -0.3 goes clockwise and 0.9 goes to the alternate sampler.
        if (Math.Abs(shape.Weight2) > Math.PI / 4)
        {
            grid = RotateAlternate(shape, pixels, width, height, padding, fill);
        }
        else if (shape.Weight2 < 0d)
        {
            grid = RotateClockwise(shape, pixels, width, height, padding, fill);
        }
        else
        {
            grid = RotateCounterClockwise(shape, pixels, width, height, padding, fill);
        }

        // These are copied after sampling, so the grid carries the same source geometry whichever
        // sampler ran.
        grid.TopLeft = shape.Origin2;
        grid.TopRight = shape.Center;
        grid.BottomLeft = shape.Anchor;
        grid.BottomRight = shape.Offset;
        grid.Scale = shape.Weight2;
        return grid;
    }

    public static AnnotatedGrid RotateClockwise(ShapeBase shape, byte[,] pixels, int width, int height, int padding, byte fill)
    {
        // Columns span the rounded Center–Offset distance plus one plus padding, and rows span the
        // rounded Center–Origin2 distance. For example, a distance of 99.6 gives 101 columns when
        // padding is zero.
        int columns = (int)Math.Round(GeometryUtils.Distance(shape.Center, shape.Offset)) + 1 + padding;
        int rows = (int)Math.Round(GeometryUtils.Distance(shape.Center, shape.Origin2));
        AnnotatedGrid grid = new AnnotatedGrid(columns, rows);
        // With Weight2 = -π/2 the angle is 0, so m11 = m22 = 1 and m12 = m21 = 0. Cell (i, j) then
        // reads pixel (Center.X + i, Center.Y + j).
        double angle = shape.Weight2 + Math.PI / 2;
        double m11 = Math.Cos(angle);
        double m12 = -Math.Sin(angle);
        double m21 = Math.Sin(angle);
        double m22 = Math.Cos(angle);

        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                double dx = m11 * i + m12 * j;
                double dy = m21 * i + m22 * j;
                Point source = new Point((int)Math.Round(dx) + shape.Center.X, (int)Math.Round(dy) + shape.Center.Y);
                // Fill is written first and kept when the rotated point falls outside the image,
                // so pixels is never indexed out of range.
                grid.Cells[i, j] = fill;
                if (source.Y < 0 || height <= source.Y || source.X < 0 || width <= source.X)
                {
                    continue;
                }
                grid.Cells[i, j] = pixels[source.X, source.Y];
            }
        }
        return grid;
    }

    public static AnnotatedGrid RotateCounterClockwise(ShapeBase shape, byte[,] pixels, int width, int height, int padding, byte fill)
    {
        // Same sizing as the clockwise sampler, but measured from Anchor to Origin2 and Offset,
        // with Anchor as the pivot.
        int columns = (int)Math.Round(GeometryUtils.Distance(shape.Anchor, shape.Origin2)) + 1 + padding;
        int rows = (int)Math.Round(GeometryUtils.Distance(shape.Anchor, shape.Offset));
        AnnotatedGrid grid = new AnnotatedGrid(columns, rows);
        // This matrix is the transpose of the clockwise one. With Weight2 = 0 the angle is π/2, so
        // m11 ≈ 0, m12 = 1 and m21 = -1. Cell (i, j) reads about (Anchor.X + j, Anchor.Y - i).
        double angle = -shape.Weight2 + Math.PI / 2;
        double m11 = Math.Cos(angle);
        double m12 = Math.Sin(angle);
        double m21 = -Math.Sin(angle);
        double m22 = Math.Cos(angle);

        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                double dx = m11 * i + m12 * j;
                double dy = m21 * i + m22 * j;
                Point source = new Point((int)Math.Round(dx) + shape.Anchor.X, (int)Math.Round(dy) + shape.Anchor.Y);
                grid.Cells[i, j] = fill;
                if (source.Y < 0 || height <= source.Y || source.X < 0 || width <= source.X)
                {
                    continue;
                }
                grid.Cells[i, j] = pixels[source.X, source.Y];
            }
        }
        return grid;
    }

    public static AnnotatedGrid RotateAlternate(ShapeBase shape, byte[,] pixels, int width, int height, int padding, byte fill)
    {
        // Sized from Origin2's distances to Center and Anchor and pivoted at Origin2. The sign of
        // Weight2 then picks the same matrix form the clockwise or counter-clockwise sampler would
        // use.
        int columns = (int)Math.Round(GeometryUtils.Distance(shape.Origin2, shape.Center)) + 1 + padding;
        int rows = (int)Math.Round(GeometryUtils.Distance(shape.Origin2, shape.Anchor));
        AnnotatedGrid grid = new AnnotatedGrid(columns, rows);
        double angle;
        double m11, m12, m21, m22;
        if (shape.Weight2 < 0d)
        {
            angle = shape.Weight2 + Math.PI / 2;
            m11 = Math.Cos(angle);
            m12 = -Math.Sin(angle);
            m21 = Math.Sin(angle);
            m22 = Math.Cos(angle);
        }
        else
        {
            angle = -shape.Weight2 + Math.PI / 2;
            m11 = Math.Cos(angle);
            m12 = Math.Sin(angle);
            m21 = -Math.Sin(angle);
            m22 = Math.Cos(angle);
        }

        for (int i = 0; i < columns; i++)
        {
            for (int j = 0; j < rows; j++)
            {
                double dx = m11 * i + m12 * j;
                double dy = m21 * i + m22 * j;
                Point source = new Point((int)Math.Round(dx) + shape.Origin2.X, (int)Math.Round(dy) + shape.Origin2.Y);
                grid.Cells[i, j] = fill;
                if (source.Y < 0 || height <= source.Y || source.X < 0 || width <= source.X)
                {
                    continue;
                }
                // pixels is indexed [x, y], so its first dimension must cover width and its second
                // must cover height.
                grid.Cells[i, j] = pixels[source.X, source.Y];
            }
        }
        return grid;
    }
}
