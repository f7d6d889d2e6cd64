/*
 * Writes a paragraph's text runs as XML through xmlWriter, with separate paths for footnote marker
 * runs, a lone marker run outside footnotes, and text containing carriage returns. When a run
 * holds '\r', ExportParagraph writes only the first piece, trims the run to it, stores all pieces
 * in bookmarkNames and the run in currentRange, and moves the last piece and the paragraph's
 * trailing items into a new paragraph inserted after the owner. ExportSegments reads that shared
 * state to write the middle pieces, so it relies on ExportParagraph having split a run first.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class sprố : IDisposable
{
	private void ExportParagraph(ParagraphBase item)
	{
		// Only TextRange items produce output; any other paragraph item is skipped.
		if (!(item is TextRange))
		{
			return;
		}
		// A run two places after a file-name field is skipped, as is a run of a hyperlink field or
		// a run with null or empty text.
		if (item.PreviousSibling != null && item.PreviousSibling.PreviousSibling != null)
		{
			Field previousField = item.PreviousSibling.PreviousSibling as Field;
			if (previousField != null && previousField.Type == FieldType.FieldFileName)
			{
				return;
			}
		}
		if (IsHyperlinkField(item))
		{
			return;
		}
		TextRange textRange = item as TextRange;
		if (string.IsNullOrEmpty(textRange.Text))
		{
			return;
		}

		// marker is a one-character string holding character code 2; runs whose text equals it get
		// their own element instead of text.
		string marker = Convert.ToString(Convert.ToChar(2));
		Footnote footnote = null;
		// footnote is non-null only when the run's paragraph sits in a text body owned by a
		// Footnote.
		if (textRange.OwnerParagraph != null && textRange.OwnerParagraph.OwnerTextBody != null)
		{
			footnote = textRange.OwnerParagraph.OwnerTextBody.Owner as Footnote;
		}

		// Inside a footnote, this path handles the marker run, and also the first run of the first
		// paragraph of an auto-numbered footnote, which takes its properties from
		// MarkerCharacterFormat rather than its own format.
		if (footnote != null && (textRange.Text == marker || (footnote.IsAutoNumbered && textRange.PreviousSibling == null && textRange.OwnerParagraph.PreviousSibling == null)))
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			if (textRange.Text != marker)
			{
				WriteRunProperties(footnote.MarkerCharacterFormat);
			}
			else
			{
				WriteRunProperties(textRange.CharacterFormat);
			}
			if (footnote.FootnoteType != FootnoteType.Endnote)
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
				xmlWriter.WriteEndElement();
			}
			else
			{
				xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
				xmlWriter.WriteEndElement();
			}
			xmlWriter.WriteEndElement();
			return;
		}

		// Outside footnotes, a marker run is written with its own format and one empty child
		// element in place of text.
		if (footnote == null && textRange.Text == marker)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			WriteRunProperties(textRange.CharacterFormat);
			xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
			return;
		}

		string text = NormalizeLineEndings(textRange.Text);
		int crIndex = text.IndexOf('\r');
		// With no carriage return, or no owner paragraph to split, the whole run is written as one
		// run element.
		if (crIndex == -1 || textRange.OwnerParagraph == null)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
			WriteRunProperties(textRange.CharacterFormat);
			WriteTextRun(text, textRange.CharacterFormat.IsDeleteRevision);
			xmlWriter.WriteEndElement();
			return;
		}

		// Example: "ab\rcd\ref" splits into {"ab","cd","ef"}; "ab" is written here and kept as the
		// run's text, "ef" starts the new paragraph, and "cd" is left for ExportSegments.
		bookmarkNames = text.Split(new char[] { '\r' });
		currentRange = textRange;
		xmlWriter.WriteStartElement(BookmarkStart.b("", 0), BookmarkStart.b("", 0), BookmarkStart.b("", 0));
		WriteRunProperties(textRange.CharacterFormat);
		WriteTextRun(bookmarkNames[0], textRange.CharacterFormat.IsDeleteRevision);
		xmlWriter.WriteEndElement();
		textRange.Text = bookmarkNames[0];

		Paragraph newParagraph = new Paragraph(document);
		TextRange lastRange = new TextRange(document);
		Paragraph ownerParagraph = textRange.OwnerParagraph;
		Body body = textRange.OwnerParagraph.Owner as Body;
		// The new paragraph copies paragraph format, list format, style and break character format
		// from the owner, so the split-off text keeps its appearance.
		newParagraph.Format.ImportContainer(ownerParagraph.Format);
		((FormatBase)newParagraph.Format).ᜄ(ownerParagraph.Format);
		newParagraph.ListFormat.ImportContainer(ownerParagraph.ListFormat);
		if (ownerParagraph.StyleName != null)
		{
			newParagraph.ApplyStyle(ownerParagraph.StyleName);
		}
		newParagraph.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
		((FormatBase)newParagraph.BreakCharacterFormat).ᜄ(ownerParagraph.BreakCharacterFormat);
		int insertIndex = ownerParagraph.qa() + 1;
		body.ChildObjects.Insert(insertIndex, newParagraph);
		lastRange.Text = bookmarkNames[bookmarkNames.Length - 1];
		lastRange.CharacterFormat.ImportContainer(textRange.CharacterFormat);
		((FormatBase)lastRange.CharacterFormat).ᜄ(textRange.CharacterFormat);
		newParagraph.Items.Insert(0, lastRange);
		// Items after the split run move into the new paragraph, after lastRange at index 0.
		MoveTrailingItems(newParagraph, ownerParagraph, textRange.qa() + 1);
	}

	private void ExportSegments()
	{
		CharacterFormat format = currentRange.CharacterFormat;
		Paragraph paragraph = currentRange.OwnerParagraph;
		string segment = string.Empty;
		int last = bookmarkNames.Length - 1;
		// Pieces 0 and Length - 1 were placed by ExportParagraph, so only the middle pieces are
		// written; two pieces leave none.
		for (int index = 1; index < last; index++)
		{
			segment = bookmarkNames[index];
			// Page breaks are cleared on the owner paragraph's format, which also changes the
			// owner paragraph itself.
			paragraph.Format.PageBreakAfter = false;
			paragraph.Format.PageBreakBefore = false;
			xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			WriteParagraphProperties(paragraph.Format, paragraph);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
			WriteRunProperties(format);
			WriteTextRun(segment, format.IsDeleteRevision);
			xmlWriter.WriteEndElement();
			xmlWriter.WriteEndElement();
		}
	}

	private void WriteTextRun(string text, bool isDeleted)
	{
		char[] specialChars = new char[] { '\f', '\v', '\t', '\u001e', '\u001f', '\u0003' };
		int start = 0;
		int index = text.IndexOfAny(specialChars);
		// Example: "a\tb" finds '\t' at 1, writes "a" and the tab element, keeps "b", then writes
		// "b". Since text is cut after each hit, start stays 0 and index equals the length before
		// the hit.
		while (index != -1)
		{
			string segment = text.Substring(start, index);
			char special = text[index];
			// Two special characters in a row leave an empty segment, which writes no text
			// element.
			if (segment != string.Empty)
			{
				WriteTextElement(segment, isDeleted);
			}
			switch (special)
			{
				case '\u0003':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
				case '\t':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
				case '\v':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
				case '\f':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteAttributeString(BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
				case '\u001e':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
				case '\u001f':
					xmlWriter.WriteStartElement(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
					xmlWriter.WriteEndElement();
					break;
			}
			text = text.Substring(index + 1);
			index = text.IndexOfAny(specialChars);
		}
		if (text != string.Empty)
		{
			WriteTextElement(text, isDeleted);
		}
	}

	private void MoveTrailingItems(Paragraph target, Paragraph source, int startIndex)
	{
		int count = source.Items.Count - startIndex;
		for (int moved = 0; moved < count; moved++)
		{
			// Every pass reads the item at startIndex, not startIndex + moved.
			IDocumentObject item = source.ChildObjects[startIndex];
			// Fields other than merge fields, and form fields, go through InnerList; their
			// StartPos becomes the EndPos of the item before them in target, so target must
			// already hold an item.
			if ((item is Field && !(item is MergeField)) || item is FormField)
			{
				target.ChildObjects.InnerList.Add(item);
				source.ChildObjects.InnerList.RemoveAt(startIndex);
				(item as ParagraphBase).StartPos = (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
			}
			else
			{
				target.ChildObjects.Add(item);
			}
		}
	}

	private void WriteTextElement(string text, bool isDeleted)
	{
		// Deleted-revision text uses a separate element branch; either way one attribute and the
		// text follow.
		if (isDeleted)
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		}
		else
		{
			xmlWriter.WriteStartElement(BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		}
		xmlWriter.WriteAttributeString(BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6), BookmarkStart.b("", 6));
		xmlWriter.WriteString(text);
		xmlWriter.WriteEndElement();
	}
}
