/*
 * Produces a median-filtered copy of a bitmap, over the whole image or over one rectangle that is
 * then painted onto a full copy of the original. Every entry point ends in ComputeMedian.
 * ComputeMedian reads neighbours from the unchanged source and writes each channel's median into a
 * new bitmap, so filtered pixels never feed later medians. The radius is the only state, and it is
 * set at construction.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Design;
using System.Windows.Forms;

class MedianFilter3 : IBitmapFilter
{
    public MedianFilter3() : this(2) { }
    private int radius = 2;
    public MedianFilter3(int radius)
    {
        this.Radius = radius;
    }

    /// <summary>
    /// Gets or sets the median filter radius in pixels. Must be
    /// greater than one pixel.
    /// </summary>
    private int Radius
    {
        get
        {
            return radius;
        }
        // Values of one or less are ignored, so the field keeps its current value and new
        // MedianFilter3(0) still filters with radius 2.
        set
        {
            if (value > 1)
            {
                radius = value;
            }
        }
    }

    /// <summary>
    /// Performs the median on a bitmap image.
    /// </summary>
    /// <param name="sourceBitmap">A bitmap image to be medianed.</param>
    public Bitmap ApplyMedianFilter(Bitmap sourceBitmap)
    {
        return ComputeMedian(sourceBitmap);
    }
    Bitmap IBitmapFilter.Apply(System.Drawing.Bitmap sourceBitmap)
    {
        return ApplyMedianFilter(sourceBitmap);
    }

    /// <summary>
    /// Performs the median on a section of the bitmap image.
    /// </summary>
    /// <param name="sourceBitmap">A bitmap image to be medianed.</param>
    /// <param name="rect">A rectangle to define the region of
    /// the image to median.</param>
    public Bitmap FilterRegion(Bitmap sourceBitmap, Rectangle rect)
    {
        // The rectangle is filtered as a bitmap of its own, so pixels outside rect never enter its
        // medians. Only that area of the full copy is replaced. If ImageUtil.IsWithin rejects
        // rect, the whole image is filtered instead.
        if (ImageUtil.IsWithin(sourceBitmap, rect))
        {
            Bitmap region = sourceBitmap.Clone(rect, sourceBitmap.PixelFormat);
            Bitmap filtered = ComputeMedian(region);
            region.Dispose();

            Bitmap result = sourceBitmap.Clone(new Rectangle(new Point(0, 0), sourceBitmap.Size), sourceBitmap.PixelFormat);
            ImageUtil.DrawRegion(ref result, filtered, rect, new Rectangle(0, 0, rect.Width, rect.Height));
            filtered.Dispose();
            return result;
        }
        return ComputeMedian(sourceBitmap);
    }
    private Bitmap ComputeMedian(Bitmap sourceBitmap)
    {
        Bitmap source = sourceBitmap;
        Bitmap result = new Bitmap(source.Width, source.Height);
        result.SetResolution(source.HorizontalResolution, source.VerticalResolution);

        Graphics graphics = Graphics.FromImage((Image)result);
        graphics.DrawImage((Image)source, new Rectangle(0, 0, source.Width, source.Height), new Rectangle(0, 0, source.Width, source.Height), GraphicsUnit.Pixel);
        graphics.Dispose();

        // Offsets run from low up to but not including high. Radius is at least 2, so low is at
        // most -1 and high is at least 1. Offset 0 is therefore always sampled, and each list
        // holds at least the pixel itself, which keeps the index below in range.
        int low = -(Radius / 2);
        int high = Radius / 2;
        int span = high - low + 1;
        for (int x = 0; x < result.Width; x++)
        {
            for (int y = 0; y < result.Height; y++)
            {
                ArrayList reds = new ArrayList();
                ArrayList greens = new ArrayList();
                ArrayList blues = new ArrayList();
                for (int dx = low; dx < high; dx++)
                {
                    int px = x + dx;
                    // Neighbours past an edge are skipped rather than clamped, so border pixels
                    // take the median of fewer samples.
                    if (px < 0) continue;
                    if (px >= result.Width) continue;

                    for (int dy = low; dy < high; dy++)
                    {
                        int py = y + dy;
                        if (py < 0) continue;
                        if (py >= result.Height) continue;

                        Color pixel = source.GetPixel(px, py);
                        reds.Add(pixel.R);
                        greens.Add(pixel.G);
                        blues.Add(pixel.B);
                    }
                }
                reds.Sort();
                greens.Sort();
                blues.Sort();
                // Count / 2 takes the upper middle entry for an even count, so reds of 10, 20, 30
                // and 40 give 30. FromArgb with three channels makes the colour opaque.
                Color median = Color.FromArgb((byte)reds[reds.Count / 2], (byte)greens[greens.Count / 2], (byte)blues[blues.Count / 2]);
                result.SetPixel(x, y, median);
            }
        }
        return result;
    }
}
