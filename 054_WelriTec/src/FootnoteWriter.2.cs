/*
 * Writes footnote and endnote references during a visit in two calls, BuildFootnoteMarker when a
 * footnote is reached and BuildFootnoteBody after it. Inside field code, a custom marker is cut
 * from the start of the footnote text and its pieces are pushed onto m_footnoteMarkerStack.
 * RestoreCustomMarker, run only when BuildFootnoteBody gets past its field-code check, puts
 * stacked ranges back at the front of the footnote's first paragraph. The stack is instance state,
 * so pieces persist between calls until restored.
 */
using System.Collections;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

class FootnoteWriter
{
	private bool m_isBeginningFootnote;

	/// <summary>
	/// Built on the same context; supplies marker ids through NextId and writes footnote content
	/// inside field code.
	/// </summary>
	private readonly CommentWriter m_docxFootnoteConverter;

	private readonly DocumentContext2 m_writer;

	/// <summary>
	/// Last-in first-out: popping and inserting each piece before the current first text range
	/// rebuilds the original order, e.g. pushed A then B, B goes in first and A lands before it.
	/// </summary>
	private readonly Stack m_footnoteMarkerStack = new Stack();

    internal FootnoteWriter(DocumentContext2 A_0)
    {
        this.m_writer = A_0;
        this.m_docxFootnoteConverter = new CommentWriter(this.m_writer);
        this.m_isBeginningFootnote = false;
    }

    internal WriteResult BuildFootnoteMarker(Footnote A_0)
	{
		if (this.m_writer.GetChannel() == Channel.Html)
		{
			return WriteResult.Continue;
		}
		if (A_0.FootnoteType == FootnoteType.Endnote && !this.m_writer.HasEndnotes())
		{
			this.m_writer.SetHasEndnotes(true);
		}
		// Footnotes outside the main body are not written while inside a shape.
		if (A_0.OwnerParagraph.OwnerTextBody.DocumentObjectType != DocumentObjectType.Body && this.m_writer.IsInShape())
		{
			return WriteResult.Continue;
		}
		if (this.m_writer.IsInFieldCode())
		{
			if (!A_0.IsAutoNumbered)
			{
				this.RemoveCustomMarker(A_0);
			}
			// Content is written here unless the owning paragraph's format has key 1330.
			if (!A_0.OwnerParagraph.Format.HasKey(1330))
			{
				this.m_docxFootnoteConverter.WriteFootnote(A_0);
			}
			return WriteResult.Continue;
		}
		if (this.m_writer.GetChannel() == Channel.Text)
		{
			return WriteResult.Continue;
		}
		DocumentWriter writer = this.m_writer.GetWriter();
		writer.WriteSignature(BookmarkStart.spr8792ad84a05ef8c3("", 9));
		writer.WriteSignature(BookmarkStart.spr8792ad84a05ef8c3("", 9), this.m_docxFootnoteConverter.NextId());
		writer.WriteEnd(BookmarkStart.spr8792ad84a05ef8c3("", 9));
		string name = BookmarkStart.spr8792ad84a05ef8c3("", 9);
		string value = A_0.FootnoteType == FootnoteType.Endnote
			? BookmarkStart.spr8792ad84a05ef8c3("", 9)
			: BookmarkStart.spr8792ad84a05ef8c3("", 9);
		writer.WriteAttribute(name, value);
		writer.WriteEnd(BookmarkStart.spr8792ad84a05ef8c3("", 9));
		// A custom marker goes out both as an attribute and as visible text.
		if (!A_0.IsAutoNumbered)
		{
			writer.WriteAttribute(BookmarkStart.spr8792ad84a05ef8c3("", 9), A_0.CustomMarker);
			writer.WriteText(A_0.CustomMarker);
		}
		writer.WriteStart(BookmarkStart.spr8792ad84a05ef8c3("", 9));
		writer.WriteEnd(BookmarkStart.spr8792ad84a05ef8c3("", 9));
		return WriteResult.Continue;
	}

