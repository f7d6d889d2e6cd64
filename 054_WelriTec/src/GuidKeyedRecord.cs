/// <summary>
/// Base for binary records keyed by a Guid with an optional second Guid, whose codec lives in state
/// reached through fpw(). The Type setter turns a Codec into a control code by adding a fixed
/// offset and stores it with a per-codec signature. Read and Write handle the key Guids, and both
/// use the low bit of fpw().tie() to decide whether the second Guid is present, so that bit must be
/// the same when reading and writing for the stream to round-trip.
/// </summary>
internal abstract class GuidKeyedRecord : BinaryRecord4 {
    protected const int GuidSize = 16;
    internal abstract byte[] Payload { get; }
    internal abstract SymbolCode3 KeyType { get; }
    /// <summary>
    /// Stays empty until a constructor or Read sets it; secondaryId is changed only by Read.
    /// </summary>
    private System.Guid id = System.Guid.Empty;
    private System.Guid secondaryId = System.Guid.Empty;
    internal GuidKeyedRecord() {
    }

    internal GuidKeyedRecord(System.Guid id) {
        this.id = id;
    }

    internal System.Guid Id {
        get {
            return id;
        }
    }

    /// <summary>
    /// Setting a codec outside the six that GetSignature handles, such as Unknown or Error, throws
    /// InvalidOperationException.
    /// </summary>
    internal Codec Type {
        get {
            return MapToType(fpw().tif());
        }
        set {
            fpw().tib(ToControlCode(value));
            fpw().tie((int)GetSignature(value));
        }
    }

    /// <summary>
    /// Exif shares Codec.Jpeg; Gif, Tiff, Icon and any unlisted format give Codec.Error, which the
    /// Type setter cannot store.
    /// </summary>
    internal Codec MapToType(WelriTec.Documents.ImageFormat format) {
        switch (format) {
            case WelriTec.Documents.ImageFormat.Unknown:
                return Codec.Unknown;
            case WelriTec.Documents.ImageFormat.Bmp:
                return Codec.Dib;
            case WelriTec.Documents.ImageFormat.Emf:
                return Codec.Emf;
            case WelriTec.Documents.ImageFormat.Jpeg:
                return Codec.Jpeg;
            case WelriTec.Documents.ImageFormat.Exif:
                return Codec.Jpeg;
            case WelriTec.Documents.ImageFormat.Png:
                return Codec.Png;
            case WelriTec.Documents.ImageFormat.Wmf:
                return Codec.Wmf;
            case WelriTec.Documents.ImageFormat.Gif:
                return Codec.Error;
            case WelriTec.Documents.ImageFormat.Tiff:
                return Codec.Error;
            case WelriTec.Documents.ImageFormat.Icon:
                return Codec.Error;
            case WelriTec.Documents.ImageFormat.Pict:
                return Codec.Pict;
        }

        return Codec.Error;
    }

    private static Codec MapToType(ControlCode2 code) {
        // Inverse of ToControlCode: a code 61464 above a Codec value maps back to it, so 61469
        // becomes 5.
        return (Codec)((int)code - 61464);
    }

    private static ControlCode2 ToControlCode(Codec type) {
        return (ControlCode2)((int)type + 61464);
    }

    private static LengthValue GetSignature(Codec type) {
        switch (type) {
            case Codec.Emf:
                return LengthValue.Emf;
            case Codec.Wmf:
                return LengthValue.Wmf;
            case Codec.Pict:
                return LengthValue.Pict;
            case Codec.Jpeg:
                return LengthValue.Jpeg;
            case Codec.Png:
                return LengthValue.Png;
            case Codec.Dib:
                return LengthValue.Dib;
        }

        throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 2));
    }

    protected void Read(System.IO.BinaryReader reader) {
        id = ReadGuid(reader);
        // When the low bit is set, a second 16-byte Guid follows the first.
        if ((fpw().tie() & 1) != 0) {
            secondaryId = ReadGuid(reader);
        }
    }

    protected void Write(System.IO.BinaryWriter writer) {
        writer.Write(id.ToByteArray());
        if ((fpw().tie() & 1) != 0) {
            writer.Write(secondaryId.ToByteArray());
        }
    }

    private static System.Guid ReadGuid(System.IO.BinaryReader reader) {
        // If fewer than 16 bytes remain, the shorter array makes the Guid constructor throw
        // ArgumentException.
        return new System.Guid(reader.ReadBytes(GuidSize));
    }
}
