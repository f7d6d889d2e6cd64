/*
 * Turns an image stream into a System.Drawing Image, picking a decoding path by looking up
 * ImageName in a cached six-entry table. Depending on the matched kind, it paints raw samples
 * pixel by pixel, passes them to RenderSampledImage, wraps them in a PNG built with PngWriter,
 * hands them to DecodeGrayBitmap, or lets GDI+ parse the stream directly, and it may combine a
 * mask decoded from Source. If no branch produces an image, LoadImage is used instead. When
 * DetermineAlpha is true, ApplyPaletteTransparency then edits the result's palette or pixel alpha
 * in place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;

using LanvoDex.Actions;
using LanvoDex.General.Render.Decode;

internal partial class ImageDecoder
{
    /// <summary>
    /// Branches that fully build their image return at once and so skip the LoadImage fallback and
    /// the transparency step at the end; branches that only set image or break fall through to
    /// both.
    /// </summary>
    private Image DecodeImage(Stream stream, bool option)
    {
        Image image = null;
        string imageName = this.ImageName;
        if (imageName != null)
        {
            // The lookup table is built on the first call and stored in a static field on
            // LookupTables, so later calls reuse it.
            if (LookupTables.StringIndexTableAvwo == null)
            {
                // The values 0 to 5 are the case labels of the switch below.
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(PdfNamedAction.b("", 19), 0);
                dictionary.Add(PdfNamedAction.b("", 19), 1);
                dictionary.Add(PdfNamedAction.b("", 19), 2);
                dictionary.Add(PdfNamedAction.b("", 19), 3);
                dictionary.Add(PdfNamedAction.b("", 19), 4);
                dictionary.Add(PdfNamedAction.b("", 19), 5);
                LookupTables.StringIndexTableAvwo = dictionary;
            }
            int kind;
            // A name that is not in the table leaves image null, so LoadImage decodes the stream.
            if (LookupTables.StringIndexTableAvwo.TryGetValue(imageName, out kind))
            {
                switch (kind)
                {
                    case 0:
                        // Kind 0 expects exactly one byte per pixel, with Resolution as width and
                        // Scale as height: Resolution 4 and Scale 3 need a 12-byte stream.
                        if (stream.Length == (int)this.Resolution * (int)this.Scale)
                        {
                            byte[] samples = new byte[stream.Length];
                            stream.Read(samples, 0, samples.Length);
                            PixelCanvas canvas = new PixelCanvas((int)this.Resolution, (int)this.Scale);
                            int index = 0;
                            for (int y = 0; y < this.Scale; y++)
                            {
                                for (int x = 0; x < this.Resolution; x++)
                                {
                                    // Each sample is multiplied by the three asfs factors to give
                                    // red, green and blue, and alpha is always fully opaque.
                                    canvas.SetPixel(x, y, (byte)(this.asfs[0] * samples[index]), (byte)(this.asfs[1] * samples[index]), (byte)(this.asfs[2] * samples[index]), byte.MaxValue);
                                    index++;
                                }
                            }
                            // The image is loaded from the canvas's stream before Release is
                            // called on the canvas.
                            image = Image.FromStream(canvas.ToStream());
                            canvas.Release();
                            return image;
                        }
                        break;
                    case 1:
                    case 2:
                        // Kinds 1 and 2 try three raw-sample paths in order, and each rewinds to
                        // Position 0 before reading the whole stream.
                        if (this.IsPng && this.palette != null)
                        {
                            byte[] pngData = new byte[stream.Length];
                            stream.Position = 0L;
                            stream.Read(pngData, 0, pngData.Length);
                            return this.RenderSampledImage((int)this.Resolution, (int)this.Scale, this.BitsPerComponent, pngData, this.palette, this.bitDepth);
                        }
                        // Accepts one byte per pixel, whether or not a palette is set.
                        if (this.Resolution * this.Scale == stream.Length)
                        {
                            byte[] sampleData = new byte[stream.Length];
                            stream.Position = 0L;
                            stream.Read(sampleData, 0, sampleData.Length);
                            return this.RenderSampledImage((int)this.Resolution, (int)this.Scale, this.BitsPerComponent, sampleData, this.palette, this.bitDepth);
                        }
                        // One-bit data with a palette is accepted at any stream length.
                        if (this.palette != null && this.BitsPerComponent == 1)
                        {
                            byte[] indexData = new byte[stream.Length];
                            stream.Position = 0L;
                            stream.Read(indexData, 0, indexData.Length);
                            return this.RenderSampledImage((int)this.Resolution, (int)this.Scale, this.BitsPerComponent, indexData, this.palette, this.bitDepth);
                        }
                        // Otherwise GDI+ parses the stream as an encoded file, with embedded color
                        // management enabled.
                        image = Image.FromStream(stream, true);
                        break;
                    case 3:
                        // The length test requires a whole multiple of asfl: with asfl 12, a
                        // 36-byte stream is wrapped as a PNG and a 37-byte stream goes to GDI+.
                        if ((this.IsPng || this.ccittApplied) && stream.Length % this.asfl == 0L)
                        {
                            byte[] rawData = new byte[stream.Length];
                            stream.Position = 0L;
                            stream.Read(rawData, 0, rawData.Length);
                            MemoryStream memoryStream = new MemoryStream();
                            PngWriter pngWriter = new PngWriter(memoryStream);
                            // Chunks are written in order: header, optional ICC profile from
                            // dataBuffer, optional palette, compressed data, and the end marker.
                            pngWriter.WriteHeader((int)this.Resolution, (int)this.Scale, this.BitsPerComponent, this.bitDepth);
                            if (this.dataBuffer != null)
                            {
                                pngWriter.WriteIccProfile(this.dataBuffer);
                            }
                            if (this.palette != null)
                            {
                                pngWriter.WritePalette(this.palette);
                            }
                            pngWriter.WriteCompressData(rawData, this.asfl);
                            pngWriter.WriteEnd();
                            // The stream is rewound so Image.FromStream reads the PNG from its
                            // start.
                            memoryStream.Position = 0L;
                            image = Image.FromStream(memoryStream);
                        }
                        else
                        {
                            image = Image.FromStream(stream, true);
                        }
                        // When Source is a PdfStream, a second ImageDecoder over the same Source
                        // decodes the mask, and a decode array read from the Source dictionary
                        // goes to ApplySoftMask.
                        if ((object)this.Source is PdfStream)
                        {
                            ImageDecoder maskDecoder = new ImageDecoder(this.asez, this.Source);
                            byte[] decode = BitmapHelper.ToDecodeArray(((object)this.Source as PdfStream).GetValue(PdfNamedAction.b("", 19)));
                            string[] filters = maskDecoder.Filters;
                            // A filter list with exactly one entry containing the looked-up text
                            // selects DecodeRawBitmap; every other filter list uses
                            // DecodeMonochrome.
                            if (filters.Length == 1 && filters[0].IndexOf(PdfNamedAction.b("", 19)) >= 0)
                            {
                                return BitmapHelper.ApplySoftMask(image as Bitmap, maskDecoder.DecodeRawBitmap(maskDecoder.DecodeImageStream(), true), decode);
                            }
                            return BitmapHelper.ApplySoftMask(image as Bitmap, maskDecoder.DecodeMonochrome(maskDecoder.DecodeImageStream(), true), decode);
                        }
                        break;
                    case 4:
                    case 5:
                        // Kinds 4 and 5 need one byte per pixel; any other length falls through to
                        // LoadImage.
                        if (stream.Length == this.Resolution * this.Scale)
                        {
                            return this.DecodeGrayBitmap(stream);
                        }
                        break;
                }
            }
        }
        if (image == null)
        {
            image = this.LoadImage(stream);
        }
        // Only images that reach this point get transparency applied.
        if (this.DetermineAlpha())
        {
            this.ApplyPaletteTransparency(image);
        }
        return image;
    }

    /// <summary>
    /// Images that are not Bitmaps are left unchanged; indexed formats get palette edits, 32bpp
    /// ARGB gets per-pixel alpha, and 24bpp RGB makes white transparent.
    /// </summary>
    private void ApplyPaletteTransparency(Image image)
    {
        Bitmap bitmap = image as Bitmap;
        if (bitmap == null)
        {
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Bitmap.Palette returns a copy, so the edits take effect only when the palette is
            // assigned back to the bitmap below.
            ColorPalette colorPalette = bitmap.Palette;
            // A palette with only one entry is left as it is.
            if (colorPalette.Entries.Length > 1)
            {
                if (colorPalette.Entries[0].R == 0)
                {
                    colorPalette.Entries[0] = this.ToGrayColor(1d);
                    colorPalette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                    if (colorPalette.Entries[1].R == 0)
                    {
                        colorPalette.Entries[1] = this.ToGrayColor(1d);
                        colorPalette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                    }
                    else if (this.DetermineAlpha() && this.FilterName == PdfNamedAction.b("", 19) && !this.interpolate)
                    {
                        if (colorPalette.Entries[0].R != 0 || this.asfd.HasKey(PdfNamedAction.b("", 19)))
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
        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            Rectangle rect = new Rectangle(0, 0, width, height);
            // With Format32bppArgb, each pixel is stored in memory as four bytes in the order
            // blue, green, red, alpha.
            BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // Math.Abs keeps the buffer size and offsets correct when the stride is negative for
            // bottom-up bitmaps.
            byte[] pixels = new byte[Math.Abs(bitmapData.Stride) * height];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
            Color color = this.ToGrayColor(1d);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // Example: with stride 400, the pixel at x 5 and y 2 starts at byte 2 * 400 +
                    // 20 = 820.
                    int offset = y * Math.Abs(bitmapData.Stride) + 4 * x;
                    // Only the blue byte is tested: a nonzero value makes the pixel fully
                    // transparent, and zero paints it opaque in ToGrayColor(1).
                    if (pixels[offset] != 0)
                    {
                        pixels[offset + 3] = 0;
                    }
                    else
                    {
                        pixels[offset] = color.B;
                        pixels[offset + 1] = color.G;
                        pixels[offset + 2] = color.R;
                        pixels[offset + 3] = 255;
                    }
                }
            }
            // The edited bytes must be copied back before UnlockBits, or the bitmap keeps its old
            // pixels.
            Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
            bitmap.UnlockBits(bitmapData);
        }
        else if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            // Only pixels that are exactly white become transparent.
            bitmap.MakeTransparent(Color.White);
        }
    }
}
