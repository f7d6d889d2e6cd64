/*
 * Serializes list numbering: the list styles with their levels, then the list overrides, all
 * through the Writer inherited from WriterBase. Each group is nested inside WriteScope blocks that
 * are disposed at the end of their using statements. WriteNumbering is the entry point. It calls
 * WriteListStyles, then WriteListStyle, WriteListLevels and WriteListLevel, and afterwards
 * WriteListOverrides, which goes through WriteLevelOverride and reuses WriteListLevel for
 * overriding levels. Paragraph and character formats of a level are passed to the
 * DocumentFormatWriter context. Both paths skip the first two list styles and number the rest from
 * zero, so the style indexes they write line up.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// 列表信息.
/// </summary>
internal class ListNumberingWriter : WriterBase
{
	/// <summary>
	/// The same DocumentFormatWriter that is handed to the base constructor; it is kept here so
	/// level paragraph and character formats can be delegated to it.
	/// </summary>
	private DocumentFormatWriter formatWriter;

	/// <summary>
	/// 转换列表信息.   Set List
	/// </summary>
	internal ListNumberingWriter(DocumentFormatWriter context, ref Document document, byte kind = 3) : base(ref context, ref document, kind)
	{
		formatWriter = context;
	}

	/// <summary>
	/// 转换列表级别属性。.Set list level property
	/// </summary>
    /// <param name="listLevel">列表级别对象.List level object</param>
    /// <param name="levelIndex">级别指数.Level index</param>
	internal void WriteListLevel(ListLevel listLevel, int levelIndex)
	{
		// A null level returns before any write, so the scope the caller opened for it stays
		// empty.
		if (listLevel == null)
		{
			return;
		}
		using (new WriteScope(ref Writer, 24, 2))
		{
			WritePatternType(listLevel.PatternType);
		}
		// The alignment enum goes through UnitConverter and is written as a single byte.
		Writer.method_80(37, (byte)UnitConverter.FromListNumberAlignment(listLevel.NumberAlignment));
		using (new WriteScope(ref Writer, 8, 2))
		{
			// Bullet levels send BulletCharacter through the same per-character loop in place of
			// LevelText.
			string text = listLevel.LevelText;
			string character = "";
			if (listLevel.PatternType == ListPatternType.Bullet)
			{
				text = listLevel.BulletCharacter;
			}
			// Each character gets its own scope 9. A "%" that is last or is followed by a
			// non-digit is written as a literal character.
			int index = 0;
			int length = text.Length;
			while (index < length)
			{
				// A "%" followed by a digit is a level placeholder; it is written as that digit, the
				// referenced level, and the extra index++ below skips the digit so "%1."
				// yields placeholder, then ".".
				if ('%' == text[index] && index + 1 < length && '0' <= text[index + 1] && text[index + 1] <= '9')
				{
					using (new WriteScope(ref Writer, 9, 0))
					{
						using (new WriteScope(ref Writer, 11, 0))
						{
							// The digit is written as its numeric value, so "%3" writes 3 and not
							// the character code of '3'.
							Writer.method_54((byte)(text[index + 1] - '0'));
						}
						index++;
					}
				}
				else
				{
					using (new WriteScope(ref Writer, 9, 0))
					{
						character = text.Substring(index, 1);
						Writer.method_78(10, character);
					}
				}
				index++;
			}
		}
		// The flag is inverted: NoRestartByHigher true writes 0, false writes 1.
		Writer.method_83(12, listLevel.NoRestartByHigher ? 0 : 1);
		Writer.method_83(13, listLevel.StartAt);
		// FollowCharacter is shifted up by one, so a value of 0 is written as 1.
		Writer.method_80(14, (byte)(listLevel.FollowCharacter + 1));
		if (!string.IsNullOrEmpty(listLevel.ParaStyleName))
		{
			Writer.method_87(21, listLevel.ParaStyleName);
		}
		if (listLevel.ParagraphFormat != null)
		{
			using (new WriteScope(ref Writer, 15, 2))
			{
				formatWriter.WriteParagraphFormat(listLevel.ParagraphFormat, null, null, null);
			}
		}
		if (listLevel.CharacterFormat != null)
		{
			using (new WriteScope(ref Writer, 16, 2))
			{
				formatWriter.WriteCharacterFormat(listLevel.CharacterFormat);
			}
		}
		// levelIndex is the position supplied by the caller, not a property read from the level.
		Writer.method_83(29, levelIndex);
		Writer.method_81(32, listLevel.IsLegalStyleNumbering);
		using (new WriteScope(ref Writer, 33, 2))
		{
			// The scope 33 block is always opened. Word6Legacy is written only when true, and
			// indent and space only when nonzero.
			if (listLevel.Word6Legacy)
			{
				using (new WriteScope(ref Writer, 34, 0))
				{
					Writer.method_59(listLevel.Word6Legacy);
				}
			}
			if (listLevel.LegacyIndent != 0)
			{
				using (new WriteScope(ref Writer, 35, 0))
				{
					// LegacyIndent is multiplied by TwipsPerPoint and truncated to int, while
					// LegacySpace below is written unscaled.
					Writer.method_48((int)((float)listLevel.LegacyIndent * UnitConverter.TwipsPerPoint));
				}
			}
			if (listLevel.LegacySpace != 0)
			{
				using (new WriteScope(ref Writer, 36, 0))
				{
					Writer.method_48(listLevel.LegacySpace);
				}
			}
		}
	}

	/// <summary>
	/// 写入值.
	/// </summary>
	internal void WritePatternType(ListPatternType patternType)
	{
		// The pattern type is converted by UnitConverter and written as one byte inside scope 25.
		byte patternCode = (byte)UnitConverter.FromListPatternType(patternType);
		using (new WriteScope(ref Writer, 25, 0))
		{
			Writer.method_54(patternCode);
		}
	}

	/// <summary>
	/// 转换列表级别集合属性.Convert list level collection property
	/// </summary>
	internal void WriteListLevels(ListLevelCollection levels)
	{
		if (levels == null)
		{
			return;
		}
		// Levels are numbered from 0 in enumeration order, and each one is wrapped in its own
		// scope 5.
		int index = 0;
		foreach (ListLevel item in levels)
		{
			using (new WriteScope(ref Writer, 5, 0))
			{
				WriteListLevel(item, index);
			}
			index++;
		}
	}

	/// <summary>
	/// 设置列表样式
	/// </summary>
	internal void WriteListStyle(ListStyle listStyle, int styleIndex)
	{
		if (listStyle == null)
		{
			return;
		}
		// The base style name and style link are written only when non-empty.
		if (!string.IsNullOrEmpty(listStyle.BaseListStyleName))
		{
			Writer.method_78(22, listStyle.BaseListStyleName);
		}
		if (!string.IsNullOrEmpty(listStyle.StyleLink))
		{
			Writer.method_78(23, listStyle.StyleLink);
		}
		// styleIndex is the zero-based index computed by WriteListStyles after the skipped
		// entries.
		using (new WriteScope(ref Writer, 2, 0))
		{
			Writer.method_48(styleIndex);
		}
		using (new WriteScope(ref Writer, 4, 0))
		{
			WriteListLevels(listStyle.Levels);
		}
	}

	/// <summary>
	/// 列表样式集合.List style set
	/// </summary>
	internal void WriteListStyles(ListStyleCollection listStyles)
	{
		// The first two styles are skipped, so the third style in the collection is written with
		// index 0.
		int position = 0;
		foreach (ListStyle item in listStyles)
		{
			if (position > 1)
			{
				using (new WriteScope(ref Writer, 1, 0))
				{
					WriteListStyle(item, position - 2);
				}
			}
			position++;
		}
	}

	/// <summary>
	/// 覆盖级别格式.
	/// </summary>
	internal void WriteLevelOverride(int levelNumber, OverrideLevelFormat overrideLevelFormat, int levelIndex)
	{
		Writer.method_77(29, levelNumber);
		// Negative level numbers and StartAt values count as unset and skip their scopes.
		if (-1 < levelNumber)
		{
			using (new WriteScope(ref Writer, 29, 0))
			{
				Writer.method_48(levelNumber);
			}
		}
		if (-1 < overrideLevelFormat.StartAt)
		{
			using (new WriteScope(ref Writer, 28, 0))
			{
				Writer.method_48(overrideLevelFormat.StartAt);
			}
		}
		// The overriding level is written only when it exists and OverrideFormatting is set.
		if (overrideLevelFormat.OverrideListLevel != null && overrideLevelFormat.OverrideFormatting)
		{
			using (new WriteScope(ref Writer, 5, 0))
			{
				WriteListLevel(overrideLevelFormat.OverrideListLevel, levelIndex);
			}
		}
	}

    /// <summary>
    /// Convert list override 
    /// </summary>
    /// <param name="listStyles">列表样式集.List style set</param>
    /// <param name="listOverrides">列表任意列表中的对象集.Collection of objects in a list any list</param>
    internal void WriteListOverrides(ListStyleCollection listStyles, sprも listOverrides)
	{
		System.Collections.Generic.Dictionary<string, string> listStyleNames = listStyles.ListStyleNames;
		// When the name map holds exactly two entries but the collection does not hold exactly two
		// styles, the map is filled with one-based position keys. Keys already present are left
		// unchanged.
		if (listStyles.ListStyleNames.Count == 2 && listStyles.Count != 2)
		{
			for (int i = 0; i < listStyles.Count; i++)
			{
				ListStyle listStyle = listStyles[i];
				if (!listStyles.ListStyleNames.ContainsKey((i + 1).ToString() ?? ""))
				{
					// For example, the style at index 0 is added under key "1" with its Name as
					// the value.
					listStyles.ListStyleNames.Add((i + 1).ToString() ?? "", listStyle.Name);
				}
			}
		}
		int position = 0;
		foreach (System.Collections.Generic.KeyValuePair<string, string> item in listStyleNames)
		{
			// The first two name-map entries are skipped, matching the two styles skipped in
			// WriteListStyles.
			if (position > 1)
			{
				using (new WriteScope(ref Writer, 18, 0))
				{
					int listId = 0;
					int styleIndex = 0;
					int index = 0;
					ListStyle candidate;
					// This searches styles from index 2 for the first one whose Name equals the
					// map value. styleIndex becomes its position minus 2, which is the same index
					// WriteListStyles gave it.
					while (index < listStyles.Count)
					{
						if (index > 1)
						{
							candidate = listStyles[index];
							if (item.Value == candidate.Name)
							{
								// The map key must parse as an integer; Convert.ToInt32 throws
								// FormatException otherwise.
								listId = Convert.ToInt32(item.Key);
								styleIndex = index - 2;
								break;
							}
						}
						index++;
					}
					// If no style matches, both styleIndex and listId stay 0 and are written as 0.
					Writer.method_83(19, styleIndex);
					Writer.method_83(20, listId);
					foreach (sprビ listOverride in listOverrides)
					{
						// An override's id minus 2 is compared with listId, the same offset of two
						// used for styles.
						if (listId != listOverride.method_53() - 2)
						{
							continue;
						}
						int levelIndex = 0;
						// Each level entry of the matching override is written in scope 27, with
						// levelIndex counting entries from 0.
						foreach (System.Collections.Generic.KeyValuePair<int, int> levelEntry in listOverride.method_52().method_7())
						{
							using (new WriteScope(ref Writer, 27, 2))
							{
								WriteLevelOverride(levelEntry.Key, listOverride.method_52().method_5(levelEntry.Key), levelIndex);
							}
							levelIndex++;
						}
						// Only the first override matching listId is written.
						break;
					}
				}
			}
			position++;
		}
	}

	/// <summary>
	/// 设置列表样式和列表设置.Set list style and list settings
	/// </summary>
	internal void WriteNumbering(ListStyleCollection listStyles, sprも listOverrides)
	{
		// The method returns early only when both arguments are null.
		if (listStyles == null && listOverrides == null)
		{
			return;
		}
		using (new WriteScope(ref Writer))
		{
			// List styles are written in scope 0 before overrides in scope 17.
			using (new WriteScope(ref Writer, 0, 0))
			{
				WriteListStyles(listStyles);
			}
			using (new WriteScope(ref Writer, 17, 0))
			{
				WriteListOverrides(listStyles, listOverrides);
			}
		}
	}
}
