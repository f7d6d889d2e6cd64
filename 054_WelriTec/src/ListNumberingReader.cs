/*
 * Reads a nested list-numbering block from the importer's tokenizer and applies it to a list
 * definition. ApplyNumbering reads a mode from the block's attributes and raises the importer's
 * BlockDepth, which starts at -1 outside any block and serves as the level index. It then picks or
 * creates the list definition and walks the child elements, sending them to ReadLevel or
 * ReadStartValues. ReadLevel recurses back into ApplyNumbering for nested blocks, so every depth
 * increment is paired with a decrement on the way out.
 */
using System;
using WelriTec;
using WelriTec.Formatting;

internal class ListNumberingReader
{
	private ListNumberingReader()
	{
	}

	internal static void ApplyNumbering(DocumentImporter importer, DocumentObject documentObject, ListDefinition list)
	{
		int key = 13;
		AttributeReader reader = importer.Tokenizer();
		// ReadListMode consumes this element's attributes before the children are walked, and
		// returns -1 when no attribute it checks is present.
		int mode = ReadListMode(importer);
		// At top level the page flag follows the mode: 1 sets it, 0 clears it, and -1 leaves it
		// unchanged. Nested blocks always set it.
		if (importer.BlockDepth() == -1)
		{
			if (mode == 1)
			{
				importer.IsNewPageSetter(true);
			}
			if (mode == 0)
			{
				importer.IsNewPageSetter(false);
			}
		}
		else
		{
			importer.IsNewPageSetter(true);
		}
		// Raised before the children are read so that ReadLevel and ReadStartValues index Levels
		// at this block's depth; the first top-level block gets index 0.
		importer.BlockDepthSetter(importer.BlockDepth() + 1);
		string styleName = importer.CurrentTextProperty();
		Document document = importer.Document();
		// A new definition is made when none is passed in or the current style name differs from
		// list.bqf(). A null style name with a non-null list reuses that list.
		if (list == null || (styleName != null && styleName != list.bqf()))
		{
			list = importer.ElementFactoryProperty().ᜀ(styleName, null, importer.IsHiddenProperty()) as ListDefinition;
			list.ᜂ().Name = styleName;
			// The first use of a name registers the style. A repeated name with a mode other than
			// 1 gets a new override instead, whose name ends in a fresh GUID so each one is
			// distinct.
			if (document.ListStyles.FindByName(styleName) == null)
			{
				document.ListStyles.Add(list.ᜂ());
			}
			else if (mode != 1)
			{
				string overrideName = string.Concat(BookmarkStart.b(string.Empty, key), Guid.NewGuid());
				if (document.ListOverrides.ᜀ(overrideName) == null)
				{
					// The new override is numbered count + 1; with two existing overrides it gets
					// 3.
					int count = document.ListOverrides.Count;
					sprី listOverride = new sprី(document, count + 1);
					listOverride.Name = overrideName;
					document.ListOverrides.ᜀ(listOverride);
					list.ᜀ(overrideName);
				}
			}
		}
		while (reader.ᜃ(BookmarkStart.b(string.Empty, key)))
		{
			string text = reader.ᜭ();
			if (text == BookmarkStart.b(string.Empty, key))
			{
				ReadLevel(importer, documentObject, BookmarkStart.b(string.Empty, key), list);
			}
			else if (text == BookmarkStart.b(string.Empty, key))
			{
				ReadStartValues(importer, documentObject, list);
			}
			else
			{
				// Any other child goes to reader.ᜂ() and is not read further.
				reader.ᜂ();
			}
			// The flag is set after every child, so only the first child of a top-level block can
			// see it cleared.
			importer.IsNewPageSetter(true);
		}
		importer.BlockDepthSetter(importer.BlockDepth() - 1);
		if (importer.BlockDepth() == -1)
		{
			importer.IsNewPageSetter(false);
		}
	}

	/// <summary>
	/// Walks every attribute and skips those handled by ReadAlignment; when several matching
	/// attributes appear, the last one decides the result.
	/// </summary>
	private static int ReadListMode(DocumentImporter importer)
	{
		int key = 11;
		importer.ᜀ((string)null);
		AttributeReader reader = importer.Tokenizer();
		int result = -1;
		while (reader.ᜧ())
		{
			if (importer.ReadAlignment(reader))
			{
				continue;
			}
			string text = reader.ᜭ();
			if (text == null)
			{
				continue;
			}
			if (text == BookmarkStart.b(string.Empty, key))
			{
				result = (reader.ᜪ() == BookmarkStart.b(string.Empty, key)) ? 1 : 0;
			}
			else if (text == BookmarkStart.b(string.Empty, key))
			{
				result = 1;
			}
		}
		return result;
	}

	private static void ReadStartValues(DocumentImporter importer, DocumentObject documentObject, ListDefinition list)
	{
		int key = 10;
		AttributeReader reader = importer.Tokenizer();
		// Defaults to 1 when the attribute is absent; each match overwrites it, so the last value
		// wins.
		int startAt = 1;
		while (reader.ᜧ())
		{
			if (reader.ᜭ() != BookmarkStart.b(string.Empty, key))
			{
				continue;
			}
			if (list != null)
			{
				list.ᜂ().Levels[importer.BlockDepth()].StartAt = reader.ᜩ();
			}
			startAt = reader.ᜩ();
		}
		// When the list carries an override name, the start value is also stored in that override
		// at the current depth, linked to the style's own level at the same index.
		if (list.ᜁ() != null)
		{
			string overrideName = list.ᜁ();
			sprី listOverride = importer.Document().ListOverrides.ᜀ(overrideName);
			OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat(importer.Document());
			listOverride.ᜅ().ᜀ(importer.BlockDepth(), overrideLevelFormat);
			overrideLevelFormat.OverrideStartAtValue = true;
			overrideLevelFormat.OverrideListLevel = importer.Document().ListStyles.FindByName(list.bqf()).Levels[importer.BlockDepth()];
			listOverride.ᜅ().ᜀ(importer.BlockDepth()).StartAt = startAt;
		}
		ReadLevel(importer, documentObject, BookmarkStart.b(string.Empty, key), list);
	}

	/// <summary>
	/// isFirst is true only for the first paragraph handed to AppendListParagraph. documentObject
	/// is passed by ref, so AppendListParagraph can replace it for the following paragraphs.
	/// </summary>
	private static void ReadLevel(DocumentImporter importer, DocumentObject documentObject, string endToken, ListDefinition list)
	{
		int key = 18;
		AttributeReader reader = importer.Tokenizer();
		bool isFirst = true;
		while (reader.ᜃ(endToken))
		{
			string text = reader.ᜭ();
			if (text == BookmarkStart.b(string.Empty, key) || text == BookmarkStart.b(string.Empty, key))
			{
				ParagraphWriter4.AppendListParagraph(importer, reader.ᜭ(), ref documentObject, list, isFirst);
				isFirst = false;
			}
			else if (text == BookmarkStart.b(string.Empty, key))
			{
				// A nested block recurses with the same list and raises the depth by one inside
				// the call.
				ApplyNumbering(importer, documentObject, list);
			}
			else
			{
				reader.ᜂ();
			}
		}
	}
}
