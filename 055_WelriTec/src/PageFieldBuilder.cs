/// <summary>
/// Builds the four objects that make up one field, in order: the field itself with its type and
/// code, a separator mark, a result text run and an end mark, all tied to the given document and
/// character format.
/// </summary>
internal class PageFieldBuilder {
    /// <summary>
    /// The private constructor means no instances are made, so callers use the static methods.
    /// </summary>
    private PageFieldBuilder() {
    }
    internal static WelriTec.DocumentObject[] CreateFieldParts(WelriTec.DocumentBase document, WelriTec.Formatting.CharacterFormat format) {
        // Defaults to a page field and takes its field code from ColumnCollection.b.
        return CreateFieldParts(document, format, WelriTec.FieldType.FieldPage, WelriTec.Collections.ColumnCollection.b("", 18));
    }
    internal static WelriTec.DocumentObject[] CreateFieldParts(WelriTec.DocumentBase document, WelriTec.Formatting.CharacterFormat format, WelriTec.FieldType fieldType, string fieldCode) {
        // The slots follow the field's structure: index 0 is the field, 1 the separator, 2 the
        // result text and 3 the end mark.
        WelriTec.DocumentObject[] parts = new WelriTec.DocumentObject[4];
        parts[0] = new WelriTec.Fields.Field((WelriTec.Interface.IDocument)document, fieldType, fieldCode);
        // Each of the three parts that take a format gets its own Clone() of format rather than
        // the caller's object.
        parts[1] = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, (WelriTec.Formatting.CharacterFormat)format.Clone(), WelriTec.Documents.FieldMarkType.FieldSeparator);
        parts[2] = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)document, WelriTec.Collections.ColumnCollection.b("", 5), (WelriTec.Formatting.CharacterFormat)format.Clone());
        parts[3] = new WelriTec.Fields.FieldMark((WelriTec.Interface.IDocument)document, (WelriTec.Formatting.CharacterFormat)format.Clone(), WelriTec.Documents.FieldMarkType.FieldEnd);
        return parts;
    }
}
