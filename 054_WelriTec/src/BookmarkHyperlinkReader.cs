/*
 * Builds a bookmark hyperlink field from the token stream returned by context.ᜏ(), which supplies
 * the display text and the bookmark name, then places the field, its separator and its end mark in
 * the paragraph from context.fny(), around whatever sprᩒ.ᜆ(context) adds.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal class BookmarkHyperlinkReader
{
    private BookmarkHyperlinkReader()
    {
    }

    internal static void Read(sprῦ context)
    {
        string text = "";
        string bookmarkName = "";
        spr᳧ tokens = context.ᜏ();
        while (tokens.ᜧ())
        {
            switch (tokens.ᜭ())
            {
                case "\a":
                    text = tokens.ᜪ();
                    break;
                case "\b":
                    bookmarkName = tokens.ᜪ();
                    break;
                case "\r":
                    tokens.ᜪ();
                    break;
                case "\u0010":
                    tokens.ᜪ();
                    break;
            }
        }
        // This is captured before sprᩒ.ᜆ runs, so the field goes directly after the child that was
        // last before that call.
        DocumentObject lastChild = context.fny().LastChild;
        Field field = new Field(context.__n72e339a6c48df2d7f70e5ceb());
        field.Type = FieldType.FieldHyperlink;
        Hyperlink hyperlink = new Hyperlink(field);
        hyperlink.Type = HyperlinkType.Bookmark;
        hyperlink.BookmarkName = bookmarkName;
        if (!string.IsNullOrEmpty(text))
        {
            // The text is wrapped in "\a"…"\b" with each inner "\a" doubled, so "a\ab" becomes
            // "\aa\a\ab\b"; Code adds one more leading "\a".
            field.m_fieldValue = "\a" + text.Replace("\a", "\a\a") + "\b";
            field.Code = "\a" + field.m_fieldValue;
        }
        sprᩒ.ᜆ(context);
        Paragraph paragraph = context.fny() as Paragraph;
        int index = paragraph.ChildObjects.IndexOf(lastChild);
        paragraph.ChildObjects.Insert(index + 1, field);
        index = paragraph.ChildObjects.IndexOf(field);
        FieldMark separatorMark = new FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldSeparator);
        paragraph.ChildObjects.Insert(index + 1, separatorMark);
        field.Separator = separatorMark;
        FieldMark endMark = new FieldMark(context.__n72e339a6c48df2d7f70e5ceb(), FieldMarkType.FieldEnd);
        context.ᜀ(context.fny(), endMark, context.fny().LastChild);
        field.End = endMark;
    }
}
