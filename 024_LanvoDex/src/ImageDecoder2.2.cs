/*
 * Decodes an image stream into a System.Drawing image, choosing a route from the filter name that
 * ResolveDestination returns. Raw-sample routes build bitmaps directly from Zoom() by Scale()
 * bytes. Filter3 can repack bytes into an in-memory PNG and then composite a mask decoded by a
 * second ImageDecoder2. Other cases fall back to GDI+ or DecodeImage. When DetectImageData is
 * true, ApplyPaletteAlpha then rewrites transparency according to the bitmap's pixel format.
 */
#region Using registered.

using System;
using System.IO;
using LanvoDex.General.Render.Decode;
using System.Drawing.Imaging;
using DrawImage = System.Drawing.Image;
using DrawBitmap = System.Drawing.Bitmap;
using DrawColor = System.Drawing.Color;
using DrawRectangle = System.Drawing.Rectangle;

#endregion
/// <summary>
/// Decodes pdf image data.
/// </summary>
internal partial class ImageDecoder2
{
    #region Private methods.
    /// <summary>
    /// Get image.
    /// </summary>
    /// <param name="stream">The image stream.</param>
    /// <param name="decodeFlag">Unused flag.</param>
    private DrawImage DecodeStream(Stream stream, bool decodeFlag)
    {
        // Stays null unless a case assigns it, and a null image falls through to DecodeImage near
        // the end.
        DrawImage image = null;

        string filter = ResolveDestination();
        // With a null filter the switch is skipped and only the fallback decoder runs.
        if (filter != null)
        {
            switch (filter)
            {
                case "Filter0":
                    // Zoom() acts as the column count and Scale() as the row count, so this route
                    // needs exactly one byte per pixel; for example, 4 by 3 needs a 12-byte
                    // stream.
                    if (stream.Length == (long)(int)Zoom() * (int)Scale())
                    {
                        /* one sample per pixel, scaled into each color channel */
                        byte[] samples = new byte[stream.Length];
                        // Unlike the other cases, the position is not reset first, so reading
                        // starts wherever the stream currently is.
                        stream.Read(samples, 0, samples.Length);

                        BitmapBuilder builder = new BitmapBuilder((int)Zoom(), (int)Scale());
                        int index = 0;
                        for (int y = 0; y < Scale(); y++)
                        {
                            for (int x = 0; x < Zoom(); x++)
                            {
                                // Each sample is multiplied by decode[0], decode[1] and decode[2]
                                // to give three channel values, with 255 as the last value; for
                                // example, sample 10 with factor 2 gives 20.
                                builder.hiy(x, y, (byte)(decode[0] * samples[index]), (byte)(decode[1] * samples[index]), (byte)(decode[2] * samples[index]), (byte)255);
                                index++;
                            }
                        }

                        // The image is created from the builder's output before builder.hjd() is
                        // called.
                        image = DrawImage.FromStream(builder.hiz());
                        builder.hjd();
                        return image;
                    }
                    break;

                case "Filter1":
                case "Filter2":
                    // Three raw routes are tried in order: an image mask with mask data, an exact
                    // one-byte-per-pixel length, then mask data with Rotation() equal to 1. Each
                    // rewinds to position 0 and reads the whole stream.
                    if (isImageMask && maskData != null)
                    {
                        byte[] bytes = new byte[stream.Length];

                        stream.Position = 0;
                        stream.Read(bytes, 0, bytes.Length);

                        return BuildBitmap((int)Zoom(), (int)Scale(), Rotation(), bytes, maskData, componentsNumber);
                    }

                    if (Zoom() * Scale() == stream.Length)
                    {
                        byte[] testValue = new byte[stream.Length];

                        stream.Position = 0;
                        stream.Read(testValue, 0, testValue.Length);
                        return BuildBitmap((int)Zoom(), (int)Scale(), Rotation(), testValue, maskData, componentsNumber);
                    }

                    if (maskData != null && Rotation() == 1)
                    {
                        byte[] bytes = new byte[stream.Length];

                        stream.Position = 0;
                        stream.Read(bytes, 0, bytes.Length);
                        return BuildBitmap((int)Zoom(), (int)Scale(), Rotation(), bytes, maskData, componentsNumber);
                    }

                    // The true argument makes GDI+ apply any embedded color management, and break
                    // leads on to the palette post-processing.
                    image = DrawImage.FromStream(stream, true);
                    break;

                case "Filter3":
                    // The length must be an exact multiple of CompressionLevel; for example, 120
                    // bytes with level 3 qualifies but 121 does not.
                    if ((isImageMask || isInverted) && stream.Length % CompressionLevel == 0)
                    {
                        byte[] bytes = new byte[stream.Length];
                        stream.Position = 0;
                        stream.Read(bytes, 0, bytes.Length);

                        // The PNG is written in header, ICC profile, palette, data, end order,
                        // because PNG needs the profile and palette chunks before the image data.
                        MemoryStream ms = new MemoryStream();

                        PngWriter writer = new PngWriter(ms);
                        writer.WriteHeader((int)Zoom(), (int)Scale(), Rotation(), componentsNumber);

                        if (IccProfile != null)
                            writer.WriteIccProfile(IccProfile);

                        if (maskData != null)
                            writer.WritePalette(maskData);

                        writer.WriteCompressData(bytes, CompressionLevel);

                        writer.WriteEnd();

                        // Rewinds so FromStream reads the PNG from its first byte.
                        ms.Position = 0;

                        image = DrawImage.FromStream(ms);
                    }
                    else
                        image = DrawImage.FromStream(stream, true);

                    // Runs after either branch; a PdfStream resource is decoded by a second
                    // decoder sharing resMr and composited onto the image, returning early.
                    PdfStream maskStream = GetImageResource() as PdfStream;
                    if (maskStream != null)
                    {
                        ImageDecoder2 maskDecoder = new ImageDecoder2(resMr, GetImageResource());
                        byte[] maskData = BitmapComposer.GetMatte(maskStream.jrm("MaskData"));
                        string[] values = maskDecoder.Values();

                        // A single value containing "MaskFilter" selects grayscale decoding of the
                        // mask; anything else decodes it as a bit image.
                        if (values.Length == 1 && values[0].IndexOf("MaskFilter") >= 0)
                            return BitmapComposer.ApplyCanvasMask(image as DrawBitmap, maskDecoder.DecodeGrayImage(maskDecoder.GetDecodedStream(), true), maskData);

                        return BitmapComposer.ApplyCanvasMask(image as DrawBitmap, maskDecoder.DecodeBitImage(maskDecoder.GetDecodedStream(), true), maskData);
                    }
                    break;

                case "Filter4":
                case "Filter5":
                    // DecodeBitmap is used only at one byte per pixel; any other length goes to
                    // the fallback.
                    if (stream.Length == Zoom() * Scale())
                        return DecodeBitmap(stream);
                    break;

                default:
                    break;
            }
        }

        if (image == null)
            image = DecodeImage(stream);

        // Early returns above skip this step, so only images reaching the end are post-processed.
        if (DetectImageData())
            ApplyPaletteAlpha(image);

        return image;
    }

