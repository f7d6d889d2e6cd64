/*
 * Reads list definitions from the reader's current element and turns them into named list styles
 * that are registered in the target document. ApplyListToDocument and CreateNamedListStyle are the
 * two entry points; the private readers below them move one shared NodeCursor through attributes
 * and child elements. Each level element goes to a numbered, bullet or picture-bullet reader, and
 * each of these adds a ListLevel to the list style's Levels. For a numbered level,
 * ConvertListLevel pads the levels collection with empty levels so the new level lands at its
 * given index.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal class ListHelper
{
	/// <summary>
	/// Private constructor, so the class is used only through its static methods.
	/// </summary>
	private ListHelper()
	{
	}
	/// <summary>
	/// Builds a list style from the current element: attributes first, then levels, then per-level
	/// character formatting from named styles, and finally registers it in the style table, passing
	/// bOutList through.
	/// </summary>
	internal static void ApplyListToDocument(RtfDocumentReader reader, bool bOutList)
	{
		LabeledItem levelStyle = null;
		CharacterFormat charFormat = null;
		INamedStyleList listStyle = new INamedStyleList();
		listStyle.ListFormat = new ListStyle(reader.TargetDocument());
		
		ReadListAttributes(reader, listStyle);
		ReadListLevels(reader, listStyle);
		
		// Walks nine level slots, so LevelStyleNames() must hold nine entries; a slot is skipped
		// unless its named style is found, is a CharacterNode and has a non-empty character
		// format.
		for(int i = 0; i <9; i++)
		{
			levelStyle = reader.StyleTable().FindStyle((string)listStyle.LevelStyleNames()[i], null, reader.IsFieldResult());
			if (levelStyle == null)
			{
				continue;
			}
			if (!(levelStyle is CharacterNode))
			{
				continue;
			}
			charFormat = (levelStyle as CharacterNode).GetCharacterFormat();
			if (charFormat == null)
			{
				continue;
			}
			if (charFormat.Count > 0)
			{
				((FormatBase)charFormat).CopyTo(listStyle.ListFormat.Levels[i].CharacterFormat);
			}
		}
		reader.StyleTable().AddStyle(listStyle, reader.IsFieldResult(), bOutList);
	}
	/// <summary>
	/// Builds a list style with a fixed name and registers it both in the style table (bOutList
	/// false) and in the document's ListStyles.
	/// </summary>
	internal static void CreateNamedListStyle(RtfDocumentReader reader)
	{
		INamedStyleList listStyle = new INamedStyleList();
		listStyle.ListFormat = new ListStyle(reader.TargetDocument());
		listStyle.ListFormat.Name = BookmarkStart.DecodeText("MwutcyqCqLWQi", 13);
		// The new style is handed to reader.Context before any child is read.
		reader.Context(listStyle);
		NodeCursor cursor = reader.CurrentToken();
		cursor.MoveToElement();
		while (cursor.ReadNextChild(BookmarkStart.DecodeText("", 13)))
		{
			cursor = reader.CurrentToken();
			string name = cursor.LocalName();
			if (name != null && name == BookmarkStart.DecodeText("", 13))
			{
				// Each matching child gets a new ListLevel; ConvertListLevel adds it to the
				// style's Levels.
				ListLevel top = new ListLevel(listStyle.ListFormat);
				ConvertListLevel(reader, listStyle, top, BookmarkStart.DecodeText("MwutcyqCqLWQi", 13));
			}
			else
			{
				cursor.Skip();
			}
		}
		reader.StyleTable().AddStyle(listStyle, reader.IsFieldResult(), false);
		reader.TargetDocument().ListStyles.Add(listStyle.ListFormat);
	}
	/// <summary>
	/// Hands each attribute of the current element, in document order, to ReadTextAttribute for the
	/// given list style.
	/// </summary>
	private static void ReadListAttributes(RtfDocumentReader reader, INamedStyleList listStyle)
	{
		NodeCursor cursor = reader.CurrentToken();
		cursor.MoveToElement();
		while (cursor.MoveToNextAttribute())
		{
			RtfDocumentReader.ReadTextAttribute(cursor, listStyle);
		}
	}
	/// <summary>
	/// Assigns a new empty ListStyle, so any ListFormat set before this call is replaced and the
	/// levels are read into a fresh list.
	/// </summary>
	private static void ReadListLevels(RtfDocumentReader reader, INamedStyleList listStyle)
	{
		NodeCursor cursor = reader.CurrentToken();
		cursor.MoveToElement();
		listStyle.ListFormat = new ListStyle(reader.TargetDocument());
		while (cursor.ReadNextChild(BookmarkStart.DecodeText("", 11)))
		{
			string name = cursor.LocalName();
			if (name == null)
			{
				cursor.Skip();
				continue;
			}
			// Three element names lead to the same level reader; any other child is skipped with
			// its content.
			if (name == BookmarkStart.DecodeText("", 11) || name == BookmarkStart.DecodeText("", 11) || name == BookmarkStart.DecodeText("", 11))
			{
				ReadListLevel(reader, listStyle);
			}
			else
			{
				cursor.Skip();
			}
		}
	}
	/// <summary>
	/// Reads one level element and sends it to the numbered, bullet or picture-bullet reader by
	/// element name.
	/// </summary>
	private static void ReadListLevel(RtfDocumentReader reader, INamedStyleList listStyle)
	{
		NodeCursor cursor = reader.CurrentToken();
		// The attribute value is one-based and may be written as a float; for example "2.0" parses
		// to 2 and gives index 1.
		int levelIndex = InvariantConverter.ParseIntFromFloat(cursor.GetAttribute(BookmarkStart.DecodeText("", 5), BookmarkStart.DecodeText("", 5))) - 1;
		ListStyle style = listStyle.ListFormat;
		ListLevel level = new ListLevel(style);
		cursor.MoveToElement();
		// An out-of-range index returns before anything is read, so no level is added.
		if (!ListLevel.IsValidLevel(levelIndex))
		{
			return;
		}
		string name = cursor.LocalName();
		if (name != null)
		{
			if (name == BookmarkStart.DecodeText("", 5))
			{
				ConvertListLevel(reader, listStyle, level, BookmarkStart.DecodeText("", 5));
			}
			else if (name == BookmarkStart.DecodeText("", 5))
			{
				ReadBulletLevel(reader, listStyle, level);
			}
			else if (name == BookmarkStart.DecodeText("", 5))
			{
				ReadPictureBulletLevel(reader, listStyle, level);
			}
		}
		// The list style's own character format is copied onto the level after the level's own
		// formatting has been read.
		if (listStyle.GetCharacterFormat() != null)
		{
			((FormatBase)listStyle.GetCharacterFormat()).CopyTo(level.CharacterFormat);
		}
	}
	/// <summary>
	/// Converts a numbered level: places topLevel at its index, reads pattern, number style, style
	/// name, start value, prefix and suffix, builds the level text, then reads child elements until
	/// the closing name.
	/// </summary>
	private static void ConvertListLevel(RtfDocumentReader reader, INamedStyleList listStyle, ListLevel topLevel, string name)
	{
		NodeCursor cursor = reader.CurrentToken();
		ListStyle style = listStyle.ListFormat;
		int levelIndex = InvariantConverter.ParseIntFromFloat(cursor.GetAttribute(BookmarkStart.DecodeText("", 9), BookmarkStart.DecodeText("", 9))) - 1;
		if (!ListLevel.IsValidLevel(levelIndex))
		{
			return;
		}
		// Pads with empty levels so topLevel lands at levelIndex; for example, with 1 existing
		// level and index 3, two empty levels are added and topLevel becomes the fourth. If enough
		// levels already exist, no padding is done.
		int count = style.Levels.Count;
		while (count < levelIndex)
		{
			ListLevel emptyLevel = new ListLevel(style);
			style.Levels.AddLevel(emptyLevel);
			count++;
		}
		style.Levels.AddLevel(topLevel);
		// PatternType stays None unless the pattern attribute is present.
		topLevel.PatternType = ListPatternType.None;
		string suffix = "";
		string prefix = "";
		int numberStyle = 0;
		int startAt = 1;
		while (cursor.MoveToNextAttribute())
		{
			string attributeName = cursor.LocalName();
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				topLevel.PatternType = ValueConverter2.ToListPatternType(cursor.Value());
			}
			else if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				numberStyle = cursor.ValueAsInt();
			}
			else if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				listStyle.LevelStyleNames()[topLevel.LevelNumber] = DocumentFormatHelper.SanitizeIdentifier(cursor.Value());
			}
			else if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				startAt = cursor.ValueAsInt();
			}
			else if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				suffix = cursor.Value();
			}
			else if (attributeName == BookmarkStart.DecodeText("", 9))
			{
				prefix = cursor.Value();
			}
		}
		topLevel.StartAt = startAt;
		int levelNumber = topLevel.LevelNumber + 1;
		// A number style of 0 (the default when the attribute is missing) builds the text from the
		// prefix, a fixed marker, the one-based level number and the suffix; for example, prefix
		// "(", suffix ")" and LevelNumber 0 give "(" + marker + "1" + ")".
		if (numberStyle == 0)
		{
			topLevel.NumberPrefix = prefix;
			topLevel.NumberSufix = suffix;
			topLevel.LevelText = prefix + BookmarkStart.DecodeText("", 9) + levelNumber.ToString() + suffix;
		}
		else
		{
			ConvertListHeadingLevel(numberStyle, topLevel);
		}
		bool styleApplied = false;
		while (cursor.ReadNextChild(name))
		{
			string childName = cursor.LocalName();
			if (childName == null)
			{
				cursor.Skip();
			}
			else if (childName == BookmarkStart.DecodeText("", 9))
			{
				LevelStyleApplier.Apply(reader, topLevel);
				styleApplied = true;
			}
			else if (childName == BookmarkStart.DecodeText("", 9))
			{
				CharacterFormat charFormat = CharacterStyleReader.Read(reader, listStyle);
				if (charFormat.Count > 0)
				{
					((FormatBase)charFormat).CopyTo(topLevel.CharacterFormat);
				}
			}
			else
			{
				cursor.Skip();
			}
		}
		// Records under the one-based level number whether a style child was applied to this
		// level.
		listStyle.LevelStyleFlags.Add(levelIndex + 1, styleApplied);
	}
	/// <summary>
	/// Sets prefix and level text for number styles 1 to 9 and always clears the suffix; for any
	/// other value, NumberPrefix and LevelText are left unchanged.
	/// </summary>
	private static void ConvertListHeadingLevel(int numberStyle, ListLevel topLevel)
	{
		topLevel.NumberSufix = "";
		switch (numberStyle)
		{
			case 6:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 4:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 1:
				// Only style 1 assigns its prefix directly; the other cases pass theirs through
				// ConvertToLevelText.
				topLevel.NumberPrefix = BookmarkStart.DecodeText("", 16);
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 7:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			default:
				break;
			case 5:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 8:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 3:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 2:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
			case 9:
				topLevel.NumberPrefix = ConvertToLevelText(BookmarkStart.DecodeText("", 16));
				topLevel.LevelText = BookmarkStart.DecodeText("", 16);
				break;
		}
	}
	/// <summary>
	/// Returns null or empty input unchanged; otherwise replaces a set of tokens with one fixed
	/// replacement text.
	/// </summary>
	private static string ConvertToLevelText(string strNumText)
	{
		if (strNumText == null || strNumText == string.Empty)
		{
			return strNumText;
		}
		string text = strNumText;
		// The replacements run in sequence, each on the result of the one before, so changing
		// their order can change the output.
		text = text.Replace(BookmarkStart.DecodeText("\t", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("[]", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("[}", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText(")]", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("^}", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("`]", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("]", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText("[", 17), BookmarkStart.DecodeText("@", 17));
		text = text.Replace(BookmarkStart.DecodeText(")", 17), BookmarkStart.DecodeText("@", 17));
		return text;
	}
	/// <summary>
	/// Reads a bullet level; the level is appended to Levels with no index padding.
	/// </summary>
	private static void ReadBulletLevel(RtfDocumentReader reader, INamedStyleList listStyle, ListLevel topLevel)
	{
		listStyle.ListFormat.Levels.AddLevel(topLevel);
		NodeCursor cursor = reader.CurrentToken();
		topLevel.PatternType = ListPatternType.Bullet;
		// The bullet character stays empty if the bullet attribute is missing.
		string bullet = "";
		while (cursor.MoveToNextAttribute())
		{
			string attributeName = cursor.LocalName();
			if (attributeName == null)
			{
				continue;
			}
			if (attributeName == BookmarkStart.DecodeText("", 6))
			{
				listStyle.LevelStyleNames()[topLevel.LevelNumber] = DocumentFormatHelper.SanitizeIdentifier(cursor.Value());
			}
			else if (attributeName == BookmarkStart.DecodeText("", 6))
			{
				bullet = cursor.Value();
			}
		}
		topLevel.BulletCharacter = bullet;
		while (cursor.ReadNextChild(BookmarkStart.DecodeText("", 6)))
		{
			string childName = cursor.LocalName();
			if (childName == null)
			{
				cursor.Skip();
			}
			else if (childName == BookmarkStart.DecodeText("", 6))
			{
				LevelStyleApplier.Apply(reader, topLevel);
			}
			else if (childName == BookmarkStart.DecodeText("", 6))
			{
				CharacterFormat charFormat = CharacterStyleReader.Read(reader, listStyle);
				if (charFormat.Count > 0)
				{
					((FormatBase)charFormat).CopyTo(topLevel.CharacterFormat);
				}
			}
			else
			{
				cursor.Skip();
			}
		}
	}
	/// <summary>
	/// Reads a picture-bullet level: it sets a fixed bullet character, loads an inline image shape,
	/// and keeps only the shape's ImageData on the level.
	/// </summary>
	private static void ReadPictureBulletLevel(RtfDocumentReader reader, INamedStyleList listStyle, ListLevel topLevel)
	{
		listStyle.ListFormat.Levels.AddLevel(topLevel);
		NodeCursor cursor = reader.CurrentToken();
		topLevel.PatternType = ListPatternType.Bullet;
		topLevel.BulletCharacter = BookmarkStart.DecodeText("", 19);
		ShapeObject shape = new ShapeObject(reader.TargetDocument(), ShapeType.Image);
		shape.SetShapeAttribute(4097, TextWrappingStyle.Inline);
		PictureBulletLoader.Load(reader, shape, BookmarkStart.DecodeText("", 19));
		topLevel.PicBullet = shape.ImageData;
		// Only the style child is applied; every other child is skipped.
		while (cursor.ReadNextChild(BookmarkStart.DecodeText("", 19)))
		{
			string childName = cursor.LocalName();
			if (childName != null && childName == BookmarkStart.DecodeText("", 19))
			{
				LevelStyleApplier.Apply(reader, topLevel);
			}
			else
			{
				cursor.Skip();
			}
		}
	}
}
