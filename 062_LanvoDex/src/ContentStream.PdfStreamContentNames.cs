// The PDF stream object under the member names of its 015 copy PdfStreamContent (015 Program.cs, joined by alias in
// RenamedTypes.Front.cs) that its callers use (the content-stream writer 015 PdfContentWriter, XFA/WPF code): each forwards
// to the member of ContentStream in the same place of the two copies.
using System.IO;

internal partial class ContentStream
{
    internal MemoryStream GetContentStream() { return GetBuffer(); }
    internal void SetContentStream(MemoryStream value) { SetBuffer(value); }
    internal byte[] GetContentBytes() { return ToBytes(); }
    internal void SetContentBytes(byte[] value) { SetBytes(value); }
    internal void AppendChar(char value) { WriteChar(value); }
    internal void AppendString(string value) { WriteString(value); }
    internal void AppendBytes(byte[] data) { WriteBytes(data); }
    internal void ResetContent() { Reset(); }
    internal void SetEncryptedContent(IPdfWriter writer) { LoadFrom(writer); }

    // 024's names (the image streams spr_.19/.21/.2.5: Stream.ᜁ(bytes), Stream.ᜃ().Length) and 015 CMap's (OwnerStream.SetData(bytes)).
    internal void ᜁ(byte[] value) { SetBytes(value); }
    internal MemoryStream ᜃ() { return GetBuffer(); }
    internal void SetData(byte[] value) { SetBytes(value); }
    // 024 ByteTextParser.ParseCMap (a font's /ToUnicode stream): WriteValue() decodes it through its filters, get_Content() its bytes.
    internal void WriteValue() { WriteObjectTree(); }
    internal byte[] get_Content() { return ToBytes(); }
}
