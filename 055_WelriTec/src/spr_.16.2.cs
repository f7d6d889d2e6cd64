internal partial class sprឺ : spr᠒, System.IDisposable {
	private System.Xml.XmlNode ᜃ(System.Xml.XmlNode A_0)
	{
		System.Xml.XmlNode xmlNode = A_0.PreviousSibling;
		while (xmlNode != null)
		{
			if (xmlNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 10))
			{
				return xmlNode;
			}
			xmlNode = xmlNode.PreviousSibling;
		}
		return null;
	}

	private System.Xml.XmlNode ᜂ(System.Xml.XmlNode A_0)
	{
		System.Xml.XmlNode xmlNode = A_0.NextSibling;
		while (xmlNode != null)
		{
			if (xmlNode.LocalName.ToLower() == WelriTec.BookmarkStart.b("", 6))
			{
				return xmlNode;
			}
			xmlNode = xmlNode.NextSibling;
		}
		return null;
	}

	private System.Xml.XmlNode ᜁ(System.Xml.XmlNode A_0)
	{
		System.Xml.XmlNode xmlNode = A_0.PreviousSibling;
		while (xmlNode != null && xmlNode.NodeType == System.Xml.XmlNodeType.Whitespace)
		{
			xmlNode = xmlNode.PreviousSibling;
		}
		return xmlNode;
	}

	private System.Xml.XmlNode ᜀ(System.Xml.XmlNode A_0)
	{
		System.Xml.XmlNode xmlNode = A_0.NextSibling;
		while (xmlNode != null && xmlNode.NodeType == System.Xml.XmlNodeType.Whitespace)
		{
			xmlNode = xmlNode.NextSibling;
		}
		return xmlNode;
	}

	/// <summary>
	/// Applies the attributes of one cell element to A_1 and, when the cell spans several columns
	/// or rows, adds the continuation cells and reports the span to A_3. obj is built from A_4. It
	/// collects width and color values as they are read, and is passed the cell format at the end.
	/// </summary>
	private void ᜀ(System.Xml.XmlNode A_0, WelriTec.TableCell A_1, int A_2, sprឺ.gr A_3, sprឺ.gu A_4)
	{
		sprឺ.gu obj = new sprឺ.gu(A_4);
		// num holds the row span and num2 the column span. Both default to 1, so an element
		// without those attributes merges nothing.
		int num = 1;
		int num2 = 1;
		WelriTec.Formatting.CellFormat cellFormat = A_1.CellFormat;
		// This is set before any attribute is read, so Middle is the default unless a later call
		// changes it.
		cellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
		System.Collections.Generic.List<System.Xml.XmlAttribute> list = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
		System.Xml.XmlAttribute xmlAttribute = null;
		string text = null;
		foreach (System.Xml.XmlAttribute attribute in A_0.Attributes)
		{
			string name = attribute.Name.ToLower();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 5))
			{
				// A value matching the special token only marks the cell as auto-resized. Any
				// other value is kept in text and appended to the style string after the loop.
				if (attribute.Value.ToLower() == WelriTec.BookmarkStart.b("", 5))
				{
					A_1.CellFormat.IsAutoResized = true;
				}
				else
				{
					text = attribute.Value;
				}
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				obj.ᜁ = System.Convert.ToSingle(fmq(attribute.Value));
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				obj.fol = sprᣁ.ᜀ(attribute.Value);
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				// The attribute is kept so that it can be passed to ᜀ after the loop, together
				// with the finished style string.
				ᜣ = true;
				xmlAttribute = attribute;
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				// The column span is capped at 1000, so a value of 5000 yields 1000 cells. A
				// non-numeric value makes Convert.ToInt32 throw a FormatException.
				num2 = System.Math.Min(System.Convert.ToInt32(attribute.Value), 1000);
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				// Unlike the column span, the row span has no upper cap.
				num = System.Convert.ToInt32(attribute.Value);
			}
			else if (name == WelriTec.BookmarkStart.b("", 5))
			{
				// The alignment is stored in the field fmd, not on the cell. Any value that is not
				// recognised falls back to Left.
				string value = attribute.Value.ToLower();
				if (value == WelriTec.BookmarkStart.b("", 5))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Center;
				}
				else if (value == WelriTec.BookmarkStart.b("", 5))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Right;
				}
				else if (value == WelriTec.BookmarkStart.b("", 5))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Justify;
				}
				else
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Left;
				}
			}
		}
		// The style string is built in this order: the entries stored for this cell's column
		// index, then the string that fmi.ᜀ returns for the element, then the leftover value kept
		// in text.
		string text2 = ᜀ(A_1, num2, A_3);
		text2 += fmi.ᜀ(A_0);
		if (!string.IsNullOrEmpty(text))
		{
			text2 += string.Format(WelriTec.BookmarkStart.b("", 5), text);
		}
		ᜀ(xmlAttribute, text2, A_1, obj);
		// The cell takes the row's background color only when it has none of its own and the row
		// has one.
		if (A_1.OwnerRow != null && A_1.CellFormat.BackColor.IsEmpty && !A_1.OwnerRow.RowFormat.BackColor.IsEmpty)
		{
			A_1.CellFormat.BackColor = A_1.OwnerRow.RowFormat.BackColor;
		}
		obj.ᜀ(cellFormat);
		if (num2 > 1)
		{
			A_1.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Start;
		}
		else
		{
			A_1.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.None;
		}
		// tq records the full span before num2 is counted down in the loop.
		A_1.tq = num2;
		int num3 = A_1.HTMLColIndex;
		// For a span of 3 the loop runs twice. It adds cells at HTMLColIndex+1 and +2, copies this
		// cell's format to each and marks them Continue. After each new cell it reports the row's
		// cell count to A_3.
		while (num2 > 1)
		{
			WelriTec.TableCell tableCell = A_1.OwnerRow.AddCell(false);
			tableCell.HTMLColIndex = ++num3;
			tableCell.CellFormat.ImportContainer(A_1.CellFormat);
			tableCell.CellFormat.HorizontalMerge = WelriTec.Documents.CellMerge.Continue;
			A_3.ᜁ(A_1.OwnerRow.Cells.Count);
			num2--;
		}
		if (num > 1)
		{
			A_1.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.Start;
			A_3.ᜂ(num);
		}
		else
		{
			A_1.CellFormat.VerticalMerge = WelriTec.Documents.CellMerge.None;
		}
		// The span is reported only after the continuation cells exist: row index A_2, starting
		// column, row span and column span.
		A_3.ᜀ(A_2, A_1.HTMLColIndex, num, A_1.tq);
		A_3.ᜁ(A_1);
		A_3.ᜃ();
	}

	/// <summary>
	/// Handles a cell element in the same way but without spans. Span values are still converted,
	/// so a bad value still throws, but the results are discarded. No column-level style is
	/// prepended and no merge is set.
	/// </summary>
	private void ᜀ(System.Xml.XmlNode A_0, WelriTec.TableCell A_1, sprឺ.gu A_2)
	{
		sprឺ.gu obj = new sprឺ.gu(A_2);
		WelriTec.Formatting.CellFormat cellFormat = A_1.CellFormat;
		cellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
		System.Collections.Generic.List<System.Xml.XmlAttribute> list = new System.Collections.Generic.List<System.Xml.XmlAttribute>();
		System.Xml.XmlAttribute xmlAttribute = null;
		string text = null;
		foreach (System.Xml.XmlAttribute attribute in A_0.Attributes)
		{
			string name = attribute.Name.ToLower();
			if (name == null)
			{
				continue;
			}
			if (name == WelriTec.BookmarkStart.b("", 2))
			{
				if (attribute.Value.ToLower() == WelriTec.BookmarkStart.b("", 2))
				{
					A_1.CellFormat.IsAutoResized = true;
				}
				else
				{
					text = attribute.Value;
				}
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				obj.ᜁ = System.Convert.ToSingle(fmq(attribute.Value));
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				obj.fol = sprᣁ.ᜀ(attribute.Value);
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				ᜣ = true;
				xmlAttribute = attribute;
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				System.Convert.ToInt32(attribute.Value);
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				System.Convert.ToInt32(attribute.Value);
			}
			else if (name == WelriTec.BookmarkStart.b("", 2))
			{
				string value = attribute.Value.ToLower();
				if (value == WelriTec.BookmarkStart.b("", 2))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Center;
				}
				else if (value == WelriTec.BookmarkStart.b("", 2))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Right;
				}
				else if (value == WelriTec.BookmarkStart.b("", 2))
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Justify;
				}
				else
				{
					fmd = WelriTec.Documents.HorizontalAlignment.Left;
				}
			}
		}
		string text2 = fmi.ᜀ(A_0);
		if (!string.IsNullOrEmpty(text))
		{
			text2 += string.Format(WelriTec.BookmarkStart.b("", 2), text);
		}
		ᜀ(xmlAttribute, text2, A_1, obj);
		if (A_1.OwnerRow != null && A_1.CellFormat.BackColor.IsEmpty && !A_1.OwnerRow.RowFormat.BackColor.IsEmpty)
		{
			A_1.CellFormat.BackColor = A_1.OwnerRow.RowFormat.BackColor;
		}
		obj.ᜀ(cellFormat);
	}

	/// <summary>
	/// Looks up one key in the dictionary that flu holds for column A_0 and runs the regex fll over
	/// its value. It returns regex group 1 inserted into a format string. It returns null when flu
	/// is null, the index is past the end, the key is absent, or the match fails.
	/// </summary>
	private string ᜀ(int A_0)
	{
		if (flu == null)
		{
			return null;
		}
		if (A_0 >= flu.Count)
		{
			return null;
		}
		System.Collections.Generic.Dictionary<string, string> dictionary = flu[A_0];
		string text;
		System.Text.RegularExpressions.Match match;
		if (!dictionary.ContainsKey(WelriTec.BookmarkStart.b("", 6)))
		{
			return null;
		}
		text = dictionary[WelriTec.BookmarkStart.b("", 6)];
		match = fll.Match(text);
		if (match.Success)
		{
			return string.Format(WelriTec.BookmarkStart.b("", 6), match.Groups[1].Value);
		}
		return null;
	}

	/// <summary>
	/// Concatenates every key/value pair stored for the cell's column into one string, formatting
	/// one special key with its value only. It returns null when flu is null, when the column index
	/// is out of range, or when the column's dictionary is empty.
	/// </summary>
	private string ᜀ(WelriTec.TableCell A_0, int A_1, sprឺ.gr A_2)
	{
		if (flu == null)
		{
			return null;
		}
		if (A_0.HTMLColIndex >= flu.Count)
		{
			return null;
		}
		string text = null;
		System.Collections.Generic.Dictionary<string, string> dictionary = flu[A_0.HTMLColIndex];
		foreach (string item in dictionary.Keys)
		{
			string value = item;
			string value2 = dictionary[value];
			// text starts as null; in C# concatenating null with a string yields just that string,
			// so the first pair needs no special case.
			text = ((!(value == WelriTec.BookmarkStart.b("", 7))) ? (text + string.Format(WelriTec.BookmarkStart.b("", 7), value, value2)) : (text + string.Format(WelriTec.BookmarkStart.b("", 7), value2)));
		}
		return text;
	}
}
