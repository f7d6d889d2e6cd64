/*
 * Reads RTF control words and turns them into document formatting for a reader that tracks its
 * position with a state stack and several scope stacks. ProcessFieldCode is the dispatcher:
 * outside the root state it hands each word to the handler for the current nested state, and at
 * root it opens nested states, saves and resets per-group dictionaries, or falls through to
 * ApplyControlWord. CopyParagraphFormat merges explicitly set paragraph properties from one format
 * into another. CloneLevels gives a per-key cloned copy of a level dictionary. ApplyListNumbering
 * turns the parsed level-text parts of the current list level into a bullet, prefix or suffix.
 */
using System;
using System.Collections.Generic;
using System.Text;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Formatting;

internal partial class RtfDocumentReader : IDisposable
{
    #region methods
    /// <summary>
    /// Copies only properties that oldFormat reports as set through HasKey, so defaults in
    /// oldFormat never overwrite values already on newFormat. Null on either side makes the call a
    /// no-op.
    /// </summary>
    private void CopyParagraphFormat(ParagraphFormat oldFormat, ParagraphFormat newFormat)
    {
        if (oldFormat == null || newFormat == null) return;

        if (oldFormat.HasKey(21))
            newFormat.BackColor = oldFormat.BackColor;

        if (oldFormat.HasKey(1200))
            newFormat.BeforeSpacing = oldFormat.BeforeSpacing;

        if (oldFormat.HasKey(1220))
            newFormat.AfterSpacing = oldFormat.AfterSpacing;

        if (oldFormat.HasKey(1560))
            newFormat.IsBidi = oldFormat.IsBidi;

        // Borders are copied with no key check; CopyPropertiesTo decides what carries over.
        oldFormat.Borders.CopyPropertiesTo(newFormat.Borders);

        // These flags are only ever switched on: a key that is present but false leaves newFormat
        // as it was.
        if (oldFormat.HasKey(22) && oldFormat.IsColumnBreakAfter)
            newFormat.IsColumnBreakAfter = true;

        if (oldFormat.HasKey(1022) && oldFormat.IsContextualSpacing)
            newFormat.IsContextualSpacing = true;

        if (oldFormat.HasKey(32))
            newFormat.ForeColor = oldFormat.ForeColor;

        if (oldFormat.HasKey(1020))
            newFormat.HorizontalAlignment = oldFormat.HorizontalAlignment;

        if (oldFormat.HasKey(1040) && oldFormat.KeepLines)
            newFormat.KeepLines = true;

        if (oldFormat.HasKey(1050) && oldFormat.KeepFollow)
            newFormat.KeepFollow = true;

        if (oldFormat.HasKey(1160))
            newFormat.LeftIndent = oldFormat.LeftIndent;

        if (oldFormat.HasKey(1150))
            newFormat.RightIndent = oldFormat.RightIndent;

        if (oldFormat.HasKey(1170))
            newFormat.FirstLineIndent = oldFormat.FirstLineIndent;

        // The bidirectional indents are gated on newFormat's key rather than oldFormat's, so they
        // copy only when the target already carries that key, possibly set by the IsBidi copy
        // above.
        if (newFormat.HasKey(1560))
        {
            if (oldFormat.HasKey(68))
                newFormat.LeftIndentBi = oldFormat.LeftIndentBi;

            if (oldFormat.HasKey(69))
                newFormat.RightIndentBi = oldFormat.RightIndentBi;

            if (oldFormat.HasKey(70))
                newFormat.FirstLineIndentBi = oldFormat.FirstLineIndentBi;
        }

        // Under isNumbered, line spacing and its rule are copied even when oldFormat never set
        // them.
        if (isNumbered)
        {
            newFormat.LineSpacing = oldFormat.LineSpacing;
            newFormat.LineSpacingRule = oldFormat.LineSpacingRule;
        }

        if (oldFormat.HasKey(1280))
            newFormat.OutlineLevel = oldFormat.OutlineLevel;

        if (oldFormat.HasKey(13))
            newFormat.PageBreakAfter = oldFormat.PageBreakAfter;

        if (oldFormat.HasKey(1060))
            newFormat.PageBreakBefore = oldFormat.PageBreakBefore;

        if (oldFormat.HasKey(1040))
            newFormat.KeepLines = oldFormat.KeepLines;

        if (oldFormat.HasKey(1230))
            newFormat.AfterAutoSpacing = oldFormat.AfterAutoSpacing;

        if (oldFormat.HasKey(1210))
            newFormat.BeforeAutoSpacing = oldFormat.BeforeAutoSpacing;

        if (oldFormat.HasKey(33))
            newFormat.TextureStyle = oldFormat.TextureStyle;

        if (oldFormat.HasKey(1470))
            newFormat.IsWidowControl = oldFormat.IsWidowControl;

        // WrapFrameAround has no key check and can only be turned on.
        if (oldFormat.WrapFrameAround)
            newFormat.WrapFrameAround = true;

        if (oldFormat.HasKey(33))
            newFormat.TextureStyle = oldFormat.TextureStyle;

        // Merges tabs instead of replacing them: a tab is added only when no tab with the same
        // position, justification and leader exists, so repeated merges add no duplicates.
        if (oldFormat.HasKey(1140))
        {
            foreach (Tab tab in oldFormat.Tabs)
            {
                if (!newFormat.Tabs.ContainsTab(tab.Position, tab.Justification, tab.TabLeader))
                {
                    newFormat.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
                }
            }
        }

        // Frame keys are checked on oldFormat.Frame, but the values are read and written through
        // the format's own Frame properties.
        if (oldFormat.Frame.HasKey(5))
            newFormat.FrameAnchorLock = oldFormat.FrameAnchorLock;

        if(oldFormat.Frame.HasKey(6))
            newFormat.FrameHeight = oldFormat.FrameHeight;

        if(oldFormat.Frame.HasKey(18))
            newFormat.FrameWrapType = oldFormat.FrameWrapType;

        if (oldFormat.Frame.HasKey(12))
            newFormat.FrameVerticalPos = oldFormat.FrameVerticalPos;

        if(oldFormat.Frame.HasKey(9))
            newFormat.FrameHorizontalDistanceFromText = oldFormat.FrameHorizontalDistanceFromText;

        if(oldFormat.Frame.HasKey(11))
            newFormat.FrameHorizontalPos = oldFormat.FrameHorizontalPos;

        if(oldFormat.Frame.HasKey(16))
            newFormat.FrameVerticalDistanceFromText = oldFormat.FrameVerticalDistanceFromText;

        if(oldFormat.Frame.HasKey(17))
            newFormat.FrameWidth = oldFormat.FrameWidth;

        if (oldFormat.Frame.HasKey(3))
            newFormat.FrameX = oldFormat.FrameX;

        if(oldFormat.Frame.HasKey(4))
            newFormat.FrameY = oldFormat.FrameY;
    }

