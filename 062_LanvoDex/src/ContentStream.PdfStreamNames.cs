// The PDF stream object under the member names of its 015 copy (PdfStream, joined by alias in RenamedTypes.PdfCore.cs)
// and of the other renderings' callers: each member forwards to the member of 062 ContentStream doing that work
// (the two copies line up member for member).
using System.IO;
internal partial class ContentStream
{
    internal ContentStream(MemoryStream memoryStream)
    {
        this.buffer = memoryStream;
        this.compress = true;
    }

    internal MemoryStream Buffer
    {
        get { return GetBuffer(); }
        set { SetBuffer(value); }
    }

    internal byte[] Bytes
    {
        get { return ToBytes(); }
        set { SetBytes(value); }
    }

    internal bool IsDirty
    {
        get { return IsEmpty(); }
        set { SetEmpty(value); }
    }

    public static byte[] ReadStreamBytes(Stream stream) { return ReadAllBytes(stream); }
    public static byte[] ReadStreamContent(Stream stream, bool readAll) { return ReadBytes(stream, readAll); }
    internal void MarkEncryptionSkipped() { MarkFlushed(); }
    internal void WriteReferencedObjects() { WriteObjectTree(); }
    internal void LoadFromDocument(PdfWriter writer) { LoadFrom(writer); }
    public bool IsNotSupported { get { return CheckSupported(); } }
    public void EncryptContent(EncryptionHandler security, long objectNumber) { Write(security, objectNumber); }
    internal byte[] EncryptBytes(byte[] data, string filterName) { return EncodeFilter(data, filterName); }

    internal byte[] GetData() { return ToBytes(); }
    internal byte[] soi() { return ToBytes(); }
    internal MemoryStream sog() { return GetBuffer(); }
    // Decodes the data through its filters and drops the filter entry.
    internal void Decompress() { WriteObjectTree(); }
    internal void som() { WriteObjectTree(); }
    // 024's names for the same members (024 ContentStream/PdfStream.2: DataStream/DataBytes/GetDataStream = the buffer
    // and its bytes, ResolveReferences = decode through the filters; FlateCompressor's thm = ReadAllBytes, at the place
    // 062 PdfStreamCompressor calls ContentStream.ReadAllBytes).
    internal MemoryStream DataStream { get { return GetBuffer(); } set { SetBuffer(value); } }
    internal byte[] DataBytes { get { return ToBytes(); } set { SetBytes(value); } }
    internal MemoryStream GetDataStream() { return GetBuffer(); }
    internal void ResolveReferences() { WriteObjectTree(); }
    public static byte[] thm(Stream stream) { return ReadAllBytes(stream); }
}

// PdfCatalog.ReadMetadata decodes the /Metadata stream first when it is filtered (Decompress = WriteObjectTree).
internal partial class ContentStream
{
    internal bool IsCompressed()
    {
        return this.ContainsKey("Filter");
    }
}

// 024 ImageDecoder2 Data() / ImageData() read the image stream's data as (imageDic as PdfStream).GetDecodedStream()
// where its 015 copy PdfImageDecoder.GetDataStream() reads (imageDictionary as PdfStream).Buffer (same cached field,
// same place): the stream's buffer, which the decoder's own GetDecodedStream (ImageDecoder2.8) then runs the filters on.
internal partial class ContentStream
{
    internal MemoryStream GetDecodedStream()
    {
        return GetBuffer();
    }
}
