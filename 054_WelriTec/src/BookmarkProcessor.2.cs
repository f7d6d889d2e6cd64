/*
 * Writes bookmark start and end nodes as XML elements on the context's output writer while a
 * document is visited. Both handlers ignore nodes in comment content and add the node to the
 * context's pending list when output is buffered but not flushing and a run is open. ShouldSkip
 * then decides whether anything is written. WriteBookmark opens an element, adds one attribute
 * that carries the bookmark name, and closes the element.
 */
using WelriTec;
using WelriTec.Documents;

internal class BookmarkProcessor
{
	private readonly DocumentContext2 context;

	internal BookmarkProcessor(DocumentContext2 A_0)
	{
		context = A_0;
	}

	internal VisitResult ProcessBookmarkStart(BookmarkStart A_0)
	{
		if (context.CurrentContentKind() == ContentKind3.Comment)
		{
			return VisitResult.Continue;
		}
		// The node is recorded before the skip check, so a node held back during buffering still
		// reaches the pending list, where later name matching can find it.
		if (context.IsBuffering() && !context.IsFlushing() && context.IsInRun())
		{
			context.PendingBookmarks().Add(A_0);
		}
		if (ShouldSkip(A_0))
		{
			return VisitResult.Continue;
		}
		if (CanWrite(A_0))
		{
			WriteBookmark(BookmarkStart.b("", 2), A_0.Name);
		}
		else
		{
			WriteBookmark(BookmarkStart.b("", 2), A_0.Name);
			WriteBookmark(BookmarkStart.b("", 2), A_0.Name);
		}
		return VisitResult.Continue;
	}

	internal VisitResult ProcessBookmarkEnd(BookmarkEnd A_0)
	{
		if (context.CurrentContentKind() == ContentKind3.Comment)
		{
			return VisitResult.Continue;
		}
		if (context.IsBuffering() && !context.IsFlushing() && context.IsInRun())
		{
			context.PendingBookmarks().Add(A_0);
		}
		if (ShouldSkip(A_0))
		{
			return VisitResult.Continue;
		}
		if (!CanWrite(A_0))
		{
			return VisitResult.Continue;
		}
		// HasMatchingStart looks in the pending list, so an end whose start was held back in the
		// same buffer gets an extra element written first.
		if (HasMatchingStart(A_0))
		{
			WriteBookmark(BookmarkStart.b("", 19), A_0.Name);
		}
		WriteBookmark(BookmarkStart.b("", 19), A_0.Name);
		return VisitResult.Continue;
	}

	private void WriteBookmark(string A_0, string A_1)
	{
		context.XmlOutput().WriteStartElement(A_0);
		context.XmlOutput().WriteAttribute(BookmarkStart.b("", 19), A_1);
		context.XmlOutput().WriteEndElement(BookmarkStart.b("", 19));
	}

	/// <summary>
	/// The checks run in order: buffering without flushing, text box content, or an open run each
	/// suppress output; otherwise a node inside a field is written, and any other node is written
	/// only when no paragraph is open.
	/// </summary>
	private bool ShouldSkip(DocumentObject A_0)
	{
		if (context.IsBuffering() && !context.IsFlushing())
		{
			return true;
		}
		if (context.CurrentContentKind() == ContentKind3.TextBox)
		{
			return true;
		}
		if (context.IsInRun())
		{
			return true;
		}
		if (DocumentContext2.IsInsideField(A_0))
		{
			return false;
		}
		return context.IsParagraphOpen();
	}

	private static bool CanWrite(BookmarkStart A_0)
	{
		return true;
	}

	/// <summary>
	/// An end in a table cell paragraph is written only if the cell's document has a bookmark with
	/// that name; an end with no paragraph parent, or outside a cell, always passes.
	/// </summary>
	private static bool CanWrite(BookmarkEnd A_0)
	{
		Paragraph paragraph = A_0.ParentObject as Paragraph;
		if (paragraph == null || !paragraph.IsInCell)
		{
			return true;
		}
		return ((TableCell)paragraph.OwnerTextBody).Document.Bookmarks[A_0.Name] != null;
	}

	/// <summary>
	/// Linear scan of the pending list, comparing names with string equality, so the match is
	/// case-sensitive.
	/// </summary>
	private bool HasMatchingStart(BookmarkEnd A_0)
	{
		foreach (object item in context.PendingBookmarks())
		{
			if (item is BookmarkStart && (item as BookmarkStart).Name == A_0.Name)
			{
				return true;
			}
		}
		return false;
	}

	private bool HasMatchingEnd(BookmarkStart A_0)
	{
		foreach (object item in context.PendingBookmarks())
		{
			if (item is BookmarkEnd && (item as BookmarkEnd).Name == A_0.Name)
			{
				return true;
			}
		}
		return false;
	}
}
