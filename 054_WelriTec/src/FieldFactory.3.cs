/*
 * Builds the four objects of a field in order: the field start, a separator mark, a placeholder
 * text range and an end mark. The short overload makes a FieldPage field.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class FieldFactory
{
    private FieldFactory()
    {
    }

    internal static DocumentObject[] CreateFieldParts(DocumentBase document, CharacterFormat format)
    {
        return CreateFieldParts(document, format, FieldType.FieldPage, BookmarkStart.b("", 0));
    }

    internal static DocumentObject[] CreateFieldParts(DocumentBase document, CharacterFormat format, FieldType fieldType, string code)
    {
        DocumentObject[] array = new DocumentObject[4];
        array[0] = new Field(document, fieldType, code);
        // The two marks and the text range each get their own Clone of format rather than sharing
        // one instance, and the Field takes no format.
        array[1] = new FieldMark(document, (CharacterFormat)format.Clone(), FieldMarkType.FieldSeparator);
        array[2] = new TextRange(document, BookmarkStart.b("", 9), (CharacterFormat)format.Clone());
        array[3] = new FieldMark(document, (CharacterFormat)format.Clone(), FieldMarkType.FieldEnd);
        return array;
    }
}
