using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Text;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class Workbook2
{
    private const long CompoundFileSignature = -2226271756974174256L;

    private WorkbookOptions2 options;
    private MellaRio.Core.Converter.Exporting.EMF.ConverterSetting exportSettings;
    private WorkbookContext sheets;
    internal bool calculated;
    internal ContentIndex contentIndex;
    private PictureStretch exportFormat;
    private ConfigBase saveOptions;
    internal bool ColorsModified;
    private string directory;
    private DirtyTracker encryption;
    private NamedValueCollection documentProperties;
    private string subject;
    internal RecordList4 ShapeData;
    internal WriteQueue writeQueue = new WriteQueue();
    internal EntryRegistry entryRegistry = new EntryRegistry();
    private string filePath = "";
    private int blockSize = 128;
    internal ColorScheme2 colorScheme = new ColorScheme2();
    internal Session loadStage = Session.Xlsx;
    private ChangeState pendingState = ChangeState.Pending;
    private Hashtable nameIndex = new Hashtable();

    internal string MapName(string name)
    {
        string mapped = (string)Document().NameMap()[name];
        if (mapped == null)
            return name;
        return mapped;
    }

    public WorkbookOptions2 Document()
    {
        return options;
    }

    public void Document(WorkbookOptions2 value)
    {
        options = value;
    }

    public MellaRio.Core.Converter.Exporting.EMF.ConverterSetting ExportSettings()
    {
        return exportSettings;
    }

    public void ExportSettings(MellaRio.Core.Converter.Exporting.EMF.ConverterSetting value)
    {
        exportSettings = value;
    }

    public Workbook2()
    {
        ApplySession(Session.Excel97);
        options = new WorkbookOptions2(this, CellKind.General);
        sheets = new WorkbookContext(this);
    }

    public Workbook2(string fileName, Session session)
    {
        ApplySession(session);
        options = new WorkbookOptions2(this, CellKind.General);
        sheets = new WorkbookContext(this);
        LoadFromFile(fileName, new LoadOptions());
    }

    public Workbook2(string fileName)
    {
        LoadFromFile(fileName, new LoadOptions());
    }

    public Workbook2(Stream stream)
    {
        LoadFromStream(stream, new LoadOptions(), true);
    }

    public Workbook2(string fileName, LoadOptions loadOptions)
    {
        LoadFromFile(fileName, loadOptions);
    }

    public Workbook2(Stream stream, LoadOptions loadOptions)
    {
        LoadFromStream(stream, loadOptions, true);
    }

    internal void Reset()
    {
        filePath = "";
        directory = null;
        sheets.Release();
        sheets = null;
        options = new WorkbookOptions2(this, CellKind.General);
        sheets = new WorkbookContext(this);
        contentIndex = null;
        exportFormat = PictureStretch.None;
        blockSize = 128;
        DiscardChanges();
        saveOptions = null;
    }

    internal void Flush()
    {
    }

    private void ResetForSession(Session session, bool keepContent)
    {
        if (keepContent)
        {
            ApplySession(session);
            options.Reset(session, pendingState, true);
            return;
        }
        saveOptions = null;
        filePath = "";
        directory = null;
        sheets = new WorkbookContext(this);
        ApplySession(session);
        options.Reset(session, pendingState, false);
        contentIndex = null;
        colorScheme = new ColorScheme2();
        ColorsModified = false;
        DiscardChanges();
    }

    internal void CommitChanges()
    {
        WriteCells();
        if (calculated)
        {
            calculated = false;
            writeQueue.FlushQueue();
            entryRegistry.ClearAll();
        }
    }

    internal void DiscardChanges()
    {
        if (calculated)
        {
            calculated = false;
            writeQueue.FlushQueue();
            entryRegistry.ClearAll();
        }
    }

    internal void WriteCells()
    {
        if (Document().AutoRecalc())
            return;
        if (Document().IsDisposed)
            return;
        if (PendingState != ChangeState.Pending)
            return;
        for (int i = 0; i < Sheets().Count; i++)
        {
            Allocator allocator = Sheets().GetSheet(i).Context();
            IEnumerator rows = allocator.GetRowEnumerator();
            while (rows.MoveNext())
            {
                Track track = (Track)rows.Current;
                IEnumerator cells = track.GetEnumerator();
                while (cells.MoveNext())
                {
                    Cell cell = (Cell)cells.Current;
                    if (cell.IsRecord() && cell.GetRecord().Content == null)
                        Sheets().rhn().WriteFormulaToCell(cell, cell.GetRecord().Name, 0, false);
                }
            }
        }
        Document().IsDisposed = true;
    }

    private void LoadFromFile(string fileName, LoadOptions loadOptions)
    {
        options = new WorkbookOptions2(this, loadOptions.Kind);
        sheets = new WorkbookContext(this);
        Document().IsCalculated(loadOptions.IsCalculated);
        Document().AutoRecalc(loadOptions.AutoRecalc);
        Document().IsPrepared(loadOptions.IsPrepared);
        if (loadOptions.UseCulture)
            Document().Culture(loadOptions.Culture);
        if (loadOptions.UseGridSetting)
            Document().ShowGrid(loadOptions.ShowGrid);
        options.IsClosing = loadOptions.IsClosing;
        options.IsOpen = loadOptions.IsOpen;
        encryption = loadOptions.Encryption;
        Stream stream = null;
        try
        {
            stream = File.Open(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
            if (stream.Length == 0L)
                return;
            if (loadOptions.Format != FileFormat2.Auto)
            {
                LoadFromStream(stream, loadOptions, false);
            }
            else
            {
                bool recognized = false;
                int recordCode = 0;
                loadOptions.Format = SpreadsheetUtilities.DetectFileFormat(fileName, stream, out recognized, out recordCode);
                if (!recognized)
                {
                    switch (recordCode)
                    {
                        case 9:
                            throw new CriteriaException(StatusCode.UnsupportedVersion, RecordTableEnumerator.b("", 11));
                        case 521:
                            throw new CriteriaException(StatusCode.UnsupportedVersion, RecordTableEnumerator.b("", 11));
                        case 1033:
                            throw new CriteriaException(StatusCode.UnsupportedVersion, RecordTableEnumerator.b("", 11));
                        case 2057:
                            throw new CriteriaException(StatusCode.UnsupportedVersion, RecordTableEnumerator.b("", 11));
                        default:
                            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
                    }
                }
                if (loadOptions.Format != FileFormat2.Excel97)
                {
                    LoadFromStream(stream, loadOptions, false);
                }
                else
                {
                    CompoundDocument2 document = new CompoundDocument2(stream);
                    if (document.Root().FindStream(RecordTableEnumerator.b("", 11)) != null)
                    {
                        Stream decrypted = DecryptPackage(document);
                        FileFormat2 format = FileFormat2.Xlsx;
                        OpenPackage(decrypted);
                        ContentIndex index = contentIndex;
                        RecordTable6 package = index.ExportOptions.Document;
                        string partName = RecordTableEnumerator.b("", 11);
                        if (package.IndexOf(partName, true) != -1)
                            format = FileFormat2.Xlsb;
                        if (format == FileFormat2.Xlsb)
                        {
                            ResetForSession(Session.Xlsb, true);
                            contentIndex = index;
                            WorkbookPackageReader reader = new WorkbookPackageReader(this);
                            reader.LoadAllParts();
                        }
                        else
                        {
                            ResetForSession(Session.Xlsx, true);
                            if (loadOptions.UseFastReader)
                            {
                                XlsxWriter.CreateFromPackage(this, package, loadOptions.ReaderSettings);
                            }
                            else
                            {
                                contentIndex = index;
                                SessionRunner.RunSession(this);
                            }
                        }
                    }
                    else
                    {
                        if (document.Root().FindStream(RecordTableEnumerator.b("", 11)) == null
                            && document.Root().FindStream(RecordTableEnumerator.b("", 11)) != null)
                            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
                        ResetForSession(Session.Excel97, true);
                        if (loadOptions.UseFastReader)
                        {
                            SheetRecordReader3 reader = new SheetRecordReader3(this, loadOptions.ReaderSettings);
                            reader.LoadStreamContent(document);
                        }
                        else if (loadOptions.CompoundOnly)
                        {
                            RemoveUnknownStreams(document);
                            Sheets().AttachDocument(document);
                        }
                        else
                        {
                            RecordParser4 parser = new RecordParser4(this);
                            parser.ReadDocument(document);
                            Sheets().AttachDocument(document);
                        }
                    }
                }
            }
        }
        finally
        {
            if (stream != null)
                stream.Close();
        }
        SetFilePath(fileName);
    }

    private void LoadFromStream(Stream stream, LoadOptions loadOptions, bool createModel)
    {
        if (createModel)
        {
            options = new WorkbookOptions2(this, loadOptions.Kind);
            sheets = new WorkbookContext(this);
        }
        Document().IsCalculated(loadOptions.IsCalculated);
        Document().AutoRecalc(loadOptions.AutoRecalc);
        Document().IsPrepared(loadOptions.IsPrepared);
        Document().ActiveFormat(loadOptions.Kind);
        if (loadOptions.UseCulture)
            Document().Culture(loadOptions.Culture);
        if (loadOptions.UseGridSetting)
            Document().ShowGrid(loadOptions.ShowGrid);
        options.IsClosing = loadOptions.IsClosing;
        options.IsOpen = loadOptions.IsOpen;
        encryption = loadOptions.Encryption;
        if (stream.Length == 0L)
            return;
        if (loadOptions.Format == FileFormat2.Auto)
        {
            bool copied = false;
            if (!stream.CanSeek)
            {
                byte[] buffer = new byte[(int)stream.Length];
                int offset = 0;
                int read;
                do
                {
                    read = stream.Read(buffer, offset, buffer.Length - offset);
                    offset += read;
                }
                while (read > 0);
                stream = new MemoryStream(buffer);
                copied = true;
            }
            stream.Seek(0L, SeekOrigin.Begin);
            bool recognized = false;
            int recordCode = 0;
            loadOptions.Format = SpreadsheetUtilities.DetectFileFormat(null, stream, out recognized, out recordCode);
            if (recognized)
            {
                if (loadOptions.Format == FileFormat2.Xlsx)
                {
                    if (!copied)
                    {
                        MemoryStream copy = new MemoryStream();
                        SpreadsheetUtilities.CopyStreamPreservingPosition(stream, copy);
                        copy.Position = 0L;
                        stream = copy;
                    }
                    OpenPackage(stream);
                    ContentIndex index = contentIndex;
                    RecordTable6 package = index.ExportOptions.Document;
                    if (package.IndexOf(RecordTableEnumerator.b("", 2), true) != -1)
                    {
                        ResetForSession(Session.Ods, true);
                        DocumentSaver saver = new DocumentSaver(this);
                        saver.SaveDocument(package);
                        return;
                    }
                    if (package.IndexOf(RecordTableEnumerator.b("", 2), true) != -1)
                    {
                        ResetForSession(Session.Xlsb, true);
                        contentIndex = index;
                        WorkbookPackageReader reader = new WorkbookPackageReader(this);
                        reader.LoadAllParts();
                        return;
                    }
                    if (package.IndexOf(RecordTableEnumerator.b("", 2), true) != -1)
                    {
                        ResetForSession(Session.Ods, true);
                        DocumentSaver saver = new DocumentSaver(this);
                        saver.SaveDocument(package);
                        return;
                    }
                }
                else if (loadOptions.Format == FileFormat2.Excel97)
                {
                    CompoundDocument2 document = new CompoundDocument2(stream);
                    if (document.Root().FindStream(RecordTableEnumerator.b("", 2)) != null)
                    {
                        Stream decrypted = DecryptPackage(document);
                        FileFormat2 format = FileFormat2.Xlsx;
                        OpenPackage(decrypted);
                        ContentIndex index = contentIndex;
                        RecordTable6 package = index.ExportOptions.Document;
                        string partName = RecordTableEnumerator.b("", 2);
                        if (package.IndexOf(partName, true) != -1)
                            format = FileFormat2.Xlsb;
                        if (format == FileFormat2.Xlsb)
                        {
                            ResetForSession(Session.Xlsb, true);
                            contentIndex = index;
                            WorkbookPackageReader reader = new WorkbookPackageReader(this);
                            reader.LoadAllParts();
                            return;
                        }
                        ResetForSession(Session.Xlsx, true);
                        if (loadOptions.UseFastReader)
                        {
                            XlsxWriter.CreateFromPackage(this, package, loadOptions.ReaderSettings);
                            return;
                        }
                        contentIndex = index;
                        SessionRunner.RunSession(this);
                        return;
                    }
                    ResetForSession(Session.Excel97, true);
                    if (loadOptions.UseFastReader)
                    {
                        SheetRecordReader3 reader = new SheetRecordReader3(this, loadOptions.ReaderSettings);
                        reader.LoadStreamContent(document);
                        return;
                    }
                    if (loadOptions.CompoundOnly)
                    {
                        RemoveUnknownStreams(document);
                        Sheets().AttachDocument(document);
                        return;
                    }
                    RecordParser4 parser = new RecordParser4(this);
                    parser.ReadDocument(document);
                    Sheets().AttachDocument(document);
                    return;
                }
            }
        }
        FileFormat2 requested = loadOptions.Format;
        if (requested == FileFormat2.Xlsx)
        {
            ResetForSession(Session.Xlsx, true);
            BinaryReader reader = new BinaryReader(stream);
            long signature = reader.ReadInt64();
            stream.Seek(0L, SeekOrigin.Begin);
            if (signature == CompoundFileSignature)
                stream = DecryptPackage(new CompoundDocument2(stream));
            if (loadOptions.UseFastReader)
            {
                XlsxWriter.CreateFromStream(this, stream, loadOptions.ReaderSettings);
                return;
            }
            OpenPackage(stream);
            SessionRunner.RunSession(this);
            return;
        }
        switch (requested)
        {
            case FileFormat2.Ods:
            {
                ResetForSession(Session.Ods, true);
                DocumentSaver saver = new DocumentSaver(this);
                saver.SaveToStream(stream);
                return;
            }
            case FileFormat2.Xlsb:
            {
                ResetForSession(Session.Xlsb, true);
                BinaryReader reader = new BinaryReader(stream);
                long signature = reader.ReadInt64();
                stream.Seek(0L, SeekOrigin.Begin);
                if (signature == CompoundFileSignature)
                    stream = DecryptPackage(new CompoundDocument2(stream));
                OpenPackage(stream);
                WorkbookPackageReader packageReader = new WorkbookPackageReader(this);
                packageReader.LoadAllParts();
                return;
            }
            default:
            {
                ResetForSession(Session.Excel97, true);
                if (loadOptions.UseFastReader)
                {
                    CompoundDocument2 document = new CompoundDocument2(stream);
                    SheetRecordReader3 recordReader = new SheetRecordReader3(this, loadOptions.ReaderSettings);
                    recordReader.LoadStreamContent(document);
                    return;
                }
                if (loadOptions.CompoundOnly)
                {
                    CompoundDocument2 document = new CompoundDocument2(stream);
                    RemoveUnknownStreams(document);
                    Sheets().AttachDocument(document);
                    return;
                }
                RecordParser4 parser = new RecordParser4(this);
                CompoundDocument2 parsed = parser.ReadStream(stream);
                Sheets().AttachDocument(parsed);
                return;
            }
        }
    }

    private void RemoveUnknownStreams(CompoundDocument2 document)
    {
        ArrayList unknown = new ArrayList();
        foreach (string key in document.Root().Keys)
        {
            if (key != null)
            {
                if (key == RecordTableEnumerator.b("", 7))
                    continue;
                if (key == RecordTableEnumerator.b("", 7))
                    continue;
            }
            unknown.Add(key);
        }
        for (int i = 0; i < unknown.Count; i++)
            document.Root().Remove(unknown[i]);
    }

    public void Save(Stream stream, BuiltinFormat format)
    {
        ConfigBase handler = FormatResolver.CreateHandler(null, format, saveOptions);
        handler.CopyFrom(saveOptions);
        SaveWithOptions(stream, handler);
    }

    public void SaveToFile(string fileName, BuiltinFormat format)
    {
        using (FileStream stream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.None))
        {
            Save(stream, format);
        }
    }

    public void SaveWithOptions(Stream stream, ConfigBase config)
    {
        saveOptions = config;
        if (config.IsFixed)
        {
            for (int i = 0; i < Sheets().Count; i++)
            {
                Worksheet2 sheet = Sheets().GetSheet(i);
                for (int j = 0; j < sheet.Children().Count; j++)
                    sheet.Children()[j].UpdateRanges();
            }
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            Worksheet2 sheet = sheets.GetSheet(i);
            sheet.SetCount(i);
        }
        Session session = FormatResolver.MapKindToFormat(config.Host, loadStage);
        if (config is ToggleOptions)
            SetLoadStage(session, ((ToggleOptions)config).Visible);
        else
            LoadStage = session;
        switch (config.Host)
        {
            case BuiltinFormat.Xlsx:
            case BuiltinFormat.Xlsm:
            case BuiltinFormat.Xltx:
            case BuiltinFormat.Xltm:
                if (Document().ActiveSheetName() == null || Document().ActiveSheetName() == "")
                {
                    if (Document().CanSave() && Sheets().GetProtectedCount() != 0)
                        Document().ActiveSheetName(RecordTableEnumerator.b("", 12));
                }
                if (Document().ActiveSheetName() != null && Document().ActiveSheetName() != "")
                {
                    MemoryStream content = new MemoryStream();
                    WorkbookExporter.Export(this, content, session, config);
                    content.Seek(0L, SeekOrigin.Begin);
                    EncryptedContainer container = new EncryptedContainer(Document().ActiveSheetName(), blockSize);
                    MemoryStream header = container.BuildHeader();
                    content = container.Decrypt(content);
                    CompoundDocument2 document = new CompoundDocument2(WorkbookContext.StorageVersion);
                    document.Root().Put(RecordTableEnumerator.b("", 12), header);
                    document.Root().Put(RecordTableEnumerator.b("", 12), content);
                    document.Save(stream);
                }
                else
                {
                    WorkbookExporter.Export(this, stream, session, config);
                }
                if (!SaveOptions().IsLocked)
                {
                    Flush();
                    return;
                }
                Reset();
                return;
            case BuiltinFormat.Ods:
            {
                WriteCells();
                SpreadsheetWriter writer = new SpreadsheetWriter(this);
                writer.WriteToStream(stream);
                if (!SaveOptions().IsLocked)
                {
                    Flush();
                    return;
                }
                Reset();
                return;
            }
            case BuiltinFormat.Xlsb:
                if (Document().ActiveSheetName() == null || Document().ActiveSheetName() == "")
                {
                    if (Document().CanSave() && Sheets().GetProtectedCount() != 0)
                        Document().ActiveSheetName(RecordTableEnumerator.b("", 12));
                }
                if (Document().ActiveSheetName() != null && Document().ActiveSheetName() != "")
                {
                    MemoryStream content = new MemoryStream();
                    SpreadsheetPackageWriter packageWriter = new SpreadsheetPackageWriter(this, UsesCompoundStorage());
                    packageWriter.SaveToStream(content);
                    content.Seek(0L, SeekOrigin.Begin);
                    EncryptedContainer container = new EncryptedContainer(Document().ActiveSheetName(), blockSize);
                    MemoryStream header = container.BuildHeader();
                    content = container.Decrypt(content);
                    CompoundDocument2 document = new CompoundDocument2(WorkbookContext.StorageVersion);
                    document.Root().Put(RecordTableEnumerator.b("", 12), header);
                    document.Root().Put(RecordTableEnumerator.b("", 12), content);
                    document.Save(stream);
                }
                else
                {
                    SpreadsheetPackageWriter packageWriter = new SpreadsheetPackageWriter(this, UsesCompoundStorage());
                    packageWriter.SaveToStream(stream);
                }
                if (!SaveOptions().IsLocked)
                {
                    Flush();
                    return;
                }
                Reset();
                return;
            default:
                if (stream.CanSeek)
                {
                    new SpreadsheetWriter2(this).SaveDataToStream(stream);
                }
                else
                {
                    MemoryStream buffer = new MemoryStream();
                    new SpreadsheetWriter2(this).SaveDataToStream(buffer);
                    buffer.WriteTo(stream);
                }
                if (!SaveOptions().IsLocked)
                {
                    Flush();
                    return;
                }
                Reset();
                return;
        }
    }

    public WorkbookContext Sheets()
    {
        return sheets;
    }

    internal PageList SharedStrings
    {
        get { return sheets.GetSharedStrings(); }
    }

    internal CellFormat7 CreatePrintSetup()
    {
        CellFormat7 format = new CellFormat7(sheets);
        format.AttachTo(sheets, 15);
        return format;
    }

    public MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor GetCellsColor()
    {
        return new MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor(this);
    }

    public Color[] Palette
    {
        get { return options.Styles().ExtendedColors; }
    }

    internal void SetPaletteColor(Color color, int index)
    {
        if (index < 0 || index > 55)
            throw new ArgumentException(RecordTableEnumerator.b("", 8));
        options.Styles().SetExtendedColor(color, index + 8);
    }

    internal bool ContainsColor(Color color)
    {
        return options.Styles().ContainsColor(color);
    }

    public void Recalculate()
    {
        RecalculateSheets(false, null);
    }

    public void RecalculateForced(bool ignoreErrors)
    {
        RecalculateSheets(ignoreErrors, null);
    }

    internal void RecalculateSheets(bool ignoreErrors, CustomFunctionHandler formatOptions)
    {
        WriteCells();
        if (calculated)
        {
            StorageProxy2 proxy = new StorageProxy2(this);
            proxy.StoreItem(ignoreErrors, formatOptions);
            writeQueue.ExpandReferences();
            while (writeQueue.Remaining > 0)
            {
                Cell cell = writeQueue.Dequeue();
                if (cell.ValueKind2() != FillMode3.Formula || cell.Mode() == 2)
                    continue;
                try
                {
                    DocumentNode node = sheets.rhn().ParseCellFormula(cell);
                    if (node != null)
                    {
                        object value = proxy.ReadEntry(node, cell);
                        if (cell.HasData())
                            CellFormulaCodec.FillRangeValues(value, cell);
                        else
                            cell.ApplyValue(value, 2);
                    }
                }
                catch (Exception ex)
                {
                    writeQueue.Reset();
                    writeQueue.SeenItems.Clear();
                    if (!ignoreErrors)
                    {
                        string[] parts = new string[5];
                        parts[0] = ErrorLog.GetMessage(ex);
                        parts[1] = RecordTableEnumerator.b("", 1);
                        parts[2] = cell.Address();
                        parts[3] = RecordTableEnumerator.b("", 1);
                        parts[4] = cell.Context().Document().SheetName();
                        throw new CriteriaException(StatusCode.CalculationError, string.Concat(parts));
                    }
                }
            }
            writeQueue.Reset();
            calculated = true;
            proxy.Commit();
            return;
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            CellRunList blocks = sheets.GetSheet(i).Context().Cells();
            for (int j = 0; j < blocks.Count; j++)
            {
                Track track = blocks.GetBlock(j);
                for (int k = 0; k < track.Count(); k++)
                {
                    Cell cell = track.GetEvent(k);
                    if (cell.IsRecord())
                        cell.SetMode(0);
                }
            }
        }
        StorageProxy2 storage = new StorageProxy2(this);
        storage.StoreItem(ignoreErrors, formatOptions);
        for (int i = 0; i < sheets.Count; i++)
        {
            CellRunList blocks = sheets.GetSheet(i).Context().Cells();
            for (int j = 0; j < blocks.Count; j++)
            {
                Track track = blocks.GetBlock(j);
                for (int k = 0; k < track.Count(); k++)
                {
                    Cell cell = track.GetEvent(k);
                    if (cell.ValueKind2() != FillMode3.Formula || cell.Mode() == 2)
                        continue;
                    try
                    {
                        storage.LoadItem(cell);
                    }
                    catch (RecordParseException)
                    {
                        storage.Clear();
                    }
                    catch (Exception ex)
                    {
                        if (!ignoreErrors)
                        {
                            string[] parts = new string[5];
                            parts[0] = ErrorLog.GetMessage(ex);
                            parts[1] = RecordTableEnumerator.b("", 1);
                            parts[2] = cell.Address();
                            parts[3] = RecordTableEnumerator.b("", 1);
                            parts[4] = sheets.GetSheet(i).SheetName();
                            throw new CriteriaException(StatusCode.CalculationError, string.Concat(parts));
                        }
                    }
                }
            }
        }
        if (options.IsBusy())
        {
            calculated = true;
            return;
        }
    }

#if MELLARIO_RANGEFORMATTER_TREE // the IRangeFormatter/Node calc tree over FormulaEvaluationCell: reached by no built path
    internal void ValidateCells(bool markDirty, FormatOptions formatOptions)
    {
        FormulaEvaluationCell formulaCell = new FormulaEvaluationCell(this);
        formulaCell.Options = formatOptions;
        formulaCell.IsDirty = markDirty;
        for (int i = 0; i < sheets.Count; i++)
        {
            CellRunList blocks = sheets.GetSheet(i).Context().Cells();
            for (int j = 0; j < blocks.Count; j++)
            {
                Track track = blocks.GetBlock(j);
                for (int k = 0; k < track.Count(); k++)
                {
                    Cell cell = track.GetEvent(k);
                    if (!cell.IsRecord())
                        continue;
                    if (!cell.Commit(formulaCell))
                        continue;
                    try
                    {
                        cell.WriteRecord(formulaCell);
                    }
                    catch (RecordParseException)
                    {
                        formulaCell.UnwindFrames();
                    }
                }
            }
            formulaCell.PurgeEntries(i);
        }
    }
#endif

    internal CellFormat7 PageLayout
    {
        get { return sheets.GetPageLayout(); }
        set { sheets.SetPageLayout(value); }
    }

    internal bool IsFormula(string text)
    {
        if (text == null)
            return false;
        if (text.Length < 2)
            return false;
        if (text[0] != '=')
            return false;
        text = text.Substring(1);
        FormulaNode node = new FormulaNode(sheets);
        node.isValid = true;
        bool result;
        try
        {
            node.Parse(text.ToUpper());
            node.ValidateTree();
            result = node.isValid;
        }
        catch
        {
            result = false;
        }
        return result;
    }

    internal bool UsesCompoundStorage()
    {
        if (sheets.GetCompoundDocument() != null
            && sheets.GetCompoundDocument().Root().Contains((object)RecordTableEnumerator.b("", 4))
            && sheets.HasProject()
            && !sheets.IsProjectRemoved())
            return true;
        if (contentIndex == null)
            return false;
        if (contentIndex.ActivePath == null)
            return false;
        return true;
    }

    internal bool HasBinaryData
    {
        get
        {
            if (sheets.GetCompoundDocument() != null
                && sheets.GetCompoundDocument().Root().Contains((object)RecordTableEnumerator.b("", 18)))
                return true;
            if (contentIndex == null)
                return false;
            if (contentIndex.ActivePath == null)
                return false;
            return true;
        }
    }

    internal bool HasExternalLinks
    {
        get
        {
            if (contentIndex != null)
                return contentIndex.IsUpdating;
            if (Sheets().GetCompoundDocument() == null)
                return false;
            return Sheets().GetCompoundDocument().Root().ContainsKey((object)RecordTableEnumerator.b("", 6));
        }
    }

    // called by nothing built; the workbook options keep no storage flag (UsesStorage())
#if MELLARIO_RECORDENUMERATOR_UNUSED
    internal bool IsCompatible
    {
        get
        {
            RecordEnumerator enumerator = new RecordEnumerator(this);
            return enumerator.HasMoreRecords;
        }
    }
#endif

    public string FilePath()
    {
        return filePath;
    }

    public void FilePath(string value)
    {
        SetFilePath(value);
    }

    private void SetFilePath(string fileName)
    {
        filePath = fileName;
        directory = Path.GetDirectoryName(fileName);
        if (directory != null)
            directory += RecordTableEnumerator.b("", 6);
    }

    internal void OpenPackage(Stream stream)
    {
        contentIndex = new ContentIndex(this);
        contentIndex.ExportOptions = new EmbeddedStreamReader();
        contentIndex.ExportOptions.LoadFromStream(stream);
    }

    internal PictureStretch ExportFormat()
    {
        return exportFormat;
    }

    internal void ExportFormat(PictureStretch value)
    {
        exportFormat = value;
    }

    internal int BlockSize
    {
        get { return blockSize; }
        set { blockSize = value; }
    }

    internal ConfigBase Serializer()
    {
        return saveOptions;
    }

    internal ConfigBase SaveOptions()
    {
        if (saveOptions == null)
            saveOptions = new ConfigBase();
        return saveOptions;
    }

    internal void SaveOptions(ConfigBase value)
    {
        saveOptions = value;
    }

    internal bool ColorsModified2
    {
        get { return ColorsModified; }
    }

    public Color GetColor(ResultKind kind)
    {
        return colorScheme.GetColor((int)kind);
    }

    public void SetColor(ResultKind kind, Color color)
    {
        colorScheme.Colors[(int)kind].SetColor(color);
        ColorsModified = true;
    }

    public string PaletteName
    {
        get { return colorScheme.Name; }
    }

    public void ReplacePalette(string name, Color[] colors)
    {
        colorScheme = new ColorScheme2(name, colors);
        ColorsModified = true;
    }

    internal string Directory
    {
        get { return directory; }
        set { directory = value; }
    }

    public bool HasCustomStyles()
    {
        for (int i = 0; i < Sheets().GetHyperlinks().Count; i++)
        {
            Hyperlink3 link = Sheets().GetHyperlinks().GetItem(i);
            RecordKind2 kind = link.Kind();
            if (kind == RecordKind2.External)
                return true;
        }
        return false;
    }

    public void MergeSheets(Workbook2[] workbooks)
    {
        if (!HasCustomStyles())
            return;
        CommitChanges();
        for (int i = 0; i < Sheets().GetHyperlinks().Count; i++)
        {
            Hyperlink3 link = Sheets().GetHyperlinks().GetItem(i);
            RecordKind2 kind = link.Kind();
            if (kind != RecordKind2.External)
                continue;
            string path = link.FormatAddress(this);
            if (!File.Exists(path))
                continue;
            Workbook2 source = null;
            if (workbooks != null)
            {
                for (int j = 0; j < workbooks.Length; j++)
                {
                    Workbook2 candidate = workbooks[j];
                    if (candidate.FilePath().ToUpper() == path.ToUpper())
                    {
                        source = candidate;
                        break;
                    }
                }
            }
            if (source == null)
            {
                LoadOptions loadOptions = new LoadOptions();
                loadOptions.UseFastReader = true;
                loadOptions.ReaderSettings.IsEnabled = false;
                source = new Workbook2(path, loadOptions);
            }
            ArrayList details = link.Details();
            if (details != null)
                details.Clear();
            if (link.SubAddresses() == null)
            {
                link.SubAddresses(new string[source.Sheets().Count]);
                for (int j = 0; j < source.Sheets().Count; j++)
                    link.SubAddresses()[j] = source.Sheets().GetSheet(j).SheetName();
                for (int j = 0; j < link.Entries().Count; j++)
                {
                    CellRecord3 entry = (CellRecord3)link.Entries()[j];
                    string name = entry.Text();
                    if (entry.ShortIndex() != 0)
                        name = source.Sheets().GetSheet(entry.ShortIndex() - 1).SheetName() + RecordTableEnumerator.b("", 15) + name;
                    CellRecord match = source.Sheets().GetNamedRanges().FindByName(name);
                    if (match != null && match.Formula() != null)
                        entry.SetFormula(Sheets(), match.Formula());
                    if (entry.Data() != null)
                        SerializerDispatch.WriteValue(entry.Data(), -1, -1, source.Sheets(), source.Sheets(), 0, link, true, this);
                }
                continue;
            }
            string[] oldNames = link.SubAddresses();
            link.SubAddresses(new string[source.Sheets().Count]);
            for (int j = 0; j < source.Sheets().Count; j++)
                link.SubAddresses()[j] = source.Sheets().GetSheet(j).SheetName();
            Hashtable sheetMap = new Hashtable();
            for (int j = 0; j < oldNames.Length; j++)
            {
                string oldName = oldNames[j].ToUpper();
                for (int k = 0; k < source.Sheets().Count; k++)
                {
                    if (source.Sheets().GetSheet(k).SheetName().ToUpper() == oldName)
                    {
                        sheetMap.Add((object)j, (object)k);
                        break;
                    }
                }
            }
            Sheets().ExternSheets().RemapSheets(i, sheetMap);
            for (int j = 0; j < link.Entries().Count; j++)
            {
                CellRecord3 entry = (CellRecord3)link.Entries()[j];
                string name = entry.Text();
                if (entry.ShortIndex() != 0)
                    name = source.Sheets().GetSheet(entry.ShortIndex() - 1).SheetName() + RecordTableEnumerator.b("", 15) + name;
                CellRecord match = source.Sheets().GetNamedRanges().FindByName(name);
                if (match != null && match.Formula() != null)
                    entry.SetFormula(Sheets(), match.Formula());
                if (entry.Data() != null)
                    SerializerDispatch.WriteValue(entry.Data(), -1, -1, source.Sheets(), source.Sheets(), 0, link, true, this);
            }
            for (int j = 0; j < sheets.Count; j++)
            {
                Allocator allocator = sheets.GetSheet(j).Context();
                for (int k = 0; k < allocator.Cells().Count; k++)
                {
                    Track track = allocator.Cells().GetBlock(k);
                    for (int m = 0; m < track.Count(); m++)
                    {
                        Cell cell = track.GetEvent(m);
                        if (!cell.IsRecord())
                            continue;
                        Entry2 record = cell.GetRecord();
                        SerializerDispatch.WriteValue(record.Content, -1, -1, sheets, source.Sheets(), i, link, false, this);
                        if (record.Handle != null)
                            SerializerDispatch.WriteValue(record.Handle.Data, -1, -1, sheets, source.Sheets(), i, link, false, this);
                    }
                }
                ShapeCollection2 shapes = sheets.GetSheet(j).Children();
                for (int k = 0; k < shapes.Count; k++)
                {
                    SheetContext shape = shapes[k];
                    for (int m = 0; m < shape.Records.Count; m++)
                    {
                        FormulaBase formula = shape.Records.GetItem(m).Formula();
                        if (formula == null)
                            continue;
                        byte[] data = formula.Data;
                        if (data == null)
                            continue;
                        if (!SerializerDispatch.IsValid(data, -1, -1, sheets))
                            continue;
                        SerializerDispatch.WriteValue(data, -1, -1, sheets, source.Sheets(), i, link, false, this);
                    }
                }
            }
            for (int j = 0; j < sheets.GetNamedRanges().Count; j++)
            {
                CellRecord name = sheets.GetNamedRanges().GetItem(j);
                if (name.Data() != null)
                    SerializerDispatch.WriteValue(name.Data(), -1, -1, sheets, source.Sheets(), i, link, false, this);
            }
        }
    }

    internal PropertyRegistry Styles
    {
        get { return Sheets().ria(); }
    }

    internal DefinedNameCollection2 Themes
    {
        get { return Sheets().GetCustomProperties(); }
    }

    internal Session LoadStage
    {
        get { return loadStage; }
        set
        {
            loadStage = value;
            ChangeState state = ResolveState(value, pendingState, true);
            if (state != pendingState)
                ChangeEncoding(pendingState, state);
            pendingState = state;
        }
    }

    internal void SetLoadStage(Session session, bool convertText)
    {
        loadStage = session;
        ChangeState state = ResolveState(session, pendingState, convertText);
        if (state != pendingState)
            ChangeEncoding(pendingState, state);
        pendingState = state;
    }

    internal void UpdateLoadStage(Session session)
    {
        loadStage = session;
        ChangeState state = ResolveState(session, pendingState, true);
        pendingState = state;
    }

    internal ChangeState PendingState
    {
        get { return pendingState; }
        set
        {
            if (value != pendingState)
                ChangeEncoding(pendingState, value);
            pendingState = value;
        }
    }

    private void ApplySession(Session session)
    {
        loadStage = session;
        pendingState = ResolveState(session, pendingState, true);
    }

    private static ChangeState ResolveState(Session session, ChangeState current, bool convertText)
    {
        switch (session)
        {
            case Session.Excel2:
            case Session.Excel3:
            case Session.Excel4:
            case Session.Excel97:
                return ChangeState.Legacy;
            case Session.Xlsx:
            case Session.Xlsm:
            case Session.Xltx:
            case Session.Xltm:
            case Session.Xlsb:
                return ChangeState.Pending;
            case Session.Csv:
            case Session.Text:
                if (!convertText)
                    return current;
                return ChangeState.Legacy;
            case Session.Html:
            case Session.Pdf:
            case Session.Xps:
            case Session.Ods:
                return current;
            default:
                return current;
        }
    }

    internal bool IsPending
    {
        get { return pendingState == ChangeState.Pending; }
    }

    internal bool IsPendingState()
    {
        return pendingState == ChangeState.Pending;
    }

    private void ChangeEncoding(ChangeState from, ChangeState to)
    {
        switch (from)
        {
            case ChangeState.Legacy:
                if (to == ChangeState.Pending)
                    ConvertToPending();
                return;
            case ChangeState.Pending:
                if (to == ChangeState.Legacy)
                    ConvertToLegacy();
                return;
        }
    }

    private void ConvertToPending()
    {
        sheets.Cache = null;
        NamedRangeCollection names = sheets.GetNamedRanges();
        for (int i = 0; i < names.Count; i++)
        {
            CellRecord name = names.GetItem(i);
            byte[] data = name.Data();
            if (data != null && data.Length > 2)
                name.Data(RecordSerializer2.EncodeBlock(data, -1, 0, 0, true));
        }
        foreach (Hyperlink3 link in sheets.GetHyperlinks())
        {
            if (link.Entries() != null && link.Entries().Count > 0)
            {
                for (int j = 0; j < link.Entries().Count; j++)
                {
                    CellRecord3 entry = (CellRecord3)link.Entries()[j];
                    RecordSerializer2.InsertPadding(entry);
                }
            }
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            Worksheet2 sheet = sheets.GetSheet(i);
            if (sheet.PrintMode() == BoundSheetType.Chart)
            {
                SheetContext chart = sheet.Children()[0];
                chart.EncodeParsedData();
                continue;
            }
            if (sheet.CurrentSorting() != null && sheet.CurrentSorting().Count > 0)
                sheet.Sorting().PrepareShapeData();
            Allocator allocator = sheet.Context();
            foreach (Track track in allocator.Cells())
            {
                foreach (Cell cell in track.Events())
                {
                    if (!cell.IsRecord())
                        continue;
                    byte[] data = cell.RawData();
                    if (data == null)
                        continue;
                    cell.RawData(RecordSerializer2.EncodeBlock(data, -1, cell.Row(), cell.Column(), false));
                    if (cell.GetRecord().Handle != null)
                    {
                        data = cell.GetRecord().Handle.Data;
                        cell.GetRecord().Handle.Data = RecordSerializer2.EncodeBlock(data, -1, cell.Row(), cell.Column(), false);
                    }
                }
            }
            CellRangeCollection3 ranges = sheet.Rows2();
            for (int j = 0; j < ranges.Count; j++)
            {
                SharedFormula formula = ranges[j];
                int firstRow;
                int firstColumn;
                formula.GetRangeBounds(out firstRow, out firstColumn);
                if (formula.TextBytes != null)
                    formula.TextBytes = RecordSerializer2.EncodeBlock(formula.TextBytes, 0, firstRow, firstColumn, true);
                if (formula.FormulaBytes != null)
                    formula.FormulaBytes = RecordSerializer2.EncodeBlock(formula.FormulaBytes, 0, firstRow, firstColumn, true);
            }
            RowCollection subtotals = sheet.Subtotals;
            if (subtotals != null && subtotals.Count > 0)
            {
                for (int j = 0; j < subtotals.Count; j++)
                {
                    RecordTable table = subtotals[j];
                    table.UpdateRecords(true);
                }
            }
            ElementCollection conditions = sheet.Conditions();
            if (conditions.Count > 0)
                conditions.Normalize();
        }
    }

    private void ConvertToLegacy()
    {
        sheets.Cache = null;
        WriteCells();
        NamedRangeCollection names = sheets.GetNamedRanges();
        for (int i = 0; i < names.Count; i++)
        {
            CellRecord name = names.GetItem(i);
            byte[] data = name.Data();
            if (data != null && data.Length > 2)
                name.Data(StreamEncoder.EncodeRecords(data, -1));
        }
        foreach (Hyperlink3 link in sheets.GetHyperlinks())
        {
            if (link.Entries() != null && link.Entries().Count > 0)
            {
                for (int j = 0; j < link.Entries().Count; j++)
                {
                    CellRecord3 entry = (CellRecord3)link.Entries()[j];
                    StreamEncoder.StripSubHeader(entry);
                }
            }
        }
        for (int i = 0; i < sheets.Count; i++)
        {
            Worksheet2 sheet = sheets.GetSheet(i);
            if (sheet.PrintMode() == BoundSheetType.Chart)
            {
                SheetContext chart = sheet.Children()[0];
                chart.EncodeBuiltData();
                continue;
            }
            if (sheet.CurrentSorting() != null && sheet.CurrentSorting().Count > 0)
                sheet.CurrentSorting().EncodeShapeData();
            Allocator allocator = sheet.Context();
            foreach (Track track in allocator.Cells())
            {
                foreach (Cell cell in track.Events())
                {
                    if (!cell.IsRecord())
                        continue;
                    byte[] data = cell.RawData();
                    if (data == null)
                        continue;
                    cell.RawData(StreamEncoder.EncodeRecords(data, -1));
                    if (cell.GetRecord().Handle != null)
                    {
                        data = cell.GetRecord().Handle.Data;
                        cell.GetRecord().Handle.Data = StreamEncoder.EncodeRecords(data, -1);
                    }
                }
            }
            CellRangeCollection3 ranges = sheet.Rows2();
            for (int j = 0; j < ranges.Count; j++)
            {
                SharedFormula formula = ranges[j];
                int firstRow;
                int firstColumn;
                formula.GetRangeBounds(out firstRow, out firstColumn);
                if (formula.TextBytes != null)
                    formula.TextBytes = StreamEncoder.EncodeRecords(formula.TextBytes, 0);
                if (formula.FormulaBytes != null)
                    formula.FormulaBytes = StreamEncoder.EncodeRecords(formula.FormulaBytes, 0);
            }
            RowCollection subtotals = sheet.Subtotals;
            if (subtotals != null && subtotals.Count > 0)
            {
                for (int j = 0; j < subtotals.Count; j++)
                {
                    RecordTable table = subtotals[j];
                    table.UpdateRecords(false);
                }
            }
            ElementCollection conditions = sheet.Conditions();
            if (conditions.Count > 0)
                conditions.NormalizeAll();
        }
    }

    private Stream DecryptStandard(CompoundDocument2 document, byte[] info)
    {
        int offset = 8;
        if (info.Length < offset + 28)
            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
        int length = BitConverter.ToInt32(info, offset);
        uint headerFlags = BitConverter.ToUInt32(info, offset + 12);
        uint keyBits = BitConverter.ToUInt32(info, offset + 16);
        uint providerKind = BitConverter.ToUInt32(info, offset + 24);
        if (length < 0 || 12L + length + 4L > info.Length)
            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
        offset = 12 + length;
        length = BitConverter.ToInt32(info, offset);
        offset += 4;
        if (length < 0 || offset + 2L * length + 4L > info.Length)
            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
        byte[] salt = new byte[length];
        byte[] verifier = new byte[length];
        Array.Copy(info, offset, salt, 0, length);
        offset += length;
        Array.Copy(info, offset, verifier, 0, length);
        offset += length;
        offset += 4;
        byte[] verifierHash = new byte[info.Length - offset];
        Array.Copy(info, offset, verifierHash, 0, verifierHash.Length);
        Stream result;
        try
        {
            string password = Document().ActiveSheetName();
            if (password == null || password == "")
                password = RecordTableEnumerator.b("", 19);
            EncryptedContainer container = new EncryptedContainer(password, salt, verifier, verifierHash, "", providerKind, 0u, keyBits, headerFlags);
            if (!container.VerifyPassword())
                throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("", 19));
            result = container.Encrypt(document.Root().FindStream(RecordTableEnumerator.b("", 19)));
        }
        catch
        {
            if (Document().ActiveSheetName() == null || Document().ActiveSheetName() == "")
                throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("", 19));
            throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("", 19));
        }
        return result;
    }

    private Stream DecryptPackage(CompoundDocument2 document)
    {
        MemoryStream infoStream = document.Root().FindStream(RecordTableEnumerator.b("", 5));
        byte[] info = new byte[(int)infoStream.Length];
        infoStream.Read(info, 0, info.Length);
        if (info.Length < 4)
            throw new CriteriaException(StatusCode.UnsupportedFormat, RecordTableEnumerator.b("", 11));
        if (info[0] != 4 || info[2] != 4)
            return DecryptStandard(document, info);
        string password = RecordTableEnumerator.b("", 5);
        if (Document().ActiveSheetName() != null && Document().ActiveSheetName() != "")
            password = Document().ActiveSheetName();
        EncryptedPackageReader reader = new EncryptedPackageReader(document, info, Encoding.Unicode.GetBytes(password));
        if (!reader.VerifyKey())
            throw new CriteriaException(StatusCode.InvalidPassword, RecordTableEnumerator.b("", 5));
        return reader.OpenDecryptedStream();
    }

    internal void CheckEncryption()
    {
        if (encryption != null && encryption.isDirty)
            throw new CriteriaException(StatusCode.DocumentLocked, RecordTableEnumerator.b("", 14));
    }

    public DirtyTracker Encryption
    {
        get { return encryption; }
        set { encryption = value; }
    }

    public NamedValueCollection DocumentProperties()
    {
        if (documentProperties == null)
            documentProperties = new NamedValueCollection();
        return documentProperties;
    }

    public string Subject
    {
        get { return subject; }
        set { subject = value; }
    }

    public void AddChart(string xml, string sheetName, int row, int column)
    {
        ShapeData = new RecordList4();
        RecordList4 list = ShapeData;
        string header = EnumTextConverter2.BuildRecordHeader(xml, list);
        list.Items.Add(header);
        ConditionalFormatInfo info = new ConditionalFormatInfo();
        info.Priority = Sheets().GetConditionalFormats().Count + 1;
        Sheets().GetConditionalFormats().Priorities.Add(EnumTextConverter2.WrapValue(Sheets().GetConditionalFormats().Count + 1));
        Sheets().GetConditionalFormats().Name = "";
        info.Suffix = string.Concat(RecordTableEnumerator.b("", 8), Sheets().GetConditionalFormats().Count + 1);
        info.style = new TextContainer();
        info.style.IsEnabled = true;
        Sheets().GetConditionalFormats().Add(info);
        Worksheet2 sheet = Sheets().FindSheet(sheetName);
        SheetRegion region = new SheetRegion(sheet.GetRegions());
        region.SetDisplayName(RecordTableEnumerator.b("", 8));
        sheet.GetRegions().Add(region);
        region.SetCells(new TextItemCollection(region));
        XmlPathIndexer.LoadSheetFromXml(info, xml, sheet, region, row, column);
    }

    internal Hashtable NameIndex()
    {
        return nameIndex;
    }
}
