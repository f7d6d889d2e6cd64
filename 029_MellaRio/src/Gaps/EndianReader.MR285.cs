// EndianReader under the name the FontRegistry rendering calls it by (session 32 MR285; BinaryStreamReader2 is EndianReader,
// see Gaps/BinaryStreamReader2.MR285.cs): Source() = BaseStream() (FontRegistry.SeekTable reader.Source().Position =
// table.Length; twin XlsWorkbookLoader.SeekToStream mPackage.BaseStream().Position = entry.Revision).
using System.IO;

internal partial class EndianReader
{
    public Stream Source()
    {
        return BaseStream();
    }
}
