internal partial class WorksheetXmlReader
{
	public static System.Drawing.Color ResolveColor(string name, System.Collections.Generic.Dictionary<string, System.Drawing.Color> colors)
	{
		if (name == null)
		{
			throw new System.ArgumentOutOfRangeException("name");
		}
		if (name.Length == 0)
		{
			throw new System.ArgumentOutOfRangeException("name");
		}
		System.Drawing.Color result = PresetColors.Transparent;
		bool flag = colors.TryGetValue(name, out result);
		if (!flag)
		{
			if (name == "B")
			{
				name = "A";
				result = ResolveColor(name, colors);
			}
			else if (name == "D")
			{
				name = "C";
				result = ResolveColor(name, colors);
			}
		}
		return result;
	}

	public void ReadPropertyElements(System.Xml.XmlReader reader, System.Collections.Generic.IDictionary<string, string> cellFormats, System.Collections.Generic.IDictionary<string, string> styleFormats)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (cellFormats == null)
		{
			throw new System.ArgumentNullException("numFmts");
		}
		if (styleFormats == null)
		{
			throw new System.ArgumentNullException("numFmts");
		}
		while (reader.NodeType != System.Xml.XmlNodeType.Element && !reader.EOF)
		{
			reader.Read();
		}
		if (reader.EOF)
		{
			throw new System.Xml.XmlException("UnexpectedEndOfFile");
		}
		if (reader.LocalName != "dxf" || reader.NamespaceURI != "http://schemas.openxmlformats.org/spreadsheetml/2006/main")
		{
			throw new System.Xml.XmlException("NamespaceURINotMatch");
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			if (localName == "cellXfs")
			{
				ReadKeyValueAttributes(reader, cellFormats, "cellXfs", "xf");
			}
			else if (localName == "cellStyleXfs")
			{
				ReadKeyValueAttributes(reader, styleFormats, "cellStyleXfs", "xf");
			}
			else
			{
				throw new System.NotImplementedException(reader.LocalName);
			}
			reader.Skip();
		}
	}

	public System.Drawing.Color GetNamedColor(string name)
	{
		return ResolveColor(name, aprx);
	}

	internal const byte MaxColorComponent = byte.MaxValue;

	private const byte MaxAlpha = byte.MaxValue;

	private const double ColorScale = 170.0;

	public const int ReservedProgressSteps = 4;

	private const string CarriageReturnEscape = "_x000d_";

	private const string LineFeedEscape = "_x000a_";

	private const string NullEscape = "_x0000_";

	private const string BackspaceEscape = "_x0008_";

	private const string TabEscape = "_x0009_";

	private MellaRio.Core.Spreadsheet.XlsWorkbook workbook;

	private MellaRio.Core.Spreadsheet.FormulaUtil formulaUtility;

	private System.Collections.Generic.List<System.Drawing.Color> colors;

	private System.Collections.Generic.Dictionary<string, System.Drawing.Color> aprx;

	private System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> fontsByName;

	private System.Collections.Generic.Dictionary<string, MellaRio.Core.Spreadsheet.XlsFont> apsa;

	private bool alternateContentEnabled;

	private MellaRio.Core.Spreadsheet.XlsWorksheet activeWorksheet;

	private System.Collections.Generic.List<CellStyle6> cellStyles;

	private System.Collections.Generic.Dictionary<int, MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser> shapeParsers = new System.Collections.Generic.Dictionary<int, MellaRio.Core.Spreadsheet.XmlReaders.Shapes.ShapeParser>();

	private int? cachedIndex;

	[System.Runtime.CompilerServices.SpecialName]
	internal MellaRio.Core.Spreadsheet.FormulaUtil GetFormulaUtility()
	{
		return formulaUtility;
	}

	[System.Runtime.CompilerServices.SpecialName]
	internal MellaRio.Core.Spreadsheet.XlsWorksheet GetActiveWorksheet()
	{
		return activeWorksheet;
	}

	public WorksheetXmlReader(MellaRio.Core.Spreadsheet.XlsWorkbook workbook)
	{
		if (workbook == null)
		{
			throw new System.ArgumentNullException("workbook");
		}
		this.workbook = workbook;
		formulaUtility = new MellaRio.Core.Spreadsheet.FormulaUtil(this.workbook.AppImplementation, this.workbook, System.Globalization.NumberFormatInfo.InvariantInfo, ',', ';');
		shapeParsers.Add(202, new CommentShapeParser());
		shapeParsers.Add(201, new DispatchingShapeParser());
		shapeParsers.Add(75, new PictureShapeParser());
	}

	public void WriteWorkbook(System.Xml.XmlReader reader, MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection relations, WorkbookDataHolder dataHolder, string partPath, System.IO.Stream output, System.IO.Stream nextStream, ref System.Collections.Generic.List<System.Collections.Generic.Dictionary<string, string>> recordGroups, System.IO.Stream rawElementStream)
	{
		if (reader == null)
		{
			throw new System.ArgumentNullException("reader");
		}
		if (output == null)
		{
			throw new System.ArgumentNullException("cellXfs");
		}
		if (nextStream == null)
		{
			throw new System.ArgumentNullException("cellStyleXfs");
		}
		while (reader.NodeType != System.Xml.XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.LocalName != "workbook")
		{
			throw new System.Xml.XmlException("Unexpected element" + reader.LocalName);
		}
		bool writerReplaced = false;
		System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(output);
		System.Xml.XmlWriter writer = MellaRio.Core.Spreadsheet.UtilityMethods.CreateWriter(streamWriter);
		writer.WriteStartElement("workbook", "http://schemas.openxmlformats.org/spreadsheetml/2006/main");
		reader.Read();
		int activeSheetIndex = 0;
		int displayedTab = 0;
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			switch (reader.LocalName)
			{
			case "externalBook":
				ReadDefinedNames(reader);
				ReplaceWriter(ref writerReplaced, ref writer, ref streamWriter, nextStream);
				break;
			case "sheets":
				ReadWorkbookContent(reader, relations, dataHolder, partPath);
				ReplaceWriter(ref writerReplaced, ref writer, ref streamWriter, nextStream);
				break;
			case "definedNames":
				recordGroups = ReadRecordGroups(reader, out activeSheetIndex, out displayedTab);
				ReplaceWriter(ref writerReplaced, ref writer, ref streamWriter, nextStream);
				break;
			case "bookViews":
				ReadCalculationProperties(reader);
				break;
			case "sheetPr":
				ReadSheetProperties(reader);
				break;
			case "workbookPr":
				ReadWorkbookProtection(reader);
				break;
			case "cellStyleXfs":
				ReadFileVersion(reader, workbook.DataHolder.GetExcelProperties());
				break;
			case "dxfs":
			{
				System.Xml.XmlWriter rawWriter = MellaRio.Core.Spreadsheet.UtilityMethods.CreateWriter(rawElementStream, System.Text.Encoding.UTF8);
				rawWriter.WriteNode(reader, false);
				break;
			}
			case "cellXfs":
				ReadWorkbookProperties(reader);
				break;
			case "cellXfs_2":
				ReadShapes(reader);
				break;
			default:
				writer.WriteNode(reader, false);
				break;
			}
		}
		workbook.ActiveSheetIndex = activeSheetIndex;
		workbook.DisplayedTab = displayedTab;
		writer.WriteEndElement();
		writer.Flush();
	}

	// called by nothing built; the worksheet part writer's tbi(XlsWorksheet) is held in no file
