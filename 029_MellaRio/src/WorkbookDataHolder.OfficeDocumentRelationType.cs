// Written from its callers: the load side of WorkbookDataHolder, the xlsx package a workbook is
// read from. XlsWorkbook.DisposeAll (LoadOpenXml) makes it on the input stream and password and has it read the workbook (aiwn,
// which hands back the theme colours the workbook keeps in themeColors); XlsWorkbook.SaveChartAsImage takes the kept package stream (aiwl) to
// reload the file for the page exporter. The parts are read over the existing part readers of WorksheetXmlReader:
// theme (ReadTheme), styles (ReadCellStyles: the cell XF list the sheet readers take through GetStyleList, the dxfs kept
// for aixr), shared strings (ReadSharedStringIndexes), the workbook part (WriteWorkbook: sheets, names, views), the
// document properties, then each sheet through its part (WorksheetPartWriter.WriteSheetPart / LoadChartPart).
// Parts are located as ECMA-376 Part 2 (OPC) gives them: the package relations, the officeDocument relation, the workbook
// part's relations; an encrypted package (MS-OFFCRYPTO agile) is opened with EncryptedPackageReader, as Workbook2 does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Charts;
using MellaRio.Core.Spreadsheet.XmlSerialization;

internal partial class WorkbookDataHolder
{
	private const string OfficeDocumentRelationType = WorksheetXmlWriter5.OfficeDocumentRelation + "/officeDocument";
	private const string ExtendedPropertiesRelationType = WorksheetXmlWriter5.OfficeDocumentRelation + "/extended-properties";
	private const string CustomPropertiesRelationType = WorksheetXmlWriter5.OfficeDocumentRelation + "/custom-properties";
	private const string ContentTypesNamespace = "http://schemas.openxmlformats.org/package/2006/content-types";
	private const string EncryptionInfoStreamName = "EncryptionInfo";

	// The package as read (decrypted when it was encrypted), kept for a reload of the file.
	private Stream m_packageStream;
	// The cell XF indexes read from the styles part (the sheet readers map the s attribute of a cell through it).
	private List<int> m_styleList;
	// The dxfs element of the styles part, kept as read until the sheets' conditional formats ask for it.
	private Stream m_dxfStream;
	private List<CellStyle6> m_dxfStyles;

	public WorkbookDataHolder(XlsWorkbook book, Stream stream, string password)
		: this(book, book.Version)
	{
		if (stream == null)
			throw new ArgumentNullException("stream");

		m_packageStream = OpenPackage(stream, password);
		m_packageStream.Position = 0;
		m_archive.LoadFromStream(m_packageStream, false);
	}

	// The package stream read (null for a workbook not loaded from an xlsx package).
	public Stream aiwl
	{
		get { return m_packageStream; }
	}

	public List<int> GetStyleList()
	{
		return m_styleList;
	}

	// The differential formats (dxfs) of the styles part: those ReadCellStyles put in the workbook's DxfCollection, else
	// read once from the kept dxfs element.
	public List<CellStyle6> aixr()
	{
		if (m_dxfStyles != null)
			return m_dxfStyles;
		if (m_book.DxfCollection != null)
			m_dxfStyles = m_book.DxfCollection;
		else if (m_dxfStream != null && m_dxfStream.Length > 0)
		{
			m_dxfStream.Position = 0;
			m_dxfStyles = GetWorksheetReader().ReadEntries(UtilityMethods.CreateReader(m_dxfStream));
		}
		else
			m_dxfStyles = new List<CellStyle6>();
		m_dxfCount = m_dxfStyles.Count;
		m_book.DxfCollection = m_dxfStyles;
		return m_dxfStyles;
	}

