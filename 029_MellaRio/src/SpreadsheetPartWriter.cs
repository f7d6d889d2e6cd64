/*
 * Reads and writes the package parts that belong to one worksheet or chart sheet: the sheet XML,
 * VML and drawing shapes, comments, embedded OLE objects, control properties, pivot tables and the
 * relationship files that link them. One instance holds a single ZIP entry (_part) and a package
 * holder (_package), which supplies the serializers, the archive, the content-type map and the
 * package-wide part counters. Each save step builds XML in a memory stream, stores it under a
 * generated path and adds an entry to the sheet relations, so the sheet's relationship file has to
 * be written after every other part. Read-side methods resolve a relation id against the folder of
 * _part, deserialize the target and then remove it or mark it as processed. Relation ids such as
 * _vmlRelationId and _drawingRelationId are set through properties before saving;
 * _commentsRelationId can also be filled while shapes are read.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml;

using MellaRio;
using MellaRio.Collections;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// State builds up across calls (the relation collections and the pivot-table part map), so an
/// instance carries the state of exactly one sheet part.
/// </summary>
internal class SpreadsheetPartWriter : IDisposable
{
    /// <summary>
    /// Filled by CreateVmlPath with the package VML counter plus one; with the counter at 2 the
    /// result is xl/drawings/vmlDrawing3.vml.
    /// </summary>
    private const string cvmlPath = @"xl/drawings/vmlDrawing{0}.vml";
    private const string ccommentsPath = @"xl/comments{0}.xml";
    private const string cdrawingPath = @"xl/drawings/drawing{0}.xml";
    /// <summary>
    /// Used both as the key and value registered in the package's used-file-name map and as the
    /// relationship type of the VML relation that WriteVmlShapes adds.
    /// </summary>
    private const string cvmlExt = @"vml";

    #region Fields

    /// <summary>
    /// Sheet entry in the archive; its file name gives the folder for resolving relative relation
    /// targets and the base name for the sheet's relationship file.
    /// </summary>
    private ZipEntry _part;
    /// <summary>
    /// Shared package holder that provides the archive, the writers and readers, the content types
    /// and the part counters; Dispose disposes it.
    /// </summary>
    private AnchorInfo _package;
    /// <summary>
    /// Buffered conditional-format XML; it goes to the worksheet serializer on save and is consumed
    /// once by ReadConditionalFormats, which closes it and sets it to null.
    /// </summary>
    private MemoryStream _conditionalFormatStream;
    private string _itemName;
    private string _itemTitle;

    /// <summary>
    /// Sheet-level relations; created lazily by SheetRelations or replaced by LoadChart. Several
    /// methods read the field directly and return early, or fail, while it is still null.
    /// </summary>
    private RelationsCollection _sheetRelations;
    /// <summary>
    /// Relations of the drawing part; replaced in WritePartWithProperties and written beside the
    /// drawing part by WriteVmlShapesPart when it is not empty.
    /// </summary>
    private RelationsCollection _shapeRelations;
    /// <summary>
    /// Relations written beside the header/footer VML part; the field is read directly there, so
    /// nothing is written unless HeaderFooterRelations was used to fill it.
    /// </summary>
    private RelationsCollection _headerFooterRelations;

    /// <summary>
    /// The four ids are keys into the sheet relations under which the VML, header/footer drawing,
    /// comments and legacy drawing parts get registered or removed.
    /// </summary>
    private string _vmlRelationId;
    private string _drawingRelationId;
    private string _commentsRelationId;
    private string _legacyDrawingRelationId;
    private Stream _dataStream;
    /// <summary>
    /// Built by RegisterSheetRelations and consumed by WriteRelationParts, which reads pivot table
    /// parts for each key path.
    /// </summary>
    private Dictionary<string, RelationsCollection> _pivotRelations;
    /// <summary>
    /// Maps a pivot table name to its relation id and part path joined by a separator, so writing
    /// the same table again reuses both values.
    /// </summary>
    private Dictionary<string, string> _pivotTableParts;

    /// <summary>
    /// Passed to the worksheet record serializer together with the conditional-format buffer when
    /// the sheet XML is written.
    /// </summary>
    private MemoryStream _sheetDataStream = new MemoryStream();

    #endregion

    #region Constructors

    /// <summary>
    /// Looks up the sheet entry by indexing the holder with the relation and the item path; throws
    /// when the holder or the relation is null.
    /// </summary>
    public SpreadsheetPartWriter(AnchorInfo dataHolder, NamedFlag relation, string itemPath)
    {
        if (dataHolder == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));
        if (relation == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 14));

        _part = dataHolder[relation, itemPath];
        _package = dataHolder;
    }

    /// <summary>
    /// Takes the entry directly; only the part is checked for null, and the holder is stored as
    /// given.
    /// </summary>
    public SpreadsheetPartWriter(AnchorInfo dataHolder, ZipEntry part)
    {
        if (part == null)
            throw new ArgumentNullException("part");

        _part = part;
        _package = dataHolder;
    }

    #endregion

    #region Properties

    public AnchorInfo Package
    {
        get { return _package; }
    }

    public ZipEntry Part
    {
        get { return _part; }
        set { _part = value; }
    }

    public string ItemName
    {
        get { return _itemName; }
        set { _itemName = value; }
    }

    public string ItemTitle
    {
        get { return _itemTitle; }
        set { _itemTitle = value; }
    }

    /// <summary>
    /// Reading this property creates an empty collection when none exists; WriteSheetRelations
    /// still writes nothing until at least one entry is added, because it checks Count.
    /// </summary>
    public RelationsCollection SheetRelations
    {
        get
        {
            if (_sheetRelations == null)
                _sheetRelations = new RelationsCollection();
            return _sheetRelations;
        }
    }

    public RelationsCollection ShapeRelations
    {
        get
        {
            if (_shapeRelations == null)
                _shapeRelations = new RelationsCollection();
            return _shapeRelations;
        }
    }

    public RelationsCollection HeaderFooterRelations
    {
        get
        {
            if (_headerFooterRelations == null)
                _headerFooterRelations = new RelationsCollection();
            return _headerFooterRelations;
        }
    }

    public string VmlRelationId
    {
        get { return _vmlRelationId; }
        set { _vmlRelationId = value; }
    }

    public string DrawingRelationId
    {
        get { return _drawingRelationId; }
        set { _drawingRelationId = value; }
    }

    public string CommentsRelationId
    {
        get { return _commentsRelationId; }
        set { _commentsRelationId = value; }
    }

    public string LegacyDrawingRelationId
    {
        get { return _legacyDrawingRelationId; }
        set { _legacyDrawingRelationId = value; }
    }

    public Stream DataStream
    {
        get { return _dataStream; }
        set { _dataStream = value; }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Does nothing when no conditional-format XML is buffered or the buffer is empty. Otherwise it
    /// rewinds the buffer, deserializes into both the worksheet collection and the supplied list,
    /// then closes and drops the buffer, so a second call has no effect.
    /// </summary>
    public void ReadConditionalFormats(List<ConditionalFormat2> formats, XlsWorksheet worksheet)
    {
        if (_conditionalFormatStream != null && _conditionalFormatStream.Length != 0)
        {
            // Writing left the buffer positioned at its end, so the reader would see no data
            // without rewinding it.
            _conditionalFormatStream.Position = 0;

            ChartColorContext serializator = _package.GetChartContext();
            XmlReader reader = UtilityMethods.CreateReader(_conditionalFormatStream);

            // When the reader starts on the conditionalFormatting wrapper element, one Read moves
            // it past that element before deserialization.
            if (reader.LocalName == "conditionalFormatting")
                reader.Read();

            serializator.Deserialize(reader, worksheet.ConditionalFormats, formats);

            reader.Close();
            _conditionalFormatStream.Close();
            _conditionalFormatStream = null;
        }
    }

    /// <summary>
    /// Replaces any earlier _pivotRelations map with one entry: a new collection holding only the
    /// sheet relations of one relationship type, keyed by path. _sheetRelations must already be
    /// set, because the foreach runs over it.
    /// </summary>
    internal void RegisterSheetRelations(string path)
    {
        _pivotRelations = new Dictionary<string, RelationsCollection>();

        RelationsCollection folder = new RelationsCollection();
        foreach (KeyValuePair<string, NamedFlag> relation in _sheetRelations)
        {
            if (relation.Value.RelationshipType == RecordTableEnumerator.Decode("", 7))
                folder.Add(relation.Value);
            // The item path is copied inside the loop, so with no sheet relations the filtered
            // collection keeps its default ItemPath.
            folder.ItemPath = _sheetRelations.ItemPath;
        }
        _pivotRelations.Add(path, folder);
    }

    /// <summary>
    /// Reads the pivot table parts recorded by RegisterSheetRelations and returns at once when
    /// nothing was registered.
    /// </summary>
    internal void WriteRelationParts(IWorksheet worksheet)
    {
        if (_pivotRelations == null || _pivotRelations.Count <= 0)
            return;

        foreach (KeyValuePair<string, RelationsCollection> item in _pivotRelations)
        {
            string key = item.Key;
            // Every key needs a '/': for xl/worksheets/sheet1.xml the folder is xl/worksheets, and
            // without a slash Substring gets -1 and throws.
            int index = key.LastIndexOf('/');
            string folder = key.Substring(0, index);
            ReadPivotTables(worksheet, folder, item.Value);
        }
    }

    /// <summary>
    /// Deserializes the chart from the data of this entry and replaces _sheetRelations with the
    /// relations the package registers for this part, so later relation lookups resolve against the
    /// chart's relations.
    /// </summary>
    internal void LoadChart(XlsChart chart)
    {
        ChartColorContext context = _package.GetChartContext();
        string name = _part.FileName();
        int index = name.LastIndexOf('/');
        name.Substring(0, index);
        string relationsPath = AnchorInfo.RemoveLastPart(name);
        _sheetRelations = _package.AddWorksheetRelations(relationsPath);
        XmlReader reader = UtilityMethods.CreateReader(_part.Data());
        context.DeserializeChart(reader, chart);
    }

    /// <summary>
    /// Writes the sheet XML first, then shapes, comments, header/footer VML, embedded OLE objects
    /// and pivot tables. Each of these later steps can add entries to the sheet relations, so
    /// WriteSheetRelations comes last to capture all of them.
    /// </summary>
    public void SaveWorksheet(XlsWorksheet sheet, Dictionary<int, int> sstIndexes, Dictionary<XlsPivotCache, string> pcPaths)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 2));

        WriteWorksheetStream(sheet, sstIndexes);
        WriteShapes(sheet);
        WriteComments(sheet);
        WriteHeaderFooterDrawing(sheet, null);
        WriteOleObjects(sheet);
        WritePivotTables(sheet, pcPaths);
        WriteSheetRelations();
    }

    /// <summary>
    /// Only objects whose link type is Embed get a part of their own; linked objects produce no
    /// embedding.
    /// </summary>
    private void WriteOleObjects(XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));

        if (!sheet.HasOleObjects)
            return;

        OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
        foreach (OleObjectEntry oleObject in oleObjects)
        {
            if (oleObject.GetLinkType() == OleLinkType.Embed)
                WriteOleObject(sheet, oleObject);
        }
    }

    /// <summary>
    /// Assigns a unique file name when the object has none, then stores the bytes under
    /// xl/embeddings/. A package object is written from its data stream as it is; any other object
    /// is rebuilt by CreateEmbeddingStream. Both results are cast to MemoryStream.
    /// </summary>
    private void WriteOleObject(XlsWorksheet sheet, OleObjectEntry oleObject)
    {
        PageSetupWriter writer = _package.GetWriter();

        if (oleObject.GetFileName() == null)
            oleObject.SetFileName(OleObjectTypeMapper.MakeUniqueName());

        // For a file name oleObject1.bin this gives xl/embeddings/oleObject1.bin inside the
        // archive and /xl/embeddings/oleObject1.bin as the relation target and content-type key.
        string path = "xl/embeddings/" + oleObject.GetFileName();

        MemoryStream blipStream;
        if (oleObject.IsPackage())
            blipStream = (MemoryStream)oleObject.GetData();
        else
            blipStream = (MemoryStream)CreateEmbeddingStream(oleObject, writer);

        _package.GetArchive().CreateFile(path, blipStream, true, FileAttributes.Archive);
        // The relation goes under the id the object already carries, with an absolute target, so
        // the sheet XML can refer to that id.
        SheetRelations[oleObject.GetRelationId()] = new NamedFlag(string.Concat('/', path), oleObject.GetRelationType());
        _package.PartContentTypes()[string.Concat('/', path)] = oleObject.GetObjectType();
    }

    /// <summary>
    /// Opens the object's data as a compound archive and takes the sub-storage named after the
    /// object's file name. It copies each stream of that storage into the root of a new archive,
    /// saves the archive to a memory stream and returns the stream rewound to zero.
    /// </summary>
    private Stream CreateEmbeddingStream(OleObjectEntry oleObject, PageSetupWriter writer)
    {
        string name = oleObject.GetFileName();
        oleObject.GetData().Position = 0;
        if (oleObject.GetData() == null)
            throw new Exception(RecordTableEnumerator.Decode("", 9));

        EmbeddingArchive source = new EmbeddingArchive(oleObject.GetData());
        CryptoKeyInfo storage = source.RootStorage().GetStorage(name);
        EmbeddingArchive target = new EmbeddingArchive();
        // The first directory entry of the new archive gets a newly created class id.
        target.GetDirectory().Entries()[0].SetClassId(OleObjectTypeMapper.CreateGuid());

        int count = storage.GetStreamNames().Length;
        for (int i = 0; i < count; i++)
        {
            EntryStreamBase output = target.RootStorage().CreateStream(storage.GetStreamNames()[i]);
            EntryStreamBase input = storage.OpenStream(storage.GetStreamNames()[i]);
            // Each stream is copied through one buffer sized to its full length.
            byte[] buffer = new byte[input.Length];
            input.Read(buffer, 0, buffer.Length);
            output.Write(buffer, 0, buffer.Length);
            input.Close();
            input.Dispose();
            output.Close();
            output.Dispose();
        }

        MemoryStream stream = new MemoryStream();
        target.Save(stream);
        target.Dispose();
        // Rewound so that the caller, which stores the stream in the archive, starts reading from
        // the first byte.
        stream.Position = 0;
        return stream;
    }

    /// <summary>
    /// Writes the chart sheet part, which also writes its drawing, chart and relation files, then
    /// the VML and header/footer parts, and last the sheet relations that those steps filled.
    /// </summary>
    public void SaveChart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 4));

        WriteChartSheetPart(chart);
        WriteVmlShapes(chart);
        WriteHeaderFooterDrawing(chart, null);
        WriteSheetRelations();
    }

    /// <summary>
    /// Reads the drawing part behind relationId into the shape collection. It uses _sheetRelations
    /// when no relations are passed and returns null when neither exists. It throws when the id is
    /// not found. If the shapes belong to a worksheet that has comments, the comments part is read
    /// as well, or the comment collection is cleared when no comments relation exists.
    /// </summary>
    public RelationsCollection WriteShapeParts(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
    {
        if (shapes == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 1));

        RelationsCollection shapeRelations = null;

        if (relations == null)
            relations = _sheetRelations;
        if (relations == null)
            return shapeRelations;

        NamedFlag relation = relations[relationId];
        if (relation == null)
            throw new ArgumentException(RecordTableEnumerator.Decode("", 1));

        // Path.GetDirectoryName returns backslashes on Windows, so xl\worksheets becomes
        // xl/worksheets before relation targets are resolved against it.
        string folder = Path.GetDirectoryName(_part.FileName());
        folder = folder.Replace('\\', '/');
        string itemPath;
        XmlReader reader = _package.CreateReader(relation, folder, out itemPath);
        string relationsPath = AnchorInfo.RemoveLastPart(itemPath);
        shapeRelations = _package.AddWorksheetRelations(relationsPath);
        // Cuts the file name from the resolved path, so xl/drawings/drawing1.xml becomes
        // xl/drawings; a path without a slash is kept whole.
        int index = itemPath.LastIndexOf('/');
        if (index >= 0)
            itemPath = itemPath.Substring(0, index);

        _package.GetChartContext().Deserialize(reader, shapes, shapeRelations, itemPath);

        XlsWorksheet worksheet = shapes.Worksheet;
        if (worksheet == null)
            return shapeRelations;

        IComments comments = worksheet.Comments;
        int count = comments != null ? comments.Count : 0;
        if (count <= 0)
            return shapeRelations;

        // The out parameter stores the comments relation id in _commentsRelationId, which
        // WriteComments later uses as the key when it saves the comments part.
        NamedFlag commentsRelation = _sheetRelations.FindRelation(RecordTableEnumerator.Decode("", 1), out _commentsRelationId);
        if (commentsRelation != null)
        {
            reader = _package.CreateReader(commentsRelation, folder);
            _package.GetChartContext().DeserializeComments(reader, worksheet);
        }
        else
        {
            (worksheet.Comments as XlsCommentsCollection).Clear();
        }
        return shapeRelations;
    }

    /// <summary>
    /// Loads the part behind relationId into an OLE object. It sets the content type from the
    /// package map (keyed by the absolute path), the object type from the relationship type, the
    /// raw bytes as a package with empty native data, and the file name from the path. It returns
    /// quietly when there are no sheet relations and throws when the id is unknown.
    /// </summary>
    internal void WriteDrawingEntry(XlsWorksheetBase sheet, string relationId, OleObjectEntry oleObject)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));

        if (_sheetRelations == null)
            return;

        NamedFlag relation = _sheetRelations[relationId];
        if (relation == null)
            throw new ArgumentException(RecordTableEnumerator.Decode("", 19));

        string folder = Path.GetDirectoryName(_part.FileName());
        folder = folder.Replace('\\', '/');
        // The bytes are read through the sheet's own data holder, while the content type below
        // comes from this writer's package.
        byte[] data = sheet.DataHolder.Package.ReadPartData(relation, folder, false);
        string path = relation.ItemPath;
        path = AnchorInfo.GetPath(folder, path);
        path = path.Replace('\\', '/');
        string contentType = _package.GetPartContentType(string.Concat('/', path));
        oleObject.SetContentType(contentType);
        oleObject.SetObjectType(relation.RelationshipType);

        oleObject.SetData(new MemoryStream(data));
        oleObject.GetData().Position = 0;
        oleObject.SetIsPackage(true);
        oleObject.SetNativeData(new byte[0]);
        oleObject.SetFileName(Path.GetFileName(path));
    }

    /// <summary>
    /// Looks up the relation and hands it to WritePartWithProperties, which throws an
    /// ArgumentException when the id had no entry.
    /// </summary>
    public void WriteRelatedPart(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> vmlShapesDict)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));

        if (_sheetRelations == null)
            return;

        NamedFlag relation = _sheetRelations[relationId];
        WritePartWithProperties(sheet, relation, vmlShapesDict);
    }

    /// <summary>
    /// Reads the drawing part behind the relation into the sheet, then removes the part and its
    /// relationship file from the archive. Afterwards it prunes _shapeRelations: every id that the
    /// deserializer placed in the first list but not in the second is removed. For example, first
    /// list [A, B] and second list [B] removes A only.
    /// </summary>
    public void WritePartWithProperties(XlsWorksheetBase sheet, NamedFlag relation, Dictionary<string, object> vmlShapesDict)
    {
        if (relation == null)
            throw new ArgumentException(RecordTableEnumerator.Decode("", 4));

        string folder = Path.GetDirectoryName(_part.FileName());
        folder = folder.Replace('\\', '/');
        XmlReader reader = _package.CreateReader(relation, folder);
        string itemPath = AnchorInfo.GetPath(folder, relation.ItemPath);
        ChartColorContext context = _package.GetChartContext();
        string relationsPath = AnchorInfo.RemoveLastPart(itemPath);
        RelationsCollection relations = _package.AddWorksheetRelations(relationsPath);
        // _shapeRelations is only replaced when the package returns a collection, so an earlier
        // value remains in place otherwise.
        if (relations != null)
            _shapeRelations = relations;

        string fileName;
        AnchorInfo.GetFileName(itemPath, out fileName);

        List<string>[] shapes = new List<string>[2];
        List<string> shapeIds = new List<string>();
        List<string> vmlIds = new List<string>();
        shapes[0] = shapeIds;
        shapes[1] = vmlIds;
        context.Deserialize(reader, sheet, fileName, shapes, vmlShapesDict);

        StreamFactory archive = _package.GetArchive();
        // Both entries are removed only after the reader has consumed them, so the later save does
        // not carry the old files over.
        archive.RemoveEntry(relationsPath);
        archive.RemoveEntry(itemPath);

        if (_shapeRelations == null)
            return;

        int count = shapeIds.Count;
        for (int i = 0; i < count; i++)
        {
            string shapeId = shapeIds[i];
            bool unused = true;
            for (int j = 0; j < vmlIds.Count; j++)
            {
                if (shapeId == vmlIds[j])
                {
                    unused = false;
                    break;
                }
            }
            if (unused)
                _shapeRelations.Remove(shapeId);
        }
    }

    /// <summary>
    /// Serializes the worksheet XML into a compressed buffer created with the application's stream
    /// options. It passes the sheet-data buffer, the conditional-format buffer and the
    /// shared-string index map, then loads the buffer into this entry.
    /// </summary>
    private void WriteWorksheetStream(XlsWorksheet worksheet, Dictionary<int, int> sstIndexes)
    {
        if (worksheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 16));

        PageSetupWriter workSerializator = _package.GetWriter();
        CompressedBufferStream buff = new CompressedBufferStream(new StreamFactory(worksheet.AppImplementation.StreamOptions));
        StreamWriter writer = new StreamWriter(buff);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        workSerializator.SerializeRecordStream(xmlWriter, worksheet, _sheetDataStream, _conditionalFormatStream, sstIndexes);

        // XmlWriter.Flush pushes the pending text through the StreamWriter into the buffer, and
        // that has to happen before the buffer is flushed and copied into the part, or the end of
        // the XML would be missing.
        xmlWriter.Flush();
        buff.Flush();

        _part.ToMemoryStream(buff);
    }

    /// <summary>
    /// Takes a fresh drawing path and registers it under a new sheet relation id with its content
    /// type. It then writes the chart sheet XML, which refers to that id, into this entry. After
    /// that come the drawing (frame) part, the chart part and the drawing's relationship file, all
    /// sharing one relations collection.
    /// </summary>
    private void WriteChartSheetPart(XlsChart chart)
    {
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));

        string itemPath = CreateDrawingPath();
        string itemId = SheetRelations.GenerateRelationId();
        _sheetRelations[itemId] = new NamedFlag(string.Concat('/', itemPath), RecordTableEnumerator.Decode("", 5));
        _package.PartContentTypes()[string.Concat('/', itemPath)] = RecordTableEnumerator.Decode("", 5);

        ChartSeriesXmlWriter serializator = new ChartSeriesXmlWriter();
        CompressedBufferStream stream = new CompressedBufferStream(new StreamFactory(chart.AppImplementation.StreamOptions));
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        serializator.WriteChartSheet(xmlWriter, chart, itemId);
        xmlWriter.Flush();
        stream.Flush();

        _part.ToMemoryStream(stream);

        RelationsCollection relations = new RelationsCollection();
        // The frame has to run before the chart part, because it creates the relation id under
        // which WriteChartPart then registers the chart.
        string chartId = WriteChartFramePart(chart, itemPath, relations);
        WriteChartPart(chart, relations, chartId);
        WriteRelationsFile(relations, itemPath);
    }

    /// <summary>
    /// Takes the chart path from ChartNamer, puts the relation under the id reserved by the frame
    /// and sets the content type. A chart without a data holder is registered with the package. The
    /// chart XML is stored under the path without its leading slash, and the chart's own relations
    /// are written beside it.
    /// </summary>
    private void WriteChartPart(XlsChart chart, RelationsCollection relations, string relationId)
    {
        string path = ChartNamer.GetChartPath(this, chart);
        relations[relationId] = new NamedFlag(path, RecordTableEnumerator.Decode("", 16));
        _package.PartContentTypes()[path] = RecordTableEnumerator.Decode("", 16);

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);
        ChartSeriesXmlWriter serializator = new ChartSeriesXmlWriter();

        if (chart.DataHolder == null)
            _package.RegisterChart(chart, path);

        serializator.WriteChart(xmlWriter, chart, path);
        xmlWriter.Flush();
        writer.Flush();

        path = UtilityMethods.TrimLeadingSlash(path);
        _package.GetArchive().CreateFile(path, stream, true, FileAttributes.Archive);
        WriteRelationsFile(chart.Relations, path);
    }

    /// <summary>
    /// Checks its arguments, writes the frame XML at the given archive path and returns the new
    /// relation id that the frame XML refers to.
    /// </summary>
    private string WriteChartFramePart(XlsChart chart, string path, RelationsCollection relations)
    {
        if (chart == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 10));
        if (relations == null)
            throw new ArgumentNullException();
        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(RecordTableEnumerator.Decode("", 10));

        _ = chart.InnerShapesBase;
        string id = relations.GenerateRelationId();
        // A null placeholder goes under the new id, and WriteChartPart later replaces it with the
        // real chart relation.
        relations[id] = null;

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);
        ChartSeriesXmlWriter chartSerialization = new ChartSeriesXmlWriter();

        chartSerialization.WriteChartFrame(xmlWriter, chart, id);
        xmlWriter.Flush();
        writer.Flush();
        _package.GetArchive().CreateFile(path, stream, true, FileAttributes.Archive);
        return id;
    }

    private void WritePivotTables(XlsWorksheet worksheet, Dictionary<XlsPivotCache, string> pcPaths)
    {
        PivotTablesCollection pivotTables = worksheet.InnerPivotTables;
        if (pivotTables == null || pivotTables.Count <= 0)
            return;

        int count = pivotTables.Count;
        for (int i = 0; i < count; i++)
        {
            XlsPivotTable pivotTable = (XlsPivotTable)pivotTables[i];
            WritePivotTable(pivotTable, pcPaths);
        }
    }

    /// <summary>
    /// Writes one pivot table part. It reuses the relation id and path stored for the table name
    /// when they split into exactly two pieces, and otherwise creates a new id and a package pivot
    /// path. It applies each report filter to the field item options, serializes the table, and
    /// registers the part, its content type, its sheet relation and a relation from the table to
    /// its cache definition.
    /// </summary>
    private void WritePivotTable(XlsPivotTable pivotTable, Dictionary<XlsPivotCache, string> pcPaths)
    {
        if (pivotTable == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 8));

        string relationId = "";
        string path = "";
        if (_pivotTableParts == null)
            _pivotTableParts = new Dictionary<string, string>();
        if (_pivotTableParts.ContainsKey(pivotTable.Name))
        {
            string combined = _pivotTableParts[pivotTable.Name];
            // The stored value is split on ':'; any result other than two pieces leaves relationId
            // empty, which leads to a new id and path below.
            string[] parts = combined.Split(new char[] { ':' });
            if (parts.Length == 2)
            {
                relationId = parts[0];
                path = parts[1];
            }
        }
        if (string.IsNullOrEmpty(relationId))
        {
            relationId = SheetRelations.GenerateRelationId();
            path = _package.CreatePivotTablePath();
        }

        MemoryStream stream = new MemoryStream();
        XmlWriter writer = UtilityMethods.CreateWriter(stream, Encoding.UTF8);

        for (int i = 0; i < pivotTable.ReportFilters.Count; i++)
        {
            PivotReportFilter item = pivotTable.ReportFilters[i];
            PivotField field = pivotTable.PivotFields[item.FieldName] as PivotField;
            // A filter whose field name matches no pivot field is skipped entirely.
            if (field == null)
                continue;

            if (item.IsNew)
            {
                // A new filter with neither a field string nor any filter items changes nothing.
                // Otherwise its field is moved to the page axis and, when it was on another axis,
                // added to the page fields.
                if (item.FieldString == null && item.FilterItemStrings.Count == 0)
                    continue;
                if (field.Axis != AxisTypes.Page)
                {
                    field.Axis = AxisTypes.Page;
                    pivotTable.PivotPageFields.Add(field);
                }
            }

            if (pivotTable.Cache.CacheFields[item.FieldName] != null)
                item.FieldIndex = pivotTable.Cache.CacheFields[item.FieldName].Index;
            field.FieldIndex = item.FieldIndex;

            int index;
            // Multi-select: the field is flagged as multi-selected and every cache item text (null
            // as "") is first put into RemovedStrings. Each selected value that is found in the
            // cache items is unhidden and taken out of that list, and whatever remains is hidden.
            // For example, on the text-matching branch, items A, B, C with selection B unhide
            // index 1 and hide indices 0 and 2.
            if (item.IsMultipleSelect)
            {
                pivotTable.PivotFields[item.FieldIndex].IsMultiSelected = true;
                string type = pivotTable.Cache.CacheFields[item.FieldIndex].DataType.ToString();
                foreach (object value in pivotTable.Cache.CacheFields[item.FieldIndex].Items)
                {
                    if (value == null)
                        item.RemovedStrings.Add("");
                    else
                        item.RemovedStrings.Add(value.ToString());
                }

                if (!type.Contains(RecordTableEnumerator.Decode("", 8)))
                {
                    for (int j = 0; j < item.FilterItemStrings.Count; j++)
                    {
                        index = pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(item.FilterItemStrings[j]);
                        if (index != -1)
                        {
                            SetPivotTableFilterValue(pivotTable, item, index, false);
                            item.RemovedStrings.Remove(item.FilterItemStrings[j]);
                        }
                    }
                }
                else if (!type.Contains(RecordTableEnumerator.Decode("", 8)))
                {
                    double number = 0d;
                    for (int j = 0; j < item.FilterItemStrings.Count; j++)
                    {
                        // When TryParse fails, number stays 0, and 0 is then searched for among
                        // the cache items.
                        double.TryParse(item.FilterItemStrings[j], out number);
                        index = pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(number);
                        if (index != -1)
                        {
                            SetPivotTableFilterValue(pivotTable, item, index, false);
                            item.RemovedStrings.Remove(number.ToString());
                        }
                    }
                }
                else
                {
                    for (int j = 0; j < item.FilterItemStrings.Count; j++)
                    {
                        if (string.IsNullOrEmpty(item.FilterItemStrings[j]))
                        {
                            index = pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf("");
                            if (index != -1)
                            {
                                SetPivotTableFilterValue(pivotTable, item, index, false);
                                item.RemovedStrings.Remove("");
                            }
                        }
                        else
                        {
                            // int.Parse throws a FormatException for non-numeric filter text on
                            // this branch.
                            int number = int.Parse(item.FilterItemStrings[j]);
                            index = pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(number);
                            if (index != -1)
                            {
                                SetPivotTableFilterValue(pivotTable, item, index, false);
                                item.RemovedStrings.Remove(number.ToString());
                            }
                        }
                    }
                }

                for (int j = 0; j < item.RemovedStrings.Count; j++)
                {
                    object removedItemValue;
                    if (string.IsNullOrEmpty(item.RemovedStrings[j]))
                        removedItemValue = null;
                    else if (!type.Contains(RecordTableEnumerator.Decode("", 8)))
                        removedItemValue = item.RemovedStrings[j];
                    else if (!type.Contains(RecordTableEnumerator.Decode("", 8)))
                        removedItemValue = float.Parse(item.RemovedStrings[j]);
                    else
                        removedItemValue = int.Parse(item.RemovedStrings[j]);

                    // A value missing from the cache items gives IndexOf -1, so the hidden flag
                    // lands on the same -1 key that is set after the loop.
                    index = pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(removedItemValue);
                    SetPivotTableFilterValue(pivotTable, item, index, true);
                }
                // After the per-item pass, the option stored under key -1 is also marked hidden.
                SetPivotTableFilterValue(pivotTable, item, -1, true);
            }
            else
            {
                // Single select: it clears the multi-select flag and converts the field string by
                // data type to find the position of the item in the cache. It maps that position
                // through ItemIndexs to the item index and copies the index onto both the pivot
                // field and the matching page field. Then every item option of the field is
                // unhidden.
                pivotTable.PivotFields[item.FieldIndex].IsMultiSelected = false;
                string type = pivotTable.Cache.CacheFields[item.FieldIndex].DataType.ToString();

                if (item.ItemIndex != -1 || item.FieldString != RecordTableEnumerator.Decode("", 8))
                {
                    if (type.Contains(RecordTableEnumerator.Decode("", 8)))
                    {
                        if (type.Contains(RecordTableEnumerator.Decode("", 8)))
                        {
                            float number;
                            float.TryParse(item.FieldString, out number);
                            item.ItemIndex = pivotTable.PivotFields[item.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(number)];
                        }
                    }
                    else if (type.Contains(RecordTableEnumerator.Decode("", 8)))
                    {
                        DateTime date;
                        DateTime.TryParse(item.FieldString, out date);
                        item.ItemIndex = pivotTable.PivotFields[item.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(date)];
                    }
                    else
                    {
                        item.ItemIndex = pivotTable.PivotFields[item.FieldIndex].ItemIndexs[pivotTable.Cache.CacheFields[item.FieldIndex].Items.IndexOf(item.FieldString)];
                    }

                    PivotField pageField = pivotTable.PageFields[item.FieldName] as PivotField;
                    PivotField pivotField = pivotTable.PivotFields[item.FieldIndex];
                    if (pivotField != null)
                        pivotField.ItemIndex = item.ItemIndex;
                    if (pageField != null)
                        pageField.ItemIndex = item.ItemIndex;
                }

                foreach (KeyValuePair<int, PivotItemOptions> option in pivotTable.PivotFields[item.FieldIndex].ItemOptions)
                {
                    if (option.Value != null)
                        option.Value.IsHidden = false;
                }
            }
        }

        // The part is stored at the archive path without a slash, while the relation target gets a
        // leading '/'.
        PivotTableXmlWriter.WritePivotTable(writer, pivotTable);
        writer.Flush();
        _package.GetArchive().CreateFile(path, stream, true, FileAttributes.Archive);
        _package.AddContentType(path, RecordTableEnumerator.Decode("", 8));
        SheetRelations[relationId] = new NamedFlag(string.Concat('/', path), RecordTableEnumerator.Decode("", 8));

        // The table's own relation file holds one entry pointing to its cache definition; pcPaths
        // must contain the table's cache, or the indexer throws KeyNotFoundException.
        RelationsCollection relations = new RelationsCollection();
        string cacheRelationId = relations.GenerateRelationId();
        string cachePath = pcPaths[pivotTable.Cache];
        relations[cacheRelationId] = new NamedFlag(string.Concat('/', cachePath), RecordTableEnumerator.Decode("", 8));
        _package.AddPartRelations(path, relations);

        // Only the first write of a table name records its id and path, so later writes of that
        // name reuse them.
        if (!_pivotTableParts.ContainsKey(pivotTable.Name))
            _pivotTableParts.Add(pivotTable.Name, relationId + RecordTableEnumerator.Decode("", 8) + path);
    }

    /// <summary>
    /// Creates the options object for the item index when none exists; in both branches IsHidden
    /// ends up equal to isHidden.
    /// </summary>
    private void SetPivotTableFilterValue(XlsPivotTable pivotTable, PivotReportFilter reportFilter, int index, bool isHidden)
    {
        if (pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[index] == null)
        {
            pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[index] = new PivotItemOptions();
            pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[index].IsHidden = isHidden;
        }
        else
        {
            pivotTable.PivotFields[reportFilter.FieldIndex].ItemOptions[index].IsHidden = isHidden;
        }
    }

    /// <summary>
    /// Does nothing without sheet relations. It builds the relationship file path by inserting a
    /// segment after the folder of this entry and appending a suffix to the name, then serializes
    /// the relations there. The file name needs a '/', because Insert throws at index -1.
    /// </summary>
    private void WriteSheetRelations()
    {
        if (_sheetRelations == null || _sheetRelations.Count <= 0)
            return;

        string path = _part.FileName();
        int index = path.LastIndexOf('/');
        string itemPath = path.Insert(index, '/' + RecordTableEnumerator.Decode("", 4)) + RecordTableEnumerator.Decode("", 4);

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        PageSetupWriter serializator = _package.GetWriter();
        serializator.SerializeRelations(xmlWriter, _sheetRelations);

        xmlWriter.Flush();
        writer.Flush();

        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// On a worksheet with no shapes and no unknown VML shapes, it removes the legacy drawing
    /// relation and stops; other sheet types in that case just return. Otherwise it writes the VML
    /// part, then the drawing part, removing the legacy relation when no drawing was written, and
    /// then the control property parts.
    /// </summary>
    private void WriteShapes(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 19));

        int count = sheet.Shapes.Count;
        if (count == 0 && sheet is IWorksheet && !sheet.UnknownVmlShapes)
        {
            if (_legacyDrawingRelationId != null)
            {
                _sheetRelations.Remove(_legacyDrawingRelationId);
                _legacyDrawingRelationId = null;
            }
            return;
        }

        if (count == 0 && !sheet.UnknownVmlShapes)
            return;

        WriteVmlShapes(sheet);

        if (!WriteDrawing(sheet) && _legacyDrawingRelationId != null)
        {
            _sheetRelations.Remove(_legacyDrawingRelationId);
            _legacyDrawingRelationId = null;
        }

        WriteControlProperties(sheet);
    }

    /// <summary>
    /// Registers the drawing under _legacyDrawingRelationId in the sheet relations, so the drawing
    /// is reached through that id.
    /// </summary>
    private bool WriteDrawing(XlsWorksheetBase sheet)
    {
        return WriteVmlShapesPart(sheet, SheetRelations, _legacyDrawingRelationId,
            RecordTableEnumerator.Decode("", 4), RecordTableEnumerator.Decode("", 4));
    }

    /// <summary>
    /// Writes the drawing part unless the shapes left after subtracting VML shapes and autofilters
    /// are zero or fewer and none count as drawing shapes. For example, 5 shapes with 3 VML shapes
    /// and 2 autofilters gives 0, so it skips and returns false. On success it registers the part
    /// under relationId, sets its content type and writes _shapeRelations beside it.
    /// </summary>
    public bool WriteVmlShapesPart(XlsWorksheetBase sheet, RelationsCollection relations, string relationId, string contentType, string relationType)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 11));

        ShapeDrawing shapes = sheet.InnerShapes;
        XlsWorksheet worksheet = sheet as XlsWorksheet;
        int filterCount = worksheet != null ? worksheet.AutoFilters.Count : 0;

        if (shapes.Count - sheet.VmlShapesCount - filterCount <= 0 && !PageSetupWriter.HasDrawingShapes(shapes))
            return false;

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        PageSetupWriter serializator = _package.GetWriter();
        // This writer is passed to the serializer, so the serializer has access to this writer's
        // relation collections while it writes the drawing.
        serializator.SerializeDrawing(xmlWriter, shapes, this);

        xmlWriter.Flush();
        writer.Flush();
        stream.Flush();

        string itemPath = CreateDrawingPath();
        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
        string relationPath = string.Concat('/', itemPath);
        relations[relationId] = new NamedFlag(relationPath, relationType);
        _package.PartContentTypes()[relationPath] = contentType;

        if (_shapeRelations != null && _shapeRelations.Count > 0)
            WriteRelationsFile(_shapeRelations, itemPath);

        return true;
    }

    /// <summary>
    /// Writes one control-properties part for each VML text box, numbered from 1 and counting only
    /// those text boxes. With shapes [picture, VML text box, VML text box] the parts get numbers 1
    /// and 2. It then scans the data holder's XML for an element whose shape-id attribute matches
    /// and registers the part under that element's relation id.
    /// </summary>
    private void WriteControlProperties(XlsWorksheetBase sheet)
    {
        int count = sheet.Shapes.Count;
        int propertyIndex = 1;

        for (int i = 0; i < count; i++)
        {
            XlsShape shape = sheet.Shapes[i] as XlsShape;
            if (!shape.VmlShape)
                continue;
            if (!(shape is TextBoxShape))
                continue;

            TextBoxShape textBox = shape as TextBoxShape;
            string objectType = RecordTableEnumerator.Decode("", 14);
            CheckState checkState = textBox.GetCheckState();
            bool isLocked = textBox.IsTextLocked;
            int shapeId = textBox.ShapeId;

            string path = string.Concat(RecordTableEnumerator.Decode("", 14), propertyIndex, RecordTableEnumerator.Decode("", 14));
            _package.GetWriter();

            MemoryStream stream = new MemoryStream();
            StreamWriter writer = new StreamWriter(stream);
            XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer, true);
            xmlWriter.WriteStartDocument(true);
            xmlWriter.WriteStartElement(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.Decode("", 14), objectType);
            if (checkState == CheckState.Checked)
                xmlWriter.WriteAttributeString(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
            if (isLocked)
                xmlWriter.WriteAttributeString(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
            xmlWriter.WriteAttributeString(RecordTableEnumerator.Decode("", 14), RecordTableEnumerator.Decode("", 14));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndDocument();
            writer.Flush();
            stream.Flush();
            _package.GetArchive().CreateFile(path, stream, true, FileAttributes.Archive);

            if (sheet.DataHolder.DataStream != null)
            {
                // Rewound for every text box, because the previous scan left the stream somewhere
                // in the middle.
                sheet.DataHolder.DataStream.Seek(0L, SeekOrigin.Begin);
                XmlReader reader = UtilityMethods.CreateReader(sheet.DataHolder.DataStream, true);
                if (!reader.IsEmptyElement)
                {
                    reader.Read();
                    while (reader.NodeType != XmlNodeType.EndElement || reader.LocalName != RecordTableEnumerator.Decode("", 14))
                    {
                        if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.Decode("", 14))
                        {
                            string shapeIdValue = string.Empty;
                            string relationId = string.Empty;
                            if (reader.MoveToAttribute(RecordTableEnumerator.Decode("", 14)))
                                shapeIdValue = reader.Value;
                            if (reader.MoveToAttribute(RecordTableEnumerator.Decode("", 14)))
                                relationId = reader.Value;
                            reader.MoveToAttribute(RecordTableEnumerator.Decode("", 14));

                            if (shapeId == int.Parse(shapeIdValue))
                            {
                                SheetRelations[relationId] = new NamedFlag(string.Concat('/', path), RecordTableEnumerator.Decode("", 14));
                                break;
                            }
                        }
                        reader.Read();
                    }
                }
            }
            propertyIndex++;
        }
    }

    /// <summary>
    /// When the sheet has no VML shapes, it removes the VML relation and stops. Otherwise it
    /// serializes the shapes with the VML serializer, collecting their relations, stores the part
    /// under a new VML path, registers it under _vmlRelationId and writes the collected relations
    /// beside it.
    /// </summary>
    private void WriteVmlShapes(XlsWorksheetBase sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 5));

        if (!sheet.HasVmlShapes)
        {
            if (_vmlRelationId != null)
            {
                _sheetRelations.Remove(_vmlRelationId);
                _vmlRelationId = null;
            }
            return;
        }

        _package.UsedFileNames()[cvmlExt] = cvmlExt;

        PageSetupWriter worksheetSerializator = _package.GetWriter();
        string itemPath = CreateVmlPath();
        RelationsCollection relations = new RelationsCollection();

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer, true);

        worksheetSerializator.SerializeShapes(xmlWriter, sheet.InnerShapes, this, worksheetSerializator.GetVmlShapeSerializer(), relations);

        writer.Flush();
        stream.Flush();

        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
        SheetRelations[_vmlRelationId] = new NamedFlag('/' + itemPath, cvmlExt);
        WriteRelationsFile(relations, itemPath);
    }

    /// <summary>
    /// Writes the header/footer VML part into the given relations, or into the sheet relations when
    /// none are passed. With no header/footer shapes, it removes _drawingRelationId only when that
    /// entry is still null. The VML counter is shared with WriteVmlShapes, so with the counter at 0
    /// the shapes get vmlDrawing1 and the header/footer part gets vmlDrawing2.
    /// </summary>
    internal void WriteHeaderFooterDrawing(XlsWorksheetBase sheet, RelationsCollection relations)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 12));

        XlsHeaderFooterShapeCollection hfShapes = sheet.InnerHeaderFooterShapes;

        if (relations == null)
            relations = SheetRelations;

        if (hfShapes == null || hfShapes.Count == 0)
        {
            if (_drawingRelationId != null && relations[_drawingRelationId] == null)
                relations.Remove(_drawingRelationId);
            return;
        }

        _package.UsedFileNames()[cvmlExt] = cvmlExt;

        PageSetupWriter worksheetSerializator = _package.GetWriter();
        string itemPath = CreateVmlPath();

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer, true);

        worksheetSerializator.SerializeShapes(xmlWriter, hfShapes, this, worksheetSerializator.GetHeaderFooterShapeSerializer(), relations);

        writer.Flush();
        stream.Flush();

        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
        relations[_drawingRelationId] = new NamedFlag('/' + itemPath, RecordTableEnumerator.Decode("", 12));
        // The field is passed rather than the property, so no file is written when the
        // header/footer relations were never created or are empty.
        WriteRelationsFile(_headerFooterRelations, itemPath);
    }

    /// <summary>
    /// Works like WriteSheetRelations but for an explicit part path; the relations are serialized
    /// before the target path is worked out.
    /// </summary>
    internal void WriteSheetRelationsPart(string path)
    {
        if (_sheetRelations == null || _sheetRelations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        _package.GetWriter().SerializeRelations(xmlWriter, _sheetRelations);

        xmlWriter.Flush();
        writer.Flush();
        stream.Flush();

        int index = path.LastIndexOf('/');
        string itemPath = path.Insert(index, '/' + RecordTableEnumerator.Decode("", 12)) + RecordTableEnumerator.Decode("", 12);
        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Throws for an empty path and does nothing for empty relations. It writes the relations
    /// beside the given part, using the same insert-and-append scheme as the sheet relations file,
    /// and strips a leading slash first.
    /// </summary>
    internal void WriteRelationsFile(RelationsCollection relations, string path)
    {
        if (path == null || path.Length == 0)
            throw new ArgumentOutOfRangeException(path);

        if (relations == null || relations.Count <= 0)
            return;

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        _package.GetWriter().SerializeRelations(xmlWriter, relations);

        xmlWriter.Flush();
        writer.Flush();
        stream.Flush();

        // The slash index is taken before trimming, so it is reduced by one: in
        // /xl/charts/chart1.xml the last '/' is at 10, and after trimming it is at 9.
        int index = path.LastIndexOf('/');
        if (path[0] == '/')
        {
            path = UtilityMethods.TrimLeadingSlash(path);
            index--;
        }

        string itemPath = path.Insert(index, '/' + RecordTableEnumerator.Decode("", 14)) + RecordTableEnumerator.Decode("", 14);
        _package.GetArchive().CreateFile(itemPath, stream, true, FileAttributes.Archive);
    }

    /// <summary>
    /// Does nothing when the sheet has no comments. Otherwise it serializes them to a new numbered
    /// comments path, registers the part under _commentsRelationId and sets its content type.
    /// </summary>
    private void WriteComments(XlsWorksheet sheet)
    {
        if (sheet == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 0));

        XlsCommentsCollection comments = sheet.InnerComments;
        if (comments == null || comments.Count == 0)
            return;

        string comPath = CreateCommentsPath();

        MemoryStream stream = new MemoryStream();
        StreamWriter writer = new StreamWriter(stream);
        XmlWriter xmlWriter = UtilityMethods.CreateWriter(writer);

        PageSetupWriter serializator = _package.GetWriter();
        serializator.SerializeComments(xmlWriter, sheet);

        xmlWriter.Flush();
        writer.Flush();
        stream.Flush();

        _package.GetArchive().CreateFile(comPath, stream, true, FileAttributes.Archive);

        SheetRelations[_commentsRelationId] =
            new NamedFlag(string.Concat('/', comPath), RecordTableEnumerator.Decode("", 0));

        _package.PartContentTypes()[string.Concat('/', comPath)] = RecordTableEnumerator.Decode("", 0);
    }

    /// <summary>
    /// Advances the package drawing counter until the formatted name does not exist in the archive.
    /// With the counter at 1 and the name for 2 already present, the loop moves on to 3 and returns
    /// that name, so every call uses at least one number.
    /// </summary>
    private string CreateDrawingPath()
    {
        string path;
        do
        {
            AnchorInfo holder = _package;
            int index = holder.GetDrawingCount() + 1;
            holder.SetDrawingCount(index);
            path = string.Format(RecordTableEnumerator.Decode("", 5), index);
        }
        while (_package.GetArchive().IndexOf(path) != -1);
        return path;
    }

    /// <summary>
    /// Unlike CreateDrawingPath, this does not check the archive; it always returns the next
    /// counter value.
    /// </summary>
    private string CreateVmlPath()
    {
        AnchorInfo holder = _package;
        int index = holder.GetVmlCount() + 1;
        holder.SetVmlCount(index);
        return string.Format(cvmlPath, index);
    }

    /// <summary>
    /// Takes the next value of the package comments counter, with the same one-step increment as
    /// the VML path.
    /// </summary>
    private string CreateCommentsPath()
    {
        AnchorInfo holder = _package;
        int index = holder.GetCommentsCount() + 1;
        holder.SetCommentsCount(index);
        return string.Format(RecordTableEnumerator.Decode("", 10), index);
    }

    /// <summary>
    /// Writes a container element with a count attribute and one child element per list object.
    /// Each child carries the relation id that AddTableRelation just added to the sheet relations.
    /// Nothing is written when there are no list objects.
    /// </summary>
    internal void WriteListObjects(XmlWriter writer, XlsWorksheet worksheet)
    {
        if (writer == null)
            throw new ArgumentNullException(RecordTableEnumerator.Decode("", 10));

        IListObjects listObjects = worksheet.InnerListObjects;
        int count = listObjects != null ? listObjects.Count : 0;
        if (count == 0)
            return;

        writer.WriteStartElement(RecordTableEnumerator.Decode("", 10));
        writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), count.ToString());
        for (int i = 0; i < count; i++)
        {
            IListObject listObject = listObjects[i];
            string id = AddTableRelation(listObject);
            writer.WriteStartElement(RecordTableEnumerator.Decode("", 10));
            writer.WriteAttributeString(RecordTableEnumerator.Decode("", 10), RecordTableEnumerator.Decode("", 10), id);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Adds a relation to the table part with an absolute target and returns the id the collection
    /// assigns to it.
    /// </summary>
    private string AddTableRelation(IListObject listObject)
    {
        string path = _package.GetTablePath(listObject);
        NamedFlag relation = new NamedFlag(string.Concat('/', path), RecordTableEnumerator.Decode("", 5));
        return SheetRelations.Add(relation);
    }

    /// <summary>
    /// Resolves the relation, throwing an XmlException when the id is unknown. It moves the reader
    /// to the first element, reads the tables into the worksheet and marks the part as processed.
    /// </summary>
    internal void ReadPartXml(IWorksheet worksheet, string relationId, string folder)
    {
        NamedFlag relation = _sheetRelations[relationId];
        if (relation == null)
            throw new XmlException();

        string itemPath;
        XmlReader reader = _package.OpenPartReader(relation, folder, out itemPath);
        while (reader.NodeType != XmlNodeType.Element)
            reader.Read();

        TableReader tableReader = new TableReader();
        tableReader.ReadTables(reader, worksheet);
        _package.ProcessedParts()[itemPath] = null;
    }

    /// <summary>
    /// Reads each relation of the pivot table type into a new pivot table that is added to the
    /// worksheet, marks its part as processed and removes the relation from _sheetRelations so it
    /// is not written again. When called through WriteRelationParts, the loop runs over the copy
    /// built by RegisterSheetRelations, so these removals leave the loop alone.
    /// </summary>
    internal void ReadPivotTables(IWorksheet worksheet, string folder, RelationsCollection relations)
    {
        string itemPath = null;
        PivotTableCollection pivotTables = worksheet.PivotTables;

        foreach (KeyValuePair<string, NamedFlag> relation in relations)
        {
            if (relation.Value.RelationshipType == RecordTableEnumerator.Decode("", 14))
            {
                XmlReader reader = _package.OpenPartReader(relation.Value, folder, out itemPath);
                _ = worksheet.Workbook.PivotCaches;
                XlsPivotTable pivotTable = new XlsPivotTable((AppHost)((XlsWorksheet)worksheet).AppImplementation, worksheet);
                PivotTableReader.ReadPivotTable(reader, pivotTable);
                pivotTables.Add(pivotTable);
                _package.ProcessedParts().Add(itemPath, null);
                _sheetRelations.Remove(relation.Key);
            }
        }
    }

    /// <summary>
    /// Releases the held streams and the entry, and also disposes _package, so any other holder of
    /// that package object sees it as disposed.
    /// </summary>
    public void Dispose()
    {
        _part = null;
        _conditionalFormatStream = null;
        _sheetDataStream = null;
        _package.Dispose();
        GC.SuppressFinalize(this);
    }

    #endregion
}
