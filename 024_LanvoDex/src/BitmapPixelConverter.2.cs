/*
 * Turns a GDI+ bitmap into raw pixel arrays held by the base class: RGB triplets or packed palette
 * indices in imageBytes, per-pixel alpha in alphaBytes, and the palette. The constructor first
 * redraws any bitmap that is not 32bpp ARGB, 24bpp RGB or 32bpp RGB onto a new bitmap from
 * BitmapFactory and records the resulting pixel format, then parses once. Both parse paths get the
 * pixel bytes by saving the bitmap as BMP into memory and reading its data area through
 * ExtractBmpPixels. Parsing also sets hasMask, which IsConversionNeeded and IsFastPathEligible
 * report afterwards.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// This class us Image parse bmp class
/// </summary>
internal class BitmapPixelConverter : BitmapConverterBase
{
    /// <summary>
    /// The bitmap being read; InitImage may replace the caller's bitmap with a redrawn copy, and
    /// GetImage returns whichever one is held.
    /// </summary>
    private System.Drawing.Bitmap m_image;
    /// <summary>
    /// Format of m_image captured at the end of InitImage; every format query below reads this
    /// field, not the format of the bitmap passed in.
    /// </summary>
    private PixelFormat pixelFormat;
    /// <summary>
    /// Set to true during parsing when any pixel alpha, or any palette alpha looked up for a pixel,
    /// is below 255; nothing resets it.
    /// </summary>
    private bool hasMask;

    #region init
    private BitmapPixelConverter()
    {
    }

    internal BitmapPixelConverter(System.Drawing.Bitmap img)
    {
        m_image = img;
        // InitImage must run first because both parse methods branch on pixelFormat, which
        // InitImage sets.
        InitImage();
        ParseImage();
    }

    private void InitImage()
    {
        // Only these three formats are read directly; any other is drawn at the same size onto a
        // bitmap from BitmapFactory, and that bitmap's format applies from then on.
        if (m_image.PixelFormat != PixelFormat.Format32bppArgb
            && m_image.PixelFormat != PixelFormat.Format24bppRgb
            && m_image.PixelFormat != PixelFormat.Format32bppRgb)
        {                
            Graphics g = null;
            try
            {
                System.Drawing.Bitmap useImage = BitmapFactory.CreateImage(m_image.Width, m_image.Height);                   
                g = Graphics.FromImage(useImage);
                g.DrawImage(m_image, 0, 0);
                m_image = useImage;
            }
            finally
            {
                // The Graphics is disposed even if drawing throws; m_image is replaced only after
                // DrawImage returns.
                if (g != null)
                {
                    g.Dispose();
                }
            }                
        }
        pixelFormat = m_image.PixelFormat;
    }
    #endregion

    private void ParseImage()
    {
        if (IsIndexed())
        {
            ParseIndexedRGBImage();
        }
        else
        {
            ParseRGBImage();
        }
    }
    /// <summary>
    /// This util get the image byte and colorful
    /// </summary>
    /// <param name="img"></param>
    /// <param name="imageBytes"></param>
    /// <param name="bytesPerLine"></param>
    internal static void ExtractBmpPixels(Bitmap img, out byte[] imageBytes, out int bytesPerLine)
    {
        MemoryStream ms = null;
        BinaryReader br = null;
        ms = new MemoryStream();
        #region get image byte in my self
        // Serializing in BMP format lets the header fields and pixel rows be read back at fixed
        // offsets, with row padding included.
        img.Save(ms, System.Drawing.Imaging.ImageFormat.Bmp);
        ms.Position = 0;
        br = new BinaryReader(ms);
        #region read bmp head
        // Skips the 2-byte signature; the field read next is the total file size, not the pixel
        // data size.
        br.ReadBytes(2);
        int imageSize = br.ReadInt32();
        br.ReadBytes(4);
        // Offset of the pixel data from the start of the file, read after 4 reserved bytes.
        int offSet = br.ReadInt32();
        // These reads step over the 40-byte info header (header size, width, height, planes, bit
        // count, compression, data size, two resolutions, two color counts) without using any of
        // it.
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt16();
        br.ReadInt16();
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt32();
        br.ReadInt32();
        #endregion

        ms.Position = offSet;
        // Pixel data length is file size minus data offset, and the stride is that length divided
        // by height, so it includes row padding; for example 1000 bytes over 10 rows gives 100.
        imageBytes = new byte[imageSize - offSet];
        bytesPerLine = imageBytes.Length / img.Height;
        // BMP stores rows bottom-up, so the first stored row goes into the last slot and the array
        // ends up ordered top row first.
        for (int height = img.Height - 1; height >= 0; height--)
        {
            ms.Read(imageBytes, height * bytesPerLine, bytesPerLine);
        }
        #endregion
        ms.Close();
        ms = null;
    }

    /// <summary>
    /// Parse rgb bmp image
    /// </summary>
    private void ParseRGBImage()
    {
        #region get bitmap data for three byte colorful bitmap 
        // Output holds 3 bytes per pixel in R, G, B order with no row padding.
        imageBytes = new byte[m_image.Width * m_image.Height * 3];
        // One alpha byte per pixel, only when HasAlpha is true; otherwise the alpha array is
        // empty.
        int alphaSize = HasAlpha() ? m_image.Width * m_image.Height : 0;
        alphaBytes = new byte[alphaSize];
        palette = new Color[0];
        byte[] orgImageBytes = new byte[0];
        int bytesPerLine = 0;
        ExtractBmpPixels(m_image, out orgImageBytes, out bytesPerLine);
        // With a negative stride, writing starts at the last output row instead of the first.
        int index = bytesPerLine < 0 ? imageBytes.Length - m_image.Width * 3 : 0;
        int alphaIndex = bytesPerLine < 0 ? alphaBytes.Length - m_image.Width : 0;
        int lineStart = 0;
        for (int height = 0; height < m_image.Height; height++)
        {
            for (int width = 0; width < m_image.Width; width++)
            {
                // Source bytes come in B, G, R order and are written reversed: source 10, 20, 30
                // becomes R=30, G=20, B=10.
                imageBytes[index + 2] = orgImageBytes[lineStart++];
                imageBytes[index + 1] = orgImageBytes[lineStart++];
                imageBytes[index] = orgImageBytes[lineStart++];
                index += 3;
                if (m_image.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    // 32bpp RGB carries an unused fourth byte, which is skipped.
                    lineStart++;
                }
                else if (HasAlpha())
                {
                    // In an alpha format the fourth byte is alpha; for example 128 is stored and,
                    // being below 255, sets hasMask.
                    byte alpha = orgImageBytes[lineStart++];
                    if (alpha < 255)
                    {
                        hasMask = true;
                    }
                    alphaBytes[alphaIndex++] = alpha;
                }
            }
            if (bytesPerLine < 0)
            {
                // For a negative stride the source position moves back by two rows' worth of RGB
                // bytes.
                lineStart -= m_image.Width * 3 * 2;
            }
        }
        #endregion
    }

    /// <summary>
    /// Parse indexed bmp image
    /// </summary>
    private void ParseIndexedRGBImage()
    {
        // Packed bytes per row without padding: a width of 10 at 4 bits gives ceil(40 / 8) = 5.
        int bytesPerRow = (int)Math.Ceiling((double)((float)m_image.Width * (float)GetBitsPerComponent() / 8f));
        imageBytes = new byte[bytesPerRow * m_image.Height];
        int alphaSize = HasAlpha() ? m_image.Width * m_image.Height : 0;
        alphaBytes = new byte[alphaSize];
        // Palette entries go to the base class so the indices in imageBytes can be resolved later.
        palette = m_image.Palette.Entries;
        int index = 0;
        int lineStart = 0;
        byte[] orgImageBytes;
        int bytesPerLine;
        ExtractBmpPixels(m_image, out orgImageBytes, out bytesPerLine);
        // Padding is the BMP stride minus the packed row length; it is skipped after each row so
        // output rows sit back to back.
        int padding = bytesPerLine - bytesPerRow;
        if (HasAlpha())
        {
            int alphaIndex = 0;
            // Keeps the low index bits, for example 15 for 4 bits and 1 for 1 bit.
            int mask = (1 << GetBitsPerComponent()) - 1;
            for (int height = 0; height < m_image.Height; height++)
            {
                for (int column = 0; column < bytesPerRow; column++)
                {
                    imageBytes[index] = orgImageBytes[lineStart++];
                    // Shifts start at 8 minus the bit depth and fall by the bit depth while above
                    // zero; at 1 bit they run 7 down to 1, each picking one index whose palette
                    // alpha is recorded.
                    for (int shift = 8 - GetBitsPerComponent(); shift > 0; shift -= GetBitsPerComponent())
                    {
                        Color color = palette[(imageBytes[index] >> shift) & mask];
                        alphaBytes[alphaIndex++] = color.A;
                        if (color.A < 255)
                        {
                            hasMask = true;
                        }
                    }
                    index++;
                }
                lineStart += padding;
            }
        }
        else
        {
            for (int height = 0; height < m_image.Height; height++)
            {
                for (int column = 0; column < bytesPerRow; column++)
                {
                    // Without alpha the packed index bytes are copied unchanged.
                    imageBytes[index++] = orgImageBytes[lineStart++];
                }
                lineStart += padding;
            }
        }
    }

    /// <summary>
    /// Get image
    /// </summary>
    internal override System.Drawing.Image GetImage()
    {
        return m_image;
    }

    /// <summary>
    /// Get image whidth
    /// </summary>
    internal override int GetWidth()
    {
        return m_image.Width;
    }
    /// <summary>
    /// Get image raw heidth
    /// </summary>
    internal override int GetHeight()
    {
        return m_image.Height;
    }

    /// <summary>
    /// Gets the bits per component of the image.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        // 48 and 64 bpp formats report 16 bits, indexed formats report their index width, and the
        // listed 24 and 32 bpp formats report 8.
        if (pixelFormat == PixelFormat.Format64bppArgb || pixelFormat == PixelFormat.Format64bppPArgb || pixelFormat == PixelFormat.Format48bppRgb)
        {
            return 16;
        }
        else
        {
            switch (pixelFormat)
            {
                case PixelFormat.Format1bppIndexed:
                    return 1;
                case PixelFormat.Format8bppIndexed:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format24bppRgb:
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppPArgb:
                    return 8;
                case PixelFormat.Format4bppIndexed:
                    return 4;
                default:
                    break;
            }
        }
        // Any format not listed above throws.
        throw new Exception("");
    }
    /// <summary>
    /// Gets the color space of image.
    /// </summary>
    internal override ColorSpace GetColorSpace()
    {
        if (IsIndexed())
        {
            return ColorSpace.GetIndexed();
        }
        return ColorSpace.GetRgb();
    }

    /// <summary>
    /// Is the image has mask
    /// </summary>
    internal override bool IsConversionNeeded()
    {
        // Reflects what parsing found, and the constructor has already parsed; true once any alpha
        // below 255 was seen.
        return hasMask;
    }

    /// <summary>
    /// Gets whether the image is small and has no transparency.
    /// </summary>
    internal override bool IsFastPathEligible()
    {
        // Eligible only when the raw size is under 4096 bytes and no partial transparency was
        // found; 32 by 32 at 32 bpp is exactly 4096 and fails.
        if (GetImageByteSize() >= 4096)
        {
            return false;
        }
        return !hasMask;
    }

    /// <summary>
    /// Gets whether the image carries alpha values.
    /// </summary>
    internal bool HasAlpha()
    {
        if (Image.IsAlphaPixelFormat(pixelFormat))
        {
            return true;
        }
        if (!IsIndexed())
        {
            return false;
        }
        // For indexed formats, bit 1 of the palette flags marks entries that carry alpha.
        return (m_image.Palette.Flags & 1) == 1;
    }

    /// <summary>
    /// Is the bmp image raw table is index
    /// </summary>
    /// <returns></returns>
    internal bool IsIndexed()
    {
        // PixelFormat.Indexed is a flag bit set in every indexed format value.
        if ((pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Gets the image data size.
    /// </summary>
    internal int GetImageByteSize()
    {
        // Width times height times bits per pixel, divided by 8 in integer arithmetic: a 10 by 10
        // 1bpp image gives 100 / 8 = 12.
        return m_image.Width * m_image.Height * Image.GetPixelFormatSize(this.pixelFormat) / 8;
    }
}
