/*
 * Converts a stream of image data into a GDI+ Image, choosing a decoding route by comparing
 * ImageName() with values from Pdf3DActivation. The routes expand raw one-byte samples through a
 * PixelCanvas, pass raw bytes to DecodeImageData, wrap raw data in a PNG built by PngWriter, or
 * call DecodeBitmap. In the PNG route, when FindImageObject() is a PdfStream, a second
 * ImageDecoder2 decodes that object and its raster is applied as a mask. When no route yields an
 * image, ReadRaster is used, and NormalizePalette runs last when CheckImageMask() holds; routes
 * that return early skip both of these steps.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using LanvoDex.Annotations;
using LanvoDex.General.Render.Decode;

internal partial class ImageDecoder2
{
    private Image DecodeImage(Stream stream, bool flag)
    {
        // Key passed to every Pdf3DActivation.b call in this method.
        int stringKey = 15;
        Image image = null;
        string filter = ImageName();
        if (filter != null)
        {
            if (filter == Pdf3DActivation.b("", stringKey))
            {
                // This route needs exactly one byte per pixel: for Width() 4 and Opacity() 3 the
                // stream must hold 12 bytes.
                if (stream.Length == (int)Width() * (int)Opacity())
                {
                    byte[] samples = new byte[stream.Length];
                    stream.Read(samples, 0, samples.Length);
                    PixelCanvas canvas = new PixelCanvas((int)Width(), (int)Opacity());
                    int index = 0;
                    // Opacity() is the row count and Width() the column count, so index walks the
                    // samples row by row, 0 to 11 in the 4 by 3 example.
                    for (int y = 0; y < Opacity(); y++)
                    {
                        for (int x = 0; x < Width(); x++)
                        {
                            // Each channel is the sample multiplied by the matching adrf factor
                            // and cast to byte; alpha is fully opaque.
                            canvas.SetPixel(x, y, (byte)(adrf[0] * samples[index]), (byte)(adrf[1] * samples[index]), (byte)(adrf[2] * samples[index]), (byte)255);
                            index++;
                        }
                    }
                    samples = null;
                    // The canvas is disposed only after Image.FromStream has read its stream.
                    image = Image.FromStream((Stream)canvas.GetStream());
                    canvas.Dispose();
                    return image;
                }
            }
            else if (filter == Pdf3DActivation.b("", stringKey) || filter == Pdf3DActivation.b("", stringKey))
            {
                // Three conditions lead to the same DecodeImageData call; when none applies, GDI+
                // parses the stream itself.
                if (adrb && encodedData != null)
                {
                    byte[] data = ReadAllBytes(stream);
                    return DecodeImageData((int)Width(), (int)Opacity(), ComponentCount(), data, encodedData, bitDepth);
                }
                if (Width() * Opacity() == stream.Length)
                {
                    byte[] data = ReadAllBytes(stream);
                    return DecodeImageData((int)Width(), (int)Opacity(), ComponentCount(), data, encodedData, bitDepth);
                }
                if (encodedData != null && ComponentCount() == 1)
                {
                    byte[] data = ReadAllBytes(stream);
                    return DecodeImageData((int)Width(), (int)Opacity(), ComponentCount(), data, encodedData, bitDepth);
                }
                image = Image.FromStream(stream, true);
            }
            else if (filter == Pdf3DActivation.b("", stringKey))
            {
                // The PNG route needs adrb or adrc and a length that bitsPerComponent divides
                // evenly, for example 96 bytes with a value of 8.
                if ((adrb || adrc) && stream.Length % bitsPerComponent == 0L)
                {
                    byte[] data = ReadAllBytes(stream);
                    MemoryStream png = new MemoryStream();
                    PngWriter writer = new PngWriter(png);
                    // The header uses the same width, row count, component count and bitDepth as
                    // the other routes; an ICC profile and a palette are written only when
                    // present.
                    writer.WriteHeader((int)Width(), (int)Opacity(), ComponentCount(), bitDepth);
                    if (iccProfile != null)
                    {
                        writer.WriteIccProfile(iccProfile);
                    }
                    if (encodedData != null)
                    {
                        writer.WritePalette(encodedData);
                    }
                    writer.WriteCompressData(data, bitsPerComponent);
                    writer.WriteEnd();
                    // Rewinds the PNG so Image.FromStream reads it from the first byte.
                    png.Position = 0L;
                    image = Image.FromStream(png);
                    // The mask comes from a separate decoder over FindImageObject(), so the state
                    // of this decoder is left as it was.
                    if (FindImageObject() is PdfStream)
                    {
                        ImageDecoder2 maskDecoder = new ImageDecoder2(context, FindImageObject());
                        string[] decode = maskDecoder.DecodeArray();
                        // When the mask's decode array has one entry containing the key string,
                        // the mask goes through DecodeBitmap; otherwise it goes through
                        // ReadRaster.
                        if (decode.Length == 1 && decode[0].IndexOf(Pdf3DActivation.b("", stringKey)) >= 0)
                        {
                            return BitmapConverter.ApplyMask(image as Bitmap, maskDecoder.DecodeBitmap(maskDecoder.DecodeStreamData(), true));
                        }
                        return BitmapConverter.ApplyMask(image as Bitmap, maskDecoder.ReadRaster(maskDecoder.DecodeStreamData(), true));
                    }
                }
                else
                {
                    image = Image.FromStream(stream, true);
                    if (FindImageObject() is PdfStream)
                    {
                        ImageDecoder2 maskDecoder = new ImageDecoder2(context, FindImageObject());
                        string[] decode = maskDecoder.DecodeArray();
                        if (decode.Length == 1 && decode[0].IndexOf(Pdf3DActivation.b("", stringKey)) >= 0)
                        {
                            return BitmapConverter.ApplyMask(image as Bitmap, maskDecoder.DecodeBitmap(maskDecoder.DecodeStreamData(), true));
                        }
                        return BitmapConverter.ApplyMask(image as Bitmap, maskDecoder.ReadRaster(maskDecoder.DecodeStreamData(), true));
                    }
                }
            }
            else if (filter == Pdf3DActivation.b("", stringKey))
            {
                // Like the first route, this one applies only when the stream holds one byte per
                // pixel.
                if (stream.Length == Width() * Opacity())
                {
                    return DecodeBitmap(stream);
                }
            }
        }
        // Reached when a route did not return or did not match; ReadRaster then decodes the
        // stream.
        if (image == null)
        {
            image = ReadRaster(stream);
        }
        if (CheckImageMask())
        {
            NormalizePalette(image);
        }
        return image;
    }

    private static byte[] ReadAllBytes(Stream stream)
    {
        // The buffer size is the full stream length, and the stream is rewound first, so bytes
        // before the current position are included.
        byte[] data = new byte[stream.Length];
        stream.Position = 0L;
        stream.Read(data, 0, data.Length);
        return data;
    }

    private void NormalizePalette(Image image)
    {
        int stringKey = 7;
        Bitmap bitmap = image as Bitmap;
        if (bitmap == null)
        {
            return;
        }
        // Indexed bitmaps are changed through their palette, not through their pixels.
        if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed
            || bitmap.PixelFormat == PixelFormat.Format4bppIndexed
            || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            ColorPalette palette = bitmap.Palette;
            if (palette.Entries.Length > 1)
            {
                // When entry 0 has a zero red component, it is replaced with GetOpacityColor(1d).
                // Entry 1 is then replaced too, or, under the mask condition, one of the two
                // entries is made fully transparent.
                if (palette.Entries[0].R == 0)
                {
                    palette.Entries[0] = GetOpacityColor(1d);
                    if (palette.Entries[1].R == 0)
                    {
                        palette.Entries[1] = GetOpacityColor(1d);
                    }
                    else if (CheckImageMask() && Source() == Pdf3DActivation.b("", stringKey))
                    {
                        if (palette.Entries[0].R != 0 || resources.ContainsName(Pdf3DActivation.b("", stringKey)))
                        {
                            palette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                        }
                        else
                        {
                            palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
                        }
                    }
                }
                // Bitmap.Palette returns a copy, so the edited palette only takes effect once it
                // is assigned back.
                bitmap.Palette = palette;
            }
        }
        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            Rectangle bounds = new Rectangle(0, 0, (int)Width(), (int)Opacity());
            // Locks the whole Width() by Opacity() area; the buffer is sized as stride times rows
            // because stride can include row padding.
            BitmapData bitmapData = bitmap.LockBits(bounds, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            byte[] pixels = new byte[bitmapData.Stride * (int)Opacity()];
            Marshal.Copy(bitmapData.Scan0, pixels, 0, pixels.Length);
            Color fillColor = GetOpacityColor(1d);
            for (int y = 0; y < Opacity(); y++)
            {
                for (int x = 0; x < Width(); x++)
                {
                    // Format32bppArgb keeps pixels in memory as blue, green, red, alpha. With a
                    // stride of 16, pixel (2, 1) starts at 16 + 8 = 24.
                    int offset = y * bitmapData.Stride + 4 * x;
                    // A pixel whose blue byte is nonzero becomes fully transparent. Any other
                    // pixel takes the fill colour and becomes opaque.
                    if (pixels[offset] != 0)
                    {
                        pixels[offset + 3] = 0;
                    }
                    else
                    {
                        pixels[offset] = fillColor.B;
                        pixels[offset + 1] = fillColor.G;
                        pixels[offset + 2] = fillColor.R;
                        pixels[offset + 3] = 255;
                    }
                }
            }
            // Copies the edited bytes back before UnlockBits so that the bitmap keeps the changes.
            Marshal.Copy(pixels, 0, bitmapData.Scan0, pixels.Length);
            bitmap.UnlockBits(bitmapData);
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            // For 24-bit images, white pixels become transparent.
            bitmap.MakeTransparent(Color.White);
        }
    }
}
