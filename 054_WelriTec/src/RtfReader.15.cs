/*
 * Builds list definitions from RTF list-table and list-override-table control words, and copies
 * set character properties between formats. ParamMatch is the dispatcher: "listid" starts a new
 * ListStyle, "kw02" calls BeginListLevel to open a level, and most other keys then set properties
 * on the current style or level. "kw15"/"listtemplateid" either registers the style in the
 * document (list table) or selects a registered style by id (override table). The methods share
 * reader state: inListBlock, pendingListLevels, currentListIndex, listName and the listStyles map.
 * Keys that are not handled fall through to ApplyRtfControlWord.
 */
using System;
using System.Collections.Generic;
using Spire.License;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfReader : IDisposable
{
    /// <summary>
    /// Handles one parsed control word: value is the raw token, id selects the case, and param is
    /// its argument. Numeric cases use Convert.ToInt32, which returns 0 for a null param and throws
    /// on non-numeric text.
    /// </summary>
    private void ParamMatch(string value, string id, string param)
    {
        #region code

        // Inside a "kw23" block, a token starting with an apostrophe is matched against
        // ControlWordPattern, and its two captured groups are collected as level prefix text.
        if (inListBlock && !string.IsNullOrEmpty(value) && value[0] == '\'')
        {
            // This cast relies on "kw23" having already stored a list under "levelPrefix" in
            // pendingListLevels.
            List<string> prefix = (List<string>)pendingListLevels["levelPrefix"];
            Match match = ControlWordPattern.Match(value);
            if (match.Success)
            {
                prefix.Add(match.Groups[1].Value);
                prefix.Add(match.Groups[2].Value);
            }
        }

        // Most cases act on GetCurrentListLevel or GetCurrentListStyle, so "listid" and "kw02"
        // must come before the level properties they apply to.
        switch (id)
        {
            case @"listid":

                SetCurrentListStyle(new ListStyle(document));
                // A fresh GUID suffix gives every style created here a distinct name, even when
                // the same list id appears again.
                Guid guid = Guid.NewGuid();
                string guidString = guid.ToString();
                string name = "msoList" + guidString;
                currentStyleName = name;
                GetCurrentListStyle().Name = name;
                // Starts at -1 so that the first BeginListLevel increment makes the index 0.
                currentListIndex = -1;

                break;
            case "kw01":

                // Outside the override table this key does nothing.
                if (GetTableType() != RtfTableType.ListOverrideTable)
                    break;

                // Every document style whose ListStyleId equals the current listName maps value to
                // that style's name; the first mapping for a given value is kept.
                for (int i = 0; i < document.ListStyles.Count; ++i)
                {
                    if (document.ListStyles[i].ListStyleId == listName)
                    {
                        string styleName = document.ListStyles[i].Name;
                        if (!listNameAliases.ContainsKey(value))
                            listNameAliases.Add(value, styleName);
                    }
                }

                // Re-keys the string map entry from listName to value and keeps its mapped string.
                if (GetStringMap().ContainsKey(listName))
                {
                    string mapped = GetStringMap()[listName];
                    GetStringMap().Remove(listName);
                    GetStringMap().Add(value, mapped);
                }

                break;
            case "kw02":

                BeginListLevel();
                break;

            case "kw03":

                int follow = Convert.ToInt32(param);
                // Values 0, 1 and 3 are mapped; 2 or any other value leaves FollowCharacter
                // unchanged.
                switch (follow)
                {
                    case 0: GetCurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
                        break;

                    case 1: GetCurrentListLevel().FollowCharacter = FollowCharacterType.Space;
                        break;

                    case 3: GetCurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
                        break;
                }

                break;
            case "kw04":

                // Only sets a flag here; the flag is read elsewhere.
                hasPendingStyle = true;
                break;

            case "kw05":

                formattingPending = true;
                break;

            case "kw06":

                GetCurrentListLevel().StartAt = Convert.ToInt32(param);
                break;

            case @"levelnfc":
            case @"levelnfcn":

                // The value 23 returns early, so only non-bullet values switch the style to
                // Numbered.
                int operation = Convert.ToInt32(param);
                if (operation == 23) // bullet
                {
                    GetCurrentListLevel().PatternType = ListPatternType.Bullet;
                    break;
                }

                GetCurrentListStyle().ListType = ListType.Numbered;
                switch (operation)
                {
                    case 0: GetCurrentListLevel().PatternType = ListPatternType.Arabic;
                        break;

                    case 1: GetCurrentListLevel().PatternType = ListPatternType.UpRoman;
                        break;

                    case 2: GetCurrentListLevel().PatternType = ListPatternType.LowRoman;
                        break;

                    case 3: GetCurrentListLevel().PatternType = ListPatternType.UpLetter;
                        break;

                    case 4: GetCurrentListLevel().PatternType = ListPatternType.LowLetter;
                        break;

                    // Values without a case, e.g. 5, fall back to Arabic numbering.
                    default:
                        GetCurrentListLevel().PatternType = ListPatternType.Arabic;
                        break;
                }

                break;
            case "kw09":

                int alignment = Convert.ToInt32(param);
                // Values 0 to 2 set the alignment; other values leave it unchanged.
                switch (alignment)
                {
                    case 0: GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
                        break;

                    case 1: GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
                        break;

                    case 2: GetCurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
                        break;
                }

                break;
            case "kw10":

                int restart = Convert.ToInt32(param);
                // Only 0 and 1 change NoRestartByHigher; any other value keeps the previous
                // setting.
                if (restart == 1)
                    GetCurrentListLevel().NoRestartByHigher = true;
                else if (restart == 0)
                    GetCurrentListLevel().NoRestartByHigher = false;

                break;
            case "kw11":
            case "kw12":

                // Both keys set the same converted indent as the left indent and as the text
                // position.
                float indent = TwipsToPoints(param);
                GetCurrentListLevel().ParagraphFormat.LeftIndent = indent;
                GetCurrentListLevel().TextPosition = indent;
                break;

            case "kw13":

                GetCurrentListLevel().ParagraphFormat.FirstLineIndent = TwipsToPoints(param);
                break;

            case "kw14":

                // Negates the converted value, so a param of 360 gives -TwipsToPoints(360) as the
                // first-line indent.
                GetCurrentListLevel().ParagraphFormat.FirstLineIndent = -TwipsToPoints(param);
                break;

            case "kw15":
            case "listtemplateid":

                if (GetTableType() == RtfTableType.ListTable)
                {
                    // A known id is re-pointed to the current style object. A new id gets a
                    // document style with a fresh name and copied settings, and the map stores its
                    // Clone.
                    if (listStyles.ContainsKey(value))
                    {
                        listStyles[value] = GetCurrentListStyle();
                    }
                    else
                    {
                        name = "msoList" + Guid.NewGuid().ToString();
                        ListStyle listStyle = document.AddListStyle(GetCurrentListStyle().ListType, name);
                        CopyListStyle(GetCurrentListStyle(), listStyle);
                        listStyle.Name = name;
                        listStyle.ListStyleId = value;
                        listStyles.Add(value, listStyle.Clone() as ListStyle);
                    }
                }
                else if (GetTableType() == RtfTableType.ListOverrideTable)
                {
                    // In the override table, this key selects an already registered style by id,
                    // and the level index resets so that level lookups start from the first level.
                    currentListIndex = -1;
                    listName = value;
                    listIndex = 0;
                    if (listStyles != null && listStyles.ContainsKey(listName))
                        SetCurrentListStyle(listStyles[listName]);
                }

                break;
            case "kw17":

                hasListOverride = true;
                // This flag lets the next "kw18" apply. BeginListLevel clears it, so it lasts only
                // until the next level starts.
                break;

            case "kw18":

                float tabSpace = TwipsToPoints(param);
                if (hasListOverride)
                    GetCurrentListLevel().TabSpaceAfter = tabSpace;
                break;

            case "kw19":

                // Unlike "kw18", this sets the tab space without checking hasListOverride.
                GetCurrentListLevel().TabSpaceAfter = TwipsToPoints(param);
                break;

            case "kw20":

                // Every font entry whose second split key field equals param becomes the current
                // element, so with several matches the last one decides the font name.
                foreach (KeyValuePair<string, FontEntry2> entry in elementsByName)
                {
                    string[] fields = SplitFontFields(entry.Key);
                    if (fields[1] == param)
                    {
                        SetCurrentElement(entry.Value);
                        GetCurrentListLevel().CharacterFormat.FontName = GetCurrentElement().GetFontName();
                    }
                }

                break;
            case "kw21":

                // The unchecked cast wraps modulo 65536, so a param of 65 gives (char)65601, which
                // is (char)65.
                char symbol = unchecked((char)(65536 + Convert.ToInt32(param)));
                if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
                {
                    GetCurrentListLevel().BulletCharacter = symbol.ToString();
                }
                else
                {
                    // Non-bullet levels append the character to the last prefix entry, so the list
                    // must already hold at least one entry.
                    List<string> text = (List<string>)pendingListLevels["levelPrefix"];
                    text[text.Count - 1] = text[text.Count - 1] + symbol.ToString();
                }

                break;
            case "kw22":

                // Subtracts instead of adding: a param of 65 gives (char)65471.
                symbol = unchecked((char)(65536 - Convert.ToInt32(param)));
                if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
                {
                    GetCurrentListLevel().BulletCharacter = symbol.ToString();
                }
                else
                {
                    List<string> text = (List<string>)pendingListLevels["levelPrefix"];
                    text[text.Count - 1] = text[text.Count - 1] + symbol.ToString();
                }

                break;
            case "kw23":

                // Opens a prefix block: it stores an empty list under "levelPrefix" and keeps the
                // same attribute object as pendingListLevels for the apostrophe handling above.
                inListBlock = true;
                GetAttributes()["levelPrefix"] = new List<string>();
                pendingListLevels = GetAttributes();
                break;

            case "kw24":

                // Only the exact parameter "simpleValue" marks the style as simple.
                if (param == "simpleValue")
                    GetCurrentListStyle().IsSimple = true;
                break;

            case "kw25":

                GetCurrentListStyle().IsHybrid = true;
                break;

            default:

                // Keys with no list meaning go to the general control-word handler with all three
                // arguments.
                ApplyRtfControlWord(value, id, param);
                break;
        }

        #endregion
    }

    /// <summary>
    /// Starts a new list level. In the list table it creates the level; in the override table it
    /// reuses an existing level by position. It also resets the per-level flags and paragraph
    /// state.
    /// </summary>
    private void BeginListLevel()
    {
        #region code

        // Pushes "levelGroup" and raises bookmarkPushed so that the group can be matched when it
        // closes.
        bookmarkStack.Push("levelGroup");
        bookmarkPushed = true;
        currentListIndex++;
        if (GetTableType() == RtfTableType.ListTable)
        {
            SetCurrentListLevel(new ListLevel(GetCurrentListStyle()));
            // The index comes from the level's actual position in the style, not from the
            // incremented counter.
            currentListIndex = GetCurrentListStyle().Levels.IndexOfLevel(GetCurrentListLevel());
        }
        else if (GetTableType() == RtfTableType.ListOverrideTable)
        {
            // Indexes into the existing levels, so the selected style must have more levels than
            // currentListIndex.
            SetCurrentListLevel(GetCurrentListStyle().Levels[currentListIndex]);
        }
        inListBlock = false;
        hasListOverride = false;
        // Each level gets a new paragraph, so paragraph formatting read afterwards goes to that
        // paragraph rather than to body text.
        currentParagraph = new Paragraph(document);
        SetCurrentParagraphFormat(GetOrCreateParagraph().Format);
        paragraphState = CreateFormatState();

        #endregion
    }

    /// <summary>
    /// Merges character formatting from source into target, copying only the properties that source
    /// reports through HasValue, so values not set in source stay unchanged in target.
    /// </summary>
    private void CopyCharFormat(CharacterFormat source, CharacterFormat target)
    {
        #region code

        if (source == null || target == null)
            return;

        if (source.HasValue(190))
            target.FontSize = source.FontSize;
        if (source.HasValue(160))
            target.SetTextColor(source.TextColor);
        // A font name equal to "fontName0" is not copied; "fontName1" and "fontName2" are copied
        // and also turn on Italic.
        if (source.HasValue(2) && source.FontName != "fontName0")
        {
            target.FontName = source.FontName;
            if (source.FontName == "fontName1" || source.FontName == "fontName2")
                target.Italic = true;
        }
        if (source.HasValue(60))
            target.Bold = source.Bold;
        if (source.HasValue(70))
            target.Italic = source.Italic;
        // An underline style of None is never copied, so it cannot clear an underline already on
        // target.
        if (source.HasValue(140) && source.UnderlineStyle != UnderlineStyle.None)
            target.UnderlineStyle = source.UnderlineStyle;
        if (source.HasValue(20))
            target.HighlightColor = source.HighlightColor;
        if (source.HasValue(100))
            target.IsShadow = source.IsShadow;
        if (source.HasValue(150))
            target.CharacterSpacing = source.CharacterSpacing;
        if (source.HasValue(200))
            target.Position = source.Position;
        if (source.HasValue(300))
            target.DoubleStrike = source.DoubleStrike;
        if (source.HasValue(170))
            target.Emboss = source.Emboss;
        if (source.HasValue(180))
            target.Engrave = source.Engrave;
        if (source.HasValue(210))
            target.SubSuperScript = source.SubSuperScript;
        if (source.HasValue(9))
            target.TextBackgroundColor = source.TextBackgroundColor;
        if (source.HasValue(120))
            target.AllCaps = source.AllCaps;
        // The bidi fields follow the Bidi flag instead of HasValue, and they can only turn Bidi
        // on, never off.
        if (source.Bidi)
        {
            target.Bidi = true;
            target.FontNameBidi = source.FontNameBidi;
            target.FontSizeBidi = source.FontSizeBidi;
        }
        if (source.HasValue(250))
            target.BoldBidi = source.BoldBidi;
        if (source.HasValue(109))
            target.FieldVanish = source.FieldVanish;
        if (source.HasValue(130))
            target.Hidden = source.Hidden;
        if (source.HasValue(110))
            target.IsSmallCaps = source.IsSmallCaps;

            #endregion
    }
}
