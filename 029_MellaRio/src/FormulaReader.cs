/*
 * Reads one XML element that describes a drawing object: its attributes give a style name and four
 * edge values converted to pixels, and the element's content gives text runs. ReadSheet walks the
 * children and hands nested elements to ReadRecords and ReadRecordList, which add EntryHolder runs
 * (a label plus an optional font) to one shared list. All three methods read through the reader
 * field, so ReadSheet must run first to set it. After the closing tag, a comment-type drawing that
 * has a style name and at least one run gets the runs written into its text format by ApplyText.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class FormulaReader
{
	/// <summary>
	/// Set by ReadSheet and then used by ReadRecords and ReadRecordList, so those two only work
	/// during a ReadSheet call.
	/// </summary>
	private XmlTextReader reader;
	private WorkbookContext2 context;

	internal FormulaReader(WorkbookContext2 context)
	{
		this.context = context;
	}

	/// <summary>
	/// Reads the placement and the formatted text of a drawing object.
	/// </summary>
	/// <param name="drawing">The drawing object</param>
	/// <param name="xmlReader">The xml reader positioned on the object element</param>
	internal void ReadSheet(DrawingObject drawing, XmlTextReader xmlReader)
	{
		// Stays null when no attribute supplies it, which both selects the fallback font and later
		// stops ApplyText from running.
		string styleName = null;
		// Each edge stays 0 when its attribute is absent.
		int left = 0;
		int top = 0;
		int right = 0;
		int bottom = 0;

		reader = xmlReader;

		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				string attributeName = xmlReader.LocalName;

				if (attributeName == null)
				{
					continue;
				}

				if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					// this attribute is not used
				}
				else if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					styleName = xmlReader.Value;
				}
				else if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					// The attribute text is converted with ConvertToPixels, using the workbook's
					// default row height as its first argument.
					left = SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, xmlReader.Value);
				}
				else if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					top = SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, xmlReader.Value);
				}
				else if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					right = SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, xmlReader.Value);
				}
				else if (attributeName == RecordTableEnumerator.GetString("", 11))
				{
					bottom = SpreadsheetHelpers.ConvertToPixels(context.DefaultRowHeight, xmlReader.Value);
				}
			}

			// Returns the reader from the last attribute to the element node, so IsEmptyElement
			// and Read act on the element itself.
			xmlReader.MoveToElement();
		}

		// Placement is set before the emptiness check, so even an element with no content gets its
		// position.
		drawing.SetPlacement(left, top, right, bottom);

		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}

		// Steps past the start tag onto the first child node.
		xmlReader.Read();

		FontInfo2 font = null;

		// A style that is not found, or that has no State, falls back to the font from
		// context.Owner.Sheets().rgc(0), as does a missing style name.
		if (styleName != null)
		{
			ReaderContext style = (ReaderContext)context.StyleTable[styleName];

			if (style != null && style.State != null)
			{
				font = style.State;
			}
			else
			{
				font = context.Owner.Sheets().rgc(0);
			}
		}
		else
		{
			font = context.Owner.Sheets().rgc(0);
		}

		ArrayList entries = new ArrayList();

		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			// MoveToContent skips whitespace and comments, and it may land on the closing tag,
			// which is why the end check is repeated.
			xmlReader.MoveToContent();

			if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}

			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				// The element name is lowercased before it is compared.
				string elementName = xmlReader.LocalName.ToLower();

				if (elementName == RecordTableEnumerator.GetString("", 11))
				{
					ReadRecords(entries);
				}
				else if (elementName == RecordTableEnumerator.GetString("", 11))
				{
					ReadRecordList(entries, font);
				}
				else
				{
					// Unrecognised child elements are skipped together with their whole subtree.
					xmlReader.Skip();
				}
			}
			else
			{
				if (xmlReader.NodeType == XmlNodeType.Text)
				{
					// Loose text becomes a run with no font of its own, so ApplyText gives it the
					// default font.
					EntryHolder entry = new EntryHolder();
					entry.Label = xmlReader.Value;
					entries.Add(entry);
				}

				xmlReader.Skip();
			}
		}

		xmlReader.ReadEndElement();

		// Nothing is applied without runs or without a style name.
		if (entries.Count == 0 || styleName == null)
		{
			return;
		}

		if (drawing.Mode() == ShapeKind.Comment)
		{
			ApplyText(entries, ((ShapeWrapper)(object)drawing).GetTarget().Format, font);
		}
	}

	/// <summary>
	/// Reads a paragraph of text runs, the runs share the font of the named style.
	/// </summary>
	/// <param name="entries">The collected text runs</param>
	internal void ReadRecords(ArrayList entries)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		string styleName = null;

		// The string is appended to the previous run's label before a new paragraph starts. The
		// entry is written back into the list so the change holds even when the cast yields a copy
		// of a value type.
		if (entries.Count != 0)
		{
			EntryHolder last = (EntryHolder)entries[entries.Count - 1];
			last.Label = last.Label + RecordTableEnumerator.GetString("", 1);
			entries[entries.Count - 1] = last;
		}

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string attributeName = reader.LocalName;

				if (attributeName != null && attributeName == RecordTableEnumerator.GetString("", 1))
				{
					styleName = reader.Value;
				}
			}
		}

		FontInfo2 font = null;

		// All text in this paragraph shares the style's font. With no style name the font stays
		// null, and ApplyText falls back to its default.
		if (!string.IsNullOrEmpty(styleName))
		{
			ReaderContext style = (ReaderContext)context.StyleTable[styleName];
			font = style.State;
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}

			if (reader.NodeType == XmlNodeType.Element)
			{
				if (reader.LocalName.ToLower() == RecordTableEnumerator.GetString("", 1))
				{
					ReadRecordList(entries, font);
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
					EntryHolder entry = new EntryHolder();
					entry.Label = reader.Value;
					entry.Details = font;
					entries.Add(entry);
				}

				reader.Skip();
			}
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Reads a single text run.
	/// </summary>
	/// <param name="entries">The collected text runs</param>
	/// <param name="font">The font of the run</param>
	internal void ReadRecordList(ArrayList entries, FontInfo2 font)
	{
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}

		EntryHolder entry = new EntryHolder();

		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				string attributeName = reader.LocalName;

				if (attributeName != null && attributeName == RecordTableEnumerator.GetString("", 2))
				{
					entry.Details = (FontInfo2)context.FillTable[reader.Value];
				}
			}

			reader.MoveToElement();
		}

		reader.Read();

		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();

			// Each text node becomes its own run carrying the font passed in by the caller.
			if (reader.NodeType == XmlNodeType.Text)
			{
				entry = new EntryHolder();
				entry.Label = reader.Value;
				entry.Details = font;
				entries.Add(entry);
			}

			reader.Skip();
		}

		reader.ReadEndElement();
	}

	/// <summary>
	/// Writes the collected text runs into the rich text of a shape.
	/// </summary>
	/// <param name="entries">The collected text runs</param>
	/// <param name="segmenter">The rich text target</param>
	/// <param name="font">The default font</param>
	private void ApplyText(ArrayList entries, RangeSegmenter segmenter, FontInfo2 font)
	{
		// A single run sets the text and one font directly, without segments.
		if (entries.Count == 1)
		{
			EntryHolder entry = (EntryHolder)entries[0];
			segmenter.Text(entry.Label);
			segmenter.Range(entry.Details != null ? entry.Details : font);
			return;
		}

		StringBuilder text = new StringBuilder();
		ArrayList segments = new ArrayList();

		for (int index = 0; index < entries.Count; index++)
		{
			EntryHolder entry = (EntryHolder)entries[index];
			// The reference is built before the label is appended, so text.Length is the run's
			// start offset. For example, runs "Ab" then "cde" give (0,2) and (2,3) over the text
			// "Abcde".
			CellReference reference = new CellReference(text.Length, entry.Label.Length, context.Owner.Sheets(), true);
			text.Append(entry.Label);

			if (entry.Details != null)
			{
				reference.Target().CopyFrom(entry.Details);
			}
			else
			{
				reference.Target().CopyFrom(font);
			}

			segments.Add(reference);
		}

		// The whole text first gets the default font, and the segments then give each run its own
		// font.
		segmenter.Text(text.ToString());
		segmenter.Range(font);
		segmenter.Segments(segments);
	}
}
