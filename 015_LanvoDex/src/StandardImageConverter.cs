/*
 * Accepts JPEG, PNG and TIFF images. The FileFormat overload decides by format alone, while the
 * byte overload first detects the format and then checks its structure with IsJpeg, IsPng or
 * IsTiff. Anything else, BMP included, is rejected, so the base class re-encodes it.
 */
using System;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;

internal class StandardImageConverter : ImageConverter
{
    public StandardImageConverter(
        int Default_Thumbnail_Quality,
        IWarningSink decoder,
        WarningSourceCore warnings) : base(Default_Thumbnail_Quality, decoder, warnings)
    { }

    internal override bool IsFormat(byte[] image)
    {
        FileFormat format = ImageFormatDetector.DetectFormat(image);

        switch (format)
        {
            case FileFormat.Jpeg:
                return IsJpeg(image);
            case FileFormat.Png:
                return IsPng(image);
            case FileFormat.Tiff:
                return IsTiff(image);
            case FileFormat.Bmp:
                return false;
        }

        return false;
    }

    internal override bool IsFormat(FileFormat imageFormat)
    {
        switch (imageFormat)
        {
            case FileFormat.Jpeg:
            case FileFormat.Png:
            case FileFormat.Tiff:
                return true;
            case FileFormat.Bmp:
                return false;
            default:
                return false;
        }
    }

    /// <summary>
    /// Skips the first two bytes, then walks marker segments. Reaching one of the listed
    /// application markers returns true, while reaching a frame marker first (0xFFC0 to 0xFFCF,
    /// except 0xFFC4 and 0xFFCC) returns false.
    /// </summary>
    internal static bool IsJpeg(byte[] image)
    {
        bool isJpegFile = false;
        ushort marker; ushort segmentLength;
        MemoryStream ms = new MemoryStream(image);
        try
        {
            BigEndianReader bin = new BigEndianReader(ms);
            bin.ReadUInt16();
            marker = bin.ReadUInt16();
            while (true)
            {
                if ((marker & 0xFFF0) == 0xFFC0 && marker != 0xFFC4 && marker != 0xFFCC)
                {
                    break;
                }
                if (marker == 0xFFE0 || marker == 0xFFE1 || marker == 0xFFE2
                    || marker == 0xFFED || marker == 0xFFEE)
                {
                    isJpegFile = true;
                    break;
                }
                segmentLength = bin.ReadUInt16();
                // The length field counts its own two bytes, so 2 is subtracted; a length of 0x43
                // skips 65 bytes to the next marker.
                ms.Seek(segmentLength - 2, SeekOrigin.Current);
                marker = bin.ReadUInt16();
            }
        }
        finally
        {
            if (ms != null)
            {
                ms.Dispose();
            }
        }
        return isJpegFile;
    }

    internal static bool IsPng(byte[] image)
    {
        uint chunkLength = 0;
        String nxtChunk = "";
        
        MemoryStream ms = new MemoryStream(image);
        try
        {
            BigEndianReader bin = new BigEndianReader(ms);
            // Starts after the 8-byte signature and walks chunks made of a length, a 4-byte type,
            // the data and a 4-byte CRC, recording the first and last type read.
            ms.Position = 8;
            String firstChunk = "";
            String chunkName = "";
            bool first = true;

            while (true)
            {
                // Stops when fewer than 8 bytes remain for another length and type.
                if (ms.Position > ms.Length - 8)
                {
                    break;
                }

                chunkLength = bin.ReadUInt32();
                nxtChunk = new string(bin.ReadChars(4));

                if (first)
                {
                    firstChunk = nxtChunk;
                    first = false;
                }

                // The name is recorded before the overrun check, so a truncated final chunk still
                // counts as the last one.
                chunkName = nxtChunk;

                if (ms.Position + chunkLength + 4 > ms.Length)
                    break;

                // Skips the data plus the CRC; a length of 13 moves 17 bytes ahead.
                ms.Seek(chunkLength + 4, SeekOrigin.Current);
            }
            // The first and last chunk names must both equal the same decoded name.
            return (firstChunk == PdfNamedAction.DecodeString("", 19)) && (chunkName == PdfNamedAction.DecodeString("", 19));
        }
        finally
        {
            if (ms != null)
            {
                ms.Dispose();
            }
        }
    }

    internal static bool IsTiff(byte[] image)
    {
        // Delegates the whole check to TiffDecoder.IsTiffData.
        var tiffDecoder = new TiffDecoder(image);
        return tiffDecoder.IsTiffData();
    }
    
}
