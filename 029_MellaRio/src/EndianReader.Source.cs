// EndianReader under the name the FontRegistry rendering calls it by (BinaryStreamReader2 is EndianReader,
// a global alias): Source() = BaseStream() (FontRegistry.SeekTable reader.Source().Position =
// table.Length; twin XlsWorkbookLoader.SeekToStream mPackage.BaseStream().Position = entry.Revision).
using System.IO;

internal partial class EndianReader
{
    public Stream Source()
    {
        return BaseStream();
    }
}
