/*
 * Converts a GDI+ bitmap into the raw buffers an IImageSource exposes: packed pixel bytes, an
 * optional per-pixel alpha mask and a palette. The constructor first redraws bitmaps in other
 * formats onto a new bitmap, then records the format, then extracts pixels, and the extraction
 * branches on that recorded format. Both extraction paths get their bytes by saving the bitmap as
 * BMP in memory and reading the pixel area back top row first. The transparency flag set during
 * extraction later decides HasTransparency and IsDirectCopyAllowed.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.Actions;

internal class BitmapImageSource : IImageSource
{
    private Bitmap sourceBitmap;

    private PixelFormat pixelFormat;

    /// <summary>
    /// Set during extraction as soon as any alpha value below 255 is seen, whether from pixel bytes
    /// or from palette entries.
    /// </summary>
    private bool hasTransparency;

    private BitmapImageSource()
    {
    }

    internal BitmapImageSource(Bitmap A_0)
    {
        sourceBitmap = A_0;
        // Must run before extraction, since ExtractPixelData, HasAlphaChannel and BitsPerComponent
        // all branch on the pixelFormat field set here.
        NormalizePixelFormat();
        ExtractPixelData();
    }

    private void NormalizePixelFormat()
    {
        if (sourceBitmap.PixelFormat != PixelFormat.Format32bppArgb && sourceBitmap.PixelFormat != PixelFormat.Format24bppRgb && sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
        {
            // Any other format is drawn onto the bitmap returned by ImageUtility.ieh at the same
            // size, and that bitmap replaces the source.
            Bitmap bitmap = ImageUtility.ieh(sourceBitmap.Width, sourceBitmap.Height);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.DrawImage(sourceBitmap, 0, 0);
                sourceBitmap = bitmap;
            }
        }
        pixelFormat = sourceBitmap.PixelFormat;
    }

    private void ExtractPixelData()
    {
        if (IsIndexedFormat())
        {
            ExtractIndexedData();
        }
        else
        {
            ExtractRgbData();
        }
    }

    /// <summary>
    /// Returns the BMP pixel area with its rows reordered top to bottom, plus the row length in
    /// bytes. That length is the pixel area size divided by the height, so it includes each row's
    /// padding: a 3-pixel-wide 24-bit image of height 2 gives 24 bytes and a stride of 12.
    /// </summary>
    internal static void ReadBmpPixels(Bitmap A_0, out byte[] A_1, out int A_2)
    {
        MemoryStream memoryStream = new MemoryStream();
        A_0.Save(memoryStream, ImageFormat.Bmp);
        memoryStream.Position = 0L;
        BinaryReader binaryReader = new BinaryReader(memoryStream);
        // Skips the two-byte signature, keeps the file size, skips four reserved bytes and keeps
        // the pixel data offset; the reads after that pass over the 40-byte info header.
        binaryReader.ReadBytes(2);
        int fileSize = binaryReader.ReadInt32();
        binaryReader.ReadBytes(4);
        int dataOffset = binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt16();
        binaryReader.ReadInt16();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        binaryReader.ReadInt32();
        // Seeking to the stored offset also skips any palette stored between the headers and the
        // pixels.
        memoryStream.Position = dataOffset;
        A_1 = new byte[fileSize - dataOffset];
        A_2 = A_1.Length / A_0.Height;
        // BMP stores the bottom row first, so the first row read fills the last slot of the buffer
        // and each later row fills the slot above it.
        int row = A_0.Height - 1;
        while (row >= 0)
        {
            memoryStream.Read(A_1, row * A_2, A_2);
            row--;
        }
        memoryStream.Close();
        memoryStream = null;
    }

    private void ExtractRgbData()
    {
        int size = sourceBitmap.Width * sourceBitmap.Height * 3;
        imageData = new byte[size];
        int alphaSize = (HasAlphaChannel() ? (sourceBitmap.Width * sourceBitmap.Height) : 0);
        alphaMask = new byte[alphaSize];
        palette = new Color[0];
        ReadBmpPixels(sourceBitmap, out byte[] bytes, out int stride);
        // With a negative stride, output would start at the last row so rows come out in reverse
        // order.
        int dest = ((stride < 0) ? (imageData.Length - sourceBitmap.Width * 3) : 0);
        int alphaIndex = ((stride < 0) ? (alphaMask.Length - sourceBitmap.Width) : 0);
        int src = 0;
        for (int row = 0; row < sourceBitmap.Height; row++)
        {
            int rowStart = src;
            for (int col = 0; col < sourceBitmap.Width; col++)
            {
                // BMP stores each pixel as blue, green, red, so the three bytes are written back
                // in red, green, blue order.
                imageData[dest + 2] = bytes[src++];
                imageData[dest + 1] = bytes[src++];
                imageData[dest] = bytes[src++];
                dest += 3;
                // 24-bit pixels use only the three colour bytes; 32-bit ARGB pixels take a fourth
                // byte as alpha, and 32-bit RGB pixels skip their unused fourth byte.
                if (sourceBitmap.PixelFormat != PixelFormat.Format32bppRgb)
                {
                    if (HasAlphaChannel())
                    {
                        byte alpha = bytes[src++];
                        if (alpha < byte.MaxValue)
                        {
                            hasTransparency = true;
                        }
                        alphaMask[alphaIndex++] = alpha;
                    }
                }
                else
                {
                    src++;
                }
            }
            if (stride < 0)
            {
                src -= sourceBitmap.Width * 3 * 2;
            }
            else
            {
                // Jumping from the row start by the stride skips the padding: a 3-pixel 24-bit row
                // has 9 data bytes and 3 padding bytes.
                src = rowStart + stride;
            }
        }
    }

    private void ExtractIndexedData()
    {
        // Packed bytes per row without padding, rounded up: 10 pixels at 4 bits give 40 bits, so 5
        // bytes.
        int rowLength = (int)Math.Ceiling((float)sourceBitmap.Width * (float)BitsPerComponent() / 8f);
        int size = rowLength * sourceBitmap.Height;
        imageData = new byte[size];
        int alphaSize = (HasAlphaChannel() ? (sourceBitmap.Width * sourceBitmap.Height) : 0);
        alphaMask = new byte[alphaSize];
        palette = sourceBitmap.Palette.Entries;
        int dest = 0;
        int src = 0;
        ReadBmpPixels(sourceBitmap, out byte[] bytes, out int stride);
        // Bytes to skip after each source row, which is the BMP row alignment that the output
        // buffer does not keep.
        int padding = stride - rowLength;
        if (HasAlphaChannel())
        {
            int alphaIndex = 0;
            // Mask over one palette index. At 4 bits it is 15, so each shifted byte yields an
            // index from 0 to 15, and the alpha of that palette entry goes into the mask.
            int mask = (1 << BitsPerComponent()) - 1;
            for (int row = 0; row < sourceBitmap.Height; row++)
            {
                for (int col = 0; col < rowLength; col++)
                {
                    imageData[dest] = bytes[src++];
                    for (int shift = 8 - BitsPerComponent(); shift > 0; shift -= BitsPerComponent())
                    {
                        int index = imageData[dest] >> shift & mask;
                        Color color = palette[index];
                        alphaMask[alphaIndex++] = color.A;
                        if (color.A < byte.MaxValue)
                        {
                            hasTransparency = true;
                        }
                    }
                    dest++;
                }
                src += padding;
            }
        }
        else
        {
            for (int row = 0; row < sourceBitmap.Height; row++)
            {
                for (int col = 0; col < rowLength; col++)
                {
                    imageData[dest++] = bytes[src++];
                }
                src += padding;
            }
        }
    }

    internal override Image SourceImage()
    {
        return sourceBitmap;
    }

    internal override int PixelWidth()
    {
        return sourceBitmap.Width;
    }

    internal override int PixelHeight()
    {
        return sourceBitmap.Height;
    }

    /// <summary>
    /// Bits per colour channel for direct formats, or bits per palette index for indexed ones,
    /// which ExtractIndexedData uses to size and unpack rows; any format not listed throws.
    /// </summary>
    internal override int BitsPerComponent()
    {
        switch (pixelFormat)
        {
            case PixelFormat.Format32bppRgb:
            case PixelFormat.Format32bppArgb:
            case PixelFormat.Format32bppPArgb:
            case PixelFormat.Format24bppRgb:
            case PixelFormat.Format8bppIndexed:
                return 8;
            case PixelFormat.Format64bppArgb:
            case PixelFormat.Format64bppPArgb:
            case PixelFormat.Format48bppRgb:
                return 16;
            case PixelFormat.Format1bppIndexed:
                return 1;
            case PixelFormat.Format4bppIndexed:
                return 4;
            default:
                throw new Exception(PdfNamedAction.b("[셫섢섦᫸߆➪祠⽮ᵰ⹲", 15));
        }
    }

    internal override PdfNamePair PixelLayout()
    {
        if (IsIndexedFormat())
        {
            return PdfNamePair.GetFourthPair();
        }
        return PdfNamePair.GetSecondPair();
    }

    internal override bool HasTransparency()
    {
        return hasTransparency;
    }

    internal override bool IsDirectCopyAllowed()
    {
        // Allowed only when the raw pixel data is under 4096 bytes and there is no transparency. A
        // 32 by 32 image at 32 bits is exactly 4096 bytes and so is refused.
        if (GetRawByteSize() < 4096)
        {
            return !hasTransparency;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool HasAlphaChannel()
    {
        if (Image.IsAlphaPixelFormat(pixelFormat))
        {
            return true;
        }
        if (!IsIndexedFormat())
        {
            return false;
        }
        // For indexed images, bit 1 of the palette flags is the GDI+ HasAlpha flag, which marks a
        // palette whose entries carry alpha values.
        return (sourceBitmap.Palette.Flags & 1) == 1;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal bool IsIndexedFormat()
    {
        // Tests the Indexed bit carried inside the PixelFormat value, so every indexed format
        // matches without being listed.
        return (pixelFormat & PixelFormat.Indexed) == PixelFormat.Indexed;
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal int GetRawByteSize()
    {
        return sourceBitmap.Width * sourceBitmap.Height * Image.GetPixelFormatSize(pixelFormat) / 8;
    }
}
