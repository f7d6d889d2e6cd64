/*
 * Parses paragraph-level XML into a ParagraphItemCollection and reads comment data from package
 * parts. ReadContent walks the children of one container element and dispatches each one by local
 * name through a shared name-to-index table built on first use. Most children go to dedicated
 * readers, and the two revision-wrapping cases recurse into ReadContent. ReadDocumentPart reads
 * one package part and then ReadCommentsPart, whose ReadCommentReplies marks comments done and
 * links replies to their parents by id. ReadCommentRange places a comment mark and pushes the
 * matching comment onto a stack that other readers share.
 */
using WelriTec;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

internal partial class TextBoxParser : System.IDisposable {
	private void ReadContent(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items) {
		int stringKey = 4;
		// Advances to the first element node, which becomes the container whose children are read.
		while (reader.NodeType != System.Xml.XmlNodeType.Element) {
			reader.Read();
		}
		// An empty container has no children, so the method returns with the reader still on that
		// element.
		if (reader.IsEmptyElement) {
			return;
		}
		bool handled = false;
		// The loop below stops at the next node carrying this local name, normally the container's
		// end tag, or at EOF.
		string containerName = reader.LocalName;
		reader.Read();
		// Holds the stream from a picture child (case 13) so a later shape child (case 17) in the
		// same call can use it, which makes the order of those children matter.
		System.IO.MemoryStream pictureStream = null;
		SkipWhitespace(reader);
		while (reader.LocalName != containerName && !reader.EOF) {
			// A true value means the child reader already moved past its element, so the loop must
			// not call Read again.
			handled = false;
			if (reader.NodeType != System.Xml.XmlNodeType.Element) {
				reader.Read();
				continue;
			}
			string localName = reader.LocalName;
			int elementIndex;
			if (localName != null) {
				// The table lives in the static LookupTables, so it is built once and reused by
				// every call. Its indices 0 to 17 match the switch cases below, and a repeated key
				// would make Add throw.
				if (LookupTables.ContentElementIndices == null) {
					System.Collections.Generic.Dictionary<string, int> indices = new System.Collections.Generic.Dictionary<string, int>(18);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 0);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 1);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 2);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 3);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 4);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 5);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 6);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 7);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 8);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 9);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 10);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 11);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 12);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 13);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 14);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 15);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 16);
					indices.Add(WelriTec.BookmarkStart.ResolveString("", stringKey), 17);
					LookupTables.ContentElementIndices = indices;
				}
				// A name missing from the table leaves handled false, so Read steps into that
				// element's children and they are dispatched as if they were direct children.
				if (LookupTables.ContentElementIndices.TryGetValue(localName, out elementIndex)) {
					switch (elementIndex) {
					case 0: {
						// Inside inline structured content, the target paragraph is three owners
						// up from the collection rather than its direct owner.
						WelriTec.Documents.Paragraph paragraph = items.OwnerBase as WelriTec.Documents.Paragraph;
						if (items.Owner is WelriTec.Documents.SDTInlineContent) {
							paragraph = items.Owner.Owner.Owner as WelriTec.Documents.Paragraph;
						}
						// Paragraph properties are applied only while the collection holds nothing
						// but bookmarks and breaks. The fallback style is used only if the
						// paragraph has none and the document defines it.
						if (paragraph != null && ContainsOnlySimpleItems(items)) {
							ReadParagraphFormat(reader, paragraph.Format);
							if (string.IsNullOrEmpty(paragraph.StyleName)
								&& document.Styles.FindByName(WelriTec.BookmarkStart.ResolveString("", stringKey)) != null) {
								paragraph.ApplyStyle(WelriTec.BookmarkStart.ResolveString("", stringKey));
							}
						}
						break;
					}
					case 1: {
						RubyText rubyText = ReadNestedElement(reader, items);
						AppendParagraphItem(rubyText, items);
						break;
					}
					case 2:
						ReadElement(reader, items);
						// Clears the pending character format so the next run does not inherit it.
						characterFormat = null;
						break;
					case 3:
						ReadBookmarkStart(reader, items);
						break;
					case 4:
						ReadBookmarkEnd(reader, items);
						break;
					case 5:
						ReadPermissionStart(reader, items);
						break;
					case 6:
						ReadPermissionEnd(reader, items);
						break;
					case 7:
						ReadCommentRange(reader, items);
						break;
					case 8:
						ReadCommentEnd(reader, items);
						break;
					case 9: {
						contentState = ContentState.TextBox;
						// The revision stack is created on first use, and a Revision is pushed
						// only when the lowercased container name matches. The recursive
						// ReadContent reads this wrapper's children into the same collection,
						// leaving the reader on the wrapper's end tag for the outer Read to pass.
						if (contextStack == null) {
							contextStack = new System.Collections.Generic.Stack<Revision>();
						}
						string author = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
						System.DateTime date = ValueConverter.ParseDateTime(reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]));
						if (containerName.ToLower() == WelriTec.BookmarkStart.ResolveString("", stringKey)) {
							contextStack.Push(new Revision(Lighting.Deletion, author, date));
						}
						ReadContent(reader, items);
						if (contextStack != null && contextStack.Count > 0) {
							contextStack.Pop();
						}
						contentState = ContentState.None;
						break;
					}
					case 10: {
						// Mirrors case 9 with the Body state and an Insertion revision.
						contentState = ContentState.Body;
						if (contextStack == null) {
							contextStack = new System.Collections.Generic.Stack<Revision>();
						}
						string author = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
						System.DateTime date = ValueConverter.ParseDateTime(reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]));
						if (containerName.ToLower() == WelriTec.BookmarkStart.ResolveString("", stringKey)) {
							contextStack.Push(new Revision(Lighting.Insertion, author, date));
						}
						ReadContent(reader, items);
						if (contextStack != null && contextStack.Count > 0) {
							contextStack.Pop();
						}
						contentState = ContentState.None;
						break;
					}
					case 11:
						ReadHyperlinkField(reader, items);
						break;
					case 12:
						// ReadField reports whether it consumed the element, which decides whether
						// the loop still calls Read.
						handled = ReadField(reader, items);
						break;
					case 13: {
						// The picture reader may set pictureStream through ref, and a later shape
						// element in this container picks it up.
						WelriTec.Fields.ParagraphBase picture = ReadPicture(reader, items, ref pictureStream);
						items.Add(picture);
						characterFormat = null;
						handled = true;
						break;
					}
					case 14: {
						// The inline tag is added to the collection and the paragraph is flagged
						// before its content is read, so that content attaches to an item already
						// in place.
						WelriTec.Documents.IStructureDocument inlineTag = new WelriTec.Documents.StructureDocumentTagInline(document);
						AddParagraphItem(inlineTag as WelriTec.Fields.ParagraphBase, items);
						if (items.OwnerBase is WelriTec.Documents.Paragraph) {
							(items.OwnerBase as WelriTec.Documents.Paragraph).ContainsInlineSdt = true;
						}
						ReadInlineStructureTag(reader, inlineTag as WelriTec.Documents.StructureDocumentTagInline);
						break;
					}
					case 15:
					case 16: {
						// These elements are kept whole as a copied XML stream instead of being
						// parsed.
						System.IO.Stream nodeStream = CopyNodeToStream(reader);
						XmlParagraphItem xmlItem = new XmlParagraphItem(nodeStream, document);
						items.Add(xmlItem);
						handled = true;
						break;
					}
					case 17: {
						// The pictureStream captured earlier is passed, or null if no picture came
						// before this shape.
						WelriTec.Fields.ParagraphBase shapeItem = ReadShapeParagraph(reader, items, pictureStream, null);
						items.Add(shapeItem);
						handled = true;
						break;
					}
					}
				}
			}
			if (!handled) {
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns true for an empty collection and false at the first item that is not a
	/// BookmarkStart, BookmarkEnd or Break.
	/// </summary>
	private bool ContainsOnlySimpleItems(WelriTec.Collections.ParagraphItemCollection items) {
		bool result = true;
		foreach (WelriTec.Fields.ParagraphBase item in items) {
			if (!(item is WelriTec.BookmarkStart) && !(item is WelriTec.BookmarkEnd) && !(item is WelriTec.Break)) {
				result = false;
				break;
			}
		}
		return result;
	}

	private void ReadComment(System.Xml.XmlReader reader) {
		int stringKey = 2;
		// The id-to-comment map is created on first use so later range and reply readers can
		// resolve comments by their string id.
		if (commentsById == null) {
			commentsById = new System.Collections.Generic.Dictionary<string, WelriTec.Fields.Comment>();
		}
		WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(document);
		string id = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
		// int.Parse throws if this attribute is missing or not an integer, which aborts reading
		// the comment.
		comment.Format.CommentId = int.Parse(reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]));
		string author = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
		if (author != null) {
			comment.Format.Author = author;
		}
		string dateText = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
		System.DateTime date;
		// The date is parsed with invariant culture and adjusted to UTC. An unparsable value
		// leaves the comment's default DateTime in place.
		if (!string.IsNullOrEmpty(dateText)
			&& System.DateTime.TryParse(dateText, System.Globalization.DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.AdjustToUniversal, out date)) {
			comment.Format.DateTime = date;
		}
		string initials = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
		if (initials != null) {
			comment.Format.Initial = initials;
		}
		// The comment is registered before its body is read, and a repeated id makes Add throw.
		commentsById.Add(id, comment);
		ReadElement(reader, comment);
	}

	private void ReadDocumentPart() {
		int stringKey = 11;
		DocumentPart part = FindPackagePart(WelriTec.BookmarkStart.ResolveString("", stringKey), WelriTec.BookmarkStart.ResolveString("", stringKey));
		// A missing part, missing stream or zero-length stream ends reading silently, and the
		// comments part is then skipped too.
		if (part == null || part.GetStream() == null || part.GetStream().Length == 0L) {
			return;
		}
		// Rewinds the stream because the part may already have been read.
		part.GetStream().Position = 0L;
		System.Xml.XmlReader reader = DocumentIoHelpers.CreateXmlReader(part.GetStream());
		// partName and the namespace scope are set for the duration of the read and cleared
		// afterwards.
		partName = WelriTec.BookmarkStart.ResolveString("", stringKey);
		EnterNamespace(reader, WelriTec.BookmarkStart.ResolveString("", stringKey));
		ReadElement(reader, (WelriTec.Interface.IDocumentObject)null);
		ExitNamespace();
		partName = string.Empty;
		// Runs after the main part so the comments it refers to have been read first.
		ReadCommentsPart();
	}

	private void ReadCommentsPart() {
		int stringKey = 17;
		DocumentPart part = FindPackagePart(WelriTec.BookmarkStart.ResolveString("", stringKey), WelriTec.BookmarkStart.ResolveString("", stringKey));
		if (part == null || part.GetStream() == null || part.GetStream().Length == 0L) {
			return;
		}
		part.GetStream().Position = 0L;
		System.Xml.XmlReader reader = DocumentIoHelpers.CreateXmlReader(part.GetStream());
		partName = WelriTec.BookmarkStart.ResolveString("", stringKey);
		EnterNamespace(reader, WelriTec.BookmarkStart.ResolveString("", stringKey));
		ReadCommentReplies(reader);
		ExitNamespace();
		partName = string.Empty;
	}

	private void ReadCommentReplies(System.Xml.XmlReader reader) {
		int stringKey = 3;
		// Throws before any reading if no reader is given.
		if (reader == null) {
			throw new System.ArgumentNullException(WelriTec.BookmarkStart.ResolveString("", stringKey));
		}
		while (reader.NodeType != System.Xml.XmlNodeType.Element) {
			reader.Read();
		}
		if (reader.IsEmptyElement) {
			return;
		}
		string containerName = reader.LocalName;
		ReadNextNode(reader);
		while (reader.LocalName != containerName && !reader.EOF) {
			if (reader.NodeType == System.Xml.XmlNodeType.Element) {
				string localName = reader.LocalName;
				if (localName != null && localName == WelriTec.BookmarkStart.ResolveString("", stringKey)) {
					string commentId = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
					string parentId = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
					string doneValue = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
					// Entries with an unknown or empty comment id are ignored. The done flag comes
					// from IsKnownTableElement applied to the third attribute.
					if (!string.IsNullOrEmpty(commentId) && ResolvedComments().ContainsKey(commentId)) {
						ResolvedComments()[commentId].MarkCommentDone(IsKnownTableElement(doneValue));
						// A reply is linked only when both its own id and its parent id resolve to
						// known comments.
						if (!string.IsNullOrEmpty(parentId) && ResolvedComments().ContainsKey(parentId)) {
							WelriTec.Fields.Comment parent = ResolvedComments()[parentId];
							WelriTec.Fields.Comment reply = ResolvedComments()[commentId];
							parent.ReplyToComment(reply);
						}
					}
				}
			}
			reader.Read();
			// Each pass moves past the current node and any whitespace, so attributes are read
			// only from element nodes.
			SkipWhitespace(reader);
		}
	}

	private void ReadCommentRange(System.Xml.XmlReader reader, WelriTec.Collections.ParagraphItemCollection items) {
		int stringKey = 12;
		string idText = reader.GetAttribute(WelriTec.BookmarkStart.ResolveString("", stringKey), namespaceUris[WelriTec.BookmarkStart.ResolveString("", stringKey)]);
		// int.Parse throws on a missing or non-numeric id.
		int id = int.Parse(idText);
		WelriTec.Documents.CommentMark mark = new WelriTec.Documents.CommentMark(document, id);
		// Without an owning collection, the mark goes into the commentMarks list instead of the
		// paragraph.
		if (items == null || items.OwnerBase == null) {
			commentMarks.Add(mark);
		} else {
			items.Add(mark);
		}
		// The comment is pushed only if it is already known by its string id, so a range starting
		// before its comment was read pushes nothing.
		if (CommentsById().ContainsKey(idText)) {
			CommentStack().Push(CommentsById()[idText]);
		}
		// Only the first mark seen for an id is recorded in the current context; a repeated range
		// start keeps that first entry.
		if (!CurrentContext().ContainsComment(id)) {
			CommentEntry entry = new CommentEntry();
			entry.SetMark(mark);
			CurrentContext().AddComment(id, entry);
		}
	}
}
