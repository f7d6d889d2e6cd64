/*
 * Turns a stream of image bytes into a System.Drawing Image, choosing a decoding path by comparing
 * the name from ResolveName() with several encoded names. Depending on that name and on whether
 * the stream length equals Ratio() times Scale(), the method builds pixels by hand, passes raw
 * bytes to BuildImage or ReadRawImage, rewraps the bytes as a PNG through PngWriter, or lets
 * Image.FromStream decode them. One branch can also combine the result with a mask read by a
 * second ImageStreamLoader over GetResource(). An image that reaches the end of DecodeImage,
 * including one from the one-argument DecodeImage fallback, goes through ApplyTransparency when
 * DetectSoftMask() is true.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Render.Decode;
using System.Runtime.InteropServices;
using LanvoDex.Graphics;
using System.Drawing.Drawing2D;

internal partial class ImageStreamLoader
{
    private Image DecodeImage(Stream stream, bool option)
    {
        Image image = null;
        string name = ResolveName();
        if (name != null)
        {
            if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0003\u0004\u0003\u0004\u0003\u0001", 23))
            {
                // This path runs only when the stream holds exactly one byte per pixel, treating
                // Ratio() as width and Scale() as row count. For example, 4 by 3 needs a 12-byte
                // stream; any other length leaves image null, so the fallback decoder runs.
                if (stream.Length == (int)Ratio() * (int)Scale())
                {
                    byte[] np = new byte[stream.Length];
                    stream.Read(np, 0, np.Length);
                    PixelBuffer bitmap = new PixelBuffer((int)Ratio(), (int)Scale());
                    int adr = 0;
                    for (int row = 0; row < Scale(); row++)
                    {
                        for (int wcounter = 0; wcounter < Ratio(); wcounter++)
                        {
                            // Each source byte is multiplied by the three andk factors to give
                            // red, green and blue, with alpha fixed at 255. adr advances once per
                            // pixel, matching the row-by-row loop order.
                            bitmap.SetPixel(wcounter, row, (byte)(andk[0] * np[adr]), (byte)(andk[1] * np[adr]), (byte)(andk[2] * np[adr]), (byte)255);
                            adr++;
                        }
                    }
                    // The image is decoded from the buffer's stream before Release is called on
                    // the buffer.
                    image = Image.FromStream(bitmap.ToStream());
                    bitmap.Release();
                    return image;
                }
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0003\u0002\u0004\u0005\u0008\u0008\u0007", 20) || name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0006\u0002\u0004\u0008\u0001\u0003\u0006\u0006\u0007", 9))
            {
                // Three cases send the raw bytes to BuildImage: andg set with a palette in andc, a
                // length of exactly one byte per pixel, or a palette with GetStride() equal to 1.
                // Each case rewinds to position 0 first, so the whole stream is read.
                if (andg && andc != null)
                {
                    byte[] rawData = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(rawData, 0, rawData.Length);
                    return this.BuildImage((int)Ratio(), (int)Scale(), GetStride(), rawData, andc, ande);
                }
                if (Ratio() * Scale() == stream.Length)
                {
                    byte[] rawData = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(rawData, 0, rawData.Length);
                    return this.BuildImage((int)Ratio(), (int)Scale(), GetStride(), rawData, andc, ande);
                }
                if (andc != null && GetStride() == 1)
                {
                    byte[] rawData = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(rawData, 0, rawData.Length);
                    return this.BuildImage((int)Ratio(), (int)Scale(), GetStride(), rawData, andc, ande);
                }
                // No raw case applied, so GDI+ decodes the stream as an encoded image file, with
                // embedded color management turned on by the true argument.
                image = Image.FromStream(stream, true);
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0002\u0002\u0004\u0003\u0008\u0005\u0005\u0006", 21))
            {
                // The bytes are rewrapped as a PNG only when andg or andh is set and the length is
                // a whole multiple of andd, the value passed to WriteCompressData. For example,
                // andd 3 accepts 300 bytes but not 301.
                if ((andg || andh) && stream.Length % andd == 0)
                {
                    byte[] imageData1 = new byte[stream.Length];
                    stream.Position = 0;
                    stream.Read(imageData1, 0, imageData1.Length);
                    MemoryStream memory = new MemoryStream();
                    PngWriter wr = new PngWriter(memory);
                    // The chunks follow the order PNG requires: header, then the optional ICC
                    // profile andb and palette andc, then the compressed data and the end marker.
                    // The memory stream is rewound only after that, for decoding.
                    wr.WriteHeader((int)Ratio(), (int)Scale(), GetStride(), ande);
                    if (andb != null)
                    {
                        wr.WriteIccProfile(andb);
                    }
                    if (andc != null)
                    {
                        wr.WritePalette(andc);
                    }
                    wr.WriteCompressData(imageData1, andd);
                    wr.WriteEnd();
                    memory.Position = 0;
                    image = Image.FromStream(memory);
                }
                else
                {
                    image = Image.FromStream(stream, true);
                }

                // When the resource is a PdfStream, a second loader decodes it as mask data, and a
                // named item is converted into the buffer passed to ApplyMask. Both returns in
                // this block skip the soft-mask step at the end of the method.
                if (GetResource() is PdfStream)
                {
                    ImageStreamLoader loader = new ImageStreamLoader(ancr, GetResource());
                    byte[] buffer = MatrixHelper.ToByteArray((GetResource() as PdfStream).GetItem(LanvoDex.Actions.PdfNamedAction.DecodeString("\u0001\u0001\u0001\u0001\u0001\u0002\u0001\u0001\u0001\u0001\u0001\u0002\u0001\u0001\u0002\u0001\u0001\u0002\u0001\u0002\u0001\u0002\u0001\u0001\u0001\u0001\u0001\u0001\u0001\u0002\u0001\u0001\u0001\u0001\u0001\u0002\u0001\u0002\u0001\u0002\u0002\u0002\u0002\u0002\u0003\u0002\u0003\u0002\u0003\u0002\u0002\u0002\u0003\u0002\u0003\u0002\u0003\u0002\u0001", 4)));
                    string[] filterArray = loader.Filters();

                    // A single filter whose name contains the encoded text selects LoadMask. Any
                    // other filter list, whether empty or longer, uses LoadMaskImage.
                    if (filterArray.Length == 1 && filterArray[0].IndexOf(LanvoDex.Actions.PdfNamedAction.DecodeString("\u0001\u0002\u0001\u0001\u0002\u0002\u0002\u0001\u0002\u0001\u0002\u0002\u0002\u0001\u0001\u0002\u0002\u0001\u0002\u0001\u0001\u0002", 11)) >= 0)
                    {
                        return MatrixHelper.ApplyMask(image as Bitmap, loader.LoadMask(loader.GetDecodedData(), true), buffer);
                    }
                    else
                    {
                        return MatrixHelper.ApplyMask(image as Bitmap, loader.LoadMaskImage(loader.GetDecodedData(), true), buffer);
                    }
                }
            }
            else if (name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0005\u0002\u0004\u0008\u0001\u0003\u0002\u0005\u0006", 8) || name == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0001\u0001\u0002\u0001\u0002\u0002\u0002\u0001\u0001\u0001\u0001\u0001\u0002\u0002\u0001\u0002\u0002\u0001\u0001\u0002\u0008", 12))
            {
                // ReadRawImage is used only for an exact length of one byte per pixel; otherwise
                // image stays null and the fallback below decodes the stream.
                if (stream.Length == Ratio() * Scale())
                {
                    return this.ReadRawImage(stream);
                }
            }
        }

        // Image is still null here when ResolveName gave null, no name matched, or a length check
        // failed in the first or last branch.
        if (image == null)
        {
            image = DecodeImage(stream);
        }
        if (DetectSoftMask())
        {
            this.ApplyTransparency(image);
        }
        return image;
    }

    /// <summary>
    /// Edits the bitmap in place according to its pixel format. A non-Bitmap image, or a format
    /// other than the indexed, 32-bit ARGB and 24-bit RGB ones handled here, is left unchanged.
    /// </summary>
    private void ApplyTransparency(Image image)
    {
        Bitmap bitmap = image as Bitmap;
        if (bitmap == null)
        {
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Bitmap.Palette returns a copy, which is why the edited palette is assigned back to
            // the bitmap afterwards.
            ColorPalette colorPalette = bitmap.Palette;
            if (colorPalette.Entries.Length > 1)
            {
                // Only palettes whose first entry has zero red are changed. Entry 0 becomes
                // GetColor(1d), and entry 1 does too when its red is also zero.
                if (colorPalette.Entries[0].R == 0)
                {
                    colorPalette.Entries[0] = this.GetColor(1d);
                    if (colorPalette.Entries[1].R == 0)
                    {
                        colorPalette.Entries[1] = this.GetColor(1d);
                    }
                    else if (DetectSoftMask() && FilterName() == LanvoDex.Actions.PdfNamedAction.DecodeString("\u0002\u0003\u0006\u0001\u0002\u0004\u0004\u0002\u0001", 22) && !andp)
                    {
                        // Entry 0 was just set to GetColor(1d), so the first test depends on that
                        // color's red. When it is nonzero, or ancv holds the key, entry 1 becomes
                        // fully transparent; otherwise entry 0 does.
                        if (colorPalette.Entries[0].R != 0 || ancv.ContainsKey(LanvoDex.Actions.PdfNamedAction.DecodeString("\u0001\u0002\u0001\u0002\u0001\u0002\u0002\u0001\u0001\u0002\u0001", 5)))
                        {
                            colorPalette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                        }
                        else
                        {
                            colorPalette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
                        }
                    }
                }
                bitmap.Palette = colorPalette;
            }
        }
        else if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            // The locked area is clipped to both Ratio() by Scale() and the bitmap's real size,
            // and an empty area returns before LockBits is called.
            int width = Math.Min((int)Ratio(), bitmap.Width);
            int height = Math.Min((int)Scale(), bitmap.Height);
            if (width <= 0 || height <= 0)
            {
                return;
            }
            Rectangle rectangle = new Rectangle(0, 0, width, height);
            BitmapData bitmapData = bitmap.LockBits(rectangle, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // The copy spans Stride bytes per row, padding included, which is why each pixel is
            // addressed as row times Stride plus 4 times column.
            byte[] array = new byte[bitmapData.Stride * height];
            Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
            Color color = this.GetColor(1d);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Bytes are stored as blue, green, red, alpha. A pixel whose blue byte is 0
                    // becomes opaque GetColor(1d); every other pixel keeps its color but gets
                    // alpha 0. For example, blue 0 with green 50 becomes the opaque color, while
                    // blue 1 becomes transparent.
                    if (array[i * bitmapData.Stride + 4 * j] == 0)
                    {
                        array[i * bitmapData.Stride + 4 * j] = color.B;
                        array[i * bitmapData.Stride + 4 * j + 1] = color.G;
                        array[i * bitmapData.Stride + 4 * j + 2] = color.R;
                        array[i * bitmapData.Stride + 4 * j + 3] = byte.MaxValue;
                    }
                    else
                    {
                        array[i * bitmapData.Stride + 4 * j + 3] = 0;
                    }
                }
            }
            // The edited bytes are copied back before UnlockBits so the changes reach the bitmap.
            Marshal.Copy(array, 0, bitmapData.Scan0, array.Length);
            bitmap.UnlockBits(bitmapData);
        }
        else if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            // 24-bit images have white made transparent, and MakeTransparent gives the bitmap a
            // format that carries alpha.
            bitmap.MakeTransparent(Color.White);
        }
    }
}
