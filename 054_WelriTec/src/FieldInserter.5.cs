/*
 * Builds a hyperlink field that points at a bookmark and inserts it into the paragraph being
 * imported. It first walks the current element's attributes through the importer's reader and
 * keeps two values: one becomes the field's value and code, the other the bookmark name. The field
 * start goes right after the paragraph's earlier last child, the separator directly after the
 * field, and the end mark after the paragraph's current last child.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;

internal class FieldInserter
{
	private FieldInserter()
	{
	}

	internal static void InsertBookmarkHyperlink(DocumentImporterBase A_0)
	{
		string a = "";
		string text = "";
		ShapeAttributeReader reader = A_0.Owner();
		string name;
		while (reader.MoveToFirstNamespaceDeclaration())
		{
			// Attributes without a local name are passed over.
			if ((name = reader.LocalName()) == null)
			{
				continue;
			}
			if (name == ColumnCollection.b("", 11))
			{
				a = reader.Value();
			}
			else if (name == ColumnCollection.b("", 11))
			{
				text = reader.Value();
			}
		}
		// This is captured before ParagraphHelper2.xxd runs, so the field's position does not
		// depend on what that call does to the paragraph.
		DocumentObject ownerParagraph = A_0.CurrentObject().LastChild;
		Field field = new Field(A_0.__n5feceb66ffc86f38d952786c());
		field.Type = FieldType.FieldHyperlink;
		Hyperlink hyperlink = new Hyperlink(field);
		hyperlink.Type = HyperlinkType.Bookmark;
		hyperlink.BookmarkName = text;
		// The value and code are set only when the first attribute was present and non-empty.
		if (!string.IsNullOrEmpty(a))
		{
			field.m_fieldValue = ColumnCollection.b("", 11) + a.Replace(ColumnCollection.b("", 11), ColumnCollection.b("", 11)) + ColumnCollection.b("", 11);
			field.Code = ColumnCollection.b("", 11) + field.m_fieldValue;
		}
		ParagraphHelper2.xxd(A_0);
		int i = (A_0.CurrentObject() as Paragraph).ChildObjects.IndexOf(ownerParagraph);
		(A_0.CurrentObject() as Paragraph).ChildObjects.Insert(i + 1, field);
		// The index is looked up again so the separator lands directly after the field.
		i = (A_0.CurrentObject() as Paragraph).ChildObjects.IndexOf(field);
		FieldMark fieldMark = new FieldMark(A_0.__n5feceb66ffc86f38d952786c(), FieldMarkType.FieldSeparator);
		(A_0.CurrentObject() as Paragraph).ChildObjects.Insert(i + 1, fieldMark);
		field.Separator = fieldMark;
		FieldMark fieldMark2 = new FieldMark(A_0.__n5feceb66ffc86f38d952786c(), FieldMarkType.FieldEnd);
		// The end mark is placed after the paragraph's current last child through the importer's
		// tracked insert.
		A_0.InsertObjectTracked(A_0.CurrentObject(), fieldMark2, A_0.CurrentObject().LastChild);
		field.End = fieldMark2;
	}
}
