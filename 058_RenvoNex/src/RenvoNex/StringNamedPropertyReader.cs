/*
 * Reads an entry whose value lives in a separate substream. After the base argument checks, it
 * looks up the substream named from the entry's first four bytes and wraps its whole contents as a
 * binary property item.
 */
using System.IO;

namespace RenvoNex
{
    internal class StringNamedPropertyReader : NamedPropertyReader
    {
        protected override PropertyItem2 ReadNamedPropertyEntry(CompoundStorage A_0, EncodingOptions A_1, byte[] A_2)
        {
            // Called only for its argument checks; its null result is discarded.
            base.ReadNamedPropertyEntry(A_0, A_1, A_2);

            long propId = NamedPropertyReader.ReadOffsetField(A_2);
            string propName = SubstorageNames.BuildSubstgName(propId);
            byte[] value = null;
            MemoryStream memStrm = A_0.GetStream(propName);

            // A missing substream leaves the value null instead of failing.
            if (memStrm != null)
            {
                value = new byte[memStrm.Length];
                memStrm.Read(value, 0, (int)memStrm.Length);
                memStrm.Position = 0;
            }

            // The upper 16 bits of the offset field become the item's key, so 0x8001001F gives
            // 0x8001.
            return new PropertyItem2((int)(propId >> 16), StatusCode2.Binary, NamedPropertyReader.ReadKindField(A_2), value);
        }
    }
}