	internal WriteResult BuildFootnoteBody(Footnote A_0)
	{
		if (this.m_writer.GetChannel() == Channel.Html)
		{
			return WriteResult.Continue;
		}
		DocumentWriter writer = this.m_writer.GetWriter();
		if (A_0.OwnerParagraph.OwnerTextBody.DocumentObjectType != DocumentObjectType.Body && this.m_writer.IsInShape())
		{
			return WriteResult.Continue;
		}
		if (this.m_writer.IsInFieldCode())
		{
			return WriteResult.Continue;
		}
		if (this.m_writer.GetChannel() == Channel.Text)
		{
			return WriteResult.Continue;
		}
		writer.WriteStart(BookmarkStart.spr8792ad84a05ef8c3("", 4));
		writer.WriteStart(BookmarkStart.spr8792ad84a05ef8c3("", 4));
		writer.WriteHeading(BookmarkStart.spr8792ad84a05ef8c3("", 4));
		this.RestoreCustomMarker(A_0);
		return WriteResult.Continue;
	}

	/// <summary>
	/// Returns the first paragraph of a body, stepping into the first cell of a leading table or
	/// the first child of a leading structure document tag; null for an empty body, a table without
	/// a first row or cell, or an empty tag.
	/// </summary>
	internal static Paragraph FirstParagraph(Body A_0)
	{
		if (A_0.Count == 0)
		{
			return null;
		}
		if (A_0.FirstChild is WelriTec.Table)
		{
			WelriTec.TableRow firstRow = (A_0.FirstChild as WelriTec.Table).Rows.FirstItem as WelriTec.TableRow;
			if (firstRow == null)
			{
				return null;
			}
			TableCell tableCell = firstRow.Cells.FirstItem as TableCell;
			if (tableCell == null)
			{
				return null;
			}
			return tableCell.FirstParagraph;
		}
		if (!(A_0.FirstChild is StructureDocumentTag))
		{
			return A_0.FirstChild as Paragraph;
		}
		if (A_0.FirstChild.ChildObjects.Count == 0)
		{
			return null;
		}
		if (!(A_0.FirstChild.ChildObjects[0] is WelriTec.Table))
		{
			return A_0.FirstChild.ChildObjects[0] as Paragraph;
		}
		return (A_0.FirstChild.ChildObjects[0] as WelriTec.Table).Rows[0].Cells[0].FirstParagraph;
	}

	private void RemoveCustomMarker(Footnote A_0)
	{
		int i = A_0.CustomMarker.Length;
		Paragraph paragraph = FirstParagraph(A_0.TextBody);
		if (paragraph == null)
		{
			return;
		}
		TextRange textRange = (TextRange)paragraph.GetChildElements(DocumentObjectType.TextRange, true)[0];
		// i counts marker characters still to remove; whole leading ranges no longer than i are
		// pushed and detached, e.g. marker length 2 with ranges of length 1 and 3 removes the
		// first, leaves i at 1, then stops at the second.
		while (textRange.TextLength <= i)
		{
			TextRange textRange2 = textRange.NextSibling as TextRange;
			this.m_footnoteMarkerStack.Push(textRange);
			textRange.RemoveSelf();
			i -= textRange.TextLength;
			textRange = textRange2;
			// Stops once the marker is used up or the next sibling is missing or not a text range.
			if (i <= 0 || textRange == null || textRange.DocumentObjectType != DocumentObjectType.TextRange)
			{
				return;
			}
		}
		// Reached when a range is longer than what remains of the marker: a clone of it is stacked
		// and the flag records that a partial range was met.
		this.m_isBeginningFootnote = true;
		this.m_footnoteMarkerStack.Push(textRange.Clone());
		textRange.Text.Substring(i, textRange.TextLength - i);
	}

	private void RestoreCustomMarker(Footnote A_0)
	{
		Paragraph paragraph = FirstParagraph(A_0.TextBody);
		while (this.m_footnoteMarkerStack.Count > 0)
		{
			paragraph.InsertBefore((TextRange)this.m_footnoteMarkerStack.Pop(), paragraph.FirstTextRange);
		}
	}
}
