/*
 * Handles list-definition control words while reading RTF and builds list styles and levels from
 * them. ApplyListControl looks each control word up in a lazily built table, then applies it to
 * the current list style or level. Any word not in the table goes on to ApplyParagraphControl.
 * StartListStyle opens a level, and its position in the style depends on whether the reader is in
 * the list table or the list override table. Instance fields such as currentListId,
 * inListOverride, isAnchored and CurrentStyleIndex carry state from one call to the next, so the
 * order of the words matters. CopyListStyle copies a parsed list-table style into a style added to
 * the document, and CopyCharacterFormat copies only the character properties that the source has
 * set.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
    /// <summary>
    /// Maps the list control words to their handlers.
    /// </summary>
    private static Dictionary<string, int> listControlWords;

    /// <summary>
    /// Takes one control word with its parameter text and the text that goes with it. Every word
    /// found in listControlWords returns from inside its case, so only null or unknown words reach
    /// ApplyParagraphControl at the end. Cases that call Convert.ToInt32 get 0 for a null parameter
    /// and throw FormatException for text that is not a number.
    /// </summary>
    private void ApplyListControl(string text, string controlWord, string parameter)
    {
        string styleName = null;
        // Once case 21 has started an override, each later call whose text begins with an
        // apostrophe is matched against ControlWordRegex. Both captured groups are appended in
        // order to the list that case 21 stored in ListProperties. Text that does not match adds
        // nothing.
        if (inListOverride && text.Length > 0 && text[0] == '\'')
        {
            List<string> numbers = (List<string>)ListProperties()[BookmarkStart.b("", 12)];
            Match match = ControlWordRegex.Match(text);
            if (match.Success)
            {
                numbers.Add(match.Groups[1].Value);
                numbers.Add(match.Groups[2].Value);
            }
        }
        int wordIndex;
        // A null control word skips the table lookup and is passed straight to the paragraph
        // handler.
        if (controlWord != null)
        {
            // The table is static, so it is built on the first call and shared by every reader
            // after that. Each word maps to a case number from 0 to 23.
            if (listControlWords == null)
            {
                Dictionary<string, int> words = new Dictionary<string, int>(24);
                words.Add(BookmarkStart.b("", 12), 0);
                words.Add(BookmarkStart.b("", 12), 1);
                words.Add(BookmarkStart.b("", 12), 2);
                words.Add(BookmarkStart.b("", 12), 3);
                words.Add(BookmarkStart.b("", 12), 4);
                words.Add(BookmarkStart.b("", 12), 5);
                words.Add(BookmarkStart.b("", 12), 6);
                words.Add(BookmarkStart.b("", 12), 7);
                words.Add(BookmarkStart.b("", 12), 8);
                words.Add(BookmarkStart.b("", 12), 9);
                words.Add(BookmarkStart.b("", 12), 10);
                words.Add(BookmarkStart.b("", 12), 11);
                words.Add(BookmarkStart.b("", 12), 12);
                words.Add(BookmarkStart.b("", 12), 13);
                words.Add(BookmarkStart.b("", 12), 14);
                words.Add(BookmarkStart.b("", 12), 15);
                words.Add(BookmarkStart.b("", 12), 16);
                words.Add(BookmarkStart.b("", 12), 17);
                words.Add(BookmarkStart.b("", 12), 18);
                words.Add(BookmarkStart.b("", 12), 19);
                words.Add(BookmarkStart.b("", 12), 20);
                words.Add(BookmarkStart.b("", 12), 21);
                words.Add(BookmarkStart.b("", 12), 22);
                words.Add(BookmarkStart.b("", 12), 23);
                listControlWords = words;
            }
            if (listControlWords.TryGetValue(controlWord, out wordIndex))
            {
                switch (wordIndex)
                {
                    case 0:
                    {
                        // Starts a new list style under a generated unique name. The name is a
                        // fixed prefix plus a GUID, and generatedStyleName keeps it for later use.
                        SetCurrentListStyle(new ListStyle(document));
                        styleName = BookmarkStart.b("", 12) + Guid.NewGuid().ToString();
                        generatedStyleName = styleName;
                        CurrentListStyle().Name = styleName;
                        // Set to -1 so that the increment in StartListStyle makes the first level
                        // index 0.
                        CurrentStyleIndex = -1;
                        return;
                    }
                    case 1:
                    {
                        // Only used inside the list override table. Every document list style
                        // whose ListStyleId equals the current override's id is registered in
                        // StyleAliases under this text.
                        if (CurrentTableType() != RtfTableType.ListOverrideTable)
                        {
                            return;
                        }
                        for (int index = 0; index < document.ListStyles.Count; index++)
                        {
                            if (document.ListStyles[index].ListStyleId == currentListId)
                            {
                                string name = document.ListStyles[index].Name;
                                StyleAliases.Add(text, name);
                            }
                        }
                        // Moves the ListNameMap entry from the key currentListId to the key text
                        // and keeps its value. If there is no entry under currentListId, nothing
                        // changes.
                        if (!ListNameMap().ContainsKey(currentListId))
                        {
                            return;
                        }
                        string item = ListNameMap()[currentListId];
                        ListNameMap().Remove(currentListId);
                        ListNameMap().Add(text, item);
                        return;
                    }
                    case 2:
                    {
                        StartListStyle();
                        return;
                    }
                    case 3:
                    {
                        // Parameter 0 gives Tab, 1 gives Space and 3 gives Nothing. Any other
                        // value, including 2, leaves FollowCharacter as it was.
                        switch (Convert.ToInt32(parameter))
                        {
                            case 0:
                                CurrentListLevel().FollowCharacter = FollowCharacterType.Tab;
                                return;
                            case 1:
                                CurrentListLevel().FollowCharacter = FollowCharacterType.Space;
                                return;
                            case 3:
                                CurrentListLevel().FollowCharacter = FollowCharacterType.Nothing;
                                return;
                        }
                        return;
                    }
                    case 4:
                    {
                        CurrentListLevel().StartAt = Convert.ToInt32(parameter);
                        return;
                    }
                    case 5:
                    case 6:
                    {
                        // The value 23 makes the level a bullet and leaves the style's ListType
                        // alone. Any other value marks the whole style Numbered. Values 0 to 4
                        // pick a specific pattern, and anything else, for example 7, falls back to
                        // Arabic.
                        int patternType = Convert.ToInt32(parameter);
                        if (patternType == 23)
                        {
                            CurrentListLevel().PatternType = ListPatternType.Bullet;
                            return;
                        }
                        CurrentListStyle().ListType = ListType.Numbered;
                        switch (patternType)
                        {
                            case 0:
                                CurrentListLevel().PatternType = ListPatternType.Arabic;
                                return;
                            case 1:
                                CurrentListLevel().PatternType = ListPatternType.UpRoman;
                                return;
                            case 2:
                                CurrentListLevel().PatternType = ListPatternType.LowRoman;
                                return;
                            case 3:
                                CurrentListLevel().PatternType = ListPatternType.UpLetter;
                                return;
                            case 4:
                                CurrentListLevel().PatternType = ListPatternType.LowLetter;
                                return;
                        }
                        CurrentListLevel().PatternType = ListPatternType.Arabic;
                        return;
                    }
                    case 7:
                    {
                        // Values 0, 1 and 2 map to Left, Center and Right. Other values leave the
                        // alignment unchanged.
                        switch (Convert.ToInt32(parameter))
                        {
                            case 0:
                                CurrentListLevel().NumberAlignment = ListNumberAlignment.Left;
                                return;
                            case 1:
                                CurrentListLevel().NumberAlignment = ListNumberAlignment.Center;
                                return;
                            case 2:
                                CurrentListLevel().NumberAlignment = ListNumberAlignment.Right;
                                return;
                        }
                        return;
                    }
                    case 8:
                    {
                        // Only 1 and 0 change the flag. Any other number keeps the level's current
                        // setting.
                        int restart = Convert.ToInt32(parameter);
                        if (restart == 1)
                        {
                            CurrentListLevel().NoRestartByHigher = true;
                        }
                        else if (restart == 0)
                        {
                            CurrentListLevel().NoRestartByHigher = false;
                        }
                        return;
                    }
                    case 9:
                    case 10:
                    {
                        // Both the paragraph left indent and the text position get the same
                        // converted value.
                        float indent = TwipsStringToPoints(parameter);
                        CurrentListLevel().ParagraphFormat.LeftIndent = indent;
                        CurrentListLevel().TextPosition = indent;
                        return;
                    }
                    case 11:
                    {
                        float firstLineIndent = TwipsStringToPoints(parameter);
                        CurrentListLevel().ParagraphFormat.FirstLineIndent = firstLineIndent;
                        return;
                    }
                    case 12:
                    {
                        // The value is stored negated as the first-line indent. For example, a
                        // parameter that converts to 18 gives a FirstLineIndent of -18.
                        float hangingIndent = TwipsStringToPoints(parameter);
                        CurrentListLevel().ParagraphFormat.FirstLineIndent = -hangingIndent;
                        return;
                    }
                    case 13:
                    case 14:
                    {
                        // Inside the list table, this text becomes the id of the style just
                        // parsed. If the id is already in ListStyles, the entry is replaced and no
                        // new document style is created.
                        if (CurrentTableType() == RtfTableType.ListTable)
                        {
                            if (ListStyles.ContainsKey(text))
                            {
                                ListStyles[text] = CurrentListStyle();
                                return;
                            }
                            ListStyles.Add(text, CurrentListStyle());
                            string prefix = BookmarkStart.b("", 12);
                            styleName = prefix + Guid.NewGuid().ToString();
                            // The new document style gets a generated name and a copy of the
                            // parsed levels. Name is assigned again after CopyListStyle because
                            // that method copies the source name over it. ListStyleId is what case
                            // 1 later compares with currentListId.
                            ListStyle listStyle = document.AddListStyle(CurrentListStyle().ListType, styleName);
                            CopyListStyle(CurrentListStyle(), listStyle);
                            listStyle.Name = styleName;
                            listStyle.ListStyleId = text;
                            return;
                        }
                        if (CurrentTableType() != RtfTableType.ListOverrideTable)
                        {
                            return;
                        }
                        // Inside the override table, the text is recorded as the override's list
                        // id, and the level index is reset so the override's levels are read from
                        // 0.
                        CurrentStyleIndex = -1;
                        currentListId = text;
                        return;
                    }
                    case 15:
                    {
                        isAnchored = true;
                        return;
                    }
                    case 16:
                    {
                        // The parameter is converted before the check, but the tab space is
                        // applied only after case 15 has set isAnchored within the current level.
                        // StartListStyle clears that flag.
                        float tabSpace = TwipsStringToPoints(parameter);
                        if (!isAnchored)
                        {
                            return;
                        }
                        CurrentListLevel().TabSpaceAfter = tabSpace;
                        return;
                    }
                    case 17:
                    {
                        CurrentListLevel().TabSpaceAfter = TwipsStringToPoints(parameter);
                        return;
                    }
                    case 18:
                    {
                        // Each NamedStyles entry whose key has a second split part equal to the
                        // parameter is applied as the font source. If several entries match, the
                        // last one decides the level's font name.
                        foreach (KeyValuePair<string, TextBuffer> pair in NamedStyles)
                        {
                            string key = pair.Key;
                            string[] strArray = SplitNumberAndSuffix(key);
                            if (strArray[1] == parameter)
                            {
                                ApplyFontSource(pair.Value);
                                CurrentListLevel().CharacterFormat.FontName = CurrentFontSource().GetFontName();
                            }
                        }
                        return;
                    }
                    case 19:
                    {
                        // The cast to char keeps only the low 16 bits. For example, parameter 8226
                        // gives 73762, which becomes the char 8226.
                        int bullet = 65536 + Convert.ToInt32(parameter);
                        CurrentListLevel().BulletCharacter = ((char)bullet).ToString();
                        return;
                    }
                    case 20:
                    {
                        // The same 16-bit truncation applies here. For example, parameter 3913
                        // gives 61623, which is the char 0xF0B7.
                        int bullet = 65536 - Convert.ToInt32(parameter);
                        CurrentListLevel().BulletCharacter = ((char)bullet).ToString();
                        return;
                    }
                    case 21:
                    {
                        inListOverride = true;
                        // Begins collecting override values. The flag and a fresh list stay in
                        // place until StartListStyle clears inListOverride.
                        ListProperties()[BookmarkStart.b("", 12)] = new List<string>();
                        return;
                    }
                    case 22:
                    {
                        // IsSimple is set only when the parameter equals one fixed string. It is
                        // never cleared here.
                        if (parameter == BookmarkStart.b("", 12))
                        {
                            CurrentListStyle().IsSimple = true;
                        }
                        return;
                    }
                    case 23:
                    {
                        CurrentListStyle().IsHybrid = true;
                        return;
                    }
                }
            }
        }
        ApplyParagraphControl(text, controlWord, parameter);
    }

    /// <summary>
    /// Opens one list level. It pushes a marker onto ListOverrideStack, marks a list as open and
    /// advances CurrentStyleIndex. In the list table it appends a new level and takes its index
    /// from Levels.Add. In the override table it reuses the existing level at the incremented
    /// index, for example 0 after a reset to -1. It then clears the override and anchor flags and
    /// starts a new paragraph, with widow control disabled, that will collect the level's
    /// formatting.
    /// </summary>
    private void StartListStyle()
    {
        ListOverrideStack.Push(BookmarkStart.b("", 16));
        isListOpen = true;
        CurrentStyleIndex++;
        if (CurrentTableType() == RtfTableType.ListTable)
        {
            SetCurrentListLevel(new ListLevel(CurrentListStyle()));
            CurrentStyleIndex = CurrentListStyle().Levels.Add(CurrentListLevel());
        }
        else if (CurrentTableType() == RtfTableType.ListOverrideTable)
        {
            // This requires the current style to already have a level at CurrentStyleIndex.
            // Otherwise the indexer fails.
            SetCurrentListLevel(CurrentListStyle().Levels[CurrentStyleIndex]);
        }
        inListOverride = false;
        isAnchored = false;
        SetCurrentParagraph(new Paragraph(document));
        DisableWidowControl(CurrentParagraph().Format);
        currentFormat = CreateFormatFromSource();
    }

    /// <summary>
    /// Copies the character properties that are set on the source to the target.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        // If either side is null, nothing is copied.
        if (source == null || target == null)
        {
            return;
        }
        // Each numeric key is checked with HasValue before its property is copied, so properties
        // the source leaves unset keep the target's value.
        if (source.HasValue(3))
        {
            target.FontSize = source.FontSize;
        }
        if (source.HasValue(1))
        {
            target.TextColor = source.TextColor;
        }
        // The font name is copied unless it equals one fixed name. Certain names also force italic
        // on, but the later Italic check overrides this when the source sets Italic explicitly.
        if (source.HasValue(2) && source.FontName != BookmarkStart.b("", 9))
        {
            target.FontName = source.FontName;
            if (source.FontName == BookmarkStart.b("", 9) || source.FontName == BookmarkStart.b("", 9))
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
        // An underline of None is never copied, so it cannot clear an underline the target already
        // has.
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
        // The bidi font name and size are copied together whenever the source is bidi. A source
        // that is not bidi leaves the target's bidi settings as they are.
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

    /// <summary>
    /// Copies the list type, name and level settings of one list style to another.
    /// </summary>
    /// <param name="source"></param>
    /// <param name="target"></param>
    private void CopyListStyle(ListStyle source, ListStyle target)
    {
        // The target must already have at least as many levels as the source, because the loop
        // only indexes target.Levels and never adds to it. The name is copied too, so callers that
        // want a different name must set it afterwards.
        target.ListType = source.ListType;
        target.Name = source.Name;
        int index = 0;
        while (index < source.Levels.Count)
        {
            target.Levels[index].ParagraphFormat.LeftIndent = source.Levels[index].ParagraphFormat.LeftIndent;
            target.Levels[index].ParagraphFormat.FirstLineIndent = source.Levels[index].ParagraphFormat.FirstLineIndent;
            target.Levels[index].CharacterFormat.FontName = source.Levels[index].CharacterFormat.FontName;
            // Nullable text and true-only flags are copied only when set, so a null prefix or a
            // false flag never clears what the target has.
            if (source.Levels[index].BulletCharacter != null)
            {
                target.Levels[index].BulletCharacter = source.Levels[index].BulletCharacter;
            }
            target.Levels[index].FollowCharacter = source.Levels[index].FollowCharacter;
            if (source.Levels[index].NoLevelText)
            {
                target.Levels[index].NoLevelText = source.Levels[index].NoLevelText;
            }
            if (source.Levels[index].NoRestartByHigher)
            {
                target.Levels[index].NoRestartByHigher = source.Levels[index].NoRestartByHigher;
            }
            target.Levels[index].NumberAlignment = source.Levels[index].NumberAlignment;
            target.Levels[index].NumberPosition = source.Levels[index].NumberPosition;
            if (source.Levels[index].NumberPrefix != null)
            {
                target.Levels[index].NumberPrefix = source.Levels[index].NumberPrefix;
            }
            if (source.Levels[index].NumberSufix != null)
            {
                target.Levels[index].NumberSufix = source.Levels[index].NumberSufix;
            }
            target.Levels[index].PatternType = source.Levels[index].PatternType;
            target.Levels[index].StartAt = source.Levels[index].StartAt;
            // TabSpaceAfter is copied only when the source level's paragraph has at least one tab
            // stop.
            if (source.Levels[index].ParagraphFormat.Tabs.Count > 0)
            {
                target.Levels[index].TabSpaceAfter = source.Levels[index].TabSpaceAfter;
            }
            target.Levels[index].TextPosition = source.Levels[index].TextPosition;
            index++;
        }
    }
}
