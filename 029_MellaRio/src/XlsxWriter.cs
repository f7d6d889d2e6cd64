/*
 * Loads a spreadsheet package into a Workbook2 by reading a fixed sequence of XML parts from an
 * archive (a RecordTable6, opened from a stream or passed in) into one shared RecordIndex that
 * every part reader fills in turn. Relations are read first, so later steps can resolve part paths
 * through the lookup they store in the index. When options.IsLocked is set, processing stops after
 * the sheet data; otherwise pages, content, rows and the selected sheets follow. The RowReader
 * built for rows is handed to every sheet reader as its value converter.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class XlsxWriter
{
    #region Fields

    Workbook2 m_workbook;
    Stream m_input;
    /// <summary>
    /// Shared state for every part reader; both constructors build it from the workbook.
    /// </summary>
    RecordIndex proxy;
    /// <summary>
    /// Set directly by the package constructor; the stream constructor leaves it null until
    /// ReadInput opens m_input.
    /// </summary>
    RecordTable6 recordEnum;
    /// <summary>
    /// Assigned by ProcessRows only when its part exists; ProcessSheets creates one if it is still
    /// null, so LoadSheet always has a converter to hand over.
    /// </summary>
    RowReader rowReader;
    ViewOptions options;
    #endregion

    #region Type initializers

    internal static void CreateFromStream(Workbook2 workbook, Stream input, ViewOptions options)
    {
        XlsxWriter fileProcessor = new XlsxWriter(workbook, input, options);
        fileProcessor.Process();
    }

    internal static void CreateFromPackage(Workbook2 workbook, RecordTable6 recordEnum, ViewOptions options)
    {
        XlsxWriter fileProcessor = new XlsxWriter(workbook, recordEnum, options);
        fileProcessor.Process();
    }

    internal XlsxWriter(Workbook2 workbook, Stream input, ViewOptions options)
    {
        m_workbook = workbook;
        m_input = input;
        proxy = new RecordIndex(workbook);
        this.options = options;
    }

    internal XlsxWriter(Workbook2 workbook, RecordTable6 enumerator, ViewOptions options)
    {
        m_workbook = workbook;
        recordEnum = enumerator;
        proxy = new RecordIndex(workbook);
        this.options = options;
    }

    #endregion

    #region Methods

    /// <summary>
    /// ReadInput must run first, because it is what creates recordEnum for the stream path.
    /// ProcessRelations must run before ProcessPages and ProcessSheets, which read
    /// proxy.GetLookup(). On the locked path the method returns early, so adae stays set and ffj is
    /// not called.
    /// </summary>
    internal void Process()
    {
        ReadInput();
        CreateContentIndex();
        ProcessRelations();
        ProcessWorkbook();
        ProcessCachedValues();
        ProcessSheetData();

        if (options.IsLocked)
            return;

        ProcessPages();
        ProcessContent();
        ProcessRows();
        ProcessSheets();

        m_workbook.adae = null;
        recordEnum.ffj();
    }

    /// <summary>
    /// The part name starts as a fixed string and is replaced by proxy.Description when that is
    /// non-null. If OpenXmlPart returns null for that name, it retries with the fixed fallback.
    /// </summary>
    private void ProcessWorkbook()
    {
        string val = RecordTableEnumerator.b("", 1);
        string fallback = RecordTableEnumerator.b("", 1);

        if (proxy.Description != null)
            val = proxy.Description;

        WorksheetReader workbook = new WorksheetReader(proxy, recordEnum);
        XmlTextReader reader = OpenXmlPart(recordEnum, val);
        if (reader == null)
            reader = OpenXmlPart(recordEnum, fallback);

        workbook.ReadSheetContent(reader);
        reader.Close();
    }

    private void ProcessCachedValues()
    {
        ArrayList pairs = proxy.Pairs;
        if (pairs.Count == 0)
            return;

        for (int i = 0; i < pairs.Count; i++)
        {
            ReportHeader header = (ReportHeader)pairs[i];
            // Captions with this prefix lose their first four characters before the paths below
            // are built.
            if (header.Caption.StartsWith(RecordTableEnumerator.b("", 1)))
                header.Caption = header.Caption.Substring(4);

            string val = RecordTableEnumerator.b("", 1) + header.Caption;
            // The relations path is derived from the caption, for example "dir/file.xml" gives
            // "xl/dir/_rels/file.xml.rels".
            string path = "xl/"
                + Path.GetDirectoryName(header.Caption)
                + "/_rels/"
                + Path.GetFileName(header.Caption)
                + ".rels";

            // Stays null when fdp returns -1 for the rels path, so CachedXmlReader then gets no
            // relations table.
            Hashtable relations = null;
            if (recordEnum.fdp(path, true) != -1)
            {
                XmlTextReader relsReader = OpenXmlPart(recordEnum, path);
                relations = XmlEntryReader.ReadTable(relsReader);
                relsReader.Close();
            }

            XmlTextReader reader = OpenXmlPart(recordEnum, val);
            CachedXmlReader cachedValues = new CachedXmlReader(proxy, relations);
            cachedValues.ReadDocument(reader);
            reader.Close();
        }
    }

    private void CreateContentIndex()
    {
        m_workbook.adae = new ContentIndex(m_workbook);
    }

    /// <summary>
    /// Every failure, including the explicit throw inside the try, surfaces as a CriteriaException
    /// with StatusCode.ErrDoc. This happens when the archive cannot be opened or the required part
    /// is missing.
    /// </summary>
    private void ReadInput()
    {
        string val = RecordTableEnumerator.b("", 19);
        try
        {
            if (recordEnum == null)
                recordEnum = RecordTable6.fdk(m_input);

            if (recordEnum.fdp(val, true) == -1)
            {
                throw new CriteriaException(StatusCode.ErrDoc,
                    RecordTableEnumerator.b("", 19));
            }
        }
        catch
        {
            throw new CriteriaException(StatusCode.ErrDoc,
                RecordTableEnumerator.b("", 19));
        }
    }

    private void ProcessSheetData()
    {
        string val = RecordTableEnumerator.b("", 15);
        SheetDataReader sheetData = new SheetDataReader(proxy);
        XmlTextReader reader = OpenXmlPart(recordEnum, val);
        sheetData.ReadSheetData(reader);
        reader.Close();
    }

    private void ProcessRelations()
    {
        string val = RecordTableEnumerator.b("", 13);
        XmlTextReader reader = OpenXmlPart(recordEnum, val);
        Hashtable hash = XmlEntryReader.ReadTable(reader);
        proxy.SetLookup(hash);
        reader.Close();
    }

    private void ProcessPages()
    {
        // Returns quietly when the lookup has no matching entry or the archive lacks the named
        // part. Unlike the other steps, the part is loaded as a whole XmlDocument.
        FilePathInfo info = XmlEntryReader.FindEntry(proxy.GetLookup(), RecordTableEnumerator.b("", 7));
        if (info == null)
            return;

        string name = RecordTableEnumerator.b("", 7) + Path.GetFileName(info.Path);
        if (recordEnum.fdp(name, true) == -1)
            return;

        ArchiveEntry entry = recordEnum.ffk(name);
        Stream stream = recordEnum.fer(entry);
        XmlDocument document = XmlHelper2.LoadXmlStream(stream);
        stream.Close();
        PageReader pageReader = new PageReader(proxy, name);
        pageReader.Load(document);
    }

    private void ProcessContent()
    {
        // The same part is read twice: sheet views first, then the worksheet. Each pass opens a
        // fresh reader because XmlTextReader only moves forward.
        string val = RecordTableEnumerator.b("", 0);
        WorksheetReader3 contentHandler = new WorksheetReader3(proxy);

        XmlTextReader reader = OpenXmlPart(recordEnum, val);
        contentHandler.ReadSheetViews(reader);
        reader.Close();

        reader = OpenXmlPart(recordEnum, val);
        contentHandler.ReadWorksheet(reader);
        reader.Close();
    }

    private void ProcessRows()
    {
        // The part is optional; when it is absent, rowReader stays null until ProcessSheets.
        string val = RecordTableEnumerator.b("", 17);
        if (recordEnum.fdp(val, true) == -1)
            return;

        rowReader = new RowReader(proxy);
        XmlTextReader reader = OpenXmlPart(recordEnum, val);
        rowReader.ReadRows(reader);
        reader.Close();
    }

    /// <summary>
    /// Each index entry is resolved through the relations lookup by its label. Only entries whose
    /// path contains the fixed substring and that pass IsSheetSelected are loaded.
    /// </summary>
    private void ProcessSheets()
    {
        if (rowReader == null)
            rowReader = new RowReader(proxy);

        Hashtable lookup = proxy.GetLookup();
        IEnumerator enumerator = proxy.GetEntries().Values.GetEnumerator();
        while (enumerator.MoveNext())
        {
            ItemIndex item = (ItemIndex)enumerator.Current;
            FilePathInfo info = (FilePathInfo)lookup[item.Label];
            string fileName = Path.GetFileName(info.Path);

            if (info.Path.IndexOf(RecordTableEnumerator.b("", 8)) != -1)
            {
                if (IsSheetSelected(item))
                    ProcessSheet(item, fileName);
            }
        }
    }

    /// <summary>
    /// Precedence: null options selects everything. Non-null Indices decides alone by Revision, so
    /// with Indices {2} only Revision 2 is loaded even if Labels lists other sheets. Otherwise a
    /// null Labels selects everything, and a non-null Labels matches names case-insensitively,
    /// skipping null entries.
    /// </summary>
    private bool IsSheetSelected(ItemIndex item)
    {
        if (options == null)
            return true;

        if (options.Indices != null)
        {
            for (int i = 0; i < options.Indices.Length; i++)
            {
                if (item.Revision == options.Indices[i])
                    return true;
            }
            return false;
        }

        if (options.Labels == null)
            return true;

        for (int i = 0; i < options.Labels.Length; i++)
        {
            string label = options.Labels[i];
            if (label != null && item.Schema.jvp().ToLower() == label.ToLower())
                return true;
        }
        return false;
    }

    private void ProcessSheet(ItemIndex item, string fileName)
    {
        LoadSheet(item, fileName);
    }

    /// <summary>
    /// Without options, sheets load with enabled set to true.
    /// </summary>
    private void LoadSheet(ItemIndex item, string fileName)
    {
        bool enabled = true;
        if (options != null)
            enabled = options.IsEnabled;

        string path = RecordTableEnumerator.b("", 2) + fileName;
        SheetPartReader sheet = new SheetPartReader(proxy, item, enabled);
        XmlTextReader reader = OpenXmlPart(recordEnum, path);
        // The converter must be set before ReadSheetElement so that cell values are converted
        // while the element is read.
        sheet.ValueConverter = rowReader;
        sheet.ReadSheetElement(reader);
        reader.Close();
    }

    /// <summary>
    /// Single entry point through which every step in this class opens a part as an XmlTextReader.
    /// </summary>
    internal static XmlTextReader OpenXmlPart(RecordTable6 recordEnum, string url)
    {
        return XmlElementSerializer.OpenXmlReader(recordEnum, url);
    }

    #endregion
}
