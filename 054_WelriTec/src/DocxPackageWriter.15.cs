internal partial class DocxPackageWriter : System.IDisposable
{
	/// <summary>
	/// Resolves a table style identifier for a row format and writes it as one element with a
	/// single attribute. The identifier is chosen by one of three lookup orders, depending on what
	/// owns the format and on HasTableStyle.
	/// </summary>
	private void WriteRowFormat(WelriTec.Formatting.RowFormat rowFormat)
	{
		int key = 10;
		WelriTec.Table table = null;
		// When a Table owns the format, a non-default table format with no value under key 4006 in
		// the row format ends the method before anything is written.
		if (rowFormat.OwnerBase != null && rowFormat.OwnerBase is WelriTec.Table)
		{
			table = rowFormat.OwnerBase as WelriTec.Table;
			if (!table.TableFormat.IsDefault && string.IsNullOrEmpty((string)rowFormat.GetProperty(4006)))
			{
				return;
			}
		}
		string text = string.Empty;
		// The owner is not a Table, so only a row that belongs to a table is handled. The lookup
		// order is the style's StyleId, then the table format's 4006 value, then a reverse lookup
		// of TableStyleName. Any other owner leaves the text empty.
		if (table == null)
		{
			if (rowFormat.OwnerBase is WelriTec.TableRow && (rowFormat.OwnerBase as WelriTec.TableRow).OwnerTable != null)
			{
				table = (rowFormat.OwnerBase as WelriTec.TableRow).OwnerTable;
				if (table.TableStyle != null)
				{
					text = table.TableStyle.StyleId;
				}
				if (string.IsNullOrEmpty(text) && table.TableFormat.HasKey(4006))
				{
					text = (string)table.TableFormat.GetProperty(4006);
				}
				if (string.IsNullOrEmpty(text) && table.TableStyleName != null)
				{
					text = FindStyleName(table.TableStyleName);
				}
			}
		}
		else if (!HasTableStyle)
		{
			// A Table owns the format and HasTableStyle is false. The lookup order is the same,
			// except that the 4006 value comes from the row format itself instead of the table
			// format.
			if (table.TableStyle != null)
			{
				text = table.TableStyle.StyleId;
			}
			if (string.IsNullOrEmpty(text) && rowFormat.HasKey(4006))
			{
				text = (string)rowFormat.GetProperty(4006);
			}
			if (string.IsNullOrEmpty(text) && table.TableStyleName != null)
			{
				text = FindStyleName(table.TableStyleName);
			}
		}
		else
		{
			// With HasTableStyle set, only the row format's own 4006 value is used, and it is
			// empty when that key is absent.
			text = rowFormat.HasKey(4006) ? (string)rowFormat.GetProperty(4006) : string.Empty;
		}
		// An empty result never reaches the attribute, because a fixed fallback string is written
		// in its place.
		string text2 = string.IsNullOrEmpty(text) ? WelriTec.BookmarkStart.b("", key) : text;
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], text2);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Maps a style name back to its key in StyleNameIds. If several keys share the value, the
	/// first one in enumeration order wins. A name that is not a value there is returned with one
	/// fixed substring removed.
	/// </summary>
	private string FindStyleName(string input)
	{
		int key = 11;
		string result = "";
		if (document.StyleNameIds.ContainsValue(input))
		{
			foreach (System.Collections.Generic.KeyValuePair<string, string> current in document.StyleNameIds)
			{
				if (current.Value == input)
				{
					result = current.Key;
					break;
				}
			}
			return result;
		}
		return input.Replace(WelriTec.BookmarkStart.b("", key), string.Empty);
	}

	/// <summary>
	/// The six option strings begin with a shared default and are replaced when the matching flag
	/// decides it. The two banding strings are replaced when their flag is absent, not when it is
	/// set.
	/// </summary>
	private void WriteTableOptions(WelriTec.Table table)
	{
		int key = 1;
		string firstRow = WelriTec.BookmarkStart.b("", key);
		string lastRow = WelriTec.BookmarkStart.b("", key);
		string firstColumn = WelriTec.BookmarkStart.b("", key);
		string lastColumn = WelriTec.BookmarkStart.b("", key);
		string noRowBanding = WelriTec.BookmarkStart.b("", key);
		string noColumnBanding = WelriTec.BookmarkStart.b("", key);
		WelriTec.Formatting.RowFormat rowFormat = table.TableFormat;
		// With HasTableStyle, the flags come from a clone of the format revision rather than from
		// the live table format.
		if (HasTableStyle)
		{
			rowFormat = table.TableFormat.FormatRevision.GetClone() as WelriTec.Formatting.RowFormat;
		}
		if ((rowFormat.TableOption & TableOptions.FirstRow) != 0)
		{
			firstRow = WelriTec.BookmarkStart.b("", key);
		}
		if ((rowFormat.TableOption & TableOptions.LastRow) != 0)
		{
			lastRow = WelriTec.BookmarkStart.b("", key);
		}
		if ((rowFormat.TableOption & TableOptions.FirstColumn) != 0)
		{
			firstColumn = WelriTec.BookmarkStart.b("", key);
		}
		if ((rowFormat.TableOption & TableOptions.LastColumn) != 0)
		{
			lastColumn = WelriTec.BookmarkStart.b("", key);
		}
		if ((rowFormat.TableOption & TableOptions.RowBanding) == 0)
		{
			noRowBanding = WelriTec.BookmarkStart.b("", key);
		}
		if ((rowFormat.TableOption & TableOptions.ColumnBanding) == 0)
		{
			noColumnBanding = WelriTec.BookmarkStart.b("", key);
		}
		// The concatenation has noColumnBanding first, so that value lands in the most significant
		// position. The trailing fixed string is the least significant part. Convert.ToInt64(text,
		// 2) needs the whole string to consist of binary digits, or it throws FormatException.
		string text = string.Concat(new string[]
		{
			noColumnBanding,
			noRowBanding,
			lastColumn,
			firstColumn,
			lastRow,
			firstRow,
			WelriTec.BookmarkStart.b("", key)
		});
		// The number is formatted and then left-padded with zeros to at least four characters. The
		// combined value is written first, followed by the six separate strings.
		text = string.Format(WelriTec.BookmarkStart.b("", key), System.Convert.ToInt64(text, 2)).PadLeft(4, '0');
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], text);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], firstRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], lastRow);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], firstColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], lastColumn);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], noRowBanding);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], noColumnBanding);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Widths from _ColumnWidths take precedence over TableGrid. If both are empty, the outer
	/// element is written with no columns.
	/// </summary>
	private void WriteTableGrid(WelriTec.Table table)
	{
		int key = 13;
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		if (table._ColumnWidths.Count != 0)
		{
			WriteLegacyGridColumns(table._ColumnWidths);
		}
		else if (table.TableGrid.Count != 0)
		{
			WriteLegacyGridColumns(table.TableGrid);
		}
		// A tracked grid is nested two levels deep under an id from NextId2. It is written only
		// when a revision exists and TrackTableGrid has entries.
		if (table.TableGridRevision != null && table.TrackTableGrid.Count != 0)
		{
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], NextId2());
			writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
			WriteLegacyGridColumns(table.TrackTableGrid);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		writer.WriteEndElement();
	}

	/// <summary>
	/// Entries are cumulative positions, and each column is the gap between neighbours, so n
	/// positions give n - 1 columns. For example, [0, 1440, 4320] writes 1440 and 2880. The list
	/// must not be empty, which WriteTableGrid checks before each call.
	/// </summary>
	private void WriteLegacyGridColumns(System.Collections.Generic.List<float> positions)
	{
		float previous = positions[0];
		int count = positions.Count;
		for (int i = 1; i < count; i++)
		{
			float current = positions[i];
			WriteGridColumn(current - previous);
			previous = current;
		}
	}

	/// <summary>
	/// Each entry here is already a width. Convert.ToInt32 rounds fractional values and turns a
	/// null entry into 0.
	/// </summary>
	private void WriteLegacyGridColumns(System.Collections.ArrayList source)
	{
		foreach (object current in source)
		{
			int value = System.Convert.ToInt32(current);
			WriteGridColumn((float)value);
		}
	}

	private void WriteGridColumn(float space)
	{
		int key = 7;
		// Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4.
		int value = (int)System.Math.Round((double)space);
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], value.ToString());
		writer.WriteEndElement();
	}

	private void WriteParagraph(WelriTec.Documents.Paragraph paragraph, bool writeRunTextElement)
	{
		int key = 19;
		// A null paragraph throws, and an empty paragraph marked RemoveEmpty writes nothing, not
		// even a column break.
		if (paragraph == null)
		{
			throw new System.ArgumentException(WelriTec.BookmarkStart.b("", key));
		}
		if (string.IsNullOrEmpty(paragraph.Text) && paragraph.RemoveEmpty)
		{
			return;
		}
		if (paragraph.Format.PageBreakAfter && !IsFloatingContent(paragraph))
		{
			IsPageFieldParagraph(paragraph);
		}
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		// Two random values are written as attributes, and the first one is stored for
		// ActiveComment. A later paragraph under the same comment overwrites the stored value, so
		// the map keeps the last paragraph's value.
		if (NeedsSeparator)
		{
			string text = NextRandomId();
			string text2 = NextRandomKey();
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], text);
			writer.WriteAttributeString(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)], text2);
			if (ActiveComment != null)
			{
				if (!GetCommentParagraphIds().ContainsKey(ActiveComment))
				{
					GetCommentParagraphIds().Add(ActiveComment, text);
				}
				else
				{
					GetCommentParagraphIds()[ActiveComment] = text;
				}
			}
		}
		// The formatting goes into its own inner element, and the items follow it inside the outer
		// element.
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		WriteParagraph(paragraph.Format, paragraph);
		writer.WriteEndElement();
		WriteParagraphItems(paragraph.Items);
		writer.WriteEndElement();
		// A pending range or text lines are written after the paragraph closes. Both are cleared
		// afterwards so the next paragraph does not write them again.
		if (PendingRange != null || (TextLines != null && TextLines.Length > 0))
		{
			WriteParagraphs();
			PendingRange = null;
			TextLines = null;
		}
		WriteColumnBreakIfNeeded(paragraph);
	}

	private string NextRandomId()
	{
		int key = 18;
		// Random.Next(0, int.MaxValue) returns a value from 0 up to int.MaxValue - 1. The
		// formatted text is upper-cased and left-padded with '0' to eight characters.
		int value = RandomSource.Next(0, int.MaxValue);
		return value.ToString(WelriTec.BookmarkStart.b("", key)).ToUpper().PadLeft(8, '0');
	}

	private string NextRandomKey()
	{
		int key = 10;
		// Works the same way as NextRandomId but takes its format string from a different key.
		int value = RandomSource.Next(0, int.MaxValue);
		return value.ToString(WelriTec.BookmarkStart.b("", key)).ToUpper().PadLeft(8, '0');
	}

	private void WriteColumnBreakIfNeeded(WelriTec.Interface.IDocumentObject obj)
	{
		int key = 17;
		// Only a paragraph flagged IsColumnBreakAfter is handled.
		if (!(obj is WelriTec.Documents.Paragraph) || !(obj as WelriTec.Documents.Paragraph).Format.IsColumnBreakAfter)
		{
			return;
		}
		// If the next sibling is a paragraph, a column break is inserted at the front of its
		// items, which changes the document model, and nothing is written now. Otherwise the break
		// is written immediately in its own element.
		if (obj.NextSibling is WelriTec.Documents.Paragraph)
		{
			WelriTec.Documents.Paragraph paragraph = obj.NextSibling as WelriTec.Documents.Paragraph;
			paragraph.Items.Insert(0, new WelriTec.Break(paragraph.Document, WelriTec.Documents.BreakType.ColumnBreak));
			return;
		}
		writer.WriteStartElement(WelriTec.BookmarkStart.b("", key), tagNames[WelriTec.BookmarkStart.b("", key)]);
		WriteBreak(WelriTec.Documents.BreakType.ColumnBreak);
		writer.WriteEndElement();
	}

	private void WriteParagraphItems(WelriTec.Collections.ParagraphItemCollection items)
	{
		// A null or empty collection writes nothing.
		if (items == null || items.Count <= 0)
		{
			return;
		}
		for (int num = 0; num < items.Count; num++)
		{
			WriteParagraphItem2(items[num]);
			// After each item, a set field mark makes the loop skip ahead. For example, writing
			// item 2 with the mark at index 5 sets num to 5, so item 6 is written next and items 3
			// to 5 are skipped.
			if (CurrentFieldMark != null)
			{
				int markIndex = items.IndexOf(CurrentFieldMark);
				if (markIndex >= num)
				{
					num = markIndex;
				}
				CurrentFieldMark = null;
			}
			// A set object moves num to one before the object's index, so the object itself is
			// written next. An object found at 5 after item 2 makes the next item 5. An index
			// below num, including -1 for not found, leaves num unchanged. This check runs after
			// the field mark check and can override it.
			if (CurrentObject != null)
			{
				int objectIndex = items.IndexOf(CurrentObject);
				if (objectIndex >= num)
				{
					num = objectIndex - 1;
				}
				CurrentObject = null;
			}
		}
	}
}
