// Written from its caller: the conditional-format record (LordeTo.2 ParseStructure) reads its
// 8-byte cell range address as a TAddr (first row, last row, first column, last column, two bytes each), the layout
// WriteAddr writes and RawDataRecord.ReadAddress reads from a record's own data.
namespace MellaRio.Core.Parser.Biff_Records
{
    internal partial class DataProvider
    {
        public TAddr ReadAddr(int offset)
        {
            TAddr addr = new TAddr();
            addr.FirstRow = ReadUInt16(offset);
            addr.LastRow = ReadUInt16(offset + 2);
            addr.FirstCol = ReadUInt16(offset + 4);
            addr.LastCol = ReadUInt16(offset + 6);
            return addr;
        }
    }
}
