/*
 * Decides whether image bytes or a declared format are accepted, admitting JPEG, PNG and TIFF and
 * rejecting BMP and anything else. The byte overload asks PaperFormatLoader to name the format,
 * then confirms it with a static structural check: a marker walk for JPEG, a chunk walk for PNG
 * and a header check for TIFF.
 */
using System;
using System.IO;
using LanvoDex.General.Paper.Base;

internal class FormatDetector : FormatReaderBase
{
    public FormatDetector(int paperType, IBrushSource paperSize, WarningSourceCore warningSourceCore) : base(paperType, paperSize, warningSourceCore)
    {
    }

    internal override bool IsSupportFormat(byte[] bytes)
    {
        // Bytes are accepted only when detection and the matching structural check agree, and BMP
        // is refused even when it is detected.
        switch (PaperFormatLoader.DetectFormat(bytes))
        {
            case FileFormat.Jpeg:
                return IsJpeg(bytes);
            case FileFormat.Png:
                return IsPng(bytes);
            case FileFormat.Bmp:
                return false;
            case FileFormat.Tiff:
                return IsTiff(bytes);
            default:
                return false;
        }
    }

    /// <summary>
    /// Gives the same verdict per format as the byte overload but trusts the given format without
    /// inspecting any data.
    /// </summary>
    internal override bool IsSupportFormat(FileFormat fileFormat)
    {
        switch (fileFormat)
        {
            case FileFormat.Jpeg:
                return true;
            case FileFormat.Png:
                return true;
            case FileFormat.Bmp:
                return false;
            case FileFormat.Tiff:
                return true;
            default:
                return false;
        }
    }

    internal static bool IsJpeg(byte[] bites)
    {
        var memoryStream = new MemoryStream(bites);
        try
        {
            var reader = new BigEndianReader(memoryStream);
            reader.ReadUInt16();
            var marker = reader.ReadUInt16();
            while (true)
            {
                // Start-of-frame markers 0xFFC0 to 0xFFCF, except 0xFFC4 and 0xFFCC, mean a frame
                // header came before any accepted APP segment, so the data is refused.
                if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
                {
                    return false;
                }
                switch (marker)
                {
                    // Meeting APP0, APP1, APP2, APP13 or APP14 before any frame marker accepts the
                    // data.
                    case 0xFFE0:
                    case 0xFFE1:
                    case 0xFFE2:
                    case 0xFFED:
                    case 0xFFEE:
                        return true;
                }
                var length = reader.ReadUInt16();
                if (length < 2)
                {
                    return false;
                }
                // The segment length counts its own two bytes, so a length of 16 skips 14 payload
                // bytes to reach the next marker.
                memoryStream.Seek(length - 2, SeekOrigin.Current);
                marker = reader.ReadUInt16();
            }
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
    }

    internal static bool IsPng(byte[] bites)
    {
        uint length;
        string chunkType;
        var result = false;
        var memoryStream = new MemoryStream(bites);
        try
        {
            var reader = new BigEndianReader(memoryStream);
            // Reading starts after the 8-byte signature, which is not checked, and each loop pass
            // needs 8 bytes for a chunk's length and type.
            memoryStream.Position = 8L;
            var text = "";
            var text2 = "";
            var flag = true;
            while ((memoryStream.Position <= (memoryStream.Length - 8L)))
            {
                length = reader.ReadUInt32();
                chunkType = new string(reader.ReadChars(4));
                if (flag)
                {
                    text = chunkType;
                    flag = false;
                }
                text2 = chunkType;
                // The walk stops when the chunk data plus its 4-byte CRC would run past the end;
                // otherwise a length of 13 skips 17 bytes.
                if ((memoryStream.Position + length + 4L) > memoryStream.Length)
                {
                    break;
                }
                memoryStream.Seek(length + 4u, SeekOrigin.Current);
            }
            // text holds the first chunk type read and text2 the last one read, so the first must
            // be IHDR and the last IDAT.
            result = text == "IHDR" && text2 == "IDAT";
        }
        finally
        {
            if (memoryStream != null)
            {
                ((IDisposable)memoryStream).Dispose();
            }
        }
        return result;
    }

    internal static bool IsTiff(byte[] bites)
    {
        var header = new PlaceableHeader(bites);
        return header.IsValid();
    }
}
