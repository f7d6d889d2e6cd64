/*
 * Reads a worksheet or chart sheet entry from the package archive into the object model, and later
 * writes it back together with the parts that hang off it: the relationships file, DrawingML and
 * VML drawings, comments, control properties, embedded OLE storages, pivot tables and table
 * references. The reading side, which includes several methods whose names begin with Write, fills
 * m_relations from the part's "_rels" file, parks raw conditional-format and extra XML in memory
 * streams, and marks consumed entries in the holder's processed items. The writing side
 * (WriteWorksheet, WriteChart) serializes the sheet first, then creates each dependent entry
 * through the shared WorkbookDataHolder and records a relation for it in m_relations, and only
 * then emits the sheet's relationships file. Part numbers for drawings, VML drawings and comments
 * come from counters on the holder, so every writer sharing one holder draws from the same
 * sequence.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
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
/// Per-sheet state carried from the read pass to the write pass; relation ids such as the drawing,
/// shapes, chart and comments ids are supplied through the setters or captured while reading, and
/// are reused when writing.
/// </summary>
internal class WorksheetPartWriter : IDisposable
{
	/// <summary>
	/// {0} receives the 1-based counter from GetVmlDrawingPartName, so a count of 3 yields
	/// xl/drawings/vmlDrawing3.vml.
	/// </summary>
	private const string m_vmlDrawingPath = @"xl/drawings/vmlDrawing{0}.vml";
	/// <summary>
	/// Filled by GetCommentPartName with the holder's incremented comment counter.
	/// </summary>
	private const string m_vmlCommentPath = @"xl/comments{0}.xml";
	/// <summary>
	/// Filled by GetDrawingPartName, which keeps incrementing until the formatted name is free in
	/// the archive.
	/// </summary>
	private const string m_vmldrawingPath = @"xl/drawings/drawing{0}.xml";
	private const string m_vmlExt = "vml";

	/// <summary>
	/// Entry of the sheet itself; WriteSheetPart sets it to null once reading is done, so methods
	/// that use m_part.Name afterwards need SetPart to be called first.
	/// </summary>
	private ZipEntry m_part;
	private WorkbookDataHolder m_book;
	/// <summary>
	/// Raw conditional formatting XML captured by ReadWorksheet; either consumed and cleared by
	/// ReadConditionalFormats or handed back to the serializer by WriteSheetXml.
	/// </summary>
	private MemoryStream m_conditionalFormatData;
	private string m_commentsRelationId;
	private string m_vmlRelationId;
	/// <summary>
	/// Relations of the sheet part, read from its .rels entry and extended by every write step;
	/// WriteSheetRelations serializes whatever is left in it.
	/// </summary>
	private RelationsCollection m_relations;
	/// <summary>
	/// Relations of the drawing part; replaced by WriteRelationPart when the related part has its
	/// own .rels, and written next to the drawing by WriteVmlDrawing when non-empty.
	/// </summary>
	private RelationsCollection m_shapeRelations;
	/// <summary>
	/// Created only through GetHeaderFooterRelations; when it was never created,
	/// WriteShapeRelations passes null and WriteRelationsFile writes nothing.
	/// </summary>
	private RelationsCollection m_headerFooterRelations;
	private string m_drawingRelationId;
	private string m_shapesRelationId;
	private string m_commentsPartName;
	private string m_chartRelationId;
	private Stream m_externalStream;
	/// <summary>
	/// Maps the sheet's path to the subset of its relations filtered by AddPartRelations;
	/// WriteRelationsByPart walks it later.
	/// </summary>
	private Dictionary<string, RelationsCollection> m_itemPathes;
	/// <summary>
	/// Maps a pivot table name to its relation id and part path joined by a separator, so writing a
	/// table with the same name again reuses both instead of allocating new ones.
	/// </summary>
	private Dictionary<string, string> chartPivotTables;
	/// <summary>
	/// Starts non-null because ReadWorksheet receives it by ref and may fill or replace it.
	/// </summary>
	private MemoryStream m_extraData = new MemoryStream();

	public WorksheetPartWriter(WorkbookDataHolder book, NamedFlag relation, string itemPath)
	{
		if (book == null)
			throw new ArgumentNullException("book");
		if (relation == null)
			throw new ArgumentNullException("part");

		// The entry is located by the holder from the relation and item path; the resulting entry
		// may still be null if the holder finds nothing.
		m_part = book.ResolveEntry(relation, itemPath);
		m_book = book;
	}

	public WorksheetPartWriter(WorkbookDataHolder book, ZipEntry part)
	{
		if (part == null) throw new ArgumentNullException("SpreadsheetPart");

		m_part = part;
		m_book = book;
	}

	#region PublicProperties

	/// <summary>
	/// The accessors below expose the shared holder, the entry and the relation ids to the
	/// serializers, which call back into this writer during serialization.
	/// </summary>
	public WorkbookDataHolder GetContext()
	{
		return m_book;
	}

	public ZipEntry GetPart()
	{
		return m_part;
	}

	public void SetPart(ZipEntry part)
	{
		m_part = part;
	}

	public string GetCommentsRelationId()
	{
		return m_commentsRelationId;
	}

	public void SetCommentsRelationId(string value)
	{
		m_commentsRelationId = value;
	}

	public string GetVmlRelationId()
	{
		return m_vmlRelationId;
	}

	public void SetVmlRelationId(string value)
	{
		m_vmlRelationId = value;
	}

	/// <summary>
	/// Lazily created so callers always get a collection; anything added here ends up in the
	/// sheet's .rels file written by WriteSheetRelations.
	/// </summary>
	public RelationsCollection GetRelations()
	{
		if (null == m_relations)
			m_relations = new RelationsCollection();
		return m_relations;
	}

	/// <summary>
	/// Same lazy pattern as GetRelations, for the drawing part's relations.
	/// </summary>
	public RelationsCollection GetShapeRelations()
	{
		if (null == m_shapeRelations)
			m_shapeRelations = new RelationsCollection();
		return m_shapeRelations;
	}

	public RelationsCollection GetHeaderFooterRelations()
	{
		if (null == m_headerFooterRelations)
			m_headerFooterRelations = new RelationsCollection();
		return m_headerFooterRelations;
	}

	public string GetDrawingRelationId()
	{
		return m_drawingRelationId;
	}

	public void SetDrawingRelationId(string value)
	{
		m_drawingRelationId = value;
	}

	public string GetShapesRelationId()
	{
		return m_shapesRelationId;
	}

	public void SetShapesRelationId(string value)
	{
		m_shapesRelationId = value;
	}

	public string GetCommentsPartName()
	{
		return m_commentsPartName;
	}

	public void SetCommentsPartName(string value)
	{
		m_commentsPartName = value;
	}

	public string GetChartRelationId()
	{
		return m_chartRelationId;
	}

	public void SetChartRelationId(string value)
	{
		m_chartRelationId = value;
	}

	public Stream GetExternalStream()
	{
		return m_externalStream;
	}

	public void SetExternalStream(Stream value)
	{
		m_externalStream = value;
	}

	#endregion

	#region Read

	/// <summary>
	/// Replays the buffered conditional formatting once the style list is available, then closes
	/// and nulls the buffer so a second call returns immediately.
	/// </summary>
	public void ReadConditionalFormats(List<CellStyle6> styles, XlsWorksheet sheet)
	{
		if (m_conditionalFormatData == null || m_conditionalFormatData.Length == 0)
			return;

		// The buffer was left positioned at its end after being filled, so it must be rewound
		// before a reader is created on it.
		m_conditionalFormatData.Position = 0;
		WorksheetXmlReader worksheetReader = m_book.GetWorksheetReader();
		XmlReader reader = UtilityMethods.CreateReader(m_conditionalFormatData);
		// When the reader starts on the wrapper element with the given local name, it steps one
		// node inward so the reader method sees the formatting elements themselves.
		if (reader.LocalName == RecordTableEnumerator.b("", 19))
			reader.Read();
		worksheetReader.ReadConditionalFormattings(reader, sheet.ConditionalFormats, styles);
		reader.Close();
		m_conditionalFormatData.Close();
		m_conditionalFormatData = null;
	}

	/// <summary>
	/// Reads the sheet XML into the sheet object: loads the sheet's relationships first, so
	/// relation ids met in the XML can be resolved, then reads the body and records the
	/// pivot-related relations for a later pass.
	/// </summary>
	public void WriteSheetPart(XlsWorksheet sheet, Dictionary<int, int> mergedCells)
	{
		WorksheetXmlReader worksheetReader = m_book.GetWorksheetReader();
		string itemPath = m_part.Name;
		// Builds the relationships path by inserting "/_rels" before the file name:
		// "xl/worksheets/sheet1.xml" has its last '/' at index 13, giving
		// "xl/worksheets/_rels/sheet1.xml.rels" and the directory "xl/worksheets".
		int index = itemPath.LastIndexOf('/');
		string workSheetItemDir = itemPath.Substring(0, index);
		string workSheetItem = itemPath.Insert(index, '/' + "_rels") + ".rels";

		ZipEntry relPart = m_book.GetArchive()[workSheetItem];
		XmlReader reader;
		// A sheet without a .rels entry leaves m_relations as it was, possibly null, and no pivot
		// pass is scheduled.
		if (relPart != null)
		{
			reader = UtilityMethods.CreateReader(relPart.DataStream);
			m_relations = worksheetReader.ReadRelations(reader);
			if (m_relations != null)
				m_relations.ItemPath = workSheetItem;
		}

		m_part.IsDirectory = true;
		reader = UtilityMethods.CreateReader(m_part.DataStream);
		// The buffers go by ref so the reader can fill or replace them with the conditional
		// formatting and extra XML it does not turn into objects.
		worksheetReader.ReadWorksheet(reader, sheet, workSheetItemDir, ref m_extraData, ref m_conditionalFormatData,
			m_book.GetStyleList(), m_book.GetProcessedItems(), mergedCells);

		if (m_relations != null && m_relations.Count > 0)
			AddPartRelations(itemPath);

		// Marks both the sheet entry and its .rels entry as handled so the holder does not treat
		// them as unknown parts.
		m_book.GetProcessedItems().Add(m_part.Name, null);
		m_book.GetProcessedItems().Add(workSheetItem, null);
		// From here on the writer has no entry; SetPart must supply one before any method that
		// reads m_part.Name.
		m_part = null;
	}

	/// <summary>
	/// Collects the relations of one type into a new collection keyed by the sheet path;
	/// m_itemPathes is recreated on each call, so only the latest path is kept.
	/// </summary>
	internal void AddPartRelations(string itemPath)
	{
		m_itemPathes = new Dictionary<string, RelationsCollection>();
		RelationsCollection pivotRelations = new RelationsCollection();

		foreach (KeyValuePair<string, NamedFlag> relation in m_relations)
		{
			if (relation.Value.GetValue() == RecordTableEnumerator.b("", 3))
				pivotRelations.Add(relation.Value);
			pivotRelations.ItemPath = m_relations.ItemPath;
		}

		m_itemPathes.Add(itemPath, pivotRelations);
	}

	/// <summary>
	/// Second pass after the sheet body is read: for each recorded sheet path, resolves targets
	/// relative to that path's directory and loads the pivot tables its relations point to.
	/// </summary>
	internal void WriteRelationsByPart(IWorksheet sheet)
	{
		if (m_itemPathes == null || m_itemPathes.Count <= 0)
			return;

		foreach (KeyValuePair<string, RelationsCollection> item in m_itemPathes)
		{
			string itemPath = item.Key;
			int index = itemPath.LastIndexOf('/');
			string directory = itemPath.Substring(0, index);
			WritePivotTableParts(sheet, directory, item.Value);
		}
	}

	/// <summary>
	/// Loads a chart sheet: its relations are read first from the path derived from the entry name,
	/// then the chart sheet XML is parsed into the chart.
	/// </summary>
	internal void LoadChartPart(XlsChart chart)
	{
		WorksheetXmlReader worksheetReader = m_book.GetWorksheetReader();
		string itemPath = m_part.Name;
		string relationsPath = WorkbookDataHolder.GetRelationsPath(itemPath);
		m_relations = m_book.LoadRelations(relationsPath);
		XmlReader reader = UtilityMethods.CreateReader(m_part.DataStream);
		worksheetReader.ReadChartSheet(reader, chart);
	}

	/// <summary>
	/// Reads the drawing part that relationId points to into shapes and returns that drawing's own
	/// relations; when the sheet has comments it also reads the comments part. Relations default to
	/// m_relations, and with none available it returns null without reading anything.
	/// </summary>
	public RelationsCollection WriteShapes(ShapeCollectionBase shapes, string relationId, RelationsCollection relations)
	{
		if (shapes == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 8));

		RelationsCollection shapeRelations = null;
		if (relations == null)
			relations = m_relations;
		if (relations == null)
			return shapeRelations;

		NamedFlag relation = relations[relationId];
		if (relation == null) throw new ArgumentException(RecordTableEnumerator.b("", 8));

		// Path.GetDirectoryName can return backslash separators, while archive entry names use
		// '/', so they are converted before resolving relation targets.
		string directory = Path.GetDirectoryName(m_part.Name);
		directory = directory.Replace('\\', '/');
		string itemPath;
		XmlReader reader = m_book.CreateRelationReader(relation, directory, out itemPath);
		string relationsPath = WorkbookDataHolder.GetRelationsPath(itemPath);
		shapeRelations = m_book.LoadRelations(relationsPath);
		// Only the folder of the drawing is passed on, so targets inside the drawing's relations
		// are resolved relative to it; a name without '/' is passed unchanged.
		int index = itemPath.LastIndexOf('/');
		if (index >= 0)
			itemPath = itemPath.Substring(0, index);
		m_book.GetWorksheetReader().ReadShapes(reader, shapes, shapeRelations, itemPath);

		XlsWorksheet sheet = shapes.Worksheet;
		if (sheet == null)
			return shapeRelations;

		IComments comments = sheet.Comments;
		// Comments are read only when the sheet already counts some; with zero the comments
		// relation is not looked up at all.
		int commentsCount = comments != null ? comments.Count : 0;
		if (commentsCount <= 0)
			return shapeRelations;

		// The comments relation is looked up in the sheet's own relations, not the passed
		// collection, and the out value is kept in m_commentsPartName for WriteComments.
		NamedFlag commentRelation = m_relations.FindRelationByType(RecordTableEnumerator.b("", 8), out m_commentsPartName);
		if (commentRelation == null)
		{
			(sheet.Comments as XlsCommentsCollection).Clear();
			return shapeRelations;
		}

		reader = m_book.CreateRelationReader(commentRelation, directory);
		m_book.GetWorksheetReader().ReadWorksheetElements(reader, sheet);
		return shapeRelations;
	}

	/// <summary>
	/// Loads the bytes of the part that relationId targets into an OLE object, copying over the
	/// content type registered for that part's absolute path and the relation's type.
	/// </summary>
	internal void WriteShapeImage(XlsWorksheetBase sheet, string relationId, OleObject oleObject)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 9));
		if (m_relations == null)
			return;

		NamedFlag relation = m_relations[relationId];
		if (relation == null) throw new ArgumentException(RecordTableEnumerator.b("", 9));

		string directory = Path.GetDirectoryName(m_part.Name);
		directory = directory.Replace('\\', '/');
		byte[] data = sheet.DataHolder.GetContext().ReadRelationBytes(relation, directory, false);
		string itemPath = relation.GetKey();
		itemPath = WorkbookDataHolder.CombinePath(directory, itemPath);
		itemPath = itemPath.Replace('\\', '/');
		// Content types are registered under absolute names, hence the leading '/'.
		string contentType = m_book.GetContentTypeByPath("/" + itemPath);
		oleObject.SetContentType(contentType);
		oleObject.SetRelationType(relation.GetValue());

		// In both branches the object becomes a container holding the raw part bytes, with Data
		// emptied and the storage name set to the part's file name, so WriteOleObject later writes
		// the bytes back as they were read.
		if (oleObject.GetObjectType() != OleObjectTypeMapper.DetectOleObjectType(RecordTableEnumerator.b("", 9)))
		{
			oleObject.SetContainerStream(new MemoryStream(data));
			oleObject.GetContainerStream().Position = 0;
			oleObject.SetIsContainer(true);
			oleObject.SetData(new byte[0]);
			oleObject.SetStorageName(Path.GetFileName(itemPath));
		}
		else
		{
			oleObject.SetContainerStream(new MemoryStream(data));
			oleObject.GetContainerStream().Position = 0;
			oleObject.SetIsContainer(true);
			oleObject.SetData(new byte[0]);
			itemPath = Path.GetFileName(itemPath);
			oleObject.SetStorageName(itemPath);
		}
	}

	/// <summary>
	/// Does nothing when the sheet has no relations; otherwise an unknown id yields a null
	/// relation, which WriteRelationPart rejects with ArgumentException.
	/// </summary>
	public void WriteRelation(XlsWorksheetBase sheet, string relationId, Dictionary<string, object> items)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		if (m_relations == null)
			return;

		NamedFlag relation = m_relations[relationId];
		WriteRelationPart(sheet, relation, items);
	}

	/// <summary>
	/// Reads the related part's content into the sheet, then removes the part and its .rels from
	/// the archive so they can be written fresh later, and drops from m_shapeRelations every
	/// relation id the reader reported as no longer needed.
	/// </summary>
	public void WriteRelationPart(XlsWorksheetBase sheet, NamedFlag relation, Dictionary<string, object> items)
	{
		if (relation == null) throw new ArgumentException(RecordTableEnumerator.b("", 1));

		string directory = Path.GetDirectoryName(m_part.Name);
		directory = directory.Replace('\\', '/');
		XmlReader reader = m_book.CreateRelationReader(relation, directory);
		string itemPath = WorkbookDataHolder.CombinePath(directory, relation.GetKey());
		WorksheetXmlReader worksheetReader = m_book.GetWorksheetReader();
		string relationsPath = WorkbookDataHolder.GetRelationsPath(itemPath);
		RelationsCollection relations = m_book.LoadRelations(relationsPath);
		// m_shapeRelations is replaced only when the related part has its own relationships;
		// otherwise the previous collection stays and still receives the removals below.
		if (relations != null)
			m_shapeRelations = relations;

		string partDirectory;
		WorkbookDataHolder.SplitPath(itemPath, out partDirectory);
		List<string> removedRelations = new List<string>();
		worksheetReader.ReadWorksheetContent(reader, sheet, partDirectory, removedRelations, items);

		ZipArchive archive = m_book.GetArchive();
		// Removal happens after reading, because the reader created above still streams from these
		// entries.
		archive.RemoveEntry(relationsPath);
		archive.RemoveEntry(itemPath);

		if (m_shapeRelations == null)
			return;

		for (int i = 0, count = removedRelations.Count; i < count; i++)
			m_shapeRelations.Remove(removedRelations[i]);
	}

	/// <summary>
	/// Reads a table part into the sheet; an id missing from m_relations throws XmlException, the
	/// same as malformed XML would.
	/// </summary>
	internal void ReadRelationXml(IWorksheet sheet, string relationId, string directory)
	{
		NamedFlag relation = m_relations[relationId];
		if (relation == null)
			throw new XmlException();

		string itemPath;
		XmlReader reader = m_book.CreateRelationReader(relation, directory, out itemPath);
		// Skips the XML declaration and whitespace so the table reader starts on the root element.
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();

		TableXmlReader tableReader = new TableXmlReader();
		tableReader.ReadTable(reader, sheet);
		m_book.GetProcessedItems()[itemPath] = null;
	}

	/// <summary>
	/// Loads every pivot table whose relation has the pivot type, adds it to the sheet and removes
	/// its relation from m_relations, since WritePivotTable adds a fresh relation for each table on
	/// save.
	/// </summary>
	internal void WritePivotTableParts(IWorksheet sheet, string directory, RelationsCollection relations)
	{
		string itemPath = null;
		PivotTableCollection pivotTables = sheet.PivotTables;

		foreach (KeyValuePair<string, NamedFlag> relation in relations)
		{
			if (relation.Value.GetValue() != RecordTableEnumerator.b("", 13))
				continue;

			XmlReader reader = m_book.CreateRelationReader(relation.Value, directory, out itemPath);
			XlsPivotTable pivotTable = new XlsPivotTable((IApplicationContext)((XlsWorksheet)sheet).AppImplementation, sheet);
			PivotTableReader.ReadPivotTable(reader, pivotTable);
			pivotTables.AddTable(pivotTable);
			m_book.GetProcessedItems().Add(itemPath, null);
			// Removal targets m_relations while the loop iterates the separate filtered
			// collection, so the enumeration is not disturbed.
			m_relations.Remove(relation.Key);
		}
	}

	#endregion

	#region Write Worksheet

	/// <summary>
	/// The order matters: the sheet XML is written first, each following step adds or removes
	/// relations in m_relations, and WriteSheetRelations runs last so the .rels file contains
	/// everything the earlier steps registered.
	/// </summary>
	public void WriteWorksheet(XlsWorksheet sheet, Dictionary<int, int> mergedCells, Dictionary<XlsPivotCache, string> cacheNames)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 0));

		WriteSheetXml(sheet, mergedCells);
		WriteDrawings(sheet);
		WriteComments(sheet);
		WriteShapeRelations(sheet, null);
		WriteOleObjects(sheet);
		WritePivotTables(sheet, cacheNames);
		WriteSheetRelations();
	}

	/// <summary>
	/// Serializes the sheet into a compressing entry source and loads the result into m_part,
	/// passing back the extra and conditional-format XML kept from reading.
	/// </summary>
	private void WriteSheetXml(XlsWorksheet sheet, Dictionary<int, int> mergedCells)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 9));

		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		EntrySource source = new EntrySource(new ZipArchive.StreamTransform(sheet.AppImplementation.CompressionLevel));
		StreamWriter sw = new StreamWriter(source);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		serializator.WriteWorksheet(writer, sheet, m_extraData, m_conditionalFormatData, mergedCells);
		writer.Flush();
		// Both the XML writer and the source are flushed before Load so all buffered bytes reach
		// the entry.
		source.Flush();
		m_part.Load(source);
	}

	/// <summary>
	/// Writes the sheet's .rels entry at the same path WriteSheetPart read it from; with no
	/// relations no file is written.
	/// </summary>
	private void WriteSheetRelations()
	{
		if (m_relations == null || m_relations.Count <= 0)
			return;

		string itemPath = m_part.Name;
		int index = itemPath.LastIndexOf('/');
		string relationsPath = itemPath.Insert(index, '/' + "_rels") + ".rels";
		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		serializator.WriteRelations(writer, m_relations);
		writer.Flush();
		sw.Flush();
		m_book.GetArchive().SetEntryStream(relationsPath, ms, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Same as WriteSheetRelations for an explicit part path; itemPath must contain '/', otherwise
	/// Insert at index -1 throws ArgumentOutOfRangeException.
	/// </summary>
	internal void WriteSheetRelationsFile(string itemPath)
	{
		if (m_relations == null || m_relations.Count <= 0)
			return;

		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		m_book.GetWorksheetWriter().WriteRelations(writer, m_relations);
		writer.Flush();
		sw.Flush();
		ms.Flush();
		int index = itemPath.LastIndexOf('/');
		string relationsPath = itemPath.Insert(index, '/' + "_rels") + ".rels";
		m_book.GetArchive().SetEntryStream(relationsPath, ms, true, FileAttributes.Archive);
	}

	/// <summary>
	/// Writes a relationships file next to any part, accepting paths with or without a leading '/';
	/// null or empty relations produce no file.
	/// </summary>
	internal void WriteRelationsFile(RelationsCollection relations, string itemPath)
	{
		if (itemPath == null)
			throw new ArgumentOutOfRangeException(itemPath);
		if (itemPath.Length == 0)
			throw new ArgumentOutOfRangeException(itemPath);
		if (relations == null || relations.Count <= 0)
			return;

		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		m_book.GetWorksheetWriter().WriteRelations(writer, relations);
		writer.Flush();
		sw.Flush();
		ms.Flush();
		int index = itemPath.LastIndexOf('/');
		// Indexing the first character is valid here because empty paths were rejected above.
		if (itemPath[0] == '/')
		{
			itemPath = UtilityMethods.TrimLeadingSlash(itemPath);
			// With "/xl/drawings/drawing1.xml" the last '/' is at 12; after the leading character
			// is dropped it sits at 11, so the index is moved back by one to keep pointing at the
			// same slash, giving "xl/drawings/_rels/drawing1.xml.rels".
			index--;
		}
		string relationsPath = itemPath.Insert(index, '/' + "_rels") + ".rels";
		m_book.GetArchive().SetEntryStream(relationsPath, ms, true, FileAttributes.Archive);
	}

	#endregion

	#region Write OleObject

	/// <summary>
	/// Only embedded objects get a storage part; objects with any other link type are skipped.
	/// </summary>
	private void WriteOleObjects(XlsWorksheet sheet)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 16));
		if (!sheet.HasOleObjects)
			return;

		OleObjectCollection oleObjects = (OleObjectCollection)sheet.OleObjects;
		foreach (IOleObject item in oleObjects)
		{
			OleObject oleObject = (OleObject)item;
			if (oleObject.GetOleLinkType() == OleLinkType.Embed)
				WriteOleObject(sheet, oleObject);
		}
	}

	/// <summary>
	/// Writes one embedded object's storage under a generated name when it has none, then registers
	/// its relation under the object's relation id and a content-type override for its absolute
	/// path.
	/// </summary>
	private void WriteOleObject(XlsWorksheet sheet, OleObject oleObject)
	{
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		if (oleObject.GetStorageName() == null)
			oleObject.SetStorageName(OleObjectTypeMapper.NextUniqueName());

		string itemPath = RecordTableEnumerator.b("", 16) + oleObject.GetStorageName();
		Stream stream;
		// Containers loaded by WriteShapeImage are written back as their raw bytes; other objects
		// have their storage rebuilt by CreateOleStorage.
		if (oleObject.GetIsContainer())
			stream = oleObject.GetContainerStream();
		else
			stream = CreateOleStorage(oleObject, serializator);

		m_book.GetArchive().SetEntryStream(itemPath, stream, true, FileAttributes.Archive);
		GetRelations()[oleObject.GetRelationId()] = new NamedFlag("/" + itemPath, oleObject.GetRelationType());
		m_book.GetContentTypeOverrides()["/" + itemPath] = oleObject.GetContentType();
	}

	/// <summary>
	/// Builds a new compound file whose root holds a copy of every stream in the sub-storage named
	/// after the object, with a new class id on the root entry, and returns it rewound to position
	/// 0.
	/// </summary>
	private Stream CreateOleStorage(OleObject oleObject, WorksheetXmlWriter5 serializator)
	{
		string storageName = oleObject.GetStorageName();
		oleObject.GetContainerStream().Position = 0;
		if (oleObject.GetContainerStream() == null)
			throw new Exception(RecordTableEnumerator.b("", 16));

		CompoundFile2 source = new CompoundFile2(oleObject.GetContainerStream());
		IStringList storage = source.RootStorage.OpenStorage(storageName);
		CompoundFile2 target = new CompoundFile2();
		target.Directory.Entries[0].ClassId = OleObjectTypeMapper.NewClassId();

		for (int i = 0, count = storage.StreamNames.Length; i < count; i++)
		{
			StorageStream targetStream = target.RootStorage.CreateStream(storage.StreamNames[i]);
			StorageStream sourceStream = storage.OpenStream(storage.StreamNames[i]);
			// Each stream is copied whole through a buffer sized to its full length.
			byte[] buffer = new byte[sourceStream.Length];
			sourceStream.Read(buffer, 0, buffer.Length);
			targetStream.Write(buffer, 0, buffer.Length);
			sourceStream.Close();
			sourceStream.Dispose();
			targetStream.Close();
			targetStream.Dispose();
		}

		MemoryStream result = new MemoryStream();
		target.Save(result);
		target.Dispose();
		result.Position = 0;
		return result;
	}

	#endregion

	#region Write Chart sheet

	/// <summary>
	/// Chart sheets follow the same pattern as worksheets, with the relations file written last so
	/// it includes the drawing and any VML relations added before it.
	/// </summary>
	public void WriteChart(XlsChart chart)
	{
		if (chart == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 12));

		WriteChartSheet(chart);
		WriteVmlShapes(chart);
		WriteShapeRelations(chart, null);
		WriteSheetRelations();
	}

	/// <summary>
	/// Allocates the drawing part name and its relation id before the chart sheet XML is written,
	/// because that XML references the drawing by this id; then writes the drawing, the chart part
	/// it points to and the drawing's relations.
	/// </summary>
	private void WriteChartSheet(XlsChart chart)
	{
		if (chart == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 1));

		string drawingItem = GetDrawingPartName();
		string relationId = GetRelations().GenerateRelationId();
		m_relations[relationId] = new NamedFlag("/" + drawingItem, RecordTableEnumerator.b("", 1));
		m_book.GetContentTypeOverrides()["/" + drawingItem] = RecordTableEnumerator.b("", 1);

		ChartXmlWriter serializator = new ChartXmlWriter();
		EntrySource source = new EntrySource(new ZipArchive.StreamTransform(chart.AppImplementation.CompressionLevel));
		StreamWriter sw = new StreamWriter(source);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		serializator.WriteChartSheet(writer, chart, relationId);
		writer.Flush();
		source.Flush();
		m_part.Load(source);

		// Filled by WriteChartDrawing and WriteChartPart, and written only after both have run so
		// it contains the chart relation.
		RelationsCollection drawingRelations = new RelationsCollection();
		string chartRelationId = WriteChartDrawing(chart, drawingItem, drawingRelations);
		WriteChartPart(chart, drawingRelations, chartRelationId);
		WriteRelationsFile(drawingRelations, drawingItem);
	}

	/// <summary>
	/// Writes the chart XML part and registers it in the drawing's relations under the id reserved
	/// by WriteChartDrawing; a chart without a DataHolder is registered with the holder under its
	/// part name first.
	/// </summary>
	private void WriteChartPart(XlsChart chart, RelationsCollection relations, string relationId)
	{
		string item = ChartShapeWriter.GetNewChartXmlName(this, chart);
		relations[relationId] = new NamedFlag(item, RecordTableEnumerator.b("", 13));
		m_book.GetContentTypeOverrides()[item] = RecordTableEnumerator.b("", 13);

		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		ChartXmlWriter serializator = new ChartXmlWriter();
		if (chart.DataHolder == null)
			m_book.RegisterChart(chart, item);

		serializator.WriteChart(writer, chart, item);
		writer.Flush();
		sw.Flush();
		// The relation target and the content-type override keep the leading '/', but archive
		// entry names do not, so it is trimmed only here.
		item = UtilityMethods.TrimLeadingSlash(item);
		m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);
		WriteRelationsFile(chart.Relations, item);
	}

	/// <summary>
	/// Writes the drawing part that hosts the chart and returns the relation id it uses to
	/// reference the chart.
	/// </summary>
	private string WriteChartDrawing(XlsChart chart, string item, RelationsCollection relations)
	{
		if (chart == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 1));
		if (relations == null) throw new ArgumentNullException();
		if (item == null) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));
		if (item.Length == 0) throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 1));

		string relationId = relations.GenerateRelationId();
		// A null placeholder reserves the id in the collection; WriteChartPart later replaces it
		// with the real chart relation.
		relations[relationId] = null;

		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		ChartXmlWriter serializator = new ChartXmlWriter();
		serializator.WriteChartEx(writer, chart, relationId);
		writer.Flush();
		sw.Flush();
		m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);
		return relationId;
	}

	#endregion

	#region Write PivotTables

	private void WritePivotTables(XlsWorksheet sheet, Dictionary<XlsPivotCache, string> cacheNames)
	{
		PivotTablesCollection pivotTables = sheet.InnerPivotTables;
		if (pivotTables == null || pivotTables.Count <= 0)
			return;

		for (int i = 0, count = pivotTables.Count; i < count; i++)
			WritePivotTable((XlsPivotTable)pivotTables[i], cacheNames);
	}

	/// <summary>
	/// Writes one pivot table part: reuses the relation id and path from an earlier write of a
	/// table with the same name, otherwise allocates new ones, applies the report filters to field
	/// item visibility, serializes the table and writes its .rels pointing at its cache part. A
	/// cache absent from cacheNames makes the dictionary lookup throw KeyNotFoundException.
	/// </summary>
	private void WritePivotTable(XlsPivotTable item, Dictionary<XlsPivotCache, string> cacheNames)
	{
		if (item == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 4));

		string relationId = "";
		string table = "";
		if (chartPivotTables == null)
			chartPivotTables = new Dictionary<string, string>();

		if (chartPivotTables.ContainsKey(item.Name))
		{
			// Any stored value that does not split into exactly two pieces is ignored, and the
			// code below falls back to a fresh id and path.
			string[] parts = chartPivotTables[item.Name].Split(new char[] { ':' });
			if (parts.Length == 2)
			{
				relationId = parts[0];
				table = parts[1];
			}
		}

		if (string.IsNullOrEmpty(relationId))
		{
			relationId = GetRelations().GenerateRelationId();
			table = m_book.GetNextPivotTablePath();
		}

		MemoryStream memoryStream = new MemoryStream();
		XmlWriter writer = UtilityMethods.CreateWriter(memoryStream, Encoding.UTF8);

		for (int i = 0; i < item.ReportFilters.Count; i++)
		{
			PivotReportFilter pageFilter = item.ReportFilters[i];
			PivotField p = item.PivotFields[pageFilter.FieldName] as PivotField;
			// Filters naming a field the table does not have are skipped.
			if (p == null)
				continue;

			if (pageFilter.IsNew)
			{
				// A new filter with no selection at all is skipped, leaving its field's axis
				// unchanged.
				if (pageFilter.FieldString == null && pageFilter.FilterItemStrings.Count == 0)
					continue;

				// A new filter moves its field to the page axis and adds it to the page fields
				// only if it was not already there.
				if (p.Axis != AxisTypes.Page)
				{
					p.Axis = AxisTypes.Page;
					item.PivotPageFields.Add(p);
				}
			}

			// The filter's field index is refreshed from the cache when the cache knows the field
			// by name, and the pivot field is given the same index.
			if (item.Cache.CacheFields[pageFilter.FieldName] != null)
				pageFilter.FieldIndex = item.Cache.CacheFields[pageFilter.FieldName].Index;
			p.FieldIndex = pageFilter.FieldIndex;

			int itemIndex;
			// Multi-select works by first listing every cache item as removed, then marking each
			// selected item visible and striking it from that list, and finally hiding whatever
			// remains; with cache items A, B, C and selection B, B ends up visible and A and C
			// hidden.
			if (pageFilter.IsMultipleSelect)
			{
				item.PivotFields[pageFilter.FieldIndex].IsMultiSelected = true;
				string fieldType = item.Cache.CacheFields[pageFilter.FieldIndex].DataType.ToString();

				foreach (object value in item.Cache.CacheFields[pageFilter.FieldIndex].Items)
				{
					// Null cache items are represented by the empty string, matching the
					// empty-selection case handled below.
					if (value == null)
						pageFilter.RemovedStrings.Add("");
					else
						pageFilter.RemovedStrings.Add(value.ToString());
				}

				if (fieldType.Contains(RecordTableEnumerator.b("", 4)))
				{
					if (fieldType.Contains(RecordTableEnumerator.b("", 4)))
					{
						for (int j = 0; j < pageFilter.FilterItemStrings.Count; j++)
						{
							if (string.IsNullOrEmpty(pageFilter.FilterItemStrings[j]))
							{
								itemIndex = item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf("");
								if (itemIndex != -1)
								{
									WriteTablePartProperties(item, pageFilter, itemIndex, false);
									pageFilter.RemovedStrings.Remove("");
								}
							}
							else
							{
								// Non-empty selections are parsed as integers here, so a
								// non-numeric string throws FormatException.
								int intIndex = int.Parse(pageFilter.FilterItemStrings[j]);
								itemIndex = item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(intIndex);
								if (itemIndex != -1)
								{
									WriteTablePartProperties(item, pageFilter, itemIndex, false);
									pageFilter.RemovedStrings.Remove(intIndex.ToString());
								}
							}
						}
					}
					else
					{
						double doubleVal = 0d;
						for (int j = 0; j < pageFilter.FilterItemStrings.Count; j++)
						{
							double.TryParse(pageFilter.FilterItemStrings[j], out doubleVal);
							itemIndex = item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(doubleVal);
							if (itemIndex != -1)
							{
								WriteTablePartProperties(item, pageFilter, itemIndex, false);
								pageFilter.RemovedStrings.Remove(doubleVal.ToString());
							}
						}
					}
				}
				else
				{
					for (int j = 0; j < pageFilter.FilterItemStrings.Count; j++)
					{
						itemIndex = item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(pageFilter.FilterItemStrings[j]);
						if (itemIndex != -1)
						{
							WriteTablePartProperties(item, pageFilter, itemIndex, false);
							pageFilter.RemovedStrings.Remove(pageFilter.FilterItemStrings[j]);
						}
					}
				}

				// Each remaining entry is turned back into the cache's value type so IndexOf can
				// find it; empty strings map to null.
				for (int j = 0; j < pageFilter.RemovedStrings.Count; j++)
				{
					object field;
					if (string.IsNullOrEmpty(pageFilter.RemovedStrings[j]))
						field = null;
					else if (fieldType.Contains(RecordTableEnumerator.b("", 4)))
					{
						if (fieldType.Contains(RecordTableEnumerator.b("", 4)))
							field = int.Parse(pageFilter.RemovedStrings[j]);
						else
							field = float.Parse(pageFilter.RemovedStrings[j]);
					}
					else
						field = pageFilter.RemovedStrings[j];

					itemIndex = item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(field);
					WriteTablePartProperties(item, pageFilter, itemIndex, true);
				}

				WriteTablePartProperties(item, pageFilter, -1, true);
			}
			else
			{
				// Single select: clears multi-selection, resolves the selected item's position in
				// the cache, maps it through ItemIndexs to the field's item index and copies that
				// to both the pivot field and the page field.
				item.PivotFields[pageFilter.FieldIndex].IsMultiSelected = false;
				string strColName = item.Cache.CacheFields[pageFilter.FieldIndex].DataType.ToString();

				if (pageFilter.ItemIndex != -1 || pageFilter.FieldString != RecordTableEnumerator.b("", 4))
				{
					if (strColName.Contains(RecordTableEnumerator.b("", 4)))
					{
						if (strColName.Contains(RecordTableEnumerator.b("", 4)))
						{
							float floatVal;
							// A value that fails to parse leaves 0, so the lookup then searches
							// the cache for 0.
							float.TryParse(pageFilter.FieldString, out floatVal);
							pageFilter.ItemIndex = item.PivotFields[pageFilter.FieldIndex].ItemIndexs[item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(floatVal)];
						}
					}
					else if (strColName.Contains(RecordTableEnumerator.b("", 4)))
					{
						DateTime dateTimeVal;
						DateTime.TryParse(pageFilter.FieldString, out dateTimeVal);
						pageFilter.ItemIndex = item.PivotFields[pageFilter.FieldIndex].ItemIndexs[item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(dateTimeVal)];
					}
					else
					{
						pageFilter.ItemIndex = item.PivotFields[pageFilter.FieldIndex].ItemIndexs[item.Cache.CacheFields[pageFilter.FieldIndex].Items.IndexOf(pageFilter.FieldString)];
					}

					PivotField pageField = item.PageFields[pageFilter.FieldName] as PivotField;
					PivotField pivotField = item.PivotFields[pageFilter.FieldIndex];
					if (pivotField != null)
						pivotField.ItemIndex = pageFilter.ItemIndex;
					if (pageField != null)
						pageField.ItemIndex = pageFilter.ItemIndex;
				}

				// Hidden flags from any earlier multi-selection are cleared so every item of the
				// field shows again.
				foreach (KeyValuePair<int, PivotItemState> itemOption in item.PivotFields[pageFilter.FieldIndex].ItemOptions)
				{
					if (itemOption.Value != null)
						itemOption.Value.IsHidden = false;
				}
			}
		}

		PivotTableWriter.WritePivotTable(writer, item);
		writer.Flush();
		m_book.GetArchive().SetEntryStream(table, memoryStream, true, FileAttributes.Archive);
		m_book.RegisterContentType(table, RecordTableEnumerator.b("", 4));
		GetRelations()[relationId] = new NamedFlag("/" + table, RecordTableEnumerator.b("", 4));

		RelationsCollection relations = new RelationsCollection();
		string relationsId = relations.GenerateRelationId();
		string cacheName = cacheNames[item.Cache];
		relations[relationsId] = new NamedFlag("/" + cacheName, RecordTableEnumerator.b("", 4));
		m_book.SaveRelations(table, relations);

		if (chartPivotTables.ContainsKey(item.Name))
			return;

		chartPivotTables.Add(item.Name, relationId + RecordTableEnumerator.b("", 4) + table);
	}

	/// <summary>
	/// Sets the hidden flag on the item state at itemIndex, creating the state first when that slot
	/// is empty.
	/// </summary>
	private void WriteTablePartProperties(XlsPivotTable item, PivotReportFilter pageFilter, int itemIndex, bool flag)
	{
		if (item.PivotFields[pageFilter.FieldIndex].ItemOptions[itemIndex] == null)
		{
			item.PivotFields[pageFilter.FieldIndex].ItemOptions[itemIndex] = new PivotItemState();
			item.PivotFields[pageFilter.FieldIndex].ItemOptions[itemIndex].IsHidden = flag;
			return;
		}

		item.PivotFields[pageFilter.FieldIndex].ItemOptions[itemIndex].IsHidden = flag;
	}

	#endregion

	#region Write Shapes

	/// <summary>
	/// Writes the sheet's drawings. A sheet with no shapes and no unknown VML writes nothing; for
	/// worksheets a chart relation left from reading is also dropped so the .rels file does not
	/// point to a drawing that is never written.
	/// </summary>
	private void WriteDrawings(XlsWorksheetBase sheet)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		int shapesCount = sheet.Shapes.Count;
		if (shapesCount == 0 && sheet is IWorksheet && !sheet.UnknownVmlShapes)
		{
			if (m_chartRelationId != null)
			{
				m_relations.Remove(m_chartRelationId);
				m_chartRelationId = null;
			}
			return;
		}

		if (shapesCount == 0 && !sheet.UnknownVmlShapes)
			return;

		WriteVmlShapes(sheet);
		// The chart relation is also dropped when VML was written but no DrawingML drawing was
		// needed.
		if (!WriteDrawingPart(sheet) && m_chartRelationId != null)
		{
			m_relations.Remove(m_chartRelationId);
			m_chartRelationId = null;
		}
		WriteControlProperties(sheet);
	}

	/// <summary>
	/// The drawing is registered under m_chartRelationId, so that id must be set before a drawing
	/// is written.
	/// </summary>
	private bool WriteDrawingPart(XlsWorksheetBase sheet)
	{
		return WriteVmlDrawing(sheet, GetRelations(), m_chartRelationId, RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
	}

	/// <summary>
	/// Writes a DrawingML part only when shapes remain after discounting VML shapes and auto-filter
	/// entries, or when a chart requires it; with 5 shapes, 2 VML and 3 auto-filters the count is 0
	/// and nothing is written unless a chart is present. Returns whether the part was written.
	/// </summary>
	public bool WriteVmlDrawing(XlsWorksheetBase sheet, RelationsCollection relations, string relationId, string contentType, string relationType)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 16));

		CollectionBase2 shapes = sheet.InnerShapes;
		XlsWorksheet worksheet = sheet as XlsWorksheet;
		int autoFiltersCount = worksheet != null ? worksheet.AutoFilters.Count : 0;

		if (shapes.Count - sheet.VmlShapesCount - autoFiltersCount <= 0 && !WorksheetXmlWriter5.CheckChartNecessary(shapes))
			return false;

		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		serializator.Serialize(writer, shapes, this);
		writer.Flush();
		sw.Flush();
		ms.Flush();

		// The part name is taken only after serialization succeeded, so the drawing counter
		// advances just for parts that are stored.
		string item = GetDrawingPartName();
		m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);
		string target = "/" + item;
		relations[relationId] = new NamedFlag(target, relationType);
		m_book.GetContentTypeOverrides()[target] = contentType;

		// The drawing's own relations, such as image or chart references collected in
		// m_shapeRelations, go to a .rels file next to it.
		if (m_shapeRelations != null && m_shapeRelations.Count > 0)
			WriteRelationsFile(m_shapeRelations, item);

		return true;
	}

	/// <summary>
	/// Writes one control-properties part per VML comment shape, numbered from 1 in shape order,
	/// and links it from the sheet's relations using the relation id found for that shape's id in
	/// the external stream.
	/// </summary>
	private void WriteControlProperties(XlsWorksheetBase sheet)
	{
		int shapesCount = sheet.Shapes.Count;
		int controlIndex = 1;

		for (int i = 0; i < shapesCount; i++)
		{
			XlsShape shape = sheet.Shapes[i] as XlsShape;
			// Non-VML and non-comment shapes are skipped before controlIndex is incremented, so
			// they consume no number.
			if (!shape.VmlShape)
				continue;

			string objectType = string.Empty;
			int alignment = 0;
			bool isTextLocked = true;
			int shapeId = 0;

			if (!(shape is CommentShape))
				continue;

			CommentShape comment = shape as CommentShape;
			objectType = RecordTableEnumerator.b("", 17);
			alignment = (int)comment.HAlignment;
			isTextLocked = comment.IsTextLocked;
			shapeId = comment.ShapeId;

			string item = RecordTableEnumerator.b("", 17) + controlIndex + RecordTableEnumerator.b("", 17);
			MemoryStream ms = new MemoryStream();
			StreamWriter sw = new StreamWriter(ms);
			XmlWriter writer = UtilityMethods.CreateWriter(sw, true);
			writer.WriteStartDocument(true);
			writer.WriteStartElement(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), objectType);
			if (alignment == 1)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			if (isTextLocked)
				writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
			writer.WriteEndElement();
			writer.WriteEndDocument();
			sw.Flush();
			ms.Flush();
			m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);

			if (sheet.DataHolder.GetExternalStream() != null)
			{
				// The external stream is rewound on every pass because the previous shape's scan
				// left it positioned where reading stopped.
				sheet.DataHolder.GetExternalStream().Seek(0L, SeekOrigin.Begin);
				XmlReader reader = UtilityMethods.CreateReader(sheet.DataHolder.GetExternalStream(), true);
				if (!reader.IsEmptyElement)
				{
					reader.Read();
					// Scans elements until the closing tag with the given name; only the first
					// element whose shape id matches creates a relation, and a shape without a
					// match gets a part but no relation.
					while (!(reader.NodeType == XmlNodeType.EndElement && reader.LocalName == RecordTableEnumerator.b("", 17)))
					{
						if (reader.NodeType == XmlNodeType.Element && reader.LocalName == RecordTableEnumerator.b("", 17))
						{
							string controlShapeId = string.Empty;
							string relationId = string.Empty;
							if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
								controlShapeId = reader.Value;
							if (reader.MoveToAttribute(RecordTableEnumerator.b("", 17)))
								relationId = reader.Value;
							reader.MoveToAttribute(RecordTableEnumerator.b("", 17));

							if (shapeId == int.Parse(controlShapeId))
							{
								GetRelations()[relationId] = new NamedFlag("/" + item, RecordTableEnumerator.b("", 17));
								break;
							}
						}
						reader.Read();
					}
				}
			}

			controlIndex++;
		}
	}

	/// <summary>
	/// Writes the sheet's VML shapes to a freshly numbered VML part and links it under
	/// m_drawingRelationId; a sheet without VML shapes instead drops that relation.
	/// </summary>
	private void WriteVmlShapes(XlsWorksheetBase sheet)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 15));

		if (!sheet.HasVmlShapes)
		{
			if (m_drawingRelationId != null)
			{
				m_relations.Remove(m_drawingRelationId);
				m_drawingRelationId = null;
			}
			return;
		}

		// Registers the default content type for the VML extension, since these parts get no
		// per-part override.
		m_book.GetContentTypeDefaults()[RecordTableEnumerator.b("", 15)] = RecordTableEnumerator.b("", 15);
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		string item = GetVmlDrawingPartName();
		RelationsCollection relations = new RelationsCollection();
		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw, true);
		serializator.Serialize(writer, sheet.InnerShapes, this, serializator.GetWriters(), relations);
		sw.Flush();
		ms.Flush();
		m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);
		GetRelations()[m_drawingRelationId] = new NamedFlag("/" + item, RecordTableEnumerator.b("", 15));
		// Relations collected by the serializer while writing the shapes go into the VML part's
		// own .rels file; an empty collection writes none.
		WriteRelationsFile(relations, item);
	}

	/// <summary>
	/// Writes header and footer VML shapes to their own VML part and links it under
	/// m_shapesRelationId; with no such shapes, the relation is removed only when it is still a
	/// null placeholder.
	/// </summary>
	internal void WriteShapeRelations(XlsWorksheetBase sheet, RelationsCollection relations)
	{
		if (sheet == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 19));

		XlsHeaderFooterShapeCollection shapes = sheet.InnerHeaderFooterShapes;
		if (relations == null)
			relations = GetRelations();

		if (shapes == null || shapes.Count == 0)
		{
			if (m_shapesRelationId != null && relations[m_shapesRelationId] == null)
				relations.Remove(m_shapesRelationId);
			return;
		}

		m_book.GetContentTypeDefaults()[RecordTableEnumerator.b("", 19)] = RecordTableEnumerator.b("", 19);
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		// Shares the VML counter with WriteVmlShapes, so a worksheet with both gets two
		// consecutive numbers, for example vmlDrawing1.vml and vmlDrawing2.vml.
		string item = GetVmlDrawingPartName();
		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw, true);
		serializator.Serialize(writer, shapes, this, serializator.GetAltWriters(), relations);
		sw.Flush();
		ms.Flush();
		m_book.GetArchive().SetEntryStream(item, ms, true, FileAttributes.Archive);
		relations[m_shapesRelationId] = new NamedFlag("/" + item, RecordTableEnumerator.b("", 19));
		WriteRelationsFile(m_headerFooterRelations, item);
	}

	#endregion

	#region Write Comment

	/// <summary>
	/// Writes the comments part with a fresh number and links it under m_commentsPartName, the
	/// value captured by WriteShapes or set through SetCommentsPartName, along with a content-type
	/// override for its absolute path.
	/// </summary>
	private void WriteComments(XlsWorksheet sheet)
	{
		if (sheet == null) throw new ArgumentNullException("worksheet");

		XlsCommentsCollection comments = sheet.InnerComments;
		if (comments == null || comments.Count == 0)
			return;

		string fileName = GetCommentPartName();
		MemoryStream ms = new MemoryStream();
		StreamWriter sw = new StreamWriter(ms);
		XmlWriter writer = UtilityMethods.CreateWriter(sw);
		WorksheetXmlWriter5 serializator = m_book.GetWorksheetWriter();
		serializator.WriteWorksheetExtensions(writer, sheet);
		writer.Flush();
		sw.Flush();
		ms.Flush();
		m_book.GetArchive().SetEntryStream(fileName, ms, true, FileAttributes.Archive);
		GetRelations()[m_commentsPartName] = new NamedFlag("/" + fileName, RecordTableEnumerator.b("", 13));
		m_book.GetContentTypeOverrides()["/" + fileName] = RecordTableEnumerator.b("", 13);
	}

	#endregion

	#region Part names

	/// <summary>
	/// Increments the holder's drawing counter until the name is free: with the counter at 2 and
	/// drawing3.xml already in the archive, it tries 3, then 4, returns drawing4.xml and leaves the
	/// counter at 4.
	/// </summary>
	private string GetDrawingPartName()
	{
		int id;
		string name;
		do
		{
			id = m_book.GetDrawingCount() + 1;
			m_book.SetDrawingCount(id);
			name = string.Format(m_vmldrawingPath, id);
		}
		while (m_book.GetArchive().IndexOfEntry(name) != -1);

		return name;
	}

	/// <summary>
	/// Unlike GetDrawingPartName, this does not check the archive; it simply takes the next number.
	/// </summary>
	private string GetVmlDrawingPartName()
	{
		int id = m_book.GetVmlDrawingCount() + 1;
		m_book.SetVmlDrawingCount(id);
		return string.Format(m_vmlDrawingPath, id);
	}

	/// <summary>
	/// Also takes the next number without checking the archive.
	/// </summary>
	private string GetCommentPartName()
	{
		int id = m_book.GetCommentCount() + 1;
		m_book.SetCommentCount(id);
		return string.Format(m_vmlCommentPath, id);
	}

	#endregion

	#region Write Table

	/// <summary>
	/// Writes the sheet's table references: nothing at all for zero tables, otherwise a wrapper
	/// element with a count attribute and one child per table carrying the relation id created for
	/// that table.
	/// </summary>
	internal void WriteListObjects(XmlWriter writer, XlsWorksheet sheet)
	{
		if (writer == null) throw new ArgumentNullException(RecordTableEnumerator.b("", 17));

		IListObjects listObjects = sheet.InnerListObjects;
		int listObjectsCount = listObjects != null ? listObjects.Count : 0;
		if (listObjectsCount == 0)
			return;

		writer.WriteStartElement(RecordTableEnumerator.b("", 17));
		writer.WriteAttributeString(RecordTableEnumerator.b("", 17), listObjectsCount.ToString());
		for (int i = 0; i < listObjectsCount; i++)
		{
			IListObject listObject = listObjects[i];
			string relationId = WriteListObject(listObject);
			writer.WriteStartElement(RecordTableEnumerator.b("", 17));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), relationId);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The table's path comes from the holder, and the relation id is the one Add assigns in the
	/// sheet's relations.
	/// </summary>
	private string WriteListObject(IListObject tableObject)
	{
		string item = m_book.GetTablePath(tableObject);
		NamedFlag relation = new NamedFlag("/" + item, RecordTableEnumerator.b("", 11));
		return GetRelations().Add(relation);
	}

	#endregion

	/// <summary>
	/// Copies this writer for another holder: the entry is looked up by name in the new archive,
	/// and the relation collections and streams are copied so the clone can change them
	/// independently. Fields not reassigned here, such as m_itemPathes and chartPivotTables, keep
	/// pointing to the same objects as the original because MemberwiseClone copies references.
	/// </summary>
	internal WorksheetPartWriter CloneWithContext(WorkbookDataHolder book)
	{
		WorksheetPartWriter result = (WorksheetPartWriter)MemberwiseClone();
		result.m_book = book;

		if (m_part != null)
			result.m_part = book.GetArchive()[m_part.Name];

		result.m_relations = (RelationsCollection)ArrayCloner2.CloneItem(m_relations);
		result.m_shapeRelations = (RelationsCollection)ArrayCloner2.CloneItem(m_shapeRelations);
		result.m_headerFooterRelations = (RelationsCollection)ArrayCloner2.CloneItem(m_headerFooterRelations);

		if (m_conditionalFormatData != null)
		{
			// The conditional-format buffer is copied byte by byte, and the original is left at
			// position 0 afterwards.
			byte[] data = new byte[m_conditionalFormatData.Length];
			m_conditionalFormatData.Position = 0;
			m_conditionalFormatData.Read(data, 0, data.Length);
			m_conditionalFormatData.Position = 0;
			result.m_conditionalFormatData = new MemoryStream(data);
		}

		result.m_extraData = (MemoryStream)ArrayCloner2.CloneStream(m_extraData);
		result.m_externalStream = (MemoryStream)ArrayCloner2.CloneStream(m_externalStream);
		return result;
	}

	/// <summary>
	/// Drops the held entry and buffers, and also disposes the shared WorkbookDataHolder, so any
	/// other object still using that holder is left with a disposed instance.
	/// </summary>
	public void Dispose()
	{
		m_part = null;
		m_conditionalFormatData = null;
		m_extraData = null;
		m_book.Dispose();
		GC.SuppressFinalize(this);
	}
}
