/*
 * Reads one rich-text cell element from an XML stream and turns its text into styled runs on the
 * cell's row. ReadElement first reads position attributes and a style id, then walks the children,
 * handing sub-elements to ReadTextRuns or ReadFormattedRuns and wrapping bare text as NameLink
 * runs. All readers share the XmlTextReader stored in xmlReader by ReadElement, so ReadElement
 * must run before the other two. ApplyRuns finally writes either a single name and font or a
 * concatenated name with per-run font segments.
 */
using System.Collections;
using System.Text;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class RichTextReader
{
	private XmlTextReader xmlReader;

	private ReadContext context;

	internal RichTextReader(ReadContext context)
	{
		this.context = context;
	}

	/// <summary>
	/// Leaves the reader just past the element's end tag, or past the element itself when it is
	/// empty.
	/// </summary>
	internal void ReadElement(CellStyle9 cell, XmlTextReader reader)
	{
		xmlReader = reader;
		string styleName = null;
		int column = 0;
		int row = 0;
		int height = 0;
		int offset = 0;
		if (reader.HasAttributes)
		{
			while (reader.MoveToNextAttribute())
			{
				switch (reader.LocalName)
				{
				case "co":
					// Each size attribute is converted to pixels against the context's default
					// size; a missing attribute leaves 0.
					column = FormulaReferenceHelper.ToPixels(context.DefaultSize, reader.Value);
					break;
				case "ro":
					row = FormulaReferenceHelper.ToPixels(context.DefaultSize, reader.Value);
					break;
				case "ht":
					height = FormulaReferenceHelper.ToPixels(context.DefaultSize, reader.Value);
					break;
				case "vco":
					offset = FormulaReferenceHelper.ToPixels(context.DefaultSize, reader.Value);
					break;
				case "id":
					styleName = reader.Value;
					break;
				}
			}
			// Returns the reader from the last attribute to the element node so that
			// IsEmptyElement and Read refer to the element.
			reader.MoveToElement();
		}
		// Bounds are set before the empty check, so an empty element still gets its position.
		cell.SetBounds(column, row, height, offset);
		if (reader.IsEmptyElement)
		{
			reader.Skip();
			return;
		}
		reader.Read();
		FontFormat font;
		// Falls back to the book's first font when there is no id, when the id is not in
		// context.Names, or when its holder has no settings.
		if (styleName == null)
		{
			font = context.Book.Fonts().GetFont(0);
		}
		else
		{
			ContextHolder holder = (ContextHolder)context.Names[styleName];
			if (holder != null && holder.settings != null)
			{
				font = holder.settings;
			}
			else
			{
				font = context.Book.Fonts().GetFont(0);
			}
		}
		ArrayList runs = new ArrayList();
		// Text and sub-elements are collected in document order; other node kinds are skipped.
		while (reader.NodeType != XmlNodeType.EndElement)
		{
			reader.MoveToContent();
			if (reader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			if (reader.NodeType == XmlNodeType.Element)
			{
				string name = reader.LocalName.ToLower();
				if (name == RecordTableEnumerator.GetString("", 3))
				{
					ReadTextRuns(runs);
				}
				else if (name == RecordTableEnumerator.GetString("", 3))
				{
					ReadFormattedRuns(runs, font);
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
					NameLink link = new NameLink();
					link.Label = reader.Value;
					runs.Add(link);
				}
				reader.Skip();
			}
		}
		reader.ReadEndElement();
		// Runs are read even without a style id, but they are only applied when an id was present.
		if (runs.Count == 0 || styleName == null)
		{
			return;
		}
		// Only cells whose source is RichText are cast to ContentNode and receive the runs.
		if (cell.Source() == RecordKind.RichText)
		{
			ApplyRuns(runs, ((ContentNode)cell).Content().GetRow(), font);
		}
	}

	/// <summary>
	/// Text in this element takes the font named by its attribute, or a null font when the
	/// attribute is absent or empty.
	/// </summary>
	internal void ReadTextRuns(ArrayList runs)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		string styleName = null;
		// When earlier runs exist, a fixed string is appended to the last run's label before the
		// new runs are read.
		if (runs.Count != 0)
		{
			NameLink last = (NameLink)runs[runs.Count - 1];
			last.Label = last.Label + RecordTableEnumerator.GetString("", 16);
			runs[runs.Count - 1] = last;
		}
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == RecordTableEnumerator.GetString("", 16))
				{
					styleName = xmlReader.Value;
				}
			}
		}
		FontFormat font = null;
		if (styleName != null && styleName != "")
		{
			ContextHolder holder = (ContextHolder)context.Names[styleName];
			font = holder.settings;
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.EndElement)
			{
				break;
			}
			if (xmlReader.NodeType == XmlNodeType.Element)
			{
				if (xmlReader.LocalName.ToLower() == RecordTableEnumerator.GetString("", 16))
				{
					ReadFormattedRuns(runs, font);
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
					NameLink link = new NameLink();
					link.Label = xmlReader.Value;
					link.Peer = font;
					runs.Add(link);
				}
				xmlReader.Skip();
			}
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Each text node becomes a run carrying the caller's font.
	/// </summary>
	internal void ReadFormattedRuns(ArrayList runs, FontFormat font)
	{
		if (xmlReader.IsEmptyElement)
		{
			xmlReader.Skip();
			return;
		}
		NameLink link = new NameLink();
		if (xmlReader.HasAttributes)
		{
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == RecordTableEnumerator.GetString("", 16))
				{
					link.Peer = (FontFormat)context.Fills[xmlReader.Value];
				}
			}
			xmlReader.MoveToElement();
		}
		xmlReader.Read();
		while (xmlReader.NodeType != XmlNodeType.EndElement)
		{
			xmlReader.MoveToContent();
			if (xmlReader.NodeType == XmlNodeType.Text)
			{
				link = new NameLink();
				link.Label = xmlReader.Value;
				link.Peer = font;
				runs.Add(link);
			}
			xmlReader.Skip();
		}
		xmlReader.ReadEndElement();
	}

	/// <summary>
	/// Concatenates the text of all descendant nodes depth-first, recursing into non-empty child
	/// elements and skipping everything else.
	/// </summary>
	private void AppendText(StringBuilder builder, XmlTextReader reader)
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
			else if (reader.NodeType == XmlNodeType.Element)
			{
				if (!reader.IsEmptyElement)
				{
					AppendText(builder, reader);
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
		reader.ReadEndElement();
	}

	/// <summary>
	/// A run with a null font falls back to the cell font in both branches.
	/// </summary>
	private void ApplyRuns(ArrayList runs, SheetRow row, FontFormat font)
	{
		if (runs.Count == 1)
		{
			NameLink link = (NameLink)runs[0];
			row.Name(link.Label);
			row.Table(link.Peer != null ? link.Peer : font);
			return;
		}
		// Segments record each run's start and length in the joined text; for runs "ab" and "cde"
		// the name is "abcde" with segments (0,2) and (2,3).
		StringBuilder builder = new StringBuilder();
		ArrayList segments = new ArrayList();
		for (int i = 0; i < runs.Count; i++)
		{
			NameLink link = (NameLink)runs[i];
			Segment segment = new Segment(builder.Length, link.Label.Length, context.Book.Fonts(), true);
			builder.Append(link.Label);
			if (link.Peer != null)
			{
				segment.Font().CopyFrom(link.Peer);
			}
			else
			{
				segment.Font().CopyFrom(font);
			}
			segments.Add(segment);
		}
		row.Name(builder.ToString());
		row.Table(font);
		row.Runs(segments);
	}
}
