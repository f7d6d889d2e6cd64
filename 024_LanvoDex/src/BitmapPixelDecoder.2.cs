/*
 * Turns a GDI+ bitmap into raw pixel bytes. The constructor first redraws any bitmap that is not
 * 32bppArgb, 24bppRgb or 32bppRgb onto a new bitmap. It then caches the pixel format and fills
 * m_img_data, m_alpha_data and m_img_colrs through either the indexed or the RGB reader. Both
 * readers get their rows from ReadBmpPixelData, which saves the bitmap as a BMP stream and
 * reorders the rows from top to bottom. m_hasAlpha is set only when some alpha value read is below
 * 255, and GetIsConverted and NeedsPixelConversion depend on it.
 */
using System;
using System.Drawing;
using System.IO;
using System.Drawing.Imaging;
using LanvoDex.Actions;

internal partial class BitmapPixelDecoder : ImageDecoderBase
{
    private BitmapPixelDecoder()
    {
    }
    internal BitmapPixelDecoder(Bitmap img)
    {
        m_bmp = img;

        // This must run before ReadPixelData, because it sets m_pixelFormat, which
        // IsIndexedFormat, HasAlphaChannel and GetBitsPerComponent read.
        NormalizePixelFormat();

        ReadPixelData();
    }

    private void NormalizePixelFormat()
    {
        if (m_bmp.PixelFormat != PixelFormat.Format32bppArgb &&
            m_bmp.PixelFormat != PixelFormat.Format24bppRgb &&
            m_bmp.PixelFormat != PixelFormat.Format32bppRgb)
        {
            // The original is drawn at (0,0) onto a bitmap of the same size, and m_bmp is replaced
            // so that all later reads use the copy.
            Bitmap tempBmp = ImageHelper.CreateBitmap(m_bmp.Width, m_bmp.Height);
            using (Graphics g = Graphics.FromImage(tempBmp))
            {
                g.DrawImage(m_bmp, 0, 0);

                m_bmp = tempBmp;
            }
        }

        m_pixelFormat = m_bmp.PixelFormat;

        return;
    }

    private void ReadPixelData()
    {
        if (IsIndexedFormat())
            ReadIndexedData();
        else
            ReadRgbData();
    }

    /// <summary>
    /// The bitmap is saved as a BMP into memory and the header fields are read in order. Only the
    /// file size and the raster offset are kept; the rest only move the reader forward.
    /// </summary>
    internal static void ReadBmpPixelData(Bitmap Btmap, out byte[] pic, out int linesize)
    {
        MemoryStream imgStream = new MemoryStream();
        Btmap.Save(imgStream, ImageFormat.Bmp);
        imgStream.Position = 0;

        BinaryReader BinReader = new BinaryReader(imgStream);

        BinReader.ReadBytes(2);                // file type

        int file_bytes = BinReader.ReadInt32();  // File size in bytes
        BinReader.ReadBytes(4);                 //reserved

        int img_offset = BinReader.ReadInt32();  // Offset to raster data
        int header_size = BinReader.ReadInt32();  // Bitmap Information Header Size
        int width = BinReader.ReadInt32();  // Width, pixels
        BinReader.ReadInt32();  // Height, pixels

        BinReader.ReadInt16();  //Number of planes
        BinReader.ReadInt16();  //Bits per pixel
        BinReader.ReadInt32();  //Compression Method
        BinReader.ReadInt32();  //Size of image
        BinReader.ReadInt32();  //HResolution
        BinReader.ReadInt32();  //VResolution
        BinReader.ReadInt32();  //Clors
        BinReader.ReadInt32();  //Important Colors


        // Jumps straight to the raster, past any palette or header extension.
        imgStream.Position = img_offset;

        pic = new byte[file_bytes - img_offset];

        // BMP rows are padded to four bytes, so linesize includes the padding. For example, a
        // 24-bit image 3 pixels wide has 9 bytes of pixels per row, padded to 12; at height 2 this
        // gives 24 bytes and a linesize of 12.
        linesize = pic.Length / Btmap.Height;

        // BMP stores the bottom row first, so rows fill pic from the last slot upward, which
        // leaves the top row at offset 0.
        for (int i = Btmap.Height - 1; i >= 0; --i)
        {
            imgStream.Read(pic, i * linesize, linesize);
        }

        imgStream.Close();
        imgStream = null;
    }

    //Format 24 and 32 bit
    private void ReadRgbData()
    {
        // The output holds 3 bytes per pixel in R, G, B order without padding. The alpha buffer
        // gets one byte per pixel only for formats with alpha, and is empty otherwise.
        int count = m_bmp.Width * m_bmp.Height * 3;
        m_img_data = new byte[count];

        int alphaCount = 0;
        if (HasAlphaChannel())
            alphaCount = m_bmp.Width * m_bmp.Height;
        m_alpha_data = new byte[alphaCount];
        m_img_colrs = new Color[0];

        byte[] img_src = null;
        int linesize;

        BitmapPixelDecoder.ReadBmpPixelData(m_bmp, out img_src, out linesize);

        int s = 0;
        if (linesize < 0)
            s = m_img_data.Length - m_bmp.Width * 3;

        int ai = 0;
        if (linesize < 0)
            ai = m_alpha_data.Length - m_bmp.Width;

        int di = 0;
        byte v;

        for (int y = 0; y < m_bmp.Height; y++)
        {
            int rowStart = di;

            for (int x = 0; x < m_bmp.Width; x++)
            {
                // The BMP source stores each pixel as blue, green, red, so the bytes are written
                // back in reverse.
                m_img_data[s + 2] = img_src[di++];
                m_img_data[s + 1] = img_src[di++];
                m_img_data[s] = img_src[di++];
                s += 3;

                // 32bppRgb carries an unused fourth byte, which is skipped.
                if (m_bmp.PixelFormat == PixelFormat.Format32bppRgb)
                {
                    di++;
                }
                else if (HasAlphaChannel())
                {
                    // An alpha byte below 255 marks the image as having transparency.
                    v = img_src[di++];

                    if (v < 255)
                        m_hasAlpha = true;

                    m_alpha_data[ai++] = v;
                }
            }

            if (linesize < 0)
                di -= m_bmp.Width * 3 * 2;
            else
                di = rowStart + linesize;
        }
    }

