/*
 * Reads drawing elements from worksheet XML and turns them into auto shapes, records, pictures
 * with text, and embedded objects on a Worksheet2. ReadSheetElement stores the reader and the
 * element's anchor attributes in fields, then builds a shape directly or hands each child to
 * ReadShapeProperties, a WorksheetXmlParser, or ReadSheetObject. Text is gathered by ReadTextRuns,
 * ReadRichText and ReadText into EntryHolder runs, and ApplyRuns turns those runs into one string
 * with a font segment per run. Object and image bytes come from the archive in context.Options,
 * either as one entry or repacked by ReadPackageBytes from a folder of entries into a new
 * in-memory archive with a manifest. The other readers use the xmlReader field, so
 * ReadSheetElement must run first, and objectInfo carries object data from one ReadSheetObject
 * call to a later one.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Collections;
using System.Collections.Generic;

using MellaRio.Core.Spreadsheet;
using MellaRio.Core.Spreadsheet.Collections;

internal class SheetXmlReader4
{
	/// <summary>
	/// Set on each ReadSheetElement call. ReadSheetObject, ReadTextRuns and ReadRichText read this
	/// field instead of taking a reader parameter, so it must already point at the current
	/// position.
	/// </summary>
	private XmlTextReader xmlReader;

	private WorkbookContext2 context;

	/// <summary>
	/// Recognised attributes of the element being read. It is cleared at the start of every
	/// ReadSheetElement and passed to child readers as their anchor and size data.
	/// </summary>
	private Hashtable elementAttributes;

	/// <summary>
	/// Stays true until ReadSheetObject stores object data. This class does not set it back to
	/// true, so once an object is stored, later calls no longer take the picture path.
	/// </summary>
	private bool noObjectPending;

	/// <summary>
	/// Three values captured by one ReadSheetObject call and consumed by a later call that creates
	/// the embedded object. It is cleared only after that object has been created.
	/// </summary>
	private Hashtable objectInfo;

	internal SheetXmlReader4(WorkbookContext2 context)
	{
		this.context = context;
		elementAttributes = new Hashtable();
		noObjectPending = true;
		objectInfo = new Hashtable();
	}

	/// <summary>
	/// Reads one drawing element at the reader's position, anchored at row and column. Attribute
	/// names are mapped through LookupTable042 to indices 0 to 8, and each index decides how the
	/// value is stored in elementAttributes.
	/// </summary>
	internal void ReadSheetElement(Worksheet2 sheet, string elementName, int row, int column, XmlTextReader reader)
	{
		elementAttributes.Clear();
		xmlReader = reader;
		// Set once a child goes to a WorksheetXmlParser. After that, later object children are
		// skipped instead of being read by ReadSheetObject.
		bool hasParser = false;
		WorksheetXmlParser parser;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string key = reader.LocalName;
				if (key == null)
				{
					continue;
				}
				int index;
				// The table is built on first use and kept in LookupTables, so later calls share
				// it.
				if (LookupTables.LookupTable042 == null)
				{
					LookupTables.LookupTable042 = new Dictionary<string, int>(9)
					{
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							0
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							1
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							2
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							3
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							4
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							5
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							6
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							7
						},
						{
							MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17),
							8
						}
					};
				}
				// Attributes that are not in the table are ignored.
				if (!LookupTables.LookupTable042.TryGetValue(key, out index))
				{
					continue;
				}
				switch (index)
				{
					case 0:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), reader.Value);
						break;
					case 1:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), reader.Value);
						break;
					case 2:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), reader.Value);
						break;
					case 3:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), reader.Value);
						break;
					case 4:
						// Only indices 4 to 7 are stored converted. Indices 0 to 3 and 8 keep the
						// raw attribute string, so a key read below with an (int) cast throws if
						// it is absent or holds one of those strings.
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, reader.Value));
						break;
					case 5:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, reader.Value));
						break;
					case 6:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, reader.Value));
						break;
					case 7:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, reader.Value));
						break;
					case 8:
						elementAttributes.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17), reader.Value);
						break;
				}
			}
			// Moves the reader back from the last attribute to the element node, so that
			// IsEmptyElement and Read act on the element itself.
			reader.MoveToElement();
		}
		if (elementName != null)
		{
			// A non-null elementName marks the element as an auto shape, and its type is parsed
			// from the name. ReadShapeProperties then consumes the content, and no child dispatch
			// takes place.
			DrawingObject shape = sheet.Sorting().AddAutoShape(LookupHelpers.ParseColorIndex(elementName), row, (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], column, (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)]);
			ReadShapeProperties(shape, elementAttributes, reader);
			return;
		}
		// An empty element has no children, and Skip moves past it to the next sibling.
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// Steps onto the first child. Every branch in the loop must consume its child, or
		// ValidateXmlReader keeps seeing the same node.
		reader.Read();
		while (XmlElementSerializer.ValidateXmlReader(reader))
		{
			string name = reader.LocalName.ToLower();
			if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				// This child creates a record through tro, using the anchor and four stored
				// values, and its content is then read like a shape's.
				SheetRecord3 record = sheet.Sorting().tro(row, (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], column, (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)], (int)elementAttributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17)]);
				ReadShapeProperties(record, elementAttributes, reader);
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				hasParser = true;
				// A new parser is created for each such child. An exception from it is swallowed,
				// and the reader skips from wherever it stopped.
				parser = new WorksheetXmlParser(context);
				try
				{
					parser.ReadElement(sheet, row, column, elementAttributes, xmlReader);
				}
				catch (Exception)
				{
					reader.Skip();
				}
			}
			else if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 17))
			{
				if (!hasParser)
				{
					// The name is passed in lower case, so ReadSheetObject compares lower-case
					// names.
					ReadSheetObject(sheet, reader.LocalName.ToLower(), row, column, elementAttributes);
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
	/// Reads one object child. Four attributes fill a PartProperties: a description, a caption with
	/// its leading prefix stripped, a layout and a style. The element then takes one of three
	/// paths: its data is stored as pending, it becomes a picture with text, or it combines with
	/// pending data into an embedded object.
	/// </summary>
	internal void ReadSheetObject(Worksheet2 sheet, string name, int row, int column, Hashtable attributes)
	{
		PartProperties properties = new PartProperties();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				string attributeName = xmlReader.LocalName.ToLower();
				if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					properties.Description = xmlReader.Value;
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					properties.Caption = SpreadsheetHelpers.StripLeadingPrefix(xmlReader.Value);
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					properties.Layout = LookupHelpers.ParseHorizontalAlignment(xmlReader.Value);
				}
				else if (attributeName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
				{
					properties.Style = LookupHelpers.ParseBorderStyle(xmlReader.Value);
				}
			}
			xmlReader.MoveToElement();
		}
		// For these two names, nothing is created yet. Instead the description, the package bytes
		// found at the caption path, and the caption itself are stored for a later element, and
		// the children are skipped.
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) || name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
		{
			noObjectPending = false;
			// objectInfo must be cleared before another such element arrives, because
			// Hashtable.Add throws ArgumentException when a key already exists.
			objectInfo.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), properties.Description);
			objectInfo.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), ReadPackageBytes(properties.Caption));
			objectInfo.Add(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5), properties.Caption);
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			while (XmlElementSerializer.ValidateXmlReader(xmlReader))
			{
				xmlReader.Skip();
			}
		}
		if (noObjectPending)
		{
			PictureShape picture = null;
			// A null, empty or whitespace-only caption means no picture. The element's text is
			// still consumed, but it is applied only when a picture exists.
			if (properties.Caption != null && properties.Caption.Trim() != "")
			{
				try
				{
					// The picture is placed at the anchor at 100 by 100 and set to move and size
					// with cells. It is then cropped using the four stored offsets.
					Stream stream = OpenEntryStream(properties.Caption);
					picture = sheet.Sorting().AddPicture(row, column, stream, 100, 100);
					if (picture != null)
					{
						picture.State(ScaleMode.MoveAndSize);
						picture.SetCropped(row, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], column, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]);
					}
				}
				catch (Exception)
				{
					// Any failure while loading the picture skips the whole element, so its text
					// is not read.
					xmlReader.Skip();
					return;
				}
			}
			if (xmlReader.IsEmptyElement)
			{
				xmlReader.Skip();
				return;
			}
			xmlReader.Read();
			// Fallback font for runs that carry no font of their own.
			FontInfo2 font = context.Owner.adbc().rgc(0);
			ArrayList runs = new ArrayList();
			// Children of one kind are text containers read by ReadTextRuns, and other elements
			// are skipped. Bare text nodes become runs without a font.
			while (xmlReader.NodeType != XmlNodeType.EndElement)
			{
				xmlReader.MoveToContent();
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					if (xmlReader.LocalName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5))
					{
						ReadTextRuns(runs);
					}
					else
					{
						xmlReader.Skip();
					}
				}
				else
				{
					if (xmlReader.NodeType == XmlNodeType.Text)
					{
						EntryHolder run = new EntryHolder();
						run.Label = xmlReader.Value;
						runs.Add(run);
					}
					xmlReader.Skip();
				}
			}
			// Consumes the end tag, so the caller's loop continues at the next sibling.
			xmlReader.ReadEndElement();
			if (picture != null && runs.Count != 0)
			{
				ApplyRuns(runs, picture.GetProps(), font);
			}
			return;
		}
		// Uses the pending data when it is present. Bytes that are null or start with the checked
		// signature are replaced by ResourceLoader's default bytes. The stored string is parsed as
		// a Guid, which throws FormatException on a malformed value, and that exception skips the
		// element.
		if (name == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5) && objectInfo[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)] != null)
		{
			try
			{
				byte[] data = ReadPackageBytes(properties.Caption);
				if (IsMissingOrStarViewMetafile(data))
				{
					data = ResourceLoader.LoadDefaultBytes();
				}
				EmbeddedObject embedded = sheet.Sorting().AddOleObject(row, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], column, (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], (int)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)], data);
				if (embedded != null)
				{
					if (objectInfo[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)] != null)
					{
						embedded.SetClassId(new Guid((string)objectInfo[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]));
					}
					embedded.SetPayload((byte[])objectInfo[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5)]);
					embedded.SetDisplayName(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 5));
					// Cleared only when an object was created, which frees objectInfo for the next
					// pending object.
					objectInfo.Clear();
				}
			}
			catch (Exception)
			{
				xmlReader.Skip();
				return;
			}
		}
		// Any remaining children of the element are skipped.
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		xmlReader.Read();
		while (XmlElementSerializer.ValidateXmlReader(xmlReader))
		{
			xmlReader.Skip();
		}
	}

	/// <summary>
	/// Reads the content of a shape element whose attributes were collected by ReadSheetElement.
	/// One key selects an ItemPair from context.NumberFormatTable for ApplyStyle. Another selects a
	/// text style from context.StyleTable as the default font, with rgc(0) as the fallback when the
	/// style is missing or has no State. Two more optional keys set the shape's key and index.
	/// </summary>
	internal void ReadShapeProperties(DrawingObject shape, Hashtable attributes, XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		// The attributes come from the hashtable rather than from the reader, so stepping into the
		// content first does not lose them.
		reader.Read();
		if (attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)] != null)
		{
			ItemPair style = (ItemPair)context.NumberFormatTable[attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)]];
			if (shape != null && style != null)
			{
				ApplyStyle(shape, style);
			}
		}
		FontInfo2 font;
		if (attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)] == null)
		{
			font = context.Owner.adbc().rgc(0);
		}
		else
		{
			ReaderContext textStyle = (ReaderContext)context.StyleTable[attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)]];
			if (textStyle != null && textStyle.State != null)
			{
				font = textStyle.State;
			}
			else
			{
				font = context.Owner.adbc().rgc(0);
			}
		}
		if (attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)] != null)
		{
			shape.Key((string)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)]);
		}
		if (attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)] != null)
		{
			// int.Parse throws FormatException on non-numeric text, and the exception is not
			// caught here.
			shape.Index(int.Parse((string)attributes[MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18)]));
		}
		ArrayList runs = new ArrayList();
		// Same run gathering as in ReadSheetObject: containers go to ReadTextRuns, and bare text
		// nodes become font-less runs.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 18))
				{
					ReadTextRuns(runs);
				}
				else
				{
					reader.Skip();
				}
			}
			else
			{
				if (reader.NodeType == XmlNodeType.Text)
				{
					EntryHolder run = new EntryHolder();
					run.Label = reader.Value;
					runs.Add(run);
				}
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		if (runs.Count != 0)
		{
			ApplyRuns(runs, shape.GetProps(), font);
		}
	}

	/// <summary>
	/// Reads one text container into runs. Direct text nodes get the font of the container's style
	/// attribute, and nested rich-text elements are read by ReadRichText.
	/// </summary>
	internal void ReadTextRuns(ArrayList runs)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		string styleName = null;
		// Appends a fixed string to the previous run before new text arrives. For example, a run
		// "Hi" from an earlier container becomes "Hi" plus that string, so the two containers stay
		// separated in the joined text.
		if (runs.Count != 0)
		{
			EntryHolder last = (EntryHolder)runs[runs.Count - 1];
			last.Label = last.Label + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11);
			runs[runs.Count - 1] = last;
		}
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
				{
					styleName = xmlReader.Value;
				}
			}
		}
		xmlReader.Read();
		// Stays null when there is no style attribute or the style is unknown. ApplyRuns then uses
		// its default font for these runs.
		FontInfo2 font = null;
		if (styleName != null)
		{
			ReaderContext style = (ReaderContext)context.StyleTable[styleName];
			if (style != null)
			{
				font = style.State;
			}
		}
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 11))
				{
					ReadRichText(runs, font);
				}
				else
				{
					xmlReader.Skip();
				}
			}
			else
			{
				if (xmlReader.NodeType == XmlNodeType.Text)
				{
					EntryHolder run = new EntryHolder();
					run.Label = xmlReader.Value;
					run.Details = font;
					runs.Add(run);
				}
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Builds one run from a rich-text element. An attribute value is looked up in
	/// context.FillTable for the run's font, and without it Details stays null. All nested text is
	/// joined by ReadText, and an empty element adds no run.
	/// </summary>
	internal void ReadRichText(ArrayList runs, FontInfo2 font)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		EntryHolder run = new EntryHolder();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
				{
					run.Details = (FontInfo2)context.FillTable[xmlReader.Value];
				}
			}
			xmlReader.MoveToElement();
		}
		StringBuilder stringBuilder = new StringBuilder();
		ReadText(stringBuilder, xmlReader);
		run.Label = stringBuilder.ToString();
		runs.Add(run);
	}

	/// <summary>
	/// Recursively appends every text node under the current element in document order, descending
	/// into non-empty child elements and skipping other nodes. For example, the content x, then
	/// &lt;b&gt;y&lt;/b&gt;, then z gives "xyz". It ends by consuming the element's end tag.
	/// </summary>
	private void ReadText(StringBuilder builder, XmlTextReader reader)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.Text)
			{
				builder.Append(reader.Value);
				reader.Skip();
			}
			else if (reader.NodeType == XmlNodeType.Element && !reader.IsEmptyElement)
			{
				ReadText(builder, reader);
			}
			else
			{
				reader.Skip();
			}
		}
		reader.ReadEndElement();
	}

	/// <summary>
	/// Copies an ItemPair's settings onto a shape. The four settings FontName, FontSize, FontStyle
	/// and Underline are converted to pixels and go into the text frame's spacing, padding, width
	/// and height.
	/// </summary>
	private void ApplyStyle(DrawingObject shape, ItemPair style)
	{
		StyleSettings settings = style.Header;
		if (settings.Name != null)
		{
			shape.Enabled(SpreadsheetHelpers.IsNotPlaceholder(settings.Name));
		}
		if (settings.PatternName == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			shape.IsUpdating = false;
		}
		// If any one of the four is set, all four are converted, including those that are null.
		if (settings.FontName != null || settings.FontSize != null || settings.FontStyle != null || settings.Underline != null)
		{
			StyleProperties2 textFrame = shape.TextFrame();
			textFrame.SpacingRaw(SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, settings.FontName));
			textFrame.PaddingRaw(SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, settings.FontSize));
			textFrame.WidthRaw(SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, settings.FontStyle));
			textFrame.HeightRaw(SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, settings.Underline));
			textFrame.FlagThree(false);
		}
		// Both values must be set. If only one is set, the shape's props are left unchanged.
		if (settings.ForeColor != null && settings.BackColor != null)
		{
			RangeSegmenter segmenter = shape.GetProps();
			segmenter.Alignment(SpreadsheetHelpers.ParseErrorValue(settings.ForeColor));
			segmenter.Kind(SpreadsheetHelpers.ParseErrorName(settings.BackColor));
		}
		// The fill image is looked up only when context.NameTable has entries. NumberFormat is the
		// key, and the caption of the found PartProperties names the archive entry that LoadFill
		// reads.
		if (context.NameTable != null && context.NameTable.Count > 0)
		{
			if (settings.Alignment == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
			{
				shape.Drawing().SetMode(FillKind.Picture);
			}
			if (settings.NumberFormat != null)
			{
				PartProperties image = (PartProperties)context.NameTable[settings.NumberFormat];
				if (image != null)
				{
					LoadFill(shape, image);
				}
			}
		}
		// Borders are shown only when HyperlinkText is non-null and differs from the fixed string.
		// Otherwise they are hidden, and Comment, FillColor and Prefix are ignored.
		if (settings.HyperlinkText != null && settings.HyperlinkText != MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 2))
		{
			shape.Borders().Placement(LookupHelpers.ParseBoolFlag(settings.HyperlinkText));
			shape.Borders().LineWidth(SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, settings.Comment));
			shape.Borders().FillColor(settings.FillColor);
			if (settings.Prefix != null)
			{
				shape.Borders().Opacity(SpreadsheetHelpers.ParsePercentage(settings.Prefix));
			}
			shape.Borders().Visible(true);
		}
		else
		{
			shape.Borders().Visible(false);
		}
	}

	/// <summary>
	/// Reads the archive entry named by the image's caption into a buffer sized by fjb(), then sets
	/// those bytes, a texture crop and the path on the shape's fill.
	/// </summary>
	private void LoadFill(DrawingObject shape, PartProperties image)
	{
		RecordTable6 archive = context.Options;
		ArchiveEntry entry = archive.ffk(image.Caption);
		Stream stream = archive.fer(entry);
		byte[] data = new byte[(int)entry.fjb()];
		stream.Read(data, 0, (int)entry.fjb());
		shape.Fill().ImageBytes(data);
		shape.Fill().Crop(CellFlags3.Texture);
		shape.Fill().ImagePath(image.Caption);
	}

	/// <summary>
	/// Returns null when the archive has no entry at the path, and the caller passes the result
	/// straight to AddPicture.
	/// </summary>
	private Stream OpenEntryStream(string path)
	{
		RecordTable6 archive = context.Options;
		ArchiveEntry entry = archive.ffk(path);
		if (entry == null)
		{
			return null;
		}
		return archive.fer(entry);
	}

	/// <summary>
	/// Returns the bytes of the entry at path when one exists. Otherwise path is treated as a
	/// folder, and each entry whose name starts with path plus a fixed string is copied into a new
	/// in-memory archive under a name relative to the folder. A manifest listing them is written
	/// last.
	/// </summary>
	private byte[] ReadPackageBytes(string path)
	{
		RecordTable6 archive = context.Options;
		ArchiveEntry entry = archive.ffk(path);
		byte[] data = null;
		if (entry != null)
		{
			Stream stream = archive.fer(entry);
			data = new byte[(int)entry.fjb()];
			stream.Read(data, 0, (int)entry.fjb());
			stream.Close();
			return data;
		}
		MemoryStream buffer = new MemoryStream();
		ArchiveWriter writer = new ArchiveWriter(buffer);
		// The writer is configured before any entry is added.
		writer.ausa(ResolveResult.Deflate);
		writer.ausa(TrendType2.None);
		ArrayList manifest = new ArrayList();
		bool rootAdded = false;
		for (int index = 0; index < archive.ffm(); index++)
		{
			string entryName = archive.fer(index).fjn();
			if (!entryName.StartsWith(path + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)))
			{
				continue;
			}
			// The first matching entry also adds one root record to the manifest.
			if (!rootAdded)
			{
				manifest.Add(new TextPair(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)));
				rootAdded = true;
			}
			// The folder's own entry gets a manifest record but is not copied.
			if (entryName == path + MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
			{
				manifest.Add(new TextPair(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1)));
				continue;
			}
			if (archive.fer(index).fkd())
			{
				// For a path of 4 characters, Substring(5) drops the path and the one character
				// that follows it.
				ArchiveEntry folder = writer.ause(archive.fer(index).fjn().Substring(path.Length + 1));
				folder.fja(DateTime.Now);
				writer.Flush();
			}
			else
			{
				CopyEntry(archive.fer(index), archive, writer, path.Length + 1);
			}
			manifest.Add(new TextPair(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1), archive.fer(index).fjn().Substring(path.Length + 1)));
		}
		// If nothing matched, data stays null, and the embedded-object branch treats the result as
		// missing.
		if (manifest.Count > 0)
		{
			WriteManifest(manifest, writer);
		}
		writer.ausv();
		writer.Close();
		if (manifest.Count > 0)
		{
			data = buffer.ToArray();
		}
		buffer.Close();
		return data;
	}

	/// <summary>
	/// Returns true for null. The length must be greater than 6, so an array of exactly six
	/// matching bytes returns false.
	/// </summary>
	private bool IsMissingOrStarViewMetafile(byte[] data)
	{
		if (data == null)
		{
			return true;
		}
		return data.Length > 6 && data[0] == (byte)'V' && data[1] == (byte)'C' && data[2] == (byte)'L' && data[3] == (byte)'M' && data[4] == (byte)'T' && data[5] == (byte)'F';
	}

	/// <summary>
	/// Copies one entry's full contents under its name with the first prefixLength characters
	/// removed, stamped with the current time.
	/// </summary>
	private void CopyEntry(ArchiveEntry entry, RecordTable6 archive, ArchiveWriter writer, int prefixLength)
	{
		Stream stream = archive.fer(entry);
		byte[] data = new byte[(int)entry.fjb()];
		stream.Read(data, 0, (int)entry.fjb());
		stream.Close();
		ArchiveEntry target = writer.ause(entry.fjn().Substring(prefixLength));
		target.fja(DateTime.Now);
		writer.Write(data, 0, data.Length);
		writer.Flush();
	}

	/// <summary>
	/// Writes an XML part into the package: a root element with one namespaced attribute, then one
	/// child per TextPair whose two attributes come from FirstText and SecondText.
	/// </summary>
	private void WriteManifest(ArrayList entries, ArchiveWriter package)
	{
		XmlTextWriter writer = SpreadsheetWriter.CreateXmlPart(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), package);
		writer.WriteStartDocument();
		writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
		for (int i = 0; i < entries.Count; i++)
		{
			TextPair pair = (TextPair)entries[i];
			writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6));
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null, pair.FirstText());
			writer.WriteAttributeString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 6), null, pair.SecondText());
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
		writer.WriteEndDocument();
		writer.Formatting = Formatting.Indented;
		writer.Flush();
	}

	/// <summary>
	/// With one run, its text is set directly, together with its own font or the default. With more
	/// runs, the labels are joined, and each run becomes a segment at its start offset and length.
	/// For example, "ab" and "cde" give "abcde" with segments (0,2) and (2,3).
	/// </summary>
	private void ApplyRuns(ArrayList runs, RangeSegmenter segmenter, FontInfo2 font)
	{
		if (runs.Count == 1)
		{
			EntryHolder run = (EntryHolder)runs[0];
			segmenter.Text(run.Label);
			segmenter.Range(run.Details != null ? run.Details : font);
			return;
		}
		StringBuilder stringBuilder = new StringBuilder();
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < runs.Count; i++)
		{
			EntryHolder run = (EntryHolder)runs[i];
			CellReference item = new CellReference(stringBuilder.Length, run.Label.Length, context.Owner.adbc(), true);
			stringBuilder.Append(run.Label);
			if (run.Details != null)
			{
				item.Target().CopyFrom(run.Details);
			}
			else
			{
				item.Target().CopyFrom(font);
			}
			arrayList.Add(item);
		}
		segmenter.Text(stringBuilder.ToString());
		// The default font is set for the whole text, and each segment then carries its own copied
		// font.
		segmenter.Range(font);
		segmenter.Segments(arrayList);
	}
}
