/*
 * Turns parsed XML/HTML nodes into document content. ConvertElement maps an element's lower-cased
 * name, through a lookup table built once, to changes on a CssPropertyReader. It then converts the
 * children with ProcessNodes and unwinds any indent level or element-stack levels it added.
 * ConvertCommentNode reads comment attributes and builds Comment objects with paired CommentMarks,
 * optional surrounding bookmarks and reply links. The commentIds and commentParents dictionaries
 * persist across calls, so a reply can be linked whether it is converted before or after its
 * parent.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;

internal partial class HtmlTableConverter : ConverterBase, IDisposable
{
	private void ConvertElement(XmlNode node)
	{
		string tagName = node.Name.ToLower();
		string bookmarkName = string.Empty;
		// Elements with this name are skipped, and so are their children.
		if (tagName == BookmarkStart.b("", 1))
		{
			return;
		}
		CssPropertyReader style = ReadStyleNode(node);
		// The stack depth is recorded before the children run so that PopLevels at the end can be
		// told whether the stack is back at this count.
		int depth = elementStack.Count;
		bool pushedIndent = false;
		// The table is built on first use and cached in a static field; its 23 names map to switch
		// cases 0 to 22.
		if (LookupTables.ahwj == null)
		{
			Dictionary<string, int> tags = new Dictionary<string, int>(23);
			tags.Add(BookmarkStart.b("", 1), 0);
			tags.Add(BookmarkStart.b("", 1), 1);
			tags.Add(BookmarkStart.b("", 1), 2);
			tags.Add(BookmarkStart.b("", 1), 3);
			tags.Add(BookmarkStart.b("", 1), 4);
			tags.Add(BookmarkStart.b("", 1), 5);
			tags.Add(BookmarkStart.b("", 1), 6);
			tags.Add(BookmarkStart.b("", 1), 7);
			tags.Add(BookmarkStart.b("", 1), 8);
			tags.Add(BookmarkStart.b("", 1), 9);
			tags.Add(BookmarkStart.b("", 1), 10);
			tags.Add(BookmarkStart.b("", 1), 11);
			tags.Add(BookmarkStart.b("", 1), 12);
			tags.Add(BookmarkStart.b("", 1), 13);
			tags.Add(BookmarkStart.b("", 1), 14);
			tags.Add(BookmarkStart.b("", 1), 15);
			tags.Add(BookmarkStart.b("", 1), 16);
			tags.Add(BookmarkStart.b("", 1), 17);
			tags.Add(BookmarkStart.b("", 1), 18);
			tags.Add(BookmarkStart.b("", 1), 19);
			tags.Add(BookmarkStart.b("", 1), 20);
			tags.Add(BookmarkStart.b("", 1), 21);
			tags.Add(BookmarkStart.b("", 1), 22);
			LookupTables.ahwj = tags;
		}
		int tagIndex;
		// An unlisted name leaves the style as read, and its children are still converted.
		if (LookupTables.ahwj.TryGetValue(tagName, out tagIndex))
		{
			switch (tagIndex)
			{
				case 0:
				case 1:
					style.slu(true);
					break;
				case 2:
				case 3:
				case 4:
				case 5:
				case 6:
					style.slh(true);
					break;
				case 7:
					style.smb(true);
					break;
				case 8:
				case 9:
					style.slr(true);
					break;
				// The float from sme() is lowered by 2, and a negative value first becomes 10, so
				// -1 ends as 8; case 11 raises it by 2, so 12 becomes 14.
				case 10:
					if (style.sme() < 0f)
					{
						style.slj(10f);
					}
					style.slj(style.sme() - 2f);
					break;
				case 11:
					style.slj(style.sme() + 2f);
					break;
				case 12:
				case 13:
				case 14:
				case 15:
					style.smb(BookmarkStart.b("", 1));
					style.slj(10f);
					break;
				case 16:
				{
					// An empty attribute value leaves that part of the style unchanged. The third
					// value is applied only when smv() also returns true.
					string color = GetAttributeValue(node, BookmarkStart.b("", 1));
					string face = GetAttributeValue(node, BookmarkStart.b("", 1));
					if (color.Length > 0)
					{
						style.sme(ColorParser.acic(color));
					}
					if (face.Length > 0)
					{
						style.smb(face);
					}
					string size = GetAttributeValue(node, BookmarkStart.b("", 1));
					if (size.Length > 0 && style.smv())
					{
						ApplyFontSizeSpec(size, style);
					}
					break;
				}
				case 17:
					// Cases 17 and 18 clear currentParagraph so that the following content starts
					// a new paragraph. Unless slc is set, they push an indent level that is popped
					// after the children, and they differ only in the flag passed to
					// ApplyNodeFlags.
					currentParagraph = null;
					if (!style.slc)
					{
						indentStack.Push(true);
						pushedIndent = true;
						ApplyNodeFlags(true, node, style);
					}
					break;
				case 18:
					currentParagraph = null;
					if (!style.slc)
					{
						indentStack.Push(true);
						pushedIndent = true;
						ApplyNodeFlags(false, node, style);
					}
					break;
				case 19:
					style.sme(Color.Blue);
					style.smb(true);
					break;
				case 20:
					style.slj(SubSuperScript.SuperScript);
					break;
				case 21:
					style.slj(SubSuperScript.SubScript);
					break;
				case 22:
				{
					// The bookmark name is read only from XmlElement nodes; other node kinds leave
					// it empty.
					XmlElement element = node as XmlElement;
					if (element != null)
					{
						bookmarkName = element.GetAttribute(BookmarkStart.b("ɑŭŽ˒\u0378\u0379ǵƮſźƯưżư\u0379\u0380", 1));
					}
					break;
				}
			}
		}
		// The bookmark is added only around a node with children, with its start placed before and
		// its end after the converted content.
		if (node.HasChildNodes && !string.IsNullOrEmpty(bookmarkName))
		{
			AppendBookmark(bookmarkName, true);
		}
		ProcessNodes(node.ChildNodes);
		if (node.HasChildNodes && !string.IsNullOrEmpty(bookmarkName))
		{
			AppendBookmark(bookmarkName, false);
		}
		// This pop matches the push in case 17 or 18, and the cleared paragraph keeps later
		// content out of the block.
		if (pushedIndent)
		{
			indentStack.Pop();
			currentParagraph = null;
		}
		PopLevels(depth == elementStack.Count);
	}

	private void ConvertCommentNode(XmlNode node)
	{
		// There are three paths. An unseen id with text and children becomes an anchored comment.
		// An unseen id with children but no text only converts its children. An unseen childless
		// node becomes a standalone comment, and an id seen before moves its new content into the
		// existing comment.
		string commentText = null;
		string author = null;
		string dateText = null;
		string commentId = null;
		string parentId = null;
		// Attributes are matched on their lower-cased LocalName, and unrecognised ones are
		// ignored. The finally block disposes the enumerator the way foreach would.
		IEnumerator enumerator = node.Attributes.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				XmlAttribute xmlAttribute = (XmlAttribute)enumerator.Current;
				string name = xmlAttribute.LocalName.ToLower();
				if (name == BookmarkStart.b("", 4))
				{
					author = xmlAttribute.Value;
				}
				else if (name == BookmarkStart.b("\u202a\u200e\u202d\u202b\u202a\u202cư\u202b", 4))
				{
					dateText = xmlAttribute.Value;
				}
				else if (name == BookmarkStart.b("", 4))
				{
					commentText = xmlAttribute.Value;
				}
				else if (name == BookmarkStart.b("???????\u202c\u202d\u202e\u200b?\u202e\u202d\\\u200b", 4))
				{
					commentId = xmlAttribute.Value;
				}
				else if (name == BookmarkStart.b("\u202dƃ\u202e\u202e\u202e\u202d\u206c\u202d", 4))
				{
					parentId = xmlAttribute.Value;
				}
			}
		}
		finally
		{
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		if (commentText != null && !commentIds.ContainsKey(commentId) && node.ChildNodes.Count != 0)
		{
			// The same generated id goes on both marks and on the Comment's CommentId, and later
			// lookups match on it.
			int markId = IdGenerator.hoa().Next();
			CommentMark markStart = new CommentMark(sgx().Document, markId);
			markStart.Type = CommentMarkType.CommentStart;
			CommentMark markEnd = new CommentMark(sgx().Document, markId);
			markEnd.Type = CommentMarkType.CommentEnd;
			if (parentId != null)
			{
				commentParents.Add(commentId, parentId);
			}
			commentIds.Add(commentId, markId);
			// Bookmarks named with the comment id wrap the comment unless the node is the sole
			// child of a wrapper.
			if (!IsSoleChildOfWrapper(node))
			{
				BookmarkStart bookmarkStart = new BookmarkStart(sgx().Document, commentId);
				sgx().Items.Add(bookmarkStart);
			}
			// Inserting at Count appends. For example, with 5 items, markStart lands at 5, three
			// children fill 6 to 8 and markEnd lands at 9, so the loop below copies items 6 to 8.
			int startIndex = sgx().Items.Count;
			sgx().Items.Insert(startIndex, markStart);
			if (node.HasChildNodes)
			{
				ProcessNodes(node.ChildNodes);
			}
			int endIndex = sgx().Items.Count;
			sgx().Items.Insert(endIndex, markEnd);
			Comment comment = sgx().AppendComment(commentText);
			comment.Format.CommentId = markId;
			if (!IsSoleChildOfWrapper(node))
			{
				BookmarkEnd bookmarkEnd = new BookmarkEnd(sgx().Document, commentId);
				sgx().Items.Add(bookmarkEnd);
			}
			if (!string.IsNullOrEmpty(author))
			{
				comment.Format.Author = author;
			}
			DateTime commentDate;
			// The date is read with the current culture and adjusted to UTC. Text that fails to
			// parse leaves the date untouched.
			if (!string.IsNullOrEmpty(dateText) && DateTime.TryParse(dateText, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out commentDate))
			{
				comment.Format.DateTime = commentDate;
			}
			comment.CommentMarkStart = markStart;
			comment.CommentMarkEnd = markEnd;
			for (int index = startIndex + 1; index < endIndex; index++)
			{
				if (!(sgx().ChildObjects[index] is CommentMark))
				{
					comment.Items.Add(sgx().ChildObjects[index]);
				}
			}
			// Replies converted earlier recorded this id as their parent. Each one is found among
			// the child objects by its mark id and linked, and then the bookmark end is moved
			// after the last reply.
			foreach (string replyKey in commentParents.Keys)
			{
				if (commentParents[replyKey] == commentId)
				{
					int replyMarkId = commentIds[replyKey];
					foreach (DocumentObject childObject in sgx().ChildObjects)
					{
						Comment reply = childObject as Comment;
						if (reply != null && reply.Format.CommentId == replyMarkId)
						{
							comment.ReplyCommentItems.cku(reply);
						}
					}
				}
			}
			if (comment.ReplyCommentItems.Count > 0)
			{
				int lastReplyId = comment.ReplyCommentItems[comment.ReplyCommentItems.Count - 1].Format.CommentId;
				MoveBookmarkEnd(comment, lastReplyId, commentId);
			}
			return;
		}
		if (!commentIds.ContainsKey(commentId))
		{
			if (node.ChildNodes.Count != 0)
			{
				ProcessNodes(node.ChildNodes);
				return;
			}
			// A childless comment gets its own generated id but no marks, so it spans no text.
			int replyId = IdGenerator.hoa().Next();
			if (parentId != null)
			{
				commentParents.Add(commentId, parentId);
			}
			if (!IsSoleChildOfWrapper(node))
			{
				BookmarkStart bookmarkStart = new BookmarkStart(sgx().Document, commentId);
				sgx().Items.Add(bookmarkStart);
			}
			Comment replyComment = sgx().AppendComment(commentText);
			replyComment.Format.CommentId = replyId;
			if (!string.IsNullOrEmpty(author))
			{
				replyComment.Format.Author = author;
			}
			DateTime replyDate;
			if (!string.IsNullOrEmpty(dateText) && DateTime.TryParse(dateText, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.AdjustToUniversal, out replyDate))
			{
				replyComment.Format.DateTime = replyDate;
			}
			if (!IsSoleChildOfWrapper(node))
			{
				BookmarkEnd bookmarkEnd = new BookmarkEnd(sgx().Document, commentId);
				sgx().Items.Add(bookmarkEnd);
			}
			// With a parent id, the reply is linked to the first Comment carrying the parent's
			// stored mark id. The commentIds indexer needs that parent to have been converted
			// already.
			if (string.IsNullOrEmpty(parentId))
			{
				return;
			}
			int parentMarkId = commentIds[parentId];
			foreach (DocumentObject childObject in sgx().ChildObjects)
			{
				Comment parentComment = childObject as Comment;
				if (parentComment != null && parentComment.Format.CommentId == parentMarkId)
				{
					parentComment.ReplyCommentItems.cku(replyComment);
					break;
				}
			}
			return;
		}
		Comment ownerComment = null;
		int insertIndex = 0;
		// lastItemIndex marks the boundary, so that only items added by this call's children are
		// moved.
		int lastItemIndex = sgx().Items.Count - 1;
		ProcessNodes(node.ChildNodes);
		for (int index = 0; index < sgx().Items.Count; index++)
		{
			Comment candidate = sgx().Items[index] as Comment;
			if (candidate != null && candidate.Format.CommentId == commentIds[commentId])
			{
				ownerComment = candidate;
				insertIndex = index;
				break;
			}
		}
		// A reply keeps its converted children where they are.
		if (parentId != null)
		{
			return;
		}
		// Marks, bookmarks and comments stay in place. Other new items join the owner comment and
		// are moved in front of the item before it. For example, with the owner at 4, the first
		// item goes to 3 and the owner shifts to 5, so the next item goes to 4, which keeps their
		// order.
		for (int index = lastItemIndex + 1; index < sgx().Items.Count; index++)
		{
			DocumentObject item = sgx().ChildObjects[index];
			if (item is CommentMark || item is BookmarkStart || item is BookmarkEnd || item is Comment)
			{
				continue;
			}
			ownerComment.Items.Add(sgx().ChildObjects[index]);
			ParagraphBase paragraphItem = sgx().ChildObjects[index] as ParagraphBase;
			sgx().Items.Remove(paragraphItem);
			sgx().Items.Insert(insertIndex - 1, paragraphItem);
			insertIndex++;
		}
	}
}