    /// <summary>
    /// Each call handles one control word; token is the raw text, keyword the word and parameter
    /// its argument.
    /// </summary>
    private void ProcessFieldCode(string token, string keyword, string parameter)
    {
        // While inside a nested state, the word goes only to that state's handler and root
        // handling is skipped. A state not listed in the switch drops the word.
        if (GetState() != ShapeKind.Root)
        {
            switch (GetState())
            {
                case ShapeKind.StyleEntry:
                    ReadFontTableEntry(currentText, keyword, parameter);
                    return;
                case ShapeKind.List:
                case ShapeKind.ListLevel:
                    ApplyListProperty(currentText, keyword, parameter);
                    return;
                case ShapeKind.Border:
                    ApplySectionSetting(currentText, keyword, parameter);
                    return;
                case ShapeKind.Caption:
                    ApplyControlWord(token, keyword, parameter);
                    return;
                case ShapeKind.BorderSetting:
                    ApplyBorderSetting(currentText, keyword, parameter);
                    return;
            }
            return;
        }

        // Saves the current style and border-spec dictionaries on their stacks and starts empty
        // ones, so definitions read in this scope stay apart from the outer scope's until the
        // stacks are popped.
        if (keyword == "")
        {
            fontNameStack.Push("");
            savedStyles.Push(currentStyles);
            currentStyles = new Dictionary<string, FontDefinition>();
            listOverrideScopes.Push(borderSpecs);
            borderSpecs = new Dictionary<int, RtfColor>();
            currentField = null;
            return;
        }

        if (keyword == "")
        {
            // A fresh FontDefinition collects the entry's words while the StyleEntry state routes
            // them to ReadFontTableEntry.
            currentEntry = new FontDefinition();
            EnterState(ShapeKind.StyleEntry);
            // Each branch that enters a state or sets a group flag pushes a marker on
            // bookmarkStack, so each opened construct has a matching entry to unwind when its
            // group closes.
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            EnterState(ShapeKind.Caption);
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            EnterState(ShapeKind.List);
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            EnterState(ShapeKind.ListLevel);
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            EnterState(ShapeKind.Border);
            currentField = new RtfColor();
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            EnterState(ShapeKind.BorderSetting);
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            // Marks a trailing break only while controlWord is empty; otherwise the word is
            // ignored and nothing is pushed.
            if (controlWord != "")
                return;

            hasTrailingBreak = true;
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            inTable = true;
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            hasPendingState = true;
            bookmarkStack.Push("");
            return;
        }

        if (keyword == "")
        {
            // int.Parse throws on a missing or non-numeric parameter.
            currentFontIndex = int.Parse(parameter);
            return;
        }

        if (keyword == "" || keyword == "")
        {
            // The previous skipFlush value is pushed so it can be restored when the scope ends,
            // allowing nested skip scopes.
            nestedFlags.Push(skipFlush);
            skipFlush = true;
            return;
        }

        // Any other root-level word is applied directly unless flagSet is on, in which case it is
        // dropped.
        if (!flagSet)
            ApplyControlWord(token, keyword, parameter);
    }