    private void ReadIndexedData()
    {
        // Gives the packed bytes per row. Width 10 at 4 bits gives 40/8 = 5 bytes, and width 10 at
        // 1 bit rounds 1.25 up to 2.
        int lineSize = (int)Math.Ceiling((float)m_bmp.Width * (float)GetBitsPerComponent() / 8f);
        int dataLen = lineSize * m_bmp.Height;

        m_img_data = new byte[dataLen];

        int alphaCount = 0;
        if (HasAlphaChannel())
            alphaCount = m_bmp.Width * m_bmp.Height;
        m_alpha_data = new byte[alphaCount];
        // The palette entries serve as the colour table for the indices.
        m_img_colrs = m_bmp.Palette.Entries;

        int d, es = 0, i = 0;
        byte[] src1 = null;

        BitmapPixelDecoder.ReadBmpPixelData(m_bmp, out src1, out d);

        // The number of BMP padding bytes at the end of each source row.
        int skip = d - lineSize;

        // Without alpha, the packed index bytes are copied row by row and the padding is dropped.
        if (!HasAlphaChannel())
        {
            for (int y = 0; y < m_bmp.Height; y++)
            {
                for (int x = 0; x < lineSize; x++)
                {
                    m_img_data[i++] = src1[es++];
                }

                es += skip;
            }
            return;
        }

        int ft = 0;
        int mask = (1 << GetBitsPerComponent()) - 1;

        for (int y = 0; y < m_bmp.Height; y++)
        {
            for (int x = 0; x < lineSize; x++)
            {
                m_img_data[i] = src1[es++];

                // For shift values counting down from 8 minus the bit depth while still above
                // zero, the index at that shift is masked out and its palette alpha is stored. At
                // 4 bits the mask is 15 and the shift is 4, so byte 0x3A gives index 3.
                for (int sh = 8 - GetBitsPerComponent(); sh > 0; sh -= GetBitsPerComponent())
                {
                    int ind = (m_img_data[i] >> sh) & mask;
                    Color c = m_img_colrs[ind];

                    m_alpha_data[ft++] = c.A;

                    if (c.A < 255)
                        m_hasAlpha = true;
                }

                i++;
            }

            es += skip;
        }
    }

    internal override Image GetSourceImage()
    {
        return m_bmp;
    }

    internal override int GetWidth()
    {
        return m_bmp.Width;
    }

    internal override int GetHeight()
    {
        return m_bmp.Height;
    }

    /// <summary>
    /// Returns the bits per colour component or palette index: 8 for 8-bit indexed and the 24- and
    /// 32-bit formats, and 16 for the 48- and 64-bit formats. Any other format throws.
    /// </summary>
    internal override int GetBitsPerComponent()
    {
        switch (m_pixelFormat)
        {
            case PixelFormat.Format1bppIndexed:
                return 1;

            case PixelFormat.Format8bppIndexed:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppRgb:
                return 8;

            case PixelFormat.Format4bppIndexed:
                return 4;

            case PixelFormat.Format48bppRgb:
                return 16;

            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format64bppArgb:
                return 16;
        }

        throw new Exception(PdfNamedAction.DecodeString("", 3));
    }

    internal override ImageColorSpace GetColorSpace()
    {
        if (!this.IsIndexedFormat())
            return ImageColorSpace.DeviceRgb();

        return ImageColorSpace.Indexed();
    }

    internal override bool GetIsConverted()
    {
        return m_hasAlpha;
    }

    internal override bool NeedsPixelConversion()
    {
        // Returns true only for opaque images whose unpadded data is under 4096 bytes. For
        // example, an opaque 30x30 24-bit image has 2700 bytes and gives true, while a 64x64 one
        // has 12288 bytes and gives false.
        if (GetPixelDataSize() < 0x1000)
            return !m_hasAlpha;
        return false;
    }

    internal bool HasAlphaChannel()
    {
        if (Image.IsAlphaPixelFormat(m_pixelFormat))
            return true;

        if (!IsIndexedFormat())
            return false;

        // For indexed formats, bit 1 of the palette flags marks a palette whose entries carry
        // alpha.
        return (m_bmp.Palette.Flags & 1) == 1;
    }

    internal bool IsIndexedFormat()
    {
        return (m_pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    internal int GetPixelDataSize()
    {
        // The size is unpadded. For example, 100x50 at 32 bits gives 20000 bytes.
        return m_bmp.Width * m_bmp.Height * Image.GetPixelFormatSize(m_pixelFormat) / 8;
    }
}
