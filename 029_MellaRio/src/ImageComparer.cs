/*
 * Decides whether two images are equal, first by comparing raw bytes and then, if those differ, by
 * decoding both and comparing pixels with a per-channel tolerance. Files are opened and closed
 * here, the streams go to the byte check and then to the decode step, and the decoded bitmaps are
 * disposed by the pixel comparison. It can also build images that show differences: a red mask of
 * mismatching pixels, or a notice naming both sizes when they differ. A further method draws one
 * image faintly over another.
 */
using System;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

class ImageComparer
{
    /// <summary>
    /// Largest allowed difference per ARGB channel, inclusive. The parameterless constructor leaves
    /// it at 0, so every channel must be equal.
    /// </summary>
    private int tolerance = default;

    public ImageComparer(int tolerance)
    {
        this.tolerance = tolerance;
    }

    public ImageComparer()
    {

    }

    public bool CompareFiles(string firstPath, string secondPath)
    {
        Stream stream = null, stream2 = null;
        bool flag;
        try
        {
            stream = File.OpenRead(firstPath);
            stream2 = File.OpenRead(secondPath);
            // Both streams are closed in finally even if opening the second file or the comparison
            // throws.
            flag = this.CompareStreams(stream, stream2);
        }
        finally
        {
            if (stream != null)
                stream.Close();
            if (stream2 != null)
                stream2.Close();
        }
        return flag;
    }

    public bool CompareStreams(Stream first, Stream second)
    {
        // The byte check settles identical data without decoding. Both streams are decoded as
        // images only when the bytes differ, so differently encoded but visually equal images can
        // still match.
        if (CompareStreamBytes(first, second))
        {
            return true;
        }
        if (CompareStreamImages(first, second))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns false at once when the lengths differ, without reading either stream.
    /// </summary>
    private bool CompareStreamBytes(Stream first, Stream second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }

        return BytesEqual(ReadAllBytes(first), ReadAllBytes(second));
    }

    private byte[] ReadAllBytes(Stream stream)
    {
        // The buffer is sized from Length and filled by a single Read from the stream's current
        // position.
        byte[] buffer = new byte[(int)stream.Length];
        stream.Read(buffer, 0, (int)stream.Length);
        return buffer;
    }

    private bool CompareStreamImages(Stream first, Stream second)
    {
        Bitmap bitmap = (Bitmap)Image.FromStream(first);
        Bitmap bit = (Bitmap)Image.FromStream(second);
        return CompareBitmaps(bitmap, bit);
    }

    /// <summary>
    /// Disposes both bitmaps in finally, so callers must not use them after this returns; a size
    /// mismatch gives false.
    /// </summary>
    public bool CompareBitmaps(Bitmap first, Bitmap second)
    {
        bool result = true;
        try
        {
            if (first.Size != second.Size)
            {
                result = false;
            }
            else
            {
                int x;
                int y;
                // Checking result in the outer condition stops the whole scan after the inner
                // break on the first mismatching pixel.
                for (x = 0; x < first.Width && result; x++)
                {
                    for (y = 0; y < first.Height; y++)
                    {
                        Color pixel = first.GetPixel(x, y);
                        Color pixel2 = second.GetPixel(x, y);
                        if (!ColorsMatch(pixel, pixel2, tolerance))
                        {
                            result = false;
                            break;
                        }
                    }
                }
            }
        }
        finally
        {
            if (first != null)
            {
                first.Dispose();
            }
            if (second != null)
            {
                second.Dispose();
            }
        }
        return result;
    }

