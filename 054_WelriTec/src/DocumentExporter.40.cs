internal partial class DocumentExporter : System.IDisposable {
    internal void WriteBookmark(WelriTec.BookmarkStart bookmark)
	{
			// A repeated name gets the new number in place of its earlier one, so the last
			// bookmark with that name decides its id; the id is added to ShapeIds only when both
			// column bounds are non-negative, e.g. ColumnFirst 0 and ColumnLast 2 add it,
			// ColumnFirst -1 does not.
			string name = bookmark.Name;
			int id = this.NextListNumber();
			if (this.bookmarkIds.ContainsKey(name))
			{
				this.bookmarkIds[name] = id;
			}
			else
			{
				this.bookmarkIds.Add(name, id);
			}
			if (bookmark.ColumnFirst >= 0 && bookmark.ColumnLast >= 0)
			{
				this.ShapeIds.Add(id);
			}
			this.writer.ᜂ("w", "name", this.namespaceMap["w"]);
			// A negative column value is left out of the output entirely.
			if (bookmark.ColumnFirst >= 0)
			{
				this.writer.ᜀ("w", "name", this.namespaceMap["w"], bookmark.ColumnFirst.ToString());
			}
			if (bookmark.ColumnLast >= 0)
			{
				this.writer.ᜀ("w", "name", this.namespaceMap["w"], bookmark.ColumnLast.ToString());
			}
			this.writer.ᜀ("w", "name", this.namespaceMap["w"], id.ToString());
			this.writer.ᜀ("w", "name", this.namespaceMap["w"], name);
			this.writer.ᜁ();
    }

    /// <summary>
    /// Passing a null range means no character format is written for this break.
    /// </summary>
    private void WriteBreak(WelriTec.Documents.BreakType breakType)
	{
			   this.WriteBreakRun(null, breakType, WelriTec.Documents.LineBreakClear.None);
	}

	/// <summary>
	/// Column and page breaks are checked before clearType, so a clear setting only affects other
	/// break types; a line break with clear None writes nothing between the two nested writer
	/// calls.
	/// </summary>
	private void WriteBreakRun(WelriTec.Fields.TextRange textRange, WelriTec.Documents.BreakType breakType, WelriTec.Documents.LineBreakClear clearType)
	{
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			// Character formatting is taken from the range only for line breaks, and only when a
			// range exists.
			if (textRange != null && breakType == WelriTec.Documents.BreakType.LineBreak)
			{
                this.WriteCharacterFormat2(textRange.CharacterFormat);
			}
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			if (breakType == WelriTec.Documents.BreakType.ColumnBreak)
			{
				this.writer.ᜁ("w", this.namespaceMap["w"], "cr");
			}
			else if (breakType == WelriTec.Documents.BreakType.PageBreak)
			{
				this.writer.ᜁ("w", this.namespaceMap["w"], "br");
			}
			else if (clearType != WelriTec.Documents.LineBreakClear.None)
			{
				this.writer.ᜁ("w", this.namespaceMap["w"], this.LineBreakClearName(clearType));
			}
			this.writer.ᜁ();
			this.writer.ᜁ();
    }

    private void WriteBreakElement(WelriTec.Break breakItem)
	{
			// A carriage-return break writes only the two nested writer calls and ignores its
			// break and clear types.
			if (breakItem.IsCrBreak)
			{
				this.writer.ᜃ("w", this.namespaceMap["w"]);
				this.writer.ᜃ("w", this.namespaceMap["w"]);
				this.writer.ᜁ();
				this.writer.ᜁ();
                return;
			}
			this.WriteBreakRun(breakItem.TextRange, breakItem.BreakType, breakItem.ClearType);
    }

    /// <summary>
    /// Turns a paragraph's page-break-after flag into an explicit Break item: it goes at the start
    /// of the next paragraph if there is one, otherwise into a new paragraph inserted right after
    /// this one; a paragraph with no owner is left unchanged, flag included.
    /// </summary>
    private void WritePageBreakParagraph(WelriTec.Documents.Paragraph paragraph)
	{
		if (paragraph.Owner == null)
		{
			return;
		}
		// The flag is cleared so the break is carried only by the inserted Break item.
		paragraph.Format.PageBreakAfter = false;
		if (paragraph.NextSibling is WelriTec.Documents.Paragraph)
		{
			((WelriTec.Documents.Paragraph)paragraph.NextSibling).Items.Insert(0, new WelriTec.Break(paragraph.Document, WelriTec.Documents.BreakType.PageBreak));
			return;
		}
		int index = paragraph.alv();
		WelriTec.Documents.Paragraph breakParagraph = new WelriTec.Documents.Paragraph(paragraph.Document);
		breakParagraph.AppendBreak(WelriTec.Documents.BreakType.PageBreak);
		breakParagraph.AppendText(string.Empty);
		WelriTec.Interface.ICompositeObject compositeObject = paragraph.Owner as WelriTec.Interface.ICompositeObject;
		// With 3 children, index 2 is the last position and the new paragraph is appended; index 0
		// inserts it at position 1.
		if (compositeObject.ChildObjects.Count == index + 1)
		{
            compositeObject.ChildObjects.Add(breakParagraph);
		}
		else
		{
            compositeObject.ChildObjects.Insert(index + 1, breakParagraph);
		}
    }

    /// <summary>
    /// Reuses the id already mapped to the comment's CommentId when commentIds has one, otherwise
    /// takes a fresh NextRevision number; registering the comment in Comments() is what lets
    /// WriteCommentsPart emit it later.
    /// </summary>
    private void WriteComment(WelriTec.Fields.Comment comment)
	{
			string id = null;
			if (this.commentIds != null && this.commentIds.ContainsKey(comment.Format.CommentId))
			{
				id = this.commentIds[comment.Format.CommentId];
			}
			else
			{
				id = this.NextRevision().ToString();
			}
			this.Comments().Add(id, comment);
			this.commentsAdded = true;
			if (comment.AppendItems)
			{
				this.WriteCommentBody(comment, id);
			}
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			this.writer.ᜁ("w", this.namespaceMap["w"], id);
			this.writer.ᜁ();
			this.writer.ᜁ();
    }

    /// <summary>
    /// With a BodyPart the body regions are written between the start and end markers and the owner
    /// paragraph's format is applied; otherwise the comment's own items are written between the
    /// markers, and nothing is written when there are none.
    /// </summary>
    private void WriteCommentBody(WelriTec.Fields.Comment comment, string id)
	{
			if (comment.BodyPart != null)
			{
				this.writer.ᜁ();
				this.WriteCommentStartMarker(id);
				this.WriteBodyRegions(comment.BodyPart.BodyItems, false);
				this.WriteCommentEndMarker(id);
				this.writer.ᜃ("w", this.namespaceMap["w"]);
				this.writer.ᜃ("w", this.namespaceMap["w"]);
				this.ApplyParagraphFormat(comment.OwnerParagraph.Format, comment.OwnerParagraph);
				this.writer.ᜁ();
				return;
			}
			if (comment.Items.Count > 0)
			{
				this.WriteCommentStartMarker(id);
				this.WriteParagraphItems(comment.Items);
				this.WriteCommentEndMarker(id);
			}
    }

    private void WriteCommentStartMarker(string id)
	{
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			this.writer.ᜁ("w", this.namespaceMap["w"], id);
			this.writer.ᜁ();
    }

    private void WriteCommentEndMarker(string id)
	{
			this.writer.ᜃ("w", this.namespaceMap["w"]);
			this.writer.ᜁ("w", this.namespaceMap["w"], id);
			this.writer.ᜁ();
    }

    /// <summary>
    /// Replaces the shared namespaceMap and writer fields with ones for the comments part, writing
    /// into a memory stream, so it must run after the body has filled Comments(); the buffered
    /// stream is then added to the archive.
    /// </summary>
    private void WriteCommentsPart()
	{
			System.IO.MemoryStream memoryStream = new System.IO.MemoryStream();
			this.namespaceMap = this.document.DocxNameSpace.ᜃ()["comments"];
			this.writer = this.CreateWriter(memoryStream);
			this.writer.ᜂ("w", "comments", this.namespaceMap["w"]);
			this.writer.ᜀ("w", "wpc", null, this.namespaceMap["wpc"]);
			this.writer.ᜀ("w", "mc", null, this.namespaceMap["mc"]);
			this.writer.ᜀ("w", "o", null, this.namespaceMap["o"]);
			this.writer.ᜀ("w", "r", null, this.namespaceMap["r"]);
			this.writer.ᜀ("w", "m", null, this.namespaceMap["m"]);
			this.writer.ᜀ("w", "v", null, this.namespaceMap["v"]);
			this.writer.ᜀ("w", "wp14", null, this.namespaceMap["wp14"]);
			this.writer.ᜀ("w", "w10", null, this.namespaceMap["w10"]);
			this.writer.ᜀ("w", "w14", null, this.namespaceMap["w14"]);
			this.writer.ᜀ("w", "w15", null, this.namespaceMap["w15"]);
			this.writer.ᜀ("w", "wpg", null, this.namespaceMap["wpg"]);
			// hasPendingComment is set only when document.ᝑ() returns 15 or more, and is reset
			// after the loop.
			if (this.document.ᝑ() >= 15)
			{
				this.writer.ᜀ("w", "ignorable", null, this.namespaceMap["ignorable"]);
				this.hasPendingComment = true;
			}
			foreach (string current in this.Comments().Keys)
			{
                WelriTec.Fields.Comment comment = this.Comments()[current];
                // currentComment stays set while each comment's properties are written and is
                // cleared once all are done.
                this.currentComment = comment;
                this.WriteCommentProperties(comment, current);
			}
			this.hasPendingComment = false;
			this.currentComment = null;
			this.writer.ᜁ();
            this.writer.ᜅ();
			this.archive.ᜁ(WelriTec.BookmarkStart.b("", 17), memoryStream, false, System.IO.FileAttributes.Archive);
    }

    internal void WriteCommentProperties(WelriTec.Fields.Comment comment, string id)
	{
			this.writer.ᜂ("w", "comment", this.namespaceMap["w"]);
			this.writer.ᜀ("w", "id", this.namespaceMap["w"], id);
			this.writer.ᜀ("w", "author", this.namespaceMap["w"], comment.Format.Author);
			// The date is written as two-digit month, two-digit day and four-digit year, followed
			// by a hyphen.
			this.writer.ᜀ("w", "date", this.namespaceMap["w"], comment.Format.DateTime.ToString("MMddyyyy") + "-");
			this.writer.ᜀ("w", "initials", this.namespaceMap["w"], comment.Format.Initial);
			for (int i = 0; i < comment.Body.Items.Count; i++)
			{
				this.WriteBodyRegion(comment.Body.Items[i], true);
			}
			this.writer.ᜁ();
    }

    /// <summary>
    /// A start mark always gets a fresh revision number, stored in FootnoteTexts under the
    /// CommentId, with the CommentId also added to ThreadIdCache.IdList(); an end mark looks its id
    /// up in commentIds instead and writes nothing when the map is null or lacks the CommentId.
    /// </summary>
    private void WriteCommentMark(WelriTec.Documents.CommentMark mark)
	{
			string text = null;
			if (mark.Type == WelriTec.Documents.CommentMarkType.CommentStart)
			{
				ThreadIdCache.IdList().Add(mark.CommentId);
				text = (this.NextRevision()).ToString();
				this.FootnoteTexts().Add(mark.CommentId, text);
				this.WriteCommentStartMarker(text);
                return;
			}
			if (this.commentIds != null && this.commentIds.ContainsKey(mark.CommentId))
			{
				text = this.commentIds[mark.CommentId];
				this.WriteCommentEndMarker(text);
			}
    }
}
