/*
 * Turns an image object's encoded stream into a System.Drawing image. DecodeImage looks the filter
 * name up in a six-entry table that is built once and kept in a static field on CssKeywordTable.
 * The index it finds picks a branch: grayscale expansion through an ImageBuffer, FillBitmap,
 * re-encoding raw bytes as PNG with an optional mask, or DecodeRawImage. When no branch yields an
 * image, the one-argument DecodeImage overload is used instead. Images that reach the end without
 * an early return pass through ApplyTransparency when HasTransparency is true, which edits the
 * palette or pixels in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using LanvoDex.General.Render.Decode;
using LanvoDex.Actions;

/// <summary>
/// Decodes the pixel data of an image object into a bitmap.
/// </summary>
internal partial class PdfImage
{
    #region Methods

    #region Image Processing
    /// <summary>
    /// Creates an image from the stream of pixel data.
    /// </summary>
    /// <param name="stream">The stream of image</param>
    /// <param name="textUseHighQuality">Not used.</param>
    /// <returns>Image</returns>
    private Image DecodeImage(Stream stream, bool textUseHighQuality)
    {
        // Stays null unless a branch builds an image without returning early; null selects the
        // fallback decoder below.
        Image pdfImg = null;
        string filterName = GetFilterName();
        if (filterName != null)
        {
            // The map is created on the first call only and reused by every later call and
            // instance.
            if (CssKeywordTable.FilterIndexMap == null)
            {
                Dictionary<string, int> filterIndexMap = new Dictionary<string, int>(6)
                {
                    { PdfNamedAction.b("", 16), 0 },
                    { PdfNamedAction.b("", 16), 1 },
                    { PdfNamedAction.b("", 16), 2 },
                    { PdfNamedAction.b("", 16), 3 },
                    { PdfNamedAction.b("", 16), 4 },
                    { PdfNamedAction.b("", 16), 5 }
                };
                CssKeywordTable.FilterIndexMap = filterIndexMap;
            }

            int filterIndex;
            // A filter name missing from the map goes straight to the fallback decoder.
            if (CssKeywordTable.FilterIndexMap.TryGetValue(filterName, out filterIndex))
            {
                switch (filterIndex)
                {
                    case 0:
                        // Only taken when the stream holds exactly one byte per pixel, e.g. a 100
                        // by 50 image needs 5000 bytes; any other length breaks out to the
                        // fallback.
                        if (stream.Length == (int)GetWidth() * (int)GetHeight())
                        {
                            byte[] gray = new byte[stream.Length];
                            stream.Read(gray, 0, gray.Length);
                            ImageBuffer buffer = new ImageBuffer((int)GetWidth(), (int)GetHeight());
                            int index = 0;
                            for (int row = 0; row < GetHeight(); row++)
                            {
                                for (int col = 0; col < GetWidth(); col++)
                                {
                                    // Each gray sample is scaled per channel by colorScale and
                                    // truncated to a byte, e.g. a scale of 0.5 and a sample of 200
                                    // give 100; alpha is always opaque.
                                    buffer.SetPixel(col, row,
                                        (byte)(colorScale[0] * gray[index]),
                                        (byte)(colorScale[1] * gray[index]),
                                        (byte)(colorScale[2] * gray[index]),
                                        (byte)255);
                                    index++;
                                }
                            }
                            gray = null;
                            // The buffer is serialized and reloaded through Image.FromStream, and
                            // only then disposed.
                            pdfImg = Image.FromStream(buffer.ToStream());
                            buffer.Dispose();
                            return pdfImg;
                        }
                        break;
                    case 1:
                    case 2:
                        // Raw bytes are filled into a bitmap in three cases: raw data with a color
                        // key, exactly one byte per pixel, or one bit per component with a color
                        // key.
                        if ((IsRawData() && colorKey != null)
                            || GetWidth() * GetHeight() == stream.Length
                            || (colorKey != null && GetBitsPerComponent() == 1))
                        {
                            byte[] pixels = new byte[stream.Length];
                            // Rewinding first makes the read cover the whole stream whatever was
                            // read before.
                            stream.Position = 0L;
                            stream.Read(pixels, 0, pixels.Length);
                            return this.FillBitmap((int)GetWidth(), (int)GetHeight(), GetBitsPerComponent(), pixels, colorKey, bitDepth);
                        }
                        // The second argument asks GDI+ to apply colour management embedded in the
                        // encoded image.
                        pdfImg = Image.FromStream(stream, true);
                        break;
                    case 3:
                        // Re-encoding needs a length that is a whole multiple of bytesPerPixel,
                        // e.g. 300 bytes at 3 bytes per pixel; 301 bytes go to Image.FromStream
                        // instead.
                        if ((IsRawData() || hasAlpha) && stream.Length % bytesPerPixel == 0)
                        {
                            byte[] data = new byte[stream.Length];
                            stream.Position = 0L;
                            stream.Read(data, 0, data.Length);
                            MemoryStream pngStream = new MemoryStream();
                            PngWriter writer = new PngWriter(pngStream);
                            // PNG parts are written in this order: header, optional ICC profile,
                            // optional palette from colorKey, compressed pixel data, end.
                            writer.WriteHeader((int)GetWidth(), (int)GetHeight(), GetBitsPerComponent(), bitDepth);
                            if (iccProfile != null)
                            {
                                writer.WriteIccProfile(iccProfile);
                            }
                            if (colorKey != null)
                            {
                                writer.WritePalette(colorKey);
                            }
                            writer.WriteCompressData(data, bytesPerPixel);
                            writer.WriteEnd();
                            // The PNG stream must be rewound before GDI+ reads it.
                            pngStream.Position = 0L;
                            pdfImg = Image.FromStream(pngStream);
                        }
                        else
                        {
                            pdfImg = Image.FromStream(stream, true);
                        }

                        // A mask stored as a stream is decoded as its own PdfImage sharing
                        // colorSource; returning from here skips the transparency step below.
                        if (GetMask() is PdfStream)
                        {
                            PdfImage maskImage = new PdfImage(colorSource, GetMask());
                            byte[] maskData = BitmapFactory.ReadBytes((GetMask() as PdfStream).GetValue(PdfNamedAction.b("", 16)));
                            string[] decode = maskImage.GetDecodeArray();
                            // A decode array with a single entry containing the matched substring
                            // selects grayscale decoding of the mask; any other array uses
                            // DecodeImageData. Both receive the raw bytes read from one entry of
                            // the mask stream.
                            if (decode.Length == 1 && decode[0].IndexOf(PdfNamedAction.b("", 16)) >= 0)
                            {
                                return BitmapFactory.ApplyMask(pdfImg as Bitmap, maskImage.DecodeGrayscaleBitmap(maskImage.GetDataStream(), true), maskData);
                            }
                            return BitmapFactory.ApplyMask(pdfImg as Bitmap, maskImage.DecodeImageData(maskImage.GetDataStream(), true), maskData);
                        }
                        break;
                    case 4:
                    case 5:
                        // As in the grayscale branch, only a one-byte-per-pixel stream is decoded
                        // here; otherwise the fallback runs.
                        if (stream.Length == GetWidth() * GetHeight())
                        {
                            return this.DecodeRawImage(stream);
                        }
                        break;
                    default:
                        break;
                }
            }
        }

        if (pdfImg == null)
        {
            pdfImg = DecodeImage(stream);
        }
        // Only images reaching this point get transparency; every early return above skips it.
        if (HasTransparency())
        {
            this.ApplyTransparency(pdfImg);
        }
        return pdfImg;
    }

    /// <summary>
    /// Makes parts of the image transparent.
    /// </summary>
    /// <param name="image">The image.</param>
    private void ApplyTransparency(Image image)
    {
        // Images that are not bitmaps are left unchanged, as are pixel formats not listed below.
        Bitmap bitmap = image as Bitmap;
        if (bitmap == null)
        {
            return;
        }

        ColorPalette ipal;

        switch (bitmap.PixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
            case PixelFormat.Format4bppIndexed:
            case PixelFormat.Format8bppIndexed:
                ipal = bitmap.Palette;
                // With at least two entries and a first entry whose red is 0, entry 0 becomes
                // ToGrayColor(1d) and entry 1 fully transparent black. Assigning Palette back is
                // required because the getter returns a copy.
                if (ipal.Entries.Length > 1)
                {
                    if (ipal.Entries[0].R == 0)
                    {
                        ipal.Entries[0] = ToGrayColor(1d);
                        ipal.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                    }
                    bitmap.Palette = ipal;
                }
                break;
            case PixelFormat.Format24bppRgb:
                {
                    // Every pure white pixel becomes transparent.
                    bitmap.MakeTransparent(Color.White);
                    break;
                }
            case PixelFormat.Format32bppArgb:
                {
                    int width = bitmap.Width;
                    int height = bitmap.Height;
                    Rectangle rect = new Rectangle(0, 0, width, height);

                    BitmapData bmpData =
                        bitmap.LockBits(rect,
                        ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);

                    // Stride can exceed width times 4 because rows are padded, so the buffer is
                    // sized and indexed by stride.
                    byte[] pixels = new byte[bmpData.Stride * height];
                    System.Runtime.InteropServices.Marshal.Copy(bmpData.Scan0,
                                               pixels, 0, pixels.Length);

                    Color transferColor = ToGrayColor(1d);
                    for (int row = 0; row < height; row++)
                    {
                        for (int col = 0; col < width; col++)
                        {
                            // Bytes are stored blue, green, red, alpha, so this tests blue:
                            // nonzero blue makes the pixel transparent, zero blue makes it opaque
                            // ToGrayColor(1d), e.g. B=0, G=200, R=200 becomes the opaque gray.
                            if (pixels[row * bmpData.Stride + 4 * col] != 0)
                            {
                                pixels[row * bmpData.Stride + 4 * col + 3] = 0;
                            }
                            else
                            {
                                pixels[row * bmpData.Stride + 4 * col + 0] = transferColor.B;
                                pixels[row * bmpData.Stride + 4 * col + 1] = transferColor.G;
                                pixels[row * bmpData.Stride + 4 * col + 2] = transferColor.R;
                                pixels[row * bmpData.Stride + 4 * col + 3] = 255;
                            }
                        }
                    }
                    // Edits exist only in the managed copy until copied back; this must happen
                    // before UnlockBits.
                    System.Runtime.InteropServices.Marshal.Copy(pixels, 0, bmpData.Scan0,
                                               pixels.Length);
                    bitmap.UnlockBits(bmpData);
                    break;
                }
        }
    }
    #endregion

    #endregion
}
