/*
 * Turns list-table and list-override-table control words into ListStyle and ListLevel objects on
 * the document, and copies chosen character properties from one format to another.
 * ApplyListProperty switches on the control word. A few cases create a new current list style or
 * open a level through BeginListDefinition. Most cases then set fields on the level returned by
 * GetCurrentListLevel, so a level must already be open when those words arrive. GetTableType
 * decides whether a style token registers a new document list style or records an override id that
 * a later case re-keys. Words no case matches go to ApplyDefaultProperty.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Interface;
using System.Text.RegularExpressions;
using WelriTec.Documents;
using WelriTec.Formatting;
internal partial class RtfReader : IDisposable
{
	private void ApplyListProperty(string token, string controlWord, string parameter)
	{
		string listName = null;
		// After the levelnfc case sets hasPendingStyle, a token that starts with an apostrophe and
		// matches the regex adds two entries, groups 1 and 2, to the level-text list; the pn and
		// naturalnumbers cases later extend the last entry.
		if (hasPendingStyle && !string.IsNullOrEmpty(token) && token[0] == '\'')
		{
			List<string> levelText = (List<string>)Properties[""];
			Match match = ControlWordRegex.Match(token);
			if (match.Success)
			{
				levelText.Add(match.Groups[1].Value);
				levelText.Add(match.Groups[2].Value);
			}
		}
		switch (controlWord)
		{
		case "listformattingafter":
			SetCurrentListStyle(new ListStyle(document));
			// A GUID gives each new style a distinct name, and -1 makes the first
			// BeginListDefinition raise CurrentListIndex to 0.
			listName = "" + Guid.NewGuid().ToString();
			currentListName = listName;
			GetCurrentListStyle().Name = listName;
			CurrentListIndex = -1;
			return;
		case "leveljc":
			if (GetTableType() != RtfTableType.ListOverrideTable)
			{
				return;
			}
			// Maps the token to the name of every document list style whose ListStyleId equals the
			// recorded override id; existing keys are not replaced, so the first mapping for a
			// token wins.
			for (int index = 0; index < document.ListStyles.Count; index++)
			{
				if (document.ListStyles[index].ListStyleId == currentListName2)
				{
					string styleName = document.ListStyles[index].Name;
					if (!StyleAliases.ContainsKey(token))
					{
						StyleAliases.Add(token, styleName);
					}
				}
			}
			// Moves the override entry from the old id key to the token and keeps its value.
			if (GetListOverrides().ContainsKey(currentListName2))
			{
				string overrideValue = GetListOverrides()[currentListName2];
				GetListOverrides().Remove(currentListName2);
				GetListOverrides().Add(token, overrideValue);
			}
			return;
		case "levelspace":
			BeginListDefinition();
			return;
		case "leveljcn":
			// Parameters other than 0, 1 or 3 leave FollowCharacter unchanged; a non-numeric
			// parameter makes Convert.ToInt32 throw.
			switch (Convert.ToInt32(parameter))
			{
			case 0:
				GetCurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
				break;
			case 1:
				GetCurrentListLevel().FollowCharacter = FollowCharacterType.Space;
				break;
			case 3:
				GetCurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
				break;
			}
			return;
		case "lfolevel":
			GetCurrentListLevel().StartAt = Convert.ToInt32(parameter);
			return;
		case "levelindentsame":
		case "leveltentative":
		{
			int numberFormat = Convert.ToInt32(parameter);
			// 23 makes the level a bullet and returns before ListType is touched; any other value
			// makes the style Numbered, and values above 4 fall back to Arabic (5 gives Arabic).
			if (numberFormat == 23)
			{
				GetCurrentListLevel().PatternType = ListPatternType.Bullet;
				return;
			}
			GetCurrentListStyle().ListType = ListType.Numbered;
			switch (numberFormat)
			{
			case 0:
				GetCurrentListLevel().PatternType = ListPatternType.Arabic;
				break;
			case 1:
				GetCurrentListLevel().PatternType = ListPatternType.UpRoman;
				break;
			case 2:
				GetCurrentListLevel().PatternType = ListPatternType.LowRoman;
				break;
			case 3:
				GetCurrentListLevel().PatternType = ListPatternType.UpLetter;
				break;
			case 4:
				GetCurrentListLevel().PatternType = ListPatternType.LowLetter;
				break;
			default:
				GetCurrentListLevel().PatternType = ListPatternType.Arabic;
				break;
			}
			return;
		}
		case "listname":
			// Values outside 0 to 2 leave the alignment as it was.
			switch (Convert.ToInt32(parameter))
			{
			case 0:
				GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
				break;
			case 1:
				GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
				break;
			case 2:
				GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
				break;
			}
			return;
		case "keepn":
		{
			int noRestart = Convert.ToInt32(parameter);
			// Only 0 or 1 changes the flag; other values keep the current setting.
			if (noRestart == 1)
			{
				GetCurrentListLevel().NoRestartByHigher = true;
			}
			else if (noRestart == 0)
			{
				GetCurrentListLevel().NoRestartByHigher = false;
			}
			return;
		}
		case "pxindent":
		case "fbidi":
		{
			// The same converted value sets both the left indent and the text position.
			float leftIndent = ConvertTwipsToPoints(parameter);
			GetCurrentListLevel().ParagraphFormat.LeftIndent = leftIndent;
			GetCurrentListLevel().TextPosition = leftIndent;
			return;
		}
		case "pnindent":
		{
			float firstLineIndent = ConvertTwipsToPoints(parameter);
			GetCurrentListLevel().ParagraphFormat.FirstLineIndent = firstLineIndent;
			return;
		}
		case "hres":
		{
			float hangingIndent = ConvertTwipsToPoints(parameter);
			// Negating it turns a positive hanging amount into a negative first-line indent, so a
			// converted 18 becomes -18.
			GetCurrentListLevel().ParagraphFormat.FirstLineIndent = -hangingIndent;
			return;
		}
		case "ls":
		case "level":
			// In the list table, the first time a token appears it adds a document list style,
			// copied from the current style and tagged with the token. A repeated token only
			// replaces the dictionary entry, so no second document style is added.
			if (GetTableType() == RtfTableType.ListTable)
			{
				if (ListStyles.ContainsKey(token))
				{
					ListStyles[token] = GetCurrentListStyle();
					return;
				}
				ListStyles.Add(token, GetCurrentListStyle());
				listName = "" + Guid.NewGuid().ToString();
				ListStyle listStyle = document.AddListStyle(GetCurrentListStyle().ListType, listName);
				CopyListStyle(GetCurrentListStyle(), listStyle);
				listStyle.Name = listName;
				listStyle.ListStyleId = token;
			}
			else if (GetTableType() == RtfTableType.ListOverrideTable)
			{
				// In the override table, this only records the token as the override id that the
				// leveljc case later uses.
				CurrentListIndex = -1;
				currentListName2 = token;
			}
			return;
		case "levelnumbers":
			// This flag enables the levelfollow case; BeginListDefinition clears it, so the tab
			// applies only if this word comes after the level was opened.
			hasTabStop = true;
			return;
		case "levelfollow":
		{
			float tabPosition = ConvertTwipsToPoints(parameter);
			if (hasTabStop)
			{
				GetCurrentListLevel().TabSpaceAfter = tabPosition;
			}
			return;
		}
		case "levelold":
			GetCurrentListLevel().TabSpaceAfter = ConvertTwipsToPoints(parameter);
			return;
		case "levelstartat":
			// Scans the whole font table and compares the second field of each split key with the
			// parameter; each match overwrites the font, so the last match wins.
			foreach (KeyValuePair<string, RtfFontInfo> font in FontTable)
			{
				string[] fields = SplitIntoFields(font.Key);
				if (fields[1] == parameter)
				{
					SetCurrentFont(font.Value);
					GetCurrentListLevel().CharacterFormat.FontName = GetCurrentFont().GetFontName();
				}
			}
			return;
		case "pn":
		{
			// The cast keeps the low 16 bits, so adding 65536 still gives the parameter's code
			// unit: 8226 stays 8226 and -4064 becomes 61472. Non-bullet levels need a list with at
			// least one entry from the levelnfc case; otherwise lastIndex is -1 and the indexer
			// throws.
			char character = (char)(65536 + Convert.ToInt32(parameter));
			if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
			{
				GetCurrentListLevel().BulletCharacter = character.ToString();
				return;
			}
			List<string> levelText = (List<string>)Properties[""];
			int lastIndex = levelText.Count - 1;
			levelText[lastIndex] = levelText[lastIndex] + character.ToString();
			return;
		}
		case "naturalnumbers":
		{
			// Subtracting makes a parameter of 4064 give 61472.
			char character = (char)(65536 - Convert.ToInt32(parameter));
			if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
			{
				GetCurrentListLevel().BulletCharacter = character.ToString();
				return;
			}
			List<string> levelText = (List<string>)Properties[""];
			int lastIndex = levelText.Count - 1;
			levelText[lastIndex] = levelText[lastIndex] + character.ToString();
			return;
		}
		case "levelnfc":
			// Starts a new, empty level-text list and turns on capture of apostrophe tokens.
			hasPendingStyle = true;
			GetPropertyMap()[""] = new List<string>();
			Properties = GetPropertyMap();
			return;
		case "pnhang":
			// Only a word with no parameter marks the style as simple.
			if (parameter == "")
			{
				GetCurrentListStyle().IsSimple = true;
			}
			return;
		case "ilfo":
			GetCurrentListStyle().IsHybrid = true;
			return;
		default:
			ApplyDefaultProperty(token, controlWord, parameter);
			return;
		}
	}

	/// <summary>
	/// Raises CurrentListIndex. In the list table it creates a level and takes the index that Add
	/// returns. In the override table it reuses the existing level at the raised index, so those
	/// levels must already exist in order, or the indexer fails. It then clears both flags and
	/// starts a new paragraph.
	/// </summary>
	private void BeginListDefinition()
	{
		BookmarkStack.Push("");
		IsInField = true;
		CurrentListIndex++;
		if (GetTableType() == RtfTableType.ListTable)
		{
			SetCurrentListLevel(new ListLevel(GetCurrentListStyle()));
			CurrentListIndex = GetCurrentListStyle().Levels.Add(GetCurrentListLevel());
		}
		else if (GetTableType() == RtfTableType.ListOverrideTable)
		{
			SetCurrentListLevel(GetCurrentListStyle().Levels[CurrentListIndex]);
		}
		hasPendingStyle = false;
		hasTabStop = false;
		currentParagraph = new Paragraph(document);
		DisableWidowControl(GetCurrentParagraph().Format);
		CurrentFrame = CreateSourceFormat();
	}

    /// <summary>
    /// Copies a property only when source.HasValue reports it as set, and does nothing when either
    /// format is null. An underline of None is never copied, so it cannot clear the target's
    /// underline.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if (source == null || target == null)
        {
            return;
        }
        if (source.HasValue(3))
        {
            target.FontSize = source.FontSize;
        }
        if (source.HasValue(1))
        {
            target.TextColor = source.TextColor;
        }
        if (source.HasValue(2) && source.FontName != "")
        {
            target.FontName = source.FontName;
            if (source.FontName == "" || source.FontName == "")
            {
                target.Italic = true;
            }
        }
        if (source.HasValue(4))
        {
            target.Bold = source.Bold;
        }
        if (source.HasValue(5))
        {
            target.Italic = source.Italic;
        }
        if (source.HasValue(7) && source.UnderlineStyle != UnderlineStyle.None)
        {
            target.UnderlineStyle = source.UnderlineStyle;
        }
        if (source.HasValue(63))
        {
            target.HighlightColor = source.HighlightColor;
        }
        if (source.HasValue(50))
        {
            target.IsShadow = source.IsShadow;
        }
        if (source.HasValue(18))
        {
            target.CharacterSpacing = source.CharacterSpacing;
        }
        if (source.HasValue(17))
        {
            target.Position = source.Position;
        }
        if (source.HasValue(14))
        {
            target.DoubleStrike = source.DoubleStrike;
        }
        if (source.HasValue(51))
        {
            target.Emboss = source.Emboss;
        }
        if (source.HasValue(52))
        {
            target.Engrave = source.Engrave;
        }
        if (source.HasValue(10))
        {
            target.SubSuperScript = source.SubSuperScript;
        }
        if (source.HasValue(9))
        {
            target.TextBackgroundColor = source.TextBackgroundColor;
        }
        if (source.HasValue(54))
        {
            target.AllCaps = source.AllCaps;
        }
        // The bidi font name and size are copied without HasValue checks whenever source.Bidi is
        // true.
        if (source.Bidi)
        {
            target.Bidi = true;
            target.FontNameBidi = source.FontNameBidi;
            target.FontSizeBidi = source.FontSizeBidi;
        }
        if (source.HasValue(59))
        {
            target.BoldBidi = source.BoldBidi;
        }
        if (source.HasValue(109))
        {
            target.FieldVanish = source.FieldVanish;
        }
        if (source.HasValue(53))
        {
            target.Hidden = source.Hidden;
        }
        if (source.HasValue(55))
        {
            target.IsSmallCaps = source.IsSmallCaps;
        }
    }
}
