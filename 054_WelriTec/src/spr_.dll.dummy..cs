/*
 * Builds a hyperlink field from values read through the context and inserts it into the current
 * paragraph. Read loops over the reader and keeps the values that follow two of the matched tokens
 * as the link target and bookmark name. It then creates a FieldHyperlink field that wraps a
 * Bookmark hyperlink, sets the field's value and code only when a target was read, and places the
 * field, its separator and its end mark after the paragraph's former last child.
 */
using System;

class HyperlinkFieldReader
{
    private HyperlinkFieldReader()
    {
    }

    internal static void Read(sprΰ context)
    {
        // The same key is passed to every string lookup below.
        int key = 16;
        string linkTarget = "";
        string bookmarkName = "";
        spr᳢ reader = context.ᜏ();
        string token;

        while (reader.ᜧ())
        {
            // A null token is skipped without reading a value.
            if ((token = reader.ᜭ()) == null)
            {
                continue;
            }

            if (token == WelriTec.BookmarkStart.b("", key))
            {
                linkTarget = reader.ᜪ();
            }
            else if (token == WelriTec.BookmarkStart.b("", key))
            {
                bookmarkName = reader.ᜪ();
            }
            else if (token == WelriTec.BookmarkStart.b("", key))
            {
                reader.ᜪ();
            }
            else if (token == WelriTec.BookmarkStart.b("", key))
            {
                reader.ᜪ();
            }
        }

        // This child is captured before the calls below, and the field is inserted directly after
        // it.
        WelriTec.DocumentObject lastChild = context.fob().LastChild;
        WelriTec.Fields.Field field = new WelriTec.Fields.Field(context.__n72e339a6c48df2d7f70e5ceb());
        field.Type = WelriTec.FieldType.FieldHyperlink;
        WelriTec.Hyperlink hyperlink = new WelriTec.Hyperlink(field);
        hyperlink.Type = WelriTec.Documents.HyperlinkType.Bookmark;
        hyperlink.BookmarkName = bookmarkName;

        // When no target was read, or it is empty, the field's value and code are left unset.
        if (!string.IsNullOrEmpty(linkTarget))
        {
            field.m_fieldValue = WelriTec.BookmarkStart.b("", key) + linkTarget.Replace(WelriTec.BookmarkStart.b("", key), WelriTec.BookmarkStart.b("", key)) + WelriTec.BookmarkStart.b("", key);
            field.Code = WelriTec.BookmarkStart.b("", key) + field.m_fieldValue;
        }

        sprᩌ.ᜆ(context);
        int index = (context.fob() as WelriTec.Documents.Paragraph).ChildObjects.IndexOf(lastChild);
        (context.fob() as WelriTec.Documents.Paragraph).ChildObjects.Insert(index + 1, field);
        // The index is looked up again so that the separator lands directly after the field.
        index = (context.fob() as WelriTec.Documents.Paragraph).ChildObjects.IndexOf(field);
        WelriTec.Fields.FieldMark separator = new WelriTec.Fields.FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), WelriTec.Documents.FieldMarkType.FieldSeparator);
        (context.fob() as WelriTec.Documents.Paragraph).ChildObjects.Insert(index + 1, separator);
        field.Separator = separator;

        WelriTec.Fields.FieldMark fieldEnd = new WelriTec.Fields.FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), WelriTec.Documents.FieldMarkType.FieldEnd);
        // The end mark is placed relative to the paragraph's current last child.
        context.ᜀ(context.fob(), fieldEnd, context.fob().LastChild);
        field.End = fieldEnd;
    }
}
