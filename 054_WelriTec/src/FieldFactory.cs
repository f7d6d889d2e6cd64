/*
 * Builds the four objects of a field in document order: the field with its type and code, a
 * separator mark, a text range, and an end mark. Each mark and the text range gets its own clone
 * of the format, so changing one leaves the others unchanged. The shorter overload uses
 * FieldType.FieldPage.
 */
using WelriTec;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class FieldFactory
{
    private FieldFactory()
    {
    }

    internal static DocumentObject[] CreateFieldParts(DocumentBase document, CharacterFormat format)
    {
        return CreateFieldParts(document, format, FieldType.FieldPage, BookmarkStart.b("", 6));
    }

    internal static DocumentObject[] CreateFieldParts(DocumentBase document, CharacterFormat format, FieldType type, string code)
    {
        return new DocumentObject[4]
        {
            new WelriTec.Fields.Field((IDocument)document, type, code),
            new WelriTec.Fields.FieldMark((IDocument)document, (CharacterFormat)format.Clone(), WelriTec.Documents.FieldMarkType.FieldSeparator),
            new WelriTec.Fields.TextRange((IDocument)document, BookmarkStart.b("", 17), (CharacterFormat)format.Clone()),
            new WelriTec.Fields.FieldMark((IDocument)document, (CharacterFormat)format.Clone(), WelriTec.Documents.FieldMarkType.FieldEnd)
        };
    }
}
