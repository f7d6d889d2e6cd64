/*
 * Walks the attributes supplied by the importer's tokenizer and, for the names matched in the if
 * chain, parses the value as a length in points and stores it as a float in the paragraph options;
 * unmatched names are ignored.
 */
using WelriTec;

internal class ShapeReader
{
	private ShapeReader()
	{
	}

	internal static void ReadProperties(DocumentImporter importer, ParagraphOptions options, bool flag)
	{
		AttributeReader reader = importer.Tokenizer();
		int key = 18;
		while (reader.ᜧ())
		{
			// When ReadHiddenFlag returns true, the attribute needs no further handling here.
			if (DocumentImporter.ReadHiddenFlag(reader, options.ᜃ()))
			{
				continue;
			}
			string text = reader.ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b("", key))
			{
				options.ᜀ((float)DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
			}
			else if (text == BookmarkStart.b("", key))
			{
				options.ᜁ((float)DocumentFormatHelper.ParseLengthToPoints(reader.ᜪ()));
			}
		}
	}
}
