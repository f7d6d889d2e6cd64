/*
 * Writes list, shading, outline and table-of-contents data for a document export through the
 * shared XML writer. List numbers come from a per-style table of counters returned by
 * GetListCounters, keyed by custom style name and then by level number; NextListNumber advances
 * those counters and ResetListCounters rewinds them. WriteHeadingEntry picks a heading's level
 * either from the document TOC's style map or from digits in the style name. It then tags the
 * element that is currently open with a fresh name from NextBookmarkName and records the level and
 * bookmark together with the paragraph text in tocEntries. Every attribute write lands on whatever
 * element the caller has open on the writer.
 */
using System.Collections.Generic;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class DocumentXmlWriter
{
	/// <summary>
	/// A value of -1 means no TOC entry element is open; CloseTocEntry writes an end tag only when
	/// this is 0 or more.
	/// </summary>
	private int currentLevel = -1;
	private bool isActive = true;
	private Stack<bool> nestingStack = new Stack<bool>();
	private int lastHeadingLevel = -1;
	private Dictionary<Comment, string> commentBookmarks = new Dictionary<Comment, string>();
	private Dictionary<int, string[]> commentAttributes = new Dictionary<int, string[]>();
	private List<int> levelNumbers = new List<int>();
	private ColorPalette2 colorHelper = new ColorPalette2();
	private List<string> headingTexts = new List<string>();
	private Stack<bool> fieldStack = new Stack<bool>();

	public DocumentXmlWriter()
	{
	}

	/// <summary>
	/// Runs once per type and sets the shared lock object and formatExtensions before any instance
	/// is used.
	/// </summary>
	static DocumentXmlWriter()
	{
		syncLock = new object();
		formatExtensions = null;
	}

	/// <summary>
	/// The level argument is not read, and the level is set back to -1, so two calls in a row write
	/// only one end tag.
	/// </summary>
	private void CloseTocEntry(int level)
	{
		if (currentLevel >= 0)
		{
			writer.WriteEndElement();
			writer.WriteRaw("");
		}
		currentLevel = -1;
	}

	private void WriteListPatternAttribute(ListPatternType patternType, ListFormat listFormat)
	{
		string value = null;
		// Bullets choose a value by the current list level's number, and every level deeper than 5
		// shares the default; other patterns choose by pattern type instead.
		if (patternType == ListPatternType.Bullet)
		{
			switch (listFormat.CurrentListLevel.LevelNumber)
			{
				case 0:
					value = "";
					break;
				case 1:
					value = "";
					break;
				case 2:
					value = "";
					break;
				case 3:
					value = "";
					break;
				case 4:
					value = "";
					break;
				case 5:
					value = "";
					break;
				default:
					value = "";
					break;
			}
		}
		else
		{
			switch (patternType)
			{
				case ListPatternType.UpRoman:
					value = "";
					break;
				case ListPatternType.LowRoman:
					value = "";
					break;
				case ListPatternType.UpLetter:
					value = "";
					break;
				case ListPatternType.LowLetter:
					value = "";
					break;
				default:
					value = "";
					break;
			}
		}
		writer.WriteAttributeString("", value);
	}

	/// <summary>
	/// Returns -1 for a paragraph that is not in a list or whose format lacks key 1; otherwise
	/// returns the list level number.
	/// </summary>
	private int GetListLevel(ListFormat listFormat)
	{
		if (listFormat.ListType == ListType.NoList)
		{
			return -1;
		}
		if (!listFormat.HasKey(1))
		{
			return -1;
		}
		return listFormat.ListLevelNumber;
	}

	private int NextListNumber(ListFormat listFormat)
	{
		// Bullet items always get 1 and leave the counters untouched. Each stored counter holds
		// the number the next item at that level will receive.
		if (listFormat.CurrentListLevel.PatternType == ListPatternType.Bullet)
		{
			return 1;
		}
		if (GetListCounters().ContainsKey(listFormat.CustomStyleName))
		{
			Dictionary<int, int> counters = GetListCounters()[listFormat.CustomStyleName];
			// The first item at a level not yet counted returns StartAt and stores StartAt + 1.
			if (!counters.ContainsKey(listFormat.ListLevelNumber))
			{
				ListLevel newLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
				counters.Add(listFormat.ListLevelNumber, newLevel.StartAt + 1);
				return newLevel.StartAt;
			}
			int number = counters[listFormat.ListLevelNumber];
			counters[listFormat.ListLevelNumber] = number + 1;
			int level = listFormat.ListLevelNumber;
			// Deeper levels are set back to 1 so that a sub-list after this item starts again; the
			// loop stops at the first level missing from the table.
			while (counters.ContainsKey(level + 1))
			{
				counters[level + 1] = 1;
				level++;
			}
			return number;
		}
		// For the first item of a style, levels 0 through the current one are seeded with StartAt
		// + 1. For example, if level 1 starts at 1, this returns 1 and stores 2 for that level, so
		// the next level-1 item gets 2.
		Dictionary<int, int> styleCounters = new Dictionary<int, int>();
		GetListCounters().Add(listFormat.CustomStyleName, styleCounters);
		ListLevel currentListLevel = listFormat.CurrentListStyle.Levels[listFormat.ListLevelNumber];
		for (int i = 0; i <= currentListLevel.LevelNumber; i++)
		{
			styleCounters.Add(i, listFormat.CurrentListStyle.Levels[i].StartAt + 1);
		}
		return currentListLevel.StartAt;
	}

	private void ResetListCounters(ListFormat listFormat, bool resetAll)
	{
		// Does nothing when no counters exist or the style has none.
		if (listCounters == null)
		{
			return;
		}
		if (!GetListCounters().ContainsKey(listFormat.CustomStyleName))
		{
			return;
		}
		Dictionary<int, int> counters = GetListCounters()[listFormat.CustomStyleName];
		// Keys are copied into an array first, and only then are the counters rewritten.
		int[] levels = new int[counters.Keys.Count];
		int index = 0;
		foreach (int key in counters.Keys)
		{
			levels[index] = key;
			index++;
		}
		for (int i = 0; i < levels.Length; i++)
		{
			// With resetAll, every counted level is reset; otherwise level 0 keeps its count, and
			// a deeper level is reset unless its style level has NoRestartByHigher set. The reset
			// value is StartAt itself, unlike the seeded StartAt + 1.
			if (resetAll || (levels[i] != 0 && !listFormat.CurrentListStyle.Levels[levels[i]].NoRestartByHigher))
			{
				counters[levels[i]] = listFormat.CurrentListStyle.Levels[levels[i]].StartAt;
			}
		}
	}

	/// <summary>
	/// Converts a texture to a shading percentage; half-step textures share a neighbour's value,
	/// for example 2.5% and 7.5% both give 5, and 25% gives 27.5. Any other texture gives 0.
	/// </summary>
	private float GetTexturePercent(TextureStyle texture)
	{
		switch (texture)
		{
			case TextureStyle.TextureSolid:
				return 100f;
			case TextureStyle.Texture5Percent:
			case TextureStyle.Texture2Pt5Percent:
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
			case TextureStyle.Texture25Percent:
			case TextureStyle.Texture27Pt5Percent:
				return 27.5f;
			case TextureStyle.Texture30Percent:
			case TextureStyle.Texture32Pt5Percent:
				return 32.5f;
			case TextureStyle.Texture35Percent:
				return 35f;
			case TextureStyle.Texture37Pt5Percent:
				return 37.5f;
			case TextureStyle.Texture40Percent:
			case TextureStyle.Texture42Pt5Percent:
				return 40f;
			case TextureStyle.Texture45Percent:
			case TextureStyle.Texture47Pt5Percent:
				return 45f;
			case TextureStyle.Texture50Percent:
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
			default:
				return 0f;
		}
	}

	/// <summary>
	/// An empty list format is returned as it stands; otherwise the paragraph resolves its list
	/// format through its applied style.
	/// </summary>
	private ListFormat GetParagraphListFormat(Paragraph paragraph)
	{
		if (paragraph.ListFormat.IsEmptyList)
		{
			return paragraph.ListFormat;
		}
		return paragraph.GetListFormatForApplyStyle();
	}

	/// <summary>
	/// Maps outline levels 1 to 9 onto indexes 0 to 8, and any other level onto -1.
	/// </summary>
	private int GetOutlineLevelIndex(ParagraphFormat format)
	{
		switch (format.OutlineLevel)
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

	private void WriteHeadingEntry(Paragraph paragraph)
	{
		// Paragraphs with no text never get a bookmark or an entry.
		if (!includeHeadings)
		{
			return;
		}
		if (string.IsNullOrEmpty(paragraph.Text))
		{
			return;
		}
		if (document.HasTOC && !document.TOC.UseHeadingStyles)
		{
			// Only the first TOC level whose style name matches and lies within EPubHeadingLevels
			// gets a bookmark. This path returns even when nothing matches, so the name-based path
			// below is skipped.
			foreach (int level in document.TOC.TOCStyles.Keys)
			{
				if (document.TOC.TOCStyles[level].Name == paragraph.StyleName && level <= document.HtmlExportOptions.EPubHeadingLevels)
				{
					string tocBookmark = NextBookmarkName();
					writer.WriteAttributeString("", tocBookmark);
					tocEntries.Add(string.Format("", level, tocBookmark), StripCharacter(paragraph.Text));
					break;
				}
			}
			return;
		}
		// The name-based path continues only when a listed name occurs in the normalized style
		// name.
		if (!IsExcludedStyle(paragraph.StyleName))
		{
			return;
		}
		// The level is read from the style name's digits, and headings deeper than
		// EPubHeadingLevels are skipped.
		int headingLevel = ParseLeadingNumber(paragraph.StyleName);
		if (headingLevel > document.HtmlExportOptions.EPubHeadingLevels)
		{
			return;
		}
		string bookmark = NextBookmarkName();
		writer.WriteAttributeString("", bookmark);
		tocEntries.Add(string.Format("", headingLevel.ToString(), bookmark), StripCharacter(paragraph.Text));
	}

	private bool IsExcludedStyle(string styleName)
	{
		// Returns true at the first listed name contained in the lowercased style name, and false
		// if none match.
		bool result = false;
		string[] names = excludedStyleNames;
		for (int i = 0; i < names.Length; i++)
		{
			string name = names[i];
			string normalized = styleName.ToLower().Replace("", string.Empty);
			if (normalized.Contains(name))
			{
				result = true;
				break;
			}
		}
		return result;
	}

	private string StripCharacter(string text)
	{
		text = text.Replace("", string.Empty);
		return text;
	}

	private int ParseLeadingNumber(string text)
	{
		// The text may be cut at its first ',' or '+' before the scan.
		if (text.Contains(""))
		{
			text = text.Split(new char[] { ',' })[0];
		}
		if (text.Contains(""))
		{
			text = text.Split(new char[] { '+' })[0];
		}
		char[] chars = text.ToCharArray();
		string digits = "";
		// Digits are collected in order until the first '_'; for example, "Style12_3" gives 12. If
		// no digit comes before '_', int.Parse throws FormatException.
		for (int i = 0; i < chars.Length; i++)
		{
			char current = chars[i];
			if (current == '_')
			{
				break;
			}
			int digit;
			if (int.TryParse(current.ToString(), out digit))
			{
				digits += digit.ToString();
			}
		}
		return int.Parse(digits);
	}

	internal string NextBookmarkName()
	{
		string prefix = "";
		// Post-increments the shared counter, so each call returns a different number as long as
		// the counter is not reset.
		int number = bookmarkCounter;
		bookmarkCounter = number + 1;
		return prefix + number;
	}
}
