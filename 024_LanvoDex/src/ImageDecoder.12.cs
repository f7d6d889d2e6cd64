/*
 * Turns a decoded image stream into a GDI+ Image by choosing a path from the filter name that
 * armz() returns. Some paths rebuild pixels from the raw bytes: a per-sample colour expansion,
 * BuildBitmap, a PNG rebuilt with PngWriter, or armx. Others hand the stream straight to
 * Image.FromStream, and anything still unset falls back to LoadImage. The soft-mask path and the
 * BuildBitmap and armx paths return early, so ApplyPalette, which runs when arnj() is true, only
 * touches images from the other routes.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

internal partial class ImageDecoder
{
    /// <summary>
    /// Uncommpress data and get new image.
    /// </summary>
    /// <param name="data">Image data.</param>
    private Image DecodeImage(Stream data, bool smask)
    {
        Image image = null;
        string filter = this.armz();

        if (filter != null)
        {
            if (filter == PdfNamedAction.b("", 7))
            {
                // Runs only when there is exactly one byte per pixel. On a size mismatch, image
                // stays null and LoadImage handles the stream.
                if (data.Length == (int)this.arnh() * (int)this.army())
                {
                    byte[] samples = new byte[data.Length];
                    data.Read(samples, 0, samples.Length);
                    PixelBuffer pixels = new PixelBuffer((int)this.arnh(), (int)this.army());
                    int index = 0;
                    for (int row = 0; row < this.army(); row++)
                    {
                        for (int column = 0; column < this.arnh(); column++)
                        {
                            // Each single sample is scaled by the three armo factors into R, G and
                            // B, with alpha fixed at 255. The cast to byte keeps only the low
                            // eight bits of each product.
                            pixels.hib(column, row, (byte)(armo[0] * samples[index]), (byte)(armo[1] * samples[index]), (byte)(armo[2] * samples[index]), (byte)255);
                            index++;
                        }
                    }
                    samples = null;
                    // The pixel buffer is read back through hic() as an encoded stream before
                    // hig() is called on it.
                    image = Image.FromStream(pixels.hic());
                    pixels.hig();
                    return image;
                }
            }
            else if (filter == PdfNamedAction.b("", 7) || filter == PdfNamedAction.b("", 7))
            {
                // Raw bytes go to BuildBitmap when a palette is present with armk, when there is
                // one byte per pixel, or when there is a palette and arna() is 1. Otherwise GDI+
                // parses the stream itself with embedded colour management.
                if ((armk && armg != null)
                    || this.arnh() * this.army() == data.Length
                    || (armg != null && this.arna() == 1))
                {
                    byte[] raw = new byte[data.Length];
                    // Rewinds the stream, since earlier reads may have moved its position.
                    data.Position = 0L;
                    data.Read(raw, 0, raw.Length);
                    return this.BuildBitmap((int)this.arnh(), (int)this.army(), this.arna(), raw, armg, armi);
                }
                image = Image.FromStream(data, true);
            }
            else if (filter == PdfNamedAction.b("", 7))
            {
                // The PNG is rebuilt only when the byte count is an exact multiple of armh. For
                // example, 3000 bytes with armh 30 passes, but 3001 bytes falls through to
                // Image.FromStream.
                if ((armk || arml) && data.Length % armh == 0L)
                {
                    byte[] raw = new byte[data.Length];
                    data.Position = 0L;
                    data.Read(raw, 0, raw.Length);
                    MemoryStream output = new MemoryStream();
                    PngWriter writer = new PngWriter(output);
                    // PNG chunk order matters: the header comes first, the ICC profile and palette
                    // come before the image data, and the end marker comes last.
                    writer.WriteHeader((int)this.arnh(), (int)this.army(), this.arna(), armi);
                    if (armf != null)
                    {
                        writer.WriteIccProfile(armf);
                    }
                    if (armg != null)
                    {
                        writer.WritePalette(armg);
                    }
                    writer.WriteCompressData(raw, armh);
                    writer.WriteEnd();
                    // Rewinds the stream so Image.FromStream reads it from the PNG signature.
                    output.Position = 0L;
                    image = Image.FromStream(output);
                }
                else
                {
                    image = Image.FromStream(data, true);
                }

                // When arni() is an ImageObject, a second ImageDecoder decodes it as a mask.
                // ImageComposer.myn then combines the mask with this image and its raw mask bytes.
                if ((object)this.arni() is ImageObject)
                {
                    ImageDecoder maskDecoder = new ImageDecoder(colorSource, this.arni());
                    byte[] maskData = ImageComposer.myn(((ImageObject)(object)this.arni()).jql(PdfNamedAction.b("", 7)));
                    string[] maskFilters = maskDecoder.arnf();
                    // A mask with a single filter that matches the name uses DecodeBitmap. Every
                    // other mask goes through DecodeAlphaMask.
                    if (maskFilters.Length == 1 && maskFilters[0].IndexOf(PdfNamedAction.b("", 7)) >= 0)
                    {
                        return ImageComposer.myn(image as Bitmap, maskDecoder.DecodeBitmap(maskDecoder.DecodeImage(), true), maskData);
                    }
                    return ImageComposer.myn(image as Bitmap, maskDecoder.DecodeAlphaMask(maskDecoder.DecodeImage(), true), maskData);
                }
            }
            else if (filter == PdfNamedAction.b("", 7) || filter == PdfNamedAction.b("", 7))
            {
                if (data.Length == this.arnh() * this.army())
                {
                    return this.armx(data);
                }
            }
        }

        if (image == null)
        {
            image = this.LoadImage(data);
        }
        if (this.arnj())
        {
            this.ApplyPalette(image);
        }
        return image;
    }

    private void ApplyPalette(Image A_0)
    {
        ColorPalette colorPalette = null;
        Bitmap bitmap = A_0 as Bitmap;
        if (bitmap == null)
        {
            return;
        }

        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format1bppIndexed:
                {
                    colorPalette = bitmap.Palette;
                    if (colorPalette.Entries.Length > 1)
                    {
                        if (colorPalette.Entries[0].R == 0)
                        {
                            // For indexed bitmaps whose first entry has red 0, entry 0 becomes
                            // ToGrayColor(1d) and entry 1 becomes fully transparent.
                            colorPalette.Entries[0] = this.ToGrayColor(1d);
                            colorPalette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                        }
                        // Assigning the palette back is required, because Bitmap.Palette returns a
                        // copy and edits to it are otherwise lost.
                        bitmap.Palette = colorPalette;
                    }
                    break;
                }
            case PixelFormat.Format32bppArgb:
                {
                    // The locked area is clipped to the smaller of arnh()/army() and the bitmap's
                    // own size, so LockBits never exceeds the image.
                    int width = Math.Min((int)this.arnh(), bitmap.Width);
                    int height = Math.Min((int)this.army(), bitmap.Height);
                    Rectangle rect = new Rectangle(0, 0, width, height);
                    BitmapData data = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
                    byte[] array = new byte[data.Stride * height];
                    Marshal.Copy(data.Scan0, array, 0, array.Length);
                    Color color = this.ToGrayColor(1d);

                    for (int i = 0; i < height; i++)
                    {
                        for (int j = 0; j < width; j++)
                        {
                            // Bytes are in BGRA order. A pixel whose blue byte is 0 becomes opaque
                            // ToGrayColor(1d), and any other pixel keeps its colour with alpha 0.
                            // For example, B=0, G=10, R=20 is replaced, while B=5 turns invisible.
                            if (array[i * data.Stride + 4 * j] == 0)
                            {
                                array[i * data.Stride + 4 * j] = color.B;
                                array[i * data.Stride + 4 * j + 1] = color.G;
                                array[i * data.Stride + 4 * j + 2] = color.R;
                                array[i * data.Stride + 4 * j + 3] = 255;
                            }
                            else
                            {
                                array[i * data.Stride + 4 * j + 3] = 0;
                            }
                        }
                    }
                    Marshal.Copy(array, 0, data.Scan0, array.Length);
                    bitmap.UnlockBits(data);
                    break;
                }
            case PixelFormat.Format24bppRgb:
                {
                    // Pure white pixels become transparent. Other colours are kept.
                    bitmap.MakeTransparent(Color.White);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }
}
