/*
 * Reads the children of one XML element with an XmlReader and turns them into document objects
 * under a given owner: paragraphs, tables, section data, bookmarks, permissions, comments,
 * structured content and breaks. The parser keeps pending collections as shared reader state:
 * bookmark starts, comment marks, permission starts and names waiting for a bookmark end. These
 * are flushed into the next paragraph created, before its own content is read. Each paragraph goes
 * through GetOrAddParagraph, then AddBookmarks, AddPermissionStarts, AddPendingItems and
 * FlushPendingBreaks, and only then ReadParagraphContent.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Xml;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Registers the attribute name as its own namespace key in attributeNames if it is not already
	/// there, then reads it. The result is false only when the value equals the name itself; a
	/// missing or empty attribute gives true.
	/// </summary>
	private bool TryReadAttributes(XmlReader reader)
	{
		string value;
		string name = "Id";
		if (!attributeNames.ContainsKey(name))
			attributeNames.Add(name, name);
		value = reader.GetAttribute(name, attributeNames[name]);
		if (string.IsNullOrEmpty(value))
			return true;
		if (value == name)
			return false;
		return true;
	}

	private void ParseElement(XmlReader reader, IDocumentObject owner)
	{
		// Non-element nodes before the start element are skipped. An empty element has no
		// children, so nothing is created for it.
		if (reader == null)
			throw new ArgumentNullException("reader");
		while (reader.NodeType != XmlNodeType.Element)
			reader.Read();
		if (reader.IsEmptyElement)
			return;
		string rootName = reader.LocalName;
		// Reset on each call. The first paragraph or table found inside structured content outside
		// the last section stays where it is. Every later one is also added to the last section's
		// body.
		bool sdtItemSeen = false;
		AdvancePastWhitespace(reader);
		Stack<string> stack = new Stack<string>();
		stack.Push(reader.LocalName);
		ReadToElement(reader, rootName, stack);
		// The loop ends on reaching a node whose local name matches the root's, or at end of
		// input.
		while (reader.LocalName != rootName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element)
			{
				bool inFieldRange = false;
				string localName = reader.LocalName;
				int index;
				if (localName != null)
				{
					if (ElementIndexTable.maa == null)
					{
						ElementIndexTable.maa = new Dictionary<string, int>(14)
						{
							{ "Id", 0 },
							{ "Id", 1 },
							{ "Id", 2 },
							{ "Id", 3 },
							{ "Id", 4 },
							{ "Id", 5 },
							{ "Id", 6 },
							{ "Id", 7 },
							{ "Id", 8 },
							{ "Id", 9 },
							{ "Id", 10 },
							{ "Id", 11 },
							{ "Id", 12 },
							{ "Id", 13 }
						};
					}
					// An element whose local name is not in the lookup is passed over; the reader
					// still advances at the bottom of the loop.
					if (ElementIndexTable.maa.TryGetValue(localName, out index))
					{
						switch (index)
						{
							case 0:
							{
								if (owner is Comment)
								{
									string startId = reader.GetAttribute("Id", attributeNames["Id"]);
									// For a duplicate value, the first comment registered keeps
									// the key and later ones are ignored.
									if (!string.IsNullOrEmpty(startId) && !CommentsById.ContainsKey(startId))
										CommentsById.Add(startId, owner as Comment);
									string endId = reader.GetAttribute("Id", attributeNames["Id"]);
									if (!string.IsNullOrEmpty(endId) && !CommentsByName.ContainsKey(endId))
										CommentsByName.Add(endId, owner as Comment);
								}
								IParagraph paragraph = GetOrAddParagraph(owner);
								if (document.Styles.DefaultParaStyle != null)
									(paragraph as Paragraph).SetStyle(document.Styles.DefaultParaStyle);
								Field field = fka();
								// inFieldRange records whether the current field's range already
								// held the paragraph before its content was read. Only then is the
								// field's IsFieldRange flag cleared afterwards.
								if (field != null && field.Range.ᜅ().Contains(paragraph))
									inFieldRange = true;
								// Pending markers are added before the content is read, so they
								// come ahead of the paragraph's own items.
								AddBookmarks(paragraph);
								AddPermissionStarts(paragraph);
								AddPendingItems(paragraph);
								FlushPendingBreaks(paragraph.Items);
								ReadParagraphContent(reader, paragraph.Items);
								if (field != null && field.IsFieldRange && inFieldRange)
									field.IsFieldRange = false;
								// The named style is applied after the content has been read, so
								// it also applies to the runs just added.
								if (!string.IsNullOrEmpty(paragraph.StyleName))
									((IStyleHolder)paragraph).ApplyStyle(paragraph.StyleName);
								Section section = (paragraph as Paragraph).GetOwnerSection();
								if (paragraph.Items != null && paragraph.Items.Count > 0
									&& !(paragraph.Owner is HeaderFooter)
									&& paragraph.Owner is Body
									&& paragraph.Owner.Owner is Section
									&& section != document.LastSection)
								{
									for (int i = 0; i < paragraph.Items.Count; i++)
									{
										Break item = paragraph.Items[i] as Break;
										if (item != null && item.BreakType != BreakType.LineBreak)
										{
											if (paragraph.Items.Count == 0)
												(paragraph.Owner as Body).ChildObjects.Remove(paragraph);
											break;
										}
									}
								}
								else if (section != document.LastSection && paragraph.Owner is SDTContent)
								{
									if (sdtItemSeen)
										document.LastSection.Body.ChildObjects.Add(paragraph);
									sdtItemSeen = true;
								}
								break;
							}
							case 1:
							{
								ITable table = CreateTable(owner);
								Field tableField = fka();
								if (tableField != null && tableField.Range.ᜅ().Contains(table))
									inFieldRange = true;
								ReadTable(reader, table as Table);
								if (tableField != null && tableField.IsFieldRange && inFieldRange)
									tableField.IsFieldRange = false;
								// A table that ends up with no rows is taken back out of its owner
								// and is not kept in the document.
								if (table.Rows.Count > 0)
								{
									Section tableSection = (table as Table).OwnerSection();
									if (tableSection != document.LastSection && table.Owner is SDTContent)
									{
										if (sdtItemSeen)
											document.LastSection.Body.ChildObjects.Add(table);
										sdtItemSeen = true;
									}
								}
								else
								{
									RemoveChild(owner, table);
								}
								break;
							}
							case 2:
								ReadSectionElement(reader, document.LastSection);
								break;
							case 3:
								ReadBookmarkStart(reader, null);
								break;
							case 4:
								ReadDocumentObject(reader, owner);
								break;
							case 5:
								ReadPermissionStart(reader, null);
								break;
							case 6:
								ReadPermissionEnd(reader, owner);
								break;
							case 7:
								ReadComment(reader);
								break;
							case 8:
								ReadCommentRangeStart(reader, null);
								break;
							case 9:
								ReadCommentEnd(reader, null);
								break;
							case 10:
							{
								IStructureDocument structure = GetStructureBody(owner);
								ReadSdtProperties(reader, structure as StructureDocumentTag);
								break;
							}
							case 11:
								if (owner is StructureDocumentTag)
									ReadEmbeddedContent(reader, (owner as StructureDocumentTag).ChildObjects);
								else
									ReadEmbeddedContent(reader, null);
								break;
							case 12:
							case 13:
								ReadBreak(reader, null);
								break;
						}
					}
				}
			}
			// After each node, the reader moves on, skips whitespace and calls ReadToElement
			// before the root-name check runs again.
			reader.Read();
			SkipWhitespace(reader);
			ReadToElement(reader, rootName, stack);
		}
	}

	/// <summary>
	/// Picks the container from the owner's type and falls back to the last section. If a current
	/// field exists and its IsFieldRange flag is off, the flag is set and this paragraph joins the
	/// field's range. Further paragraphs are not added this way until the flag is cleared again.
	/// </summary>
	private IParagraph GetOrAddParagraph(IDocumentObject owner)
	{
		IParagraph paragraph = null;
		if (owner is HeaderFooter)
			paragraph = ((HeaderFooter)owner).AddParagraph();
		else if (owner is Footnote)
			paragraph = ((Footnote)owner).TextBody.AddParagraph();
		else if (owner is Comment)
			paragraph = ((Comment)owner).Body.AddParagraph();
		else if (owner is StructureDocumentTag)
			paragraph = ((StructureDocumentTag)owner).SDTContent.AddParagraph();
		else
			paragraph = document.LastSection.AddParagraph();
		if (fka() != null && !fka().IsFieldRange)
		{
			fka().IsFieldRange = true;
			AddToFieldRange(paragraph as Paragraph);
		}
		return paragraph;
	}

	private void AddBookmarks(IParagraph paragraph)
	{
		if (bookmarks.Count > 0)
		{
			foreach (KeyValuePair<string, BookmarkStart> item in bookmarks)
			{
				paragraph.Items.Add(item.Value);
			}
			bookmarks.Clear();
		}
		// Comment marks are held back while the paragraph's owner belongs to a Comment. A flush
		// pops one openComments entry however many marks it adds, so three pending marks give
		// three items and a single pop.
		if (commentMarks.Count > 0 && paragraph.Owner != null && !(paragraph.Owner.Owner is Comment))
		{
			for (int num = 0; num < commentMarks.Count; num++)
			{
				paragraph.Items.Add(commentMarks[num]);
			}
			if (openComments != null && openComments.Count > 0)
				openComments.Pop();
			commentMarks.Clear();
		}
	}

	/// <summary>
	/// Adds every pending permission start in dictionary enumeration order, then empties the
	/// collection so no start is added twice.
	/// </summary>
	private void AddPermissionStarts(IParagraph paragraph)
	{
		if (permissionStarts.Count > 0)
		{
			foreach (KeyValuePair<string, PermissionStart> item in permissionStarts)
			{
				paragraph.Items.Add(item.Value);
			}
			permissionStarts.Clear();
		}
	}

	/// <summary>
	/// Works like AddPermissionStarts, but for permission ends.
	/// </summary>
	private void AddPermissionEnds(IParagraph paragraph)
	{
		if (permissionEnds.Count > 0)
		{
			foreach (KeyValuePair<string, PermissionEnd> item in permissionEnds)
			{
				paragraph.Items.Add(item.Value);
			}
			permissionEnds.Clear();
		}
	}

	private void AddPendingItems(IParagraph paragraph)
	{
		// An end is added only for a name whose bookmark start is known. Other names are dropped,
		// because the list is cleared afterwards either way.
		foreach (string item in pendingNames)
		{
			if (GetBookmarkStarts().ContainsKey(item))
			{
				AddBookmarkEnd(item, paragraph.Items);
			}
		}
		pendingNames.Clear();
	}
}
