/*
 * Turns list-definition keywords into list styles and list levels on the document, as part of the
 * ListFormatter partial class. ApplyListFormat looks up each keyword in a shared table built once,
 * gets an index from 0 to 25, and then updates the current list style, the current list level or a
 * collected list of level texts. Keywords that are null or missing from the table go to
 * ApplyRtfControlWord instead. The state shared across calls (current style and level,
 * currentListId, currentStyleId and the collecting flags) makes call order matter: a style or
 * override entry must be set before EnterListLevel creates or fetches a level, and level keywords
 * assume that level exists. CopyCharacterFormat copies explicitly set character properties from
 * one format into another.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

/// <summary>
/// Represents list parser.
/// </summary>
internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Processing list attributes.
    /// </summary>
    private void ApplyListFormat(string token, string keyword, string keyValue)
    {
        // This runs before keyword dispatch, so it applies even when the keyword is null. While
        // collecting is on (case 23 turns it on, EnterListLevel turns it off), each token starting
        // with an apostrophe that NumberPattern matches adds two entries, capture groups 1 and 2,
        // to the collected text list.
        if (isCollectingLists && !string.IsNullOrEmpty(token) && token[0] == '\'')
        {
            List<string> listTexts = (List<string>)listStore[BookmarkStart.b("", 5)];
            Match match = NumberPattern.Match(token);
            if (match.Success)
            {
                listTexts.Add(match.Groups[1].Value);
                listTexts.Add(match.Groups[2].Value);
            }
        }
        // The null check has to come first because Dictionary.TryGetValue throws on a null key.
        if (keyword == null)
        {
            ApplyRtfControlWord(token, keyword, keyValue);
            return;
        }
        // The table is built on the first call and kept in LookupTables, so later calls and
        // instances reuse it; every key maps to its own index from 0 to 25.
        if (LookupTables.ahxe == null)
        {
            Dictionary<string, int> lookup = new Dictionary<string, int>(26);
            lookup.Add(BookmarkStart.b("", 5), 0);
            lookup.Add(BookmarkStart.b("", 5), 1);
            lookup.Add(BookmarkStart.b("", 5), 2);
            lookup.Add(BookmarkStart.b("", 5), 3);
            lookup.Add(BookmarkStart.b("", 5), 4);
            lookup.Add(BookmarkStart.b("", 5), 5);
            lookup.Add(BookmarkStart.b("", 5), 6);
            lookup.Add(BookmarkStart.b("", 5), 7);
            lookup.Add(BookmarkStart.b("", 5), 8);
            lookup.Add(BookmarkStart.b("", 5), 9);
            lookup.Add(BookmarkStart.b("", 5), 10);
            lookup.Add(BookmarkStart.b("", 5), 11);
            lookup.Add(BookmarkStart.b("", 5), 12);
            lookup.Add(BookmarkStart.b("", 5), 13);
            lookup.Add(BookmarkStart.b("", 5), 14);
            lookup.Add(BookmarkStart.b("", 5), 15);
            lookup.Add(BookmarkStart.b("", 5), 16);
            lookup.Add(BookmarkStart.b("", 5), 17);
            lookup.Add(BookmarkStart.b("", 5), 18);
            lookup.Add(BookmarkStart.b("", 5), 19);
            lookup.Add(BookmarkStart.b("", 5), 20);
            lookup.Add(BookmarkStart.b("", 5), 21);
            lookup.Add(BookmarkStart.b("", 5), 22);
            lookup.Add(BookmarkStart.b("", 5), 23);
            lookup.Add(BookmarkStart.b("", 5), 24);
            lookup.Add(BookmarkStart.b("", 5), 25);
            LookupTables.ahxe = lookup;
        }
        int index;
        if (!LookupTables.ahxe.TryGetValue(keyword, out index))
        {
            ApplyRtfControlWord(token, keyword, keyValue);
            return;
        }
        switch (index)
        {
            // Starts a new list style with a unique generated name. Setting currentListId to -1
            // makes the next EnterListLevel increment it to 0, so the first level gets index 0.
            case 0:
                {
                    SetCurrentListStyle(new ListStyle(document));
                    string name = BookmarkStart.b("", 5) + Guid.NewGuid().ToString();
                    lastListName = name;
                    CurrentListStyle().Name = name;
                    currentListId = -1;
                    return;
                }
            case 1:
                {
                    // Only acts inside the override table. Each document style whose id equals
                    // currentStyleId maps this token to its name, but the ContainsKey guard keeps
                    // the first name stored for a token.
                    if (CurrentState() != FormFieldState.ListOverrideTable)
                    {
                        return;
                    }
                    for (int i = 0; i < document.ListStyles.Count; i++)
                    {
                        if (document.ListStyles[i].ListStyleId == currentStyleId)
                        {
                            string styleName = document.ListStyles[i].Name;
                            if (!listStyleNames.ContainsKey(token))
                            {
                                listStyleNames.Add(token, styleName);
                            }
                        }
                    }
                    // Moves the existing style-name map entry from the key currentStyleId to the
                    // key token, keeping its value.
                    if (GetStyleNameMap().ContainsKey(currentStyleId))
                    {
                        string mappedName = GetStyleNameMap()[currentStyleId];
                        GetStyleNameMap().Remove(currentStyleId);
                        GetStyleNameMap().Add(token, mappedName);
                    }
                    return;
                }
            case 2:
                EnterListLevel();
                return;
            case 3:
                // 0, 1 and 3 select tab, space and nothing; any other value, such as 2, leaves
                // FollowCharacter unchanged.
                switch (Convert.ToInt32(keyValue))
                {
                    case 0:
                        CurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
                        break;
                    case 1:
                        CurrentListLevel().FollowCharacter = FollowCharacterType.Space;
                        break;
                    case 3:
                        CurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
                        break;
                }
                return;
            case 4:
                // These two only raise flags that other code reads later.
                pendingStartAt = true;
                return;
            case 5:
                hasTrailingFlag = true;
                return;
            case 6:
                CurrentListLevel().StartAt = Convert.ToInt32(keyValue);
                return;
            case 7:
            case 8:
                {
                    // Convert.ToInt32 returns 0 for a null string and throws for non-numeric text,
                    // so keyValue must be numeric or null here and in the other numeric cases.
                    int patternValue = Convert.ToInt32(keyValue);
                    // Value 23 makes the level a bullet and returns early, leaving the style's
                    // ListType unchanged.
                    if (patternValue == 23)
                    {
                        CurrentListLevel().PatternType = ListPatternType.Bullet;
                        return;
                    }
                    // Any other value marks the whole style as numbered. 1 to 4 pick Roman or
                    // letter patterns, and every other value falls to Arabic, so 0 or 5 both give
                    // Arabic.
                    CurrentListStyle().ListType = ListType.Numbered;
                    switch (patternValue)
                    {
                        case 1:
                            CurrentListLevel().PatternType = ListPatternType.UpRoman;
                            break;
                        case 2:
                            CurrentListLevel().PatternType = ListPatternType.LowRoman;
                            break;
                        case 3:
                            CurrentListLevel().PatternType = ListPatternType.UpLetter;
                            break;
                        case 4:
                            CurrentListLevel().PatternType = ListPatternType.LowLetter;
                            break;
                        default:
                            CurrentListLevel().PatternType = ListPatternType.Arabic;
                            break;
                    }
                    return;
                }
            case 9:
                // Values outside 0 to 2 keep the current alignment.
                switch (Convert.ToInt32(keyValue))
                {
                    case 0:
                        CurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
                        break;
                    case 1:
                        CurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
                        break;
                    case 2:
                        CurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
                        break;
                }
                return;
            case 10:
                {
                    // Only 1 and 0 change the flag; for example, 2 leaves it as it was.
                    int restartValue = Convert.ToInt32(keyValue);
                    if (restartValue == 1)
                    {
                        CurrentListLevel().NoRestartByHigher = true;
                    }
                    else if (restartValue == 0)
                    {
                        CurrentListLevel().NoRestartByHigher = false;
                    }
                    return;
                }
            case 11:
            case 12:
                {
                    // Both keywords set the same value in two places, the paragraph's left indent
                    // and the level's text position.
                    float indent = ParseTwipsToPoints(keyValue);
                    CurrentListLevel().ParagraphFormat.LeftIndent = indent;
                    CurrentListLevel().TextPosition = indent;
                    return;
                }
            case 13:
                {
                    float textIndent = ParseTwipsToPoints(keyValue);
                    CurrentListLevel().ParagraphFormat.FirstLineIndent = textIndent;
                    return;
                }
            case 14:
                {
                    float hangingIndent = ParseTwipsToPoints(keyValue);
                    // The hanging amount is stored as a negative first-line indent, so a parsed 18
                    // becomes -18.
                    CurrentListLevel().ParagraphFormat.FirstLineIndent = -hangingIndent;
                    return;
                }
            case 15:
            case 16:
                {
                    FormFieldState state = CurrentState();
                    // In the list table, a token already registered replaces its stored entry with
                    // the current style and adds nothing to the document. Otherwise a new document
                    // style is created, filled from the current style, named, and tagged with the
                    // token as its id.
                    if (state == FormFieldState.ListTable)
                    {
                        if (listStyles.ContainsKey(token))
                        {
                            listStyles[token] = CurrentListStyle();
                            return;
                        }
                        string name = BookmarkStart.b("", 5) + Guid.NewGuid().ToString();
                        ListStyle listStyle = document.AddListStyle(CurrentListStyle().ListType, name);
                        CopyListStyle(CurrentListStyle(), listStyle);
                        listStyle.Name = name;
                        listStyle.ListStyleId = token;
                        // The stored entry is the Clone result, not the instance added to the
                        // document.
                        listStyles.Add(token, listStyle.Clone() as ListStyle);
                    }
                    else if (state == FormFieldState.ListOverrideTable)
                    {
                        // In the override table the token selects which stored style the following
                        // levels reuse. Resetting currentListId to -1 makes the next
                        // EnterListLevel fetch Levels[0].
                        currentListId = -1;
                        currentStyleId = token;
                        listIndex = 0;
                        if (listStyles != null && listStyles.ContainsKey(currentStyleId))
                        {
                            SetCurrentListStyle(listStyles[currentStyleId]);
                        }
                    }
                    return;
                }
            case 17:
                isSimpleList = true;
                return;
            case 18:
                {
                    float tabSpace = ParseTwipsToPoints(keyValue);
                    // Applies only if case 17 ran since the last EnterListLevel, which clears
                    // isSimpleList; case 19 sets the same property with no condition.
                    if (isSimpleList)
                    {
                        CurrentListLevel().TabSpaceAfter = tabSpace;
                    }
                    return;
                }
            case 19:
                CurrentListLevel().TabSpaceAfter = ParseTwipsToPoints(keyValue);
                return;
            case 20:
                // Compares part [1] of each split scope key with keyValue. Every match sets the
                // current font entry and the level font name, so with several matches the last one
                // wins.
                foreach (KeyValuePair<string, FontEntry2> valuePair in NamedScopes)
                {
                    string definitionName = valuePair.Key;
                    string[] definitionValue = SplitFieldArguments(definitionName);
                    if (definitionValue[1] == keyValue)
                    {
                        SetCurrentFontEntry(valuePair.Value);
                        CurrentListLevel().CharacterFormat.FontName = GetCurrentFontEntry().wmq();
                    }
                }
                return;
            case 21:
            case 22:
                {
                    int code = Convert.ToInt32(keyValue);
                    // With C#'s default unchecked conversion to char, 65536 + code keeps code's
                    // low 16 bits, and 65536 - code gives its 16-bit complement: code 8226 gives
                    // 8226 for index 21 and 57310 for index 22.
                    char symbol = (char)(index == 21 ? 65536 + code : 65536 - code);
                    if (CurrentListLevel().PatternType == ListPatternType.Bullet)
                    {
                        CurrentListLevel().BulletCharacter = symbol.ToString();
                    }
                    else
                    {
                        // For non-bullet levels the character is appended to the last collected
                        // text, so this needs at least one entry already collected.
                        List<string> listTexts = (List<string>)listStore[BookmarkStart.b("", 5)];
                        int last = listTexts.Count - 1;
                        listTexts[last] = listTexts[last] + symbol.ToString();
                    }
                    return;
                }
            case 23:
                isCollectingLists = true;
                // Starts an empty text list under the fixed key and keeps a reference to the store
                // so the collecting branch at the top can add to it.
                GetListStore()[BookmarkStart.b("", 5)] = new List<string>();
                listStore = GetListStore();
                return;
            case 24:
                // IsSimple is set only when keyValue equals one specific string; any other value
                // leaves it unchanged.
                if (keyValue == BookmarkStart.b("", 5))
                {
                    CurrentListStyle().IsSimple = true;
                }
                return;
            case 25:
                CurrentListStyle().IsHybrid = true;
                return;
            default:
                ApplyRtfControlWord(token, keyword, keyValue);
                return;
        }
    }

    /// <summary>
    /// Opens a new list level.
    /// </summary>
    private void EnterListLevel()
    {
        // Each level pushes a marker onto bookmarkStack, marks the formatter as nested and moves
        // currentListId forward by one.
        bookmarkStack.Push(BookmarkStart.b("", 18));
        isNested = true;
        currentListId++;
        // In the list table a new level is added to the current style, and currentListId takes
        // whatever Levels.Add returns.
        if (CurrentState() == FormFieldState.ListTable)
        {
            SetCurrentListLevel(new ListLevel(CurrentListStyle()));
            currentListId = CurrentListStyle().Levels.Add(CurrentListLevel());
        }
        else if (CurrentState() == FormFieldState.ListOverrideTable)
        {
            // In the override table an existing level is reused, so the style set by case 15/16
            // must already have a level at currentListId.
            SetCurrentListLevel(CurrentListStyle().Levels[currentListId]);
        }
        // Clearing these flags stops text collection and the conditional tab spacing from carrying
        // over from the previous level.
        isCollectingLists = false;
        isSimpleList = false;
        // A fresh paragraph with widow control disabled, plus a new format state, takes the
        // level's following paragraph and character properties.
        currentParagraph = new Paragraph(document);
        DisableWidowControl(GetCurrentParagraph().Format);
        activeBlock = CreateFormatState();
    }

    /// <summary>
    /// Copies only the properties the source has explicitly set, so unset source values never
    /// overwrite the target. If either argument is null, nothing happens.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if (source == null || target == null)
        {
            return;
        }
        if (source.HasValue(190))
        {
            target.FontSize = source.FontSize;
        }
        if (source.HasValue(160))
        {
            target.SetTextColor(source.TextColor);
        }
        // A font name equal to one specific string is skipped, like an underline style of None
        // below, so these two values never replace what the target has.
        if (source.HasValue(2) && source.FontName != BookmarkStart.b("", 13))
        {
            target.FontName = source.FontName;
        }
        if (source.HasValue(60))
        {
            target.Bold = source.Bold;
        }
        if (source.HasValue(70))
        {
            target.Italic = source.Italic;
        }
        if (source.HasValue(140) && source.UnderlineStyle != UnderlineStyle.None)
        {
            target.UnderlineStyle = source.UnderlineStyle;
        }
        if (source.HasValue(20))
        {
            target.HighlightColor = source.HighlightColor;
        }
        if (source.HasValue(100))
        {
            target.IsShadow = source.IsShadow;
        }
        if (source.HasValue(150))
        {
            target.CharacterSpacing = source.CharacterSpacing;
        }
        if (source.HasValue(200))
        {
            target.Position = source.Position;
        }
        if (source.HasValue(300))
        {
            target.DoubleStrike = source.DoubleStrike;
        }
        if (source.HasValue(170))
        {
            target.Emboss = source.Emboss;
        }
        if (source.HasValue(180))
        {
            target.Engrave = source.Engrave;
        }
        if (source.HasValue(210))
        {
            target.SubSuperScript = source.SubSuperScript;
        }
        if (source.HasValue(9))
        {
            target.TextBackgroundColor = source.TextBackgroundColor;
        }
        if (source.HasValue(120))
        {
            target.AllCaps = source.AllCaps;
        }
        // The bidi group depends on the Bidi flag instead of HasValue and copies the flag, font
        // name and size together; it can set target.Bidi to true but never to false.
        if (source.Bidi)
        {
            target.Bidi = true;
            target.FontNameBidi = source.FontNameBidi;
            target.FontSizeBidi = source.FontSizeBidi;
        }
        if (source.HasValue(250))
        {
            target.BoldBidi = source.BoldBidi;
        }
        if (source.HasValue(109))
        {
            target.FieldVanish = source.FieldVanish;
        }
        if (source.HasValue(130))
        {
            target.Hidden = source.Hidden;
        }
        if (source.HasValue(110))
        {
            target.IsSmallCaps = source.IsSmallCaps;
        }
    }
}