    /// <summary>
    /// Returns a new bitmap owned by the caller, with background drawn first and overlay over it.
    /// Returns null when the sizes differ, and neither input is disposed.
    /// </summary>
    internal Bitmap ApplyGrayscale(Bitmap overlay, Bitmap background)
    {
        Bitmap bitmap = null;
        if (overlay.Size != background.Size)
        {
            return null;
        }
        bitmap = new Bitmap(background.Width, background.Height);
        bitmap.SetResolution(background.HorizontalResolution, background.VerticalResolution);
        Graphics graphics = null;
        try
        {
            graphics = Graphics.FromImage(bitmap);
            graphics.DrawImage(background, 0, 0);
            graphics.CompositingMode = CompositingMode.SourceOver;
            ImageAttributes imageAttributes = new ImageAttributes();
            // The matrix keeps red, green and blue, halves alpha, and its last row adds 0.2 (about
            // 51 of 255) to each colour channel, so overlay appears half transparent and
            // lightened.
            ColorMatrix colorMatrix = new ColorMatrix(new float[][]
					{
						new float[]
						{
							1f,
							0f,
							0f,
							0f,
							0f
						},
						new float[]
						{
							0f,
							1f,
							0f,
							0f,
							0f
						},
						new float[]
						{
							0f,
							0f,
							1f,
							0f,
							0f
						},
						new float[]
						{
							0f,
							0f,
							0f,
							0.5f,
							0f
						},
						new float[]
						{
							0.2f,
							0.2f,
							0.2f,
							0f,
							1f
						}
					});
            imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
            graphics.DrawImage(overlay, new Rectangle(0, 0, overlay.Width, overlay.Height), 0, 0, overlay.Width, overlay.Height, GraphicsUnit.Pixel, imageAttributes);
        }
        finally
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
        }
        return bitmap;
    }

    internal Bitmap CreateDifferenceBitmap(Bitmap first, Bitmap second)
    {
        Bitmap bitmap2, bitmap;
        if (first.Size != second.Size)
        {
            // On a size mismatch the result is a fixed 480 by 288 image with both sizes written in
            // red, centred and wrapped at 80% of the width.
            bitmap2 = new Bitmap(480, 288);
            using (var graphics = Graphics.FromImage(bitmap2))
            {
                string text = "Expected Bitmap Size" + first.Size.ToString() + "Actual Bitmap Size" + second.Size.ToString();
                Rectangle layoutRectangle = new Rectangle(0, 0, bitmap2.Width, bitmap2.Height);
                float emSize = 15f;
                Font font = RenderHelpers.CreateFontSafe("Courier New", emSize, FontStyle.Regular);
                SolidBrush brush = new SolidBrush(Color.Red);
                SizeF sizeF = graphics.MeasureString(text, font, (int)(layoutRectangle.Width * 0.8f));
                float x = (float)layoutRectangle.Left + ((float)layoutRectangle.Width - sizeF.Width) / 2f;
                float y = (float)layoutRectangle.Top + ((float)layoutRectangle.Height - sizeF.Height) / 2f;
                RectangleF layoutRectangle2 = new RectangleF(x, y, sizeF.Width, sizeF.Height);
                graphics.DrawString(text, font, brush, layoutRectangle2);
            }
            bitmap = bitmap2;
        }
        else
        {
            // The new bitmap starts fully transparent, so only pixels that differ beyond tolerance
            // become visible, in red.
            bitmap = new Bitmap(second.Width, second.Height);
            bitmap.SetResolution(second.HorizontalResolution, second.VerticalResolution);
            int x;
            for (x = 0; x < first.Width; x++)
            {
                int i;
                for (i = 0; i < first.Height; i++)
                {
                    Color pixel = first.GetPixel(x, i);
                    Color pixel2 = second.GetPixel(x, i);
                    if (!ColorsMatch(pixel, pixel2, tolerance))
                    {
                        bitmap.SetPixel(x, i, Color.Red);
                    }
                }
            }
        }
        return bitmap;
    }

    private bool ColorsMatch(Color first, Color second, int maxDifference)
    {
        // Every channel must be within tolerance: with maxDifference 2, R 100 against 102 matches
        // but 100 against 103 does not.
        return this.ChannelsMatch(first.A, second.A, maxDifference) && this.ChannelsMatch(first.R, second.R, maxDifference) && this.ChannelsMatch(first.G, second.G, maxDifference) && this.ChannelsMatch(first.B, second.B, maxDifference);
    }

    private bool ChannelsMatch(int first, int second, int maxDifference)
    {
        return Math.Abs(first - second) <= maxDifference;
    }

    private bool BytesEqual(byte[] first, byte[] second)
    {
        if (first.Length != second.Length)
        {
            return false;
        }
        for (int i = 0; i < first.Length; i++)
        {
            if (first[i] != second[i])
            {
                return false;
            }
        }
        return true;
    }
}
