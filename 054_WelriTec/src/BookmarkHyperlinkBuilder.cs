/*
 * Builds a hyperlink field that points at a bookmark. It scans the reader to its end, taking the
 * address from the deleted-text element and the bookmark name from the bookmark-start element,
 * then creates a Field of hyperlink type carrying a bookmark Hyperlink. After DocumentTraverser
 * reads the rest of the content, the field start and its separator go right after the child that
 * was last before that read, and the field end is added after the content just read.
 */
using System;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class BookmarkHyperlinkBuilder
{

	private BookmarkHyperlinkBuilder()
	{
	}

	internal static void BuildHyperlinkField(ReaderContext context)
	{
		string address = "";
		string bookmarkName = "";
		MarkupReader reader = context.Source();
		// The loop runs until Read returns false; if an element name repeats, its later text
		// overwrites the earlier value.
		while (reader.Read())
		{
			switch (reader.GetLocalName())
			{
				case "delText":
					address = reader.ReadElementText();
					break;
				case "bookmarkStart":
					bookmarkName = reader.ReadElementText();
					break;
				case "hyperlinkStart":
					reader.ReadElementText();
					break;
				case "statusText":
					reader.ReadElementText();
					break;
			}
		}

		// Taken before traversal so the field can be placed right after the content that already
		// existed.
		DocumentObject lastChild = context.CurrentObject().LastChild;
		Field field = new Field(context.GetDocument());
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		hyperlink.Type = HyperlinkType.Bookmark;
		hyperlink.BookmarkName = bookmarkName;

		// Field value and code are set only when an address was found; the address is placed
		// between fixed strings after a replacement.
		if (!string.IsNullOrEmpty(address))
		{
			field.m_fieldValue = string.Concat(BookmarkStart.b("", 18), address.Replace(BookmarkStart.b("", 18), BookmarkStart.b("", 18)), BookmarkStart.b("", 18));
			field.Code = string.Concat(BookmarkStart.b("", 18), field.m_fieldValue);
		}

		DocumentTraverser.ReadDocument(context);
		// The current object must be a Paragraph here, because the field marks are inserted into
		// its children.
		Paragraph paragraph = context.CurrentObject() as Paragraph;
		int index = paragraph.ChildObjects.IndexOf(lastChild);
		paragraph.ChildObjects.Insert(index + 1, field);
		// The index is found again after the insert so the separator goes directly after the field
		// start.
		index = paragraph.ChildObjects.IndexOf(field);
		FieldMark separator = new FieldMark(context.GetDocument(), FieldMarkType.FieldSeparator);
		paragraph.ChildObjects.Insert(index + 1, separator);
		field.Separator = separator;
		FieldMark fieldEnd = new FieldMark(context.GetDocument(), FieldMarkType.FieldEnd);
		// The end mark goes in by tracked insertion after the current object's last child, so it
		// closes the field after everything the traverser read.
		context.InsertNodeTracked(context.CurrentObject(), fieldEnd, context.CurrentObject().LastChild);
		field.End = fieldEnd;
	}
}
