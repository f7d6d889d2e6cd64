// The PDF stream object under the member names of its 015 copy PdfStreamContent (015 Program.cs, joined by alias in
// RenamedTypes.A.cs) that its callers use (the content-stream writer 015 PdfContentWriter, XFA/WPF code): each forwards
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
    internal void SetEncryptedContent(BrilaLioWriter writer) { LoadFrom(writer); }
}
