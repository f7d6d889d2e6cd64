using System.IO;
using System.Drawing;

// The metafile-header member names the 062 callers use (they named this class MetafileReader).
internal partial class MetafileImage
{
    internal Stream GetStream() { return GetBaseStream(); }

    internal int GetDataOffset() { return GetPayloadOffset(); }

    internal bool IsWmfPlaceable() { return IsPlaceable(); }

    internal bool IsEmfFamily() { return IsEmf(); }

    internal float GetWidthInches() { return GetWidth(); }

    internal float GetHeightInches() { return GetHeight(); }

    internal SizeF GetFrameSize() { return GetNativeSize(); }

    internal int GetRecordCount() { return GetEmbeddedCount(); }

    public byte[] GetImageBytes() { return ExtractBytes(); }
}
