// The OBJ record's scroll-bar data subrecord (ftSbs), which the subrecord factory ObjRecord2 makes; held by no file.
using System;
using MellaRio.Core.Parser.Biff_Records.ObjRecords;

// Nothing reads its fields (value, range, step): it keeps its data bytes and writes them back as RawDataSubRecord does.
[CLSCompliant(false)]
internal class SbsSubRecord : RawDataSubRecord
{
    [CLSCompliant(false)]
    public SbsSubRecord(TObjSubRecordType type, ushort length, byte[] array)
        : base(type, length, array)
    { }
}
