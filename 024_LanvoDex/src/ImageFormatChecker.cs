/*
 * Judges whether image bytes are acceptable by detecting the format with ImageDecoder.hae and then
 * running a content check for that format. JPEG, PNG and TIFF pass the format-level test, while
 * BMP and unlisted formats are rejected. The JPEG check walks marker segments, the PNG check walks
 * chunks, and the TIFF check is delegated to sprᰮ.
 */
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ImageFormatChecker : FormatDetectorBase
{
    public ImageFormatChecker(int pageIndex, IStore parent, WarningSourceCore warningSource) : base(pageIndex, parent, warningSource)
    {
    }

    internal override bool IsSupportedImage(byte[] data)
    {
        FileFormat format = ImageDecoder.hae(data);
        switch (format)
        {
            case FileFormat.Jpeg:
                return IsJpeg(data);
            case FileFormat.Png:
                return IsPng(data);
            case FileFormat.Bmp:
                return false;
            case FileFormat.Tiff:
                return IsTiff(data);
        }
        return false;
    }

    internal override bool IsSupportedFormat(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Jpeg:
                return true;
            case FileFormat.Png:
                return true;
            case FileFormat.Bmp:
                return false;
            case FileFormat.Tiff:
                return true;
        }
        return false;
    }

    internal static bool IsJpeg(byte[] data)
    {
        using (var stream = new MemoryStream(data))
        {
            spr៏ reader = new spr៏(stream);
            // The first marker is discarded, so scanning starts at the second one.
            reader.ᜉ();
            ushort marker = reader.ᜉ();
            while (true)
            {
                // FFC0–FFCF other than FFC4 and FFCC are JPEG start-of-frame markers, so reaching
                // a frame header before an accepted APP segment yields false.
                if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
                {
                    return false;
                }
                switch (marker)
                {
                    // APP0, APP1, APP2, APP13 or APP14 before any frame header yields true; for
                    // example, bytes FFD8 FFE0 return true at once.
                    case 0xFFE0:
                    case 0xFFE1:
                    case 0xFFE2:
                    case 0xFFED:
                    case 0xFFEE:
                        return true;
                }
                ushort length = reader.ᜉ();
                // The segment length counts its own two bytes, which is why the skip is length-2;
                // a length of 16 skips 14 bytes.
                stream.Seek(length - 2, SeekOrigin.Current);
                marker = reader.ᜉ();
            }
        }
    }

    internal static bool IsPng(byte[] data)
    {
        using (var stream = new MemoryStream(data))
        {
            spr៏ reader = new spr៏(stream);
            // Skips the 8-byte PNG signature.
            stream.Position = 8;
            string firstChunk = "";
            string lastChunk = "";
            bool isFirst = true;
            while (stream.Position <= stream.Length - 8)
            {
                uint length = reader.ᜇ();
                string chunkType = new string(reader.ᜀ(4));
                if (isFirst)
                {
                    firstChunk = chunkType;
                    isFirst = false;
                }
                lastChunk = chunkType;
                // Stops when the chunk data plus its 4-byte CRC would run past the end; otherwise
                // a length of 13 skips 17 bytes.
                if (stream.Position + length + 4 > stream.Length)
                {
                    break;
                }
                stream.Seek(length + 4u, SeekOrigin.Current);
            }
            // The first chunk and the last chunk seen must both equal the same name from
            // PdfNamedAction.b.
            return firstChunk == PdfNamedAction.b("", 18) && lastChunk == PdfNamedAction.b("", 18);
        }
    }

    internal static bool IsTiff(byte[] data)
    {
        sprᰮ reader = new sprᰮ(data);
        return reader.ᜊ();
    }
}
