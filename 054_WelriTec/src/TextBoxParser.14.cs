/*
 * Reads table and paragraph content from an XML reader into the document model and keeps the field
 * currently being built in step with it. Table helpers store the table style, choose between the
 * live and the revised row format, and turn grid column widths into running column boundaries.
 * GetOrAddTable and RemoveChildItem add tables to, and take items out of, the container that
 * matches the owner's type, and update the open field's range. ReadHyperlinkField builds a
 * hyperlink field on the shared field stack, looking up its target through ResolveEntry, and
 * ReadParagraphItems passes each child element to the field or element readers.
 */
#region Using Directives
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Fields.Shapes;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using WelriTec.Actions;
#endregion
internal partial class TextBoxParser
	: IDisposable
{
	/// <summary>
	/// A missing or empty style attribute leaves the table unchanged. Inside a format revision the
	/// value goes only to the revised format under attribute 4006, and no style is applied.
	/// </summary>
	private void ReadTableStyle(XmlReader reader, Table table)
	{
		int key = 18;
		string value = reader.GetAttribute(BookmarkStart.GetString(string.Empty, key), namespaceUris[BookmarkStart.GetString(string.Empty, key)]);
		if (string.IsNullOrEmpty(value))
		{
			return;
		}
		if (inFormatRevision)
		{
			(table.TableFormat.FormatRevision.GetRevisedFormat() as RowFormat).SetAttr(4006, value);
			return;
		}
		// The style is applied only when the id maps to a name that exists as a table style. The
		// raw id is stored under 4006 either way, so an unknown id is still kept.
		if (DocumentStyleIds().ContainsKey(value)
			&& document.Styles.FindByName(DocumentStyleIds()[value], StyleType.TableStyle) != null)
		{
			table.ApplyTableStyle(DocumentStyleIds()[value]);
		}
		table.TableFormat.SetAttr(4006, value);
	}

	/// <summary>
	/// Returns null for anything other than a Table or TableRow. A table uses its revised format
	/// only inside a format revision, while a row also uses it when isInRevision is set.
	/// </summary>
	private RowFormat GetRowFormat(IDocumentObject item)
	{
		if (item is Table)
		{
			Table table = item as Table;
			if (inFormatRevision)
			{
				return table.TableFormat.FormatRevision.GetRevisedFormat() as RowFormat;
			}
			return table.TableFormat;
		}
		if (!(item is TableRow))
		{
			return null;
		}
		TableRow tableRow = item as TableRow;
		if (isInRevision || inFormatRevision)
		{
			return tableRow.RowFormat.FormatRevision.GetRevisedFormat() as RowFormat;
		}
		return tableRow.RowFormat;
	}

	/// <summary>
	/// Grid entries are cumulative boundaries, not widths. Each parsed width is added to the last
	/// entry, so the list must already hold at least one value. For example, [0] with widths 1440
	/// and 720 becomes [0, 1440, 2160]. The untracked pass also keeps the raw widths in the
	/// ArrayList held under attribute 5103.
	/// </summary>
	private void ReadGridColumns(XmlReader reader, Table table, bool isTracked)
	{
		int key = 11;
		if (reader.LocalName != BookmarkStart.GetString(string.Empty, key)
			&& reader.LocalName != BookmarkStart.GetString(string.Empty, key))
		{
			throw new XmlException(BookmarkStart.GetString(string.Empty, key));
		}
		// The element name is remembered so the loop can stop at its end tag.
		string text = reader.LocalName;
		List<float> list = isTracked ? table.TrackTableGrid : table.TableGrid;
		ArrayList arrayList = (ArrayList)table.TableFormat.GetAttr(5103);
		reader.Read();
		SkipWhitespace(reader);
		while (reader.NodeType != XmlNodeType.EndElement && reader.LocalName != text)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				string localName = reader.LocalName;
				if (localName != null)
				{
					if (localName == BookmarkStart.GetString(string.Empty, key))
					{
						string attribute = reader.GetAttribute(BookmarkStart.GetString(string.Empty, key), namespaceUris[BookmarkStart.GetString(string.Empty, key)]);
						if (!string.IsNullOrEmpty(attribute))
						{
							float previous = list[list.Count - 1];
							int width = ParseLengthToTwips(attribute);
							list.Add(width + previous);
							if (!isTracked)
							{
								arrayList.Add(width);
							}
						}
					}
					else if (localName == BookmarkStart.GetString(string.Empty, key))
					{
						// A 0 is added first so the first tracked width has a previous boundary to
						// add to.
						table.TrackTableGrid.Add(0f);
						ReadGridColumns(reader, table, true);
					}
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
	}

	/// <summary>
	/// The container is chosen by the owner's type, and the document's last section is the
	/// fallback. If an open field has no range yet, it is marked as a range and the new table is
	/// added to it.
	/// </summary>
	private ITable GetOrAddTable(IDocumentObject owner)
	{
		ITable result;
		if (owner is HeaderFooter)
		{
			result = (owner as HeaderFooter).AddTable();
		}
		else if (owner is Footnote)
		{
			result = (owner as Footnote).TextBody.AddTable();
		}
		else if (owner is Comment)
		{
			result = (owner as Comment).Body.AddTable();
		}
		else if (owner is StructureDocumentTag)
		{
			result = (owner as StructureDocumentTag).SDTContent.AddTable();
		}
		else
		{
			result = document.LastSection.AddTable();
		}
		if (CurrentField() != null && !CurrentField().IsFieldRange)
		{
			CurrentField().IsFieldRange = true;
			AddToFieldRange(result as Table);
		}
		return result;
	}

	/// <summary>
	/// The item is removed only from the first container whose type and contents match, and then
	/// from the current field's range if that range holds it.
	/// </summary>
	private void RemoveChildItem(IDocumentObject owner, IDocumentObject item)
	{
		if (owner is HeaderFooter && (owner as HeaderFooter).Items.Contains(item))
		{
			(owner as HeaderFooter).Items.Remove(item);
		}
		else if (owner is Footnote && (owner as Footnote).TextBody.Items.Contains(item))
		{
			(owner as Footnote).TextBody.Items.Remove(item);
		}
		else if (owner is Comment && (owner as Comment).Body.Items.Contains(item))
		{
			(owner as Comment).Body.Items.Remove(item);
		}
		else if (owner is StructureDocumentTag && (owner as StructureDocumentTag).SDTContent.Items.Contains(item))
		{
			(owner as StructureDocumentTag).SDTContent.Items.Remove(item);
		}
		else if (document.LastSection.Body.Items.Contains(item))
		{
			document.LastSection.Body.Items.Remove(item);
		}
		if (CurrentField() != null && CurrentField().IsFieldRange && CurrentField().Range.GetItems().Contains(item))
		{
			CurrentField().Range.GetItems().Remove(item);
		}
	}

	private void AddToFieldRange(DocumentObject item)
	{
		CurrentField().Range.GetItems().Add(item);
	}

	/// <summary>
	/// Nothing is created unless at least one of the two attributes is present. From here on the
	/// field is on the shared field stack.
	/// </summary>
	private void ReadHyperlinkField(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 11;
		string attribute = reader.GetAttribute(BookmarkStart.GetString(string.Empty, key), namespaceUris[BookmarkStart.GetString(string.Empty, key)]);
		string attribute2 = reader.GetAttribute(BookmarkStart.GetString(string.Empty, key), namespaceUris[BookmarkStart.GetString(string.Empty, key)]);
		if (attribute == null && attribute2 == null)
		{
			return;
		}
		Field field = new Field(document);
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		FieldStack().Push(field);
		if (attribute != null)
		{
			DictionaryEntry dictionaryEntry = ResolveEntry(attribute);
			// The entry's key must equal the expected value. A default entry from ResolveEntry has
			// a null key and ends the read here.
			if (dictionaryEntry.Key == null || dictionaryEntry.Key.ToString() != BookmarkStart.GetString(string.Empty, key))
			{
				return;
			}
			AppendParagraphItem(field, items);
			string s = (string)dictionaryEntry.Value;
			// A value with this prefix becomes a bookmark target with the prefix removed. Any
			// other value is wrapped into the field value and code.
			if (s.StartsWith(BookmarkStart.GetString(string.Empty, key)))
			{
				hyperlink.Type = HyperlinkType.Bookmark;
				hyperlink.BookmarkName = s.Replace(BookmarkStart.GetString(string.Empty, key), string.Empty);
			}
			else
			{
				field.m_fieldValue = BookmarkStart.GetString(string.Empty, key) + s.Replace(BookmarkStart.GetString(string.Empty, key), BookmarkStart.GetString(string.Empty, key)) + BookmarkStart.GetString(string.Empty, key);
				field.Code = BookmarkStart.GetString(string.Empty, key) + field.m_fieldValue;
				if (flagValues != null && EntryTable.ContainsKey(attribute))
				{
					// The field is marked local only when the flag map holds false for this id.
					bool flag = FlagMap()[attribute];
					if (!flag)
					{
						field.IsLocal = true;
					}
				}
			}
		}
		else
		{
			hyperlink.Type = HyperlinkType.Bookmark;
			hyperlink.BookmarkName = attribute2;
			AppendParagraphItem(field, items);
		}
		// The separator always follows the field start. The end mark and the stack pop happen only
		// when the reader is on the expected element, after its nested items have been read.
		FieldMark fieldMark = new FieldMark(document, FieldMarkType.FieldSeparator);
		AppendParagraphItem(fieldMark, items);
		field.Separator = fieldMark;
		if (reader.LocalName.ToLower() == BookmarkStart.GetString(string.Empty, key))
		{
			ReadParagraphItems(reader, items);
			FieldMark fieldMark2 = new FieldMark(document, FieldMarkType.FieldEnd);
			AppendParagraphItem(fieldMark2, items);
			field.End = fieldMark2;
			FieldStack().Pop();
		}
	}

	/// <summary>
	/// Returns a default entry with a null key when no match is found. A dictionary specific to the
	/// part is used when partName has one of several prefixes or isFieldCode is set. Otherwise the
	/// shared EntryTable is used.
	/// </summary>
	private DictionaryEntry ResolveEntry(string id)
	{
		DictionaryEntry result = default(DictionaryEntry);
		int key = 14;
		if (partName.StartsWith(BookmarkStart.GetString(string.Empty, key))
			|| partName.StartsWith(BookmarkStart.GetString(string.Empty, key))
			|| partName.StartsWith(BookmarkStart.GetString(string.Empty, key))
			|| isFieldCode
			|| partName.StartsWith(BookmarkStart.GetString(string.Empty, key))
			|| partName.StartsWith(BookmarkStart.GetString(string.Empty, key)))
		{
			// This stays empty when only isFieldCode matched.
			string text = string.Empty;
			if (partName.StartsWith(BookmarkStart.GetString(string.Empty, key))
				|| partName.StartsWith(BookmarkStart.GetString(string.Empty, key)))
			{
				text = partName;
			}
			else if (partName.StartsWith(BookmarkStart.GetString(string.Empty, key)))
			{
				text = BookmarkStart.GetString(string.Empty, key);
			}
			else if (partName.StartsWith(BookmarkStart.GetString(string.Empty, key)))
			{
				text = BookmarkStart.GetString(string.Empty, key);
			}
			else if (partName.StartsWith(BookmarkStart.GetString(string.Empty, key)))
			{
				text = BookmarkStart.GetString(string.Empty, key);
			}
			Dictionary<string, DictionaryEntry> dictionary = LoadPartAttributes(text);
			// LoadPartAttributes may return null, which is treated as no match.
			if (dictionary != null && dictionary.ContainsKey(id))
			{
				result = dictionary[id];
			}
		}
		else if (EntryTable.ContainsKey(id))
		{
			result = EntryTable[id];
		}
		return result;
	}

	/// <summary>
	/// Throws unless the reader is on the expected element, and returns at once for an empty
	/// element. Children are passed to ReadField or ReadElement by local name until the closing
	/// name is reached. Other nodes are skipped.
	/// </summary>
	private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 4;
		reader.MoveToElement();
		if (reader.LocalName != BookmarkStart.GetString(string.Empty, key))
		{
			throw new XmlException(BookmarkStart.GetString(string.Empty, key));
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		reader.Read();
		SkipWhitespace(reader);
		while (reader.LocalName != BookmarkStart.GetString(string.Empty, key))
		{
			string value = reader.LocalName;
			if (value != null)
			{
				if (value == BookmarkStart.GetString(string.Empty, key))
				{
					ReadField(reader, items);
				}
				else if (value == BookmarkStart.GetString(string.Empty, key))
				{
					ReadElement(reader, items);
				}
			}
			reader.Read();
			SkipWhitespace(reader);
		}
		// The shared characterFormat is cleared once the items have been read.
		characterFormat = null;
	}
}
