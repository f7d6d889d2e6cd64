/*
 * Reads a text-box shape from XML into an ITextBox that is also an XlsShape and XlsTextBoxShape.
 * ReadTextBoxShape walks the shape's child elements and hands each known one to a reader for the
 * text body, shape properties, a nested container or style. The text-body path fills the box's
 * RichTextString paragraph by paragraph: runs, line breaks and fields are appended with fonts
 * built by ReadRunFont, and the runs are normalized once at the end. The property readers set fill
 * colour, line, rotation and coordinates, and the style readers store FillFormat entries in
 * StyleProperties. Each nested reader starts on its own start element and leaves the shared
 * XmlReader past that element, so the caller's loop can go on from there.
 */
using MellaRio;
using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

internal class TextBoxXmlParser
{
	/// <summary>
	/// textBox is used as an XlsShape through an as-cast that is not checked. Each branch below
	/// consumes one whole child element, and Skip steps over unknown ones together with their
	/// content.
	/// </summary>
	public static void ReadTextBoxShape(MellaRio.Core.ITextBox textBox, XmlReader reader, RelationsCollection relations, string parentPath, List<string> relationIds, WorkbookDataHolder dataHolder, WorksheetXmlReader worksheetReader)
	{
		if (textBox == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䥈ȃ偆䍈ȉ䩌䑎帐停夒ȕ䥖䙘", 19));
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("送帘䉚夜售ȡ内ȣ喦䍨㩪᭬ᝮ", 19));
		}
		// Moves off the shape's start element so the loop begins at its first child.
		reader.Read();
		XlsShape xlsShape = textBox as XlsShape;
		// Both flags are cleared before the children are read, so they stay false unless a later
		// reader sets them.
		xlsShape.HasLineFormat = false;
		xlsShape.HasFill = false;
		// The loop ends only when NodeType is None, which an XmlReader reports at end of input,
		// not at the shape's end tag. End tags and other non-element nodes go to the else branch
		// and are read past.
		while (reader.NodeType != XmlNodeType.None)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("尢䭦幨他夭埭啯", 19))
				{
					ReadTextBody(reader, worksheetReader, textBox);
				}
				else if (localName == RecordTableEnumerator.b("嵒幔屖٘孚嵜ꭞখᑠᕢ♤", 19))
				{
					ReadTextBoxShapeProperties(textBox, reader, worksheetReader, relations, dataHolder);
				}
				else if (localName == RecordTableEnumerator.b("教娨업敶暨潐sṣ䍥汩桜Ź楪汦湥孡癡攢Ñ", 19))
				{
					ReadShapeContainer(textBox as MellaRio.Core.IShape, reader, relations, parentPath, relationIds, dataHolder, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("尢䭦幨他夭ϭ", 19))
				{
					ReadStyle(textBox, reader, worksheetReader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Each of the four recognized children becomes a FillFormat named by a fixed string. That
	/// string is also the attribute whose value goes through jjm and the key under which the
	/// FillFormat is added to StyleProperties. In the fourth branch the key and attribute are a
	/// shorter string than the matched element name.
	/// </summary>
	private static void ReadStyle(MellaRio.Core.ITextBox textBox, XmlReader reader, WorksheetXmlReader worksheetReader)
	{
		reader.Read();
		XlsTextBoxShape xlsTextBoxShape = (XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("尰婲崴夶屸壺庼", 14))
				{
					FillFormat reference = new FillFormat(RecordTableEnumerator.b("尰婲崴夶屸壺庼", 14));
					// MoveToAttribute leaves the reader on the attribute node, and reader.Value is
					// that attribute's value.
					reader.MoveToAttribute(RecordTableEnumerator.b("尰婲崴夶屸壺庼", 14));
					reference.jjm(reader.Value);
					if (!reader.IsEmptyElement)
					{
						ReadStyleReference(reference, reader, worksheetReader, xlsTextBoxShape);
					}
					xlsTextBoxShape.StyleProperties.Add(RecordTableEnumerator.b("尰婲崴夶屸壺庼", 14), reference);
				}
				else if (localName == RecordTableEnumerator.b("姬娮尰婲ሴᑶ爸娺婼尾岀㭂幄娆媈嬊", 14))
				{
					FillFormat reference = new FillFormat(RecordTableEnumerator.b("姬娮尰婲ሴᑶ爸娺婼尾岀㭂幄娆媈嬊", 14));
					reader.MoveToAttribute(RecordTableEnumerator.b("姬娮尰婲ሴᑶ爸娺婼尾岀㭂幄娆媈嬊", 14));
					reference.jjm(reader.Value);
					// Returns to the element so that IsEmptyElement describes the element and not
					// the attribute, which never reports as empty.
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ReadStyleReference(reference, reader, worksheetReader, xlsTextBoxShape);
					}
					xlsTextBoxShape.StyleProperties.Add(RecordTableEnumerator.b("姬娮尰婲ሴᑶ爸娺婼尾岀㭂幄娆媈嬊", 14), reference);
				}
				else if (localName == RecordTableEnumerator.b("浤嶦嶨偪媬琮獰", 14))
				{
					FillFormat reference = new FillFormat(RecordTableEnumerator.b("浤嶦嶨偪媬琮獰", 14));
					reader.MoveToAttribute(RecordTableEnumerator.b("浤嶦嶨偪媬琮獰", 14));
					reference.jjm(reader.Value);
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ReadStyleReference(reference, reader, worksheetReader, xlsTextBoxShape);
					}
					xlsTextBoxShape.StyleProperties.Add(RecordTableEnumerator.b("浤嶦嶨偪媬琮獰", 14), reference);
				}
				else if (localName == RecordTableEnumerator.b("Ƚ值帹伻备哽作协䑂", 14))
				{
					FillFormat reference = new FillFormat(RecordTableEnumerator.b("Ƚ值帹伻", 14));
					reader.MoveToAttribute(RecordTableEnumerator.b("Ƚ值帹伻", 14));
					reference.jjm(reader.Value);
					reader.MoveToElement();
					if (!reader.IsEmptyElement)
					{
						ReadStyleReference(reference, reader, worksheetReader, xlsTextBoxShape);
					}
					xlsTextBoxShape.StyleProperties.Add(RecordTableEnumerator.b("Ƚ值帹伻", 14), reference);
				}
				else
				{
					reader.Skip();
				}
			}
			reader.Read();
		}
	}

	/// <summary>
	/// Handles just the child the reader holds after AdvanceToContent. Two names write into the
	/// passed reference through jjl, one through jjo. The other two create separate FillFormat
	/// entries that are added to the shape's StyleProperties, not to reference.
	/// </summary>
	private static void ReadStyleReference(FillFormat reference, XmlReader reader, WorksheetXmlReader worksheetReader, XlsTextBoxShape shape)
	{
		if (reference == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䡀彂昄䡆妈", 4));
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䡀彂昄䡆妈", 4));
		}
		if (worksheetReader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䡀彂昄䡆妈", 4));
		}
		WorksheetXmlReader.AdvanceToContent(reader);
		string localName = reader.LocalName;
		if (localName == RecordTableEnumerator.b("嘒Ɣ姖媘姚", 4))
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("嘒Ɣ姖媘姚", 4));
			reference.jjl(reader.Value);
		}
		else if (localName == RecordTableEnumerator.b("奰媲嚴威媴", 4))
		{
			// The colour read by ShapeXmlReader.ReadColor goes through the same jjl setter that
			// the attribute branch above uses.
			reference.jjl(ShapeXmlReader.ReadColor(reader, worksheetReader));
		}
		else if (localName == RecordTableEnumerator.b("夜Ꮤ瑦姨", 4))
		{
			reader.MoveToAttribute(RecordTableEnumerator.b("夜Ꮤ瑦姨", 4));
			reference.jjo(reader.Value);
		}
		else if (localName == RecordTableEnumerator.b("媰嚲威媴嵶夸媺帼対嶀巂", 4))
		{
			FillFormat obj = new FillFormat(RecordTableEnumerator.b("媰嚲威媴嵶夸媺帼対嶀巂", 4));
			reader.MoveToAttribute(RecordTableEnumerator.b("媰嚲威媴嵶夸媺帼対嶀巂", 4));
			obj.jjm(reader.Value);
			shape.StyleProperties.Add(RecordTableEnumerator.b("媰嚲威媴嵶夸媺帼対嶀巂", 4), obj);
		}
		else if (localName == RecordTableEnumerator.b("氰м婲屴垶夸", 4))
		{
			FillFormat obj2 = new FillFormat(RecordTableEnumerator.b("氰м婲屴垶夸", 4));
			reader.MoveToAttribute(RecordTableEnumerator.b("氰м婲屴垶夸", 4));
			obj2.jjm(reader.Value);
			reader.MoveToElement();
			shape.StyleProperties.Add(RecordTableEnumerator.b("氰м婲屴垶夸", 4), obj2);
		}
		WorksheetXmlReader.AdvanceToContent(reader);
	}

	/// <summary>
	/// A non-empty container has its children scanned, and only one named child is passed to
	/// WorksheetXmlReader.ReadShapeProperties, with a null last argument. The final Read then steps
	/// past the end tag, or past the element itself when it is empty, so either way the reader ends
	/// up beyond the container.
	/// </summary>
	private static void ReadShapeContainer(MellaRio.Core.IShape shape, XmlReader reader, RelationsCollection relations, string parentPath, List<string> relationIds, WorkbookDataHolder dataHolder, WorksheetXmlReader worksheetReader)
	{
		if (shape == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ęℨ怚䡜±", 19));
		}
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ęℨ怚䡜±", 19));
		}
		if (worksheetReader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("Ęℨ怚䡜±", 19));
		}
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (reader.LocalName == RecordTableEnumerator.b("Ŗ帬崮媰婲媴", 19))
					{
						WorksheetXmlReader.ReadShapeProperties(reader, shape as XlsShape, relations, parentPath, dataHolder, relationIds, null);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Read();
				}
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Reads the shape-property children into the XlsTextBoxShape's fill, line, rotation and
	/// coordinates until the enclosing end tag.
	/// </summary>
	private static void ReadTextBoxShapeProperties(MellaRio.Core.ITextBox textBox, XmlReader reader, WorksheetXmlReader worksheetReader, RelationsCollection relations, WorkbookDataHolder dataHolder)
	{
		reader.Read();
		XlsTextBoxShape xlsTextBoxShape = (XlsTextBoxShape)textBox;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("強⌚ᱜᅞ①潢湤挦㑨㥪㱬㱮㹰", 14))
				{
					// Fill is taken to be a FillFormat4, and ReadColor writes into the object
					// returned by its GetForeColorObject.
					FillFormat4 fill = xlsTextBoxShape.Fill as FillFormat4;
					ShapeXmlReader.ReadColor(reader, worksheetReader, fill.GetForeColorObject());
				}
				else if (localName == RecordTableEnumerator.b("打✃䝅", 14))
				{
					XlsShapeLineFormat lineFormat = (XlsShapeLineFormat)xlsTextBoxShape.Line;
					ReadLineProperties(reader, lineFormat, false, worksheetReader);
					// A line that comes back solid, opaque black, zero weight and not no-fill gets
					// weight 1.0. An empty line element sets NoFill in ReadLineProperties, so it
					// stays at zero weight.
					if (lineFormat.DashStyle == ShapeDashLineStyleType.Solid && lineFormat.ForeColor == Color.FromArgb(255, 0, 0, 0) && lineFormat.Weight == 0.0 && !lineFormat.NoFill)
					{
						lineFormat.Weight = 1.0;
					}
				}
				else if (localName == RecordTableEnumerator.b("崠嵢崤带", 14))
				{
					if (reader.MoveToAttribute(RecordTableEnumerator.b("强✙⍛䥝⍟", 14)))
					{
						// The attribute is divided by 60000 with integer truncation, so 5400000
						// gives 90 and 5430000 also gives 90. Convert.ToInt64 throws on a
						// non-numeric value.
						xlsTextBoxShape.Rotation = (int)(Convert.ToInt64(reader.Value) / 60000L);
					}
					xlsTextBoxShape.Coordinates2007 = ReadTransform(reader);
				}
				else if (localName == RecordTableEnumerator.b("掠媢尤坦", 14))
				{
					ShapeXmlReader.ReadShapeFill(reader, xlsTextBoxShape.Fill, relations, dataHolder);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
	}

	/// <summary>
	/// The first recognized child supplies X and Y and the second supplies width and height. A
	/// missing attribute leaves its value at 0, and an empty element returns Rectangle.Empty. For
	/// example, values 100 and 200 on the first child and 300 and 400 on the second give
	/// Rectangle(100, 200, 300, 400).
	/// </summary>
	private static Rectangle ReadTransform(XmlReader reader)
	{
		Rectangle result = Rectangle.Empty;
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			int num4 = 0;
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					if (localName == RecordTableEnumerator.b("漠䩢傤䙦", 0))
					{
						if (reader.MoveToAttribute(RecordTableEnumerator.b("拸昺挼怾", 0)))
						{
							// XmlConvert.ToInt32 throws on a non-integer or a value outside the
							// int range.
							num = XmlConvert.ToInt32(reader.Value);
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.b("夠嶢嶤", 0)))
						{
							num2 = XmlConvert.ToInt32(reader.Value);
						}
					}
					else if (localName == RecordTableEnumerator.b("牨禪守歬氮", 0))
					{
						if (reader.MoveToAttribute(RecordTableEnumerator.b("伸媺崼咾", 0)))
						{
							num3 = XmlConvert.ToInt32(reader.Value);
						}
						if (reader.MoveToAttribute(RecordTableEnumerator.b("吸峺幼䵾", 0)))
						{
							num4 = XmlConvert.ToInt32(reader.Value);
						}
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
			result = new Rectangle(num, num2, num3, num4);
		}
		// Steps past the end tag, or past the element itself when it had no content.
		reader.Read();
		return result;
	}

	/// <summary>
	/// Reads the body's own attribute into IsTextLocked, then its children in document order.
	/// Paragraphs append to the same RichTextString, so text from earlier paragraphs is already
	/// there when the next one starts.
	/// </summary>
	private static void ReadTextBody(XmlReader reader, WorksheetXmlReader worksheetReader, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䭲᭴ᱶᅸ䵺", 17));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("䭲᭴ᱶᅸ䵺", 17));
		}
		RichTextString richTextString = textBox.RichText as RichTextString;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("崢奤幦娨峪", 17)))
		{
			textBox.IsTextLocked = XmlConvert.ToBoolean(reader.Value);
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("巢ᑤ娦唨巪嘬媮暰唲嵴ᕶᶸ㽺", 17))
				{
					ReadBodyProperties(reader, richTextString, textBox);
				}
				else if (localName == RecordTableEnumerator.b("崢奤幦娨峪媬", 17))
				{
					ReadListStyle(reader, richTextString);
				}
				else if (localName == RecordTableEnumerator.b("惢㕤怦壨娪崬🮮", 17))
				{
					ReadParagraph(reader, textBox, worksheetReader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Runs are appended one at a time by the paragraph readers, so they are normalized once
		// here, after the last paragraph.
		richTextString.TextObject.NormalizeRuns();
		reader.Read();
	}

	/// <summary>
	/// Copies every attribute into a dictionary keyed by local name, and a repeated local name
	/// keeps the last value. Two keys are parsed into the text box and removed, and a third is
	/// dropped. Whatever remains is stored as UnknownBodyProperties. Child elements are skipped
	/// without being read.
	/// </summary>
	private static void ReadBodyProperties(XmlReader reader, RichTextString richText, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("媦愨嶪媰帲唴⍶潸琺ᱼᴾ⅀㙂㹄", 11));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("媦愨嶪媰帲唴⍶潸琺ᱼᴾ⅀㙂㹄", 11));
		}
		if (reader.LocalName != RecordTableEnumerator.b("䵺嵼崾", 11))
		{
			throw new XmlException(RecordTableEnumerator.b("媦愨嶪媰帲唴⍶潸琺ᱼᴾ⅀㙂㹄", 11));
		}
		if (reader.HasAttributes)
		{
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			reader.MoveToFirstAttribute();
			int attributeCount = reader.AttributeCount;
			// The count is taken once. Each pass records the current attribute and then moves to
			// the next, so each attribute is visited exactly once.
			for (int i = 0; i < attributeCount; i++)
			{
				dictionary[reader.LocalName] = reader.Value;
				reader.MoveToNextAttribute();
			}
			if (dictionary.ContainsKey(RecordTableEnumerator.b("媤Ý", 11)))
			{
				ParseVerticalAlignment(dictionary[RecordTableEnumerator.b("媤Ý", 11)], textBox);
				dictionary.Remove(RecordTableEnumerator.b("媤Ý", 11));
			}
			if (dictionary.ContainsKey(RecordTableEnumerator.b("媦Š媨娪", 11)))
			{
				ParseTextRotation(dictionary[RecordTableEnumerator.b("媦Š媨娪", 11)], textBox);
				dictionary.Remove(RecordTableEnumerator.b("媦Š媨娪", 11));
			}
			// Dictionary.Remove does nothing when the key is absent.
			dictionary.Remove(RecordTableEnumerator.b("崢奤幦娨Ū", 11));
			(textBox as TextBoxShapeBase).UnknownBodyProperties = dictionary;
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// Enum.Parse is case-sensitive here and throws for an unknown name. The result is converted to
	/// TextRotationType by underlying integer value, so the two enums must agree member by member.
	/// </summary>
	private static void ParseTextRotation(string value, MellaRio.Core.ITextBox textBox)
	{
		XLSXTextRotation xLSXTextRotation = (XLSXTextRotation)Enum.Parse(typeof(XLSXTextRotation), value, false);
		textBox.TextRotation = (TextRotationType)xLSXTextRotation;
	}

	/// <summary>
	/// Same approach as ParseTextRotation: a case-sensitive parse, then a cast by numeric value
	/// into CommentVAlignType.
	/// </summary>
	private static void ParseVerticalAlignment(string value, MellaRio.Core.ITextBox textBox)
	{
		XLSXCommentVAlign xLSXCommentVAlign = (XLSXCommentVAlign)Enum.Parse(typeof(XLSXCommentVAlign), value, false);
		textBox.VAlignment = (CommentVAlignType)xLSXCommentVAlign;
	}

	/// <summary>
	/// Checks the element name and skips the element with its children. Nothing from it reaches
	/// richText.
	/// </summary>
	private static void ReadListStyle(XmlReader reader, RichTextString richText)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("一Ᏸ䝲媴帶严刺", 1));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("一Ᏸ䝲媴帶严刺", 1));
		}
		if (reader.LocalName != RecordTableEnumerator.b("嵐巒嵔幖夘", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("一Ᏸ䝲媴帶严刺", 1));
		}
		reader.Skip();
	}

	/// <summary>
	/// Before a paragraph's content is read, a newline is appended if the existing text is
	/// non-empty and does not already end in one. For example, after "Hello" the newline takes the
	/// font at index 4. The first paragraph adds nothing, and a paragraph ending in a line break
	/// needs no extra separator.
	/// </summary>
	private static void ReadParagraph(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetXmlReader worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("࡯Ⱓ䩕䅗劙䙛䕝䰟䰡亣急器", 1));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("࡯Ⱓ䩕䅗劙䙛䕝䰟䰡亣急器", 1));
		}
		if (reader.LocalName != RecordTableEnumerator.b("ࡱȳ䥵䡷䙹䩻", 1))
		{
			throw new XmlException(RecordTableEnumerator.b("࡯Ⱓ䩕䅗劙䙛䕝䰟䰡亣急器", 1));
		}
		RichTextString richTextString = textBox.RichText as RichTextString;
		string text = richTextString.Text;
		if (text != null && text.Length != 0 && !text.EndsWith("\n"))
		{
			richTextString.AddText("\n", richTextString.GetFont(text.Length - 1));
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("昼㑝㵿奁弃", 1))
				{
					ReadParagraphProperties(reader, textBox);
				}
				else if (localName == RecordTableEnumerator.b("洱浳匵洷怹浻瀽", 1))
				{
					ReadTextRun(reader, richTextString, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("洱涳ͷ怹宻嬽嵿Ё", 1))
				{
					ReadLineBreak(reader, richTextString, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("Սȿ䵁䥃", 1))
				{
					ReadTextField(reader, textBox, worksheetReader);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		reader.Read();
	}

	/// <summary>
	/// Only an XlsTextBoxShape is handled, and for any other text box the method returns at once.
	/// The field's two attributes are stored on the shape. The text is appended only when both a
	/// font and a text child were found.
	/// </summary>
	private static void ReadTextField(XmlReader reader, MellaRio.Core.ITextBox textBox, WorksheetXmlReader worksheetReader)
	{
		XlsTextBoxShape xlsTextBoxShape = textBox as XlsTextBoxShape;
		if (xlsTextBoxShape == null)
		{
			return;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("୧౩ȫͭͯ", 13)))
		{
			xlsTextBoxShape.TextFieldId = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("Սȿ䵁䥃", 13)))
		{
			xlsTextBoxShape.TextFieldType = reader.Value;
		}
		reader.Read();
		MellaRio.Core.IFont font = null;
		string text = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("洱浳匵洷怹浻瀽", 13))
				{
					font = ReadRunFont(reader, xlsTextBoxShape.RichText as RichTextString, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("洱涳ͷ怹宻嬽嵿Ё", 13))
				{
					// ReadElementContentAsString already moves past the text element's end tag,
					// and the Read after it moves on one more node.
					text = reader.ReadElementContentAsString();
					reader.Read();
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		// Steps past the field element's end tag.
		reader.Skip();
		if (font != null && text != null)
		{
			(xlsTextBoxShape.RichText as RichTextString).AddText(text, font);
		}
	}

	/// <summary>
	/// The break element itself is read as a run font, which consumes it, and a single newline is
	/// appended in that font.
	/// </summary>
	private static void ReadLineBreak(XmlReader reader, RichTextString richText, WorksheetXmlReader worksheetReader)
	{
		MellaRio.Core.IFont font = ReadRunFont(reader, richText, worksheetReader);
		richText.AddText("\n", font);
	}

	/// <summary>
	/// Only one attribute is used, mapped to HAlignment through a case-sensitive Enum.Parse and a
	/// numeric cast. The rest of the element is skipped.
	/// </summary>
	private static void ReadParagraphProperties(XmlReader reader, MellaRio.Core.ITextBox textBox)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("椨婪统帬瑮✰栲", 7));
		}
		if (textBox == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("椨婪统帬瑮✰栲", 7));
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("卢㙤卦嬨⍪嬬", 7)))
		{
			XLSXCommentHAlign xLSXCommentHAlign = (XLSXCommentHAlign)Enum.Parse(typeof(XLSXCommentHAlign), reader.Value, false);
			textBox.HAlignment = (CommentHAlignType)xLSXCommentHAlign;
		}
		reader.MoveToElement();
		reader.Skip();
	}

	/// <summary>
	/// One child supplies the font and another the text, and any other child is skipped. If no font
	/// child is present, AddText receives a null font. An empty or missing text is replaced by a
	/// fixed string before appending.
	/// </summary>
	private static void ReadTextRun(XmlReader reader, RichTextString richText, WorksheetXmlReader worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("椨婪统帬瑮✰栲", 2));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("椨婪统帬瑮✰栲", 2));
		}
		if (reader.LocalName != RecordTableEnumerator.b("洱浳匵洷怹浻瀽", 2))
		{
			throw new XmlException(RecordTableEnumerator.b("椨婪统帬瑮✰栲", 2));
		}
		reader.Read();
		string text = null;
		MellaRio.Core.IFont font = null;
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName == RecordTableEnumerator.b("ࡱȳ䥵䡷䙹䩻", 2))
				{
					font = ReadRunFont(reader, richText, worksheetReader);
				}
				else if (localName == RecordTableEnumerator.b("洱涳ͷ怹宻嬽嵿Ё", 2))
				{
					(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.All;
					// The reader is cast to XmlTextReader and switched to WhitespaceHandling.All
					// only while the text is read, so leading and trailing spaces in the run are
					// kept. The setting is then put back to Significant.
					string content = reader.ReadElementContentAsString();
					(reader as XmlTextReader).WhitespaceHandling = WhitespaceHandling.Significant;
					text = content;
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				reader.Skip();
			}
		}
		if (text == null || text.Length == 0)
		{
			text = RecordTableEnumerator.b("䵨嵪屬Ȯ嵰崲宴岶常", 2);
		}
		richText.AddText(text, font);
		// Steps past the run's end tag.
		reader.Read();
	}

	/// <summary>
	/// Each call builds a fresh font copied from the workbook's first inner font, then overrides it
	/// with whatever attributes and children are present. The final Skip leaves the reader past the
	/// element whether or not it was empty.
	/// </summary>
	private static MellaRio.Core.Spreadsheet.XlsFont ReadRunFont(XmlReader reader, RichTextString richText, WorksheetXmlReader worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("櫎櫏组止欓¸à橘檜檞櫠", 5));
		}
		if (richText == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("櫎櫏组止欓¸à橘檜檞櫠", 5));
		}
		XlsWorkbook workbook = richText.Workbook;
		MellaRio.Core.Spreadsheet.XlsFont xlsFont = (MellaRio.Core.Spreadsheet.XlsFont)workbook.CreateFont(workbook.InnerFonts[0], false);
		if (reader.MoveToAttribute(RecordTableEnumerator.b("曻爽绿楽", 5)))
		{
			xlsFont.IsBold = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("杨杲栶枸栺椼", 5)))
		{
			xlsFont.IsItalic = XmlConvert.ToBoolean(reader.Value);
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("栭根桟楡椯昱מ伵伷倹倻俽偿像倇倍儅偋偍", 5)))
		{
			// Any value other than the fixed string turns strikethrough on, and that raw value is
			// kept as the type.
			xlsFont.IsStrikethrough = reader.Value != RecordTableEnumerator.b("曻綽殾殠桢払楦栯攲估", 5);
			if (xlsFont.IsStrikethrough)
			{
				xlsFont.StrikethroughType = reader.Value;
			}
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("曻爽绿楽", 5)))
		{
			// The value is divided by 100.0, so 1100 gives 11.0 and 1050 gives 10.5. int.Parse
			// throws on a non-integer.
			xlsFont.Size = int.Parse(reader.Value) / 100.0;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("朦朧柩枫榭栯昱Ҭ伮", 5)))
		{
			xlsFont.Language = reader.Value;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("朦朧柩枫", 5)))
		{
			// Only two values are mapped. Any other value leaves Underline as it was on the copied
			// base font.
			if (reader.Value == RecordTableEnumerator.b("椭椯", 5))
			{
				xlsFont.Underline = FontUnderlineType.Single;
			}
			else if (reader.Value == RecordTableEnumerator.b("曭綯殱", 5))
			{
				xlsFont.Underline = FontUnderlineType.Double;
			}
		}
		reader.MoveToElement();
		if (!reader.IsEmptyElement)
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					// HasLatin is set even when the name attribute is absent. The font name is
					// taken only when that attribute is present.
					if (localName == RecordTableEnumerator.b("朦朧柩枫Ʊ昳", 5))
					{
						xlsFont.HasLatin = true;
						if (reader.MoveToAttribute(RecordTableEnumerator.b("朦朧柩枫Ʊ昳", 5)))
						{
							xlsFont.FontName = reader.Value;
							xlsFont.HasCustomFontName = true;
							reader.MoveToElement();
						}
						reader.Skip();
					}
					else if (localName == RecordTableEnumerator.b("曻綽殾椀根桟", 5))
					{
						ShapeXmlReader.ReadColor(reader, worksheetReader, xlsFont.OColor);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		reader.Skip();
		return xlsFont;
	}

	/// <summary>
	/// An empty line element counts as no fill with a solid dash. Otherwise the children decide:
	/// one gives no fill at zero weight, one sets rounding, one gives a colour and marks the line
	/// solid, and one is read and discarded. The final Read moves past the end tag or the empty
	/// element.
	/// </summary>
	private static void ReadLineProperties(XmlReader reader, XlsShapeLineFormat lineFormat, bool useDefaults, WorksheetXmlReader worksheetReader)
	{
		if (reader == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("吾娠", 14));
		}
		if (lineFormat == null)
		{
			throw new ArgumentNullException(RecordTableEnumerator.b("吾娠", 14));
		}
		if (reader.LocalName != RecordTableEnumerator.b("吾娠", 14))
		{
			throw new XmlException(RecordTableEnumerator.b("吾娠", 14));
		}
		// Captured before any MoveToAttribute, because IsEmptyElement is false while the reader is
		// on an attribute.
		bool isEmptyElement = reader.IsEmptyElement;
		if (reader.MoveToAttribute(RecordTableEnumerator.b("㑼搾捀搂㱄爆戈", 14)))
		{
			// The width is divided by 12700 and rounded with Math.Round's default to-even rule. So
			// 25400 gives 2, 19050 (1.5) gives 2, and 31750 (2.5) also gives 2.
			int weight = (int)Math.Round(int.Parse(reader.Value) / 12700.0);
			lineFormat.Weight = weight;
		}
		if (reader.MoveToAttribute(RecordTableEnumerator.b("㑼搾捀搂㱄搆㹈搊戌瑎㵐捒", 14)))
		{
			XLSXShapeLineStyle xLSXShapeLineStyle = (XLSXShapeLineStyle)Enum.Parse(typeof(XLSXShapeLineStyle), reader.Value, false);
			lineFormat.Style = (ShapeLineStyleType)xLSXShapeLineStyle;
		}
		bool hasSolidLine = false;
		if (isEmptyElement)
		{
			hasSolidLine = true;
			lineFormat.NoFill = true;
		}
		else
		{
			reader.Read();
			while (reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					string localName = reader.LocalName;
					if (localName == RecordTableEnumerator.b("䅍眏笑筓等簕爗爙爛", 14))
					{
						lineFormat.Weight = 0.0;
						lineFormat.NoFill = true;
						// Only Read is called here, which moves past a start tag that has no
						// content.
						reader.Read();
					}
					else if (localName == RecordTableEnumerator.b("愹䩻㩽Ὡ㱿爁䁃", 14))
					{
						lineFormat.IsRound = true;
						reader.Skip();
					}
					else if (localName == RecordTableEnumerator.b("㑼搾捀搂㱄爆戈瑊捌", 14))
					{
						// The colour is read into a fresh OColor and converted with the line's
						// workbook into a System.Drawing colour for ForeColor.
						OColor oColor = new OColor(ExcelColors.None);
						ShapeXmlReader.ReadColor(reader, worksheetReader, oColor);
						lineFormat.ForeColor = oColor.ToDrawingColor((MellaRio.Core.IWorkbook)lineFormat.Workbook);
						hasSolidLine = true;
					}
					else if (localName == RecordTableEnumerator.b("幌ȍ乏␑㽓展开쵗圙㑛㽝禟", 14))
					{
						ShapeXmlReader.ReadStringValue(reader);
					}
					else
					{
						reader.Skip();
					}
				}
				else
				{
					reader.Skip();
				}
			}
		}
		if (hasSolidLine)
		{
			lineFormat.DashStyle = ShapeDashLineStyleType.Solid;
		}
		reader.Read();
	}
}
