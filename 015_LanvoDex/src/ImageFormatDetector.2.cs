/// <summary>
/// Checks whether image bytes of a supported format pass a format-specific test. One overload asks
/// ImageLoader.ico for the format and sends the bytes to a static checker. The other overload only
/// says whether a format is one of the three handled. The JPEG check walks marker segments, the
/// chunk check walks length-prefixed chunks, and the TIFF check defers to TiffImageReader.
/// </summary>
internal class ImageFormatDetector : ImageDetectorBase
{
    public ImageFormatDetector(int formatId, WarningSink warningSink, LanvoDex.General.Paper.Base.WarningSourceCore warningSource) : base(formatId, warningSink, warningSource)
    {
    }

    /// <summary>
    /// Each recognised format is sent to its own check; any other format returns false without
    /// reading the data.
    /// </summary>
    internal override bool __n5feceb66ffc86f38d952786c(byte[] data)
    {
        switch (ImageLoader.ico(data))
        {
        case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
            return IsJpeg(data);
        case LanvoDex.General.Paper.Base.FileFormat.Png:
            return IsWebp(data);
        case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            return IsTiff(data);
        default:
            return false;
        }
    }

    internal override bool __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.FileFormat format)
    {
        switch (format)
        {
        case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
        case LanvoDex.General.Paper.Base.FileFormat.Png:
        case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            return true;
        default:
            return false;
        }
    }

    /// <summary>
    /// After two leading bytes, each segment's length field counts its own two bytes, hence the
    /// seek of length − 2. The walk returns true on the first marker in the listed set. It returns
    /// false once it reaches a marker in 0xFFC0–0xFFCF other than 0xFFC4 and 0xFFCC, which JPEG
    /// uses as frame markers.
    /// </summary>
    internal static bool IsJpeg(byte[] data)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
        {
            DataReader reader = new DataReader(stream);
            reader.yjn();
            ushort marker = reader.yjn();
            while ((marker & 65520) != 65472 || marker == 65476 || marker == 65484)
            {
                switch (marker)
                {
                case 65504:
                case 65505:
                case 65506:
                case 65517:
                case 65518:
                    return true;
                }

                ushort segmentLength = reader.yjn();
                stream.Seek((long)(segmentLength - 2), System.IO.SeekOrigin.Current);
                marker = reader.yjn();
            }

            return false;
        }
    }

    /// <summary>
    /// After skipping the first 8 bytes, each step reads a 32-bit length and then a four-character
    /// type, then skips the data plus 4 trailing bytes. The walk stops when fewer than 8 bytes
    /// remain, or when a chunk would run past the end. The result needs both the first and the last
    /// chunk type to equal the same PdfNamedAction.b string.
    /// </summary>
    internal static bool IsWebp(byte[] data)
    {
        using (System.IO.MemoryStream stream = new System.IO.MemoryStream(data))
        {
            DataReader reader = new DataReader(stream);
            stream.Position = 8L;
            string firstChunk = "";
            string lastChunk = "";
            bool isFirst = true;
            while (stream.Position <= stream.Length - 8L)
            {
                uint chunkLength = reader.yjl();
                string chunkType = new string(reader.yjk(4));
                if (isFirst)
                {
                    firstChunk = chunkType;
                    isFirst = false;
                }

                lastChunk = chunkType;
                if (stream.Position + (long)(ulong)chunkLength + 4L > stream.Length)
                {
                    break;
                }

                stream.Seek((long)(chunkLength + 4u), System.IO.SeekOrigin.Current);
            }

            return firstChunk == LanvoDex.Actions.PdfNamedAction.b("", 11)
                && lastChunk == LanvoDex.Actions.PdfNamedAction.b("", 11);
        }
    }

    /// <summary>
    /// The result rests entirely on TiffImageReader.IsResolutionSupported for these bytes.
    /// </summary>
    internal static bool IsTiff(byte[] data)
    {
        TiffImageReader reader = new TiffImageReader(data);
        return reader.IsResolutionSupported();
    }
}
