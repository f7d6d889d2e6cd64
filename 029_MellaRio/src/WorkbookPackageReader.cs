using System.Collections;
using MellaRio.Core.Spreadsheet.Collections;

internal class WorkbookPackageReader
{
    internal Workbook2 Workbook;
    internal RecordIndex Model;
    internal RecordTable6 Archive;

    internal static System.Xml.XmlTextReader OpenPartReader(RecordTable6 archive, string path)
    {
        return XmlElementSerializer.OpenXmlReader(archive, path);
    }

    internal static BinaryBufferReader ReadPartBytes(RecordTable6 archive, string path)
    {
        ArchiveEntry entry = archive.ffk(path);
        if (entry == null)
        {
            return null;
        }

        System.IO.Stream stream = archive.fer(entry);
        byte[] data = new byte[(int)entry.fjb()];
        stream.Read(data, 0, data.Length);
        try
        {
            stream.Close();
        }
        catch
        {
        }

        return new BinaryBufferReader(data);
    }

    internal WorkbookPackageReader(Workbook2 workbook)
    {
        Workbook = workbook;
        Model = new RecordIndex(workbook);
        Archive = workbook.adae.gll.lgx;
    }

    internal byte[] ReadPrefixedBytes(BinaryBufferReader reader)
    {
        int length = reader.ReadVarUInt();
        return reader.ReadBytes(length);
    }

    internal void LoadFile(string path)
    {
        System.IO.FileStream stream = System.IO.File.OpenRead(path);
        LoadAllParts();
        try
        {
            if (stream != null)
            {
                stream.Close();
            }
        }
        catch
        {
        }
    }

    internal void LoadAllParts()
    {
        System.Xml.XmlTextReader reader = null;
        try
        {
            string workbookPath = RecordTableEnumerator.b("", 2);
            bool found;
            try
            {
                found = Archive.fdp(workbookPath, true) != -1;
            }
            catch
            {
                throw new CriteriaException(StatusCode.PartNotFound, RecordTableEnumerator.b("", 2));
            }

            if (!found)
            {
                throw new CriteriaException(StatusCode.PartNotFound, RecordTableEnumerator.b("", 2));
            }

            string relationsPath = RecordTableEnumerator.b("", 2);
            reader = OpenPartReader(Archive, relationsPath);
            Model.LookupTable = XmlEntryReader.ReadTable(reader);
            reader.Close();
            Model.WriteItems(Workbook.adae.glu.DefinedNames);
            SheetLoader sheetLoader = new SheetLoader(this);
            sheetLoader.ReadSheet(ReadPartBytes(Archive, workbookPath), Archive);
            ReadPackageEntries(Archive);
            LoadRelatedDocument(Archive);

            string recordsPath = RecordTableEnumerator.b("", 2);
            WorksheetReader4 worksheetReader = new WorksheetReader4(Model);
            reader = OpenPartReader(Archive, recordsPath);
            worksheetReader.ReadRecordElements(reader);
            reader.Close();

            string sheetContentPath = RecordTableEnumerator.b("", 2);
            if (Archive.fdp(sheetContentPath, false) != -1)
            {
                SheetReader sheetReader = new SheetReader(Model);
                reader = OpenPartReader(Archive, sheetContentPath);
                sheetReader.ReadSheetContent(reader);
                reader.Close();
            }

            string elementsPath = RecordTableEnumerator.b("", 2);
            if (Archive.fdp(elementsPath, false) != -1)
            {
                ElementReader elementReader = new ElementReader(Model);
                reader = OpenPartReader(Archive, elementsPath);
                elementReader.ReadElements(reader);
                reader.Close();
            }

            string formatsPath = RecordTableEnumerator.b("", 2);
            SheetRecordReader recordReader = new SheetRecordReader(this);
            recordReader.ReadRecords(ReadPartBytes(Archive, formatsPath));

            string namesPath = RecordTableEnumerator.b("", 2);
            if (Archive.fdp(namesPath, false) != -1)
            {
                DecodeRecordStream(ReadPartBytes(Archive, namesPath));
            }

            CollectPartPairs(Archive);
            LoadWorksheetParts(Archive);
            Workbook.adae.ScanFiles();
            LoadEmbeddedCharts();
            LinkRangeRecords();
        }
        finally
        {
            if (reader != null)
            {
                reader.Close();
            }

            Workbook.adae.gll.Release();
        }
    }