    /// <summary>
    /// Builds a new dictionary with the same keys, each holding the Clone() result of the source
    /// value. A null value would throw.
    /// </summary>
    private Dictionary<int, DefaultParagraphFormat> CloneLevels(Dictionary<int, DefaultParagraphFormat> levels)
    {
        Dictionary<int, DefaultParagraphFormat> result = new Dictionary<int, DefaultParagraphFormat>();

        foreach (KeyValuePair<int, DefaultParagraphFormat> pair in levels)
        {
            result.Add(pair.Key, pair.Value.Clone());
        }

        return result;
    }

    /// <summary>
    /// parts holds the level count, then the leading text, then alternating placeholder and literal
    /// pairs from index 2.
    /// </summary>
    private void ApplyListNumbering()
    {
        List<string> parts = (List<string>)GetListProperties()[""];
        if (parts.Count <= 0)
            return;

        // For bullets, a non-empty third part is decoded as the bullet character; otherwise the
        // leading text is used when non-empty.
        if (GetCurrentListLevel().PatternType == ListPatternType.Bullet)
        {
            if (parts.Count > 2 && parts[2].Length > 0)
            {
                string bullet = DecodeTextToken("" + parts[2]);
                bullet = bullet != "" ? bullet : string.Empty;
                GetCurrentListLevel().BulletCharacter = bullet;
                return;
            }

            if (parts[1].Length > 0)
                GetCurrentListLevel().BulletCharacter = parts[1];

            return;
        }

        StringBuilder text = new StringBuilder();
        bool afterLevel = false;

        if (parts[1].Length > 0)
            text.Append(parts[1]);

        // Example at level 2, with parts "(", "1", ".", "2", ")" and digit parts matching
        // ValuePattern: "(" starts the text; "1" is another level, so "(1" and then "(1."; "2" is
        // this level, so NumberPrefix becomes the normalized "(1.", the text is cleared and
        // afterLevel is set; ")" remains and becomes NumberSufix.
        for (int i = 2; i < parts.Count; i += 2)
        {
            string part = parts[i];

            if (ValuePattern.IsMatch(part))
            {
                int levelNumber = int.Parse(part);
                if (levelNumber == GetCurrentListLevel().LevelNumber)
                {
                    if (text.Length > 0)
                    {
                        GetCurrentListLevel().NumberPrefix = NormalizeNumberPrefix(text.ToString());
                        text.Length = 0;
                    }
                    afterLevel = true;
                }
                else
                {
                    text.Append("" + levelNumber);
                }
            }
            else if (SectionPattern.IsMatch(part) && part.Length == 2)
            {
                text.Append(ConvertHexToText(part));
            }
            else
            {
                text.Append(part);
            }

            // The literal that follows each placeholder is always appended, whichever branch
            // handled the placeholder.
            text.Append(parts[i + 1]);
        }

        if (text.Length > 0)
        {
            if (afterLevel)
                GetCurrentListLevel().NumberSufix = text.ToString();
            else
                GetCurrentListLevel().NumberPrefix = text.ToString();
            return;
        }

        // Reached only when no text was collected; a level count of zero then marks the level as
        // having no level text.
        int levelCount;
        if (int.TryParse(parts[0], out levelCount) && levelCount == 0)
            GetCurrentListLevel().NoLevelText = true;
    }
    #endregion
}
