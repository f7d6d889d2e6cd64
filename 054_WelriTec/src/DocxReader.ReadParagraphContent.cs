/*
 * Reads paragraph child content and comment data from XML into the document model.
 * ReadParagraphContent walks the children of the current element. It dispatches each one, by a
 * lazily built name-to-index table, to a specialised reader. For revision wrappers it calls
 * itself, sharing the revisionStack and trackChangeType fields with the nested reads. ReadBodyPart
 * parses one part and only then calls ReadSectionPart, whose reply data links comments that were
 * already collected by name. Comment range starts put a mark into the item list or the
 * reader-level commentMarks list, and push known comments onto OpenComments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Formatting.Revisions;
using WelriTec.Fields;

internal partial class DocxReader : IDisposable
{
	/// <summary>
	/// Consumes the current element and its children, adding items to the collection. It stops at
	/// the first node whose local name equals the container's, or at end of stream.
	/// </summary>
	private void ReadParagraphContent(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 10;
		bool flag = false;
		MemoryStream stream = null;
		Paragraph paragraph = null;
		string author;
		DateTime date;
		// Moves to the first element node, whose local name becomes the end marker for the loop
		// below.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		// An empty element has no children, so the reader is left on it and nothing is added.
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		reader.Read();
		stream = null;
		this.SkipWhitespaceNodes(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			// flag records whether a handler has already moved the reader past its node. It is
			// reset on every pass so that the Read at the bottom still runs for unhandled nodes.
			flag = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}
			string name = reader.LocalName;
			if (name != null)
			{
				// The table is built once and kept on AttributeLookup for all later calls. Values
				// 0 to 17 are the case numbers of the switch below.
				if (AttributeLookup.ParagraphContentIndex == null)
				{
					Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
					dictionary.Add(BookmarkStart.b("", key), 0);
					dictionary.Add(BookmarkStart.b("", key), 1);
					dictionary.Add(BookmarkStart.b("", key), 2);
					dictionary.Add(BookmarkStart.b("", key), 3);
					dictionary.Add(BookmarkStart.b("", key), 4);
					dictionary.Add(BookmarkStart.b("", key), 5);
					dictionary.Add(BookmarkStart.b("", key), 6);
					dictionary.Add(BookmarkStart.b("", key), 7);
					dictionary.Add(BookmarkStart.b("", key), 8);
					dictionary.Add(BookmarkStart.b("", key), 9);
					dictionary.Add(BookmarkStart.b("", key), 10);
					dictionary.Add(BookmarkStart.b("", key), 11);
					dictionary.Add(BookmarkStart.b("", key), 12);
					dictionary.Add(BookmarkStart.b("", key), 13);
					dictionary.Add(BookmarkStart.b("", key), 14);
					dictionary.Add(BookmarkStart.b("", key), 15);
					dictionary.Add(BookmarkStart.b("", key), 16);
					dictionary.Add(BookmarkStart.b("", key), 17);
					AttributeLookup.ParagraphContentIndex = dictionary;
				}
				int index;
				// Names that are not in the table match no case and are skipped by the Read at the
				// bottom of the loop.
				if (AttributeLookup.ParagraphContentIndex.TryGetValue(name, out index))
				{
					switch (index)
					{
						case 0:
							// Inside an SDTInlineContent the owning paragraph is three Owner
							// levels up. In all other cases it is the collection's direct owner.
							paragraph = items.OwnerBase as Paragraph;
							if (items.Owner is SDTInlineContent)
							{
								paragraph = items.Owner.Owner.Owner as Paragraph;
							}
							// Paragraph properties are applied only while the collection holds
							// nothing except bookmarks and breaks, so properties met after real
							// content are ignored.
							if (paragraph != null && this.HasNoContent(items))
							{
								this.ReadParagraphFormat(reader, paragraph.Format);
								// A fallback style is applied only when the paragraph has no style
								// name and the document defines that style.
								if (string.IsNullOrEmpty(paragraph.StyleName) && this.document.Styles.FindByName(BookmarkStart.b("", key)) != null)
								{
									paragraph.ApplyStyle(BookmarkStart.b("", key));
								}
							}
							break;
						case 1:
							{
								RubyAnnotation ruby = this.ReadRuby(reader, items);
								this.AddParagraphItem(ruby, items);
								break;
							}
						case 2:
							this.ReadRunContent(reader, items);
							// Clears the run formatting so that the next run or picture does not
							// inherit it.
							this.characterFormat = null;
							break;
						case 3:
							this.ReadBookmarkStart(reader, items);
							break;
						case 4:
							this.ReadBookmarkRef(reader, items);
							break;
						case 5:
							this.ReadPermissionStart(reader, items);
							break;
						case 6:
							this.ReadPermissionEndInline(reader, items);
							break;
						case 7:
							this.ReadCommentRangeStart(reader, items);
							break;
						case 8:
							this.ReadCommentEnd(reader, items);
							break;
						case 9:
							// A revision is pushed only when the container name matches. The pop
							// below removes the top entry whenever the stack is not empty.
							this.trackChangeType = TrackChangeType.IsDelete;
							if (this.revisionStack == null)
							{
								this.revisionStack = new Stack<EditRevision>();
							}
							author = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
							date = XmlDateConverter.ToDateTime(reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]));
							if (localName.ToLower() == BookmarkStart.b("", key))
							{
								this.revisionStack.Push(new EditRevision(EditRevisionType.Deletion, author, date));
							}
							// The reader still sits on this wrapper element, so the nested call
							// treats it as its container and reads the wrapped items while the
							// revision is on the stack.
							this.ReadParagraphContent(reader, items);
							if ((this.revisionStack != null) && (this.revisionStack.Count > 0))
							{
								this.revisionStack.Pop();
							}
							// The type is set to None after the wrapped content is read, not back
							// to any outer value.
							this.trackChangeType = TrackChangeType.None;
							break;
						case 10:
							this.trackChangeType = TrackChangeType.IsInsert;
							if (this.revisionStack == null)
							{
								this.revisionStack = new Stack<EditRevision>();
							}
							author = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
							date = XmlDateConverter.ToDateTime(reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]));
							if (localName.ToLower() == BookmarkStart.b("", key))
							{
								this.revisionStack.Push(new EditRevision(EditRevisionType.Insertion, author, date));
							}
							this.ReadParagraphContent(reader, items);
							if ((this.revisionStack != null) && (this.revisionStack.Count > 0))
							{
								this.revisionStack.Pop();
							}
							this.trackChangeType = TrackChangeType.None;
							break;
						case 11:
							this.ReadHyperlinkField(reader, items);
							break;
						case 12:
							// ReadField reports whether it has already advanced the reader.
							flag = this.ReadField(reader, items);
							break;
						case 13:
							{
								// stream is passed by reference, so a value set here is what case
								// 17 later hands to ReadParagraph within this same call. It starts
								// as null on each call.
								ParagraphBase picture = this.ReadPicture(reader, items, ref stream);
								items.Add(picture);
								this.characterFormat = null;
								flag = true;
								break;
							}
						case 14:
							{
								StructureDocumentTagInline sdt = new StructureDocumentTagInline(this.document);
								// The inline tag is added to the collection before its content is
								// read into it.
								this.AppendParagraph(sdt, items);
								if (items.OwnerBase is Paragraph)
								{
									(items.OwnerBase as Paragraph).HasInlineSdt = true;
								}
								this.ReadStructureTagInline(reader, sdt);
								break;
							}
						case 15:
						case 16:
							{
								// The whole node is captured into a stream. flag is set because
								// the capture has already consumed the node.
								Stream nodeStream = this.CaptureNodeToStream(reader);
								PictureParagraph pictureParagraph = new PictureParagraph(nodeStream, this.document);
								items.Add(pictureParagraph);
								flag = true;
								break;
							}
						case 17:
							{
								ParagraphBase shape = this.ReadParagraph(reader, items, stream, null);
								items.Add(shape);
								flag = true;
								break;
							}
					}
				}
			}
			if (!flag)
			{
				reader.Read();
			}
		}
	}
	/// <summary>
	/// Returns true when the collection is empty or holds only BookmarkStart, BookmarkEnd and Break
	/// items. For example, a bookmark start followed by a break gives true, while any other item
	/// type gives false at once.
	/// </summary>
	private bool HasNoContent(ParagraphItemCollection items)
	{
		bool flag = true;
		IEnumerator enumerator = items.GetEnumerator();
		try
		{
			while (enumerator.MoveNext())
			{
				ParagraphBase current = (ParagraphBase)enumerator.Current;
				if (current is BookmarkEnd)
				{
					continue;
				}
				if (current is BookmarkStart)
				{
					continue;
				}
				if (current is Break)
				{
					continue;
				}
				flag = false;
				break;
			}
		}
		finally
		{
			// Disposes the enumerator if it supports that, as a foreach loop would, even when a
			// cast throws.
			IDisposable disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}
		return flag;
	}
	/// <summary>
	/// Builds a Comment from the element's attributes, registers it in commentsById, then parses
	/// the element body into it. int.Parse throws on a missing or non-numeric id, and Add throws
	/// when the key string is already present.
	/// </summary>
	private void ReadComment(XmlReader reader)
	{
		int key = 13;
		if (this.commentsById == null)
		{
			this.commentsById = new Dictionary<string, Comment>();
		}
		Comment cm = new Comment(this.document);
		string str3 = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
		cm.Format.CommentId = int.Parse(reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]));
		string s = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
		if (s != null)
		{
			cm.Format.Author = s;
		}
		string dateText = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
		DateTime time2;
		// The date is parsed with invariant culture and converted to UTC. An empty or unparseable
		// value leaves the comment's date unchanged.
		if (!string.IsNullOrEmpty(dateText) && DateTime.TryParse(dateText, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out time2))
		{
			cm.Format.DateTime = time2;
		}
		string str5 = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
		if (str5 != null)
		{
			cm.Format.Initial = str5;
		}
		this.commentsById.Add(str3, cm);
		this.ParseElement(reader, cm);
	}
	/// <summary>
	/// Reads one part and then the section part. When the part is missing or has zero length, both
	/// steps are skipped.
	/// </summary>
	private void ReadBodyPart()
	{
		AltChunkPart part = this.FindPart(BookmarkStart.b("", 4), BookmarkStart.b("", 4));
		if (part == null || part.GetStream() == null || part.GetStream().Length == 0L)
		{
			return;
		}
		// Rewinds the stream so the whole part is parsed even if it was read before.
		part.GetStream().Position = 0L;
		XmlReader reader = XmlReaderFactory.Create(part.GetStream());
		this.ValuePrefix = BookmarkStart.b("", 4);
		this.PushNamespace(reader, BookmarkStart.b("", 4));
		this.ParseElement(reader, null);
		this.PopNamespace();
		// The prefix and namespace are reset so that later reads are not resolved against this
		// part.
		this.ValuePrefix = string.Empty;
		this.ReadSectionPart();
	}
	private void ReadSectionPart()
	{
		AltChunkPart part = this.FindPart(BookmarkStart.b("", 11), BookmarkStart.b("", 11));
		if (part == null || part.GetStream() == null || part.GetStream().Length == 0L)
		{
			return;
		}
		part.GetStream().Position = 0L;
		XmlReader reader = XmlReaderFactory.Create(part.GetStream());
		this.ValuePrefix = BookmarkStart.b("", 11);
		this.PushNamespace(reader, BookmarkStart.b("", 11));
		this.ReadCommentReplies(reader);
		this.PopNamespace();
		this.ValuePrefix = string.Empty;
	}
	/// <summary>
	/// Applies per-comment data to comments already collected in CommentsByName. Entries whose
	/// first attribute names no known comment are ignored, including their second link.
	/// </summary>
	private void ReadCommentReplies(XmlReader reader)
	{
		int key = 17;
		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("", key));
		}
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}
		if (reader.IsEmptyElement)
		{
			return;
		}
		string localName = reader.LocalName;
		this.AdvancePastNode(reader);
		while (reader.LocalName != localName && !reader.EOF)
		{
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				this.SkipWhitespaceNodes(reader);
				continue;
			}
			if (reader.LocalName == BookmarkStart.b("", key))
			{
				string str2 = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
				string str3 = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
				string str4 = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
				if (!string.IsNullOrEmpty(str2) && this.CommentsByName.ContainsKey(str2))
				{
					// The done flag comes from IsTableAttribute applied to the third attribute.
					this.CommentsByName[str2].MarkCommentDone(this.IsTableAttribute(str4));
					if (!string.IsNullOrEmpty(str3) && this.CommentsByName.ContainsKey(str3))
					{
						Comment comment = this.CommentsByName[str3];
						Comment comment2 = this.CommentsByName[str2];
						// ReplyToComment is called on the comment found under str3, with the
						// comment found under str2 as its argument.
						comment.ReplyToComment(comment2);
					}
				}
			}
			reader.Read();
			this.SkipWhitespaceNodes(reader);
		}
	}
	/// <summary>
	/// Records the start of a comment range. int.Parse throws if the id is not numeric.
	/// </summary>
	private void ReadCommentRangeStart(XmlReader reader, ParagraphItemCollection items)
	{
		int key = 6;
		string id = reader.GetAttribute(BookmarkStart.b("", key), this.attributeNames[BookmarkStart.b("", key)]);
		int num = int.Parse(id);
		CommentMark item = new CommentMark(this.document, num, CommentMarkType.CommentStart);
		// A collection that is null or has no owner cannot hold the mark, so it goes into the
		// reader-level commentMarks list instead.
		if (items == null || items.OwnerBase == null)
		{
			this.commentMarks.Add(item);
		}
		else
		{
			items.Add(item);
		}
		if (this.CommentsById.ContainsKey(id))
		{
			// Only ids already read by ReadComment are pushed. Unknown ids still get a mark.
			this.OpenComments.Push(this.CommentsById[id]);
		}
		// Only the first start mark seen for an id is kept in the index, and later duplicates
		// leave it unchanged.
		if (this.CommentRangeIndex.Contains(num))
		{
			return;
		}
		CommentMarkHolder holder = new CommentMarkHolder();
		holder.SetMark(item);
		this.CommentRangeIndex.Add(num, holder);
	}
}
