/*
 * Writes a paragraph's comment start and end marks as XML elements that carry each comment's plain
 * text, author, invariant-culture date and bookmark names, plus an optional parent name. A start
 * mark finds its Comment and maps the comments in its ReplyCommentItems to the chosen bookmark
 * name through WriteCommentElement. It then closes any tracked elements whose ends follow
 * directly, opens the comment's element, and stores the attributes in commentAttributes for
 * WriteCommentData. An end mark closes that element only if the id is still in headingTexts, so
 * the start must be handled first. WriteCommentTree writes one comment on its own, wrapped in an
 * element only when a bookmark encloses it directly.
 */
using System;
using System.Globalization;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentXmlWriter
{
	private void WriteCommentMarks(CommentMark commentMark)
	{
		int key = 18;
		if (commentMark.Type == CommentMarkType.CommentStart)
		{
			CommentsCollection comments = commentMark.Document.Comments;
			// Only the first comment whose CommentId matches is written, and the method returns
			// right after it; if none matches, a start mark writes nothing.
			foreach (Comment comment in comments)
			{
				if (comment.Format.CommentId != commentMark.CommentId)
				{
					continue;
				}
				string text = GetCommentText(commentMark.CommentId);
				string bookmarkName = null;
				// With no stored text for this id, the name is a fixed prefix plus a random
				// number, so it differs between runs.
				if (text == null)
				{
					bookmarkName = BookmarkStart.b("", key) + UniqueIdAllocator.ThreadRandom.Next().ToString();
				}
				else
				{
					bookmarkName = text;
				}
				// The comments in this comment's ReplyCommentItems are mapped to bookmarkName
				// here, before this comment's own parent is looked up on the next line.
				WriteCommentElement(comment, bookmarkName);
				string parentName = commentBookmarks.ContainsKey(comment) ? commentBookmarks[comment] : string.Empty;
				// When this comment inherited the same name from its parent, it gets a new
				// generated name so its own name and parent attributes do not match.
				if (parentName == bookmarkName)
				{
					bookmarkName = BookmarkStart.b("", key) + UniqueIdAllocator.ThreadRandom.Next().ToString();
				}
				if (document.HTMLSentenceIdentifier && !IsStandaloneNumber(commentMark.CommentId) && HasNumberBookmark(commentMark.CommentId))
				{
					// The outer element is opened at most once per writer, because bookmarkWritten
					// stays true, and only for a comment that has no parent.
					if (!bookmarkWritten && parentName == string.Empty)
					{
						writer.WriteStartElement(BookmarkStart.b("", key));
						writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
						bookmarkWritten = true;
					}
					if (text != null && !headingTexts.Contains(text))
					{
						// The previous inBookmark value is pushed so that WriteBookmarkSpan can
						// restore it when it closes this element.
						nestingStack.Push(inBookmark);
						inBookmark = true;
						writer.WriteStartElement(BookmarkStart.b("", key));
						writer.WriteAttributeString(BookmarkStart.b("", key), text);
					}
				}
				string commentId = commentMark.CommentId.ToString();
				// This runs before the comment element is opened, so elements for bookmark ends
				// that sit right after this start are closed first.
				WriteBookmarkSpan(commentId);
				writer.WriteStartElement(BookmarkStart.b("", key));
				writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
				// Recording the id here is what lets the CommentEnd branch, or WriteBookmarkSpan,
				// end this element later.
				headingTexts.Add(commentId);
				if (document.HTMLSentenceIdentifier && IsStandaloneNumber(commentMark.CommentId) && parentName == string.Empty)
				{
					writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
					commentOpen = true;
					lastHeadingLevel = commentMark.CommentId;
				}
				string plainText = GetPlainText(comment.ChildObjects);
				writer.WriteAttributeString(BookmarkStart.b("", key), plainText);
				string value;
				// The author comes from the comment, then from the document properties, and is
				// empty when neither is available.
				if (!string.IsNullOrEmpty(comment.Format.Author))
				{
					value = comment.Format.Author;
				}
				else if (document.BuiltinDocumentProperties != null)
				{
					value = document.BuiltinDocumentProperties.Author;
				}
				else
				{
					value = string.Empty;
				}
				string s = value;
				writer.WriteAttributeString(BookmarkStart.b("", key), s);
				DateTime dateTime = comment.Format.DateTime;
				// Invariant culture keeps the date text the same whatever the thread culture is.
				string text2 = dateTime.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
				writer.WriteAttributeString(BookmarkStart.b("", key), text2);
				writer.WriteAttributeString(BookmarkStart.b("", key), bookmarkName);
				if (parentName != string.Empty)
				{
					writer.WriteAttributeString(BookmarkStart.b("", key), parentName);
				}
				// WriteCommentData reads these values by index: 0 text, 1 author, 2 date, 3 own
				// name, 4 parent name, which is empty for a comment with no parent.
				commentAttributes.Add(commentMark.CommentId, new string[] { plainText, s, text2, bookmarkName, parentName });
				levelNumbers.Add(commentMark.CommentId);
				return;
			}
		}
		else if (commentMark.Type == CommentMarkType.CommentEnd)
		{
			string commentId = commentMark.CommentId.ToString();
			// The element is ended only if its id is still tracked; WriteBookmarkSpan may already
			// have ended it and removed the id.
			if (headingTexts.Contains(commentId))
			{
				writer.WriteEndElement();
				headingTexts.Remove(commentId);
			}
			if (commentMark.CommentId == lastHeadingLevel)
			{
				commentOpen = false;
			}
			if (levelNumbers.Contains(commentMark.CommentId))
			{
				levelNumbers.Remove(commentMark.CommentId);
			}
		}
	}

	/// <summary>
	/// Finds the first item that is a BookmarkStart with this name or a CommentStart with this id,
	/// and starts at 0 if none is found. It then walks forward, ending tracked elements for
	/// BookmarkEnd and CommentEnd items, and stops at the first item that is not a bookmark,
	/// comment or comment-start mark. Example: [CommentStart 3, BookmarkEnd "x", Run] with "x"
	/// tracked ends x's element and then stops at Run.
	/// </summary>
	private void WriteBookmarkSpan(string name)
	{
		int key = 2;
		ParagraphItemCollection items = currentParagraph.Items;
		int start = 0;
		for (int i = 0; i < currentParagraph.Items.Count; i++)
		{
			if (items[i] is BookmarkStart && (items[i] as BookmarkStart).Name == name)
			{
				start = i;
				break;
			}
			if (items[i] is CommentMark && (items[i] as CommentMark).Type == CommentMarkType.CommentStart && (items[i] as CommentMark).CommentId.ToString() == name)
			{
				start = i;
				break;
			}
		}
		for (int j = start + 1; j < items.Count; j++)
		{
			if (items[j] is BookmarkEnd && (items[j] as BookmarkEnd).Name != BookmarkStart.b("", key))
			{
				string bookmarkName = (items[j] as BookmarkEnd).Name;
				if (headingTexts.Contains(bookmarkName))
				{
					headingTexts.Remove(bookmarkName);
					// The element is ended only while inBookmark is set; the prior state comes off
					// nestingStack, or is false when the stack is empty.
					if (this.inBookmark)
					{
						bool inBookmark = false;
						if (nestingStack.Count > 0)
						{
							inBookmark = nestingStack.Pop();
						}
						this.inBookmark = inBookmark;
						writer.WriteEndElement();
					}
				}
			}
			else if (items[j] is CommentMark && (items[j] as CommentMark).Type == CommentMarkType.CommentEnd)
			{
				string commentId = (items[j] as CommentMark).CommentId.ToString();
				if (headingTexts.Contains(commentId))
				{
					headingTexts.Remove(commentId);
					writer.WriteEndElement();
				}
			}
			else if (!(items[j] is BookmarkStart || items[j] is BookmarkEnd || items[j] is Comment || (items[j] is CommentMark && (items[j] as CommentMark).Type == CommentMarkType.CommentStart)))
			{
				return;
			}
		}
	}

	/// <summary>
	/// Writes one comment element with the same attributes as WriteCommentMarks but stores nothing.
	/// The wrapper element is used only when the comment sits directly between a BookmarkStart and
	/// a BookmarkEnd.
	/// </summary>
	private void WriteCommentTree(Comment comment)
	{
		int key = 5;
		string text;
		if (commentBookmarks.ContainsKey(comment))
		{
			text = commentBookmarks[comment];
		}
		else
		{
			text = string.Empty;
		}
		ParagraphItemCollection items = currentParagraph.Items;
		int index = -1;
		bool hasBookmark = false;
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i] is Comment && items[i] as Comment == comment)
			{
				index = i;
				break;
			}
		}
		string bookmarkName = string.Empty;
		// index > 0 keeps index - 1 in range and also rejects -1, the value left when the comment
		// is not in the paragraph.
		if (index > 0 && index + 1 < items.Count && items[index - 1] is BookmarkStart && items[index + 1] is BookmarkEnd)
		{
			bookmarkName = (items[index - 1] as BookmarkStart).Name;
			hasBookmark = true;
		}
		else
		{
			bookmarkName = BookmarkStart.b("", key) + UniqueIdAllocator.ThreadRandom.Next().ToString();
		}
		if (hasBookmark)
		{
			writer.WriteStartElement(BookmarkStart.b("", key));
			writer.WriteAttributeString(BookmarkStart.b("", key), bookmarkName);
		}
		writer.WriteStartElement(BookmarkStart.b("", key));
		writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
		string plainText = GetPlainText(comment.ChildObjects);
		writer.WriteAttributeString(BookmarkStart.b("", key), plainText);
		string text2;
		if (!string.IsNullOrEmpty(comment.Format.Author))
		{
			text2 = comment.Format.Author;
		}
		else if (document.BuiltinDocumentProperties != null)
		{
			text2 = document.BuiltinDocumentProperties.Author;
		}
		else
		{
			text2 = string.Empty;
		}
		string s = text2;
		writer.WriteAttributeString(BookmarkStart.b("", key), s);
		DateTime dateTime = comment.Format.DateTime;
		string text3 = dateTime.ToString(BookmarkStart.b("", key), CultureInfo.InvariantCulture);
		writer.WriteAttributeString(BookmarkStart.b("", key), text3);
		writer.WriteAttributeString(BookmarkStart.b("", key), bookmarkName);
		if (text != string.Empty)
		{
			writer.WriteAttributeString(BookmarkStart.b("", key), text);
		}
		writer.WriteEndElement();
		if (hasBookmark)
		{
			writer.WriteEndElement();
		}
	}

	/// <summary>
	/// Writes the attributes stored for this id again and does nothing for an unknown id; the
	/// element is left open when this returns.
	/// </summary>
	private void WriteCommentData(int commentId)
	{
		int key = 11;
		if (!commentAttributes.ContainsKey(commentId))
		{
			return;
		}
		writer.WriteStartElement(BookmarkStart.b("", key));
		writer.WriteAttributeString(BookmarkStart.b("", key), BookmarkStart.b("", key));
		writer.WriteAttributeString(BookmarkStart.b("", key), commentAttributes[commentId][0]);
		writer.WriteAttributeString(BookmarkStart.b("", key), commentAttributes[commentId][1]);
		writer.WriteAttributeString(BookmarkStart.b("", key), commentAttributes[commentId][2]);
		writer.WriteAttributeString(BookmarkStart.b("", key), commentAttributes[commentId][3]);
		if (string.IsNullOrEmpty(commentAttributes[commentId][4]))
		{
			return;
		}
		writer.WriteAttributeString(BookmarkStart.b("", key), commentAttributes[commentId][4]);
	}

	/// <summary>
	/// Maps each Comment in ReplyCommentItems to bookmarkName, depth first, and skips items that
	/// are not comments.
	/// </summary>
	private void WriteCommentElement(Comment parent, string bookmarkName)
	{
		if (parent == null)
		{
			return;
		}
		if (parent.ReplyCommentItems.Count <= 0)
		{
			return;
		}
		if (string.IsNullOrEmpty(bookmarkName))
		{
			return;
		}
		if (commentBookmarks == null)
		{
			return;
		}
		int count = parent.ReplyCommentItems.Count;
		for (int i = 0; i < count; i++)
		{
			ParagraphBase paragraphBase = parent.ReplyCommentItems[i];
			if (!(paragraphBase is Comment))
			{
				continue;
			}
			Comment comment = paragraphBase as Comment;
			if (commentBookmarks.ContainsKey(comment))
			{
				// When it meets a comment that is already mapped, it returns at once, skipping
				// that comment's later siblings and ending any repeat walk over the same comments.
				return;
			}
			commentBookmarks.Add(comment, bookmarkName);
			WriteCommentElement(comment, bookmarkName);
		}
	}
}
