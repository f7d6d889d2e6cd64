/*
 * Cuts the detected barcode region out of a grayscale image, rotates it by the detected skew angle
 * onto a white canvas, turns it into a 0/1 image, and trims away the sparse border. The bounding
 * box of the region's four corners defines the crop. The rotated image is thresholded with the
 * source image's own threshold. The result is then cut down to the first and last rows and columns
 * whose dark-pixel count passes 10 percent. Null is returned for oversized input, for small skew,
 * or if drawing throws.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class DataMatrixDecoder
{
    private DataMatrixImage ProcessDMChars(GrayscaleImage src)
    {
        // Inputs above one million pixels return null; for example, 1200x900 is 1,080,000 pixels
        // and is rejected.
        if (src.GetWidth() * src.GetHeight() > 1000000)
        {
            return null;
        }

        BarcodeRegion region = null;
        float angle = ImageTools.DetectSkew(src, out region);
        // Angles between -1.5 and 1.5 degrees return null, so only noticeably skewed regions go on
        // to be cropped and rotated.
        if (Math.Abs(angle) < 1.5f)
        {
            return null;
        }

        // Bounding box of the detected region
        int minX = Math.Min(Math.Min(region.GetTopLeft().X, region.GetTopRight().X),
            Math.Min(region.GetBottomRight().X, region.GetBottomLeft().X));
        int minY = Math.Min(Math.Min(region.GetTopLeft().Y, region.GetTopRight().Y),
            Math.Min(region.GetBottomRight().Y, region.GetBottomLeft().Y));
        Point min = new Point(minX, minY);
        int maxX = Math.Max(Math.Max(region.GetTopLeft().X, region.GetTopRight().X),
            Math.Max(region.GetBottomRight().X, region.GetBottomLeft().X));
        int maxY = Math.Max(Math.Max(region.GetTopLeft().Y, region.GetTopRight().Y),
            Math.Max(region.GetBottomRight().Y, region.GetBottomLeft().Y));
        Point max = new Point(maxX, maxY);

        // The bounds are inclusive, so corners spanning x 10..49 give a width of 40.
        int width = max.X - min.X + 1;
        int height = max.Y - min.Y + 1;
        DataMatrixImage cropped = new DataMatrixImage(width, height);
        for (int x = min.X; x <= max.X; x++)
        {
            for (int y = min.Y; y <= max.Y; y++)
            {
                cropped.SetPixel(x - min.X, y - min.Y, src.GetPixel(x, y));
            }
        }

        // Rotate the cropped region upright on a larger canvas
        Bitmap bitmap = ImageTools.ToBitmap(cropped);
        // The canvas is twice the crop's longer side, so the rotated corners stay inside it. For a
        // 40x20 crop, size is 80 and the image is drawn at (20,20), which centres its longer side
        // on the rotation point.
        int size = Math.Max(width, height) * 2;
        Bitmap bitmap2 = new Bitmap(size, size);
        Graphics graphics = Graphics.FromImage(bitmap2);
        try
        {
            graphics.Clear(Color.White);
            // The transform must be set before DrawImage, because it only affects later drawing.
            // It rotates about the canvas centre.
            graphics.TranslateTransform(size / 2f, size / 2f);
            graphics.RotateTransform(angle);
            graphics.TranslateTransform(-size / 2f, -size / 2f);
            graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.InterpolationMode = InterpolationMode.High;
            graphics.DrawImage(bitmap, size / 4, size / 4);
        }
        catch
        {
            // Only the canvas needs disposing here, because the finally block still releases the
            // graphics object and the source bitmap.
            bitmap2.Dispose();
            return null;
        }
        finally
        {
            graphics.Dispose();
            bitmap.Dispose();
        }

        // Binarize: dark pixels become 1
        int threshold = src.GetThreshold();
        DataMatrixImage binary = ImageTools.FromBitmap(bitmap2);
        bitmap2.Dispose();
        for (int x = 0; x < binary.GetWidth(); x++)
        {
            for (int y = 0; y < binary.GetHeight(); y++)
            {
                // Pixels brighter than the threshold become 0 and all others become 1. The white
                // background therefore counts as 0, and the sums below count dark pixels.
                binary.SetPixel(x, y, (byte)(binary.GetPixel(x, y) > threshold ? 0 : 1));
            }
        }

        // If no row or column passes the 10 percent test, these stay 0 and the result is a 1x1
        // image holding pixel (0,0).
        int left = 0;
        int top = 0;
        int right = 0;
        int bottom = 0;

        for (int y = 0; y < binary.GetHeight(); y++)
        {
            int sum = 0;
            for (int x = 0; x < binary.GetWidth(); x++)
            {
                sum += binary.GetPixel(x, y);
            }
            // A row counts once its dark pixels exceed a tenth of the width; on a 160-wide canvas
            // that means at least 17.
            if (sum > binary.GetWidth() * 0.1)
            {
                top = y;
                break;
            }
        }

        for (int y = binary.GetHeight() - 1; y >= 0; y--)
        {
            int sum = 0;
            for (int x = 0; x < binary.GetWidth(); x++)
            {
                sum += binary.GetPixel(x, y);
            }
            if (sum > binary.GetWidth() * 0.1)
            {
                bottom = y;
                break;
            }
        }

        for (int x = 0; x < binary.GetWidth(); x++)
        {
            int sum = 0;
            for (int y = 0; y < binary.GetHeight(); y++)
            {
                sum += binary.GetPixel(x, y);
            }
            if (sum > binary.GetHeight() * 0.1)
            {
                left = x;
                break;
            }
        }

        for (int x = binary.GetWidth() - 1; x >= 0; x--)
        {
            int sum = 0;
            for (int y = binary.GetHeight() - 1; y >= 0; y--)
            {
                sum += binary.GetPixel(x, y);
            }
            if (sum > binary.GetHeight() * 0.1)
            {
                right = x;
                break;
            }
        }

        // Both edges found above are kept, hence the +1 in each dimension.
        DataMatrixImage result = new DataMatrixImage(right - left + 1, bottom - top + 1);
        for (int x = left; x <= right; x++)
        {
            for (int y = top; y <= bottom; y++)
            {
                result.SetPixel(x - left, y - top, binary.GetPixel(x, y));
            }
        }
        return result;
    }
}
