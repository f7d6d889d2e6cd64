/*
 * Turns a PDF image stream into a GDI+ Image, choosing a decode path from the image's colour-space
 * name. Raw samples are either painted pixel by pixel, handed to BuildBitmap or
 * DecodeSingleChannel, rewrapped as PNG, or passed to Image.FromStream to parse as an encoded
 * format. For ICC-based images, a soft mask is decoded by a second decoder over the mask stream
 * and merged in. Image masks then go through ApplyPaletteTransparency, which rewrites colours in
 * place.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.Decode;
using LanvoDex.Graphics;

internal partial class PdfImageDecoder
{
    private Image DecodeImage(Stream stream, bool decodeFlag)
    {
        Image image = null;
        string colorSpace = GetColorSpaceName();
        if (colorSpace != null)
        {
            // The name-to-case table is static and built on first use, so later calls reuse the
            // same dictionary; an unknown name skips the switch and falls back to the one-argument
            // DecodeImage.
            if (KeywordTable.ColorSpaceNames == null)
            {
                KeywordTable.ColorSpaceNames = new Dictionary<string, int>(6)
                {
                    { "ColorSpaceDeviceGray", 0 },
                    { "ColorSpaceDeviceRGB", 1 },
                    { "ColorSpaceDeviceCMYK", 2 },
                    { "ColorSpaceICCBased", 3 },
                    { "ColorSpaceSeparation", 4 },
                    { "ColorSpaceIndexed", 5 }
                };
            }
            if (KeywordTable.ColorSpaceNames.TryGetValue(colorSpace, out var value))
            {
                switch (value)
                {
                case 0:
                    // Gray data is decoded here only when there is exactly one byte per pixel; any
                    // other length breaks out to the fallback decoder.
                    if (stream.Length == (int)GetWidth() * (int)GetHeight())
                    {
                        byte[] array = new byte[stream.Length];
                        stream.Read(array, 0, array.Length);
                        PixelBuffer pixelBuffer = new PixelBuffer((int)GetWidth(), (int)GetHeight());
                        int num = 0;
                        int num2 = 0;
                        while (num2 < GetHeight())
                        {
                            for (int i = 0; i < GetWidth(); i++)
                            {
                                // Each sample scales the three baseColor factors; with baseColor
                                // {1, 0, 0} and a sample of 200 the pixel becomes R=200, G=0, B=0,
                                // fully opaque.
                                pixelBuffer.SetPixel(i, num2, (byte)(baseColor[0] * array[num]), (byte)(baseColor[1] * array[num]), (byte)(baseColor[2] * array[num]), byte.MaxValue);
                                num++;
                            }
                            num2++;
                        }
                        image = Image.FromStream(pixelBuffer.ToStream());
                        // The Image is built from the buffer's stream before the buffer is
                        // disposed.
                        pixelBuffer.Dispose();
                        return image;
                    }
                    break;
                case 1:
                case 2:
                    // Raw bytes go to BuildBitmap when a palette can expand them or there is one
                    // byte per pixel; otherwise the stream is treated as an encoded file GDI+ can
                    // parse.
                    if ((IsIndexed() && paletteData != null) || GetWidth() * GetHeight() == stream.Length || (paletteData != null && GetColorComponents() == 1))
                    {
                        byte[] s = new byte[stream.Length];
                        // Rewinding ensures the whole stream is copied, even if an earlier reader
                        // moved the position.
                        stream.Position = 0L;
                        stream.Read(s, 0, s.Length);
                        return BuildBitmap((int)GetWidth(), (int)GetHeight(), GetColorComponents(), s, paletteData, bitDepth);
                    }
                    image = Image.FromStream(stream, true);
                    break;
                case 3:
                    // Rewrapping needs data that splits evenly into chunkSize pieces; e.g. 3000
                    // bytes with chunkSize 300 qualifies, 3001 does not and is parsed directly.
                    if ((IsIndexed() || hasTransparency) && stream.Length % chunkSize == 0L)
                    {
                        byte[] array4 = new byte[stream.Length];
                        stream.Position = 0L;
                        stream.Read(array4, 0, array4.Length);
                        MemoryStream memoryStream = new MemoryStream();
                        PngWriter pngWriter = new PngWriter(memoryStream);
                        pngWriter.WriteHeader((int)GetWidth(), (int)GetHeight(), GetColorComponents(), bitDepth);
                        // The ICC profile and palette chunks are optional, and they are written
                        // between the header and the compressed data.
                        if (iccProfile != null)
                        {
                            pngWriter.WriteIccProfile(iccProfile);
                        }
                        if (paletteData != null)
                        {
                            pngWriter.WritePalette(paletteData);
                        }
                        pngWriter.WriteCompressData(array4, chunkSize);
                        pngWriter.WriteEnd();
                        // Rewinding lets Image.FromStream read the PNG that was just written from
                        // its start.
                        memoryStream.Position = 0L;
                        image = Image.FromStream(memoryStream);
                    }
                    else
                    {
                        image = Image.FromStream(stream, true);
                    }
                    // Only a soft mask that is a ContentStream is merged; in that case the masked
                    // result is returned directly and the IsImageMask step below is skipped.
                    if (GetSoftMask() != null && GetSoftMask() is ContentStream)
                    {
                        PdfImageDecoder maskDecoder = new PdfImageDecoder(ResourceOwner, GetSoftMask());
                        // The mask's W entry is converted to a byte array and passed with the mask
                        // bitmap to ApplySoftMask.
                        byte[] array2 = PdfResolver.ToByteArray((GetSoftMask() as ContentStream).GetValue("W"));
                        string[] array3 = maskDecoder.GetFilters();
                        // A mask whose single filter is DCTDecode is loaded as a grayscale bitmap;
                        // any other filter chain goes through DecodeMaskedImage.
                        if (array3.Length == 1 && array3[0].IndexOf("DCTDecode") >= 0)
                        {
                            return PdfResolver.ApplySoftMask(image as Bitmap, maskDecoder.LoadGrayscaleBitmap(maskDecoder.GetImageStream(), true), array2);
                        }
                        return PdfResolver.ApplySoftMask(image as Bitmap, maskDecoder.DecodeMaskedImage(maskDecoder.GetImageStream(), true), array2);
                    }
                    break;
                case 4:
                case 5:
                    // Separation and Indexed data take the single-channel path only at one byte
                    // per pixel.
                    if (stream.Length == GetWidth() * GetHeight())
                    {
                        return DecodeSingleChannel(stream);
                    }
                    break;
                }
            }
        }
        // This catches unknown colour spaces and every case that broke out without producing an
        // image.
        if (image == null)
        {
            image = DecodeImage(stream);
        }
        if (IsImageMask())
        {
            ApplyPaletteTransparency(image);
        }
        return image;
    }

    /// <summary>
    /// Recolours an image-mask bitmap in place; images that are not a Bitmap are left unchanged.
    /// </summary>
    private void ApplyPaletteTransparency(Image source)
    {
        if (!(source is Bitmap bitmap))
        {
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Bitmap.Palette returns a copy, so the edited palette must be assigned back for the
            // change to take effect.
            ColorPalette palette = bitmap.Palette;
            if (palette.Entries.Length > 1)
            {
                // When entry 0 has zero red, it becomes opaque black and entry 1 becomes fully
                // transparent; other palettes are reassigned unchanged.
                if (palette.Entries[0].R == 0)
                {
                    palette.Entries[0] = BlackWithOpacity(1.0);
                    palette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                }
                bitmap.Palette = palette;
            }
        }
        if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            // In 24-bit images, white pixels become transparent.
            bitmap.MakeTransparent(Color.White);
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            byte[] array = null;
            int num = 0;
            int num2 = 0;
            // The locked area is limited to the smaller of the bitmap size and the declared size,
            // so the scan never runs past either.
            int width = Math.Max(0, Math.Min(bitmap.Width, (int)GetWidth()));
            int height = Math.Max(0, Math.Min(bitmap.Height, (int)GetHeight()));
            if (width == 0 || height == 0)
            {
                return;
            }
            BitmapData bitmapData = bitmap.LockBits(new Rectangle(0, 0, width, height), ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // A stride shorter than four bytes per pixel, including a negative stride, would
            // misplace row offsets, so the bitmap is unlocked and left unchanged.
            if (bitmapData.Stride < 4 * width)
            {
                bitmap.UnlockBits(bitmapData);
                return;
            }
            array = new byte[bitmapData.Stride * height];
            Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
            Color color = BlackWithOpacity(1.0);
            num = 0;
            while (num < height)
            {
                num2 = 0;
                while (num2 < width)
                {
                    // Format32bppArgb stores pixels as B, G, R, A in memory, so this tests the
                    // blue byte: blue 0 becomes the opaque BlackWithOpacity colour, and any other
                    // blue value sets alpha to 0.
                    if (array[num * bitmapData.Stride + 4 * num2] == 0)
                    {
                        array[num * bitmapData.Stride + 4 * num2] = color.B;
                        array[num * bitmapData.Stride + 4 * num2 + 1] = color.G;
                        array[num * bitmapData.Stride + 4 * num2 + 2] = color.R;
                        array[num * bitmapData.Stride + 4 * num2 + 3] = byte.MaxValue;
                    }
                    else
                    {
                        array[num * bitmapData.Stride + 4 * num2 + 3] = 0;
                    }
                    num2++;
                }
                num++;
            }
            // The edited bytes must be copied back before UnlockBits, or the changes are lost.
            Marshal.Copy(array, 0, bitmapData.Scan0, array.Length);
            bitmap.UnlockBits(bitmapData);
        }
    }
}
