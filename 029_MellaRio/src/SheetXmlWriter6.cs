/*
 * Builds one XML part for a spreadsheet package from a PackageWriter4 and saves it under a given
 * part name. WriteSheet does this only when at least one of five flags, read from the writer in
 * the constructor, is set. WriteSheetParts either reloads an existing part (when hasStyles is set)
 * or starts a new document. It then adds header blocks and one entry per row entry, image
 * descriptor, source record and shape. WriteNode turns a form-control shape's text into styled
 * runs, and the static escape helpers make that text safe to insert as markup.
 */
using System;
using System.Collections;
using System.Text;
using System.Xml;

internal partial class SheetXmlWriter6
{
	/// <summary>
	/// Source of every flag and collection read here; the instance holds it for its whole lifetime.
	/// </summary>
	private PackageWriter4 cellWriter;
	private XmlDocument xmlDocument;
	/// <summary>
	/// Row entries listed here are skipped by the drawing loop in WriteSheetParts.
	/// </summary>
	private ArrayList savedRecords;
	/// <summary>
	/// Sources listed here cause matching SourceRecords to be skipped by the WriteSheetData loop.
	/// </summary>
	private ArrayList extraRecords;
	private string namespaceUri = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
	private string attributeName = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
	private string XmlPrefix = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
	private bool hasStyles;
	private bool hasDrawings;
	private bool hasFixedRows;
	private bool hasSheets;
	private bool hasFixedCells;
	private bool hasStringEntries;
	private bool skipFormulaBlock;
	private bool hasUnlinkedItems;
	private int nodeCounter;

	/// <summary>
	/// Each has* flag is read from the writer only once, here, so later changes to the writer's
	/// contents are not seen by WriteSheet.
	/// </summary>
	internal SheetXmlWriter6(PackageWriter4 writer)
	{
		cellWriter = writer;
		hasDrawings = cellWriter.HasPendingItems();
		hasStyles = cellWriter.HasRelatedContent();
		hasSheets = cellWriter.HasSheets();
		hasStringEntries = cellWriter.HasStringEntries();
		hasUnlinkedItems = cellWriter.HasUnlinkedItems();
		savedRecords = new ArrayList();
		extraRecords = new ArrayList();
	}

	internal void WriteSheet(ArchiveWriter package, string partName)
	{
		// With no flag set, nothing is built and no part is saved.
		if (hasDrawings || hasStyles || hasSheets || hasStringEntries || hasUnlinkedItems)
		{
			WriteSheetParts();
			SaveToPart(package, partName);
		}
	}

	private void WriteSheetParts()
	{
		xmlDocument = new XmlDocument();
		if (hasStyles)
		{
			// Reloads an existing part from the package source instead of starting a new one; a
			// null result falls through to the fresh-document branch below.
			xmlDocument = PartXmlLoader.LoadDocument(cellWriter.PackageState.Source, cellWriter.Workbook.Pictures.VmlDrawingTarget);
			if (xmlDocument != null)
			{
				CollectAndPruneElements();
			}
		}
		else
		{
			WriteStart();
		}
		// Covers a failed load: a new document with its root and page-setup block is created so
		// later steps always have a document.
		if (xmlDocument == null)
		{
			xmlDocument = new XmlDocument();
			WriteStart();
		}
		// When hasStyles is the only flag set, the reloaded or new document is saved with no
		// further content.
		if (!hasDrawings && !hasSheets && !hasStringEntries && !hasUnlinkedItems)
		{
			return;
		}
		// Each header block is skipped when its matching flag (hasFixedRows, hasFixedCells,
		// skipFormulaBlock) is already set.
		if (hasDrawings && !hasFixedRows)
		{
			BuildWorkbookBlock();
		}
		if ((hasSheets || hasUnlinkedItems) && !hasFixedCells)
		{
			BuildSheetPropertiesBlock();
		}
		if (hasStringEntries && !skipFormulaBlock)
		{
			BuildFormulaBlock();
		}
		if (hasDrawings)
		{
			for (int i = 0; i < cellWriter.Workbook.Rows().Count; i++)
			{
				CellEntry2 entry = cellWriter.Workbook.Rows().EntryAt(i);
				// The Count check avoids a linear Contains search when nothing has been saved.
				if (savedRecords.Count <= 0 || !savedRecords.Contains(entry))
				{
					WriteDrawing(entry);
				}
			}
		}
		if (hasSheets)
		{
			int imageCount = cellWriter.ImageDescriptors.Count;
			for (int i = 0; i < imageCount; i++)
			{
				ImageDescriptor image = (ImageDescriptor)cellWriter.ImageDescriptors[i];
				WriteSheetElement(image);
			}
		}
		if (hasUnlinkedItems)
		{
			int recordCount = cellWriter.SourceRecords.Count;
			for (int i = 0; i < recordCount; i++)
			{
				SourceRecord record = (SourceRecord)cellWriter.SourceRecords[i];
				if (extraRecords.Count <= 0 || !extraRecords.Contains(record.Source))
				{
					WriteSheetData(record);
				}
			}
		}
		if (hasStringEntries)
		{
			foreach (DrawingObject item in cellWriter.ImageRelations.Shapes)
			{
				WriteShape(item);
			}
		}
	}

	/// <summary>
	/// Root element first, then the page-setup block; later blocks depend on the root existing.
	/// </summary>
	private void WriteStart()
	{
		WriteRootElement();
		BuildPageSetupBlock();
	}

	/// <summary>
	/// Points to inches (/72), to centimetres (*2.54), to millimetres (*10); for example 72 points
	/// gives 25.4 and 36 gives 12.7.
	/// </summary>
	private double ToMillimeters(double points)
	{
		return points / 72.0 * 2.54 * 10.0;
	}

