/// <summary>
/// Decides whether image data or a file format is accepted by this converter. Jpeg, Png and Tiff
/// are supported and Bmp is not. For raw bytes, the format is first detected from the data, and a
/// format-specific check of the content must then pass.
/// </summary>
internal class ImageFormatChecker : ImageConverter {
    public ImageFormatChecker(int id, IWarningReporter warningReporter, LanvoDex.General.Paper.Base.WarningSourceCore warningSource) : base(id, warningReporter, warningSource) {
    }
    internal override bool __n5feceb66ffc86f38d952786c(byte[] data) {
        LanvoDex.General.Paper.Base.FileFormat format = ImageFileHelper.DetectFileFormat(data);
        switch (format) {
        case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
            return IsJpeg(data);
        case LanvoDex.General.Paper.Base.FileFormat.Png:
            return IsPng(data);
        case LanvoDex.General.Paper.Base.FileFormat.Bmp:
            // Bmp data is rejected even when detected, matching the format overload below.
            return false;
        case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            return IsTiff(data);
        }
        return false;
    }
    internal override bool __n5feceb66ffc86f38d952786c(LanvoDex.General.Paper.Base.FileFormat format) {
        switch (format) {
        case LanvoDex.General.Paper.Base.FileFormat.Jpeg:
        case LanvoDex.General.Paper.Base.FileFormat.Png:
        case LanvoDex.General.Paper.Base.FileFormat.Tiff:
            return true;
        case LanvoDex.General.Paper.Base.FileFormat.Bmp:
            return false;
        }
        return false;
    }
    internal static bool IsJpeg(byte[] data) {
        bool found = default;
        ushort marker = default;
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        try {
            BigEndianReader3 reader = new BigEndianReader3(stream);
            // The first two bytes are skipped without being checked.
            reader.ReadBigEndianUInt16();
            ushort code = reader.ReadBigEndianUInt16();
            // 65520, 65472, 65484 and 65476 are 0xFFF0, 0xFFC0, 0xFFCC and 0xFFC4. The walk
            // therefore stops at the first code in 0xFFC0–0xFFCF other than 0xFFC4 and 0xFFCC, and
            // stopping there returns false.
            while ((code & 65520) != 65472 || code == 65484 || code == 65476) {
                marker = code;
                switch (marker) {
                // The codes 0xFFE0–0xFFE2, 0xFFED and 0xFFEE return true as soon as one appears
                // before the stopping code.
                case 65504:
                case 65505:
                case 65506:
                case 65517:
                case 65518:
                    found = true;
                    return found;
                }
                ushort length = reader.ReadBigEndianUInt16();
                // The segment length counts its own two bytes, which were just read, so only
                // length − 2 more are skipped.
                stream.Seek(length - 2, System.IO.SeekOrigin.Current);
                code = reader.ReadBigEndianUInt16();
            }
        } finally {
            if (stream != null) {
                ((System.IDisposable)stream).Dispose();
            }
        }
        return false;
    }
    internal static bool IsPng(byte[] data) {
        uint length = default;
        string chunkType = default;
        bool result = default;
        System.IO.MemoryStream stream = new System.IO.MemoryStream(data);
        try {
            BigEndianReader3 reader = new BigEndianReader3(stream);
            // The first 8 bytes are skipped, and chunk walking starts at offset 8.
            stream.Position = 8;
            string first = "";
            string last = "";
            bool isFirst = true;
            // A chunk header needs 8 bytes: a 4-byte length and a 4-character type. Each chunk
            // body is followed by 4 more bytes, hence the skip of length + 4. Example: a header
            // read at 8 ends at 16, and a length of 13 moves the stream to 33.
            while (stream.Position <= stream.Length - 8) {
                length = reader.ReadBigEndianUInt32();
                chunkType = new string(reader.ReadChars(4));
                if (isFirst) {
                    first = chunkType;
                    isFirst = false;
                }
                last = chunkType;
                // last is updated before this test, so a chunk that runs past the end still counts
                // as the last chunk type.
                if (stream.Position + length + 4 > stream.Length) {
                    break;
                }
                stream.Seek(length + 4, System.IO.SeekOrigin.Current);
            }
            // The result requires both the first and the last chunk types to equal the values
            // returned by PdfNamedAction.b.
            bool matches = first == LanvoDex.Actions.PdfNamedAction.b("", 10) && last == LanvoDex.Actions.PdfNamedAction.b("", 10);
            result = matches;
        } finally {
            if (stream != null) {
                ((System.IDisposable)stream).Dispose();
            }
        }
        return result;
    }
    internal static bool IsTiff(byte[] data) {
        TiffDecoder decoder = new TiffDecoder(data);
        return decoder.IsResolutionValid();
    }
}
