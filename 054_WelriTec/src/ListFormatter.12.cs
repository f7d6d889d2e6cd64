/*
 * This part of ListFormatter merges paragraph formats, routes parsed keywords by the current parse
 * state, deep-copies a style map and turns list level text into bullet or number prefix and suffix
 * strings. ProcessToken asks wfv() for the state and hands each keyword to a table, section or
 * text handler. In the Root state it either changes the state with wfn and records the token on
 * ParseTrail, or pushes the current scope dictionaries so a nested scope starts empty.
 * ParseListLevelText reads the "pref" list from wgb() and writes its results onto the object
 * returned by wfq().
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class ListFormatter : IDisposable
{
    /// <summary>
    /// Copies onto target only what source reports as set through HasKey, so target keeps its own
    /// values for unset keys; nothing happens if either argument is null. For column break after,
    /// contextual spacing, keep follow and wrap frame around, a false source value never clears a
    /// true one on target.
    /// </summary>
    private void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target)
    {
        if (source != null && target != null)
        {
            if (source.HasKey(21))
            {
                target.BackColor = source.BackColor;
            }

            if (source.HasKey(1200))
            {
                target.BeforeSpacing = source.BeforeSpacing;
            }

            if (source.HasKey(1220))
            {
                target.AfterSpacing = source.AfterSpacing;
            }

            if (source.HasKey(1560))
            {
                target.IsBidi = source.IsBidi;
            }

            // Borders are copied with no key check, leaving the choice of which border values move
            // to CopyPropertiesTo.
            source.Borders.CopyPropertiesTo(target.Borders);

            if (source.HasKey(22) && source.IsColumnBreakAfter)
            {
                target.IsColumnBreakAfter = true;
            }

            if (source.HasKey(1022) && source.IsContextualSpacing)
            {
                target.IsContextualSpacing = true;
            }

            if (source.HasKey(32))
            {
                target.ForeColor = source.ForeColor;
            }

            if (source.HasKey(1020))
            {
                target.HorizontalAlignment = source.HorizontalAlignment;
            }

            if (source.HasKey(1040) && source.KeepLines)
            {
                target.KeepLines = true;
            }

            if (source.HasKey(1050) && source.KeepFollow)
            {
                target.KeepFollow = true;
            }

            if (source.HasKey(1160))
            {
                target.LeftIndent = source.LeftIndent;
            }

            if (source.HasKey(1150))
            {
                target.RightIndent = source.RightIndent;
            }

            if (source.HasKey(1170))
            {
                target.FirstLineIndent = source.FirstLineIndent;
            }

            // The key is checked on target rather than source, so the bidi indents are copied only
            // into a target that reports that key.
            if (target.HasKey(1560))
            {
                if (source.HasKey(68))
                {
                    target.LeftIndentBi = source.LeftIndentBi;
                }

                if (source.HasKey(69))
                {
                    target.RightIndentBi = source.RightIndentBi;
                }

                if (source.HasKey(70))
                {
                    target.FirstLineIndentBi = source.FirstLineIndentBi;
                }
            }

            // Line spacing and its rule are copied as a pair with no HasKey check, and only while
            // IsPendingFrame is true.
            if (IsPendingFrame)
            {
                target.LineSpacing = source.LineSpacing;
                target.LineSpacingRule = source.LineSpacingRule;
            }

            if (source.HasKey(1280))
            {
                target.OutlineLevel = source.OutlineLevel;
            }

            if (source.HasKey(13))
            {
                target.PageBreakAfter = source.PageBreakAfter;
            }

            if (source.HasKey(1060))
            {
                target.PageBreakBefore = source.PageBreakBefore;
            }

            if (source.HasKey(1040))
            {
                target.KeepLines = source.KeepLines;
            }

            if (source.HasKey(1230))
            {
                target.AfterAutoSpacing = source.AfterAutoSpacing;
            }

            if (source.HasKey(1210))
            {
                target.BeforeAutoSpacing = source.BeforeAutoSpacing;
            }

            if (source.HasKey(33))
            {
                target.TextureStyle = source.TextureStyle;
            }

            if (source.HasKey(1470))
            {
                target.IsWidowControl = source.IsWidowControl;
            }

            if (source.WrapFrameAround)
            {
                target.WrapFrameAround = true;
            }

            if (source.HasKey(33))
            {
                target.TextureStyle = source.TextureStyle;
            }

            // Tabs are merged, not replaced: a source tab is added only when target has no tab
            // with the same position, justification and leader, so a repeated copy adds no
            // duplicate stops.
            if (source.HasKey(1140))
            {
                foreach (Tab tab in source.Tabs)
                {
                    if (!target.Tabs.ContainsTab(tab.Position, tab.Justification, tab.TabLeader))
                    {
                        target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
                    }
                }
            }

            // The frame values are gated on keys of source.Frame but read and written through the
            // paragraph format properties.
            if (source.Frame.HasKey(5))
            {
                target.FrameAnchorLock = source.FrameAnchorLock;
            }

            if (source.Frame.HasKey(6))
            {
                target.FrameHeight = source.FrameHeight;
            }

            if (source.Frame.HasKey(18))
            {
                target.FrameWrapType = source.FrameWrapType;
            }

            if (source.Frame.HasKey(12))
            {
                target.FrameVerticalPos = source.FrameVerticalPos;
            }

            if (source.Frame.HasKey(9))
            {
                target.FrameHorizontalDistanceFromText = source.FrameHorizontalDistanceFromText;
            }

            if (source.Frame.HasKey(11))
            {
                target.FrameHorizontalPos = source.FrameHorizontalPos;
            }

            if (source.Frame.HasKey(16))
            {
                target.FrameVerticalDistanceFromText = source.FrameVerticalDistanceFromText;
            }

            if (source.Frame.HasKey(17))
            {
                target.FrameWidth = source.FrameWidth;
            }

            if (source.Frame.HasKey(3))
            {
                target.FrameX = source.FrameX;
            }

            if (source.Frame.HasKey(4))
            {
                target.FrameY = source.FrameY;
            }
        }
    }
    private void ProcessToken(string token, string keyword, string argument)
    {
        // Table and section handlers get currentText, the text gathered so far, while the Text
        // state gets the raw token; a state with no case here drops the token.
        switch (wfv())
        {
            case FormFieldState.FontTable:
                ApplyFontCommand(currentText, keyword, argument);
                break;
            case FormFieldState.ListTable:
            case FormFieldState.ListOverrideTable:
                ApplyListFormat(currentText, keyword, argument);
                break;
            case FormFieldState.ColorTable:
                ApplyNumericProperty(currentText, keyword, argument);
                break;
            case FormFieldState.Text:
                ApplyRtfControlWord(token, keyword, argument);
                break;
            case FormFieldState.Section:
                ApplySectionProperty(currentText, keyword, argument);
                break;
            case FormFieldState.Root:
                // Keywords are compared in order and the first match wins; a keyword that opens a
                // table, the text or a section switches state with wfn and pushes its token onto
                // ParseTrail.
                if (keyword == BookmarkStart.b("", 15))
                {
                    // The current named and indexed dictionaries are saved on their stacks and
                    // replaced by empty ones, so entries gathered inside this scope stay apart
                    // from the outer ones; CurrentGroup is cleared so no pending color carries
                    // into it.
                    ScopeNames.Push(token);
                    SavedNamedScopes.Push(NamedScopes);
                    NamedScopes = new Dictionary<string, FontEntry2>();
                    SavedIndexedScopes.Push(IndexedScopes);
                    IndexedScopes = new Dictionary<int, RtfColor>();
                    CurrentGroup = null;
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    // A new FontEntry2 is set up before entering the FontTable state, giving
                    // ApplyFontCommand a fresh entry to fill.
                    CurrentScope = new FontEntry2();
                    wfn(FormFieldState.FontTable);
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    wfn(FormFieldState.Text);
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    wfn(FormFieldState.ListTable);
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    wfn(FormFieldState.ListOverrideTable);
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    wfn(FormFieldState.ColorTable);
                    // A new RtfColor becomes the current group before color table entries arrive.
                    CurrentGroup = new RtfColor();
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    wfn(FormFieldState.Section);
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    // Only when CurrentMarker is "a@b" is the deferred end flagged and the token
                    // recorded; otherwise the keyword is consumed with no effect.
                    if (CurrentMarker == "a@b")
                    {
                        HasDeferredEnd = true;
                        ParseTrail.Push(token);
                    }
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    IsInlineMode = true;
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    PendingParagraphBreak = true;
                    ParseTrail.Push(token);
                }
                else if (keyword == BookmarkStart.b("", 15))
                {
                    // int.Parse throws on a null, empty, non-numeric or out-of-range argument.
                    Ordinal = int.Parse(argument);
                }
                else if (keyword == BookmarkStart.b("", 15) || keyword == BookmarkStart.b("", 15))
                {
                    // The previous IsNested value is pushed before it is overwritten, so the outer
                    // value is kept on NestedFlags.
                    NestedFlags.Push(IsNested);
                    IsNested = true;
                }
                else if (!IsSuppressed)
                {
                    // Any other keyword goes to ApplyRtfControlWord unless IsSuppressed is set, in
                    // which case it is dropped.
                    ApplyRtfControlWord(token, keyword, argument);
                }
                break;
        }
    }
    /// <summary>
    /// Each value in the new map is the result of Duplicate() rather than the source's own
    /// reference; a null source or a null value throws.
    /// </summary>
    private Dictionary<int, ImportContext> CloneStyleMap(Dictionary<int, ImportContext> source)
    {
        Dictionary<int, ImportContext> dictionary = new Dictionary<int, ImportContext>();
        foreach (KeyValuePair<int, ImportContext> keyValuePair in source)
        {
            dictionary.Add(keyValuePair.Key, keyValuePair.Value.Duplicate());
        }

        return dictionary;
    }
    private void ParseListLevelText()
    {
        // The cast throws if "pref" holds anything but a List<string>. By its indexing, element 0
        // is a mode number, element 1 leading text, and from index 2 on the entries come in pairs
        // of a marker or text followed by literal text.
        List<string> list = (List<string>)wgb()["pref"];
        if (list.Count <= 0)
        {
            return;
        }

        // For bullets, a non-empty element 2 is decoded after prepending a marker; a result equal
        // to that marker alone means nothing decoded, so the bullet becomes empty. Otherwise
        // element 1 is used as it stands.
        if (wfq().PatternType == ListPatternType.Bullet)
        {
            if (list.Count > 2 && list[2].Length > 0)
            {
                string bulletCharacter = DecodeEscapedText(BookmarkStart.b("", 9) + list[2]);
                if (bulletCharacter == BookmarkStart.b("", 9))
                {
                    bulletCharacter = string.Empty;
                }

                wfq().BulletCharacter = bulletCharacter;
            }
            else if (list[1].Length > 0)
            {
                wfq().BulletCharacter = list[1];
            }

            return;
        }

        StringBuilder builder = new StringBuilder();
        bool prefixDone = false;
        if (list[1].Length > 0)
        {
            builder.Append(list[1]);
        }

        // Reading list[i + 1] requires the list to hold an even number of elements.
        for (int i = 2; i < list.Count; i += 2)
        {
            string text = list[i];
            // A numeric entry equal to this level's LevelNumber ends the prefix: the text so far
            // goes through CleanNumberPrefix into NumberPrefix, and the builder is emptied to
            // collect the suffix. Other level numbers stay in the text behind a marker. For level
            // 1 with ["", "(", "1", ")"], if BulletPattern matches "1", the prefix becomes
            // CleanNumberPrefix("(") and the suffix ")".
            if (BulletPattern.IsMatch(text))
            {
                int level = int.Parse(text);
                if (level == wfq().LevelNumber)
                {
                    if (builder.Length > 0)
                    {
                        wfq().NumberPrefix = CleanNumberPrefix(builder.ToString());
                        builder.Length = 0;
                    }

                    prefixDone = true;
                }
                else
                {
                    builder.Append(BookmarkStart.b("", 9) + level);
                }
            }
            else if (GroupRegex.IsMatch(text) && text.Length == 2)
            {
                builder.Append(DecodeHexString(text));
            }
            else
            {
                builder.Append(text);
            }

            builder.Append(list[i + 1]);
        }

        // Text left in the builder is the suffix if this level's number was found, and otherwise
        // the whole of it is the prefix.
        if (builder.Length > 0)
        {
            if (prefixDone)
            {
                wfq().NumberSufix = builder.ToString();
            }
            else
            {
                wfq().NumberPrefix = builder.ToString();
            }

            return;
        }

        // This is reached only when no text was gathered; TryParse keeps a non-numeric element 0
        // from throwing, and only a mode of 0 marks the level as having no level text.
        int levelTextMode;
        if (int.TryParse(list[0], out levelTextMode) && levelTextMode == 0)
        {
            wfq().NoLevelText = true;
        }
    }
}