	/// <summary>
	/// Returns null and writes nothing for shape kinds other than the five handled; otherwise
	/// returns the properties whose text was written.
	/// </summary>
	private RangeSegmenter WriteNode(XmlElement parent, DrawingObject shape)
	{
		RangeSegmenter segmenter = null;
		if (shape.Mode() == ShapeKind.CheckBox)
		{
			segmenter = ((VisibilityController)shape).GetProps();
		}
		else if (shape.Mode() == ShapeKind.Label)
		{
			segmenter = ((PageView2)shape).GetProps();
		}
		else if (shape.Mode() == ShapeKind.Button)
		{
			segmenter = ((Link2)shape).GetProps();
		}
		else if (shape.Mode() == ShapeKind.OptionButton)
		{
			segmenter = ((DataItem)shape).GetProps();
		}
		else if (shape.Mode() == ShapeKind.GroupBox)
		{
			segmenter = ((ChildCollector)shape).GetProps();
		}
		else
		{
			return null;
		}
		StyleProperties2 frame = shape.TextFrame();
		string margins = null;
		// The four converted frame values are joined with separator strings; the margins attribute
		// is written only when FlagThree is false.
		if (!frame.FlagThree())
		{
			margins = string.Concat(new object[]
			{
				ToMillimeters(frame.Width()),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				ToMillimeters(frame.Spacing()),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				ToMillimeters(frame.Height()),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7),
				ToMillimeters(frame.Padding()),
				MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7)
			});
		}
		XmlElement xmlElement = AppendQualifiedElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), namespaceUri);
		string style = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		if (shape.TextFrame().FlagOne())
		{
			style += MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7);
		}
		AddAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), style);
		if (margins != null)
		{
			AddAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), margins);
		}
		AddQualifiedAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), attributeName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		XmlElement content = AppendChildElement(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		AddAttribute(content, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		AddQualifiedAttribute(content, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7), attributeName, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 7));
		// Default font for text outside any segment.
		FontInfo2 font = segmenter.Range();
		if (segmenter.Segments() != null && segmenter.Segments().Count > 0)
		{
			int count = segmenter.Segments().Count;
			for (int n = 0; n < count; n++)
			{
				CellReference reference = (CellReference)segmenter.Segments()[n];
				FontInfo2 runFont = reference.CurrentTarget();
				// A segment without its own font falls back to the default font.
				if (runFont == null)
				{
					runFont = font;
				}
				// Row() acts as a start offset and Column() as a length. For text "Hello World"
				// with one segment Row=6, Column=5, this writes "Hello " in the default font, then
				// "World" in the segment font; the tail start is 11, so its length is 0 and
				// nothing more is written.
				if (n == 0 && reference.Row() != 0)
				{
					WriteStyledRun(content, font, segmenter.Text().Substring(0, reference.Row()));
				}
				WriteStyledRun(content, runFont, segmenter.Text().Substring(reference.Row(), reference.Column()));
				if (n == count - 1)
				{
					int start = reference.Row() + reference.Column();
					int length = segmenter.Text().Length - start;
					if (length > 0)
					{
						WriteStyledRun(content, font, segmenter.Text().Substring(start, length));
					}
				}
			}
		}
		else if (segmenter.Text() != null)
		{
			WriteStyledRun(content, font, segmenter.Text());
		}
		// The built content element is serialized, detached, and re-inserted as markup through
		// XmlHelper2.SetInnerXml.
		string outerXml = content.OuterXml;
		xmlElement.RemoveChild(content);
		XmlHelper2.SetInnerXml(xmlElement, outerXml);
		return segmenter;
	}

	private void WriteStyledRun(XmlElement parent, FontInfo2 font, string text)
	{
		XmlElement xmlElement = AppendChildElement(parent, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12));
		AddAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), font.FontName());
		// Font size is multiplied by 20, so size 11 is written as 220.
		AddAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), EnumTextConverter2.ToInvariantString(font.IntegerSize() * 20));
		string color = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12);
		// The default color string is kept when fqf() is true; otherwise the font's MeasuredWidth
		// is written.
		if (!font.formatData.fqf())
		{
			color = EnumTextConverter2.ToInvariantString(font.MeasuredWidth());
		}
		AddAttribute(xmlElement, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 12), color);
		// Escaping is needed because the text is inserted as markup, not as a text node.
		text = EscapeXmlText(text);
		XmlHelper2.SetInnerXml(xmlElement, text);
	}

	/// <summary>
	/// Null stays null and empty stays empty; otherwise each character is copied or replaced by
	/// EscapeXmlChar. The builder's initial capacity is the input length.
	/// </summary>
	internal static string EscapeXmlText(string text)
	{
		if (text == null)
		{
			return null;
		}
		if (text.Length == 0)
		{
			return "";
		}
		StringBuilder stringBuilder = new StringBuilder(text.Length);
		for (int num = 0; num < text.Length; num++)
		{
			char character = text[num];
			string escaped = EscapeXmlChar(character);
			if (escaped == null)
			{
				stringBuilder.Append(character);
			}
			else
			{
				stringBuilder.Append(escaped);
			}
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Returns a replacement string for six characters (line feed, carriage return, quote,
	/// ampersand, less-than, greater-than) and null for any other character, which tells the caller
	/// to keep that character.
	/// </summary>
	private static string EscapeXmlChar(char character)
	{
		switch (character)
		{
		case '\n':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case '\r':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case '"':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case '&':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case '<':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		case '>':
			return MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 19);
		}
		return null;
	}
}
