/*
 * Converts between grayscale sample matrices and 32-bit premultiplied ARGB bitmaps, and estimates
 * a shape's tilt in degrees. ComputeSlopeAngle copies a Sampler into a BitMatrix, binarizes it,
 * groups the result into shapes with RegionMap and, only when exactly one shape is found, measures
 * the lean of that shape's left edge.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

internal class BitmapConversion
{
    #region Color/Bitmap conversion

    public static Bitmap ToBitmap(BitMatrix samp)
    {
        // Bitmap width comes from Rows and height from Columns, so x below runs over the Rows
        // count when pixels are read.
        Bitmap b = new Bitmap(samp.Rows, samp.Columns, PixelFormat.Format32bppPArgb);
        BitmapData bmap = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
        try
        {
            IntPtr ptr = bmap.Scan0;
            int[] arr = new int[b.Width];
            IntByteUnion c = new IntByteUnion(0);
            c.HighByte = 255; // set alpha always to 255
            for (int y = 0; y < b.Height; y++)
            {
                for (int x = 0; x < b.Width; x++)
                {
                    byte bC = samp.GetPixel(x, y);
                    c.LowByte = bC;
                    c.SecondByte = bC;
                    c.ThirdByte = bC;
                    arr[x] = c.Value;
                }
                // Copies one finished row; its byte offset is 4 × y × Width because each pixel is
                // one 4-byte int, e.g. row 2 of a 10-wide image starts 80 bytes in.
                System.Runtime.InteropServices.Marshal.Copy(arr, 0, new IntPtr(ptr.ToInt64() + Marshal.SizeOf(typeof(int)) * y * b.Width), arr.Length);
            }
            return b;
        }
        finally
        {
            b.UnlockBits(bmap);
        }
    }

    public static BitMatrix FromBitmap(Bitmap bmap)
    {
        BitMatrix b = new BitMatrix(bmap.Width, bmap.Height);
        BitmapData bd = bmap.LockBits(new Rectangle(0, 0, bmap.Width, bmap.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
        try
        {
            IntPtr ptr = bd.Scan0;
            int numbytes = Math.Abs(bd.Stride) * bmap.Height;
            byte[] argbValues = new byte[numbytes];

            // Copy the ARGB values into the array.
            System.Runtime.InteropServices.Marshal.Copy(ptr, argbValues, 0, argbValues.Length);

            for (int dx = 0; dx < bmap.Width; dx++)
                for (int dy = 0; dy < bmap.Height; dy++)
                {
                    int r;
                    // In this little-endian 32bpp buffer each pixel is laid out blue, green, red,
                    // alpha; e.g. dx 2, dy 1 with stride 40 starts at byte 48. Only the red byte
                    // is stored.
                    r = dy * bd.Stride + dx * 4;
                    byte bB = argbValues[r++];
                    byte bG = argbValues[r++];
                    byte bR = argbValues[r++];
                    byte bA = argbValues[r++];

                    b.SetPixel(dx, dy, bR);
                } // end for dy
        }
        finally
        {
            bmap.UnlockBits(bd);
        } // try
        // return the completed array
        return b;
    }

    #endregion

    #region ComputeSlopeAngle

    public static float ComputeSlopeAngle(Sampler rectBorder, out AnnotatedGrid quaCol)
    {
        int width = rectBorder.Width;
        int height = rectBorder.Height;
        BitMatrix sample = new BitMatrix(width, height);
        for (int i = 0; i < width; i++)
            for (int j = 0; j < height; j++)
            {
                sample.SetPixel(i, j, rectBorder.GetPixel(i, j));
            } // for j

        BitMatrix binary = ImageBinarizer.Binarize(sample);
        byte[,] img = binary.CopyCells();
        Grid grid = new Grid(img, binary.Rows, binary.Columns);
        RegionMap regions = new RegionMap(grid);
        // No shape and several shapes both give angle 0 with a null grid, so callers must check
        // quaCol before using it.
        if (regions.ShapeCount == 0)
        {
            quaCol = null;
            return 0f;
        }
        if (regions.ShapeCount > 1)
        {
            quaCol = null;
            return 0f;
        }
        quaCol = regions[0];

        Point pOuter = quaCol.TopLeft;
        // The angle is atan(horizontal / vertical offset) between the top-left and bottom-left
        // corners: 3 across over 30 down gives about 5.71 degrees, negated when the top corner
        // lies right of the bottom one.
        int p_x = Math.Abs(pOuter.X - quaCol.BottomLeft.X);
        int p_y = Math.Abs(pOuter.Y - quaCol.BottomLeft.Y);
        float part = (float)p_x / (float)p_y;
        float f = (float)((float)Math.Atan(part) * 180f / Math.PI);
        pOuter = quaCol.TopLeft;
        if (pOuter.X > quaCol.BottomLeft.X)
            f *= -1;
        return f;
    }
    #endregion
}