    private void LinkRangeRecords()
    {
        for (int sheetIndex = 0; sheetIndex < Workbook.Sheets().Count; sheetIndex++)
        {
            Worksheet2 sheet = Workbook.Sheets().rgm(sheetIndex);
            if (sheet.Colors == null || sheet.Colors.Count <= 0)
            {
                continue;
            }

            for (int rangeIndex = 0; rangeIndex < sheet.Colors.Count; rangeIndex++)
            {
                CellRangeScanner scanner = sheet.Colors.roc(rangeIndex);
                scanner.Data = Model.Context.Sheets().PivotCaches().FindEntryById(scanner.Slot);
                if (scanner.Data == null || scanner.Data.ajng == null)
                {
                    continue;
                }

                for (int recordIndex = 0; recordIndex < scanner.Data.ajng.Count; recordIndex++)
                {
                    scanner.Cells().anyq(recordIndex).sxCache = (SheetRecord)scanner.Data.ajng[recordIndex];
                }

                UpdateRangeFormulas(scanner);
            }
        }
    }

    private void UpdateRangeFormulas(CellRangeScanner scanner)
    {
        for (int fieldIndex = 0; fieldIndex < scanner.Cells().anyp(); fieldIndex++)
        {
            PivotField2 field = scanner.Cells().anyq(fieldIndex);
            if (!field.HasChecked() || scanner.Data.Items == null)
            {
                continue;
            }

            EntryList2 formulas = scanner.Data.Items;
            for (int formulaIndex = 0; formulaIndex < formulas.Count; formulaIndex++)
            {
                FormulaCell4 cell = formulas[formulaIndex];
                CellFormat6 format = (CellFormat6)cell.Tokens.aluz[0];
                if (format.Span() != field.index)
                {
                    continue;
                }

                if (field.kind == MellaRio.AxisTypes.Column)
                {
                    format.Packed = 2;
                }
                else if (field.kind == MellaRio.AxisTypes.Page)
                {
                    format.Packed = 4;
                }
                else if (field.kind == MellaRio.AxisTypes.Data)
                {
                    format.Packed = 8;
                }

                cell.SetFormula(cell.SheetIndex, cell.GetText());
            }
        }
    }

    private void LoadEmbeddedCharts()
    {
        Hashtable lookup = Model.GetLookup();
        ArrayList items = Model.Items;
        for (int index = 0; index < items.Count; index++)
        {
            LookupEntry entry = (LookupEntry)items[index];
            if (!lookup.ContainsKey(entry.Target))
            {
                throw new CriteriaException(StatusCode.InvalidRelationship, RecordTableEnumerator.b("", 9) + entry.Target + RecordTableEnumerator.b("", 9));
            }

            FilePathInfo info = (FilePathInfo)lookup[entry.Target];
            string fileName = System.IO.Path.GetFileName(info.Path);
            EmbeddedChartLoader loader = new EmbeddedChartLoader(this, Model, info.Path, entry.Name, Archive, fileName);
            Hashtable relations = LoadChartRelationships(fileName);
            string chartPath = RecordTableEnumerator.b("", 9) + fileName;
            loader.ReadRecord(ReadPartBytes(Archive, chartPath));
            loader.CurrentRecord.Lookup = relations;
            loader.ExportExternalLink();
        }
    }

    private Hashtable LoadChartRelationships(string fileName)
    {
        string path = RecordTableEnumerator.b("", 17) + fileName + RecordTableEnumerator.b("", 17);
        if (Archive.fdp(path, true) != -1)
        {
            System.Xml.XmlTextReader reader = PackageLoader.OpenXmlReader(Archive, path);
            Hashtable relations = XmlEntryReader.ReadTable(reader);
            Model.Aliases = relations;
            reader.Close();
        }

        return Model.Aliases;
    }

