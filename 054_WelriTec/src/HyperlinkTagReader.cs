/*
 * Builds a hyperlink field from the current tag. It reads the tag's attributes, creates a
 * FieldHyperlink Field wrapped by a bookmark-type Hyperlink, and lets sprᩏ.ᜆ process the reader.
 * It then places the field and a separator mark after the child that was last before that call,
 * and passes an end mark to reader.ᜀ.
 */
#region Using
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
#endregion Using
/// <summary>
/// Implements processing for the hyperlink tag.
/// </summary>
internal static class HyperlinkTagReader
{
    internal static void ReadHyperlink(sprῡ reader)
    {
        string url = string.Empty;
        string bookmark = string.Empty;
        spr᳠ attributes = reader.ᜏ();
        // Null names are skipped; the first two branches store the value from ᜪ() in url and
        // bookmark, and the last two call it without keeping the result.
        while (attributes.ᜧ())
        {
            string name = attributes.ᜭ();
            if (name == null)
            {
                continue;
            }
            if (name == string.Empty)
            {
                url = attributes.ᜪ();
            }
            else if (name == string.Empty)
            {
                bookmark = attributes.ᜪ();
            }
            else if (name == string.Empty)
            {
                attributes.ᜪ();
            }
            else if (name == string.Empty)
            {
                attributes.ᜪ();
            }
        }

        // Captured before sprᩏ.ᜆ runs, so that the field can later be inserted directly after this
        // child.
        DocumentObject lastChild = reader.fnr().LastChild;
        Field field = new Field(reader.__n72e339a6c48df2d7f70e5ceb());
        field.Type = FieldType.FieldHyperlink;
        Hyperlink hyperlink = new Hyperlink(field);
        hyperlink.Type = HyperlinkType.Bookmark;
        hyperlink.BookmarkName = bookmark;
        if (!string.IsNullOrEmpty(url))
        {
            // Backslash-escaped quotes become plain quotes, so url a\"b gives HYPERLINK "a"b".
            field.m_fieldValue =
                string.Concat(
                    "HYPERLINK \"",
                    url.Replace("\\\"", "\""),
                    "\"");
            field.Code =
                string.Concat(
                    string.Empty,
                    field.m_fieldValue);
        }

        sprᩏ.ᜆ(reader);
        // The current node must be a Paragraph here; otherwise the as-cast yields null and the
        // next line throws.
        Paragraph paragraph = reader.fnr() as Paragraph;
        int index = paragraph.ChildObjects.IndexOf(lastChild);
        paragraph.ChildObjects.Insert(index + 1, field);
        index = paragraph.ChildObjects.IndexOf(field);
        FieldMark separator = new FieldMark(
            reader.__n72e339a6c48df2d7f70e5ceb(),
            FieldMarkType.FieldSeparator);
        paragraph.ChildObjects.Insert(index + 1, separator);
        field.Separator = separator;
        FieldMark end = new FieldMark(
            reader.__n72e339a6c48df2d7f70e5ceb(),
            FieldMarkType.FieldEnd);
        reader.ᜀ(reader.fnr(), end, reader.fnr().LastChild);
        field.End = end;
    }
}
