/*
 * Serializes a text box shape to XML through an XmlWriter. The override checks its arguments,
 * opens an anchor element (with an extra attribute when the shape sits on an XlsWorksheet), writes
 * the two cell anchor points through edz, then the shape element with its lock and formula-link
 * attributes, non-visual properties, shape properties, optional style and text body. WriteTextBody
 * is public and static and accepts any TextBoxShapeBase; it writes body properties, an empty list
 * style and one paragraph element that can be split into several. The paragraph is cut into font
 * runs and then into lines on '\n', each becoming a run whose properties come from
 * WriteRunProperties. Elements are emitted in call order, so reordering calls changes the document
 * structure.
 */
using System;
using System.Collections.Generic;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System.Xml;
using System.Drawing;

using Shape_Text = MellaRio.Core.Spreadsheet.Shapes.XlsTextBoxShape;

using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.Collections;

using CellsColor = MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor;

internal class TextBoxShapeWriter : ShapeWriterBase2
{
	public override void __n5feceb66ffc86f38d952786c(XmlWriter writer, XlsShape shape, PackageContext context, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 14));
		}
		if (context == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 14));
		}
		// A null shape also ends up here, so it raises ArgumentOutOfRangeException rather than
		// ArgumentNullException.
		Shape_Text textBox = shape as Shape_Text;
		if (textBox == null)
		{
			throw new ArgumentOutOfRangeException(CellsColor.b("", 14));
		}
		ImagePartStore imageParts = context.edf();
		// The namespace prefix passed to every element below depends on whether the parent shape
		// collection has a worksheet.
		string prefix = shape.ParentShapes.Worksheet != null ? CellsColor.b("", 14) : CellsColor.b("", 14);
		XlsWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		// When Worksheet is not an XlsWorksheet, the anchor gets no extra attribute and the
		// trailing empty element at the end is skipped.
		if (worksheet == null)
		{
			writer.WriteStartElement(CellsColor.b("", 14), prefix);
		}
		else
		{
			writer.WriteStartElement(CellsColor.b("", 14), prefix);
			writer.WriteAttributeString(CellsColor.b("", 14), ShapeWriterBase2.__n5feceb66ffc86f38d952786c(shape));
		}
		// Top-left anchor point from LeftColumn/TopRow and their offsets; the next call writes the
		// bottom-right point from RightColumn/BottomRow.
		edz(writer, CellsColor.b("", 14), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, worksheet, prefix);
		edz(writer, CellsColor.b("", 14), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, worksheet, prefix);
		writer.WriteStartElement(CellsColor.b("", 14), prefix);
		AttributeWriter.__n5feceb66ffc86f38d952786c(writer, CellsColor.b("", 14), textBox.IsTextLocked, true);
		AttributeWriter.yrg(writer, CellsColor.b("", 14), textBox.FormulaLink, (string)null);
		WriteNonVisualProperties(writer, textBox, context, prefix);
		// The relations collection comes from context.edm(), not from the relations argument of
		// this method.
		WriteShapeProperties(writer, textBox, imageParts, context.edm(), prefix);
		// The style block is written only when the text box reports style properties.
		if (textBox.HasStyleProperties)
		{
			WriteStyle(writer, textBox, prefix);
		}
		WriteTextBody(writer, prefix, textBox);
		// Closes the shape element opened above; the final WriteEndElement closes the anchor.
		writer.WriteEndElement();
		if (worksheet != null)
		{
			writer.WriteElementString(CellsColor.b("", 14), prefix, string.Empty);
		}
		writer.WriteEndElement();
	}

	private void WriteStyle(XmlWriter writer, Shape_Text textBox, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 11));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 11));
		}
		writer.WriteStartElement(CellsColor.b("", 11), prefix);
		// Only the dictionary values are used; properties are written in the dictionary's
		// enumeration order.
		foreach (KeyValuePair<string, StyleProperty> entry in textBox.StyleProperties)
		{
			WriteStyleProperty(writer, entry.Value, CellsColor.b("", 11));
		}
		writer.WriteEndElement();
	}

	private void WriteStyleProperty(XmlWriter writer, StyleProperty property, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 12));
		}
		// The element name comes from the property itself.
		writer.WriteStartElement(property.oxy(), prefix);
		writer.WriteAttributeString(CellsColor.b("", 12), property.oxz().ToString());
		// Up to three colour children, each written only when its value differs from an empty
		// string or ColorConstants.abkl.
		if (property.oyb() != string.Empty)
		{
			ColorWriter.alyg(writer, property, CellsColor.b("", 12));
		}
		if (property.oya() != ColorConstants.abkl)
		{
			ColorWriter.alyg(writer, property, CellsColor.b("", 12));
		}
		if (property.oyc() != string.Empty)
		{
			ColorWriter.alyg(writer, property, CellsColor.b("", 12));
		}
		writer.WriteEndElement();
	}

	private void WriteShapeProperties(XmlWriter writer, Shape_Text textBox, ImagePartStore imageParts, RelationsCollection relations, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 1));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 1));
		}
		writer.WriteStartElement(CellsColor.b("", 1), prefix);
		// Coordinates2007 supplies both the position and the size passed to the base writer.
		Rectangle bounds = textBox.Coordinates2007;
		ShapeWriterBase2.__n5feceb66ffc86f38d952786c(writer, CellsColor.b("", 1), CellsColor.b("", 1), bounds.X, bounds.Y, bounds.Width, bounds.Height, textBox);
		// Two further overloads of __n5feceb66ffc86f38d952786c write more children inside the same
		// element; the second also takes the image parts and relations.
		this.__n5feceb66ffc86f38d952786c(writer);
		this.__n5feceb66ffc86f38d952786c(writer, textBox, imageParts, relations);
		writer.WriteEndElement();
	}

	private void WriteNonVisualProperties(XmlWriter writer, Shape_Text textBox, PackageContext context, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 18));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 18));
		}
		writer.WriteStartElement(CellsColor.b("", 18), prefix);
		// The base class writes the shared non-visual content before the inner element with its
		// single fixed attribute.
		base.__n5feceb66ffc86f38d952786c(writer, textBox, context, prefix);
		writer.WriteStartElement(CellsColor.b("", 18), prefix);
		writer.WriteAttributeString(CellsColor.b("", 18), CellsColor.b("", 18));
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	public static void WriteTextBody(XmlWriter writer, string prefix, TextBoxShapeBase textBox)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 3));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 3));
		}
		// RichText must be a RichTextString; any other type throws InvalidCastException.
		RichTextString richText = (RichTextString)textBox.RichText;
		writer.WriteStartElement(CellsColor.b("", 3), prefix);
		WriteBodyProperties(writer, richText, textBox);
		WriteListStyle(writer, richText);
		WriteParagraphs(writer, richText, textBox);
		writer.WriteEndElement();
	}

	private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase textBox)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 3));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 3));
		}
		writer.WriteStartElement(CellsColor.b("", 3), CellsColor.b("", 3));
		// Unknown body properties are copied verbatim as attributes, before rotation and vertical
		// alignment.
		Dictionary<string, string> unknownProperties = textBox.UnknownBodyProperties;
		if (unknownProperties != null && unknownProperties.Count > 0)
		{
			foreach (KeyValuePair<string, string> entry in unknownProperties)
			{
				writer.WriteAttributeString(entry.Key, entry.Value);
			}
		}
		WriteTextRotation(writer, textBox);
		WriteVerticalAlignment(writer, textBox);
		writer.WriteEndElement();
	}

	private static void WriteVerticalAlignment(XmlWriter writer, TextBoxShapeBase textBox)
	{
		// Top alignment writes no attribute; other values are cast by number to XLSXCommentVAlign
		// and written as the member name.
		if (textBox.VAlignment != MellaRio.CommentVAlignType.Top)
		{
			writer.WriteAttributeString(CellsColor.b("", 14), ((MellaRio.XLSXCommentVAlign)textBox.VAlignment).ToString());
		}
	}

	private static void WriteTextRotation(XmlWriter writer, TextBoxShapeBase textBox)
	{
		// Zero rotation writes nothing; other values are cast by number to XLSXTextRotation, so a
		// value without a named member is written as its number.
		if (textBox.TextRotation != 0)
		{
			writer.WriteAttributeString(CellsColor.b("", 4), ((MellaRio.XLSXTextRotation)textBox.TextRotation).ToString());
		}
	}

	private static void WriteListStyle(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 8));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 8));
		}
		// Always an empty element; richText is checked but its content is not read.
		writer.WriteStartElement(CellsColor.b("", 8), CellsColor.b("", 8));
		writer.WriteEndElement();
	}

	private static void WriteParagraphs(XmlWriter writer, RichTextString richText, TextBoxShapeBase textBox)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 9));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 9));
		}
		writer.WriteStartElement(CellsColor.b("", 9), CellsColor.b("", 9));
		FormatRunCollection runs = richText.TextObject;
		int start = 0;
		XlsWorkbook workbook = richText.Workbook;
		XlsFontsCollection fonts = workbook.InnerFonts;
		string text = runs.aene();
		// Paragraph properties are written once, for the first paragraph only; paragraphs opened
		// later by line breaks get none.
		WriteParagraphProperties(writer, workbook, textBox);
		// With no text, or text equal to the looked-up value, a field showing the linked cell's
		// text is written instead.
		if (text == null || text.Length <= 0 || text == CellsColor.b("", 9))
		{
			WriteTextField(writer, textBox);
		}
		// When the first run starts after position 0, runs is replaced by runs.aenq() and position
		// 0 is set to the default font (or font 0 if negative) through the SortedList indexer,
		// which adds the key when absent.
		if (runs.aenj() > 0 && runs.aeni(0) != 0)
		{
			runs = runs.aenq();
			int defaultFontIndex = richText.DefaultFontIndex;
			SortedList<int, int> positions = runs.aeng();
			positions[0] = defaultFontIndex >= 0 ? defaultFontIndex : 0;
		}
		int count = runs.aenj();
		IFont font;
		for (int runIndex = 0; runIndex < count; runIndex++)
		{
			int fontIndex = runs.aenk(runIndex);
			// A run ends where the next one starts, or at the end of the text for the last run.
			// For text "ab\ncd" with one run at 0: next is 5, end is 4, and the substring "ab\ncd"
			// splits into "ab" and "cd".
			int next = runIndex != count - 1 ? runs.aeni(runIndex + 1) : text.Length;
			int end = next - 1;
			font = fonts[fontIndex];
			string[] lines = text.Substring(start, end - start + 1).Split(new char[] { '\n' });
			for (int lineIndex = 0; lineIndex < lines.Length; lineIndex++)
			{
				// WriteRun skips empty lines, so consecutive '\n' still produce paragraph breaks
				// but no empty runs.
				WriteRun(writer, font, CellsColor.b("", 9), workbook, lines[lineIndex], textBox);
				if (lineIndex != lines.Length - 1)
				{
					// At a line break, an end-of-paragraph run-properties element is written, the
					// current paragraph is closed and a new one is opened with the same element
					// name.
					WriteRunProperties(writer, font, CellsColor.b("", 9), workbook);
					writer.WriteEndElement();
					writer.WriteStartElement(CellsColor.b("", 9), CellsColor.b("", 9));
				}
			}
			start = end + 1;
		}
		int endFontIndex = richText.DefaultFontIndex;
		if (endFontIndex < 0)
		{
			endFontIndex = 0;
		}
		font = fonts[endFontIndex];
		// Text without any runs is written as one run in the default font, with no splitting on
		// '\n'.
		if (count == 0 && text != null && text.Length > 0)
		{
			WriteRun(writer, font, CellsColor.b("", 9), workbook, text, textBox);
		}
		// Every paragraph ends with a run-properties element in the default font.
		WriteRunProperties(writer, font, CellsColor.b("", 9), workbook);
		writer.WriteEndElement();
	}

	private static void WriteTextField(XmlWriter writer, TextBoxShapeBase shape)
	{
		// Only XlsTextBoxShape instances with a non-empty FormulaLink on an IWorksheet get a
		// field; any other case writes nothing.
		Shape_Text textBox = shape as Shape_Text;
		if (textBox == null)
		{
			return;
		}
		string cellReference = textBox.FormulaLink;
		if (cellReference == null || cellReference.Length <= 0)
		{
			return;
		}
		// The first character of the link is dropped, and the rest is used as the range address.
		cellReference = cellReference.Substring(1, cellReference.Length - 1);
		IWorkbook workbook = textBox.Workbook;
		IWorksheet worksheet = textBox.Worksheet as IWorksheet;
		if (worksheet == null)
		{
			return;
		}
		XlsRange range = (XlsRange)worksheet.Range[cellReference];
		IFont font = range.Style.Font;
		string fieldId = textBox.TextFieldId;
		string fieldType = textBox.TextFieldType;
		// When the worksheet has no formula engine, avj() is called on it before range.Text is
		// read.
		if (worksheet.FormulaEngine == null && worksheet is XlsWorksheet)
		{
			((XlsWorksheet)worksheet).avj();
		}
		// A missing field id gets a new uppercased GUID, so each write without a stored id
		// produces a different id.
		if (fieldId == null)
		{
			fieldId = string.Format(CellsColor.b("", 17), Guid.NewGuid().ToString().ToUpper());
		}
		if (fieldType == null)
		{
			fieldType = CellsColor.b("", 17);
		}
		writer.WriteStartElement(CellsColor.b("", 17), CellsColor.b("", 17));
		writer.WriteAttributeString(CellsColor.b("", 17), fieldId);
		writer.WriteAttributeString(CellsColor.b("", 17), fieldType);
		// The field's run properties use the font of the linked cell's style, not the text box's
		// font.
		WriteRunProperties(writer, font, CellsColor.b("", 17), workbook);
		writer.WriteStartElement(CellsColor.b("", 17), CellsColor.b("", 17));
		writer.WriteString(range.Text);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private static void WriteParagraphProperties(XmlWriter writer, IWorkbook workbook, TextBoxShapeBase textBox)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		if (workbook == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 10));
		}
		writer.WriteStartElement(CellsColor.b("", 10), CellsColor.b("", 10));
		// HAlignment is cast by number to XLSXCommentHAlign, and its name is passed along with the
		// name of XLSXCommentHAlign.l.
		MellaRio.XLSXCommentHAlign alignment = (MellaRio.XLSXCommentHAlign)textBox.HAlignment;
		MellaRio.XLSXCommentHAlign defaultAlignment = MellaRio.XLSXCommentHAlign.l;
		AttributeWriter.yrg(writer, CellsColor.b("", 10), alignment.ToString(), defaultAlignment.ToString());
		writer.WriteEndElement();
	}

	private static void WriteRun(XmlWriter writer, IFont font, string elementName, IWorkbook workbook, string text, TextBoxShapeBase textBox)
	{
		// Empty text writes nothing, not even an empty run.
		if (text.Length > 0)
		{
			writer.WriteStartElement(CellsColor.b("", 0), CellsColor.b("", 0));
			WriteRunProperties(writer, font, elementName, workbook);
			writer.WriteStartElement(CellsColor.b("", 0), CellsColor.b("", 0));
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	public static void WriteRunProperties(XmlWriter writer, IFont font, string elementName, IWorkbook workbook)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 8));
		}
		if (font == null)
		{
			throw new ArgumentNullException(CellsColor.b("", 8));
		}
		if (elementName == null || elementName.Length == 0)
		{
			throw new ArgumentException(CellsColor.b("", 8));
		}
		// The element name is chosen by the caller, so this one method writes both run properties
		// and the end-of-paragraph properties.
		writer.WriteStartElement(elementName, CellsColor.b("", 8));
		// The language attribute follows the current thread culture, so the output varies with the
		// machine or thread settings.
		writer.WriteAttributeString(CellsColor.b("", 8), System.Globalization.CultureInfo.CurrentCulture.Name);
		string bold = font.IsBold ? CellsColor.b("", 8) : CellsColor.b("", 8);
		string italic = font.IsItalic ? CellsColor.b("", 8) : CellsColor.b("", 8);
		writer.WriteAttributeString(CellsColor.b("", 8), bold);
		writer.WriteAttributeString(CellsColor.b("", 8), italic);
		if (font.IsStrikethrough)
		{
			writer.WriteAttributeString(CellsColor.b("", 8), CellsColor.b("", 8));
		}
		// Size is points times 100, truncated: 11 gives 1100 and 10.25 gives 1025.
		int size = (int)(font.Size * 100d);
		writer.WriteAttributeString(CellsColor.b("", 8), size.ToString());
		if (font.Underline != MellaRio.FontUnderlineType.None)
		{
			// Single underline maps to one value; every other non-None underline type maps to the
			// other.
			string underline = font.Underline == MellaRio.FontUnderlineType.Single ? CellsColor.b("", 8) : CellsColor.b("", 8);
			writer.WriteAttributeString(CellsColor.b("", 8), underline);
		}
		int baseline = 0;
		if (font.IsSubscript)
		{
			baseline = -25000;
		}
		// Superscript is checked after subscript, so a font flagged as both gets 30000.
		if (font.IsSuperscript)
		{
			baseline = 30000;
		}
		if (baseline != 0)
		{
			writer.WriteAttributeString(CellsColor.b("", 8), baseline.ToString());
		}
		// The colour child is written before the font-name child, and both come after all
		// attributes.
		writer.WriteStartElement(CellsColor.b("", 8), CellsColor.b("", 8));
		ColorWriter.alyg(writer, font.Color);
		writer.WriteEndElement();
		writer.WriteStartElement(CellsColor.b("", 8), CellsColor.b("", 8));
		writer.WriteAttributeString(CellsColor.b("", 8), font.FontName);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}
}
