/*
 * Moves a workbook between a Windows Forms data object and this library under one clipboard format
 * name. To write, CreateWorkbookStream collects the workbook's BIFF records for the worksheet,
 * sets their offsets, writes them into an entry stream of a compound storage, and saves that
 * storage to a MemoryStream. To read, the data stored under the format is cast to a Stream and
 * opened through IWorkbooks.Open with default parse options. The overloads that take a range add
 * nothing, or return an empty DataObject.
 */
using System;
using System.IO;
using System.Windows.Forms;

using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Parser.Biff_Records;

internal class ClipboardWorkbookWriter : ClipboardWriterBase
{
    public ClipboardWorkbookWriter() : this(null)
    { }
    public ClipboardWorkbookWriter(ClipboardWriterBase A_0)
        : base((IWorkbook)null, A_0)
    { int a = 5;
        base.__nd4735e3a265e16eee03f5971(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
    }

    public ClipboardWorkbookWriter(IWorksheet A_0, ClipboardWriterBase A_1)
        : base(A_0, A_1)
    { int a = 11;
        base.__nd4735e3a265e16eee03f5971(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", a));
    }

    protected override IWorkbook __n5feceb66ffc86f38d952786c(IDataObject A_0, IWorkbooks A_1)
    {
        int Num = 13;
		object data;
		Stream worbookStream;
		
        if (A_0 == null)
            return null;

        // The check and the GetData call use the same key, both with autoConvert true. A missing
        // format returns null, not an exception.
        if (!A_0.GetDataPresent(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", Num), true))
            return null;

        data = A_0.GetData(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", Num), true);
        if (data == null)
            return null;
        // Throws InvalidCastException if the stored data is not a Stream.
        worbookStream = (Stream)data;

        return A_1.Open(worbookStream, MellaRio.ExcelParseOptions.Default);
    }

    protected override void __n5feceb66ffc86f38d952786c(IDataObject A_0)
    {
        int Num = 2;

        if (A_0 == null)
            throw new ArgumentNullException(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", Num));
        // Stores a newly built stream under the format name that __n7902699be42c8a8e46fbbb45
        // returns.
        A_0.SetData(__n7902699be42c8a8e46fbbb45(), CreateWorkbookStream());
    }
    protected override void __n5feceb66ffc86f38d952786c(IDataObject A_0, IXLSRange A_1)
    {
    }

    private MemoryStream CreateWorkbookStream()
    {
        XlsWorkbook wbook = (XlsWorkbook)anfk();
        RecordArrayList al = new RecordArrayList();

        // The list must be complete before UpdateBiffRecordsOffsets, because the offsets depend on
        // every record in it.
        wbook.bapl(al, (XlsWorksheet)anfm());
        al.UpdateBiffRecordsOffsets();
        MemoryStream mstr = new MemoryStream();

        using (CompoundBase stream = wbook.AppImplementation.__n4b227777d4dd1fc61c6f884f())
        {
            CryptoKeyInfo storage = stream.__n5feceb66ffc86f38d952786c();
            using (EntryStreamBase str = storage.__n5feceb66ffc86f38d952786c(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2)))
            {
                using (RecordWriter3 siWriter = new RecordWriter3(str, false))
                    siWriter.WriteRecordList(al, null);
                // The entry stream is flushed and disposed before the storage is saved into mstr,
                // so the records are in the saved output.
                str.Flush();
            }
            stream.__n5feceb66ffc86f38d952786c(mstr);
        }
        return mstr;
    }

    public override IDataObject __n5feceb66ffc86f38d952786c()
    {
        MemoryStream mstr = CreateWorkbookStream();
        return new DataObject(__n7902699be42c8a8e46fbbb45(), mstr);
    }

    public override IDataObject __n5feceb66ffc86f38d952786c(IXLSRange A_0)
    {        
        // The range is ignored, and the result holds no data.
        return new DataObject();
    }
}
