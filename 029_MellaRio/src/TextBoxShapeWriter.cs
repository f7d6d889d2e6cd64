/*
 * Writes a text box or oval shape as drawing XML into the caller's XmlWriter. Serialize opens the
 * anchor, writes the from and to cell positions, hands the shape body to SerializeObjects and
 * closes the anchor. SerializeObjects writes the shape's non-visual properties, geometry and fill,
 * optional style references and finally the text body. The text body turns the rich text's font
 * runs into runs and paragraphs, breaking at newline characters. WriteFont converts each IFont
 * into a run-properties element, and the class keeps no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

/// <summary>
/// XlsOvalShape values are assigned to XlsTextBoxShape variables throughout, so ovals go through
/// exactly the same text box path.
/// </summary>
internal class TextBoxShapeWriter : ShapeXmlWriter
{
	/// <summary>
	/// Throws ArgumentNullException for a null writer or parser, and ArgumentOutOfRangeException
	/// when shape is neither an oval nor a text box; controlPersonCollection is not read.
	/// </summary>
	public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter parser, RelationsCollection controlPersonCollection)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (parser == null)
			throw new ArgumentNullException("parser");

		XlsTextBoxShape tbox;
		if (shape is XlsOvalShape)
			tbox = shape as XlsOvalShape;
		else
			tbox = shape as XlsTextBoxShape;
		// A null shape also ends here, because the is test fails and the as cast yields null
		// before any member is touched.
		if (tbox == null)
			throw new ArgumentOutOfRangeException("shape");

		parser.GetContext();
		String ns;
		if (shape.ParentShapes.Worksheet != null)
			ns = "";
		else
			ns = "";
		// The owner type picks the anchor form: an XlsWorksheet gets twoCellAnchor with an
		// anchor-type attribute plus a closing clientData, and any other owner gets a bare element
		// with neither.
		XlsWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		if (worksheet != null)
		{
			writer.WriteStartElement("twoCellAnchor", ns);
			writer.WriteAttributeString("", GetAnchorType(shape));
		}
		else
		{
			writer.WriteStartElement("", ns);
		}
		// Each anchor corner pairs a column and a row with their offsets; worksheet may be null
		// here for shapes not on an XlsWorksheet.
		WriteCellAnchor(writer, "from", shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, worksheet, ns);
		WriteCellAnchor(writer, "to", shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, worksheet, ns);
		// The shape body has to sit between the to anchor and clientData, so this call cannot
		// move.
		SerializeObjects(writer, shape, parser);
		if (worksheet != null)
		{
			writer.WriteElementString("clientData", ns, string.Empty);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Makes no type check of its own, so callers must pass an oval or text box, as Serialize
	/// guarantees.
	/// </summary>
	internal void SerializeObjects(XmlWriter writer, XlsShape shape, WorksheetPartWriter parser)
	{
		XlsTextBoxShape tbox;
		if (shape is XlsOvalShape)
			tbox = shape as XlsOvalShape;
		else
			tbox = shape as XlsTextBoxShape;

		String ns;
		if (shape.ParentShapes.Worksheet != null)
			ns = "";
		else
			ns = "";
		writer.WriteStartElement("sp", ns);
		WorksheetXmlWriter5.WriteAttribute(writer, "fLocksText", tbox.IsTextLocked, true);
		WorksheetXmlWriter5.WriteStringAttribute(writer, "fLinkedCell", tbox.FormulaLink, null);
		// Children are written in a fixed order: non-visual properties, shape properties, optional
		// style, then text body.
		SerializeNonVisualProperties(writer, tbox, parser, ns);
		SerializeShapeProperties(writer, tbox, parser.GetContext(), parser.GetShapeRelations(), ns);
		if (tbox.HasStyleProperties)
			SerializeStyle(writer, tbox, ns);
		SerializeTextBody(writer, ns, tbox);
		writer.WriteEndElement();
	}

	private void SerializeStyle(XmlWriter writer, XlsTextBoxShape shape, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");

		writer.WriteStartElement("", ns);
		// One reference is written per StyleProperties entry, in the collection's enumeration
		// order; the keys are not used.
		foreach (KeyValuePair<string, FillFormat> pair in shape.StyleProperties)
		{
			SerializeStyleReference(writer, pair.Value, "");
		}
		writer.WriteEndElement();
	}

	private void SerializeStyleReference(XmlWriter writer, FillFormat format, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");

		// The element name and first attribute come from the format itself; each of the three
		// checks below that passes makes its own WriteFillProperties call with the same format, so
		// it can run zero to three times.
		writer.WriteStartElement(format.jjk(), ns);
		writer.WriteAttributeString("", format.jjl().ToString());
		if (format.jjn() != string.Empty)
			ChartTextAreaWriter.WriteFillProperties(writer, format, "");
		if (format.jjm() != PresetColors.Transparent)
			ChartTextAreaWriter.WriteFillProperties(writer, format, "");
		if (format.jjo() != string.Empty)
			ChartTextAreaWriter.WriteFillProperties(writer, format, "");
		writer.WriteEndElement();
	}

	private void SerializeShapeProperties(XmlWriter writer, XlsTextBoxShape shape, WorkbookDataHolder holder, RelationsCollection relationCollection, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");

		writer.WriteStartElement("spPr", ns);
		// Initialized shapes take the transform from the child anchor, deriving size from its
		// edges, e.g. Left 10 and Right 110 give width 100.
		if (shape.isInitialized)
		{
			int left = shape.ChildAnchor.Left;
			int top = shape.ChildAnchor.Top;
			int width = shape.ChildAnchor.Right - shape.ChildAnchor.Left;
			int height = shape.ChildAnchor.Bottom - shape.ChildAnchor.Top;
			WriteTransform(writer, "xdr", "xfrm", left, top, width, height, shape);
		}
		else
		{
			// Otherwise the stored Coordinates2007 rectangle supplies position and size directly.
			Rectangle shapeBounds = shape.Coordinates2007;
			WriteTransform(writer, "xdr", "xfrm", shapeBounds.X, shapeBounds.Y, shapeBounds.Width, shapeBounds.Height, shape);
		}
		// Preset geometry comes from ShapeType, then fill and line go through WriteShapeProperty
		// with the workbook holder and shape relations.
		WriteCNvSpPrPrstGeom(writer, shape.ShapeType);
		WriteShapeProperty(writer, shape, holder, relationCollection);
		writer.WriteEndElement();
	}

	private void SerializeNonVisualProperties(XmlWriter writer, XlsTextBoxShape shape, WorksheetPartWriter parser, string ns)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");

		writer.WriteStartElement("nvSpPr", ns);
		// The base class writes the shared non-visual part; the inner element gets its attribute
		// only for ExcelShapeType.TextBox, so ovals leave it empty.
		base.WriteNVShapePr(writer, shape, parser, ns);
		writer.WriteStartElement("", ns);
		if (shape.ShapeType == ExcelShapeType.TextBox)
		{
			writer.WriteAttributeString("", "");
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public static void SerializeTextBody(XmlWriter writer, string ns, TextBoxShapeBase shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (shape == null)
			throw new ArgumentNullException("shape");

		// RichText must actually be a RichTextString, or this cast throws InvalidCastException.
		RichTextString richText = (RichTextString)shape.RichText;
		writer.WriteStartElement("", ns);
		WriteBodyProperties(writer, richText, shape);
		WriteListStyle(writer, richText);
		WriteParagraphs(writer, richText, shape);
		writer.WriteEndElement();
	}

	private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (richText == null)
			throw new ArgumentNullException("richText");

		writer.WriteStartElement("", "");
		// Unknown body properties are copied as attributes unchanged before rotation and alignment
		// are added.
		Dictionary<string, string> unknownProperties = shape.UnknownBodyProperties;
		if (unknownProperties != null && unknownProperties.Count > 0)
		{
			foreach (KeyValuePair<string, string> property in unknownProperties)
			{
				writer.WriteAttributeString(property.Key, property.Value);
			}
		}
		WriteTextRotation(writer, shape);
		WriteVerticalAlignment(writer, shape);
		writer.WriteEndElement();
	}

	private static void WriteVerticalAlignment(XmlWriter writer, TextBoxShapeBase shape)
	{
		// Top is treated as the default and omitted; other values are cast to XLSXCommentVAlign
		// and written by enum name, so both enums must share numeric values.
		if (shape.VAlignment != CommentVAlignType.Top)
		{
			writer.WriteAttributeString("", ((XLSXCommentVAlign)shape.VAlignment).ToString());
		}
	}

	private static void WriteTextRotation(XmlWriter writer, TextBoxShapeBase shape)
	{
		// Same scheme as vertical alignment: LeftToRight is omitted and other rotations are
		// written by XLSXTextRotation name.
		if (shape.TextRotation != TextRotationType.LeftToRight)
		{
			writer.WriteAttributeString("", ((XLSXTextRotation)shape.TextRotation).ToString());
		}
	}

	private static void WriteListStyle(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (richText == null)
			throw new ArgumentNullException("richText");

		// Always an empty element; the arguments are only validated.
		writer.WriteStartElement("", "");
		writer.WriteEndElement();
	}

	private static void WriteParagraphs(XmlWriter writer, RichTextString richText, TextBoxShapeBase shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (richText == null)
			throw new ArgumentNullException("richText");

		writer.WriteStartElement("", "");
		RichTextString2 textObject = richText.TextObject;
		int start = 0;
		XlsWorkbook workbook = richText.Workbook;
		XlsFontsCollection fonts = workbook.InnerFonts;
		string text = textObject.GetText();
		// The first paragraph opens here; a missing or empty text gets the linked cell's value as
		// a field instead of runs.
		WriteParagraphProperties(writer, workbook, shape);
		if (text == null || text.Length <= 0 || text == "")
			WriteLinkedField(writer, shape);

		// If the first run starts after position 0, key 0 is set on the copy's run list to the
		// default font, or 0 when that index is negative; runs {5: font 3} over "Hello world"
		// become {0: default, 5: 3}, so "Hello" is covered.
		if (textObject.GetRunCount() > 0 && textObject.GetRunPosition(0) != 0)
		{
			textObject = textObject.ShallowCopy();
			int firstFontIndex = richText.DefaultFontIndex;
			SortedList<int, int> runs = textObject.GetRuns();
			runs[0] = firstFontIndex >= 0 ? firstFontIndex : 0;
		}

		int runCount = textObject.GetRunCount();
		IFont font;
		for (int runIndex = 0; runIndex < runCount; runIndex++)
		{
			int fontIndex = textObject.GetRunFont(runIndex);
			int next;
			// A run ends just before the next run's start, or at the text's end for the last run;
			// with runs at 0 and 5 over 11 characters, run 0 covers 0..4 and run 1 covers 5..10.
			if (runIndex != runCount - 1)
				next = textObject.GetRunPosition(runIndex + 1);
			else
				next = text.Length;
			int end = next - 1;
			font = fonts[fontIndex];
			string part = text.Substring(start, end - start + 1);
			string[] lines;
			// An empty part still yields one line, which WriteRun then skips.
			if (part == "")
			{
				lines = new string[] { "" };
			}
			else if (text == part && part.EndsWith("") && part != "")
			{
				part = part.Substring(0, part.Length - 1);
				lines = part.Split('\n');
			}
			else
			{
				lines = part.Split('\n');
			}

			// Every line becomes a run, and each newline closes the paragraph with a font element
			// and opens a new one; "a\nb" gives run a, close, new paragraph, run b.
			for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
			{
				WriteRun(writer, font, "", workbook, lines[lineIndex], shape);
				if (lineIndex != lines.Length - 1)
				{
					WriteFont(writer, font, "", workbook);
					writer.WriteEndElement();
					writer.WriteStartElement("", "");
					WriteParagraphProperties(writer, workbook, shape);
				}
			}
			start = end + 1;
		}

		// A negative default index falls back to font 0; this font is only used when there are no
		// runs but there is text, which is then written as one run without splitting on newlines.
		int defaultFontIndex = richText.DefaultFontIndex;
		if (defaultFontIndex < 0)
			defaultFontIndex = 0;
		font = fonts[defaultFontIndex];
		if (runCount == 0 && text != null && text.Length > 0)
		{
			WriteRun(writer, font, "", workbook, text, shape);
		}
		// Closes whichever paragraph is still open, possibly one opened inside the loop.
		writer.WriteEndElement();
	}

	private static void WriteLinkedField(XmlWriter writer, TextBoxShapeBase shape)
	{
		XlsTextBoxShape tbox = shape as XlsTextBoxShape;
		if (tbox == null)
			return;
		string formula = tbox.FormulaLink;
		if (formula == null || formula.Length <= 0)
			return;

		// Drops the first character of the link, so a link stored as =B2 is looked up as B2.
		formula = formula.Substring(1, formula.Length - 1);
		IWorkbook workbook = tbox.Workbook;
		IWorksheet worksheet = tbox.Worksheet as IWorksheet;
		if (worksheet == null)
			return;

		XlsRange range = (XlsRange)worksheet.Range[formula];
		IFont font = range.Style.Font;
		string fieldId = tbox.TextFieldId;
		string fieldType = tbox.TextFieldType;
		// The formula engine is created when missing on an XlsWorksheet, before range.Text is read
		// below.
		if (worksheet.FormulaEngine == null && worksheet is XlsWorksheet)
			((XlsWorksheet)worksheet).InitializeFormulaEngine();
		// Without a stored TextFieldId a new GUID is formatted on every call, so the id changes on
		// each write.
		if (fieldId == null)
			fieldId = string.Format("", Guid.NewGuid().ToString().ToUpper());
		if (fieldType == null)
			fieldType = "";

		writer.WriteStartElement("", "");
		writer.WriteAttributeString("", fieldId);
		writer.WriteAttributeString("", fieldType);
		WriteFont(writer, font, "", workbook);
		writer.WriteStartElement("", "");
		writer.WriteString(range.Text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteParagraphProperties(XmlWriter writer, IWorkbook workbook, TextBoxShapeBase shape)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (workbook == null)
			throw new ArgumentNullException("workbook");
		if (shape == null)
			throw new ArgumentNullException("shape");

		writer.WriteStartElement("", "");
		// HAlignment is cast to XLSXCommentHAlign by numeric value, and l is passed as the default
		// value to the attribute helper.
		XLSXCommentHAlign alignment = (XLSXCommentHAlign)shape.HAlignment;
		XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;
		WorksheetXmlWriter5.WriteStringAttribute(writer, "", alignment.ToString(), defaultAlignment.ToString());
		writer.WriteEndElement();
	}

	private static void WriteRun(XmlWriter writer, IFont font, string elementName, IWorkbook workbook, string text, TextBoxShapeBase shape)
	{
		// Empty text produces no element at all, which is how empty lines and empty parts vanish.
		if (text.Length > 0)
		{
			writer.WriteStartElement("", "");
			WriteFont(writer, font, elementName, workbook);
			writer.WriteStartElement("", "");
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Throws for a null writer or font or an empty elementName; font must also implement
	/// IInternalFont, since its inner Font is read unchecked.
	/// </summary>
	public static void WriteFont(XmlWriter writer, IFont font, string elementName, IWorkbook workbook)
	{
		if (writer == null)
			throw new ArgumentNullException("writer");
		if (font == null)
			throw new ArgumentNullException("font");
		if (elementName == null || elementName.Length == 0)
			throw new ArgumentException("elementName");

		writer.WriteStartElement(elementName, "");
		IInternalFont internalFont = font as IInternalFont;
		// Without a font language the current culture's name is written, so the output depends on
		// the machine's culture.
		if (internalFont.Font.Language == null)
			writer.WriteAttributeString("", CultureInfo.CurrentCulture.Name);
		else
			writer.WriteAttributeString("", internalFont.Font.Language);

		string bold = font.IsBold ? "" : "";
		string italic = font.IsItalic ? "" : "";
		// This extra attribute is written only for macro workbooks in a version other than 2007;
		// workbook must be an XlsWorkbook for the cast.
		if (workbook.Version != ExcelVersion.Version2007 && ((XlsWorkbook)workbook).ContainsMacros)
		{
			string fontKind = internalFont.Font.HasCustomFontName ? "" : "";
			writer.WriteAttributeString("", fontKind);
		}
		writer.WriteAttributeString("", bold);
		writer.WriteAttributeString("", italic);

		if (font.IsStrikethrough)
		{
			if (font.StrikethroughType == "")
				writer.WriteAttributeString("", "");
			else
				writer.WriteAttributeString("", "");
		}

		// Size is written in hundredths of a point and truncated, e.g. 11 becomes 1100 and 10.555
		// becomes 1055.
		int size = (int)(font.Size * 100d);
		writer.WriteAttributeString("", size.ToString());

		if (font.Underline != FontUnderlineType.None)
		{
			string underline = font.Underline == FontUnderlineType.Single ? "" : "";
			writer.WriteAttributeString("", underline);
		}

		// Subscript maps to -25000 and superscript to 30000; if both are set superscript wins
		// because it is checked last, and 0 writes nothing.
		int baseline = 0;
		if (font.IsSubscript)
			baseline = -25000;
		if (font.IsSuperscript)
			baseline = 30000;
		if (baseline != 0)
			writer.WriteAttributeString("", baseline.ToString());

		// The colour element is always written, regardless of the font's other settings.
		writer.WriteStartElement("", "");
		ChartTextAreaWriter.WriteSystemColorElement(writer, font.Color);
		writer.WriteEndElement();

		// One typeface element at most: Latin first, otherwise east Asian, otherwise a fallback;
		// with neither flag set and a null name none is written.
		if (internalFont.Font.HasLatin)
		{
			writer.WriteStartElement("", "");
			if (internalFont.Font.Language != null && internalFont.Font.Language == "" && internalFont.Font.FontName != null)
			{
				if (internalFont.Font.FontName == "" || internalFont.Font.FontName == "")
					writer.WriteAttributeString("", "");
				else
					writer.WriteAttributeString("", internalFont.Font.FontName);
			}
			else
			{
				writer.WriteAttributeString("", font.FontName);
			}
			writer.WriteEndElement();
		}
		else if (internalFont.Font.HasEastAsianFont && font.FontName != null)
		{
			writer.WriteStartElement("", "");
			writer.WriteAttributeString("", font.FontName);
			writer.WriteEndElement();
		}
		else if (font.FontName != null)
		{
			writer.WriteStartElement("", "");
			writer.WriteAttributeString("", font.FontName);
			writer.WriteEndElement();
		}
		// Closes the element named by elementName.
		writer.WriteEndElement();
	}
}
