// The workbook-global .xls records the reader (RecordParser4) keeps as read and the writer (SheetSerializer) writes back.
using System;
using System.Collections;

internal class WorkbookRawRecords
{
    // Records kept whole, header included (0x5C, 0xC1, 0xC2, 0xC3, 0xE1, 0xE2): written back as they are.
    private ArrayList extraRecords;

    // Record bodies: FNGROUPCOUNT (0x9C) count, TABID (0x13D), PROT4REV (0x1AF), PROT4REVPASS (0x1BC), BOOKEXT (0x863)
    // and the 0x864 records that follow it.
    private ushort functionGroupCount;

    private byte[] tabIdRecord;

    private byte[] prot4Rev;

    private byte[] prot4RevPass;

    private byte[] bookExt;

    private ArrayList extensionRecords = new ArrayList();

    internal ArrayList GetExtraRecords()
    {
        return extraRecords;
    }

    internal void SetExtraRecords(ArrayList value)
    {
        extraRecords = value;
    }

    // The whole records as the writer reads them (null until one was read).
    internal ArrayList RawRecords()
    {
        return extraRecords;
    }

    internal void SetFunctionGroupCount(ushort value)
    {
        functionGroupCount = value;
    }

    internal void SetTabIdRecord(byte[] value)
    {
        tabIdRecord = value;
    }

    internal void SetProt4Rev(byte[] value)
    {
        prot4Rev = value;
    }

    internal void SetProt4RevPass(byte[] value)
    {
        prot4RevPass = value;
    }

    internal void SetBookExt(byte[] value)
    {
        bookExt = value;
    }

    internal ArrayList ExtensionRecords()
    {
        return extensionRecords;
    }

    // The protection records that stand before the workbook window records.
    internal void WritePrefix(BinaryStreamWriter writer)
    {
        WriteRecord(writer, 0x01AF, prot4Rev);
        WriteRecord(writer, 0x01BC, prot4RevPass);
    }

    // BOOKEXT, after the shared string table.
    internal void WriteHeader(BinaryStreamWriter writer)
    {
        WriteRecord(writer, 0x0863, bookExt);
    }

    // The 0x864 records, after BOOKEXT.
    internal void WriteRawRecords(BinaryStreamWriter writer)
    {
        for (int i = 0; i < extensionRecords.Count; i++)
        {
            WriteRecord(writer, 0x0864, (byte[])extensionRecords[i]);
        }
    }

    private static void WriteRecord(BinaryStreamWriter writer, int type, byte[] body)
    {
        if (body == null)
            return;
        writer.WriteInt16(type);
        writer.WriteInt16(body.Length);
        writer.Write(body);
    }
}