	// Reads the workbook from the package: content types, theme, styles, shared strings, the workbook part, the
	// document properties and the sheets; themeColors gets the colour scheme of the theme (null when there is none).
	public void aiwn(ref List<Color> themeColors)
	{
		WorksheetXmlReader partReader = GetWorksheetReader();
		ReadContentTypes();

		string workbookPath = WorkbookPath;
		RelationsCollection packageRelations = LoadRelations(PackageRelationsPath);
		string target;
		if (packageRelations != null && packageRelations.FindRelationByType(OfficeDocumentRelationType, out target) != null)
			workbookPath = target.TrimStart('/');
		string workbookDirectory;
		SplitPath(workbookPath, out workbookDirectory);

		RelationsCollection relations = LoadRelations(GetRelationsPath(workbookPath));
		if (relations == null)
			relations = new RelationsCollection();
		m_relations = relations;

		ZipEntry part = FindPart(relations, CellTokenMapper.ThemeRelationship, workbookDirectory);
		if (part != null)
			themeColors = partReader.ReadTheme(CreatePartReader(part));

		Dictionary<int, int> stringIndexes = null;
		part = FindPart(relations, CellTokenMapper.StylesRelationship, workbookDirectory);
		if (part != null)
		{
			Stream dxfStream = null;
			m_styleList = partReader.ReadCellStyles(CreatePartReader(part), ref dxfStream);
			m_dxfStream = dxfStream;
			if (m_book.DxfCollection != null)
				m_dxfCount = m_book.DxfCollection.Count;
		}
		part = FindPart(relations, CellTokenMapper.SharedStringsRelationship, workbookDirectory);
		if (part != null)
			stringIndexes = partReader.ReadSharedStringIndexes(CreatePartReader(part));

		ZipEntry workbookPart = m_archive[workbookPath];
		if (workbookPart == null)
			throw new XmlException(workbookPath);
		List<Dictionary<string, string>> recordGroups = null;
		MemoryStream extensionData = new MemoryStream();
		partReader.WriteWorkbook(CreatePartReader(workbookPart), relations, this, workbookDirectory,
			new MemoryStream(), new MemoryStream(), ref recordGroups, extensionData);
		if (extensionData.Length > 0)
		{
			extensionData.Position = 0;
			AddExtensionData(extensionData);
		}
		m_processedItems[workbookPath] = null;

		if (packageRelations != null)
		{
			part = FindPart(packageRelations, CorePropertiesRelation, string.Empty);
			if (part != null)
				partReader.ReadExtendedProperties(CreatePartReader(part));
			part = FindPart(packageRelations, ExtendedPropertiesRelationType, string.Empty);
			if (part != null)
				partReader.ReadDocumentProperties(CreatePartReader(part));
			part = FindPart(packageRelations, CustomPropertiesRelationType, string.Empty);
			if (part != null)
				partReader.ReadCustomProperties(CreatePartReader(part));
		}

		MellaRio.Core.ITabSheets sheets = m_book.Objects;
		for (int i = 0; i < sheets.Count; i++)
		{
			object sheet = sheets[i];
			XlsWorksheet worksheet = sheet as XlsWorksheet;
			if (worksheet != null && worksheet.DataHolder != null && worksheet.DataHolder.GetPart() != null)
			{
				worksheet.DataHolder.WriteSheetPart(worksheet, stringIndexes);
				continue;
			}
			XlsChart chart = sheet as XlsChart;
			if (chart != null && chart.DataHolder != null && chart.DataHolder.GetPart() != null)
				chart.DataHolder.LoadChartPart(chart);
		}
	}

	// The part the first relation of the type given points to, from the directory of the part that holds the relations.
	private ZipEntry FindPart(RelationsCollection relations, string relationType, string directory)
	{
		string id;
		NamedFlag relation = relations.FindRelation(relationType, out id);
		if (relation == null)
			return null;
		ZipEntry entry = ResolveEntry(relation, directory);
		if (entry != null)
			m_processedItems[entry.Name] = null;
		return entry;
	}

	private static XmlReader CreatePartReader(ZipEntry part)
	{
		return UtilityMethods.CreateReader(part.DataStream, true);
	}

	// [Content_Types].xml: Default (Extension, ContentType) and Override (PartName, ContentType) (ECMA-376 Part 2, 10.1.2).
	private void ReadContentTypes()
	{
		ZipEntry entry = m_archive[ContentTypesPath];
		if (entry == null)
			return;
		XmlReader reader = CreatePartReader(entry);
		while (reader.Read())
		{
			if (reader.NodeType != XmlNodeType.Element || reader.NamespaceURI != ContentTypesNamespace)
				continue;
			string contentType = reader.GetAttribute("ContentType");
			if (reader.LocalName == "Default")
				m_contentTypeDefaults[reader.GetAttribute("Extension")] = contentType;
			else if (reader.LocalName == "Override")
				m_contentTypeOverrides[reader.GetAttribute("PartName")] = contentType;
		}
		m_processedItems[ContentTypesPath] = null;
	}

	// The zip package: the stream itself, or the package an encrypted file (a compound file with EncryptionInfo and
	// EncryptedPackage streams) holds, decrypted with the password (MS-OFFCRYPTO agile encryption).
	private static Stream OpenPackage(Stream stream, string password)
	{
		MemoryStream data = new MemoryStream();
		stream.Position = 0;
		UtilityMethods.CopyStream(stream, data);
		data.Position = 0;
		if (!CompoundFile2.IsCompoundFile(data))
			return data;

		data.Position = 0;
		CompoundDocument2 document = new CompoundDocument2(data);
		MemoryStream infoStream = document.Root().FindStream(EncryptionInfoStreamName);
		byte[] info = new byte[(int)infoStream.Length];
		infoStream.Position = 0;
		infoStream.Read(info, 0, info.Length);
		EncryptedPackageReader reader = new EncryptedPackageReader(document, info, Encoding.Unicode.GetBytes(password ?? string.Empty));
		if (!reader.VerifyKey())
			throw new ArgumentOutOfRangeException("The password is incorrect!");
		MemoryStream package = new MemoryStream();
		Stream decrypted = reader.OpenDecryptedStream();
		decrypted.Position = 0;
		UtilityMethods.CopyStream(decrypted, package);
		return package;
	}
}
