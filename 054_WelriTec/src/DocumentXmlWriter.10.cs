/*
 * Writes paragraph text ranges as span elements with class and style attributes, and maps image
 * formats to a short format name. When sentence identifiers are enabled, WriteTextRange splits the
 * text at regex matches and passes each piece to WriteRun. Each piece is wrapped between
 * WriteOpenComments and CloseOpenComments, which must be called in pairs. CloseOpenComments ends
 * the comments element and, when custom comments are on, further elements for each open comment
 * id. The fields includeNestedText, commentRangeOpen, bookmarkElementOpen and openCommentIds carry
 * state between calls, and TrackCommentRange removes ids from openCommentIds by scanning
 * currentParagraph.
 */
using System.Drawing.Imaging;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Png, Wmf and Emf all map to "png" and Gif maps to "gif"; any other format gives an empty
	/// string.
	/// </summary>
	private string GetImageFormatName(ImageFormat format)
	{
		string empty = string.Empty;
		if (ImageFormat.Png == format || ImageFormat.Wmf == format || ImageFormat.Emf == format)
		{
			empty = "png";
		}
		else
		{
			if (ImageFormat.Gif == format)
			{
				empty = "gif";
			}
		}
		return empty;
	}

	private void WriteTextRange(TextRange textRange)
	{
		if (textRange == null)
		{
			return;
		}
		string text = textRange.Text;
		// Empty text, or text whose first char has value 2, writes nothing; it only sets
		// includeNestedText when the range is the one the owning paragraph's adny returns.
		if (text.Length <= 0 || text[0] == 2)
		{
			if (textRange.Document.HTMLSentenceIdentifier && textRange.Owner is Paragraph && textRange == (textRange.Owner as Paragraph).adny())
			{
				includeNestedText = true;
			}
			return;
		}
		// Ranges of another object type, or documents without sentence identifiers, are written as
		// a single run with no splitting.
		if (textRange.DocumentObjectType != DocumentObjectType.TextRange || !textRange.Document.HTMLSentenceIdentifier)
		{
			WriteRun(textRange, text);
			return;
		}
		MatchCollection matches = IdentifierPattern().Matches(text);
		TextRange lastTextRange = null;
		if (textRange.Owner is Paragraph)
		{
			if (textRange == (textRange.Owner as Paragraph).adny())
			{
				includeNestedText = true;
			}
			ParagraphItemCollection items = (textRange.Owner as Paragraph).Items;
			// Scans backwards for the paragraph's last text range, so that comment ranges are
			// closed after the final piece only for that range.
			for (int num = items.Count - 1; num >= 0; num--)
			{
				if (items[num] is TextRange)
				{
					lastTextRange = items[num] as TextRange;
					break;
				}
			}
		}
		bool flag = textRange == lastTextRange;
		int num2 = 0;
		string empty = string.Empty;
		foreach (Match item in matches)
		{
			num2 = item.Index + item.Length;
			// A match that ends exactly at the end of the text writes the buffered pieces plus
			// this match and returns, which skips the trailing write below.
			if (num2 == text.Length)
			{
				if (includeNestedText && !commentRangeOpen && !bookmarkElementOpen)
				{
					WriteOpenComments();
				}
				WriteRun(textRange, empty + item.Value);
				if (!commentRangeOpen)
				{
					TrackCommentRange(textRange);
					CloseOpenComments();
				}
				includeNestedText = true;
				return;
			}
			// num2 is the index just past the match. For "Hi. There" with match "Hi." at index 0,
			// num2 is 3, so text[1] and text[3] are tested. When num2 is 1 the earlier index would
			// be -1, so that test is skipped.
			bool previousIsSeparator = num2 != 1 && textRange.kh(text[num2 - 2].ToString()) == Alignment3.Center;
			bool nextIsSeparator = textRange.kh(text[num2].ToString()) == Alignment3.Center;
			// At a boundary, the buffer and this match go out as one run and the buffer is
			// cleared; otherwise the match stays buffered and is joined to the next one.
			if (previousIsSeparator || nextIsSeparator || text[num2 - 1].ToString().Equals("") || text[num2 - 1].ToString().Equals('\u00A0'.ToString()))
			{
				if (includeNestedText && !commentRangeOpen && !bookmarkElementOpen)
				{
					WriteOpenComments();
				}
				WriteRun(textRange, empty + item.Value);
				if (!commentRangeOpen)
				{
					CloseOpenComments();
				}
				empty = string.Empty;
				includeNestedText = true;
			}
			else
			{
				empty += item.Value;
			}
		}
		if (includeNestedText && !commentRangeOpen && !bookmarkElementOpen)
		{
			WriteOpenComments();
		}
		// Writes the buffered matches followed by the text after the last match; with no matches
		// num2 stays 0 and the whole text is written.
		WriteRun(textRange, empty + text.Substring(num2));
		if (flag && !commentRangeOpen)
		{
			TrackCommentRange(textRange);
			CloseOpenComments();
		}
		includeNestedText = false;
	}

	private void WriteRun(TextRange textRange, string text)
	{
		// A span is opened only for ranges that are neither insert nor delete revisions, yet the
		// closing WriteEndElement runs in every case.
		if (!ShouldWriteRevision(textRange))
		{
			xmlWriter.WriteStartElement("span");
		}
		string text2 = GetCharacterFormatText(textRange.CharacterFormat);
		if (textRange.CharacterFormat.CharStyleName != null && textRange.CharacterFormat.CharStyleName.Length > 0)
		{
			Style style = textRange.Document.Styles.FindByName(textRange.CharacterFormat.CharStyleName);
			string text3 = aaaj(style, textRange.Document);
			xmlWriter.WriteAttributeString("class", text3);
			if (!string.IsNullOrEmpty(textRange.CharacterFormat.CharStyleName))
			{
				// When a character style is named, the inline style text is also passed through
				// ReplaceKeyedValues keyed by that name.
				text2 = ReplaceKeyedValues(textRange.CharacterFormat.CharStyleName, text2);
			}
		}
		if (text2.Length > 0)
		{
			xmlWriter.WriteAttributeString("style", text2);
		}
		if (text == string.Empty)
		{
			xmlWriter.WriteRaw("");
		}
		else
		{
			zzy(text);
		}
		xmlWriter.WriteEndElement();
	}

	private void WriteOpenComments()
	{
		xmlWriter.WriteStartElement("comments");
		xmlWriter.WriteAttributeString("comment", "comment");
		if (document.HTMLCustomComment && openCommentIds.Count > 0)
		{
			foreach (int current in openCommentIds)
			{
				if (GetCommentText(current) != null)
				{
					xmlWriter.WriteStartElement("image");
					xmlWriter.WriteAttributeString("src", commentData[current][3]);
				}
				WriteStoredComment(current);
			}
		}
	}

	private void CloseOpenComments()
	{
		xmlWriter.WriteEndElement();
		bookmarkElementOpen = false;
		if (document.HTMLCustomComment && openCommentIds.Count > 0)
		{
			foreach (int current in openCommentIds)
			{
				xmlWriter.WriteEndElement();
				if (GetCommentText(current) != null)
				{
					xmlWriter.WriteEndElement();
				}
			}
		}
	}

	/// <summary>
	/// Finds this range in currentParagraph, then the next text range or the paragraph end. It
	/// drops from openCommentIds the id of each comment-end mark in between, so those comments are
	/// not reopened for later runs. If the range is absent, the scan starts at index 0.
	/// </summary>
	private void TrackCommentRange(TextRange textRange)
	{
		int num = -1;
		int num2 = -1;
		for (int i = 0; i < currentParagraph.Items.Count; i++)
		{
			if (currentParagraph.Items[i] is TextRange && currentParagraph.Items[i] as TextRange == textRange)
			{
				num = i;
				break;
			}
		}
		for (int j = num + 1; j < currentParagraph.Items.Count; j++)
		{
			if (currentParagraph.Items[j] is TextRange)
			{
				num2 = j;
				break;
			}
		}
		if (num2 == -1)
		{
			num2 = currentParagraph.Items.Count;
		}
		for (int k = num + 1; k < num2; k++)
		{
			if (currentParagraph.Items[k] is CommentMark && (currentParagraph.Items[k] as CommentMark).Type == CommentMarkType.CommentEnd)
			{
				openCommentIds.Remove((currentParagraph.Items[k] as CommentMark).CommentId);
			}
		}
	}

	/// <summary>
	/// Insert is checked before delete; both call WriteRevisionElement and return true, and any
	/// other range returns false.
	/// </summary>
	private bool ShouldWriteRevision(TextRange textRange)
	{
		if (textRange.IsInsertRevision)
		{
			if (textRange.Document.HTMLTrackChanges)
			{
				WriteRevisionElement("3", textRange);
			}
			else
			{
				WriteRevisionElement("3", textRange);
			}
			return true;
		}
		if (!textRange.IsDeleteRevision)
		{
			return false;
		}
		if (textRange.Document.HTMLTrackChanges)
		{
			WriteRevisionElement("3", textRange);
		}
		else
		{
			WriteRevisionElement("3", textRange);
		}
		return true;
	}
}
