// Class held by no folder: the xlsx package of a workbook (Excel 2007 and later), written from its callers:
// XlsWorkbook makes it for a save in a 2007+ version (GetSerializator, WriteToStream) and keeps it; the sheet
// part writers (WorksheetPartWriter) and the xml writer (WorksheetXmlWriter5) take the archive, the writer and
// reader, the relations of the workbook part, the content types and the part counters from it. Serialize
// writes the parts through those writers (styles, sheets, shared strings, workbook, application properties,
// relations, content types) into a zip archive and saves it. From the same callers: the part
// helpers (SplitPath, ResolveEntry, ReadRelationBytes, ReadImage, GetContentTypeByPath, RegisterContentType,
// SaveRelations, GetNextPivotTablePath, RegisterChart), the media parts (GetImageContentType, AddImageFormat, AddImage) and the
// kept extLst (AddExtensionData); the media part of a picture store entry (GetImagePath/GetImageName) and
// the external link part of an external workbook (GetExternBookPath).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.PivotTables;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookDataHolder : IWorkbookSerializator, IDisposable
{
	private const string ContentTypesPath = "[Content_Types].xml";
	private const string PackageRelationsPath = "_rels/.rels";
	private const string WorkbookPath = "xl/workbook.xml";
	private const string WorkbookRelationsPath = "xl/_rels/workbook.xml.rels";
	private const string StylesPath = "xl/styles.xml";
	private const string SharedStringsPath = "xl/sharedStrings.xml";
	private const string WorksheetPath = "xl/worksheets/sheet{0}.xml";
	private const string AppPropertiesPath = "docProps/app.xml";
	private const string CorePropertiesPath = "docProps/core.xml";
	private const string CustomPropertiesPath = "docProps/custom.xml";
	private const string PivotTablePath = "xl/pivotTables/pivotTable{0}.xml";
	private const string ImagePath = "xl/media/image{0}.{1}";
	private const string ExternalLinkPath = "xl/externalLinks/externalLink{0}.xml";
	private const string CorePropertiesRelation = "http://schemas.openxmlformats.org/package/2006/relationships/metadata/core-properties";

	private XlsWorkbook m_book;
	private ExcelVersion m_version;
	private ZipArchive m_archive;
	private WorksheetXmlWriter5 m_writer;
	private WorksheetXmlReader m_reader;
	private RelationsCollection m_relations;
	private Dictionary<string, string> m_contentTypeDefaults = new Dictionary<string, string>();
	private Dictionary<string, string> m_contentTypeOverrides = new Dictionary<string, string>();
	private Dictionary<string, object> m_processedItems = new Dictionary<string, object>();
	private Dictionary<string, string> m_pivotCacheRelations = new Dictionary<string, string>();
	// Number of differential formats read with the file; int.MinValue while none were read.
	private int m_dxfCount = int.MinValue;
	private Stream m_extensionListStream;
	private FileVersion m_fileVersion = new FileVersion();
	private int m_drawingCount;
	private int m_vmlDrawingCount;
	private int m_commentCount;
	private int m_pivotTableCount;
	private int m_imageCount;
	private int m_externalLinkCount;
	private Dictionary<int, string> m_imagePaths = new Dictionary<int, string>();

	public WorkbookDataHolder(XlsWorkbook book)
		: this(book, book.Version)
	{
	}

	public WorkbookDataHolder(XlsWorkbook book, ExcelVersion version)
	{
		if (book == null)
			throw new ArgumentNullException("book");

		m_book = book;
		m_version = version;
		m_archive = new ZipArchive();
	}

	public ExcelVersion Version
	{
		get { return m_version; }
		set { m_version = value; }
	}

	// Number given to the next chart part (xl/charts/chartN.xml).
	public int NextChartNumber { get; set; }

	public XlsWorkbook GetWorkbook()
	{
		return m_book;
	}

	public ZipArchive GetArchive()
	{
		return m_archive;
	}

	public WorksheetXmlWriter5 GetWorksheetWriter()
	{
		if (m_writer == null)
			m_writer = new WorksheetXmlWriter5(m_book);
		return m_writer;
	}

	public WorksheetXmlReader GetWorksheetReader()
	{
		if (m_reader == null)
			m_reader = new WorksheetXmlReader(m_book);
		return m_reader;
	}

	// Relations of the workbook part (xl/_rels/workbook.xml.rels).
	public RelationsCollection GetRelations()
	{
		if (m_relations == null)
			m_relations = new RelationsCollection();
		return m_relations;
	}

	// Content types by file extension (Default) and by part name (Override).
	public Dictionary<string, string> GetContentTypeDefaults()
	{
		return m_contentTypeDefaults;
	}

	public Dictionary<string, string> GetContentTypeOverrides()
	{
		return m_contentTypeOverrides;
	}

	// Part names already written or read (a part is handled once).
	public Dictionary<string, object> GetProcessedItems()
	{
		return m_processedItems;
	}

	public Dictionary<string, string> GetPivotCacheRelations()
	{
		return m_pivotCacheRelations;
	}

	public int GetDxfCount()
	{
		return m_dxfCount;
	}

	// The fileVersion element read from the workbook part (written back as read; empty for a new workbook).
	public FileVersion GetExcelProperties()
	{
		return m_fileVersion;
	}

	// calcPr calcId: the calculation engine id read from the file (none for a new workbook).
	public string WorkbookExtId { get; set; }

	public Stream GetExtensionListStream()
	{
		return m_extensionListStream;
	}

	public int GetDrawingCount()
	{
		return m_drawingCount;
	}

	public void SetDrawingCount(int value)
	{
		m_drawingCount = value;
	}

	public int GetVmlDrawingCount()
	{
		return m_vmlDrawingCount;
	}

	public void SetVmlDrawingCount(int value)
	{
		m_vmlDrawingCount = value;
	}

	public int GetCommentCount()
	{
		return m_commentCount;
	}

	public void SetCommentCount(int value)
	{
		m_commentCount = value;
	}

	#region Parts

	// The relations part of a part: "xl/worksheets/sheet1.xml" -> "xl/worksheets/_rels/sheet1.xml.rels".
	public static string GetRelationsPath(string itemPath)
	{
		int index = itemPath.LastIndexOf('/');
		return itemPath.Insert(index, "/_rels") + ".rels";
	}

	// The archive name of a relation's target seen from the directory of its source part ("xl/worksheets" +
	// "../drawings/drawing1.xml" -> "xl/drawings/drawing1.xml"; a target from the package root loses its '/').
	public static string CombinePath(string directory, string target)
	{
		return CellTokenMapper.CombinePaths(directory + "/", target).TrimStart('/');
	}

	// The relations stored in the archive under the path given, or null when the part has none.
	public RelationsCollection LoadRelations(string relationsPath)
	{
		ZipEntry entry = m_archive[relationsPath];
		if (entry == null)
			return null;
		RelationsCollection relations = GetWorksheetReader().ReadRelations(UtilityMethods.CreateReader(entry.DataStream));
		if (relations != null)
			relations.ItemPath = relationsPath;
		return relations;
	}

	// A reader on the part a relation of a part in the directory given points to.
	public XmlReader CreateRelationReader(NamedFlag relation, string directory, out string itemPath)
	{
		itemPath = CombinePath(directory, relation.GetKey());
		return UtilityMethods.CreateReader(m_archive[itemPath].DataStream);
	}

	public XmlReader CreateRelationReader(NamedFlag relation, string directory)
	{
		string itemPath;
		return CreateRelationReader(relation, directory, out itemPath);
	}

	// The file name of an archive path; its directory ("" at the package root) through directory.
	public static string SplitPath(string itemPath, out string directory)
	{
		int index = itemPath.LastIndexOf('/');
		directory = index >= 0 ? itemPath.Substring(0, index) : string.Empty;
		return itemPath.Substring(index + 1);
	}

	// The part a relation of a part in the directory given points to (as CreateRelationReader, the entry itself).
	public ZipEntry ResolveEntry(NamedFlag relation, string directory)
	{
		return m_archive[CombinePath(directory, relation.GetKey())];
	}

	// The bytes of the part a relation of a part in the directory given points to; markProcessed records the part as
	// handled (GetProcessedItems), as the sheet readers do with the parts they have read.
	public byte[] ReadRelationBytes(NamedFlag relation, string directory, bool markProcessed)
	{
		string itemPath = CombinePath(directory, relation.GetKey());
		MemoryStream data = new MemoryStream();
		Stream stream = m_archive[itemPath].DataStream;
		stream.Position = 0;
		UtilityMethods.CopyStream(stream, data);
		if (markProcessed)
			m_processedItems[itemPath] = null;
		return data.ToArray();
	}

	// The picture stored in the part at itemPath.
	public Image ReadImage(string itemPath)
	{
		MemoryStream data = new MemoryStream();
		Stream stream = m_archive[itemPath].DataStream;
		stream.Position = 0;
		UtilityMethods.CopyStream(stream, data);
		data.Position = 0;
		return Image.FromStream(data);
	}

	// The extLst element of the workbook part, kept as read (written back by the workbook writer).
	public void AddExtensionData(Stream data)
	{
		m_extensionListStream = data;
	}

	// The content type of a part name ("/xl/..."): its Override, else the Default of its extension (ECMA-376 Part 2).
	public string GetContentTypeByPath(string partName)
	{
		string contentType;
		if (m_contentTypeOverrides.TryGetValue(partName, out contentType))
			return contentType;
		string extension = Path.GetExtension(partName).TrimStart('.');
		if (m_contentTypeDefaults.TryGetValue(extension, out contentType))
			return contentType;
		return null;
	}

	// The content type of a part written by the sheet writers (itemPath without the leading '/').
	public void RegisterContentType(string itemPath, string contentType)
	{
		m_contentTypeOverrides["/" + itemPath] = contentType;
	}

	// Writes the relations part of the part at itemPath.
	public void SaveRelations(string itemPath, RelationsCollection relations)
	{
		WritePart(GetRelationsPath(itemPath), writer => GetWorksheetWriter().WriteRelations(writer, relations));
	}

	// An embedded chart written to the part at itemPath ("/xl/charts/chartN.xml") gets a part writer on that part, as
	// a chart sheet has on its own (the chart writer reaches the package through chart.DataHolder).
	public void RegisterChart(XlsChart chart, string itemPath)
	{
		string name = UtilityMethods.TrimLeadingSlash(itemPath);
		m_archive.SetEntryStream(name, new MemoryStream(), true, FileAttributes.Archive);
		chart.DataHolder = new WorksheetPartWriter(this, m_archive[name]);
	}

	// Writes the external link part of an external workbook (and its relations, when it has any) under the next
	// external link name; returns the part name (the workbook part relates to it).
	public string GetExternBookPath(XlsExternWorkbook externBook)
	{
		if (externBook == null)
			throw new ArgumentNullException("externBook");

		m_externalLinkCount++;
		string path = string.Format(ExternalLinkPath, m_externalLinkCount);
		RelationsCollection relations = null;
		WritePart(path, writer => relations = GetWorksheetWriter().SelectExternalRelations(writer, externBook));
		m_contentTypeOverrides["/" + path] = CellTokenMapper.ExternalLinkContentType;
		if (relations != null && relations.Count > 0)
			SaveRelations(path, relations);
		return path;
	}

	// The name of the next pivot table part not in the archive yet.
	public string GetNextPivotTablePath()
	{
		string name;
		do
		{
			m_pivotTableCount++;
			name = string.Format(PivotTablePath, m_pivotTableCount);
		}
		while (m_archive.IndexOfEntry(name) != -1);
		return name;
	}

	// The content type and file extension of an image format (png for any other format).
	public static string GetImageContentType(ImageFormat format, out string extension)
	{
		if (format.Equals(ImageFormat.Jpeg))
		{
			extension = "jpeg";
			return "image/jpeg";
		}
		if (format.Equals(ImageFormat.Gif))
		{
			extension = "gif";
			return "image/gif";
		}
		if (format.Equals(ImageFormat.Bmp) || format.Equals(ImageFormat.MemoryBmp))
		{
			extension = "bmp";
			return "image/bmp";
		}
		if (format.Equals(ImageFormat.Tiff))
		{
			extension = "tiff";
			return "image/tiff";
		}
		if (format.Equals(ImageFormat.Emf))
		{
			extension = "emf";
			return "image/x-emf";
		}
		if (format.Equals(ImageFormat.Wmf))
		{
			extension = "wmf";
			return "image/x-wmf";
		}
		extension = "png";
		return "image/png";
	}

	// The Default content type of an image format's extension (a picture part of that format is written).
	public void AddImageFormat(ImageFormat format)
	{
		string extension;
		string contentType = GetImageContentType(format, out extension);
		m_contentTypeDefaults[extension] = contentType;
	}

	// Stores an image as a media part in its own format and returns the part name.
	public string AddImage(Image image, string imagePath)
	{
		if (image == null)
			throw new ArgumentNullException("image");
		return AddImage(image, image.RawFormat, imagePath);
	}

	// Stores an image in the format given (png for a format without a part type of its own) under imagePath, or
	// under the next free xl/media/imageN name when imagePath is null, and returns the part name.
	public string AddImage(Image image, ImageFormat format, string imagePath)
	{
		if (image == null)
			throw new ArgumentNullException("image");
		string extension;
		GetImageContentType(format, out extension);
		if (extension == "png")
			format = ImageFormat.Png;
		else if (format.Equals(ImageFormat.MemoryBmp))
			format = ImageFormat.Bmp;
		AddImageFormat(format);

		string name = imagePath;
		if (name == null)
		{
			do
			{
				m_imageCount++;
				name = string.Format(ImagePath, m_imageCount, extension);
			}
			while (m_archive.IndexOfEntry(name) != -1);
		}

		MemoryStream data = new MemoryStream();
		image.Save(data, format);
		data.Position = 0;
		m_archive.SetEntryStream(name, data, true, FileAttributes.Archive);
		return name;
	}

	// The media part of entry index (from 0) of the workbook's picture store: the entry's picture is written
	// once per save, under the next free image name; the pictures that share the entry share the part.
	public string GetImagePath(int index)
	{
		string path;
		if (m_imagePaths.TryGetValue(index, out path))
			return path;

		List<BlipStoreEntry> pictures = m_book.ShapesData.Pictures;
		if (index < 0 || index >= pictures.Count)
			throw new ArgumentOutOfRangeException("index");
		IBlipData blip = pictures[index].Blip();
		if (blip == null || blip.Picture == null)
			throw new InvalidOperationException("The picture store entry holds no picture.");

		path = AddImage(blip.Picture, null);
		m_imagePaths[index] = path;
		return path;
	}

	public string GetImageName(int index)
	{
		return GetImagePath(index);
	}

	#endregion

	#region Save

	public void Serialize(string fullName, XlsWorkbook book, ExcelSaveType saveType)
	{
		using (FileStream stream = new FileStream(fullName, FileMode.Create, FileAccess.ReadWrite))
		{
			Serialize(stream, book, saveType);
		}
	}

	public void Serialize(Stream stream, XlsWorkbook book, ExcelSaveType saveType)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");
		if (book == null)
			throw new ArgumentNullException("book");

		m_book = book;
		WritePackage();
		m_archive.SaveToStream(stream, false);
	}

	public void Save(Stream stream, ExcelSaveType saveType)
	{
		Serialize(stream, m_book, saveType);
	}

	// Writes every part anew: the counters, relations and content types start empty.
	private void WritePackage()
	{
		m_archive = new ZipArchive();
		m_writer = null;
		m_relations = new RelationsCollection();
		m_contentTypeDefaults = new Dictionary<string, string>();
		m_contentTypeOverrides = new Dictionary<string, string>();
		m_processedItems = new Dictionary<string, object>();
		m_drawingCount = m_vmlDrawingCount = m_commentCount = m_pivotTableCount = m_imageCount = m_externalLinkCount = 0;
		m_imagePaths = new Dictionary<int, string>();
		NextChartNumber = 0;

		WorksheetXmlWriter5 serializator = GetWorksheetWriter();
		m_contentTypeDefaults["rels"] = CellTokenMapper.RelationshipsContentType;
		m_contentTypeDefaults["xml"] = CellTokenMapper.XmlContentType;

		// Styles first: the map from the workbook's XF indexes to the written cell formats is what the
		// sheets write their cells with.
		Stream workbookStream = null;
		Dictionary<int, int> xfIndexes = null;
		WritePart(StylesPath, writer => xfIndexes = serializator.SerializeXlsRecords(writer, ref workbookStream));
		AddPartRelation(StylesPath, CellTokenMapper.StylesRelationship, CellTokenMapper.StylesContentType);

		MellaRio.Collections.WorksheetsCollection sheets = m_book.InnerWorksheets;
		for (int i = 0; i < sheets.Count; i++)
		{
			XlsWorksheet sheet = sheets[i];
			string path = string.Format(WorksheetPath, i + 1);
			m_archive.SetEntryStream(path, new MemoryStream(), true, FileAttributes.Archive);
			WorksheetPartWriter part = new WorksheetPartWriter(this, m_archive[path]);
			sheet.DataHolder = part;
			// The sheet's relation id in the workbook part (the sheet reader keeps it under this name too).
			part.SetCommentsRelationId(AddPartRelation(path, CellTokenMapper.WorksheetRelationship, CellTokenMapper.WorksheetContentType));
			// No pivot cache parts are written yet (the pivot cache class is held by no folder).
			part.WriteWorksheet(sheet, xfIndexes, null);
		}

		WritePart(SharedStringsPath, writer => serializator.WriteSharedStrings(writer));
		AddPartRelation(SharedStringsPath, CellTokenMapper.SharedStringsRelationship, CellTokenMapper.SharedStringsContentType);

		WritePart(WorkbookPath, writer => serializator.Serialize(writer, null, workbookStream,
			null, m_relations, new Dictionary<XlsPivotCache, string>(), null));
		m_contentTypeOverrides["/" + WorkbookPath] = CellTokenMapper.WorkbookContentType;
		WritePart(WorkbookRelationsPath, writer => serializator.WriteRelations(writer, m_relations));

		WritePart(CorePropertiesPath, writer => serializator.WriteCoreProperties(writer));
		m_contentTypeOverrides["/" + CorePropertiesPath] = CellTokenMapper.CorePropertiesContentType;
		WritePart(AppPropertiesPath, writer => serializator.WriteDocumentProperties(writer));
		m_contentTypeOverrides["/" + AppPropertiesPath] = CellTokenMapper.ExtendedPropertiesContentType;
		// docProps/custom.xml only when the workbook has custom properties (WriteCustomProperties, WorksheetXmlWriter5.WriteCoreProperties).
		CustomDocumentProperties customProperties = m_book.CustomDocumentProperties as CustomDocumentProperties;
		bool hasCustomProperties = customProperties != null && customProperties.Count > 0;
		if (hasCustomProperties)
		{
			WritePart(CustomPropertiesPath, writer => serializator.WriteCustomProperties(writer));
			m_contentTypeOverrides["/" + CustomPropertiesPath] = CellTokenMapper.CustomPropertiesContentType;
		}

		RelationsCollection packageRelations = new RelationsCollection();
		packageRelations[packageRelations.GenerateRelationId()] =
			new NamedFlag(WorkbookPath, WorksheetXmlWriter5.OfficeDocumentRelation + "/officeDocument");
		packageRelations[packageRelations.GenerateRelationId()] =
			new NamedFlag(AppPropertiesPath, WorksheetXmlWriter5.OfficeDocumentRelation + "/extended-properties");
		packageRelations[packageRelations.GenerateRelationId()] =
			new NamedFlag(CorePropertiesPath, CorePropertiesRelation);
		if (hasCustomProperties)
			packageRelations[packageRelations.GenerateRelationId()] =
				new NamedFlag(CustomPropertiesPath, WorksheetXmlWriter5.OfficeDocumentRelation + "/custom-properties");
		WritePart(PackageRelationsPath, writer => serializator.WriteRelations(writer, packageRelations));

		WritePart(ContentTypesPath, writer => serializator.Serialize(writer, m_contentTypeDefaults, m_contentTypeOverrides));
	}

	// A part of the workbook folder (xl/...): its relation from the workbook part and its content type.
	private string AddPartRelation(string path, string relationType, string contentType)
	{
		string id = m_relations.GenerateRelationId();
		m_relations[id] = new NamedFlag(path.Substring("xl/".Length), relationType);
		m_contentTypeOverrides["/" + path] = contentType;
		return id;
	}

	private void WritePart(string path, Action<XmlWriter> write)
	{
		MemoryStream data = new MemoryStream();
		XmlWriterSettings settings = new XmlWriterSettings();
		settings.Encoding = new UTF8Encoding(false);
		using (XmlWriter writer = XmlWriter.Create(data, settings))
		{
			write(writer);
		}
		data.Position = 0;
		m_archive.SetEntryStream(path, data, true, FileAttributes.Archive);
		m_processedItems[path] = null;
	}

	#endregion

	// A copy for a copied workbook: the same parts (archive copied), writers made again for the copy.
	public WorkbookDataHolder Clone(XlsWorkbook book)
	{
		WorkbookDataHolder result = (WorkbookDataHolder)MemberwiseClone();
		result.m_book = book;
		result.m_archive = m_archive.Clone();
		result.m_writer = null;
		result.m_reader = null;
		result.m_relations = null;
		if (m_relations != null)
		{
			result.m_relations = new RelationsCollection();
			result.m_relations.ItemPath = m_relations.ItemPath;
			foreach (KeyValuePair<string, NamedFlag> pair in m_relations)
				result.m_relations[pair.Key] = (NamedFlag)pair.Value.Clone();
		}
		result.m_contentTypeDefaults = new Dictionary<string, string>(m_contentTypeDefaults);
		result.m_contentTypeOverrides = new Dictionary<string, string>(m_contentTypeOverrides);
		result.m_processedItems = new Dictionary<string, object>(m_processedItems);
		result.m_pivotCacheRelations = new Dictionary<string, string>(m_pivotCacheRelations);
		return result;
	}

	public void Dispose()
	{
		if (m_archive != null)
		{
			m_archive.Dispose();
			m_archive = null;
		}
		m_writer = null;
		m_reader = null;
	}
}
