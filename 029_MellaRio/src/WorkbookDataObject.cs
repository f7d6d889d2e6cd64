/*
 * Moves workbook data through Windows Forms data objects. Copying saves the workbook, with the
 * sheet from anhw(), as Excel 97 BIFF records and writes them into a storage stream inside a
 * container from the application. The container then writes into a MemoryStream, which is placed
 * under the format from __n7902699be42c8a8e46fbbb45(). Reading checks the data object for a format
 * string and opens any stream found there through the workbooks collection. The range-based
 * methods do nothing or return an empty object.
 */
using System;
using System.IO;
using System.Windows.Forms;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Parser.Biff_Records;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookDataObject : ClipboardCopier
{
    #region Constructors
    public WorkbookDataObject()
        : this(null)
    {
    }

    public WorkbookDataObject(ClipboardCopier application)
        : base((IWorkbook) null, application)
    {
        __nd4735e3a265e16eee03f5971(RecordTableEnumerator.b("", 12));
    }

    /// <param name="worksheet">Parent worksheet.</param>
    /// <param name="application">Parent application.</param>
    public WorkbookDataObject(IWorksheet worksheet, ClipboardCopier application)
        : base(worksheet, application)
    {
        __nd4735e3a265e16eee03f5971(RecordTableEnumerator.b("", 18));
    }
    #endregion

    /// <summary>
    /// Creates a new instanse of Workbook based on specified data object, which containg Excel data.
    /// </summary>
    /// <param name="data">Object, which containg Excel data.</param>
    /// <param name="workbooks">Workbooks collection.</param>
    /// <returns>Newly created workbook, or null if the data object holds no workbook data.</returns>
    protected override IWorkbook __n5feceb66ffc86f38d952786c(IDataObject data, IWorkbooks workbooks)
    {
        if (data == null)
        {
            return null;
        }

        // Each of the three null returns means no workbook: a missing data object, a missing
        // format or null content.
        if (!data.GetDataPresent(RecordTableEnumerator.b("", 18), true))
        {
            return null;
        }

        Object stream = data.GetData(RecordTableEnumerator.b("", 18), true);

        if (stream == null)
        {
            return null;
        }

        // The content is cast to Stream, so any other object type throws InvalidCastException.
        return workbooks.Open((Stream)stream, ExcelParseOptions.Default);
    }

    protected override void __n5feceb66ffc86f38d952786c(IDataObject data)
    {
        if (data == null)
        {
            throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
        }

        data.SetData(__n7902699be42c8a8e46fbbb45(), SaveWorkbookToStream());
    }

    /// <summary>
    /// Range data isn't placed on the data object.
    /// </summary>
    protected override void __n5feceb66ffc86f38d952786c(IDataObject data, IXLSRange range)
    {
    }

    private MemoryStream SaveWorkbookToStream()
    {
        XlsWorkbook wbImpl = (XlsWorkbook) anhu();
        RecordArrayList records = new RecordArrayList();
        wbImpl.SaveAsExcel97(records, (XlsWorksheet)anhw());
        // Offsets are updated after all records are collected and before they are written.
        records.UpdateBiffRecordsOffsets();
        MemoryStream stream = new MemoryStream();

        using (IStreamContainer wbStream = wbImpl.AppImplementation.__n4b227777d4dd1fc61c6f884f())
        {
            IStringList wbWriter = wbStream.__n5feceb66ffc86f38d952786c();

            using (StorageStream inner = wbWriter.__n5feceb66ffc86f38d952786c(RecordTableEnumerator.b("", 0)))
            {
                using (BiffStreamWriter encoded = new BiffStreamWriter(inner, false))
                {
                    // The writer is disposed before inner is flushed, and inner is closed before
                    // the container writes into stream.
                    encoded.WriteRecordList(records, null);
                }

                inner.Flush();
            }

            wbStream.__n5feceb66ffc86f38d952786c(stream);
        }

        return stream;
    }

    public override IDataObject __n5feceb66ffc86f38d952786c()
    {
        MemoryStream stream = SaveWorkbookToStream();
        // Each call builds a fresh stream holding the current workbook contents.
        return new DataObject(__n7902699be42c8a8e46fbbb45(), stream);
    }

    public override IDataObject __n5feceb66ffc86f38d952786c(IXLSRange range)
    {
        return new DataObject();//return empty Object
    }
}
