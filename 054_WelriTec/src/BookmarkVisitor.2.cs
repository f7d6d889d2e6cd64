/*
 * Writes bookmark start and end markers into OpenDocument output when a visitor calls Visit for
 * each BookmarkStart and BookmarkEnd. Both Visit methods return Continue on every path and do
 * nothing while afbw() is the MathML stage. They record the node in the afcv() list when afcx()
 * and afbu() hold and afci() does not. ShouldSkip then decides whether anything is written, and
 * WriteBookmarkElement emits each element through afbs(). For an end, HasPendingStart looks up
 * that recorded list by name to choose between writing two elements or one.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;

internal class BookmarkVisitor
{
	private readonly DocumentContext context;

	internal BookmarkVisitor(DocumentContext context)
	{
		this.context = context;
	}

	internal VisitorAction Visit(BookmarkStart bookmarkStart)
	{
		if (this.context.afbw() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		// A node recorded here is always skipped just below, because ShouldSkip returns true under
		// the same afcx()/afci() test; it is kept only so a later end can be matched by name.
		if (this.context.afcx() && !this.context.afci() && this.context.afbu())
		{
			this.context.afcv().Add(bookmarkStart);
		}
		if (this.ShouldSkip(bookmarkStart))
		{
			return VisitorAction.Continue;
		}
		if (CanWrite(bookmarkStart))
		{
			this.WriteBookmarkElement("", bookmarkStart.Name);
		}
		else
		{
			this.WriteBookmarkElement("", bookmarkStart.Name);
			this.WriteBookmarkElement("", bookmarkStart.Name);
		}
		return VisitorAction.Continue;
	}

	internal VisitorAction Visit(BookmarkEnd bookmarkEnd)
	{
		if (this.context.afbw() == OpenDocumentWritingStage.MathML)
		{
			return VisitorAction.Continue;
		}
		if (this.context.afcx() && !this.context.afci() && this.context.afbu())
		{
			this.context.afcv().Add(bookmarkEnd);
		}
		if (this.ShouldSkip(bookmarkEnd))
		{
			return VisitorAction.Continue;
		}
		// An end inside a table-cell paragraph is written only when its name exists in that
		// document's Bookmarks.
		if (!CanWrite(bookmarkEnd))
		{
			return VisitorAction.Continue;
		}
		// A start with the same name recorded earlier leads to two elements instead of one.
		if (this.HasPendingStart(bookmarkEnd))
		{
			this.WriteBookmarkElement("", bookmarkEnd.Name);
			this.WriteBookmarkElement("", bookmarkEnd.Name);
		}
		else
		{
			this.WriteBookmarkElement("", bookmarkEnd.Name);
		}
		return VisitorAction.Continue;
	}

	private void WriteBookmarkElement(string elementName, string bookmarkName)
	{
		// Opens with elementName, writes bookmarkName as a named value, then calls omi.
		this.context.afbs().onj(elementName);
		this.context.afbs().onj("", bookmarkName);
		this.context.afbs().omi("");
	}

	/// <summary>
	/// The checks run in order, so an earlier true wins; afbk(documentObject) returning true
	/// overrides afbt().
	/// </summary>
	private bool ShouldSkip(DocumentObject documentObject)
	{
		if (this.context.afcx() && !this.context.afci())
		{
			return true;
		}
		if (this.context.afbw() == OpenDocumentWritingStage.StrokeDashForHeadersFooters)
		{
			return true;
		}
		if (this.context.afbu())
		{
			return true;
		}
		if (DocumentContext.afbk(documentObject))
		{
			return false;
		}
		return this.context.afbt();
	}

	private static bool CanWrite(BookmarkStart bookmarkStart)
	{
		return true;
	}

	private static bool CanWrite(BookmarkEnd bookmarkEnd)
	{
		if (!(bookmarkEnd.ParentObject is Paragraph))
		{
			return true;
		}
		Paragraph paragraph = (Paragraph)bookmarkEnd.ParentObject;
		if (!paragraph.IsInCell)
		{
			return true;
		}
		// The cast relies on IsInCell having been checked; a null lookup result means the bookmark
		// name is unknown.
		return ((TableCell)paragraph.OwnerTextBody).Document.Bookmarks[bookmarkEnd.Name] != null;
	}

	private bool HasPendingStart(BookmarkEnd bookmarkEnd)
	{
		// Linear scan that returns on the first name match; an empty list gives false.
		foreach (object item in this.context.afcv())
		{
			if (item is BookmarkStart && (item as BookmarkStart).Name == bookmarkEnd.Name)
			{
				return true;
			}
		}
		return false;
	}

	private bool HasPendingEnd(BookmarkStart bookmarkStart)
	{
		foreach (object item in this.context.afcv())
		{
			if (item is BookmarkEnd && (item as BookmarkEnd).Name == bookmarkStart.Name)
			{
				return true;
			}
		}
		return false;
	}
}
