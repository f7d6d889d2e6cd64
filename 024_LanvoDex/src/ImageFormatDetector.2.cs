/*
 * Checks whether image bytes are a supported JPEG, PNG or TIFF: the format is detected first, then
 * a format-specific check walks the data. The JPEG and PNG checks scan the segment or chunk
 * structure through a MemoryStream; the TIFF check defers to TiffDecoder.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class ImageFormatDetector: ImageValidator
{
    public ImageFormatDetector(int id, WarningSink warnings, WarningSourceCore source)
        : base(id, warnings, source)
    {
    }

    /// <summary>
    /// Formats other than the three checked ones return false without inspecting content.
    /// </summary>
    internal override bool IsSupported(byte[] data)
    {
        FileFormat format = ImageReader.DetectFormat(data);
        switch (format)
        {
            case FileFormat.Jpeg:
                return IsJpeg(data);
            case FileFormat.Png:
                return IsPng(data);
            case FileFormat.Tiff:
                return IsTiff(data);
            default:
                return false;
        }
    }

    /// <summary>
    /// Only Jpeg, Png and Tiff return true.
    /// </summary>
    internal override bool IsSupported(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Jpeg:
                return true;
            case FileFormat.Png:
                return true;
            case FileFormat.Tiff:
                return true;
        }

        return false;
    }

    internal static bool IsJpeg(byte[] data)
    {
        ushort jpegMarker;

        byte[] buffer = data;
        using (MemoryStream MemStream = new MemoryStream(buffer))
        {
            ByteReader2 reader = new ByteReader2(MemStream);
            // The first two bytes are read and discarded before the first marker.
            reader.ReadUInt16();
            jpegMarker = reader.ReadUInt16();
            while (true)
            {
                // Masking with 65520 matches markers 65472 through 65487; any of these except
                // 65476 and 65484 ends the scan with false.
                if ((jpegMarker & 65520) == 65472 && jpegMarker != 65476 && jpegMarker != 65484)
                {
                    return false;
                }

                // Reaching one of these five markers before a rejected one returns true.
                switch (jpegMarker)
                {
                    case 65504:
                    case 65505:
                    case 65506:
                    case 65517:
                    case 65518:
                        return true;
                }

                // The length counts its own two bytes, so a length of 16 skips 14 bytes to the
                // next marker.
                ushort segmentSize = reader.ReadUInt16();
                MemStream.Seek((long)(segmentSize - 2), SeekOrigin.Current);

                jpegMarker = reader.ReadUInt16();
            }
        }
    }

    internal static bool IsTiff(byte[] data)
    {
        TiffDecoder decoder = new TiffDecoder(data);
        return decoder.CanDecode();
    }

    internal static bool IsPng(byte[] data)
    {
        uint chunkSize;
        string chunkType, firstChunkType = "", lastChunkType = "";

        byte[] buffer = data;
        using (MemoryStream MemStream = new MemoryStream(buffer))
        {
            ByteReader2 reader = new ByteReader2(MemStream);
            //Skip 8 bytes of header
            MemStream.Position = 8;

            bool isFirstChunk = true;

            // A chunk header needs eight bytes, four for the length and four for the type.
            while (MemStream.Position <= MemStream.Length - 8)
            {
                chunkSize = reader.ReadUInt32();
                chunkType = new String(reader.ReadChars(4));

                if (isFirstChunk)
                {
                    firstChunkType = chunkType;
                    isFirstChunk = false;
                }

                lastChunkType = chunkType;

                // A chunk whose data and four trailing bytes would run past the end stops the
                // walk, keeping the types seen so far.
                if (MemStream.Position + (long)(ulong)chunkSize + 4L > MemStream.Length)
                {
                    break;
                }

                MemStream.Seek((long)(chunkSize + 4), SeekOrigin.Current);
            }

            // Both the first and the last chunk type must equal the string from
            // PdfNamedAction.b("", 6).
            if (firstChunkType == PdfNamedAction.b("", 6))
            {
                return lastChunkType == PdfNamedAction.b("", 6);
            }

            return false;
        }
    }
}
