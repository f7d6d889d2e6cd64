/*
 * Builds a bookmark hyperlink field from the current element's attributes. It collects the display
 * text and bookmark name and reads past other recognized attributes, then creates the Field and
 * its Hyperlink. After a further reader call, it inserts the field and a separator right after the
 * paragraph child that was last before that call, and attaches an end mark.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class HyperlinkFieldReader
{
	private HyperlinkFieldReader()
	{
	}

	internal static void Read(sprῥ reader)
	{
		int key = 8;
		string text = "";
		string bookmarkName = "";
		spr᳦ attributes = reader.ᜏ();
		while (attributes.ᜧ())
		{
			string name = attributes.ᜭ();
			if (name == null)
			{
				continue;
			}
			if (name == BookmarkStart.b("", key))
			{
				text = attributes.ᜪ();
			}
			else if (name == BookmarkStart.b("", key))
			{
				bookmarkName = attributes.ᜪ();
			}
			else if (name == BookmarkStart.b("", key))
			{
				attributes.ᜪ();
			}
			else if (name == BookmarkStart.b("", key))
			{
				attributes.ᜪ();
			}
		}
		// This child is taken before sprᩐ.ᜆ runs, so the field can later be inserted directly
		// after it, ahead of any children that follow it.
		DocumentObject documentObject = reader.foy().LastChild;
		Field field = new Field(reader.__n72e339a6c48df2d7f70e5ceb());
		field.Type = FieldType.FieldHyperlink;
		Hyperlink link = new Hyperlink(field);
		link.Type = HyperlinkType.Bookmark;
		link.BookmarkName = bookmarkName;
		if (!string.IsNullOrEmpty(text))
		{
			field.m_fieldValue = BookmarkStart.b("", key) + text.Replace(BookmarkStart.b("", key), BookmarkStart.b("", key)) + BookmarkStart.b("", key);
			field.Code = BookmarkStart.b("", key) + field.m_fieldValue;
		}
		sprᩐ.ᜆ(reader);
		// foy() must return a Paragraph here because each cast result is dereferenced; the
		// separator's index is re-read from the field's actual position after insertion.
		int index = (reader.foy() as Paragraph).ChildObjects.IndexOf(documentObject);
		(reader.foy() as Paragraph).ChildObjects.Insert(index + 1, field);
		index = (reader.foy() as Paragraph).ChildObjects.IndexOf(field);
		FieldMark fieldMark = new FieldMark(reader.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldSeparator);
		(reader.foy() as Paragraph).ChildObjects.Insert(index + 1, fieldMark);
		field.Separator = fieldMark;
		FieldMark endMark = new FieldMark(reader.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldEnd);
		reader.ᜀ(reader.foy(), endMark, reader.foy().LastChild);
		field.End = endMark;
	}
}
