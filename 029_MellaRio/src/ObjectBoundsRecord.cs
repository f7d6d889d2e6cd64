/*
 * Constructs record 635 with left at offset 0 and, at offset 4, a single-point region: both Y
 * bounds are the entry's Width and both X bounds its Span.
 */
using System;
internal class ObjectBoundsRecord : BiffRecord {
    internal ObjectBoundsRecord(int left, CellEntry2 sheetBase) {
        recordId = 635;
        data = new byte[36];
        RangeBounds nostreamro = default(RangeBounds);
        nostreamro.FirstY = sheetBase.Width;
        nostreamro.LastY = sheetBase.Width;
        nostreamro.FirstX = sheetBase.Span;
        nostreamro.LastX = sheetBase.Span;
        Array.Copy(System.BitConverter.GetBytes(left), 0, data, 0, 4);
        BinaryCodec.WriteRegion(nostreamro, data, 4);
    }
}
