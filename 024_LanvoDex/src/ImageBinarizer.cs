/// <summary>
/// Turns a bitmap into one bit per pixel by comparing the sum of each pixel's three color bytes
/// with a threshold. Both public methods first get a 32bpp ARGB PixelBuffer, and PackRows then
/// writes every row from its own byte offset. ToPackedBytes sets bits for dark pixels and returns
/// the bytes. ToBinaryBitmap sets bits for light pixels and copies them into a 1bpp bitmap.
/// </summary>
internal class ImageBinarizer
{
    /// <summary>
    /// This is compared with a sum of three bytes, which ranges from 0 to 765; a sum of exactly 500
    /// gives a 0 bit in either mode.
    /// </summary>
    private const int Threshold = 500;
    /// <summary>
    /// Set to true by ToBinaryBitmap and to false by ToPackedBytes, so each call uses its own
    /// rule regardless of earlier calls on the same instance.
    /// </summary>
    private bool setBitForLight;
    public byte[] ToPackedBytes(System.Drawing.Bitmap bitmap)
    {
        setBitForLight = false;
        PixelBuffer inputBitmap = ToPixelBuffer(bitmap);
        // Rounds up to whole bytes: a width of 10 gives 1, and the remainder of 2 raises it to 2
        // bytes per row.
        int bytesPerRow = inputBitmap.get_Width() / 8;
        if (inputBitmap.get_Width() % 8 > 0)
        {
            bytesPerRow++;
        }
        return PackRows(inputBitmap, bytesPerRow);
    }

    public System.Drawing.Bitmap ToBinaryBitmap(System.Drawing.Bitmap bitmap)
    {
        setBitForLight = true;
        PixelBuffer inputBitmap = ToPixelBuffer(bitmap);
        System.Drawing.Bitmap outputBitmap = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
        outputBitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
        System.Drawing.Imaging.BitmapData outputData = outputBitmap.LockBits(new System.Drawing.Rectangle(0, 0, outputBitmap.Width, outputBitmap.Height), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format1bppIndexed);
        // The output Stride is used as the row length so the packed rows line up with the padded
        // rows of the locked 1bpp buffer.
        byte[] outputBits = PackRows(inputBitmap, outputData.Stride);
        System.Runtime.InteropServices.Marshal.Copy(outputBits, 0, outputData.Scan0, outputBits.Length);
        outputBitmap.UnlockBits(outputData);
        return outputBitmap;
    }

    private byte[] PackRows(PixelBuffer buffer, int bytesPerRow)
    {
        int dataLength = bytesPerRow * buffer.get_Height();
        byte[] ccittData = new byte[dataLength];
        BitWriter writer = new BitWriter(ccittData);
        for (int y = 0; y < buffer.get_Height(); y++)
        {
            int rowOffset = y * buffer.get_Stride();
            // Each row starts at its own byte, so a width not divisible by 8 leaves unused bits at
            // the end of the row instead of running into the next row.
            writer.Position = y * bytesPerRow;
            WriteRow(buffer, writer, rowOffset);
        }
        writer.Finish();
        return ccittData;
    }

    private void WriteRow(PixelBuffer buffer, BitWriter writer, int offset)
    {
        int pixel;
        bool bit;
        for (int x = 0; x < buffer.get_Width(); x++)
        {
            // Adds the first three bytes of the 4-byte pixel (blue, green and red in
            // Format32bppArgb memory order) and leaves alpha out; for example, 200+200+200 = 600
            // sets the bit only when light pixels are wanted.
            pixel = buffer.get_Pixels()[offset] + buffer.get_Pixels()[offset + 1] + buffer.get_Pixels()[offset + 2];
            if (setBitForLight)
            {
                bit = pixel > Threshold;
            }
            else
            {
                bit = pixel < Threshold;
            }
            if (bit)
            {
                writer.WriteBits("1");
            }
            else
            {
                writer.WriteBits("0");
            }
            offset += 4;
        }
    }

    private static PixelBuffer ToPixelBuffer(System.Drawing.Bitmap bitmap)
    {
        System.Drawing.Bitmap sourceBitmap = null;
        try
        {
            if (bitmap.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb)
            {
                sourceBitmap = new System.Drawing.Bitmap(bitmap.Width, bitmap.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                sourceBitmap.SetResolution(bitmap.HorizontalResolution, bitmap.VerticalResolution);
                using (System.Drawing.Graphics graphics = ImageResizer.CreateGraphics(sourceBitmap))
                {
                    graphics.DrawImageUnscaled(bitmap, 0, 0);
                }
            }
            else
            {
                sourceBitmap = bitmap;
            }
            System.Drawing.Imaging.BitmapData bitmapData = sourceBitmap.LockBits(
                new System.Drawing.Rectangle(0, 0, sourceBitmap.Width, sourceBitmap.Height),
                System.Drawing.Imaging.ImageLockMode.ReadOnly,
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            PixelBuffer result = new PixelBuffer(bitmapData);
            sourceBitmap.UnlockBits(bitmapData);
            return result;
        }
        finally
        {
            // Disposes only the temporary 32bpp copy; the caller's bitmap is left undisposed.
            if (sourceBitmap != null && (object)sourceBitmap != (object)bitmap)
            {
                sourceBitmap.Dispose();
            }
        }
    }
}
