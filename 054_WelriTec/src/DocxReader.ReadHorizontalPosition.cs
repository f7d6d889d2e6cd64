internal partial class DocxReader : System.IDisposable {

	/// <summary>
	/// Reads a horizontal position element into textBox.Format: an attribute sets the origin, and
	/// child elements set the alignment or the offset, until the reader reaches an end tag.
	/// </summary>
	private void ReadHorizontalPosition(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
	{
		// The caller must position the reader on the expected start element; any other element
		// raises an XmlException instead of being read.
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 4))
		{
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 4));
		}
		// A self-closing element returns before its attribute is read, so textBox keeps its
		// existing origin, alignment and position.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string relativeFrom = reader.GetAttribute(WelriTec.BookmarkStart.b("", 4));
		// When the attribute is absent, the origin is left as it was rather than reset to a
		// default.
		if (relativeFrom != null)
		{
			textBox.Format.HorizontalOrigin = this.ParseHorizontalOrigin(relativeFrom);
		}
		// Moves from the start tag to its first child node so the loop below scans the children.
		reader.Read();
		this.SkipWhitespace(reader);
		// The loop stops at the first end tag, whichever element it closes, or at a node whose
		// local name matches the string.
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != WelriTec.BookmarkStart.b("", 4))
		{
			// Whitespace, text and other non-element nodes are stepped over one at a time.
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string name = reader.LocalName;
				if (name == WelriTec.BookmarkStart.b("", 4))
				{
					// ReadString gathers the child's text content and leaves the reader on that
					// child's end tag.
					string alignment = reader.ReadString();
					if (alignment != null)
					{
						textBox.Format.HorizontalAlignment = this.ParseHorizontalAlignment(alignment);
					}
				}
				else if (name == WelriTec.BookmarkStart.b("", 4))
				{
					float offset = float.Parse(reader.ReadString());
					// A parsed value equal to float.MaxValue leaves the existing position
					// unchanged.
					if (offset != float.MaxValue)
					{
						// The offset is divided by 12700 and rounded to even. For example, 25400
						// gives 2, 19050 (1.5) gives 2 and 31750 (2.5) also gives 2.
						textBox.Format.HorizontalPosition = (int)System.Math.Round((double)(offset / 12700f));
					}
				}
				// Steps past the child's end tag so that the next pass sees the following sibling.
				reader.Read();
			}
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Reads the vertical position element into textBox.Format in the same way as the horizontal
	/// reader, with a different set of name strings.
	/// </summary>
	private void ReadVerticalPosition(System.Xml.XmlReader reader, WelriTec.Fields.TextBox textBox)
	{
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 3))
		{
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 3));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string relativeFrom = reader.GetAttribute(WelriTec.BookmarkStart.b("", 3));
		// Unlike the horizontal reader, the origin is always assigned, even when GetAttribute
		// returns null because the attribute is absent.
		textBox.Format.VerticalOrigin = this.ParseVerticalOrigin(relativeFrom);
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.NodeType != System.Xml.XmlNodeType.EndElement && reader.LocalName != WelriTec.BookmarkStart.b("", 3))
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string name = reader.LocalName;
				if (name == WelriTec.BookmarkStart.b("", 3))
				{
					string alignment = reader.ReadString();
					if (alignment != null)
					{
						textBox.Format.VerticalAlignment = this.ParseVerticalAlignment(alignment);
					}
				}
				else if (name == WelriTec.BookmarkStart.b("", 3))
				{
					// Invariant culture makes a period the decimal separator whatever the thread's
					// current culture is.
					float offset = float.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
					if (offset != float.MaxValue)
					{
						textBox.Format.VerticalPosition = (int)System.Math.Round((double)(offset / 12700f));
					}
				}
				reader.Read();
			}
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Compares the value against five strings in turn. The first match wins, and null or any
	/// unmatched value gives None.
	/// </summary>
	private WelriTec.ShapeHorizontalAlignment ParseHorizontalAlignment(string value)
	{
		if (value == null)
		{
			return WelriTec.ShapeHorizontalAlignment.None;
		}
		if (value == WelriTec.BookmarkStart.b("", 9))
		{
			return WelriTec.ShapeHorizontalAlignment.Center;
		}
		if (value == WelriTec.BookmarkStart.b("", 9))
		{
			return WelriTec.ShapeHorizontalAlignment.Left;
		}
		if (value == WelriTec.BookmarkStart.b("", 9))
		{
			return WelriTec.ShapeHorizontalAlignment.Right;
		}
		if (value == WelriTec.BookmarkStart.b("", 9))
		{
			return WelriTec.ShapeHorizontalAlignment.Inside;
		}
		if (value == WelriTec.BookmarkStart.b("", 9))
		{
			return WelriTec.ShapeHorizontalAlignment.Outside;
		}
		return WelriTec.ShapeHorizontalAlignment.None;
	}

	/// <summary>
	/// Maps an origin string through a cached lookup table to a HorizontalOrigin. Null and unknown
	/// strings both fall back to Margin.
	/// </summary>
	private WelriTec.Documents.HorizontalOrigin ParseHorizontalOrigin(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.HorizontalOrigin.Margin;
		}
		// The table is built on first use and stored in ElementIndexTable, so later calls reuse
		// the same dictionary.
		if (ElementIndexTable.HorizontalOriginIndex == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(13);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 0);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 1);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 2);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 3);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 4);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 5);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 6);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 7);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 8);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 9);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 10);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 11);
			dictionary.Add(WelriTec.BookmarkStart.b("", 7), 12);
			ElementIndexTable.HorizontalOriginIndex = dictionary;
		}
		int index;
		if (!ElementIndexTable.HorizontalOriginIndex.TryGetValue(value, out index))
		{
			return WelriTec.Documents.HorizontalOrigin.Margin;
		}
		// Indices come in pairs from 1 onward: 1 and 2 both give Column, 3 and 4 give Character,
		// and so on up to 11 and 12 for OuterMarginArea. Only index 0 maps to Page.
		switch (index)
		{
		case 0:
			return WelriTec.Documents.HorizontalOrigin.Page;
		case 1:
		case 2:
			return WelriTec.Documents.HorizontalOrigin.Column;
		case 3:
		case 4:
			return WelriTec.Documents.HorizontalOrigin.Character;
		case 5:
		case 6:
			return WelriTec.Documents.HorizontalOrigin.LeftMarginArea;
		case 7:
		case 8:
			return WelriTec.Documents.HorizontalOrigin.RightMarginArea;
		case 9:
		case 10:
			return WelriTec.Documents.HorizontalOrigin.InnerMarginArea;
		case 11:
		case 12:
			return WelriTec.Documents.HorizontalOrigin.OuterMarginArea;
		default:
			return WelriTec.Documents.HorizontalOrigin.Margin;
		}
	}

	/// <summary>
	/// Checks four strings in order. A match on the fourth, null and any unmatched value all give
	/// None.
	/// </summary>
	private WelriTec.Documents.LineBreakClear ParseLineBreakClear(string value)
	{
		if (value == null)
		{
			return WelriTec.Documents.LineBreakClear.None;
		}
		if (value == WelriTec.BookmarkStart.b("", 11))
		{
			return WelriTec.Documents.LineBreakClear.Left;
		}
		if (value == WelriTec.BookmarkStart.b("", 11))
		{
			return WelriTec.Documents.LineBreakClear.Right;
		}
		if (value == WelriTec.BookmarkStart.b("", 11))
		{
			return WelriTec.Documents.LineBreakClear.All;
		}
		if (value == WelriTec.BookmarkStart.b("", 11))
		{
			return WelriTec.Documents.LineBreakClear.None;
		}
		return WelriTec.Documents.LineBreakClear.None;
	}

	/// <summary>
	/// Picture variant of the vertical reader. It ends on a node that has the start element's own
	/// local name, or at end of file, instead of on any end tag.
	/// </summary>
	private void ReadVerticalPosition(System.Xml.XmlReader reader, WelriTec.Fields.DocPicture picture)
	{
		if (reader.LocalName != WelriTec.BookmarkStart.b("", 5))
		{
			throw new System.Xml.XmlException(WelriTec.BookmarkStart.b("", 5));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		// The start element's name is captured so that the loop can recognise its closing tag.
		string localName = reader.LocalName;
		string relativeFrom = reader.GetAttribute(WelriTec.BookmarkStart.b("", 5));
		picture.VerticalOrigin = this.ParseVerticalOrigin(relativeFrom);
		reader.Read();
		this.SkipWhitespace(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType != System.Xml.XmlNodeType.Element)
			{
				reader.Read();
			}
			else
			{
				string name = reader.LocalName;
				if (name == WelriTec.BookmarkStart.b("", 5))
				{
					string alignment = reader.ReadString();
					if (alignment != null)
					{
						picture.VerticalAlignment = this.ParseVerticalAlignment(alignment);
					}
				}
				else if (name == WelriTec.BookmarkStart.b("", 5))
				{
					float offset = float.Parse(reader.ReadString(), System.Globalization.CultureInfo.InvariantCulture);
					if (offset != float.MaxValue)
					{
						// Unlike the text box variant, the quotient is stored unrounded as a
						// float, so 19050 gives 1.5.
						picture.VerticalPosition = offset / 12700f;
					}
				}
				reader.Read();
			}
			this.SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// Looks up the value in a lazily built six-entry table, where each index maps to exactly one
	/// alignment. Null and unknown strings give None.
	/// </summary>
	private WelriTec.ShapeVerticalAlignment ParseVerticalAlignment(string value)
	{
		if (value == null)
		{
			return WelriTec.ShapeVerticalAlignment.None;
		}
		// The table is built only once and cached in ElementIndexTable, the same way as the
		// horizontal origin table.
		if (ElementIndexTable.VerticalAlignmentIndex == null)
		{
			System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 0);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 1);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 2);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 3);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 4);
			dictionary.Add(WelriTec.BookmarkStart.b("", 19), 5);
			ElementIndexTable.VerticalAlignmentIndex = dictionary;
		}
		int index;
		if (!ElementIndexTable.VerticalAlignmentIndex.TryGetValue(value, out index))
		{
			return WelriTec.ShapeVerticalAlignment.None;
		}
		switch (index)
		{
		case 0:
			return WelriTec.ShapeVerticalAlignment.Top;
		case 1:
			return WelriTec.ShapeVerticalAlignment.Bottom;
		case 2:
			return WelriTec.ShapeVerticalAlignment.Center;
		case 3:
			return WelriTec.ShapeVerticalAlignment.Inside;
		case 4:
			return WelriTec.ShapeVerticalAlignment.Inline;
		case 5:
			return WelriTec.ShapeVerticalAlignment.Outside;
		default:
			return WelriTec.ShapeVerticalAlignment.None;
		}
	}
}
