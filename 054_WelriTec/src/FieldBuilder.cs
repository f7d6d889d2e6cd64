/*
 * Builds a field as four objects in fixed order: a Field with type and code, a separator mark, a
 * result text range and an end mark; the page field is one preset.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal class FieldBuilder
{
	private FieldBuilder()
	{
	}

	internal static DocumentObject[] BuildPageField(DocumentBase document, CharacterFormat format)
	{
		return BuildField(document, format, FieldType.FieldPage, BookmarkStart.b("", 15));
	}

	internal static DocumentObject[] BuildField(DocumentBase document, CharacterFormat format, FieldType type, string code)
	{
		// The three parts after the Field each get their own Clone of format rather than the
		// caller's instance.
		DocumentObject[] result = new DocumentObject[4]
		{
			new Field(document, type, code),
			new FieldMark(document, (CharacterFormat)format.Clone(), FieldMarkType.FieldSeparator),
			new TextRange(document, BookmarkStart.b("", 11), (CharacterFormat)format.Clone()),
			new FieldMark(document, (CharacterFormat)format.Clone(), FieldMarkType.FieldEnd)
		};
		return result;
	}
}
