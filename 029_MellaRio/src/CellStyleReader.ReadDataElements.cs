/*
 * Reads drawing-shape XML into the spreadsheet model: text-body attributes and paragraphs go into
 * a shape's target, and a separate package part that a shape refers to is loaded into a sheet
 * context. ReadStyleElements first applies a properties child through ReadAttributes, then parses
 * each paragraph child through WorksheetXmlReader2 into a FormulaWriter and writes the result into
 * the target's formatting. ReadPartElements first calls LoadPartRelationship, which replaces
 * shape.Target with a context's styled cell, so every later Target access must follow it. When a
 * loaded part records an address, LoadPartXml follows its relationship file to a second part and
 * reads that part with a nested CellStyleReader.
 */
using System.Collections;
using System.IO;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

/// <summary>
/// Reads the text and part data of drawing shapes.
/// </summary>
internal partial class CellStyleReader
{
	/// <summary>
	/// Checks the child elements of the given element against the shape kind.
	/// </summary>
	/// <param name="element">The XML element.</param>
	/// <param name="shape">The shape.</param>
	private void ReadDataElements(XmlElement element, ShapeLayout2 shape)
	{
		XmlNodeList xmlNodeList = element.ChildNodes;
		// Only element children are inspected, so text, whitespace and comment nodes between them
		// are skipped.
		for (int i = 0; i < xmlNodeList.Count; i++)
		{
			if (!(xmlNodeList[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)xmlNodeList[i];
			string localName = xmlElement.LocalName;
			if (!(localName == RecordTableEnumerator.b("", 12)))
			{
				continue;
			}
			string text = EnumTextConverter2.GetAttributeValue(xmlElement, RecordTableEnumerator.b("", 12));
			// Both conditions must hold: the attribute has one particular value and the shape is
			// in Chart mode.
			if (text == RecordTableEnumerator.b("", 12) && shape.Mode() == ShapeKind.Chart)
			{
				_ = (SheetRecord3)shape.Target;
			}
		}
	}

	/// <summary>
	/// Reads the text properties and paragraphs of the given element.
	/// </summary>
	/// <param name="element">The XML element.</param>
	/// <param name="shape">The shape.</param>
	private void ReadStyleElements(XmlElement element, ShapeLayout2 shape)
	{
		// The formatting object is fetched once, so every paragraph below is written into the same
		// object.
		RangeSegmenter formatting = shape.Target.GetProps();
		// The properties child is applied before the paragraph loop, so its settings are already
		// in place when paragraph text is written.
		XmlElement propertiesElement = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 1));
		if (propertiesElement != null)
		{
			ReadAttributes(propertiesElement, shape);
		}
		// The flag is true only for the first matching child. With three paragraph children,
		// ReadRecords receives true, false, false.
		bool flag = true;
		XmlNodeList childNodes = element.ChildNodes;
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			string localName = xmlElement.LocalName;
			if (!(localName == RecordTableEnumerator.b("", 1)))
			{
				continue;
			}
			FormulaWriter formulaWriter = new FormulaWriter();
			XmlTextReader reader = CreateElementReader(xmlElement);
			// WhitespaceHandling.All makes the reader return whitespace nodes, so spaces inside
			// text runs reach ReadRecords.
			reader.WhitespaceHandling = WhitespaceHandling.All;
			WorksheetXmlReader2.ReadRecords(reader, formulaWriter, flag);
			// When Entries is null, the fix-up loop is skipped, but WriteFormula below still runs
			// for this paragraph.
			if (formulaWriter.Entries != null)
			{
				Workbook2 workbook = this.workbook;
				for (int k = 0; k < formulaWriter.Entries.Count; k++)
				{
					ValidationPrompt prompt = (ValidationPrompt)formulaWriter.Entries[k];
					// An entry is filled only when it has a Rule with an empty Value, at least one
					// of Title, Subtitle or Notes is non-empty, and the shape is in Chart mode.
					// For example, Value "" with Title "x" on a chart shape is filled, while the
					// same entry on a non-chart shape is skipped.
					if (prompt.Rule == null || !string.IsNullOrEmpty(prompt.Rule.Value) || (string.IsNullOrEmpty(prompt.Rule.Title) && string.IsNullOrEmpty(prompt.Rule.Subtitle) && string.IsNullOrEmpty(prompt.Rule.Notes)) || shape.Mode() != ShapeKind.Chart)
					{
						continue;
					}
					bool isLiteral = prompt.Rule.Title != null && prompt.Rule.Title == RecordTableEnumerator.b("", 1);
					string text = workbook.adai.ayoy.ayot(prompt.Rule.Comment, isLiteral);
					// A null result is replaced by a fixed string, so a filled Value is never left
					// null.
					if (text == null)
					{
						text = RecordTableEnumerator.b("", 1);
					}
					prompt.Rule.Value = text;
				}
			}
			formulaWriter.WriteFormula(formatting, workbook.Sheets());
			if (flag)
			{
				flag = false;
			}
		}
	}

	/// <summary>
	/// Reads the text body attributes of the given element.
	/// </summary>
	/// <param name="element">The XML element.</param>
	/// <param name="shape">The shape.</param>
	private void ReadAttributes(XmlElement element, ShapeLayout2 shape)
	{
		// Formatting and text frame are fetched once and updated in place for every attribute.
		RangeSegmenter formatting = shape.Target.GetProps();
		StyleProperties2 alignment = shape.Target.TextFrame();
		XmlAttributeCollection attributes = element.Attributes;
		for (int i = 0; i < attributes.Count; i++)
		{
			XmlAttribute xmlAttribute = attributes[i];
			// Each attribute is matched by local name in this order, the first matching branch
			// wins, and unmatched attributes are ignored. Each of the four integer settings also
			// calls FlagThree(false).
			if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				alignment.WidthRaw(EnumTextConverter2.ParseInt(xmlAttribute.Value));
				alignment.FlagThree(false);
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				alignment.SpacingRaw(EnumTextConverter2.ParseInt(xmlAttribute.Value));
				alignment.FlagThree(false);
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				alignment.HeightRaw(EnumTextConverter2.ParseInt(xmlAttribute.Value));
				alignment.FlagThree(false);
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				alignment.PaddingRaw(EnumTextConverter2.ParseInt(xmlAttribute.Value));
				alignment.FlagThree(false);
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				shape.Target.Primary(EnumTextConverter2.ParseMode(xmlAttribute.Value));
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				shape.Target.Secondary(EnumTextConverter2.ParseMode(xmlAttribute.Value));
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				formatting.Alignment(EnumTextConverter2.ParseTokenKind2(xmlAttribute.Value));
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				formatting.Mode(EnumTextConverter2.ParsePrintScaling(xmlAttribute.Value));
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				// The result is false only when the value is non-null and equals the constant; any
				// other value gives true.
				bool flag = xmlAttribute.Value == null || xmlAttribute.Value != RecordTableEnumerator.b("", 12);
				formatting.visible = flag;
			}
			else if (xmlAttribute.LocalName == RecordTableEnumerator.b("", 12))
			{
				formatting.Position = EnumTextConverter2.ParseInt(xmlAttribute.Value);
			}
		}
		// Only the presence of this child matters: it sets FlagOne(true), and its content is not
		// read.
		XmlElement xmlElement = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 12));
		if (xmlElement != null)
		{
			alignment.FlagOne(true);
		}
	}

	/// <summary>
	/// Loads the part that the shape refers to.
	/// </summary>
	/// <param name="shape">The shape.</param>
	private void LoadPartRelationship(ShapeLayout2 shape)
	{
		// The shape's name must be a key in styles. Hashtable returns null for a missing key, so
		// pathInfo.Path would then throw.
		FilePathInfo pathInfo = (FilePathInfo)styles[shape.Name];
		XmlTextReader reader = null;
		string fullpath = null;
		// Substring(1) drops only the first character of the path. Otherwise, only the file name
		// is kept, behind a fixed prefix.
		if (pathInfo.Path.StartsWith(RecordTableEnumerator.b("", 17)))
		{
			fullpath = pathInfo.Path.Substring(1);
		}
		else
		{
			fullpath = RecordTableEnumerator.b("", 17) + Path.GetFileName(pathInfo.Path);
		}
		reader = PackageLoader.OpenXmlReader(recordTable, fullpath);
		SheetContext context;
		Worksheet2 worksheet = itemIndex.Schema;
		// An embedded part gets a new context tied to sheetContext.puc(). Otherwise, a Chart-type
		// worksheet reuses its first child context at index 0, and any other type gets a new
		// context added to its children.
		if (isEmbedded)
		{
			context = new SheetContext(worksheet, sheetContext.puc());
			sheetContext.puc().trq(context.StyledCell);
		}
		else
		{
			if (worksheet.PrintMode() != BoundSheetType.Chart)
			{
				context = new SheetContext(worksheet);
				worksheet.Children().ajwr(context);
			}
			else
			{
				context = worksheet.Children().ajws(0);
			}
			worksheet.Sorting().trq(context.StyledCell);
		}
		context.pul().ApplyDefaults();
		context.pqx = new ReferenceRecord();
		context.pqx.Caption = fullpath;
		// From here on shape.Target is the context's styled cell, which is why ReadPartElements
		// calls this method before touching Target.
		shape.Target = context.StyledCell;
		shape.Target.Offset = new SheetInfo(true);
		shape.ApplyLayout();
		Hashtable hashtable = null;
		// When fdp returns -1, the relationship file is treated as absent and the worksheet reader
		// receives a null table.
		string relationshipPath = RecordTableEnumerator.b("", 17) + Path.GetFileName(fullpath) + RecordTableEnumerator.b("", 17);
		if (recordTable.fdp(relationshipPath, true) != -1)
		{
			XmlTextReader relationshipReader = PackageLoader.OpenXmlReader(recordTable, relationshipPath);
			hashtable = XmlEntryReader.ReadTable(relationshipReader);
			relationshipReader.Close();
		}
		WorksheetXmlReader2 worksheetReader = new WorksheetXmlReader2(itemIndex.Document, itemIndex, context, hashtable);
		// The part is read twice, as a data pass and then a sheet pass, each with a fresh reader,
		// because an XmlTextReader only moves forward.
		reader = PackageLoader.OpenXmlReader(recordTable, fullpath);
		worksheetReader.ReadDataElement(reader);
		reader.Close();
		reader = PackageLoader.OpenXmlReader(recordTable, fullpath);
		worksheetReader.ReadSheetElement(reader);
		reader.Close();
		workbook.adae.gmb(fullpath);
		// An Address set during the two passes signals a linked part that must be loaded as well.
		if (context.pqx.Address != null)
		{
			LoadPartXml(context, fullpath);
		}
	}

	/// <summary>
	/// Loads the part that the relationship of the given part points to.
	/// </summary>
	/// <param name="context">The sheet context.</param>
	/// <param name="partPath">The path of the part.</param>
	private void LoadPartXml(SheetContext context, string partPath)
	{
		string fileName = Path.GetFileName(partPath);
		// The directory keeps its trailing separator. For example, "a/b/c.xml" gives fileName
		// "c.xml" and directory "a/b/".
		string directory = partPath.Substring(0, partPath.Length - fileName.Length);
		string relationshipPath = directory + RecordTableEnumerator.b("", 12) + fileName + RecordTableEnumerator.b("", 12);
		XmlTextReader reader = PackageLoader.OpenXmlReader(recordTable, relationshipPath);
		Hashtable hashtable = XmlEntryReader.ReadTable(reader);
		reader.Close();
		string key = context.pqx.Address;
		// The relationship file must yield entries and contain the recorded Address; otherwise a
		// FileNotFound CriteriaException names the path, plus the key when the key is missing.
		if (hashtable == null || hashtable.Count == 0)
		{
			throw new CriteriaException(StatusCode.FileNotFound, relationshipPath + RecordTableEnumerator.b("", 12));
		}
		if (!hashtable.ContainsKey(key))
		{
			throw new CriteriaException(StatusCode.FileNotFound, relationshipPath + RecordTableEnumerator.b("", 12) + key);
		}
		FilePathInfo pathInfo = (FilePathInfo)hashtable[key];
		// The target path in the relationship entry is resolved relative to the current part's
		// path.
		string sourcePath = EnumTextConverter2.ResolveRelativePath(partPath, pathInfo.Path);
		string sourceName = Path.GetFileName(sourcePath);
		directory = sourcePath.Substring(0, sourcePath.Length - sourceName.Length);
		string sourceRelationshipPath = directory + RecordTableEnumerator.b("", 12) + Path.GetFileName(sourcePath) + RecordTableEnumerator.b("", 12);
		context.pqx.Label = sourcePath;
		Hashtable sourceTable = null;
		// The source part's own relationship table is optional and stays null when fdp reports it
		// absent.
		if (recordTable.fdp(sourceRelationshipPath, true) != -1)
		{
			reader = PackageLoader.OpenXmlReader(recordTable, sourceRelationshipPath);
			sourceTable = XmlEntryReader.ReadTable(reader);
			reader.Close();
		}
		ArchiveEntry entry = recordTable.ffk(sourcePath);
		Stream stream = recordTable.fer(entry);
		// The whole source part is loaded as an XmlDocument, so its stream can be closed right
		// after loading.
		XmlDocument document = XmlHelper2.LoadXmlStream(stream);
		stream.Close();
		// The nested reader shares itemIndex, recordTable and this context. Only a non-empty items
		// list replaces the context's Relations.
		CellStyleReader partReader = new CellStyleReader(itemIndex, context, document, sourceTable, recordTable);
		partReader.WriteSheetRows();
		if (partReader.items.Count > 0)
		{
			context.pud().Relations = partReader.items;
		}
		workbook.adae.gmb(sourcePath);
	}

	/// <summary>
	/// Loads the referenced part and reads the elements of the given element.
	/// </summary>
	/// <param name="element">The XML element.</param>
	/// <param name="shape">The shape.</param>
	private void ReadPartElements(XmlElement element, ShapeLayout2 shape)
	{
		LoadPartRelationship(shape);
		XmlElement xmlElement = element;
		// For a shape that is not visible, caption, value and child elements are read from a
		// particular child instead of the element itself.
		if (!shape.IsVisible)
		{
			xmlElement = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 3));
		}
		shape.Target.Caption(EnumTextConverter2.GetAttributeValue(xmlElement, RecordTableEnumerator.b("", 3)));
		// Offset was created by LoadPartRelationship, so this assignment depends on the call
		// above.
		shape.Target.Offset.Value = EnumTextConverter2.GetAttributeValue(xmlElement, RecordTableEnumerator.b("", 3));
		XmlNodeList childNodes = xmlElement.ChildNodes;
		for (int j = 0; j < childNodes.Count; j++)
		{
			if (!(childNodes[j] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement2 = (XmlElement)childNodes[j];
			if (xmlElement2.LocalName == RecordTableEnumerator.b("", 3))
			{
				ReadMatchingChildren(xmlElement2, shape);
			}
		}
		// Visible shapes stop here. Others also read two optional flags from another child, and
		// each flag is applied only when its attribute is present.
		if (shape.IsVisible)
		{
			return;
		}
		XmlElement xmlElement3 = EnumTextConverter2.FindChildElement(element, RecordTableEnumerator.b("", 3));
		if (xmlElement3 == null)
		{
			return;
		}
		string enabled = EnumTextConverter2.GetAttributeValue(xmlElement3, RecordTableEnumerator.b("", 3));
		if (enabled != null)
		{
			shape.Target.Enabled2(EnumTextConverter2.IsBooleanText(enabled));
		}
		string active = EnumTextConverter2.GetAttributeValue(xmlElement3, RecordTableEnumerator.b("", 3));
		if (active != null)
		{
			shape.Target.Active(EnumTextConverter2.IsBooleanText(active));
		}
	}

	/// <summary>
	/// Reads the attributes of every matching child element.
	/// </summary>
	/// <param name="element">The XML element.</param>
	/// <param name="shape">The shape.</param>
	private void ReadMatchingChildren(XmlElement element, ShapeLayout2 shape)
	{
		XmlNodeList childNodes = element.ChildNodes;
		// Only direct element children with the matching local name are passed on. Deeper
		// descendants and non-element nodes are not visited.
		for (int i = 0; i < childNodes.Count; i++)
		{
			if (!(childNodes[i] is XmlElement))
			{
				continue;
			}
			XmlElement xmlElement = (XmlElement)childNodes[i];
			if (xmlElement.LocalName == RecordTableEnumerator.b("", 4))
			{
				ReadAttributes2(xmlElement, shape);
			}
		}
	}
}
