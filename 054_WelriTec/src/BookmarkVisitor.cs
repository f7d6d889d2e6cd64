/*
 * Writes bookmark start and end markers through the shared context's writer while a document is
 * visited, and decides for each node whether to write anything. Both visit methods return Continue
 * on every path, so they change output only, never traversal. Each runs the same order: leave on
 * the HTML channel, record the node in the context's open-bookmark list when inside field code in
 * a table outside a comment, then apply ShouldSkip and CanWrite.
 */
using WelriTec;
using WelriTec.Documents;

class BookmarkVisitor
{
	private readonly DocumentContext2 m_writer;

	internal BookmarkVisitor(DocumentContext2 A_0)
	{
		this.m_writer = A_0;
	}

	internal WriteResult VisitBookmarkStart(BookmarkStart A_0)
	{
		if (this.m_writer.GetChannel() == Channel.Html)
		{
			return WriteResult.Continue;
		}
		// Any node recorded here also meets ShouldSkip's first test (in a table, not in a
		// comment), so it stays in the list but is not written.
		if (this.m_writer.IsInTable() && !this.m_writer.IsInComment() && this.m_writer.IsInFieldCode())
		{
			this.m_writer.GetOpenBookmarks().Add(A_0);
		}
		if (this.ShouldSkip((DocumentObject)A_0))
		{
			return WriteResult.Continue;
		}
		if (!CanWrite(A_0))
		{
			this.WriteBookmark(BookmarkStart.spr8792ad84a05ef8c3("", 9), A_0.Name);
			this.WriteBookmark(BookmarkStart.spr8792ad84a05ef8c3("", 9), A_0.Name);
		}
		else
		{
			this.WriteBookmark(BookmarkStart.spr8792ad84a05ef8c3("", 9), A_0.Name);
		}
		return WriteResult.Continue;
	}

	internal WriteResult VisitBookmarkEnd(BookmarkEnd A_0)
	{
		if (this.m_writer.GetChannel() == Channel.Html)
		{
			return WriteResult.Continue;
		}
		if (this.m_writer.IsInTable() && !this.m_writer.IsInComment() && this.m_writer.IsInFieldCode())
		{
			this.m_writer.GetOpenBookmarks().Add(A_0);
		}
		if (this.ShouldSkip((DocumentObject)A_0))
		{
			return WriteResult.Continue;
		}
		if (!CanWrite(A_0))
		{
			return WriteResult.Continue;
		}
		if (this.HasOpenStart(A_0))
		{
			this.WriteBookmark(BookmarkStart.spr8792ad84a05ef8c3("", 12), A_0.Name);
		}
		else
		{
			this.WriteBookmark(BookmarkStart.spr8792ad84a05ef8c3("", 12), A_0.Name);
		}
		return WriteResult.Continue;
	}

	/// <summary>
	/// Emits one marker: a signature element with the given tag, the bookmark name as a key-value
	/// pair, then the closing element.
	/// </summary>
	private void WriteBookmark(string A_0, string A_1)
	{
		this.m_writer.GetWriter().WriteSignature(A_0);
		this.m_writer.GetWriter().WriteKeyValue(BookmarkStart.spr8792ad84a05ef8c3("", 7), A_1);
		this.m_writer.GetWriter().CloseElement(BookmarkStart.spr8792ad84a05ef8c3("", 7));
	}

	/// <summary>
	/// Returns true to suppress output; the tests run in order, so a table outside comments, the
	/// Text channel and field code all win over visibility, and a hidden object outside those cases
	/// is written even inside a shape.
	/// </summary>
	private bool ShouldSkip(DocumentObject A_0)
	{
		if (this.m_writer.IsInTable() && !this.m_writer.IsInComment())
		{
			return true;
		}
		if (this.m_writer.GetChannel() == Channel.Text)
		{
			return true;
		}
		if (this.m_writer.IsInFieldCode())
		{
			return true;
		}
		if (DocumentContext2.IsHidden(A_0))
		{
			return false;
		}
		return this.m_writer.IsInShape();
	}

	private static bool CanWrite(BookmarkStart A_0)
	{
		return true;
	}

	private static bool CanWrite(BookmarkEnd A_0)
	{
		// Only ends in a table cell are checked: they pass when the document's Bookmarks
		// collection has an entry with the same name.
		if (A_0.ParentObject is Paragraph)
		{
			Paragraph paragraph = (Paragraph)A_0.ParentObject;
			if (paragraph.IsInCell)
			{
				return ((TableCell)paragraph.OwnerTextBody).Document.Bookmarks[A_0.Name] != null;
			}
		}
		return true;
	}

	private bool HasOpenStart(BookmarkEnd A_0)
	{
		// Matches by exact name against start entries only; end entries in the list are passed
		// over.
		foreach (object obj in this.m_writer.GetOpenBookmarks())
		{
			if (obj is BookmarkStart)
			{
				if ((obj as BookmarkStart).Name == A_0.Name)
				{
					return true;
				}
			}
		}
		return false;
	}

	private bool HasOpenEnd(BookmarkStart A_0)
	{
		foreach (object obj in this.m_writer.GetOpenBookmarks())
		{
			if (obj is BookmarkEnd)
			{
				if ((obj as BookmarkEnd).Name == A_0.Name)
				{
					return true;
				}
			}
		}
		return false;
	}
}
