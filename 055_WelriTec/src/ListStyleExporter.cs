/*
 * Reads list data from a document cursor: picture bullets, list definitions with their levels, and
 * lists with per-level overrides. It registers the resulting ListStyle and ListOverrideEntry
 * objects on the document and in the context's lookup tables. ExportDocument walks the top-level
 * children and hands each recognized element to a reader, which consumes it. Picture bullets are
 * cached in a static table so that later level reads can resolve them by id, and list definitions
 * record their name by id so that later lists can refer to them. AssignStyleIds then turns style
 * names collected during reading into style indexes.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

/// <summary>
/// Holds only static members; the private constructor keeps it from being instantiated.
/// </summary>
internal class ListStyleExporter
{
	#region Fields

	/// <summary>
	/// Maps a picture id, as a decimal string, to its image. It is shared by all calls:
	/// ReadPictureBullet fills it, ReadListLevel reads it, and ExportDocument empties it when it
	/// finishes.
	/// </summary>
	private static Dictionary<string, DocPicture> pictureBullets = new Dictionary<string, DocPicture>();

	#endregion

	private ListStyleExporter()
	{
	}

	#region Methods

	/// <summary>
	/// Each loop pass positions the cursor on the next child. Children with no local name or an
	/// unrecognized name are skipped so the cursor still advances past them.
	/// </summary>
	internal static void ExportDocument(DocumentReadContext context)
	{
		ContentCursor reader = context.Reader();
		string fieldType;

		while (reader.MoveToNextChild(ColumnCollection.b("", 3)))
		{
			if ((fieldType = reader.GetLocalName()) == null)
			{
				reader.SkipElement();
				continue;
			}

			if (fieldType == ColumnCollection.b("", 3))
				ReadPictureBullet(context);
			else if (fieldType == ColumnCollection.b("", 3))
				ReadListDefinition(context);
			else if (fieldType == ColumnCollection.b("", 3))
				ReadList(context);
			else
				reader.SkipElement();
		}

		// Clearing here keeps picture ids from one document from resolving in the next one read.
		pictureBullets.Clear();
	}

	/// <summary>
	/// The id attribute defaults to 0. Each matching child adds an entry under that id, so a second
	/// shape in the same bullet, or a repeated id, makes Dictionary.Add throw ArgumentException.
	/// </summary>
	private static void ReadPictureBullet(DocumentReadContext context)
	{
		string fieldType;
		ShapeObject shapeObject;
		ContentCursor reader = context.Reader();
		int pictureId = reader.ReadIntAttribute(ColumnCollection.b("", 0), 0);

		while (reader.MoveToNextChild(ColumnCollection.b("", 0)))
		{
			if ((fieldType = reader.GetLocalName()) == null || fieldType != ColumnCollection.b("", 0))
			{
				reader.SkipElement();
				continue;
			}

			// The as cast turns any other shape kind into null, and that child then adds nothing.
			shapeObject = ShapeLocator.ReadShape(context) as ShapeObject;
			if (shapeObject == null)
				continue;

			DocPicture docPicture = shapeObject.ImageData;
			pictureBullets.Add(pictureId.ToString(), docPicture);
		}
	}

	/// <summary>
	/// Attributes are read first, for the definition id, and then the children in document order.
	/// The ListStyle is created at the first level child with the list id, levels type and template
	/// code seen so far, so those children only take effect if they come before any level.
	/// </summary>
	private static void ReadListDefinition(DocumentReadContext context)
	{
		ContentCursor reader = context.Reader();
		int definitionId = 0;
		bool hasListId = false;
		int listId = 0;
		ListLevelsType listLevelsType = ListLevelsType.HybridMultiLevel;
		int templateCode = 0;
		string styleName = null;
		string linkedStyleName = null;
		ListStyle listStyle = null;
		ListLevel listLevel;
		int levelIndex;
		int count;
		string fieldType;

		while (reader.MoveToNextAttribute())
		{
			if ((fieldType = reader.GetLocalName()) == null)
				continue;
			if (fieldType == ColumnCollection.b("", 9))
				definitionId = reader.ReadIntValue();
		}

		// Counts the level children handled so far; the -1 index rule below depends on it.
		count = 0;
		while (reader.MoveToNextChild(ColumnCollection.b("", 9)))
		{
			if ((fieldType = reader.GetLocalName()) == null)
				continue;

			if (fieldType == ColumnCollection.b("", 9))
			{
				hasListId = true;
				listId = NumericConverter.ToInt32(reader.ReadValue());
			}
			else if (fieldType == ColumnCollection.b("", 9))
				listLevelsType = ListValueParser.ParseLevelsType(reader.ReadValue());
			else if (fieldType == ColumnCollection.b("", 9))
				templateCode = NumericConverter.ToInt32(reader.ReadValue());
			else if (fieldType == ColumnCollection.b("", 9))
				styleName = reader.ReadValue();
			else if (fieldType == ColumnCollection.b("", 9))
				linkedStyleName = reader.ReadValue();
			else if (fieldType == ColumnCollection.b("", 9))
				linkedStyleName = reader.ReadValue();
			else if (fieldType == ColumnCollection.b("", 9))
			{
				if (listStyle == null)
					listStyle = new ListStyle(context.GetDocument(), listId, listLevelsType, templateCode);

				// A level is appended for every level child, including one that is discarded
				// below. The level read is Levels[levelIndex], which need not be the one just
				// appended. For example, after indexes 0 and 1, a child with index 1 appends a
				// third default level and reads into Levels[1] again.
				listLevel = new ListLevel(listStyle);
				listStyle.Levels.AddLevel(listLevel);
				levelIndex = reader.ReadIntAttribute(ColumnCollection.b("", 9), 0);
				// Index -1 on a later child blanks the first level (no pattern, empty text,
				// cleared paragraph format) and skips the element. On the first child, -1 is read
				// as level 0.
				if (levelIndex == -1 && count > 0)
				{
					listStyle.Levels[0].PatternType = ListPatternType.None;
					listStyle.Levels[0].LevelText = string.Empty;
					listStyle.Levels[0].ParagraphFormat.ClearFormatting();
					context.Reader().SkipElement();
				}
				else
				{
					if (levelIndex == -1)
						levelIndex = 0;
					ReadListLevel(listStyle.Levels[levelIndex], context, count);
				}
				count++;
			}
		}

		// Once any level exists, the name is one of two prefixes plus a new GUID, so styleName is
		// ignored. The list counts as bulleted only when every level's pattern is Bullet.
		if (listStyle != null)
		{
			bool isBulleted = AreAllLevelsBulleted(listStyle);
			string fieldType2;
			if (isBulleted)
			{
				string fieldType5 = ColumnCollection.b("", 9);
				Guid guid = Guid.NewGuid();
				fieldType2 = fieldType5 + guid.ToString();
			}
			else
			{
				string fieldType6 = ColumnCollection.b("", 9);
				Guid guid1 = Guid.NewGuid();
				fieldType2 = fieldType6 + guid1.ToString();
			}
			listStyle.Name = fieldType2;
			listStyle.ListType = isBulleted ? ListType.Bulleted : ListType.Numbered;
		}
		else
		{
			// With no level children, the style keeps the parsed header values and is named from
			// styleName only when that is non-empty.
			listStyle = new ListStyle(context.GetDocument(), listId, listLevelsType, templateCode);
			if (!string.IsNullOrEmpty(styleName))
				listStyle.Name = styleName;
		}

		// Without a list id child, the definition id doubles as the list id.
		if (!hasListId)
			listStyle.SetListId(definitionId);
		// Kept so that AssignStyleIds can resolve the linked style name later.
		if (linkedStyleName != null)
			context.GetListStyleNames()[listStyle] = linkedStyleName;

		context.GetDocument().ListStyles.Add(listStyle);
		// Indexer assignment, so a later definition with the same id replaces the earlier name.
		// ReadList looks names up here.
		context.GetListNamesById()[definitionId] = listStyle.Name;
	}

	/// <summary>
	/// Stops at the first non-bullet level. Zero levels would give true, but the only caller passes
	/// styles that have at least one level.
	/// </summary>
	private static bool AreAllLevelsBulleted(ListStyle style)
	{
		int length = style.Levels.Count;
		bool result = true;
		for (int index = 0; index < length; index++)
		{
			if (style.Levels[index].PatternType != ListPatternType.Bullet)
			{
				result = false;
				break;
			}
		}
		return result;
	}

	private static void ReadListLevel(ListLevel listLevel, DocumentReadContext context, int count)
	{
		ContentCursor reader = context.Reader();
		string fieldType;

		while (reader.MoveToNextAttribute())
		{
			if ((fieldType = reader.GetLocalName()) == null)
				continue;
			if (fieldType == ColumnCollection.b("", 16))
				NumericConverter.ToInt32(reader.ReadRawValue());
			else if (fieldType == ColumnCollection.b("", 16))
				reader.ReadFlag();
		}

		// Reset so that a level without a start child starts at 0.
		listLevel.StartAt = 0;

		while (reader.MoveToNextChild(ColumnCollection.b("", 16)))
		{
			if ((fieldType = reader.GetLocalName()) == null)
				continue;

			if (fieldType == ColumnCollection.b("", 16))
				listLevel.StartAt = reader.ReadInteger();
			else if (fieldType == ColumnCollection.b("", 16))
				listLevel.PatternType = (ListPatternType)reader.ReadInteger();
			else if (fieldType == ColumnCollection.b("", 16))
			{
				// Only 0 sets the flag; any other value leaves it as it was.
				if (reader.ReadInteger() == 0)
					listLevel.NoRestartByHigher = true;
			}
			else if (fieldType == ColumnCollection.b("", 16))
				listLevel.ParaStyleName = reader.ReadValue();
			else if (fieldType == ColumnCollection.b("", 16))
				listLevel.IsLegalStyleNumbering = reader.ReadBoolean();
			else if (fieldType == ColumnCollection.b("", 16))
				listLevel.FollowCharacter = ListValueParser.ParseFollowCharacter(reader.ReadValue());
			else if (fieldType == ColumnCollection.b("", 16))
			{
				while (reader.MoveToNextAttribute())
				{
					if ((fieldType = reader.GetLocalName()) == null || fieldType != ColumnCollection.b("", 16))
						continue;

					// The text is treated as a bullet only if the pattern child came earlier in
					// the level.
					if (listLevel.PatternType == ListPatternType.Bullet)
					{
						listLevel.BulletCharacter = reader.ReadRawValue();
						continue;
					}

					string levelText = reader.ReadRawValue();
					listLevel.LevelText = levelText;
					// The placeholder is a prefix followed by the one-based level number, so
					// LevelNumber 0 looks for that prefix followed by 1.
					string placeholder = ColumnCollection.b("", 16) + (listLevel.LevelNumber + 1).ToString();
					int position = levelText.IndexOf(placeholder);
					// When the placeholder is absent, only LevelText is set and the prefix and
					// suffix keep their previous values.
					if (position == -1)
						continue;

					listLevel.NumberPrefix = reader.ReadRawValue().Substring(0, position);
					listLevel.NumberPrefix = ReplaceEscapes(listLevel.NumberPrefix);
					// The suffix starts two characters past the placeholder's start. For example,
					// with a 6-character text and position 1, the prefix is one character and the
					// suffix is the last 3 characters.
					int suffixStart = position + 2;
					listLevel.NumberSufix = levelText.Substring(suffixStart, levelText.Length - suffixStart);
				}
			}
			else if (fieldType == ColumnCollection.b("", 16))
			{
				// The picture must already have been read by ReadPictureBullet; an unknown id
				// makes the dictionary indexer throw KeyNotFoundException.
				listLevel.PicBulletId = (short)reader.ReadInteger();
				listLevel.PicBullet = pictureBullets[listLevel.PicBulletId.ToString()];
			}
			else if (fieldType == ColumnCollection.b("", 16))
			{
				while (reader.MoveToNextAttribute())
				{
					if ((fieldType = reader.GetLocalName()) == null)
						continue;
					if (fieldType == ColumnCollection.b("", 16))
						listLevel.Word6Legacy = reader.ReadFlag();
					else if (fieldType == ColumnCollection.b("", 16))
						listLevel.LegacySpace = reader.ReadIntValue();
					else if (fieldType == ColumnCollection.b("", 16))
						listLevel.LegacyIndent = reader.ReadIntValue();
				}
			}
			else if (fieldType == ColumnCollection.b("", 16))
				listLevel.NumberAlignment = ListValueParser.ParseNumberAlignment(reader.ReadValue());
			else if (fieldType == ColumnCollection.b("", 16))
				ParagraphFormatReader.Read(context, listLevel.ParagraphFormat, listLevel.CharacterFormat);
			else if (fieldType == ColumnCollection.b("", 16))
				RunFormatReader.Read(context, listLevel.CharacterFormat);
		}
	}

	/// <summary>
	/// Replaces all instances of a specified substring in a string,
	/// with another specified substring.
	/// </summary>
	private static string ReplaceEscapes(string formatStr)
	{
		// Null and empty input come back unchanged. The nine replacements run in order, so each
		// one sees the output of the ones before it.
		if (formatStr == null)
			return formatStr;
		if (formatStr == String.Empty)
			return formatStr;
		string fieldType2 = formatStr;
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		fieldType2 = fieldType2.Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
		return fieldType2;
	}

	/// <summary>
	/// The list id attribute defaults to 0. A definition reference is recorded only if that
	/// definition was already read, so definitions must come before lists, and a second reference
	/// for the same list id makes Add throw.
	/// </summary>
	private static void ReadList(DocumentReadContext context)
	{
		ContentCursor reader = context.Reader();
		int listId = reader.ReadIntAttribute(ColumnCollection.b("", 16), 0);
		string fieldType;

		while (reader.MoveToNextChild(ColumnCollection.b("", 16)))
		{
			if ((fieldType = reader.GetLocalName()) == null)
				continue;

			if (fieldType == ColumnCollection.b("", 16))
			{
				int definitionId = reader.ReadInteger();
				if (context.GetListNamesById().ContainsKey(definitionId))
					context.GetOverrideListNames().Add(listId.ToString(), context.GetListNamesById()[definitionId].ToString());
			}
			else if (fieldType == ColumnCollection.b("", 16))
			{
				ReadListOverride(context, listId);
			}
		}
	}

	/// <summary>
	/// All override children of one list id share one ListOverrideEntry, found through the name
	/// stored the first time. A new entry is numbered listId + 2, so list 5 gives 7, and is named
	/// with a prefix plus a new GUID.
	/// </summary>
	private static void ReadListOverride(DocumentReadContext context, int listId)
	{
		Document doc = context.GetDocument();
		ContentCursor reader = context.Reader();
		ListOverrideEntry listOverride = null;

		if (context.GetListOverrideNames().ContainsKey(listId))
		{
			listOverride = doc.ListOverrides.FindByName((string)context.GetListOverrideNames()[listId]);
		}
		else
		{
			listOverride = new ListOverrideEntry(doc, listId + 2);
			listOverride.Name = ColumnCollection.b("", 19) + Guid.NewGuid();
			context.GetListOverrideNames().Add(listId, listOverride.Name);
			doc.ListOverrides.Add(listOverride);
		}

		// The level index defaults to 0. Both override flags start false and are set true only
		// when their child appears.
		int levelIndex = reader.ReadIntAttribute(ColumnCollection.b("", 19), 0);
		OverrideLevelFormat initObject = new OverrideLevelFormat(doc);
		listOverride.GetOverrideLevels().Add(levelIndex, initObject);
		initObject.OverrideStartAtValue = false;
		initObject.OverrideFormatting = false;
		int count = 0;
		string fieldType;

		while (reader.MoveToNextChild(ColumnCollection.b("", 19)))
		{
			if ((fieldType = reader.GetLocalName()) != null)
			{
				if (fieldType == ColumnCollection.b("", 19))
				{
					initObject.OverrideStartAtValue = true;
					initObject.StartAt = reader.ReadInteger();
				}
				else if (fieldType == ColumnCollection.b("", 19))
				{
					initObject.OverrideFormatting = true;
					ReadListLevel(initObject.OverrideListLevel, context, count);
				}
			}
			// Incremented for every child, including those without a local name, before it is
			// passed to ReadListLevel.
			count++;
		}
	}

	/// <summary>
	/// Resolves the style names gathered in the context into indexes on list styles and list
	/// levels, passing a different second argument for each kind. It relies on names recorded while
	/// reading, so it is meaningful only after ExportDocument has run.
	/// </summary>
	internal static void AssignStyleIds(DocumentReadContext context)
	{
		foreach (KeyValuePair<ListStyle, string> pair in context.GetListStyleNames())
		{
			pair.Key.ListStyleIstd = context.ResolveStyleIndex(pair.Value, 12);
		}

		foreach (KeyValuePair<ListLevel, string> pair in context.GetListLevelNames())
		{
			pair.Key.ParaStyleIndex = context.ResolveStyleIndex(pair.Value, 4095);
		}
	}

	#endregion
}