#if MELLARIO_FLUSHWORKSHEETS_UNUSED
	public void FlushWorksheets()
	{
		System.Collections.Generic.IEnumerator<MellaRio.Core.IWorksheet> enumerator = ((MellaRio.Collections.WorksheetsCollection)workbook.Worksheets).GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				MellaRio.Core.Spreadsheet.XlsWorksheet xlsWorksheet = (MellaRio.Core.Spreadsheet.XlsWorksheet)enumerator.Current;
				xlsWorksheet.DataHolder.tbi(xlsWorksheet);
			}
		}
		finally
		{
			if (enumerator != null)
			{
				enumerator.Dispose();
			}
		}
	}
#endif

	public void ApplyRecordOffsets(System.Collections.Generic.Dictionary<int, int> recordOffsets)
	{
		MellaRio.Core.ITabSheets objects = workbook.Objects;
		AppHost appImplementation = (AppHost)workbook.AppImplementation;
		int num = objects.Count + 4;
		appImplementation.RaiseProgress(4L, num);
		int num2 = 0;
		int count = objects.Count;
		while (num2 < count)
		{
			MellaRio.Core.Spreadsheet.XlsWorksheetBase xlsWorksheetBase = (MellaRio.Core.Spreadsheet.XlsWorksheetBase)objects[num2];
			xlsWorksheetBase.ParseData(recordOffsets);
			xlsWorksheetBase.IsSaved = false;
			appImplementation.RaiseProgress(num2 + 5, num);
			num2++;
		}
	}

	private void ReadShapes(System.Xml.XmlReader reader)
	{
		if (reader.LocalName != "definedNames")
		{
			throw new System.Xml.XmlException();
		}
		if (reader.IsEmptyElement)
		{
			reader.Read();
			return;
		}
		reader.Read();
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Skip();
				continue;
			}
			if (reader.LocalName == "externalName")
			{
				ReadShapeAttributes(reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	private void ReadShapeAttributes(System.Xml.XmlReader reader)
	{
		if (reader.LocalName != "Name")
		{
			throw new System.Xml.XmlException();
		}
		string name = null;
		string refersTo = null;
		if (reader.MoveToAttribute("Name"))
		{
			name = reader.Value;
		}
		if (reader.MoveToAttribute("Name", "RefersTo"))
		{
			refersTo = reader.Value;
		}
		// the external name's store on the package reader (aiwn(name, refersTo)) is held in no file; read only under a "cellXfs_2" element, which no workbook part carries
#if MELLARIO_UNSETTLED_EXTERNALNAME
		workbook.DataHolder.aiwn(name, refersTo);
#endif
		reader.MoveToElement();
		reader.Skip();
	}
}
