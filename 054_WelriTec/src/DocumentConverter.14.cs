/*
 * Turns list-definition control words into list styles and list levels on the document being
 * built, and copies explicitly set character formatting from one format to another.
 * ApplyListDirective looks each control word up in a table of 26 entries, built on first use, and
 * dispatches on the index it finds; words not in the table go on to ApplyControlWord. The
 * directives share converter state: the current list style and level, CurrentListIndex,
 * currentStyleKey, the isInList and isFallback flags, and a string list kept in PropertyBag. Order
 * matters: a current style must exist before PushListLevel adds levels, and index 23 must create
 * the text list before index 21/22 or apostrophe-prefixed text add to it.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Every word found in the table returns from its case, so only null or unmatched words reach
    /// ApplyControlWord at the end.
    /// </summary>
    private void ApplyListDirective(string text, string controlWord, string parameter)
    {
        // While a level's text is being collected (set by index 23), text starting with an
        // apostrophe is split by ControlWordPattern, and groups 1 and 2 are added as a pair to the
        // list in PropertyBag; text that does not match adds nothing.
        if (isInList && !string.IsNullOrEmpty(text) && text[0] == '\'')
        {
            List<string> texts = (List<string>)PropertyBag[BookmarkStart.b("", 13)];
            Match match = ControlWordPattern.Match(text);
            if (match.Success)
            {
                texts.Add(match.Groups[1].Value);
                texts.Add(match.Groups[2].Value);
            }
        }

        string word = controlWord;
        if (word != null)
        {
            // The table is built only when LookupTables.LetterIndices is null, and it is kept
            // there so later calls reuse it; each word maps to the case index 0–25 used below.
            if (LookupTables.LetterIndices == null)
            {
                Dictionary<string, int> indices = new Dictionary<string, int>(26);
                indices.Add(BookmarkStart.b("", 13), 0);
                indices.Add(BookmarkStart.b("", 13), 1);
                indices.Add(BookmarkStart.b("", 13), 2);
                indices.Add(BookmarkStart.b("", 13), 3);
                indices.Add(BookmarkStart.b("", 13), 4);
                indices.Add(BookmarkStart.b("", 13), 5);
                indices.Add(BookmarkStart.b("", 13), 6);
                indices.Add(BookmarkStart.b("", 13), 7);
                indices.Add(BookmarkStart.b("", 13), 8);
                indices.Add(BookmarkStart.b("", 13), 9);
                indices.Add(BookmarkStart.b("", 13), 10);
                indices.Add(BookmarkStart.b("", 13), 11);
                indices.Add(BookmarkStart.b("", 13), 12);
                indices.Add(BookmarkStart.b("", 13), 13);
                indices.Add(BookmarkStart.b("", 13), 14);
                indices.Add(BookmarkStart.b("", 13), 15);
                indices.Add(BookmarkStart.b("", 13), 16);
                indices.Add(BookmarkStart.b("", 13), 17);
                indices.Add(BookmarkStart.b("", 13), 18);
                indices.Add(BookmarkStart.b("", 13), 19);
                indices.Add(BookmarkStart.b("", 13), 20);
                indices.Add(BookmarkStart.b("", 13), 21);
                indices.Add(BookmarkStart.b("", 13), 22);
                indices.Add(BookmarkStart.b("", 13), 23);
                indices.Add(BookmarkStart.b("", 13), 24);
                indices.Add(BookmarkStart.b("", 13), 25);
                LookupTables.LetterIndices = indices;
            }

            int index;
            if (LookupTables.LetterIndices.TryGetValue(word, out index))
            {
                int value;
                switch (index)
                {
                    case 0:
                    {
                        // Starts a new list style with a name made unique by a fresh GUID.
                        // CurrentListIndex is set to -1 so that the first PushListLevel moves it
                        // to 0.
                        SetCurrentListStyle(new ListStyle(document));
                        string name = string.Concat(BookmarkStart.b("", 13), Guid.NewGuid().ToString());
                        generatedStyleName = name;
                        GetCurrentListStyle().Name = name;
                        CurrentListIndex = -1;
                        return;
                    }
                    case 1:
                    {
                        // Only applies inside a list override. Each document style whose
                        // ListStyleId equals currentStyleKey maps text to its name, and the first
                        // mapping for a given text is kept.
                        if (GetState() != ParseState.ListOverride)
                            return;
                        for (int i = 0; i < document.ListStyles.Count; i++)
                        {
                            if (document.ListStyles[i].ListStyleId == currentStyleKey)
                            {
                                string styleName = document.ListStyles[i].Name;
                                if (!PropertyValues.ContainsKey(text))
                                    PropertyValues.Add(text, styleName);
                            }
                        }
                        // Moves the name-map entry from currentStyleKey to the key text, so later
                        // lookups by text find the same mapped value.
                        if (GetListNameMap().ContainsKey(currentStyleKey))
                        {
                            string mapped = GetListNameMap()[currentStyleKey];
                            GetListNameMap().Remove(currentStyleKey);
                            GetListNameMap().Add(text, mapped);
                        }
                        return;
                    }
                    case 2:
                        PushListLevel();
                        return;
                    case 3:
                        // Parameter 0 gives Tab, 1 gives Space and 3 gives Nothing; any other
                        // value leaves FollowCharacter unchanged. A non-numeric parameter makes
                        // Convert.ToInt32 throw.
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
                    case 4:
                        isRestartDisabled = true;
                        return;
                    case 5:
                        isLegacyMode = true;
                        return;
                    case 6:
                        GetCurrentListLevel().StartAt = Convert.ToInt32(parameter);
                        return;
                    case 7:
                    case 8:
                        value = Convert.ToInt32(parameter);
                        // Value 23 marks the level as a bullet and returns before ListType is set
                        // to Numbered. Any other value makes the whole style numbered, with values
                        // 0–4 choosing Arabic, upper and lower Roman, or upper and lower letters,
                        // and anything else falling back to Arabic.
                        if (value == 23)
                        {
                            GetCurrentListLevel().PatternType = ListPatternType.Bullet;
                            return;
                        }
                        GetCurrentListStyle().ListType = ListType.Numbered;
                        switch (value)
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
                    case 9:
                        // Values 0, 1 and 2 choose left, center or right alignment; other values
                        // leave the alignment as it was.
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
                    case 10:
                        value = Convert.ToInt32(parameter);
                        // Only 1 and 0 change NoRestartByHigher; any other value keeps the current
                        // setting.
                        if (value == 1)
                            GetCurrentListLevel().NoRestartByHigher = true;
                        else if (value == 0)
                            GetCurrentListLevel().NoRestartByHigher = false;
                        return;
                    case 11:
                    case 12:
                    {
                        // The same parsed value becomes both the paragraph left indent and the
                        // text position of the level.
                        float indent = ParseTwips(parameter);
                        GetCurrentListLevel().ParagraphFormat.LeftIndent = indent;
                        GetCurrentListLevel().TextPosition = indent;
                        return;
                    }
                    case 13:
                        GetCurrentListLevel().ParagraphFormat.FirstLineIndent = ParseTwips(parameter);
                        return;
                    case 14:
                        // This word gives the first-line indent negated, so a parameter parsing to
                        // 360 stores -360, a hanging indent.
                        GetCurrentListLevel().ParagraphFormat.FirstLineIndent = -ParseTwips(parameter);
                        return;
                    case 15:
                    case 16:
                    {
                        // In the list table, a known key has its stored entry replaced by the
                        // current style. A new key gets a document list style with a GUID-based
                        // name, a copy of the current style's settings, and the key as its
                        // ListStyleId, and a clone of it is stored under that key.
                        if (GetState() == ParseState.ListTable)
                        {
                            if (ListStyles.ContainsKey(text))
                            {
                                ListStyles[text] = GetCurrentListStyle();
                                return;
                            }
                            string name = string.Concat(BookmarkStart.b("", 13), Guid.NewGuid().ToString());
                            ListStyle listStyle = document.AddListStyle(GetCurrentListStyle().ListType, name);
                            CopyListStyle(GetCurrentListStyle(), listStyle);
                            listStyle.Name = name;
                            listStyle.ListStyleId = text;
                            ListStyles.Add(text, listStyle.Clone() as ListStyle);
                            return;
                        }
                        if (GetState() != ParseState.ListOverride)
                            return;
                        // In an override, this records the key that index 1 later uses, resets the
                        // level index to -1, and switches to the stored style when the key is
                        // known.
                        CurrentListIndex = -1;
                        currentStyleKey = text;
                        pendingIndex = 0;
                        if (ListStyles != null && ListStyles.ContainsKey(currentStyleKey))
                            SetCurrentListStyle(ListStyles[currentStyleKey]);
                        return;
                    }
                    case 17:
                        isFallback = true;
                        return;
                    case 18:
                    {
                        float tabSpace = ParseTwips(parameter);
                        // The value is used only after index 17 has set isFallback; PushListLevel
                        // clears that flag, so it lasts for one level at most.
                        if (isFallback)
                            GetCurrentListLevel().TabSpaceAfter = tabSpace;
                        return;
                    }
                    case 19:
                        GetCurrentListLevel().TabSpaceAfter = ParseTwips(parameter);
                        return;
                    case 20:
                        // Each NamedStyles key is split, and its second part is compared with the
                        // parameter, so every key must split into at least two parts. When more
                        // than one key matches, the last one sets the level's font.
                        foreach (KeyValuePair<string, FontEntry2> entry in NamedStyles)
                        {
                            string[] parts = SplitFieldParts(entry.Key);
                            if (parts[1] == parameter)
                            {
                                ApplyFontEntry(entry.Value);
                                GetCurrentListLevel().CharacterFormat.FontName = GetCurrentFont().wol();
                            }
                        }
                        return;
                    case 21:
                    case 22:
                    {
                        // The cast to char keeps only the low 16 bits. For index 21, parameter 65
                        // gives 65601, which becomes code 65. For index 22, parameter 3913 gives
                        // 61623, which is code 0xF0B7.
                        value = index == 21
                            ? 65536 + Convert.ToInt32(parameter)
                            : 65536 - Convert.ToInt32(parameter);
                        char character = (char)value;
                        // A bullet level stores the character as its bullet. Otherwise the
                        // character is appended to the last entry of the text list, which must
                        // hold at least one entry, or indexing at Count - 1 fails.
                        if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
                        {
                            GetCurrentListLevel().BulletCharacter = character.ToString();
                        }
                        else
                        {
                            List<string> texts = (List<string>)PropertyBag[BookmarkStart.b("", 13)];
                            int last = texts.Count - 1;
                            texts[last] = string.Concat(texts[last], character.ToString());
                        }
                        return;
                    }
                    case 23:
                        // Starts collecting level text by putting a fresh empty list into the
                        // property bag. PropertyBag is reassigned so that the reads above use the
                        // same bag.
                        isInList = true;
                        GetPropertyBag()[BookmarkStart.b("", 13)] = new List<string>();
                        PropertyBag = GetPropertyBag();
                        return;
                    case 24:
                        // IsSimple is set only when the parameter equals that exact string; any
                        // other value leaves the flag as it was.
                        if (parameter == BookmarkStart.b("", 13))
                            GetCurrentListStyle().IsSimple = true;
                        return;
                    case 25:
                        GetCurrentListStyle().IsHybrid = true;
                        return;
                }
            }
        }

        ApplyControlWord(text, controlWord, parameter);
    }

    /// <summary>
    /// Adds a level to the current style and resets the per-level state, so a current style must
    /// already be set.
    /// </summary>
    private void PushListLevel()
    {
        // Each call pushes a marker onto levelStack and sets isHyperlink.
        levelStack.Push(BookmarkStart.b("", 16));
        isHyperlink = true;
        CurrentListIndex++;

        // In the list table, a new level is built for the current style, and CurrentListIndex
        // takes the value returned for it from Levels. In an override, the existing level at the
        // incremented index is reused; after index 0 or 15/16 set the index to -1, the first push
        // selects level 0.
        if (GetState() == ParseState.ListTable)
        {
            SetCurrentListLevel(new ListLevel(GetCurrentListStyle()));
            CurrentListIndex = GetCurrentListStyle().Levels.chh(GetCurrentListLevel());
        }
        else if (GetState() == ParseState.ListOverride)
        {
            SetCurrentListLevel(GetCurrentListStyle().Levels[CurrentListIndex]);
        }

        // Clearing both flags stops text collection and fallback tab spacing from carrying over
        // into the next level.
        isInList = false;
        isFallback = false;
        // Each level gets its own paragraph with widow control turned off and a new builder.
        currentParagraph = new Paragraph(document);
        DisableWidowControl(GetCurrentParagraph().Format);
        CurrentBuilder = CreateBreakFormat();
    }

    /// <summary>
    /// Copies only properties that source reports through HasValue, so unset properties keep their
    /// values on target. A null source or target makes the call do nothing.
    /// </summary>
    private void CopyCharacterFormat(CharacterFormat source, CharacterFormat target)
    {
        if (source == null || target == null)
            return;

        if (source.HasValue(190))
            target.FontSize = source.FontSize;
        if (source.HasValue(160))
            target.ajpv(source.TextColor);
        // A source font name equal to that string is never copied, even when it is set.
        if (source.HasValue(2) && source.FontName != BookmarkStart.b("", 18))
        {
            target.FontName = source.FontName;
            if (source.FontName == BookmarkStart.b("", 18) || source.FontName == BookmarkStart.b("", 18))
                target.Italic = true;
        }
        if (source.HasValue(60))
            target.Bold = source.Bold;
        if (source.HasValue(70))
            target.Italic = source.Italic;
        // An explicit None underline is skipped, so it never clears an underline already on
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
        // Bidi settings are copied only when source.Bidi is true, so a false value never clears
        // them on target. The bidi font name and size are copied without a HasValue check.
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
    }
}
