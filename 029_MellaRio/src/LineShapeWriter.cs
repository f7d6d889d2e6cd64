/*
 * Writes a line shape from a worksheet drawing as XML through an XmlWriter. Serialize is the entry
 * point: it checks its arguments, opens an anchor element, writes the two anchor corners with the
 * base class's WriteCellAnchor, and then calls WriteLineShape. WriteLineShape nests the non-visual
 * properties, the shape properties (transform, geometry and the base class's WriteShapeProperty)
 * and, when present, the style properties. A separate static path, WriteTextBody, writes a text
 * body for a TextBoxShapeBase: body properties, a list style, and paragraphs split into runs by
 * font and by newline, with WriteRunProperties describing each run's font. Element nesting stays
 * balanced within each method, so callers can chain them in sequence.
 */
using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Interfaces;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal class LineShapeWriter : ShapeXmlWriter
{
	/// <summary>
	/// The shape must be an XlsLineShape, otherwise ArgumentOutOfRangeException is thrown. The
	/// worksheet cast below decides whether the anchor-type attribute and the trailing empty
	/// element are written.
	/// </summary>
	public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter partWriter, RelationsCollection relations)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (partWriter == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		XlsLineShape lineShape = shape as XlsLineShape;
		if (lineShape == null)
		{
			throw new ArgumentOutOfRangeException(RecordTableEnumerator.b("", 10));
		}
		partWriter.GetContext();
		// The second argument of the two-string WriteStartElement overload is a namespace URI, so
		// this value picks the namespace for the anchor and its corners, depending on whether
		// ParentShapes has a Worksheet.
		string prefix = (shape.ParentShapes.Worksheet != null) ? RecordTableEnumerator.b("", 10) : RecordTableEnumerator.b("", 10);
		// When the shape's Worksheet is not an XlsWorksheet, this is null. The anchor is then
		// written without the anchor-type attribute and the trailing empty element, and
		// WriteCellAnchor receives null.
		XlsWorksheet worksheet = shape.Worksheet as XlsWorksheet;
		if (worksheet != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), prefix);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 10), ShapeXmlWriter.GetAnchorType(shape));
		}
		else
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 10), prefix);
		}
		// The first corner comes from LeftColumn/TopRow with their offsets, and the second from
		// RightColumn/BottomRow, written in that order.
		WriteCellAnchor(writer, RecordTableEnumerator.b("", 10), shape.LeftColumn, shape.LeftColumnOffset, shape.TopRow, shape.TopRowOffset, worksheet, prefix);
		WriteCellAnchor(writer, RecordTableEnumerator.b("", 10), shape.RightColumn, shape.RightColumnOffset, shape.BottomRow, shape.BottomRowOffset, worksheet, prefix);
		WriteLineShape(writer, lineShape, partWriter);
		if (worksheet != null)
		{
			// In the worksheet case only, an empty element follows the shape inside the anchor.
			writer.WriteElementString(RecordTableEnumerator.b("", 10), prefix, string.Empty);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Properties are written in a fixed order: non-visual, then shape properties, then style. The
	/// style element is left out when HasStyleProperties is false.
	/// </summary>
	internal void WriteLineShape(XmlWriter writer, XlsLineShape lineShape, WorksheetPartWriter partWriter)
	{
		string prefix = (lineShape.ParentShapes.Worksheet != null) ? RecordTableEnumerator.b("", 19) : RecordTableEnumerator.b("", 19);
		writer.WriteStartElement(RecordTableEnumerator.b("", 19), prefix);
		WriteNonVisualProperties(writer, lineShape, partWriter, prefix);
		// GetContext supplies the workbook data holder and GetShapeRelations supplies the
		// relations that WriteShapeProperty receives.
		WriteShapeProperties(writer, lineShape, partWriter.GetContext(), partWriter.GetShapeRelations(), prefix);
		if (lineShape.HasStyleProperties)
		{
			WriteStyleProperties(writer, lineShape, prefix);
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Writes one container element with one child per StyleProperties entry, in dictionary
	/// enumeration order. Keys are ignored and only the FillFormat values are written.
	/// </summary>
	private void WriteStyleProperties(XmlWriter writer, XlsLineShape lineShape, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (lineShape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), prefix);
		// The enumerator is disposed in finally, which matches what a foreach loop does.
		Dictionary<string, FillFormat>.Enumerator enumerator = lineShape.StyleProperties.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				KeyValuePair<string, FillFormat> current = enumerator.Current;
				WriteStyleProperty(writer, current.Value, RecordTableEnumerator.b("", 2));
			}
		}
		finally
		{
			((IDisposable)enumerator).Dispose();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// The child's local name comes from fillFormat.jjk() and its first attribute from jjl(). The
	/// three conditions below are tested independently, so WriteFillProperties can run zero to
	/// three times for one entry.
	/// </summary>
	private void WriteStyleProperty(XmlWriter writer, FillFormat fillFormat, string prefix)
	{
		if (writer != null)
		{
			writer.WriteStartElement(fillFormat.jjk(), prefix);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 17), fillFormat.jjl().ToString());
			if (fillFormat.jjn() != string.Empty)
			{
				ChartTextAreaWriter.WriteFillProperties(writer, fillFormat, RecordTableEnumerator.b("", 17));
			}
			if (fillFormat.jjm() != PresetColors.Transparent)
			{
				ChartTextAreaWriter.WriteFillProperties(writer, fillFormat, RecordTableEnumerator.b("", 17));
			}
			if (fillFormat.jjo() != string.Empty)
			{
				ChartTextAreaWriter.WriteFillProperties(writer, fillFormat, RecordTableEnumerator.b("", 17));
			}
			writer.WriteEndElement();
			return;
		}
		throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
	}

	/// <summary>
	/// isInitialized selects the source of the transform: the child anchor rectangle, or
	/// Coordinates2007 otherwise. Transform, geometry and WriteShapeProperty output follow in that
	/// order.
	/// </summary>
	private void WriteShapeProperties(XmlWriter writer, XlsLineShape lineShape, WorkbookDataHolder dataHolder, RelationsCollection relations, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		if (lineShape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 17));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 17), prefix);
		if (lineShape.isInitialized)
		{
			int x = lineShape.ChildAnchor.Left;
			int y = lineShape.ChildAnchor.Top;
			// Width and height are edge differences. For example, Left 100, Right 350, Top 40,
			// Bottom 90 gives x 100, y 40, width 250, height 50.
			int width = lineShape.ChildAnchor.Right - lineShape.ChildAnchor.Left;
			int height = lineShape.ChildAnchor.Bottom - lineShape.ChildAnchor.Top;
			WriteTransform(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), x, y, width, height, lineShape);
		}
		else
		{
			// A Rectangle already carries Width and Height, so no subtraction is needed on this
			// path.
			Rectangle coordinates2007 = lineShape.Coordinates2007;
			WriteTransform(writer, RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17), coordinates2007.X, coordinates2007.Y, coordinates2007.Width, coordinates2007.Height, lineShape);
		}
		WriteGeometry(writer, lineShape);
		this.WriteShapeProperty(writer, lineShape, dataHolder, relations);
		writer.WriteEndElement();
	}

	/// <summary>
	/// transformName is the namespace of the outer element and prefix the namespace of its two
	/// children. The first child carries x and y, the second width and height.
	/// </summary>
	internal void WriteTransform(XmlWriter writer, string transformName, string prefix, int x, int y, int width, int height, XlsLineShape lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 15));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 15), transformName);
		// A zero rotation writes no attribute. Otherwise Rotation is multiplied by 60000, so 45
		// becomes 2700000.
		if (lineShape.Rotation != 0)
		{
			XmlWriter xmlWriter = writer;
			string localName = RecordTableEnumerator.b("", 15);
			int rotation = lineShape.Rotation * 60000;
			xmlWriter.WriteAttributeString(localName, rotation.ToString());
		}
		// Flip attributes appear only when set, so their absence means no flip on that axis.
		if (lineShape.FlipH)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
		}
		if (lineShape.FlipV)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 15), RecordTableEnumerator.b("", 15));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 15), prefix);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), x.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), y.ToString());
		writer.WriteEndElement();
		writer.WriteStartElement(RecordTableEnumerator.b("", 15), prefix);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), width.ToString());
		writer.WriteAttributeString(RecordTableEnumerator.b("", 15), height.ToString());
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// LineShapeType selects one attribute value. Any type other than the three listed gets no
	/// attribute.
	/// </summary>
	protected void WriteGeometry(XmlWriter writer, XlsLineShape lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 8));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		switch (lineShape.LineShapeType)
		{
		case LineShapeType.Line:
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			break;
		case LineShapeType.ElbowLine:
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			break;
		case LineShapeType.CurveLine:
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			break;
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
		// Only non-Line types get a child element inside the inner list, whose value is
		// MiddleOffset run through string.Format. A plain Line leaves that list empty.
		if (lineShape.LineShapeType != LineShapeType.Line)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), RecordTableEnumerator.b("", 8));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 8), string.Format(RecordTableEnumerator.b("", 8), lineShape.MiddleOffset));
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// The wrapper holds the base class's WriteNVShapePr output, followed by one empty element.
	/// </summary>
	private void WriteNonVisualProperties(XmlWriter writer, XlsLineShape lineShape, WorksheetPartWriter partWriter, string prefix)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		if (lineShape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 2));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), prefix);
		base.WriteNVShapePr(writer, lineShape, partWriter, prefix);
		writer.WriteStartElement(RecordTableEnumerator.b("", 2), prefix);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	/// <summary>
	/// RichText is cast directly to RichTextString, so any other implementation throws
	/// InvalidCastException. The body, list style and paragraphs are written in that order, inside
	/// one element.
	/// </summary>
	public static void WriteTextBody(XmlWriter writer, string prefix, TextBoxShapeBase lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		if (lineShape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 14));
		}
		RichTextString text = (RichTextString)lineShape.RichText;
		writer.WriteStartElement(RecordTableEnumerator.b("", 14), prefix);
		WriteBodyProperties(writer, text, lineShape);
		WriteListStyle(writer, text);
		WriteParagraphs(writer, text, lineShape);
		writer.WriteEndElement();
	}

	private static void WriteBodyProperties(XmlWriter writer, RichTextString richText, TextBoxShapeBase lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 12));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 12), RecordTableEnumerator.b("", 12));
		// Unknown body properties are copied verbatim as attributes, keyed by name, before the
		// rotation and vertical-alignment attributes. All of these must be written before the
		// element ends.
		Dictionary<string, string> unknownProperties = lineShape.UnknownBodyProperties;
		if (unknownProperties != null && unknownProperties.Count > 0)
		{
			Dictionary<string, string>.Enumerator enumerator = unknownProperties.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					KeyValuePair<string, string> current = enumerator.Current;
					writer.WriteAttributeString(current.Key, current.Value);
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
		WriteTextRotation(writer, lineShape);
		WriteVerticalAlignment(writer, lineShape);
		writer.WriteEndElement();
	}

	private static void WriteVerticalAlignment(XmlWriter writer, TextBoxShapeBase lineShape)
	{
		// Top is treated as the default and not written. Other values are cast by numeric value to
		// XLSXCommentVAlign, and that enum's name becomes the attribute value.
		if (lineShape.VAlignment != CommentVAlignType.Top)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 11), ((XLSXCommentVAlign)lineShape.VAlignment).ToString());
		}
	}

	private static void WriteTextRotation(XmlWriter writer, TextBoxShapeBase lineShape)
	{
		_ = lineShape.TextRotation;
	}

	private static void WriteListStyle(XmlWriter writer, RichTextString richText)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 0));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
		writer.WriteEndElement();
	}

	/// <summary>
	/// Opens the first paragraph and writes its properties, then walks the runs. Each run's text is
	/// split on '\n', and every line break closes the current paragraph and opens a new one.
	/// </summary>
	private static void WriteParagraphs(XmlWriter writer, RichTextString richText, TextBoxShapeBase lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 3));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
		RichTextString2 textObject = richText.TextObject;
		int start = 0;
		XlsWorkbook xlsWorkbook = richText.Workbook as XlsWorkbook;
		XlsFontsCollection innerFonts = xlsWorkbook.InnerFonts;
		string text = textObject.GetText();
		WriteParagraphProperties(writer, xlsWorkbook, lineShape);
		// When the first run starts after position 0, a copy is made and the key-0 entry of its
		// run list is set to the default font index (0 if negative). The leading text then falls
		// in a run: with runs {3: A} over "abcdef", run 0 covers "abc" with the default font and
		// run 1 covers "def" with A.
		if (textObject.GetRunCount() > 0 && textObject.GetRunPosition(0) != 0)
		{
			textObject = textObject.ShallowCopy();
			int firstFontIndex = richText.DefaultFontIndex;
			SortedList<int, int> runs = textObject.GetRuns();
			runs[0] = (firstFontIndex >= 0) ? firstFontIndex : 0;
		}
		IFont font = null;
		int runCount = textObject.GetRunCount();
		int runIndex = 0;
		while (runIndex < runCount)
		{
			int fontIndex = textObject.GetRunFont(runIndex);
			// runEnd is inclusive: it is the next run's start minus 1, or the text length minus 1
			// for the last run. For "ab\ncd" with one run at 0, runEnd is 4.
			int runEnd = ((runIndex != runCount - 1) ? textObject.GetRunPosition(runIndex + 1) : text.Length) - 1;
			font = innerFonts[fontIndex];
			// The length is runEnd - start + 1, so consecutive runs tile the text without gaps or
			// overlap.
			string runText = text.Substring(start, runEnd - start + 1);
			string[] lines = null;
			// A text equal to the compared string yields a single empty line, which WriteRun
			// skips.
			if (text == RecordTableEnumerator.b("", 3))
			{
				lines = new string[1]
				{
					""
				};
			}
			else if (runText == text && runText.EndsWith(RecordTableEnumerator.b("", 3)) && runText != RecordTableEnumerator.b("", 3))
			{
				// When one run spans the whole text and ends with the compared string, its final
				// character is dropped before splitting.
				runText = runText.Substring(0, runText.Length - 1);
				lines = runText.Split(new char[1]
				{
					'\n'
				});
			}
			else
			{
				lines = runText.Split(new char[1]
				{
					'\n'
				});
			}
			int i = 0;
			int lineCount = lines.Length;
			while (i < lineCount)
			{
				// Before the last line, the run properties are written into the paragraph, the
				// paragraph closes, and a new one opens with fresh paragraph properties. "ab\ncd"
				// thus becomes two paragraphs holding "ab" and "cd".
				WriteRun(writer, font, RecordTableEnumerator.b("", 3), xlsWorkbook, lines[i], lineShape);
				if (i != lineCount - 1)
				{
					WriteRunProperties(writer, font, RecordTableEnumerator.b("", 3), xlsWorkbook);
					writer.WriteEndElement();
					writer.WriteStartElement(RecordTableEnumerator.b("", 3), RecordTableEnumerator.b("", 3));
					WriteParagraphProperties(writer, xlsWorkbook, lineShape);
				}
				i++;
			}
			// The next run starts right after this run's inclusive end.
			start = runEnd + 1;
			runIndex++;
		}
		int defaultFontIndex = richText.DefaultFontIndex;
		if (defaultFontIndex < 0)
		{
			defaultFontIndex = 0;
		}
		font = innerFonts[defaultFontIndex];
		// With no runs but non-empty text, the whole text is written as one run in the default
		// font, without splitting on newlines.
		if (runCount == 0 && text != null && text.Length > 0)
		{
			WriteRun(writer, font, RecordTableEnumerator.b("", 3), xlsWorkbook, text, lineShape);
		}
		writer.WriteEndElement();
	}

	private static void WriteParagraphProperties(XmlWriter writer, IWorkbook workbook, TextBoxShapeBase lineShape)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (workbook == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		if (lineShape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 10));
		}
		writer.WriteStartElement(RecordTableEnumerator.b("", 10), RecordTableEnumerator.b("", 10));
		XLSXCommentHAlign alignment = (XLSXCommentHAlign)lineShape.HAlignment;
		XLSXCommentHAlign defaultAlignment = XLSXCommentHAlign.l;
		// Passes the name of HAlignment (cast by numeric value to XLSXCommentHAlign) together with
		// the name of XLSXCommentHAlign.l as the default value.
		WorksheetXmlWriter5.WriteStringAttribute(writer, RecordTableEnumerator.b("", 10), alignment.ToString(), defaultAlignment.ToString());
		writer.WriteEndElement();
	}

	/// <summary>
	/// Empty text writes nothing. Otherwise a run element holds the run properties and a text
	/// element, and WriteString escapes XML special characters.
	/// </summary>
	private static void WriteRun(XmlWriter writer, IFont font, string prefix, IWorkbook workbook, string text, TextBoxShapeBase lineShape)
	{
		if (text.Length > 0)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
			WriteRunProperties(writer, font, prefix, workbook);
			writer.WriteStartElement(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
			writer.WriteString(text);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// prefix must be non-empty and is passed as the local name of the run-properties element.
	/// </summary>
	public static void WriteRunProperties(XmlWriter writer, IFont font, string prefix, IWorkbook workbook)
	{
		if (writer == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (font == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("", 13));
		}
		if (prefix == null || prefix.Length == 0)
		{
			throw new ArgumentException(RecordTableEnumerator.b("", 13));
		}
		writer.WriteStartElement(prefix, RecordTableEnumerator.b("", 13));
		IInternalFont internalFont = font as IInternalFont;
		// Without a font language, CurrentCulture.Name of the running thread is written, so output
		// can differ between machines.
		if (internalFont.Font.Language != null)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), internalFont.Font.Language);
		}
		else
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), CultureInfo.CurrentCulture.Name);
		}
		// The custom-name, bold and italic attributes are written in that order.
		string bold = font.IsBold ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
		string italic = font.IsItalic ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
		string customName = internalFont.Font.HasCustomFontName ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), customName);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), bold);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), italic);
		if (font.IsStrikethrough)
		{
			if (font.StrikethroughType == RecordTableEnumerator.b("", 13))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			}
		}
		// Size is scaled by 100 and truncated toward zero: 11.5 gives 1150, 10.333 gives 1033.
		int size = (int)(font.Size * 100.0);
		writer.WriteAttributeString(RecordTableEnumerator.b("", 13), size.ToString());
		// Single underline maps to one value, and every other non-None type maps to the other.
		if (font.Underline != FontUnderlineType.None)
		{
			string underline = (font.Underline == FontUnderlineType.Single) ? RecordTableEnumerator.b("", 13) : RecordTableEnumerator.b("", 13);
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), underline);
		}
		// A subscript font gets -25000 and a superscript font 30000. If both flags are set,
		// superscript wins because it is checked last. Zero writes nothing.
		int baseline = 0;
		if (font.IsSubscript)
		{
			baseline = -25000;
		}
		if (font.IsSuperscript)
		{
			baseline = 30000;
		}
		if (baseline != 0)
		{
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), baseline.ToString());
		}
		// A color child element is always written, from font.Color.
		writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
		_ = font.Color;
		ChartTextAreaWriter.WriteSystemColorElement(writer, font.Color);
		writer.WriteEndElement();
		// At most one font-name child is written. HasLatin takes precedence over HasEastAsianFont,
		// and with neither flag set, a non-null FontName still gets a child. A null FontName with
		// neither flag writes none.
		if (internalFont.Font.HasLatin)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			// font.FontName is used when the inner font has no language, a different language, or
			// no name of its own. Otherwise two specific inner names map to one fixed value, and
			// any other inner name is written as is.
			if (internalFont.Font.Language == null || internalFont.Font.Language != RecordTableEnumerator.b("", 13) || internalFont.Font.FontName == null)
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 13), font.FontName);
			}
			else if (internalFont.Font.FontName == RecordTableEnumerator.b("", 13) || internalFont.Font.FontName == RecordTableEnumerator.b("", 13))
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			}
			else
			{
				writer.WriteAttributeString(RecordTableEnumerator.b("", 13), internalFont.Font.FontName);
			}
			writer.WriteEndElement();
		}
		else if (internalFont.Font.HasEastAsianFont && font.FontName != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), font.FontName);
			writer.WriteEndElement();
		}
		else if (font.FontName != null)
		{
			writer.WriteStartElement(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
			writer.WriteAttributeString(RecordTableEnumerator.b("", 13), font.FontName);
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}
}
