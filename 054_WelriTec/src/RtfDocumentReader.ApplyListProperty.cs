internal partial class RtfDocumentReader : System.IDisposable
{
    /// <summary>
    /// Handles one list-table control word. If a level text is being captured (hasOpenList) and
    /// text starts with an apostrophe, FieldPattern's two groups are stored first. Then, when
    /// keyword is in the lookup table, the matching case updates the current list style or level
    /// and returns. Every case returns, so ApplyControlWord runs only when keyword is null or not
    /// in the table.
    /// </summary>
    private void ApplyListProperty(string text, string keyword, string parameter)
    {
        if (hasOpenList && !string.IsNullOrEmpty(text) && text[0] == '\'')
        {
            // The list is the one created under this key by case 23, which also sets hasOpenList,
            // so the cast and lookup rely on that case having run first.
            System.Collections.Generic.List<string> levelTexts = (System.Collections.Generic.List<string>)pendingLists[WelriTec.BookmarkStart.b("", 2)];
            System.Text.RegularExpressions.Match match = FieldPattern.Match(text);
            // A text that fails to match adds nothing, so the list keeps an even count of entries,
            // two per match.
            if (match.Success)
            {
                levelTexts.Add(match.Groups[1].Value);
                levelTexts.Add(match.Groups[2].Value);
            }
        }

        int index;
        if (keyword != null)
        {
            // The table is built once, on the first call with a non-null keyword, and is reused by
            // every later call; it maps each keyword to a case number from 0 to 25.
            if (LookupTables.ahyh == null)
            {
                System.Collections.Generic.Dictionary<string, int> keywords = new System.Collections.Generic.Dictionary<string, int>(26);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 0);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 1);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 2);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 3);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 4);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 5);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 6);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 7);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 8);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 9);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 10);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 11);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 12);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 13);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 14);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 15);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 16);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 17);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 18);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 19);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 20);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 21);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 22);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 23);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 24);
                keywords.Add(WelriTec.BookmarkStart.b("", 2), 25);
                LookupTables.ahyh = keywords;
            }
            if (LookupTables.ahyh.TryGetValue(keyword, out index))
            {
                switch (index)
                {
                    // Starts a new list style named with a fresh GUID suffix so that names never
                    // collide. currentListIndex is set to -1 so the first EnterListLevel raises it
                    // to 0.
                    case 0:
                        {
                            wgn(new WelriTec.Documents.ListStyle(document));
                            string s = System.Guid.NewGuid().ToString();
                            string listName = WelriTec.BookmarkStart.b("", 2) + s;
                            currentListName = listName;
                            wgp().Name = listName;
                            currentListIndex = -1;
                            return;
                        }
                    case 1:
                        {
                            // Outside the override table this keyword is ignored.
                            if (wgv() != ShapeKind.ListOverrideTable)
                            {
                                return;
                            }
                            // Each document list style whose ListStyleId equals currentStyleId has
                            // its name recorded under text; if text is already a key, the first
                            // name stays.
                            for (int i = 0; i < document.ListStyles.Count; i++)
                            {
                                if (document.ListStyles[i].ListStyleId == currentStyleId)
                                {
                                    string styleName = document.ListStyles[i].Name;
                                    if (!listStyleNames.ContainsKey(text))
                                    {
                                        listStyleNames.Add(text, styleName);
                                    }
                                }
                            }
                            // Moves the whc() entry from the key currentStyleId to the key text.
                            // text must not already be a key, since Dictionary.Add throws on a
                            // duplicate.
                            if (whc().ContainsKey(currentStyleId))
                            {
                                string mappedName = whc()[currentStyleId];
                                whc().Remove(currentStyleId);
                                whc().Add(text, mappedName);
                            }
                            return;
                        }
                    case 2:
                        EnterListLevel();
                        return;
                    case 3:
                        // Values 0, 1 and 3 map to a follow character; any other value, such as 2,
                        // leaves the level unchanged. Convert.ToInt32 throws if parameter is not a
                        // number.
                        switch (System.Convert.ToInt32(parameter))
                        {
                            case 0:
                                wgq().FollowCharacter = WelriTec.Documents.FollowCharacterType.Tab;
                                break;
                            case 1:
                                wgq().FollowCharacter = WelriTec.Documents.FollowCharacterType.Space;
                                break;
                            case 3:
                                wgq().FollowCharacter = WelriTec.Documents.FollowCharacterType.Nothing;
                                break;
                        }
                        return;
                    case 4:
                        isLevelTextSet = true;
                        return;
                    case 5:
                        isRestartSuppressed = true;
                        return;
                    case 6:
                        wgq().StartAt = System.Convert.ToInt32(parameter);
                        return;
                    case 7:
                    case 8:
                        {
                            // Value 23 marks the level as a bullet and leaves the style's ListType
                            // unchanged. Any other value makes the style Numbered: 1 to 4 pick
                            // Roman or letter patterns, while 0, 5 and larger values fall back to
                            // Arabic.
                            int pattern = System.Convert.ToInt32(parameter);
                            if (pattern == 23)
                            {
                                wgq().PatternType = WelriTec.Documents.ListPatternType.Bullet;
                                return;
                            }
                            wgp().ListType = WelriTec.Documents.ListType.Numbered;
                            switch (pattern)
                            {
                                case 1:
                                    wgq().PatternType = WelriTec.Documents.ListPatternType.UpRoman;
                                    break;
                                case 2:
                                    wgq().PatternType = WelriTec.Documents.ListPatternType.LowRoman;
                                    break;
                                case 3:
                                    wgq().PatternType = WelriTec.Documents.ListPatternType.UpLetter;
                                    break;
                                case 4:
                                    wgq().PatternType = WelriTec.Documents.ListPatternType.LowLetter;
                                    break;
                                default:
                                    wgq().PatternType = WelriTec.Documents.ListPatternType.Arabic;
                                    break;
                            }
                            return;
                        }
                    case 9:
                        // Only 0, 1 and 2 set an alignment; other values keep the current one.
                        switch (System.Convert.ToInt32(parameter))
                        {
                            case 0:
                                wgq().NumberAlignment = WelriTec.Documents.ListNumberAlignment.Left;
                                break;
                            case 1:
                                wgq().NumberAlignment = WelriTec.Documents.ListNumberAlignment.Center;
                                break;
                            case 2:
                                wgq().NumberAlignment = WelriTec.Documents.ListNumberAlignment.Right;
                                break;
                        }
                        return;
                    case 10:
                        {
                            // Only 1 and 0 change NoRestartByHigher; other values leave it as it
                            // was.
                            int restart = System.Convert.ToInt32(parameter);
                            if (restart == 1)
                            {
                                wgq().NoRestartByHigher = true;
                            }
                            else if (restart == 0)
                            {
                                wgq().NoRestartByHigher = false;
                            }
                            return;
                        }
                    case 11:
                    case 12:
                        {
                            // Both keywords set the same parsed value as the left indent and as
                            // the text position, so the two stay equal.
                            float indent = ParseTwipsToPoints(parameter);
                            wgq().ParagraphFormat.LeftIndent = indent;
                            wgq().TextPosition = indent;
                            return;
                        }
                    case 13:
                        {
                            float firstLine = ParseTwipsToPoints(parameter);
                            wgq().ParagraphFormat.FirstLineIndent = firstLine;
                            return;
                        }
                    case 14:
                        {
                            float hanging = ParseTwipsToPoints(parameter);
                            // The hanging indent is stored as a negative first-line indent: a
                            // parsed value of 18 becomes -18.
                            wgq().ParagraphFormat.FirstLineIndent = -hanging;
                            return;
                        }
                    case 15:
                    case 16:
                        {
                            // In the list table, an id seen before replaces the stored entry with
                            // the current style. A new id adds a document list style with a GUID
                            // name, copies the current style into it, and keeps a clone in
                            // listStyles under that id.
                            if (wgv() == ShapeKind.ListTable)
                            {
                                if (listStyles.ContainsKey(text))
                                {
                                    listStyles[text] = wgp();
                                    return;
                                }
                                string listName = WelriTec.BookmarkStart.b("", 2) + System.Guid.NewGuid().ToString();
                                WelriTec.Documents.ListStyle listStyle = document.AddListStyle(wgp().ListType, listName);
                                CopyListStyle(wgp(), listStyle);
                                listStyle.Name = listName;
                                listStyle.ListStyleId = text;
                                listStyles.Add(text, listStyle.Clone() as WelriTec.Documents.ListStyle);
                                return;
                            }
                            if (wgv() != ShapeKind.ListOverrideTable)
                            {
                                return;
                            }
                            // In the override table the id selects a list: the level index and
                            // itemIndex restart, and a style already stored under that id becomes
                            // current. An unknown id leaves the current style as it was.
                            currentListIndex = -1;
                            currentStyleId = text;
                            itemIndex = 0;
                            if (listStyles != null && listStyles.ContainsKey(currentStyleId))
                            {
                                wgn(listStyles[currentStyleId]);
                            }
                            return;
                        }
                    case 17:
                        suppressNumber = true;
                        return;
                    case 18:
                        {
                            // The tab space is applied only after case 17 has set suppressNumber.
                            // EnterListLevel clears that flag, so the order must be case 17 first,
                            // then this keyword, within one level.
                            float tabSpace = ParseTwipsToPoints(parameter);
                            if (suppressNumber)
                            {
                                wgq().TabSpaceAfter = tabSpace;
                            }
                            return;
                        }
                    case 19:
                        wgq().TabSpaceAfter = ParseTwipsToPoints(parameter);
                        return;
                    case 20:
                        // Every entry whose key's second part equals parameter becomes the current
                        // font and sets the level's font name, so if several entries match, the
                        // last one wins. SplitFontList must return at least two parts.
                        foreach (System.Collections.Generic.KeyValuePair<string, FontDefinition> item in currentStyles)
                        {
                            string[] parts = SplitFontList(item.Key);
                            if (parts[1] == parameter)
                            {
                                wgs(item.Value);
                                wgq().CharacterFormat.FontName = wgr().wnq();
                            }
                        }
                        return;
                    case 21:
                        {
                            // The cast keeps only the low 16 bits. For example, parameter 8226
                            // gives 65536 + 8226 = 73762, which wraps to character 8226. Bullet
                            // levels take the character as their bullet; other levels append it to
                            // the last captured level-text entry, which must exist.
                            char character = (char)(65536 + System.Convert.ToInt32(parameter));
                            if (wgq().PatternType == WelriTec.Documents.ListPatternType.Bullet)
                            {
                                wgq().BulletCharacter = character.ToString();
                                return;
                            }
                            System.Collections.Generic.List<string> levelTexts = (System.Collections.Generic.List<string>)pendingLists[WelriTec.BookmarkStart.b("", 2)];
                            int last = levelTexts.Count - 1;
                            levelTexts[last] = string.Concat(levelTexts[last], character.ToString());
                            return;
                        }
                    case 22:
                        {
                            // The parameter is subtracted from 65536 here, so parameter 10 gives
                            // 65526, which fits in a char unchanged. The character is then used in
                            // the same way as in case 21.
                            char character = (char)(65536 - System.Convert.ToInt32(parameter));
                            if (wgq().PatternType == WelriTec.Documents.ListPatternType.Bullet)
                            {
                                wgq().BulletCharacter = character.ToString();
                                return;
                            }
                            System.Collections.Generic.List<string> levelTexts = (System.Collections.Generic.List<string>)pendingLists[WelriTec.BookmarkStart.b("", 2)];
                            int last = levelTexts.Count - 1;
                            levelTexts[last] = string.Concat(levelTexts[last], character.ToString());
                            return;
                        }
                    case 23:
                        // Opens level-text capture. A fresh empty list is stored under the key in
                        // whb(), and pendingLists points at the same object, so the regex step at
                        // the top of this method and cases 21 and 22 fill this list.
                        hasOpenList = true;
                        whb()[WelriTec.BookmarkStart.b("", 2)] = new System.Collections.Generic.List<string>();
                        pendingLists = whb();
                        return;
                    case 24:
                        // IsSimple is set only when the parameter equals this specific string; any
                        // other value leaves the flag unchanged.
                        if (parameter == WelriTec.BookmarkStart.b("", 2))
                        {
                            wgp().IsSimple = true;
                        }
                        return;
                    case 25:
                        wgp().IsHybrid = true;
                        return;
                }
            }
        }
        ApplyControlWord(text, keyword, parameter);
    }

    private void EnterListLevel()
    {
        // Pushes a marker onto levelNames and records the push in hasPushedLevel.
        levelNames.Push(WelriTec.BookmarkStart.b("", 15));
        hasPushedLevel = true;
        // In the list table, a new level is created for the current style, and the index is then
        // replaced by the position Add returns. In the override table, the existing level at the
        // incremented index is reused, so that style must already have at least currentListIndex +
        // 1 levels.
        currentListIndex++;
        if (wgv() == ShapeKind.ListTable)
        {
            wgn(new WelriTec.Documents.ListLevel(wgp()));
            currentListIndex = wgp().Levels.Add(wgq());
        }
        else if (wgv() == ShapeKind.ListOverrideTable)
        {
            wgn(wgp().Levels[currentListIndex]);
        }
        // Closes level-text capture and clears suppressNumber, so case 17's effect lasts for one
        // level only. Each level also starts with a new paragraph and a reset paragraph format.
        hasOpenList = false;
        suppressNumber = false;
        currentParagraph = new WelriTec.Documents.Paragraph(document);
        ResetParagraphFormat(wgl().Format);
        currentContext = wgs();
    }

    private void CopyCharacterFormat(WelriTec.Formatting.CharacterFormat source, WelriTec.Formatting.CharacterFormat target)
    {
        // A null source or a null target copies nothing.
        if (source == null)
        {
            return;
        }
        if (target == null)
        {
            return;
        }
        // Only properties that the source reports through HasValue are copied; all other target
        // properties keep their values. This makes the copy an overlay rather than a replacement.
        if (source.HasValue(190))
        {
            target.FontSize = source.FontSize;
        }
        if (source.HasValue(160))
        {
            target.SetTextColor(source.TextColor);
        }
        // A source font name equal to this specific string is skipped, so the target keeps its own
        // font.
        if (source.HasValue(2) && source.FontName != WelriTec.BookmarkStart.b("", 9))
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
        // An underline of None is never copied, so a target underline is not removed by this
        // method.
        if (source.HasValue(140) && source.UnderlineStyle != WelriTec.Documents.UnderlineStyle.None)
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
        // Unlike the other properties, the bidi group is keyed on the Bidi flag itself: the bidi
        // font name and size are copied without a HasValue check. A source with Bidi false never
        // clears Bidi on the target.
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