    private void LoadRelatedDocument(RecordTable6 archive)
    {
        FilePathInfo info = XmlEntryReader.FindEntry(Model.GetLookup(), RecordTableEnumerator.b("", 6));
        if (info == null)
        {
            Workbook.adae.glp = false;
            return;
        }

        string path = RecordTableEnumerator.b("", 6) + System.IO.Path.GetFileName(info.Path);
        Workbook.adae.glr = path;
        if (archive.fdp(path, true) == -1)
        {
            return;
        }

        Workbook.adae.glp = true;
        ArchiveEntry entry = archive.ffk(path);
        System.IO.Stream stream = archive.fer(entry);
        System.Xml.XmlDocument document = XmlHelper2.LoadXmlStream(stream);
        stream.Close();
        PageReader pageReader = new PageReader(Model, path);
        pageReader.Load(document);
    }

    private void CollectPartPairs(RecordTable6 archive)
    {
        IEnumerator entries = archive.GetEnumerator();
        while (entries.MoveNext())
        {
            ArchiveEntry entry = (ArchiveEntry)entries.Current;
            if (entry.fkd())
            {
                continue;
            }

            string fullName = entry.fjn();
            string folder = EnumTextConverter2.StripLastSegment(fullName);
            if (fullName.EndsWith(RecordTableEnumerator.b("", 1)) || fullName.EndsWith(RecordTableEnumerator.b("", 1)))
            {
                continue;
            }

            if (!folder.Equals(RecordTableEnumerator.b("", 1))
                && !folder.Equals(RecordTableEnumerator.b("", 1))
                && !folder.Equals(RecordTableEnumerator.b("", 1))
                && !folder.Equals(RecordTableEnumerator.b("", 1)))
            {
                continue;
            }

            FilePair pair = new FilePair();
            pair.Second = fullName;
            pair.First = folder;
            string relationsPath = EnumTextConverter2.WrapLastSegment(fullName);
            if (archive.fdp(relationsPath, true) != -1)
            {
                System.Xml.XmlTextReader reader = OpenPartReader(archive, relationsPath);
                pair.Items = XmlEntryReader.ReadList(reader);
                reader.Close();
            }

            Workbook.adae.glw.Add(pair);
        }
    }

    private void ReadPackageEntries(RecordTable6 archive)
    {
        string path = RecordTableEnumerator.b("", 6);
        SheetXmlParser2 parser = new SheetXmlParser2(Model);
        System.Xml.XmlTextReader reader = OpenPartReader(archive, path);
        parser.ReadEntries(reader);
        reader.Close();
    }

    internal void LoadWorksheetParts(RecordTable6 archive)
    {
        IEnumerator entries = Model.Entries.Values.GetEnumerator();
        while (entries.MoveNext())
        {
            ItemIndex item = (ItemIndex)entries.Current;
            item.Document = Model;
            FilePathInfo info = (FilePathInfo)Model.LookupTable[item.Label];
            string fileName = System.IO.Path.GetFileName(info.Path);
            if (info.Path.StartsWith(RecordTableEnumerator.b("", 8)))
            {
                LoadWorksheet(item, fileName, archive);
                string relationsPath = RecordTableEnumerator.b("", 8) + fileName + RecordTableEnumerator.b("", 8);
                if (archive.fdp(relationsPath, false) != -1)
                {
                    System.Xml.XmlTextReader reader = OpenPartReader(archive, relationsPath);
                    item.ItemsByName = XmlEntryReader.ReadTable(reader);
                    reader.Close();
                }
            }
            else if (info.Path.StartsWith(RecordTableEnumerator.b("", 8)) && EnumTextConverter2.IsLegacyMode)
            {
                LoadChartSheet(item, fileName, archive);
            }
            else
            {
                // the sheet-list step by sheet name for a part that is neither a worksheet nor a chart sheet (rfj(string)) is held by no member
#if MELLARIO_UNSETTLED_SHEETBYNAME
                Model.Context.Sheets().rfj(item.Schema.SheetName());
#endif
            }
        }
    }

