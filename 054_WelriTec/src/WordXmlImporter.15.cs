/*
 * Reads field, bookmark and permission-range markup from a Word XML reader into the importer's
 * document model. ReadField appends a field to the target item collection, then adds its
 * separator, its result content (read through ReadContent) and its end mark, keeping the field on
 * the field stack while nested content is read. ReadBookmarkStart records each start in the
 * bookmark map by identifier, and AddBookmarkEnd creates an end only when the matching start is
 * already in that map, so starts must be read before their ends. When no target collection or
 * paragraph is available, starts and ends are stored in the importer's BookmarkMap, NameList,
 * PermissionStarts or PermissionEnds instead of being placed in the document.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Collections.Generic;
using System.Resources;
using System.Security.Cryptography;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlImporter : IDisposable
{
	/// <summary>
	/// Returns false only for an empty field element; otherwise it returns true after advancing the
	/// reader through the element's children, one child per loop pass.
	/// </summary>
	private bool ReadField(XmlReader A_0, ParagraphItemCollection A_1)
	{
		WelriTec.Fields.Field field;
		WelriTec.Fields.FieldMark fieldMark;
		WelriTec.Fields.TextRange textRange;
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 4), attributeNames[BookmarkStart.b("", 4)]);
		Paragraph paragraph;
		bool flag;
		// The field code comes from an attribute; when that is missing or empty, the element's
		// inner XML is normalised and used instead.
		if (string.IsNullOrEmpty(attribute))
		{
			attribute = NormalizeText(A_0.ReadInnerXml());
		}
		field = CreateField(attribute);
		// Parsing the code sets the field type, and the branches below depend on it.
		field.ParseFieldCode(field.Code);
		if ((this.characterFormat != null))
		{
			field.ApplyCharacterFormat(this.characterFormat);
		}
		// The field is appended before any of its marks, so the collection order is field,
		// separator, result, end.
		this.AppendToCollection(field, A_1);
		if (A_0.IsEmptyElement)
		{
			WelriTec.FieldType type = field.Type;
			// For an empty element, only page and page-count fields get a separator, an empty
			// text-range result and an end mark; other types are left with neither separator nor
			// end.
			if ((type == WelriTec.FieldType.FieldPage) || (type == WelriTec.FieldType.FieldNumPages))
			{
				fieldMark = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
				this.AppendToCollection(fieldMark, A_1);
				field.Separator = fieldMark;
				textRange = new WelriTec.Fields.TextRange(document);
				textRange.ApplyCharacterFormat(this.characterFormat);
				this.AppendToCollection(textRange, A_1);
				fieldMark = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
				this.AppendToCollection(fieldMark, A_1);
				field.End = fieldMark;
			}
			return false;
		}
		// Merge fields read their content straight into A_1 and get no separator or end mark. The
		// field stays on the stack, with the state set to SimpleField, only while that content is
		// read, and both are reset afterwards.
		if (field.Type == WelriTec.FieldType.FieldMergeField)
		{
			GetFieldStack().Push(field);
			FieldState = WelriTec.Documents.FieldCharType.SimpleField;
			A_0.Read();
			// Each pass reads one piece of content, then Read and SkipToElement move to the next
			// element to test.
			while (A_0.LocalName != BookmarkStart.b("", 4))
			{
				ReadContent(A_0, A_1);
				A_0.Read();
				this.SkipToElement(A_0);
			}
			GetFieldStack().Pop();
			FieldState = WelriTec.Documents.FieldCharType.Unknown;
			return true;
		}
		if (field.Type == WelriTec.FieldType.FieldNext)
		{
			// For FieldNext, the content goes into a scratch paragraph that is never added to the
			// document. Only its plain text is kept, as both the formatting string and the field
			// text.
			paragraph = new Paragraph(document);
			GetFieldStack().Push(field);
			FieldState = WelriTec.Documents.FieldCharType.SimpleField;
			A_0.Read();
			while (A_0.LocalName != BookmarkStart.b("", 4))
			{
				ReadContent(A_0, paragraph.Items);
				A_0.Read();
				this.SkipToElement(A_0);
			}
			field.m_formattingString = paragraph.Text;
			field.Text = paragraph.Text;
			GetFieldStack().Pop();
			FieldState = WelriTec.Documents.FieldCharType.Unknown;
			return true;
		}
		// In the general case the separator directly follows the field, and everything read in the
		// loop becomes the field result.
		fieldMark = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldSeparator);
		this.AppendToCollection(fieldMark, A_1);
		field.Separator = fieldMark;
		// flag records whether at least one child was read as result content.
		flag = false;
		A_0.Read();
		while ((A_0.LocalName != BookmarkStart.b("", 4)) && (A_0.LocalName != BookmarkStart.b("", 4)))
		{
			// An inline structured tag is appended first and then filled by ReadInlineSdt; when
			// the collection's owner is a Paragraph, that paragraph's adlc flag is set.
			if (A_0.LocalName == BookmarkStart.b("", 4))
			{
				WelriTec.Documents.StructureDocumentTagInline sdtInline = new WelriTec.Documents.StructureDocumentTagInline(document);
				this.AppendToCollection(sdtInline, A_1);
				if (((A_1.OwnerBase as Paragraph) != null))
				{
					(A_1.OwnerBase as Paragraph).adlc = true;
				}
				this.ReadInlineSdt(A_0, sdtInline);
			}
			else
			{
				ReadContent(A_0, A_1);
			}
			A_0.Read();
			this.SkipToElement(A_0);
			flag = true;
		}
		// With no result content, an empty text range is inserted so the field still has a result
		// item between separator and end.
		if (!flag)
		{
			WelriTec.Fields.TextRange textRange2 = new WelriTec.Fields.TextRange(document);
			if ((this.characterFormat != null))
			{
				textRange2.ApplyCharacterFormat(this.characterFormat);
			}
			this.AppendToCollection(textRange2, A_1);
		}
		fieldMark = new WelriTec.Fields.FieldMark(document, WelriTec.Documents.FieldMarkType.FieldEnd);
		this.AppendToCollection(fieldMark, A_1);
		field.End = fieldMark;
		return true;
	}

	/// <summary>
	/// An end whose identifier has no recorded start is ignored.
	/// </summary>
	private void ReadBookmarkEnd(XmlReader A_0, ParagraphItemCollection A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if (GetBookmarkMap().ContainsKey(attribute))
		{
			this.AddBookmarkEnd(attribute, A_1);
		}
	}

	/// <summary>
	/// Works out which paragraph receives the bookmark end from the kind of A_1. A Paragraph is
	/// used directly. A null A_1 means the document's last paragraph, or the last child of a
	/// trailing structure tag. A cell, table or row, checked only when BookmarkMap lacks the
	/// identifier, means the last paragraph inside it.
	/// </summary>
	private void ReadBookmarkTarget(XmlReader A_0, IDocumentObject A_1)
	{
		WelriTec.Documents.Paragraph paragraph = null;
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 12), attributeNames[BookmarkStart.b("", 12)]);
		if (GetBookmarkMap().ContainsKey(attribute))
		{
			WelriTec.Documents.Paragraph paragraph2 = A_1 as WelriTec.Documents.Paragraph;
			if ((paragraph2 != null))
			{
				paragraph = paragraph2;
			}
			else if ((A_1 == null))
			{
				if (this.document.LastSection.Body.LastChild is StructureDocumentTag)
				{
					paragraph = document.LastSection.Body.LastChild.LastChild as WelriTec.Documents.Paragraph;
				}
				else
				{
					paragraph = this.document.LastParagraph;
				}
			}
			else if (!BookmarkMap.ContainsKey(attribute))
			{
				TableCell currentCellAtRowEnd1 = A_1 as TableCell;
				if ((currentCellAtRowEnd1 != null))
				{
					paragraph = this.LastParagraphInCell(currentCellAtRowEnd1);
				}
				else
				{
					Table tb = A_1 as Table;
					if ((tb != null))
					{
						// A table with no owning body leaves paragraph null, so the identifier
						// falls through to NameList.
						if ((tb.OwnerTextBody != null))
						{
							TableRow tr = tb.LastRow;
							if ((tr != null))
							{
								paragraph = this.LastParagraphInRow(tr);
							}
							else
							{
								// A table without rows gets a new paragraph added to its owning
								// body to hold the end.
								paragraph = tb.OwnerTextBody.AddParagraph();
							}
						}
					}
					else
					{
						TableRow tableRow = A_1 as TableRow;
						if ((tableRow != null))
						{
							paragraph = this.LastParagraphInRow(tableRow);
						}
					}
				}
			}
			if ((paragraph != null))
			{
				this.AddBookmarkEnd(attribute, paragraph.Items);
			}
			else
			{
				// Identifiers with no paragraph to hold their end are queued in NameList.
				NameList.Add(attribute);
			}
		}
	}

	/// <summary>
	/// A_0 is the map key, but the new end takes the start's Name.
	/// </summary>
	private void AddBookmarkEnd(string A_0, ParagraphItemCollection A_1)
	{
		if (!GetBookmarkMap().ContainsKey(A_0))
		{
			return;
		}
		BookmarkStart bookmarkStart = GetBookmarkMap()[A_0];
		BookmarkEnd bookmarkEnd = new BookmarkEnd(document, bookmarkStart.Name);
		// Only when both ColumnFirst and ColumnLast are above -1 is the end marked as a cell-group
		// bookmark: for example, 0 and 2 gives true, while 0 and -1 gives false.
		if ((bookmarkStart.ColumnFirst > -1))
		{
			if ((bookmarkStart.ColumnLast > -1))
			{
				bookmarkEnd.IsCellGroupBkmk = true;
			}
		}
		A_1.Add(bookmarkEnd);
	}

	/// <summary>
	/// Returns the cell's last item when it is a paragraph, or the last child of a structure tag in
	/// that position. It returns null for an empty cell or any other kind of last item.
	/// </summary>
	private WelriTec.Documents.Paragraph LastParagraphInCell(TableCell A_0)
	{
		WelriTec.Documents.Paragraph paragraph;
		DocumentObject documentObject = null;
		if ((A_0.Items != null))
		{
			if ((A_0.Items.Count > 0))
			{
				documentObject = A_0.Items[A_0.Items.Count - 1];
				paragraph = (documentObject as WelriTec.Documents.Paragraph);
				if (documentObject is StructureDocumentTag)
				{
					paragraph = ((StructureDocumentTag)documentObject).ChildObjects.LastItem as WelriTec.Documents.Paragraph;
				}
				return paragraph;
			}
		}
		paragraph = null;
		return paragraph;
	}

	/// <summary>
	/// Returns null for a row with no cells; otherwise uses the last cell only.
	/// </summary>
	private WelriTec.Documents.Paragraph LastParagraphInRow(TableRow A_0)
	{
		if ((A_0.Cells.Count > 0))
		{
			WelriTec.Documents.Paragraph paragraph = this.LastParagraphInCell(A_0.Cells[A_0.Cells.Count - 1]);
			return paragraph;
		}
		return null;
	}

	/// <summary>
	/// The map is keyed by attribute2, and an existing entry is replaced, so a later start with the
	/// same identifier wins. int.Parse throws FormatException on non-numeric column values.
	/// </summary>
	private void ReadBookmarkStart(XmlReader A_0, ParagraphItemCollection A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		string attribute2 = A_0.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		BookmarkStart bookmarkStart = new BookmarkStart(document, attribute);
		string attribute3 = A_0.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if ((string.IsNullOrEmpty(attribute3) == false))
		{
			bookmarkStart.ColumnFirst = int.Parse(attribute3);
		}
		attribute3 = A_0.GetAttribute(BookmarkStart.b("", 2), attributeNames[BookmarkStart.b("", 2)]);
		if ((string.IsNullOrEmpty(attribute3) == false))
		{
			bookmarkStart.ColumnLast = int.Parse(attribute3);
		}
		if (GetBookmarkMap().ContainsKey(attribute2))
		{
			GetBookmarkMap()[attribute2] = bookmarkStart;
		}
		else
		{
			GetBookmarkMap().Add(attribute2, bookmarkStart);
		}
		// With no collection, the start is not placed in the document and is also recorded in
		// BookmarkMap.
		if ((A_1 != null))
		{
			A_1.Add(bookmarkStart);
		}
		else
		{
			BookmarkMap.Add(attribute2, bookmarkStart);
		}
	}

	private void ReadPermissionStart(XmlReader A_0, ParagraphItemCollection A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
		PermissionStart permissionStart = new PermissionStart(this.document, attribute);
		permissionStart.EditorGroup = ReadEditingGroup(A_0);
		permissionStart.DisplacedByCustomXml = ReadDisplacedByCustomXml(A_0);
		permissionStart.Editor = A_0.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
		string attribute2 = A_0.GetAttribute(BookmarkStart.b("", 11), attributeNames[BookmarkStart.b("", 11)]);
		if ((string.IsNullOrEmpty(attribute2) == false))
		{
			permissionStart.ColumnFirst = int.Parse(attribute2);
			permissionStart.ColumnLast = int.Parse(attribute2);
		}
		// With no collection, the start is kept in PermissionStarts under its identifier.
		if ((A_1 != null))
		{
			A_1.Add(permissionStart);
		}
		else
		{
			PermissionStarts.Add(attribute, permissionStart);
		}
	}

	/// <summary>
	/// Chooses the paragraph the same way bookmark targets do for a paragraph or null owner. For a
	/// structure tag, it uses the last child of the last item among the tag owner's children. When
	/// no paragraph results, the end is kept in PermissionEnds.
	/// </summary>
	private void ReadPermissionEnd(XmlReader A_0, IDocumentObject A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 13), attributeNames[BookmarkStart.b("", 13)]);
		PermissionEnd permissionEnd = new PermissionEnd(this.document, attribute);
		permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(A_0);
		WelriTec.Documents.Paragraph paragraph = null;
		if ((A_1 as WelriTec.Documents.Paragraph) != null)
		{
			paragraph = (A_1 as WelriTec.Documents.Paragraph);
		}
		else if ((A_1 == null))
		{
			paragraph = this.document.LastParagraph;
		}
		else if ((A_1 as WelriTec.Documents.StructureDocumentTag) != null)
		{
			paragraph = (A_1.Owner.ChildObjects.LastItem.LastChild as WelriTec.Documents.Paragraph);
		}
		if ((paragraph == null))
		{
			PermissionEnds.Add(attribute, permissionEnd);
			return;
		}
		else
		{
			paragraph.Items.Add(permissionEnd);
		}
	}

	/// <summary>
	/// Unlike ReadPermissionEnd, this never searches for a paragraph: the end goes into A_1, or
	/// into PermissionEnds when A_1 is null.
	/// </summary>
	private void ReadPermissionEndMarker(XmlReader A_0, ParagraphItemCollection A_1)
	{
		string attribute = A_0.GetAttribute(BookmarkStart.b("", 0), attributeNames[BookmarkStart.b("", 0)]);
		PermissionEnd permissionEnd = new PermissionEnd(this.document, attribute);
		permissionEnd.DisplacedByCustomXml = ReadDisplacedByCustomXml(A_0);
		if ((A_1 != null))
		{
			A_1.Add(permissionEnd);
		}
		else
		{
			PermissionEnds.Add(attribute, permissionEnd);
		}
	}

	/// <summary>
	/// Null, empty and unrecognised values all map to None.
	/// </summary>
	private WelriTec.Documents.EditingGroup ReadEditingGroup(XmlReader A_0)
	{
		string text = A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if ((text == null))
		{
			return WelriTec.Documents.EditingGroup.None;
		}
		if (text == string.Empty)
		{
			return WelriTec.Documents.EditingGroup.None;
		}
		// The lookup table is built once, on the first call, and then reused; its six keys map to
		// indices 0 to 5, which the switch turns into groups.
		if (LookupTables.ahqt == null)
		{
			Dictionary<string, int> dictionary = new Dictionary<string, int>(6)
			{
				{
					BookmarkStart.b("", 10),
					0
				},
				{
					BookmarkStart.b("", 10),
					1
				},
				{
					BookmarkStart.b("", 10),
					2
				},
				{
					BookmarkStart.b("", 10),
					3
				},
				{
					BookmarkStart.b("", 10),
					4
				},
				{
					BookmarkStart.b("", 10),
					5
				}
			};
			LookupTables.ahqt = dictionary;
		}
		int num;
		if (LookupTables.ahqt.TryGetValue(text, out num))
		{
			switch (num)
			{
				case 0:
				{
					return WelriTec.Documents.EditingGroup.Administrators;
				}

				case 1:
				{
					return WelriTec.Documents.EditingGroup.Contributors;
				}

				case 2:
				{
					return WelriTec.Documents.EditingGroup.Current;
				}

				case 3:
				{
					return WelriTec.Documents.EditingGroup.Editors;
				}

				case 4:
				{
					return WelriTec.Documents.EditingGroup.Everyone;
				}

				case 5:
				{
					return WelriTec.Documents.EditingGroup.Owners;
				}

			}
		}
		return WelriTec.Documents.EditingGroup.None;
	}

	/// <summary>
	/// An absent or unmatched attribute gives None.
	/// </summary>
	private CustomXmlDisplacement ReadDisplacedByCustomXml(XmlReader A_0)
	{
		string text = A_0.GetAttribute(BookmarkStart.b("", 10), attributeNames[BookmarkStart.b("", 10)]);
		if ((text == null))
		{
			return CustomXmlDisplacement.None;
		}
		if ((text == BookmarkStart.b("", 10)))
		{
			return CustomXmlDisplacement.NextBookmark;
		}
		if ((text == BookmarkStart.b("", 10)))
		{
			return CustomXmlDisplacement.NextColumnBookmark;
		}
		return CustomXmlDisplacement.None;
	}

	/// <summary>
	/// Reads ordinary paragraph items, passing false for both flags and no ruby annotation.
	/// </summary>
	private void ReadContent(XmlReader A_0, ParagraphItemCollection A_1)
	{
		this.ReadParagraphItems(A_0, A_1, false, false, (RubyAnnotation)null);
	}
}
