using Spire.CompoundFile.Doc;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

internal class ListStyleWriter
{
	public static void ApplyListFormat(ListFormat listFormat, DocumentChunkReader reader)
	{
		int ilvl = reader.PreviousChunk.FrameHeight;
		int num = reader.PreviousChunk.TableCellSpacing;
		ListStyleWriter.ApplyListLevels(ilvl, num, listFormat, reader);
	}

	public static void ApplyListLevels(int listIndex, int levelNumber, ListFormat listFormat, DocumentChunkReader reader)
	{
		if (listIndex == 0)
		{
			listFormat.IsEmptyList = true;
		}
		ListIdProvider provider = reader.OleObjects;
		if (listIndex <= 0 || provider == null || provider.Overrides().Count <= 0)
		{
			return;
		}
		if (provider.Overrides().Count >= listIndex)
		{
			int listId = provider.Overrides().Get(listIndex - 1).GetListId();
			ListContext context = provider.Lists().FindById(listId);
			ListOverrideInfo overrideInfo = provider.Overrides().Get(listIndex - 1);
			if (overrideInfo.Levels().Count > 0)
			{
				listFormat.LFOStyleName = ListStyleWriter.GetOverrideStyleName(listIndex, reader, overrideInfo, listFormat);
			}
			ListStyleWriter.ApplyListStyle(listFormat, reader, listId, context, levelNumber);
			if (reader.PreviousChunk.CellNoWrap)
			{
				ListStyleWriter.ApplyNewListFormat(listFormat, reader);
			}
		}
	}

#if WELRITEC_DOC_WRITER_UNUSED // called only by the out .doc driver DocExporter (DocumentExporter.5.2)
	public static void CopyListStyleLevels(ListStyle listStyle, ListContext context, IParentNode parent)
	{
		int i = 0;
		int count = listStyle.Levels.Count;
		while (i < count)
		{
			ListLevel level = listStyle.Levels[i];
			ListLevel2 savedLevel = new ListLevel2();
			ListStyleWriter.SaveLevelProperties(level, savedLevel, parent, i);
			context.Levels().Add(savedLevel);
			i++;
		}
	}
#endif

	private static void ApplyListStyle(ListFormat listFormat, DocumentChunkReader reader, int listId, ListContext context, int levelNumber)
	{
		if (levelNumber > context.Levels().Count)
		{
			levelNumber = 0;
		}
		if (levelNumber <= context.Levels().Count)
		{
			ListStyleWriter.RemoveMissingStyle(listId, listFormat);
			string styleName = ListStyleWriter.GetListStyleName(listFormat, reader, listId, context);
			listFormat.ListLevelNumber = levelNumber;
			listFormat.ApplyStyle(styleName);
		}
	}

	private static void ApplyNewListFormat(ListFormat listFormat, DocumentChunkReader reader)
	{
		int num = reader.PreviousChunk.ResolvedFrameHeight;
		if (num != 32767 && num > 0)
		{
			ListIdProvider provider = reader.OleObjects;
			int listId = provider.Overrides().Get(num - 1).GetListId();
			ListContext context = provider.Lists().FindById(listId);
			ListOverrideInfo overrideInfo = provider.Overrides().Get(num - 1);
			if (overrideInfo.Levels().Count > 0)
			{
				listFormat.NewLfoStyleName = ListStyleWriter.GetOverrideStyleName(num, reader, overrideInfo, listFormat);
			}
			listFormat.NewStyleName = ListStyleWriter.GetListStyleName(listFormat, reader, listId, context);
		}
		int num2 = reader.PreviousChunk.TableCellSpacingOrDefault;
		if (num2 != 255)
		{
			listFormat.NewListLevelNumber = num2;
		}
	}

	private static string GetListStyleName(ListFormat listFormat, DocumentChunkReader reader, int listId, ListContext context)
	{
		bool flag = ListStyleWriter.IsAllBullets(context.Levels());
		if (!UnitNameCache.Instance.UnitNames.ContainsKey(listId))
		{
			ListType listType = ListType.Numbered;
			if (flag)
			{
				listType = ListType.Bulleted;
			}
			ListStyle listStyle = ListStyle.CreateEmptyListStyle(listFormat.Document, listType, context.IsSimple());
			ListStyleWriter.LoadListLevels(context.Levels(), listStyle.Levels, reader);
			listStyle.Name = (flag ? (Spire.CompoundFile.Doc.ClipboardData.b("", 19) + Guid.NewGuid().ToString()) : (Spire.CompoundFile.Doc.ClipboardData.b("", 19) + Guid.NewGuid().ToString()));
			listFormat.IsRestartNumbering = true;
			UnitNameCache.Instance.UnitNames.Add(listId, listStyle.Name);
			listFormat.Document.ListStyles.Add(listStyle);
			listStyle.IsHybrid = context.IsHybrid();
			if (context.IsSimple())
			{
				listStyle.IsSimple = true;
			}
			return listStyle.Name;
		}
		return UnitNameCache.Instance.UnitNames[listId];
	}

