/*
 * Constructs record 512 with a 12-byte payload: an owner code, then Index, then valueIndex, each
 * as a 4-byte value.
 */
using System;
internal class DimensionsRecord4 : BiffRecord {
    internal DimensionsRecord4(CellReference2 A_0) {
        recordId = 512;
        data = new byte[12];
        System.Array.Copy(System.BitConverter.GetBytes(ContentTypeCatalog.CellErrorKindToCode(A_0.Owner)), 0, data, 0, 4);
        System.Array.Copy(System.BitConverter.GetBytes(A_0.Index), 0, data, 4, 4);
        System.Array.Copy(System.BitConverter.GetBytes(A_0.valueIndex), 0, data, 8, 4);
    }
}