    private void LoadChartSheet(ItemIndex item, string fileName, RecordTable6 archive)
    {
        LoadRelationships(item, BoundSheetType.Chart, fileName, archive);
        string path = RecordTableEnumerator.b("", 10) + fileName;
        ObjectReader objectReader = new ObjectReader(this);
        objectReader.ReadObjects(item, ReadPartBytes(archive, path));
        LoadPrefixPart(item, archive);
        LoadCellStyles(item, archive);
        if (item.Directory != null)
        {
            ReadDirectoryData(item, archive);
        }
    }

    private void LoadWorksheet(ItemIndex item, string fileName, RecordTable6 archive)
    {
        LoadRelationships(item, BoundSheetType.Worksheet, fileName, archive);
        BindChannels(item, archive);
        LoadNodeParts(item, archive);
        LoadRecordParts(item, archive);
        string defaultPath = item.ResolveDefaultPath();
        if (defaultPath != null)
        {
            RecordReader3 recordReader = new RecordReader3(this);
            recordReader.ReadRecords(item, ReadPartBytes(archive, defaultPath));
        }

        string sheetPath = RecordTableEnumerator.b("", 8) + fileName;
        RecordParser parser = new RecordParser(this);
        parser.ReadRecord(item, ReadPartBytes(archive, sheetPath));
        LoadPrefixPart(item, archive);
        LoadCellStyles(item, archive);
        LoadPictures(item, archive);
        if (item.Directory != null)
        {
            ReadDirectoryData(item, archive);
        }
    }

    private void ReadDirectoryData(ItemIndex item, RecordTable6 archive)
    {
        string path = EnumTextConverter2.NormalizePath(item.GetTargetPath(item.Directory));
        ArchiveEntry entry = archive.ffk(path);
        System.IO.Stream stream = archive.fer(entry);
        byte[] data = new byte[(int)entry.fjb()];
        stream.Read(data, 0, (int)entry.fjb());
        item.Schema.SetData(data);
        Workbook.adae.glt.Add(System.IO.Path.GetFileName(path));
    }

