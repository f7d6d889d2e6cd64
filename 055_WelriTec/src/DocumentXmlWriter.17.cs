/*
 * Helpers for the XML writer that decide whether a paragraph's spacing or row height is written,
 * and that resolve a paragraph's list formatting by walking its style chain. They also map texture
 * and outline enums to numbers, write a list's number-format attribute, and keep running list
 * numbers. NextListNumber and ResetListCounters share the per-style counter dictionaries from
 * GetListCounters(), keyed by CustomStyleName and then by level. CloseListLevel works off the
 * defaultLevel field.
 */
using WelriTec;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;
using System.Collections.Generic;
using System.Linq;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// Returns false in only two cases; every other path returns true. The first is a table-cell
	/// paragraph whose row height is at most its first text range's font size, for example height
	/// 10 against font 12. The second is a non-list body paragraph whose LineSpacing is at most the
	/// hqm() value of its first TextRange.
	/// </summary>
	private bool ShouldSkipParagraph(ParagraphFormat A_0)
	{
		float rowHeight;
		Paragraph cellParagraph;
		TextRange firstRange;
		Paragraph paragraph;
		TextRange textRange;
		IDocumentObject item;
		TableCell cell;
		if (A_0.OwnerBase == null)
		{
			return true;
		}
		if (A_0.OwnerBase.OwnerBase is TableCell)
		{
			if (!(A_0.OwnerBase is Paragraph))
			{
				return true;
			}
			cell = A_0.OwnerBase.OwnerBase as TableCell;
			cellParagraph = A_0.OwnerBase as Paragraph;
			// A fresh TextRange supplies default character formatting when the cell paragraph is
			// empty or does not start with a text range.
			firstRange = new TextRange(cellParagraph.Document);
			rowHeight = cell.OwnerRow.Height;
			if (cellParagraph.Items.Count > 0 && cellParagraph.Items.FirstItem is TextRange)
			{
				firstRange = cellParagraph.Items.FirstItem as TextRange;
			}
			if (rowHeight <= firstRange.CharacterFormat.FontSize)
			{
				return false;
			}
			return true;
		}
		if (!(A_0.OwnerBase.OwnerBase is Body))
		{
			return true;
		}
		if (!(A_0.OwnerBase is Paragraph))
		{
			return true;
		}
		paragraph = A_0.OwnerBase as Paragraph;
		if (paragraph.Items.Count <= 0)
		{
			return true;
		}
		if (paragraph.ListFormat.ListType != ListType.NoList)
		{
			return true;
		}
		item = paragraph.Items.FirstItem;
		// The walk stops on the last item even if it is not a TextRange, so the type test after
		// the loop is still needed.
		while (item.NextSibling != null && item.DocumentObjectType != DocumentObjectType.TextRange)
		{
			item = item.NextSibling as DocumentObject;
		}
		if (!(item is TextRange))
		{
			return true;
		}
		textRange = item as TextRange;
		if (A_0.LineSpacing <= textRange.CharacterFormat.CharacterProps.hqm())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Only writes the end element and raw text when a level is open (defaultLevel &gt;= 0).
	/// Resetting to -1 makes a second call write nothing.
	/// </summary>
	private void CloseListLevel(int A_0)
	{
		if (this.defaultLevel >= 0)
		{
			this.writer.WriteEndElement();
			this.writer.WriteRaw(BookmarkStart.b("", 19));
		}
		this.defaultLevel = -1;
	}

	/// <summary>
	/// Maps a texture style to a shade percentage. Several styles share a value; for example,
	/// Texture55Percent and Texture57Pt5Percent both give 55. Any style not listed falls through to
	/// 0.
	/// </summary>
	private float GetTexturePercent(TextureStyle A_0)
	{
		switch (A_0)
		{
		case TextureStyle.Texture2Pt5Percent:
		case TextureStyle.Texture5Percent:
		case TextureStyle.Texture7Pt5Percent:
			return 5f;
		case TextureStyle.Texture10Percent:
			return 10f;
		case TextureStyle.Texture12Pt5Percent:
			return 12.5f;
		case TextureStyle.Texture15Percent:
			return 15f;
		case TextureStyle.Texture17Pt5Percent:
			return 17.5f;
		case TextureStyle.Texture20Percent:
			return 20f;
		case TextureStyle.Texture22Pt5Percent:
			return 0f;
		case TextureStyle.Texture25Percent:
			return 27.5f;
		case TextureStyle.Texture27Pt5Percent:
			return 27.5f;
		case TextureStyle.Texture30Percent:
			return 32.5f;
		case TextureStyle.Texture32Pt5Percent:
			return 32.5f;
		case TextureStyle.Texture35Percent:
			return 35f;
		case TextureStyle.Texture37Pt5Percent:
			return 37.5f;
		case TextureStyle.Texture40Percent:
			return 40f;
		case TextureStyle.Texture42Pt5Percent:
			return 40f;
		case TextureStyle.Texture45Percent:
			return 45f;
		case TextureStyle.Texture47Pt5Percent:
			return 45f;
		case TextureStyle.Texture50Percent:
			return 50f;
		case TextureStyle.Texture52Pt5Percent:
			return 50f;
		case TextureStyle.Texture55Percent:
		case TextureStyle.Texture57Pt5Percent:
			return 55f;
		case TextureStyle.Texture60Percent:
			return 60f;
		case TextureStyle.Texture62Pt5Percent:
			return 62.5f;
		case TextureStyle.Texture65Percent:
		case TextureStyle.Texture67Pt5Percent:
			return 65f;
		case TextureStyle.Texture70Percent:
		case TextureStyle.Texture72Pt5Percent:
			return 70f;
		case TextureStyle.Texture75Percent:
		case TextureStyle.Texture77Pt5Percent:
			return 75f;
		case TextureStyle.Texture80Percent:
		case TextureStyle.Texture82Pt5Percent:
			return 80f;
		case TextureStyle.Texture85Percent:
			return 85f;
		case TextureStyle.Texture87Pt5Percent:
			return 87.5f;
		case TextureStyle.Texture90Percent:
		case TextureStyle.Texture92Pt5Percent:
			return 90f;
		case TextureStyle.Texture95Percent:
		case TextureStyle.Texture97Pt5Percent:
			return 95f;
		case TextureStyle.TextureSolid:
			return 100f;
		}
		return 0f;
	}

	/// <summary>
	/// Keeps the paragraph's own ListFormat when the paragraph has no style, uses "List Paragraph",
	/// already has both a level and a list style, or is an empty list. Otherwise it builds a new
	/// ListFormat and climbs from the named style through BaseStyle.
	/// </summary>
	private ListFormat ResolveListFormat(Paragraph A_0)
	{
		ListFormat listFormat;
		ParagraphStyle paragraphStyle;
		ParagraphStyle baseStyle;
		if (string.IsNullOrEmpty(A_0.StyleName))
		{
			return A_0.ListFormat;
		}
		if (A_0.StyleName == "List Paragraph")
		{
			return A_0.ListFormat;
		}
		if (A_0.ListFormat.CurrentListLevel != null && A_0.ListFormat.CurrentListStyle != null)
		{
			return A_0.ListFormat;
		}
		if (A_0.ListFormat.IsEmptyList)
		{
			return A_0.ListFormat;
		}
		listFormat = new ListFormat(A_0);
		paragraphStyle = null;
		// The loop runs while both CurrentListLevel and CurrentListStyle are null. It exits early
		// once a style in the chain is missing or has no ListFormat.
		while (listFormat.CurrentListLevel == null && listFormat.CurrentListStyle == null)
		{
			if (paragraphStyle == null)
			{
				paragraphStyle = A_0.Document.Styles.FindByName(A_0.StyleName) as ParagraphStyle;
			}
			else
			{
				paragraphStyle = paragraphStyle.BaseStyle;
			}
			if (paragraphStyle == null || paragraphStyle.ListFormat == null)
			{
				return listFormat;
			}
			// The style's level number is taken only while the result is still at level 0 and the
			// style's level lies in 0..8. Otherwise the first outline level found on the
			// paragraph's style chain sets the level; for example, Level3 gives 2.
			if (listFormat.ListLevelNumber == 0 && paragraphStyle.ListFormat.CurrentListLevel != null && paragraphStyle.ListFormat.CurrentListLevel.LevelNumber >= 0 && paragraphStyle.ListFormat.CurrentListLevel.LevelNumber <= 8)
			{
				listFormat.ListLevelNumber = paragraphStyle.ListFormat.ListLevelNumber;
			}
			else
			{
				baseStyle = A_0.ParaStyle;
				while (baseStyle != null)
				{
					int num = this.GetOutlineLevelIndex(baseStyle.ParagraphFormat);
					if (num != -1)
					{
						listFormat.ListLevelNumber = num;
						break;
					}
					baseStyle = baseStyle.BaseStyle;
				}
			}
			// A custom list style is applied only while the result still has no list style, so a
			// nearer style's choice is not overwritten by a base style.
			if (listFormat.CurrentListStyle == null && !string.IsNullOrEmpty(paragraphStyle.ListFormat.CustomStyleName))
			{
				listFormat.ApplyStyle(paragraphStyle.ListFormat.CustomStyleName);
			}
		}
		return listFormat;
	}

	/// <summary>
	/// Converts Level1..Level9 to zero-based indexes 0..8. Any other outline level gives -1, which
	/// callers treat as "no level found".
	/// </summary>
	private int GetOutlineLevelIndex(ParagraphFormat A_0)
	{
		switch (A_0.OutlineLevel)
		{
		case OutlineLevel.Level1:
			return 0;
		case OutlineLevel.Level2:
			return 1;
		case OutlineLevel.Level3:
			return 2;
		case OutlineLevel.Level4:
			return 3;
		case OutlineLevel.Level5:
			return 4;
		case OutlineLevel.Level6:
			return 5;
		case OutlineLevel.Level7:
			return 6;
		case OutlineLevel.Level8:
			return 7;
		case OutlineLevel.Level9:
			return 8;
		default:
			return -1;
		}
	}

	/// <summary>
	/// Writes one attribute whose value depends on the pattern. Bullets branch on the current level
	/// (0 to 5, then default), so CurrentListLevel must be non-null for bullet lists.
	/// </summary>
	private void WriteNumberFormat(ListPatternType A_0, ListFormat A_1)
	{
		string value = null;
		if (A_0 == ListPatternType.Bullet)
		{
			switch (A_1.CurrentListLevel.LevelNumber)
			{
			case 0:
				value = BookmarkStart.b("", 2);
				break;
			case 1:
				value = BookmarkStart.b("", 2);
				break;
			case 2:
				value = BookmarkStart.b("", 2);
				break;
			case 3:
				value = BookmarkStart.b("", 2);
				break;
			case 4:
				value = BookmarkStart.b("", 2);
				break;
			case 5:
				value = BookmarkStart.b("", 2);
				break;
			default:
				value = BookmarkStart.b("", 2);
				break;
			}
		}
		else
		{
			switch (A_0)
			{
			case ListPatternType.UpRoman:
				value = BookmarkStart.b("", 2);
				break;
			case ListPatternType.LowRoman:
				value = BookmarkStart.b("", 2);
				break;
			case ListPatternType.UpLetter:
				value = BookmarkStart.b("", 2);
				break;
			case ListPatternType.LowLetter:
				value = BookmarkStart.b("", 2);
				break;
			default:
				value = BookmarkStart.b("", 2);
				break;
			}
		}
		this.writer.WriteAttributeString(BookmarkStart.b("", 2), value);
	}

	/// <summary>
	/// Returns -1 for paragraphs outside any list, so callers can compare it against real levels 0
	/// and up.
	/// </summary>
	private int GetListLevel(ListFormat A_0)
	{
		if (A_0.ListType != ListType.NoList)
		{
			return A_0.ListLevelNumber;
		}
		return -1;
	}

	/// <summary>
	/// Counters store the next number to hand out. For a known level, the method returns the stored
	/// value, stores value + 1, and resets each consecutive deeper level to 1. For example, level 0
	/// = 3 and level 1 = 5 returns 3 and leaves level 0 = 4 and level 1 = 1. Bullets always get 1.
	/// </summary>
	private int NextListNumber(ListFormat A_0)
	{
		Dictionary<int, int> counters;
		Dictionary<int, int> newCounters;
		ListLevel listLevel;
		int num;
		int level;
		if (A_0.CurrentListLevel.PatternType == ListPatternType.Bullet)
		{
			return 1;
		}
		if (GetListCounters().ContainsKey(A_0.CustomStyleName))
		{
			counters = GetListCounters()[A_0.CustomStyleName];
			if (counters.ContainsKey(A_0.ListLevelNumber))
			{
				num = counters[A_0.ListLevelNumber];
				counters[A_0.ListLevelNumber] = num + 1;
				level = A_0.ListLevelNumber;
				// The reset stops at the first missing deeper level, so levels beyond a gap keep
				// their counts.
				while (counters.ContainsKey(level + 1))
				{
					counters[level + 1] = 1;
					level++;
				}
				return num;
			}
			// A level not seen before for this style starts at its StartAt. StartAt + 1 is stored
			// for the next call.
			listLevel = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
			counters.Add(A_0.ListLevelNumber, listLevel.StartAt + 1);
			return listLevel.StartAt;
		}
		// For a style not seen before, levels 0 through the current one are seeded with StartAt +
		// 1. Only the current level's StartAt is returned.
		newCounters = new Dictionary<int, int>();
		GetListCounters().Add(A_0.CustomStyleName, newCounters);
		listLevel = A_0.CurrentListStyle.Levels[A_0.ListLevelNumber];
		for (int i = 0; i <= listLevel.LevelNumber; i++)
		{
			newCounters.Add(i, A_0.CurrentListStyle.Levels[i].StartAt + 1);
		}
		return listLevel.StartAt;
	}

	/// <summary>
	/// Does nothing when fontIndexMap is null or the style has no counters. With A_1 true, every
	/// stored level is reset. With A_1 false, level 0 and levels marked NoRestartByHigher keep
	/// their counts.
	/// </summary>
	private void ResetListCounters(ListFormat A_0, bool A_1)
	{
		if (this.fontIndexMap == null)
		{
			return;
		}
		if (!GetListCounters().ContainsKey(A_0.CustomStyleName))
		{
			return;
		}
		Dictionary<int, int> counters = GetListCounters()[A_0.CustomStyleName];
		// Keys are copied into an array first so the loop can assign counters[level] without
		// enumerating the dictionary it changes.
		int[] levels = new int[counters.Keys.Count];
		counters.Keys.CopyTo(levels, 0);
		for (int i = 0; i < levels.Length; i++)
		{
			int level = levels[i];
			if (!A_1 && (level == 0 || A_0.CurrentListStyle.Levels[level].NoRestartByHigher))
			{
				continue;
			}
			// The counter is set to StartAt itself, not StartAt + 1, so the next NextListNumber
			// call for that level returns StartAt.
			counters[level] = A_0.CurrentListStyle.Levels[level].StartAt;
		}
	}
}