	private static void LoadListLevels(SavedLevelList savedLevels, ListLevelCollection levels, DocumentChunkReader reader)
	{
		int i = 0;
		int count = savedLevels.Count;
		while (i < count)
		{
			ListLevel2 savedLevel = savedLevels.GetLevel(i);
			ListStyleWriter.LoadLevelProperties(savedLevel, levels[i], reader, i);
			i++;
		}
	}

	private static void LoadLevelProperties(ListLevel2 savedLevel, ListLevel level, DocumentChunkReader reader, int levelIndex)
	{
		level.PatternType = savedLevel.NumberFormat;
		level.UsePrevLevelPattern = savedLevel.IsNumberBold;
		level.StartAt = savedLevel.StartAt;
		level.NumberAlignment = savedLevel.Alignment;
		level.FollowCharacter = savedLevel.FollowCharacter;
		level.IsLegalStyleNumbering = savedLevel.IsLegalNumbering;
		level.NoRestartByHigher = savedLevel.SuppressRestart;
		level.Word6Legacy = savedLevel.IsNumberHidden;
		level.LegacySpace = savedLevel.LeftIndent;
		level.LegacyIndent = savedLevel.FirstLineIndent;
		if (level.PatternType == ListPatternType.Bullet)
		{
			level.BulletCharacter = savedLevel.ListName;
		}
		else
		{
			char[] separator = new char[]
			{
				'\\',
				Convert.ToChar(levelIndex)
			};
			string[] array = savedLevel.ListName.Split(separator);
			if (array.Length > 1)
			{
				level.NumberPrefix = array[0];
				level.NumberSufix = array[1];
			}
			else
			{
				level.NoPlaceholder = true;
				if (array[0] == string.Empty)
				{
					level.NumberPrefix = (level.NumberSufix = null);
					level.NoLevelText = true;
				}
				else
				{
					level.NumberPrefix = array[0];
					level.NoLevelText = true;
				}
			}
		}
		savedLevel.CharacterProps.SetOwner(reader.Owner);
		CharacterSprmHelper.ApplyStyleProperties(savedLevel.CharacterProps, level.CharacterFormat);
		SprmWriter.WriteParagraphFormat(savedLevel.ParagraphProps, level.ParagraphFormat);
	}

#if WELRITEC_DOC_WRITER_UNUSED // called only by CopyListStyleLevels and SaveOverrideLevels (under the same #if)
	internal static void SaveLevelProperties(ListLevel level, ListLevel2 savedLevel, IParentNode parent, int levelIndex)
	{
		savedLevel.NumberFormat = level.PatternType;
		savedLevel.IsNumberBold = level.UsePrevLevelPattern;
		savedLevel.StartAt = level.StartAt;
		savedLevel.Alignment = level.NumberAlignment;
		savedLevel.FollowCharacter = level.FollowCharacter;
		savedLevel.IsLegalNumbering = level.IsLegalStyleNumbering;
		savedLevel.SuppressRestart = level.NoRestartByHigher;
		savedLevel.IsNumberHidden = level.Word6Legacy;
		savedLevel.LeftIndent = level.LegacySpace;
		savedLevel.FirstLineIndent = level.LegacyIndent;
		if (level.PatternType == ListPatternType.Bullet)
		{
			savedLevel.ListName = level.BulletCharacter;
		}
		else
		{
			char value = Convert.ToChar(levelIndex);
			if (level.NumberPrefix != null || level.NumberSufix != null)
			{
				savedLevel.ListName = level.NumberPrefix;
				if (!level.NoLevelText)
				{
					string str = string.Concat(new string[]
					{
						savedLevel.ListName,
						value.ToString(),
						level.NumberSufix
					});
					savedLevel.ListName = str;
				}
			}
			else
			{
				savedLevel.ListName = string.Empty;
			}
			ListStyleWriter.ComputeLevelOffsets(savedLevel.ListName, ref savedLevel.ReservedBytes);
		}
		if (savedLevel.CharacterProps == null)
		{
			savedLevel.CharacterProps = new BookmarkRef(parent);
		}
		CharacterSprmHelper.ExportCharacterProperties(level.CharacterFormat, savedLevel.CharacterProps);
		if (level.CharacterFormat.HasKey(2))
		{
			ushort num = (ushort)savedLevel.CharacterProps.FontTable().GetFontIndex(level.CharacterFormat.FontName);
			savedLevel.CharacterProps.SetAsciiFontIndex(num);
			savedLevel.CharacterProps.SetFarEastFontIndex(num);
		}
		if (savedLevel.ParagraphProps == null)
		{
			savedLevel.ParagraphProps = new ParagraphProperties2();
		}
		SprmWriter.WriteParagraphProperties(savedLevel.ParagraphProps, level.ParagraphFormat, null);
	}
#endif

