/*
 * Reads the current node's child elements, keeping the text of two and skipping two others, then
 * builds a bookmark hyperlink field and splices it into the current paragraph. The field start
 * goes right after a reference child, its separator follows it, and the end mark goes after the
 * paragraph's last child.
 */
#region Namespaces

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shapes;
using WelriTec.Interface;
using WelriTec.Collections;

#endregion

internal class HyperlinkFieldInserter
{
    /// <summary>
    /// Prevents instances from being created; the class is used only through its static method.
    /// </summary>
    private HyperlinkFieldInserter()
    {
    }

    internal static void InsertHyperlinkField(DocumentContext4 parser)
    {
        string text = "";
        string text2 = "";
        DocumentReader reader = parser.Next();

        // Reads until Read returns false. Element names not listed in the switch are passed over
        // without action.
        while (reader.Read())
        {
            string name = reader.GetLocalName();

            switch (name)
            {
                case spr3303.string_20:
                    {
                        text = reader.ReadElementString();
                        break;
                    }
                case spr3303.string_32:
                    {
                        text2 = reader.ReadElementString();
                        break;
                    }
                case spr3303.string_22:
                    {
                        // Reads the element's text and discards it, only moving the reader past
                        // it.
                        reader.ReadElementString();
                        break;
                    }
                case spr3303.string_19:
                    {
                        reader.ReadElementString();
                        break;
                    }
            }
        }

        // This child is captured before EnsureParagraph runs, and the field is positioned after
        // it. If it is not among the paragraph's children, IndexOf gives -1 and the field goes at
        // index 0.
        DocumentObject parent = parser.LastDocumentObject().LastChild;
        Field field = new Field(parser.GetDocument());
        field.Type = FieldType.FieldHyperlink;
        Hyperlink hyperlink = new Hyperlink(field);
        hyperlink.Type = HyperlinkType.Bookmark;
        // The bookmark name stays an empty string when its element was absent.
        hyperlink.BookmarkName = text2;

        // The cached value and the code are set only when the first kept text is non-empty. The
        // code is that value with the same constant prefixed once more.
        if (!string.IsNullOrEmpty(text))
        {
            field.m_fieldValue = spr3303.string_21 + text.Replace(spr3303.string_21, spr3303.string_21) + spr3303.string_21;
            field.Code = spr3303.string_21 + field.m_fieldValue;
        }

        ParagraphPreparer.EnsureParagraph(parser);
        int index = ((Paragraph)parser.LastDocumentObject()).ChildObjects.IndexOf(parent);
        ((Paragraph)parser.LastDocumentObject()).ChildObjects.Insert(index + 1, field);
        // The field's index is looked up again after insertion so the separator lands directly
        // after it.
        index = ((Paragraph)parser.LastDocumentObject()).ChildObjects.IndexOf(field);
        FieldMark fieldMark = new FieldMark(parser.GetDocument(), FieldMarkType.FieldSeparator);
        ((Paragraph)parser.LastDocumentObject()).ChildObjects.Insert(index + 1, fieldMark);
        field.Separator = fieldMark;
        FieldMark end = new FieldMark(parser.GetDocument(), FieldMarkType.FieldEnd);
        // The end mark is inserted through the parser relative to the current object's last child.
        // Storing the separator and the end on the field links the three marks together.
        parser.InsertItem(parser.LastDocumentObject(), end, parser.LastDocumentObject().LastChild);
        field.End = end;
    }
}
