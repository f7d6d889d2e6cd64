internal partial class ListFormatter : System.IDisposable {
    /// <summary>
    /// Copies the list type, name and each level's settings from source into target, matching
    /// levels by position. The loop runs over source.Levels.Count and indexes target.Levels with
    /// the same index, so target needs at least as many levels as source. Only the indents and font
    /// name are taken from each level's paragraph and character formats.
    /// </summary>
    private void CopyListStyle(WelriTec.Documents.ListStyle source, WelriTec.Documents.ListStyle target) {
        target.ListType = source.ListType;
        target.Name = source.Name;
        int i = 0;
        while (i < source.Levels.Count) {
            target.Levels[i].ParagraphFormat.LeftIndent = source.Levels[i].ParagraphFormat.LeftIndent;
            target.Levels[i].ParagraphFormat.FirstLineIndent = source.Levels[i].ParagraphFormat.FirstLineIndent;
            target.Levels[i].CharacterFormat.FontName = source.Levels[i].CharacterFormat.FontName;
            // A null bullet character in the source leaves the target's existing bullet in place
            // rather than clearing it.
            if (source.Levels[i].BulletCharacter != null) {
                target.Levels[i].BulletCharacter = source.Levels[i].BulletCharacter;
            }
            target.Levels[i].FollowCharacter = source.Levels[i].FollowCharacter;
            // NoLevelText and NoRestartByHigher are copied only when true, so a target level that
            // is already true stays true even if the source is false.
            if (source.Levels[i].NoLevelText) {
                target.Levels[i].NoLevelText = source.Levels[i].NoLevelText;
            }
            if (source.Levels[i].NoRestartByHigher) {
                target.Levels[i].NoRestartByHigher = source.Levels[i].NoRestartByHigher;
            }
            target.Levels[i].NumberAlignment = source.Levels[i].NumberAlignment;
            target.Levels[i].NumberPosition = source.Levels[i].NumberPosition;
            // A null prefix or suffix in the source keeps whatever the target already has.
            if (source.Levels[i].NumberPrefix != null) {
                target.Levels[i].NumberPrefix = source.Levels[i].NumberPrefix;
            }
            if (source.Levels[i].NumberSufix != null) {
                target.Levels[i].NumberSufix = source.Levels[i].NumberSufix;
            }
            target.Levels[i].PatternType = source.Levels[i].PatternType;
            target.Levels[i].StartAt = source.Levels[i].StartAt;
            // TabSpaceAfter is taken only when the source level's paragraph format has at least
            // one tab; otherwise the target keeps its own value.
            if (source.Levels[i].ParagraphFormat.Tabs.Count > 0) {
                target.Levels[i].TabSpaceAfter = source.Levels[i].TabSpaceAfter;
            }
            target.Levels[i].TextPosition = source.Levels[i].TextPosition;
            i++;
        }
    }

    /// <summary>
    /// Copies every listed level property from source to target with no conditions, so null and
    /// false values overwrite the target too. Unlike CopyListStyle, it does not touch the level's
    /// paragraph or character formats.
    /// </summary>
    private void CopyListLevel(WelriTec.Documents.ListLevel source, WelriTec.Documents.ListLevel target) {
        target.BulletCharacter = source.BulletCharacter;
        target.FollowCharacter = source.FollowCharacter;
        target.IsEmptyPicture = source.IsEmptyPicture;
        target.IsLegalStyleNumbering = source.IsLegalStyleNumbering;
        target.LegacyIndent = source.LegacyIndent;
        target.LegacySpace = source.LegacySpace;
        target.LevelText = source.LevelText;
        target.NoLevelText = source.NoLevelText;
        target.NoPlaceholder = source.NoPlaceholder;
        target.NoRestartByHigher = source.NoRestartByHigher;
        target.NumberAlignment = source.NumberAlignment;
        target.NumberPosition = source.NumberPosition;
        target.NumberPrefix = source.NumberPrefix;
        target.NumberSufix = source.NumberSufix;
        target.ParaStyleName = source.ParaStyleName;
        target.PatternType = source.PatternType;
        target.PicBulletId = source.PicBulletId;
        target.StartAt = source.StartAt;
        target.TabSpaceAfter = source.TabSpaceAfter;
        target.TextPosition = source.TextPosition;
        target.UsePrevLevelPattern = source.UsePrevLevelPattern;
        target.Word6Legacy = source.Word6Legacy;
    }

    /// <summary>
    /// Maps a page-numbering keyword to a PageSetup change on the object returned by wfo(). Any
    /// keyword that is null or not in the table falls through and sets Arabic page numbers.
    /// </summary>
    private void SetPageNumbering(string token, string keyword, string value) {
        string key;
        int index;
        int seed = 3;
        if ((key = keyword) != null) {
            // The seven-entry keyword-to-index table is built once and stored in the shared
            // LookupTables.ahxf, so later calls reuse it.
            if (LookupTables.ahxf == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(7);
                table.Add(WelriTec.BookmarkStart.b("", seed), 0);
                table.Add(WelriTec.BookmarkStart.b("", seed), 1);
                table.Add(WelriTec.BookmarkStart.b("", seed), 2);
                table.Add(WelriTec.BookmarkStart.b("", seed), 3);
                table.Add(WelriTec.BookmarkStart.b("", seed), 4);
                table.Add(WelriTec.BookmarkStart.b("", seed), 5);
                table.Add(WelriTec.BookmarkStart.b("", seed), 6);
                LookupTables.ahxf = table;
            }
            if (LookupTables.ahxf.TryGetValue(key, out index)) {
                switch (index) {
                    case 0:
                        // The value is parsed with Convert.ToInt32, so non-numeric text throws a
                        // FormatException and a null string yields 0.
                        this.wfo().PageSetup.PageStartingNumber = System.Convert.ToInt32(value);
                        return;
                    case 1:
                        // Restarting also resets the starting number to 1 and ignores value.
                        this.wfo().PageSetup.RestartPageNumbering = true;
                        this.wfo().PageSetup.PageStartingNumber = 1;
                        return;
                    case 2:
                        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
                        return;
                    case 3:
                        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanUpper;
                        return;
                    case 4:
                        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.RomanLower;
                        return;
                    case 5:
                        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterUpper;
                        return;
                    case 6:
                        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.LetterLower;
                        return;
                }
            }
        }
        this.wfo().PageSetup.PageNumberStyle = WelriTec.Documents.PageNumberStyle.Arabic;
    }

    /// <summary>
    /// Compares keyword against five keywords in turn and acts on the first match. A keyword that
    /// matches none of them changes nothing.
    /// </summary>
    private void SetLineNumbering(string token, string keyword, string value) {
        string key;
        int seed = 19;
        if ((key = keyword) != null) {
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                // The distance is parsed as a float and the start value as an int. Text that does
                // not parse throws from System.Convert.
                this.wfo().PageSetup.LineNumberingDistanceFromText = System.Convert.ToSingle(value);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.wfo().PageSetup.LineNumberingStartValue = System.Convert.ToInt32(value);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.wfo().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.RestartPage;
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.wfo().PageSetup.LineNumberingRestartMode = WelriTec.LineNumberingRestartMode.Continuous;
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                // When currentList is 0 a plain line break is appended. Otherwise adly receives
                // currentList along with the break type.
                if (this.currentList == 0) {
                    this.wfl().AppendBreak(WelriTec.Documents.BreakType.LineBreak);
                } else {
                    this.wfl().adly(WelriTec.Documents.BreakType.LineBreak, this.currentList);
                }
                // This relies on LastItem being the Break appended just above. Its text range then
                // takes the character formatting of activeBlock.
                this.ApplyCharacterFormat((this.wfl().LastItem as WelriTec.Break).TextRange.CharacterFormat, this.activeBlock);
            }
        }
    }

    /// <summary>
    /// Handles one font-table command. Either of the first two keywords starts a new FontEntry2 as
    /// CurrentScope. The next keyword changes its code page, a matching text token appends decoded
    /// text to it, and another prefix sets hasNumbering.
    /// </summary>
    private void ApplyFontCommand(string token, string keyword, string value) {
        int seed = 18;
        if (keyword == WelriTec.BookmarkStart.b("", seed) || keyword == WelriTec.BookmarkStart.b("", seed)) {
            this.CurrentScope = new FontEntry2();
            this.CurrentScope.wmq(token);
            this.CurrentScope.wmr(System.Convert.ToInt32(value));
            // The new entry also becomes currentFont when its number, read back through wmr(),
            // equals Ordinal.
            if (this.Ordinal == this.CurrentScope.wmr()) {
                this.currentFont = this.CurrentScope;
            }
            return;
        }
        if (keyword == WelriTec.BookmarkStart.b("", seed)) {
            // Without an open entry the code-page keyword is ignored. Otherwise the value goes
            // through RtfSpec.GetCodePage before being stored, and the active decoder is switched
            // to match.
            if (this.CurrentScope != null) {
                this.CurrentScope.wmq(WelriTec.Converters.RtfSpec.GetCodePage(System.Convert.ToInt32(value)));
                this.SetCodePage(this.CurrentScope.wmp());
            }
            return;
        }
        // Text is appended by concatenating the entry's current wmq() value with the decoded
        // token. Once hasNumbering is set, later text tokens are no longer appended.
        if (token.StartsWith(WelriTec.BookmarkStart.b("", seed)) && !this.hasNumbering) {
            FontEntry2 scope = this.CurrentScope;
            scope.wmr(scope.wmq() + this.DecodeEscapedText(token));
            return;
        }
        if (token.StartsWith(WelriTec.BookmarkStart.b("", seed))) {
            this.hasNumbering = true;
        }
    }

    /// <summary>
    /// Switches the active encoding only when none is set yet or the code page differs from the
    /// current one. An unchanged code page keeps the existing decoder and any partial-byte state it
    /// holds.
    /// </summary>
    private void SetCodePage(int codePage) {
        if (this.activeEncoding == null || codePage != this.activeEncoding.CodePage) {
            // Code pages 42 and 1252 both map to RtfSpec.AnsiEncoding instead of a lookup through
            // Encoding.GetEncoding.
            if (codePage == 42 || codePage == 1252) {
                this.activeEncoding = WelriTec.Converters.RtfSpec.AnsiEncoding;
            } else if (codePage > 0 || this.activeEncoding == null) {
                this.activeEncoding = System.Text.Encoding.GetEncoding(codePage);
            }
            this.activeDecoder = null;
        }

        // The decoder is created lazily from the active encoding, so after any reset the next
        // call, or this one, builds a fresh decoder.
        if (this.activeDecoder == null && this.activeEncoding != null) {
            this.activeDecoder = this.activeEncoding.GetDecoder();
        }
    }

    /// <summary>
    /// Sets one colour channel of CurrentGroup from the integer value, picking red, green or blue
    /// by keyword. Unknown keywords are ignored.
    /// </summary>
    private void ApplyNumericProperty(string token, string keyword, string value) {
        string key;
        int seed = 4;
        if ((key = keyword) != null) {
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.CurrentGroup.SetRed(System.Convert.ToInt32(value));
                return;
            }

            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.CurrentGroup.SetGreen(System.Convert.ToInt32(value));
                return;
            }

            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.CurrentGroup.SetBlue(System.Convert.ToInt32(value));
                return;
            }
        }
    }

    /// <summary>
    /// Four keywords select fixed code pages, and the fifth reads the code page from value.
    /// </summary>
    private void ApplyCodePageCommand(string keyword, string value) {
        string key;
        int seed = 1;
        if ((key = keyword) != null) {
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.SetCodePage(1252);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.SetCodePage(10000);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.SetCodePage(437);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.SetCodePage(850);
                return;
            }
            if (key == WelriTec.BookmarkStart.b("", seed)) {
                this.SetCodePage(System.Convert.ToInt32(value));
                // Only the numeric form also records the resulting decoder as defaultDecoder, so
                // it can be used apart from any later switches of activeDecoder.
                this.defaultDecoder = this.activeDecoder;
                return;
            }
        }
    }
}