    private void LoadRecordParts(ItemIndex item, RecordTable6 archive)
    {
        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, RecordTableEnumerator.b("", 14));
        for (int index = 0; index < entries.Count; index++)
        {
            FilePathInfo info = (FilePathInfo)entries[index];
            string path = RecordTableEnumerator.b("", 14) + System.IO.Path.GetFileName(info.Path);
            RecordParser2 parser = new RecordParser2(this);
            BinaryBufferReader reader = ReadPartBytes(archive, path);
            if (reader != null)
            {
                parser.ReadRecords(item, reader);
            }
        }
    }

    private void BindChannels(ItemIndex item, RecordTable6 archive)
    {
        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, RecordTableEnumerator.b("", 12));
        for (int index = 0; index < entries.Count; index++)
        {
            FilePathInfo info = (FilePathInfo)entries[index];
            string path = RecordTableEnumerator.b("", 12) + System.IO.Path.GetFileName(info.Path);
            ChannelBinder binder = new ChannelBinder(this);
            BinaryBufferReader reader = ReadPartBytes(archive, path);
            if (reader != null)
            {
                binder.Bind(item, reader);
            }
        }
    }

    private void LoadNodeParts(ItemIndex item, RecordTable6 archive)
    {
        ArrayList entries = XmlEntryReader.FindAllEntries(item.ItemsByName, RecordTableEnumerator.b("", 6));
        for (int index = 0; index < entries.Count; index++)
        {
            FilePathInfo info = (FilePathInfo)entries[index];
            string path = RecordTableEnumerator.b("", 6) + System.IO.Path.GetFileName(info.Path);
            NodeReader nodeReader = new NodeReader(this);
            nodeReader.ReadRecord(item, ReadPartBytes(archive, path));
            System.Xml.XmlTextReader reader = null;
            string relationsPath = RecordTableEnumerator.b("", 6) + System.IO.Path.GetFileName(info.Path) + RecordTableEnumerator.b("", 6);
            if (archive.fdp(relationsPath, false) != -1)
            {
                reader = OpenPartReader(archive, relationsPath);
                XmlEntryReader.ReadTable(reader);
                reader.Close();
            }
        }
    }

    private void LoadPrefixPart(ItemIndex item, RecordTable6 archive)
    {
        string path = item.GetTargetPath(item.Prefix);
        if (path == null)
        {
            return;
        }

        System.Xml.XmlTextReader reader = null;
        string relationsPath = RecordTableEnumerator.b("", 12) + System.IO.Path.GetFileName(path) + RecordTableEnumerator.b("", 12);
        path = EnumTextConverter2.NormalizePath(path);
        Hashtable relations = null;
        if (archive.fdp(relationsPath, true) != -1)
        {
            reader = OpenPartReader(archive, relationsPath);
            relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }

        PartXmlLoader loader = new PartXmlLoader(item, relations, archive, path);
        loader.ReadDocumentElements();
        item.Schema.Pictures.Extras = loader.GetProcessedValues();
        Workbook.adae.gmb(path);
    }

    private void LoadPictures(ItemIndex item, RecordTable6 archive)
    {
        string path = item.GetTargetPath(item.Suffix);
        if (path == null)
        {
            return;
        }

        path = EnumTextConverter2.NormalizePath(path);
        System.Xml.XmlTextReader reader = OpenPartReader(archive, path);
        EntryListReader listReader = new EntryListReader();
        ArrayList settingsList = listReader.ReadItems(reader);
        reader.Close();
        string relationsPath = RecordTableEnumerator.b("", 6) + System.IO.Path.GetFileName(path) + RecordTableEnumerator.b("", 6);
        if (settingsList == null)
        {
            return;
        }

        if (archive.fdp(relationsPath, true) == -1)
        {
            return;
        }

        reader = OpenPartReader(archive, relationsPath);
        Hashtable relations = XmlEntryReader.ReadTable(reader);
        reader.Close();
        if (relations == null || relations.Count == 0)
        {
            throw new CriteriaException(StatusCode.InvalidRelationship, relationsPath + RecordTableEnumerator.b("", 6));
        }

        for (int index = 0; index < settingsList.Count; index++)
        {
            PageSettings settings = (PageSettings)settingsList[index];
            if (settings.Label == null)
            {
                continue;
            }

            if (!relations.ContainsKey(settings.Label))
            {
                throw new CriteriaException(StatusCode.InvalidRelationship, relationsPath + RecordTableEnumerator.b("", 6) + settings.Label);
            }

            FilePathInfo info = (FilePathInfo)relations[settings.Label];
            string imagePath = EnumTextConverter2.NormalizePath(info.Path);
            ArchiveEntry entry = archive.ffk(imagePath);
            System.IO.Stream stream = archive.fer(entry);
            byte[] data = new byte[(int)entry.fjb()];
            stream.Read(data, 0, (int)entry.fjb());
            PictureShape picture = item.Schema.ActiveCell().AddImage(settings.Name, data);
            settings.ApplyStyle(picture, Workbook.Sheets().rii());
        }
    }

    private void LoadCellStyles(ItemIndex item, RecordTable6 archive)
    {
        string path = item.GetTargetPath(item.Extension);
        if (path == null)
        {
            return;
        }

        System.Xml.XmlTextReader reader = null;
        string relationsPath = RecordTableEnumerator.b("", 5) + System.IO.Path.GetFileName(path) + RecordTableEnumerator.b("", 5);
        path = EnumTextConverter2.NormalizePath(path);
        Hashtable relations = null;
        if (archive.fdp(relationsPath, false) != -1)
        {
            reader = OpenPartReader(archive, relationsPath);
            relations = XmlEntryReader.ReadTable(reader);
            reader.Close();
        }

        ArchiveEntry entry = archive.ffk(path);
        System.IO.Stream stream = archive.fer(entry);
        System.Xml.XmlDocument document = XmlHelper2.LoadXmlStream(stream);
        stream.Close();
        CellStyleReader styleReader = new CellStyleReader(item, document, relations, archive);
        styleReader.WriteSheetRows();
        if (styleReader.GetItems().Count > 0)
        {
            item.Schema.CurrentSorting().Relations = styleReader.GetItems();
        }

        Workbook.adae.gmb(path);
    }

    private void AddPictureShape(ItemIndex item, ShapeLayout2 layout, FilePathInfo file, RecordTable6 archive)
    {
        string path = RecordTableEnumerator.b("", 12) + file.Path.Substring(3);
        ArchiveEntry entry = archive.ffk(path);
        System.IO.Stream stream = archive.fer(entry);
        ScaleMode mode = ScaleMode.Default;
        if (layout.Text != null)
        {
            mode = EnumTextConverter2.ParseLabel(layout.Text);
        }

        byte[] data = new byte[(int)entry.fjb()];
        stream.Read(data, 0, (int)entry.fjb());
        item.Schema.Sorting().AddShape(ShapeKind.Picture, mode, layout.FromColumn, layout.FromRow, layout.LeftOffset, layout.TopOffset, layout.RightOffset, layout.BottomOffset, layout.ToColumn, layout.ToRow, data);
        layout.ApplyLayout();
    }

    private void LoadRelationships(ItemIndex item, BoundSheetType kind, string fileName, RecordTable6 archive)
    {
        string path = null;
        if (kind == BoundSheetType.Worksheet)
        {
            path = RecordTableEnumerator.b("", 5) + fileName + RecordTableEnumerator.b("", 5);
        }
        else if (kind == BoundSheetType.Chart)
        {
            path = RecordTableEnumerator.b("", 5) + fileName + RecordTableEnumerator.b("", 5);
        }
        else
        {
            throw new CriteriaException(StatusCode.UnsupportedPart, RecordTableEnumerator.b("", 5));
        }

        if (archive.fdp(path, false) == -1)
        {
            return;
        }

        System.Xml.XmlTextReader reader = OpenPartReader(archive, path);
        item.ItemsByName = XmlEntryReader.ReadTable(reader);
        reader.Close();
        item.LinkEntries(item.Schema.Pictures.Records);
    }

    internal void DecodeRecordStream(BinaryBufferReader reader)
    {
        int recordType = reader.ReadVarInt();
        if (recordType != 159)
        {
            return;
        }

        EntryTable2 table = Workbook.Sheets().rdt;
        byte[] data = ReadPrefixedBytes(reader);
        int count = System.BitConverter.ToInt32(data, 0);
        for (int entryIndex = 0; entryIndex < count; entryIndex++)
        {
            recordType = reader.ReadVarInt();
            if (recordType != 19)
            {
                return;
            }

            data = ReadPrefixedBytes(reader);
            bool hasRefs = (data[0] & 1) != 0;
            int offset = 1;
            string name = BinaryCodec.ReadString(data, ref offset);
            if (!hasRefs)
            {
                RecordKey key = new RecordKey(name, 0);
                table.InsertAt(key, entryIndex);
                continue;
            }

            int refCount = System.BitConverter.ToInt32(data, offset);
            offset += 4;
            if (refCount < 0 || refCount > (data.Length - offset) / 4)
            {
                return;
            }

            byte[] refs = new byte[refCount * 4];
            for (int refIndex = 0; refIndex < refCount; refIndex++)
            {
                System.Array.Copy(data, offset, refs, refIndex * 4, 4);
                int pendingKey = System.BitConverter.ToUInt16(data, offset + 2);
                if (pendingKey < Model.Pending.Count)
                {
                    int mapped = (int)Model.Pending[pendingKey];
                    System.Array.Copy(System.BitConverter.GetBytes((ushort)mapped), 0, refs, refIndex * 4 + 2, 2);
                }

                offset += 4;
            }

            table.AddEntry(name, entryIndex, refs);
        }
    }
}
