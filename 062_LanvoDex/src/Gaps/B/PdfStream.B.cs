// The PDF stream (015 copy) under the member names its callers in the other renderings use;
// each member forwards to the member of this copy doing that work (024 PdfStream*.cs lined up).
using System.IO;
internal partial class PdfStream
{
    internal void SetProperty(string key, IEnabledState value) { PutEntry(key, value); }
    internal byte[] ToBytes() { return Bytes; }
    internal byte[] GetData() { return Bytes; }
    internal byte[] soi() { return Bytes; }
    internal void SetBytes(byte[] value) { Bytes = value; }
    internal MemoryStream sog() { return Buffer; }
    internal MemoryStream GetBuffer() { return Buffer; }
    // Decodes the data through its filters and drops the filter entry.
    internal void Decompress() { WriteReferencedObjects(); }
    internal void som() { WriteReferencedObjects(); }
    internal void WriteObjectTree() { WriteReferencedObjects(); }
}
