/*
 * Reads paragraph content and comment data from XML package parts into the document model.
 * ReadMainPart opens a reader over one part's stream, sets bookmarkPrefix and a namespace scope,
 * and reads the document content; ReadSupportPart then repeats that setup for a second part and
 * hands it to ReadCommentReplies. ReadParagraphItems walks one container element's children and
 * dispatches each known local name through a name-to-index table that is built once and shared.
 * For tracked deletions and insertions it recurses, holding state in the shared trackChangeType
 * and revisionStack fields. ReadComment registers comments by string id, and ReadCommentRange
 * places comment marks and opens comment ranges.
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
using WelriTec.Fields;

internal partial class sprἱ
	: IDisposable
{
	#region Methods (7) 

	// Private Methods (7) 

	private void ReadParagraphItems(XmlReader reader, ParagraphItemCollection items)
	{
		// When a case sets handled, the loop does not read another node afterwards; otherwise the
		// loop advances one node itself.
		bool handled = false;
		string parentName = default(string);
		MemoryStream shapeStream = default(MemoryStream);
		Paragraph paragraph = default(Paragraph);
		string author = default(string);
		DateTime date = default(DateTime);
		StructureDocumentTagInline sdt = default(StructureDocumentTagInline);
		string name = default(string);
		int index = default(int);
		int key = 3;

		// Skips whitespace and other non-element nodes so the reader rests on the container
		// element.
		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		// An empty container has no children and no end tag, so scanning on would run into sibling
		// content.
		if (reader.IsEmptyElement)
		{
			return;
		}

		// The loop below stops at the first later node with this local name, which is normally the
		// container's end tag.
		parentName = reader.LocalName;
		reader.Read();
		shapeStream = null;
		SkipToElement(reader);

		while (reader.LocalName != parentName && !reader.EOF)
		{
			handled = false;
			if (reader.NodeType != XmlNodeType.Element)
			{
				reader.Read();
				continue;
			}

			name = reader.LocalName;
			if (name != null)
			{
				// The table is filled on the first call only and then reused; its 18 keys map to
				// the case indices 0 through 17.
				if (KeywordTables.TokenTable056 == null)
				{
					Dictionary<string, int> table = new Dictionary<string, int>(18);
					table.Add(BookmarkStart.b("ج<ₐ᧡⥣楥", key), 0);
					table.Add(BookmarkStart.b("ج<ₐ᧡⥣楥㪭⼯ₐ✠", key), 1);
					table.Add(BookmarkStart.b("⨬=₊⼛ぽ⑰", key), 2);
					table.Add(BookmarkStart.b("⨬=₊⼛ぽ⸬。", key), 3);
					table.Add(BookmarkStart.b("ࠬ⽳℠✬⼯⤬ⰱ⚣⼡", key), 4);
					table.Add(BookmarkStart.b("ࠬ⽳℠✬⼯⤬ⰱ⚣⼡⠮➫ℳぬ⨤㼰✰㬬ⴰ⪯⼰坥楴獯≮が敤楬", key), 5);
					table.Add(BookmarkStart.b("Ἤࡰⴱ ", key), 6);
					table.Add(BookmarkStart.b("Ἤࡰⴱ ◠╮♨╪╨╪ぬㄯ⤧", key), 7);
					table.Add(BookmarkStart.b("Ἤࡰⴱ 琠", key), 8);
					table.Add(BookmarkStart.b("Ἤࡰⴱ 琠∠", key), 9);
					table.Add(BookmarkStart.b("࠮㼧℮渠㼯⭬ ⁣", key), 10);
					table.Add(BookmarkStart.b("Ἤࡰⴱ", key), 11);
					table.Add(BookmarkStart.b("㼧℮渠㼯⭬", key), 12);
					table.Add(BookmarkStart.b("㼧℮渠㼯⭬ ぬⰤ", key), 13);
					table.Add(BookmarkStart.b("㼧℮渠㼯⭬ ぬⰤⰠ", key), 14);
					table.Add(BookmarkStart.b("㼧℮渠㼯⭬ ぬⰤⰠ㄰", key), 15);
					table.Add(BookmarkStart.b("㼧℮渠㼯⭬ ぬⰤⰠ㄰⼰", key), 16);
					table.Add(BookmarkStart.b("⬮⼯㼯⭬ ぬⰤⰠ", key), 17);
					KeywordTables.TokenTable056 = table;
				}

				// Names not in the table fall through with handled still false, so the loop steps
				// past them one node at a time.
				if (KeywordTables.TokenTable056.TryGetValue(name, out index))
				{
					switch (index)
					{
						case 0:
							// Properties are applied only while the owning paragraph holds nothing
							// but bookmark starts, bookmark ends and breaks. Inside inline SDT
							// content, that paragraph sits three Owner levels up.
							paragraph = items.OwnerBase as Paragraph;
							if (items.Owner is SDTInlineContent)
							{
								paragraph = items.Owner.Owner.Owner as Paragraph;
							}
							if (paragraph != null && IsMarkerOnly(items))
							{
								ReadParagraphProperties(reader, paragraph.Format);
								if ((paragraph.StyleName == null || paragraph.StyleName == string.Empty)
									&& document.Styles.FindByName(BookmarkStart.b("", key)) != null)
								{
									paragraph.ApplyStyle(BookmarkStart.b("", key));
								}
							}
							break;
						case 1:
							ContentSpan span = ᜇ(reader, items);
							AddItem((ParagraphBase)span, items);
							break;
						case 2:
							ᜈ(reader, items);
							characterFormat = null;
							break;
						case 3:
							ᜋ(reader, items);
							break;
						case 4:
							ᜌ(reader, items);
							break;
						case 5:
							ᜊ(reader, items);
							break;
						case 6:
							ᜉ(reader, items);
							break;
						case 7:
							ReadCommentRange(reader, items);
							break;
						case 8:
							ReadCommentEnd(reader, items);
							break;
						case 9:
							// trackChangeType stays IsDelete only while the recursive call reads
							// this wrapper's children, and is reset to None once that call
							// returns.
							trackChangeType = TrackChangeType.IsDelete;
							if (revisionStack == null)
							{
								revisionStack = new Stack<RevisionMark>();
							}
							// The author comes straight from an attribute, and the date goes
							// through sprẬ.ParseInvariantDateTime before being stored in the
							// revision mark.
							author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
							date = sprẬ.ParseInvariantDateTime(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
							if (parentName.ToLower() == BookmarkStart.b("", key))
							{
								revisionStack.Push(new RevisionMark(EditRevisionType.Deletion, author, date));
							}
							// The recursion reads the wrapper's children into the same items
							// collection, so they land inline beside their siblings rather than in
							// a nested object.
							ReadParagraphItems(reader, items);
							if (revisionStack != null && revisionStack.Count > 0)
							{
								revisionStack.Pop();
							}
							trackChangeType = TrackChangeType.None;
							break;
						case 10:
							// Mirrors the deletion case, but with IsInsert and an Insertion
							// revision mark.
							trackChangeType = TrackChangeType.IsInsert;
							if (revisionStack == null)
							{
								revisionStack = new Stack<RevisionMark>();
							}
							author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
							date = sprẬ.ParseInvariantDateTime(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]));
							if (parentName.ToLower() == BookmarkStart.b("", key))
							{
								revisionStack.Push(new RevisionMark(EditRevisionType.Insertion, author, date));
							}
							ReadParagraphItems(reader, items);
							if (revisionStack != null && revisionStack.Count > 0)
							{
								revisionStack.Pop();
							}
							trackChangeType = TrackChangeType.None;
							break;
						case 11:
							ReadHyperlinkField(reader, items);
							break;
						case 12:
							// The returned bool becomes handled, so the loop reads an extra node
							// only when it returns false.
							handled = ᜍ(reader, items);
							break;
						case 13:
							// shapeStream is passed by ref and kept across iterations. The
							// ReadParagraph case later receives it, so that element can use a
							// stream left by an earlier shape in the same container.
							ParagraphBase shape = ParseShape(reader, items, ref shapeStream);
							items.Add(shape);
							characterFormat = null;
							handled = true;
							break;
						case 14:
							// The inline SDT is appended and its paragraph flagged before
							// ReadInlineSdt fills the tag from the reader.
							sdt = new StructureDocumentTagInline(document);
							AppendItem(sdt, items);
							if (items.OwnerBase is Paragraph)
							{
								((Paragraph)items.OwnerBase).kqv = true;
							}
							ReadInlineSdt(reader, sdt);
							break;
						case 15:
						case 16:
							// Both names are kept as a raw copy of the whole node wrapped in a
							// ShapeParagraph; handled stops the loop from reading one more node.
							Stream nodeStream = CopyNodeToStream(reader);
							ShapeParagraph shapeParagraph = new ShapeParagraph(nodeStream, document);
							items.Add(shapeParagraph);
							handled = true;
							break;
						case 17:
							ParagraphBase item = ReadParagraph(reader, items, shapeStream, null);
							items.Add(item);
							handled = true;
							break;
					}
				}
			}

			if (!handled)
			{
				reader.Read();
			}
		}
	}

	/// <summary>
	/// Returns true when every item is a BookmarkStart, BookmarkEnd or Break, and also for an empty
	/// collection. It stops at the first other item, and the finally block disposes the enumerator
	/// if it is disposable.
	/// </summary>
	private bool IsMarkerOnly(ParagraphItemCollection items)
	{
		ParagraphBase item = default(ParagraphBase);
		bool result = true;
		IEnumerator enumerator = default(IEnumerator);
		IDisposable disposable = default(IDisposable);
		enumerator = items.GetEnumerator();

		try
		{
			while (enumerator.MoveNext())
			{
				item = (ParagraphBase)enumerator.Current;
				if (item is BookmarkStart)
				{
					continue;
				}
				if (item is BookmarkEnd)
				{
					continue;
				}
				if (item is Break)
				{
					continue;
				}
				result = false;
				break;
			}
		}
		finally
		{
			disposable = enumerator as IDisposable;
			if (disposable != null)
			{
				disposable.Dispose();
			}
		}

		return result;
	}

	/// <summary>
	/// Creates a Comment, fills its id, author, date and initial from attributes, registers it,
	/// then reads its body with ReadDocumentContent. int.Parse throws if the numeric id attribute
	/// is missing or not a number. The date is set only when it parses under the invariant culture,
	/// and AdjustToUniversal converts it to UTC.
	/// </summary>
	private void ReadComment(XmlReader reader)
	{
		Comment comment = default(Comment);
		string id = default(string);
		string author = default(string);
		string dateText = default(string);
		DateTime date = default(DateTime);
		string initial = default(string);
		int key = 8;

		if (comments == null)
		{
			comments = new Dictionary<string, Comment>();
		}

		comment = new Comment(document);
		id = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("ै᠌㈍㜏㠑㬓㼕㼕䘗", key)]);
		comment.Format.CommentId = int.Parse(reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("ै᠌☍⠏㬑", key)]));
		author = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("ै᠌㈍㌏㬑", key)]);
		if (author != null)
		{
			comment.Format.Author = author;
		}

		dateText = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("ै᠌㜍㬏㴑㄰", key)]);
		if (!string.IsNullOrEmpty(dateText)
			&& DateTime.TryParse(dateText, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.AdjustToUniversal, out date))
		{
			comment.Format.DateTime = date;
		}

		initial = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("ै᠌㈍㘏⨑", key)]);
		if (initial != null)
		{
			comment.Format.Initial = initial;
		}

		// Dictionary.Add throws on a duplicate id. The comment is registered before its body is
		// read.
		comments.Add(id, comment);
		ReadDocumentContent(reader, comment);
	}

	/// <summary>
	/// Returns without reading when the part is missing or its stream is null or empty.
	/// </summary>
	private void ReadMainPart()
	{
		PackagePart part = default(PackagePart);
		XmlReader reader = default(XmlReader);
		int key = 18;

		part = FindPart(BookmarkStart.b("ै᠌㈍㜏㠑㬓㼕㼕䘗", key), BookmarkStart.b("ै᠌☍⠏㬑", key));
		if (part == null)
		{
			return;
		}
		if (part.ᜆ() == null)
		{
			return;
		}
		if (part.ᜆ().Length == 0)
		{
			return;
		}

		// Rewinding makes parsing start at the stream's beginning, whatever reads came before.
		part.ᜆ().Position = 0L;
		reader = XmlReaderFactory.ᜀ(part.ᜆ());
		bookmarkPrefix = BookmarkStart.b("ै᠌ऍ㜏我ⴓ帕唗䄙䈛㈝䌟猡⠣⤥⨧⸩㘫婭㐯㔱㠳㄰", key);
		EnterNamespace(reader, BookmarkStart.b("ै᠌ऍ㜏我ⴓ帕唗", key));
		// A null owner is passed here, whereas ReadComment passes its Comment.
		ReadDocumentContent(reader, null);
		PopNamespace();
		bookmarkPrefix = string.Empty;
		// This runs only when the main part was actually read, since every early return above
		// skips it.
		ReadSupportPart();
	}

	private void ReadSupportPart()
	{
		PackagePart part = default(PackagePart);
		XmlReader reader = default(XmlReader);
		int key = 16;

		part = FindPart(BookmarkStart.b("ै᠌㈍㜏㠑㬓㼕㼕䘗", key), BookmarkStart.b("ै᠌㈍㜏㠑㬓㼕㼕䘗", key));
		if (part == null)
		{
			return;
		}
		if (part.ᜆ() == null)
		{
			return;
		}
		if (part.ᜆ().Length == 0)
		{
			return;
		}

		part.ᜆ().Position = 0L;
		reader = XmlReaderFactory.ᜀ(part.ᜆ());
		bookmarkPrefix = BookmarkStart.b("ै᠌ऍ㜏我ⴓ帕唗䄙䈛㈝䌟猡⠣⤥⨧⸩㘫婭㐯㔱㠳㄰", key);
		EnterNamespace(reader, BookmarkStart.b("ै᠌ऍ㜏我ⴓ帕唗", key));
		ReadCommentReplies(reader);
		PopNamespace();
		bookmarkPrefix = string.Empty;
	}

	/// <summary>
	/// A null reader throws ArgumentNullException. Each matching element marks the comment with
	/// that id as done, based on IsTableElementName(done), and makes it a reply of the comment
	/// named by parentId when both are known. Elements with unknown or empty ids are ignored.
	/// </summary>
	private void ReadCommentReplies(XmlReader reader)
	{
		string parentName = default(string);
		string id = default(string);
		string parentId = default(string);
		string done = default(string);
		Comment parent = default(Comment);
		Comment reply = default(Comment);
		int key = 5;

		if (reader == null)
		{
			throw new ArgumentNullException(BookmarkStart.b("ॆᠠआ㜠⨢⨤Ɦ⠨㠪㴬㬮䴰⼲㸴㴶㰸䜺紼竾║㱪ἨⴤⰦⰨ㼪㰬㬮⁰", key));
		}

		while (reader.NodeType != XmlNodeType.Element)
		{
			reader.Read();
		}

		if (reader.IsEmptyElement)
		{
			return;
		}

		parentName = reader.LocalName;
		AdvanceToNextNode(reader);

		while (reader.LocalName != parentName && !reader.EOF)
		{
			if (reader.NodeType == XmlNodeType.Element && reader.LocalName == BookmarkStart.b("", key))
			{
				id = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				parentId = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				done = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
				if (!string.IsNullOrEmpty(id) && CommentsById().ContainsKey(id))
				{
					CommentsById()[id].MarkCommentDone(IsTableElementName(done));
					if (!string.IsNullOrEmpty(parentId) && CommentsById().ContainsKey(parentId))
					{
						parent = CommentsById()[parentId];
						reply = CommentsById()[id];
						parent.ReplyToComment(reply);
					}
				}
			}

			// Reading one node and then skipping to the next element keeps the loop on element
			// nodes between checks.
			reader.Read();
			SkipToElement(reader);
		}
	}

	/// <summary>
	/// int.Parse throws when the id attribute is absent or not numeric.
	/// </summary>
	private void ReadCommentRange(XmlReader reader, ParagraphItemCollection items)
	{
		string id = default(string);
		int commentId = default(int);
		CommentMark mark = default(CommentMark);
		CommentRange range = default(CommentRange);
		int key = 0;

		id = reader.GetAttribute(BookmarkStart.b("", key), namespaceUris[BookmarkStart.b("", key)]);
		commentId = int.Parse(id);
		mark = new CommentMark(document, commentId);

		// With no collection or no owner, the mark is held in commentMarks instead of being placed
		// in a paragraph.
		if (items == null || items.OwnerBase == null)
		{
			commentMarks.Add(mark);
		}
		else
		{
			items.Add(mark);
		}

		// Only comments already registered are pushed onto the open-comment stack; other ids still
		// get a mark.
		if (Comments().ContainsKey(id))
		{
			OpenComments().Push(Comments()[id]);
		}

		// A new CommentRange is built around this mark only when Context().ᜁ(commentId) returns
		// false. It is then passed, with the id, to the two-argument ᜁ.
		if (!Context().ᜁ(commentId))
		{
			range = new CommentRange();
			range.ᜀ(mark);
			Context().ᜁ(commentId, range);
		}
	}
	#endregion Methods 
}
