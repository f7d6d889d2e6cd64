/*
 * Writes bookmark starts, breaks and comment markup to the shared XML writer, and collects
 * comments so that a separate comments part can be built afterwards. WriteComment registers each
 * comment under an id in the appended-comments collection. WriteDocumentComments later replays
 * that collection into a fresh in-memory writer and adds the result to the archive. Ids come
 * either from the sequence counters or from bookmarkNames, and WriteCommentMark records each start
 * id in GetCommentIdMap. WriteDocumentComments reassigns the writer and namespaceMap fields and
 * does not restore them.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;

internal partial class DocxPackageWriter : IDisposable
{
	/// <summary>
	/// Each call takes a new id from NextSequenceIndex, and a name already in bookmarkIds is
	/// overwritten, so the latest start with a name wins. For example, two starts named X that get
	/// ids 3 and 4 leave bookmarkIds[X] as 4.
	/// </summary>
	internal void WriteBookmarkStart(BookmarkStart bookmark)
	{
		string name = bookmark.Name;
		int id = NextSequenceIndex();
		if (!bookmarkIds.ContainsKey(name))
		{
			bookmarkIds.Add(name, id);
		}
		else
		{
			bookmarkIds[name] = id;
		}
		// Only bookmarks with both column bounds non-negative go into cellGroupBookmarkIds, and
		// each bound's attribute is likewise written only when it is non-negative.
		if (bookmark.ColumnFirst >= 0 && bookmark.ColumnLast >= 0)
		{
			cellGroupBookmarkIds.Add(id);
		}
		writer.WriteStartElement("", "", namespaceMap[""]);
		if (bookmark.ColumnFirst >= 0)
		{
			writer.WriteAttributeString("", "", namespaceMap[""], bookmark.ColumnFirst.ToString());
		}
		if (bookmark.ColumnLast >= 0)
		{
			writer.WriteAttributeString("", "", namespaceMap[""], bookmark.ColumnLast.ToString());
		}
		writer.WriteAttributeString("", "", namespaceMap[""], id.ToString());
		writer.WriteAttributeString("", "", namespaceMap[""], name);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Passing a null text range means no character formatting is emitted for this break.
	/// </summary>
	private void WriteBreak(BreakType breakType)
	{
		WriteBreakRun(null, breakType, LineBreakClear.None);
	}

	private void WriteBreakRun(TextRange textRange, BreakType breakType, LineBreakClear clearType)
	{
		writer.WriteStartElement("", namespaceMap[""]);
		// Character formatting is written only for line breaks that carry a text range; column and
		// page breaks never get it.
		if (textRange != null && breakType == BreakType.LineBreak)
		{
			WriteCharacterFormat(textRange.CharacterFormat);
		}
		writer.WriteStartElement("", namespaceMap[""]);
		// Column and page breaks take precedence, so the clear attribute is written only for other
		// break types and only when clearType is not None.
		if (breakType == BreakType.ColumnBreak)
		{
			writer.WriteAttributeString("", namespaceMap[""], "");
		}
		else if (breakType == BreakType.PageBreak)
		{
			writer.WriteAttributeString("", namespaceMap[""], "");
		}
		else if (clearType != LineBreakClear.None)
		{
			writer.WriteAttributeString("", namespaceMap[""], FormatLineBreakClear(clearType));
		}
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteBreakElement(Break breakItem)
	{
		// A CR break is written as an empty inner element inside a run and ignores TextRange,
		// BreakType and ClearType.
		if (breakItem.IsCrBreak)
		{
			writer.WriteStartElement("", namespaceMap[""]);
			writer.WriteStartElement("", namespaceMap[""]);
			writer.WriteEndElement();
			writer.WriteEndElement();
		}
		else
		{
			WriteBreakRun(breakItem.TextRange, breakItem.BreakType, breakItem.ClearType);
		}
	}

	/// <summary>
	/// Turns the PageBreakAfter flag into an explicit page break in the document model. A paragraph
	/// with no owner is left untouched. Otherwise the flag is cleared and either a new break
	/// paragraph is placed after it, or a Break is prepended to the following paragraph.
	/// </summary>
	private void WritePageBreakParagraph(Paragraph paragraph)
	{
		if (paragraph.Owner == null)
		{
			return;
		}
		paragraph.Format.PageBreakAfter = false;
		if (!(paragraph.NextSibling is Paragraph))
		{
			int num = paragraph.GetIndexInOwner();
			Paragraph breakParagraph = new Paragraph(paragraph.Document);
			breakParagraph.AppendBreak(BreakType.PageBreak);
			breakParagraph.AppendText("");
			ICompositeObject compositeObject = paragraph.Owner as ICompositeObject;
			// For a last child Add is used, otherwise Insert at num + 1 places the break paragraph
			// directly after. With 3 children, index 2 uses Add and index 0 uses Insert(1).
			if (compositeObject.ChildObjects.Count == num + 1)
			{
				compositeObject.ChildObjects.Add(breakParagraph);
			}
			else
			{
				compositeObject.ChildObjects.Insert(num + 1, breakParagraph);
			}
		}
		else
		{
			Paragraph nextParagraph = paragraph.NextSibling as Paragraph;
			nextParagraph.Items.Insert(0, new Break(paragraph.Document, BreakType.PageBreak));
		}
	}

	private void WriteComment(Comment comment)
	{
		string id;
		int next;

		id = null;
		// A CommentId found in bookmarkNames reuses the id stored there; otherwise a new sequence
		// number becomes the id.
		if (bookmarkNames != null && bookmarkNames.ContainsKey(comment.Format.CommentId))
		{
			id = bookmarkNames[comment.Format.CommentId];
		}
		else
		{
			next = NextSequence();
			id = next.ToString();
		}
		// Registering the comment here is what lets WriteDocumentComments emit it later;
		// commentsChanged is set for every comment written.
		GetAppendedComments().Add(id, comment);
		commentsChanged = true;
		if (comment.AppendItems)
		{
			WriteCommentBody(comment, id);
		}
		writer.WriteStartElement("", namespaceMap[""]);
		writer.WriteStartElement("", namespaceMap[""]);
		writer.WriteAttributeString("", namespaceMap[""], id);
		writer.WriteEndElement();
		writer.WriteEndElement();
	}

	private void WriteCommentBody(Comment comment, string id)
	{
		// With a BodyPart, the open element is closed first, then two are opened and one closed,
		// so the net nesting is unchanged. Without one, only a non-empty Items list is written; an
		// empty one writes nothing.
		if (comment.BodyPart != null)
		{
			writer.WriteEndElement();
			WriteRunText(id);
			WriteBodyRegions(comment.BodyPart.BodyItems, false);
			WriteParagraphText(id);
			writer.WriteStartElement("", namespaceMap[""]);
			writer.WriteStartElement("", namespaceMap[""]);
			WriteParagraph(comment.OwnerParagraph.Format, comment.OwnerParagraph);
			writer.WriteEndElement();
		}
		else if (comment.Items.Count > 0)
		{
			WriteRunText(id);
			WriteParagraphItems(comment.Items);
			WriteParagraphText(id);
		}
	}

	/// <summary>
	/// Writes one element whose only attribute is the id, placed before a comment's content.
	/// </summary>
	private void WriteRunText(string id)
	{
		writer.WriteStartElement("", namespaceMap[""]);
		writer.WriteAttributeString("", namespaceMap[""], id);
		writer.WriteEndElement();
	}

	/// <summary>
	/// Same shape as WriteRunText, written after the comment's content.
	/// </summary>
	private void WriteParagraphText(string id)
	{
		writer.WriteStartElement("", namespaceMap[""]);
		writer.WriteAttributeString("", namespaceMap[""], id);
		writer.WriteEndElement();
	}

	private void WriteDocumentComments()
	{
		namespaceMap = document.DocxNameSpace.GetNamespaceMaps()[""];
		MemoryStream memoryStream = new MemoryStream();
		writer = CreateXmlWriter(memoryStream);
		writer.WriteStartElement("", "", namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		writer.WriteAttributeString("", "", null, namespaceMap[""]);
		// The extra attribute and commentsOpen apply only from compatibility version 15, and
		// commentsOpen is reset to false after the loop either way.
		if (document.GetCompatibilityVersion() >= 15)
		{
			writer.WriteAttributeString("", "", null, namespaceMap[""]);
			commentsOpen = true;
		}
		foreach (string item in GetAppendedComments().Keys)
		{
			Comment comment = GetAppendedComments()[item];
			// currentComment holds the comment being written for the duration of
			// WriteCommentProperties and is cleared afterwards.
			currentComment = comment;
			WriteCommentProperties(comment, item);
		}
		commentsOpen = false;
		currentComment = null;
		writer.WriteEndElement();
		// Flush pushes buffered XML into the stream before it is handed to the archive.
		writer.Flush();
		archive.AddEntry("", memoryStream, false, FileAttributes.Archive);
	}

	internal void WriteCommentProperties(Comment comment, string id)
	{
		writer.WriteStartElement("", "", namespaceMap[""]);
		writer.WriteAttributeString("", "", namespaceMap[""], id);
		writer.WriteAttributeString("", "", namespaceMap[""], comment.Format.Author);
		// A literal Z is appended after formatting; the value is not converted to UTC here.
		writer.WriteAttributeString("", "", namespaceMap[""], comment.Format.DateTime.ToString("") + "Z");
		writer.WriteAttributeString("", "", namespaceMap[""], comment.Format.Initial);
		for (int i = 0; i < comment.Body.Items.Count; i++)
		{
			// Every body item is written through WriteBodyRegion with true.
			WriteBodyRegion(comment.Body.Items[i], true);
		}
		writer.WriteEndElement();
	}

	private void WriteCommentMark(CommentMark commentMark)
	{
		string text = null;
		// Start marks register the CommentId, take a new sequence id and map the CommentId to it.
		// Other marks write only when bookmarkNames holds the id, and otherwise write nothing.
		if (commentMark.Type == CommentMarkType.CommentStart)
		{
			CommentIdRegistry.GetRegisteredIds().Add(commentMark.CommentId);
			int i = NextSequence();
			text = i.ToString();
			GetCommentIdMap().Add(commentMark.CommentId, text);
			WriteRunText(text);
		}
		else if (bookmarkNames != null && bookmarkNames.ContainsKey(commentMark.CommentId))
		{
			text = bookmarkNames[commentMark.CommentId];
			WriteParagraphText(text);
		}
	}
}
