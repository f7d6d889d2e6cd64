/*
 * Serializes comments, comment marks and text runs of a document model into WordprocessingML
 * through the shared xmlWriter field. SaveCommentsFile replaces that writer with one over a fresh
 * memory stream, writes each comment through WriteCommentElement, and adds the stream to the
 * archive. WriteParagraph writes a text run. When the text holds carriage returns, it writes only
 * the first line and rewrites the document tree. It keeps the split lines and the run in
 * paragraphLines and dns, so WriteSplitParagraphs must be called afterwards to write the middle
 * lines.
 */
using System;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class sprọ : IDisposable
{
	/// <summary>
	/// Writes one empty element whose single attribute is the sequence number; WriteCommentMark
	/// calls it for start marks.
	/// </summary>
	private void WriteNoteReference(string id)
	{
		xmlWriter.WriteStartElement("", "");
		xmlWriter.WriteAttributeString("", "", id);
		xmlWriter.WriteEndElement();
	}

	private void WriteNoteIdElement(string id)
	{
		xmlWriter.WriteStartElement("", "");
		xmlWriter.WriteAttributeString("", "", id);
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// Any writer held in xmlWriter before this call is replaced, so callers must not rely on it
	/// afterwards.
	/// </summary>
	private void SaveCommentsFile()
	{
		MemoryStream stream = new MemoryStream();
		xmlWriter = CreateXmlWriter(stream);
		xmlWriter.WriteStartElement("", "", "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		xmlWriter.WriteAttributeString("", "", null, "");
		// Comments follow the key order of GetComments, which is called again for each lookup.
		foreach (string commentId in GetComments().Keys)
		{
			Comment comment = GetComments()[commentId];
			WriteCommentElement(comment, commentId);
		}
		xmlWriter.WriteEndElement();
		// Flushing moves buffered XML into the memory stream before the archive receives it.
		xmlWriter.Flush();
		archive.AddEntry("", stream, false, FileAttributes.Archive);
	}

	/// <summary>
	/// An empty body still yields the element with its three attributes.
	/// </summary>
	internal void WriteCommentElement(Comment comment, string commentId)
	{
		xmlWriter.WriteStartElement("w", "comment", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		xmlWriter.WriteAttributeString("w", "id", null, commentId);
		xmlWriter.WriteAttributeString("w", "author", null, comment.Format.Author);
		xmlWriter.WriteAttributeString("w", "initials", null, comment.Format.Initial);
		int num = 0;
		while (num < comment.Body.Items.Count)
		{
			BodyRegion bodyRegion = comment.Body.Items[num];
			WriteBodyRegion(bodyRegion, true);
			num++;
		}
		xmlWriter.WriteEndElement();
	}

	/// <summary>
	/// A start mark takes the next sequence number and records it in the started-id list and the
	/// GetCommentIdMap map. Other marks write the number already stored in commentIds.
	/// </summary>
	private void WriteCommentMark(CommentMark commentMark)
	{
		string text = null;
		if (commentMark.Type == CommentMarkType.CommentStart)
		{
			CommentRegistry.GetStartedCommentIds().Add(commentMark.CommentId);
			int num = NextSequenceNumber();
			text = num.ToString();
			GetCommentIdMap().Add(commentMark.CommentId, text);
			WriteNoteReference(text);
			return;
		}
		// If commentIds is null or has no entry for this id, nothing is written.
		if (commentIds == null || !commentIds.ContainsKey(commentMark.CommentId))
		{
			return;
		}
		text = commentIds[commentMark.CommentId];
		WriteNoteIdElement(text);
	}

	/// <summary>
	/// Only TextRange items are written. Runs are skipped when the sibling two places back is a
	/// FileName field, when HasHyperlinkField is true, or when the text is empty.
	/// </summary>
	private void WriteParagraph(ParagraphBase paragraphItem)
	{
		if (!(paragraphItem is TextRange))
		{
			return;
		}
		if (paragraphItem.PreviousSibling != null && paragraphItem.PreviousSibling.PreviousSibling != null)
		{
			Field field = paragraphItem.PreviousSibling.PreviousSibling as Field;
			if (field != null && field.Type == FieldType.FieldFileName)
			{
				return;
			}
		}
		if (HasHyperlinkField(paragraphItem))
		{
			return;
		}
		TextRange textRange = paragraphItem as TextRange;
		if (string.IsNullOrEmpty(textRange.Text))
		{
			return;
		}
		// A run is footnote content when the body holding its paragraph is owned by a Footnote.
		Footnote footnote = null;
		if (textRange.OwnerParagraph != null && textRange.OwnerParagraph.OwnerTextBody != null)
		{
			footnote = textRange.OwnerParagraph.OwnerTextBody.Owner as Footnote;
		}
		char c = '\u0002';
		bool isMarker = textRange.Text == c.ToString();
		bool isReference = footnote != null && isMarker;
		// In an auto-numbered footnote, the first run of the first paragraph also stands for the
		// reference, using the footnote's marker format.
		if (!isReference && footnote != null && footnote.IsAutoNumbered && textRange.PreviousSibling == null && textRange.OwnerParagraph.PreviousSibling == null)
		{
			isReference = true;
		}
		if (isReference)
		{
			xmlWriter.WriteStartElement("", "", "");
			if (isMarker)
			{
				WriteRunProperties(textRange.CharacterFormat);
			}
			else
			{
				WriteRunProperties(footnote.MarkerCharacterFormat);
			}
			// Endnotes get a different empty child element from every other footnote type.
			if (footnote.FootnoteType != FootnoteType.Endnote)
			{
				xmlWriter.WriteStartElement("", "");
				xmlWriter.WriteEndElement();
			}
			else
			{
				xmlWriter.WriteStartElement("", "");
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			return;
		}
		// A U+0002 run outside any footnote becomes a run holding w:cr.
		if (footnote == null && isMarker)
		{
			xmlWriter.WriteStartElement("w", "r", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			WriteRunProperties(textRange.CharacterFormat);
			xmlWriter.WriteStartElement("w", "cr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			return;
		}
		// Example: "a\rb\rc" splits into three lines. "a" is written here and the run's text is
		// cut to "a". "b" is left for WriteSplitParagraphs. "c" goes into a new paragraph after
		// the owner.
		string text = NormalizeNewlines(textRange.Text);
		int num = text.IndexOf('\r');
		// Text with no carriage return, or a run with no owner paragraph, is written whole as one
		// run.
		if (num == -1 || textRange.OwnerParagraph == null)
		{
			xmlWriter.WriteStartElement("w", "r", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			WriteRunProperties(textRange.CharacterFormat);
			WriteFormattedText(text, textRange.CharacterFormat.IsDeleteRevision);
			xmlWriter.WriteEndElement();
			return;
		}
		char[] separator = new char[]
		{
			'\r'
		};
		this.paragraphLines = text.Split(separator);
		this.dns = textRange;
		xmlWriter.WriteStartElement("w", "r", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
		WriteRunProperties(textRange.CharacterFormat);
		WriteFormattedText(paragraphLines[0], textRange.CharacterFormat.IsDeleteRevision);
		xmlWriter.WriteEndElement();
		textRange.Text = paragraphLines[0];
		// The new paragraph copies the owner's format, list format, style and break format, so the
		// last line keeps the owner's layout.
		Paragraph paragraph = new Paragraph(document);
		TextRange textRange3 = new TextRange(document);
		Paragraph ownerParagraph = textRange.OwnerParagraph;
		Body body = textRange.OwnerParagraph.Owner as Body;
		paragraph.Format.ImportContainer(ownerParagraph.Format);
		paragraph.Format.LayoutOptions(ownerParagraph.Format);
		paragraph.ListFormat.ImportContainer(ownerParagraph.ListFormat);
		if (ownerParagraph.StyleName != null)
		{
			paragraph.ApplyStyle(ownerParagraph.StyleName);
		}
		paragraph.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
		paragraph.BreakCharacterFormat.LayoutOptions(ownerParagraph.BreakCharacterFormat);
		int num2 = ownerParagraph.GetIndex() + 1;
		body.ChildObjects.Insert(num2, paragraph);
		// Only the last line goes here. With a single \r, Length is 2, so WriteSplitParagraphs has
		// no lines to write.
		textRange3.Text = this.paragraphLines[this.paragraphLines.Length - 1];
		textRange3.CharacterFormat.ImportContainer(textRange.CharacterFormat);
		textRange3.CharacterFormat.LayoutOptions(textRange.CharacterFormat);
		paragraph.Items.Insert(0, textRange3);
		// Hands MoveParagraphItems the new paragraph, the owner and the index just past this run.
		this.MoveParagraphItems(paragraph, ownerParagraph, textRange.GetIndex() + 1);
	}

	private void WriteSplitParagraphs()
	{
		CharacterFormat characterFormat = dns.CharacterFormat;
		Paragraph ownerParagraph = dns.OwnerParagraph;
		string text = string.Empty;
		int i = 1;
		int num = paragraphLines.Length - 1;
		while (i < num)
		{
			text = this.paragraphLines[i];
			// These flags are cleared on the owner's own format, so they stay false on that
			// paragraph.
			ownerParagraph.Format.PageBreakAfter = false;
			ownerParagraph.Format.PageBreakBefore = false;
			xmlWriter.WriteStartElement("w", "p", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			xmlWriter.WriteStartElement("w", "pPr", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			this.WriteParagraphProperties(ownerParagraph.Format, ownerParagraph);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement("w", "r", "http://schemas.openxmlformats.org/wordprocessingml/2006/main");
			WriteRunProperties(characterFormat);
			bool flag = characterFormat.IsDeleteRevision;
			this.WriteFormattedText(text, flag);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			i++;
		}
	}
}