    /// <summary>
    /// Changes the bitmap in place; images that are not bitmaps, and pixel formats other than the
    /// five handled here, are left unchanged.
    /// </summary>
    private void ApplyPaletteAlpha(DrawImage image)
    {
        DrawBitmap bitmap = image as DrawBitmap;
        if (bitmap == null)
            return;

        if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            bitmap.MakeTransparent(DrawColor.White);
        }
        else if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed ||
            bitmap.PixelFormat == PixelFormat.Format4bppIndexed ||
            bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Bitmap.Palette returns a copy, so edits take effect only when it is assigned back
            // below.
            ColorPalette palette = bitmap.Palette;
            // At least two entries are required because entries 0 and 1 are both written.
            if (palette.Entries.Length > 1)
            {
                if (palette.Entries[0].R == 0)
                {
                    palette.Entries[0] = GetAlphaColor(1d);
                    palette.Entries[1] = DrawColor.FromArgb(0, 0, 0, 0);

                    if (palette.Entries[1].R == 0)
                    {
                        palette.Entries[1] = GetAlphaColor(1d);
                        palette.Entries[1] = DrawColor.FromArgb(0, 0, 0, 0);
                    }
                    else if (DetectImageData() && Label() == "ImageMask" && !isEnabled)
                    {
                        if (palette.Entries[0].R != 0 || imageDic.jrx("Mask"))
                            palette.Entries[1] = DrawColor.FromArgb(0, 0, 0, 0);
                        else
                            palette.Entries[0] = DrawColor.FromArgb(0, 0, 0, 0);
                    }
                }

                bitmap.Palette = palette;
            }
        }
        else if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            // Clamping to both the declared size and the real bitmap keeps the locked rectangle
            // inside the bitmap; for example, Zoom() of 100 on an 80-wide bitmap locks 80 columns.
            int width = Math.Min((int)Zoom(), bitmap.Width);
            int height = Math.Min((int)Scale(), bitmap.Height);
            if (width <= 0 || height <= 0)
                return;

            DrawRectangle bitmapArea = new DrawRectangle(0, 0, width, height);
            BitmapData bitmapData = bitmap.LockBits(bitmapArea, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

            // Rows can carry padding, so the buffer and the offsets use Stride rather than 4 times
            // width.
            byte[] bitmapBytes = new byte[bitmapData.Stride * height];
            System.Runtime.InteropServices.Marshal.Copy(bitmapData.Scan0, bitmapBytes, 0, bitmapBytes.Length);

            DrawColor fillColor = GetAlphaColor(1d);
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // In 32bpp ARGB memory each pixel is stored as B, G, R, A, so offset points at
                    // blue. For example, with x 2, y 1 and stride 400, offset is 408.
                    int offset = y * bitmapData.Stride + 4 * x;
                    // A pixel with blue 0 becomes the opaque fill color, and every other pixel
                    // becomes fully transparent.
                    if (bitmapBytes[offset] == 0)
                    {
                        bitmapBytes[offset] = fillColor.B;
                        bitmapBytes[offset + 1] = fillColor.G;
                        bitmapBytes[offset + 2] = fillColor.R;
                        bitmapBytes[offset + 3] = 255;
                    }
                    else
                    {
                        bitmapBytes[offset + 3] = 0;
                    }
                }
            }

            // The edited bytes must be copied back before UnlockBits, or the changes are lost.
            System.Runtime.InteropServices.Marshal.Copy(bitmapBytes, 0, bitmapData.Scan0, bitmapBytes.Length);

            bitmap.UnlockBits(bitmapData);
        }
    }
    #endregion
}
