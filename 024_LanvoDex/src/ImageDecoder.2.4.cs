/*
 * Turns a stream of image data into a System.Drawing Image, choosing the path from the name
 * returned by ResolveImageName. DecodeImage maps that name to a case number and, where the stream
 * length or flags fit, builds the picture from raw samples through PixelCanvas, BuildBitmap, a
 * PngWriter-built PNG or DecodeSamples. Otherwise it hands the stream to GDI+ or LoadImage. Images
 * that reach the end of DecodeImage go through ApplyTransparency when IsMasked() is true, which
 * edits palette entries or pixel bytes in place.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using LanvoDex.General.Render.Decode;
using LanvoDex.Exporting.XPS.Schema;

internal partial class ImageDecoder
{
    private Image DecodeImage(Stream A_0, bool A_1)
    {
        Image image = null;
        string name = ResolveImageName();
        int kind;
        if (name != null)
        {
            // The name-to-case table is built on first use, stored in the static
            // OperatorTable.arwx and reused by later calls; names not in it skip the switch and
            // fall through to LoadImage.
            if (OperatorTable.arwx == null)
            {
                Dictionary<string, int> dictionary3 = new Dictionary<string, int>(6);
                dictionary3.Add(PdfStrings.Indexed, 0);
                dictionary3.Add(PdfStrings.I, 1);
                dictionary3.Add(PdfStrings.G, 2);
                dictionary3.Add(PdfStrings.RGB, 3);
                dictionary3.Add(PdfStrings.CMYK, 4);
                dictionary3.Add(PdfStrings.DCT, 5);
                OperatorTable.arwx = dictionary3;
            }
            if (OperatorTable.arwx.TryGetValue(name, out kind))
            {
                switch (kind)
                {
                    case 0:
                        // The raw path runs only when there is exactly one byte per pixel, with
                        // Resolution() as the column count and Scale() as the row count; any other
                        // length breaks out with image still null, so LoadImage is used.
                        if (A_0.Length == (int)Resolution() * (int)Scale())
                        {
                            byte[] array = new byte[A_0.Length];
                            A_0.Read(array, 0, array.Length);
                            PixelCanvas canvas = new PixelCanvas((int)Resolution(), (int)Scale());
                            int num = 0;
                            for (int i = 0; i < Scale(); i++)
                            {
                                for (int j = 0; j < Resolution(); j++)
                                {
                                    // Each byte is one sample, scaled per channel into red, green
                                    // and blue with full alpha. For a 4×3 image the byte for
                                    // column 2, row 1 is num = 1*4+2 = 6, and a byte of 200 with
                                    // channelScales[0] = 0.5 gives red 100.
                                    canvas.iaa(j, i, (byte)((float)(int)array[num] * channelScales[0]), (byte)((float)(int)array[num] * channelScales[1]), (byte)((float)(int)array[num] * channelScales[2]), byte.MaxValue);
                                    num++;
                                }
                            }
                            array = null;
                            image = Image.FromStream(canvas.iab());
                            canvas.hzz();
                            return image;
                        }
                        break;
                    case 1:
                    case 2:
                        // Raw bytes are used when inline data has a decodedData table, when the
                        // length is one byte per pixel, or for 1-bit samples with decodedData; any
                        // other data is treated as an encoded file and decoded by GDI+ below.
                        if ((isInline && decodedData != null) || Resolution() * Scale() == A_0.Length || (decodedData != null && BitsPerComponent() == 1))
                        {
                            byte[] array5 = new byte[A_0.Length];
                            // The stream is rewound before the full read so bytes already consumed
                            // by earlier reads are included.
                            A_0.Position = 0L;
                            A_0.Read(array5, 0, array5.Length);
                            return BuildBitmap((int)Resolution(), (int)Scale(), BitsPerComponent(), array5, decodedData, componentCount);
                        }
                        image = Image.FromStream(A_0, useEmbeddedColorManagement: true);
                        break;
                    case 3:
                        // Raw samples are wrapped in a PNG only when the length is a whole
                        // multiple of aofr; otherwise the stream is read as an encoded file.
                        if ((isInline || ccittFilterUsed) && A_0.Length % aofr == 0L)
                        {
                            byte[] array7 = new byte[A_0.Length];
                            A_0.Position = 0L;
                            A_0.Read(array7, 0, array7.Length);
                            MemoryStream memoryStream6 = new MemoryStream();
                            PngWriter pngWriter6 = new PngWriter(memoryStream6);
                            // Chunk order is header, optional ICC profile, optional palette,
                            // compressed data, then end.
                            pngWriter6.WriteHeader((int)Resolution(), (int)Scale(), BitsPerComponent(), componentCount);
                            if (iccProfile != null)
                            {
                                pngWriter6.WriteIccProfile(iccProfile);
                            }
                            if (decodedData != null)
                            {
                                pngWriter6.WritePalette(decodedData);
                            }
                            pngWriter6.WriteCompressData(array7, aofr);
                            pngWriter6.WriteEnd();
                            memoryStream6.Position = 0L;
                            image = Image.FromStream(memoryStream6);
                        }
                        else
                        {
                            image = Image.FromStream(A_0, useEmbeddedColorManagement: true);
                        }
                        // When Resources() is a PdfStream, a second decoder reads it and its
                        // result is merged with the image. These returns leave before the IsMasked
                        // step at the end of the method.
                        if (Resources() is PdfStream)
                        {
                            ImageDecoder decoder = new ImageDecoder(aoff, Resources());
                            byte[] b4 = MatrixHelper.nhx((Resources() as PdfStream).GetEntry(PdfStrings.Decoded));
                            string[] array4 = decoder.Filters();
                            // The luminance decode is chosen only when the second stream has
                            // exactly one filter name containing the Indexed string; every other
                            // case uses DecodeMask.
                            if (array4.Length == 1 && array4[0].IndexOf(PdfStrings.Indexed) >= 0)
                            {
                                return MatrixHelper.nhx(image as Bitmap, decoder.DecodeLuminance(decoder.DecodeImageStream(), true), b4);
                            }
                            return MatrixHelper.nhx(image as Bitmap, decoder.DecodeMask(decoder.DecodeImageStream(), true), b4);
                        }
                        break;
                    case 4:
                    case 5:
                        // Values 4 and 5 use DecodeSamples only at one byte per pixel; otherwise
                        // image stays null and LoadImage handles the stream.
                        if (A_0.Length == Resolution() * Scale())
                        {
                            return DecodeSamples(A_0);
                        }
                        break;
                }
            }
        }
        if (image == null)
        {
            image = LoadImage(A_0);
        }
        if (IsMasked())
        {
            ApplyTransparency(image);
        }
        return image;
    }

    /// <summary>
    /// Returns at once for images that are not Bitmaps.
    /// </summary>
    private void ApplyTransparency(Image A_0)
    {
        Bitmap bitmap = A_0 as Bitmap;
        if (bitmap == null)
        {
            return;
        }
        if (bitmap.PixelFormat == PixelFormat.Format1bppIndexed || bitmap.PixelFormat == PixelFormat.Format4bppIndexed || bitmap.PixelFormat == PixelFormat.Format8bppIndexed)
        {
            // Bitmap.Palette hands back a copy, so the edited palette has to be assigned back at
            // the end for the changes to take effect.
            ColorPalette palette = bitmap.Palette;
            if (palette.Entries.Length > 1)
            {
                // A first entry with zero red is replaced with GrayToColor(1.0), and so is the
                // second if its red is also zero.
                if (palette.Entries[0].R == 0)
                {
                    palette.Entries[0] = GrayToColor(1.0);
                    if (palette.Entries[1].R == 0)
                    {
                        palette.Entries[1] = GrayToColor(1.0);
                    }
                    else if (IsMasked() && ImageName() == PdfStrings.G && !interpolated)
                    {
                        // For masked G images without interpolation, entry 0 becomes fully
                        // transparent when it still has zero red and resources has no D name;
                        // otherwise entry 1 does.
                        if (palette.Entries[0].R == 0 && !resources.ContainsName(PdfStrings.D))
                        {
                            palette.Entries[0] = Color.FromArgb(0, 0, 0, 0);
                        }
                        else
                        {
                            palette.Entries[1] = Color.FromArgb(0, 0, 0, 0);
                        }
                    }
                }
                bitmap.Palette = palette;
            }
        }
        if (bitmap.PixelFormat == PixelFormat.Format32bppArgb)
        {
            int width = bitmap.Width;
            int height = bitmap.Height;
            Rectangle rect = new Rectangle(0, 0, width, height);
            BitmapData bitmapData = bitmap.LockBits(rect, ImageLockMode.ReadWrite, PixelFormat.Format32bppArgb);
            // The locked rows are copied into a managed buffer of Stride*height bytes, edited
            // there and copied back before UnlockBits.
            byte[] array = new byte[bitmapData.Stride * height];
            Marshal.Copy(bitmapData.Scan0, array, 0, array.Length);
            Color color = GrayToColor(1.0);
            for (int i = 0; i < height; i++)
            {
                for (int j = 0; j < width; j++)
                {
                    // Bytes are in blue, green, red, alpha order, and only the blue byte is
                    // tested. For x = 2 on row 1 the pixel starts at Stride + 8. A zero blue byte
                    // gives an opaque GrayToColor(1.0) pixel, and any other value gives alpha 0.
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
            Marshal.Copy(array, 0, bitmapData.Scan0, array.Length);
            bitmap.UnlockBits(bitmapData);
        }
        else if (bitmap.PixelFormat == PixelFormat.Format24bppRgb)
        {
            // 24-bit images have no alpha channel, so white pixels are made transparent instead.
            bitmap.MakeTransparent(Color.White);
        }
    }
}