	private static void ComputeLevelOffsets(string levelText, ref byte[] offsets)
	{
		if (levelText == string.Empty)
		{
			return;
		}
		offsets[0] = 1;
		int num = 0;
		int i = 0;
		while (i < 9)
		{
			char[] separator = new char[]
			{
				'\\',
				Convert.ToChar(i)
			};
			string[] array = levelText.Split(separator);
			if (array.Length > 1)
			{
				offsets[num] = (byte)(array[0].Length + 1);
				num++;
			}
			i++;
		}
	}

	private static bool IsAllBullets(SavedLevelList savedLevels)
	{
		bool result = true;
		int i = 0;
		int count = savedLevels.Count;
		while (i < count)
		{
			if (savedLevels.GetLevel(i).NumberFormat != ListPatternType.Bullet)
			{
				result = false;
				break;
			}
			i++;
		}
		return result;
	}

	private static void RemoveMissingStyle(int listId, ListFormat listFormat)
	{
		if (UnitNameCache.Instance.UnitNames.ContainsKey(listId))
		{
			string styleName = UnitNameCache.Instance.UnitNames[listId];
			ListStyle listStyle = listFormat.Document.ListStyles.FindByName(styleName);
			if (listStyle == null)
			{
				UnitNameCache.Instance.UnitNames.Remove(listId);
			}
		}
	}

	private static string GetOverrideStyleName(int listIndex, DocumentChunkReader reader, ListOverrideInfo overrideInfo, ListFormat listFormat)
	{
		if (!UnitNameCache.Instance.UnitCodes.ContainsKey(listIndex - 1))
		{
			OverrideEntry entry = new OverrideEntry(listFormat.Document);
			ListStyleWriter.CopyOverrideLevels(overrideInfo, entry, reader, listFormat.Document);
			entry.Name = Spire.CompoundFile.Doc.ClipboardData.b("", 18) + Guid.NewGuid().ToString();
			listFormat.Document.ListOverrides.AddOverride(entry);
			UnitNameCache.Instance.UnitCodes.Add(listIndex - 1, entry.Name);
			return entry.Name;
		}
		return UnitNameCache.Instance.UnitCodes[listIndex - 1];
	}

	internal static void CopyOverrideLevels(ListOverrideInfo overrideInfo, OverrideEntry entry, DocumentChunkReader reader, IDocument document)
	{
		entry.Identifier = overrideInfo.Identifier;
		entry.Flags = overrideInfo.Flags;
		for (int i = 0; i < overrideInfo.Levels().Count; i++)
		{
			SavedOverrideLevel savedLevel = overrideInfo.Levels()[i] as SavedOverrideLevel;
			OverrideLevelFormat overrideLevelFormat = new OverrideLevelFormat((Document)document);
			overrideLevelFormat.OverrideFormatting = savedLevel.OverrideFormatting;
			overrideLevelFormat.OverrideStartAtValue = savedLevel.OverrideStartAt;
			overrideLevelFormat.StartAt = savedLevel.StartAt;
			overrideLevelFormat.Reserved1 = savedLevel.Reserved1;
			overrideLevelFormat.Reserved2 = savedLevel.Reserved2;
			overrideLevelFormat.Reserved3 = savedLevel.Reserved3;
			if (savedLevel.Level != null && savedLevel.OverrideFormatting)
			{
				ListStyleWriter.LoadLevelProperties(savedLevel.Level, overrideLevelFormat.OverrideListLevel, reader, savedLevel.LevelIndex);
			}
			entry.OverrideLevels().SetLevel(savedLevel.LevelIndex, overrideLevelFormat);
		}
	}

#if WELRITEC_DOC_WRITER_UNUSED // called only by ListIdProvider.loy (under the same #if)
	internal static void SaveOverrideLevels(OverrideEntry entry, ListOverrideInfo overrideInfo, IParentNode parent)
	{
		overrideInfo.Identifier = entry.Identifier;
		overrideInfo.Flags = entry.Flags;
		for (int i = 0; i < entry.OverrideLevels().Items().Count; i++)
		{
			OverrideLevelFormat overrideLevelFormat = entry.OverrideLevels().GetLevel(i);
			SavedOverrideLevel savedLevel = new SavedOverrideLevel(overrideLevelFormat.OverrideFormatting);
			savedLevel.OverrideFormatting = overrideLevelFormat.OverrideFormatting;
			savedLevel.OverrideStartAt = overrideLevelFormat.OverrideStartAtValue;
			savedLevel.StartAt = overrideLevelFormat.StartAt;
			savedLevel.Reserved1 = overrideLevelFormat.Reserved1;
			savedLevel.Reserved2 = overrideLevelFormat.Reserved2;
			savedLevel.Reserved3 = overrideLevelFormat.Reserved3;
			if (overrideLevelFormat.OverrideListLevel != null && overrideLevelFormat.OverrideFormatting)
			{
				ListStyleWriter.SaveLevelProperties(overrideLevelFormat.OverrideListLevel, savedLevel.Level, parent, i);
			}
			overrideInfo.Levels().Add(savedLevel);
		}
	}
#endif
}
