/*
 * Imports RTF picture frames, paragraph formatting, control words and list-level number text into
 * the document model. ApplyPictureFormat fills unset offsets on a ContextFrame, optionally
 * rescales it through ConvertPictureUnits, then writes the frame onto an IPicture and clears
 * IsInPictureShape. CopyParagraphFormat merges only the properties a source ParagraphFormat has
 * set into a target. HandleControlWord routes each control word either to the handler of the table
 * being read or to a fixed set of group keywords that push state onto the importer's stacks,
 * falling back to ApplyControlWord. ApplyListLevel turns the tokens collected for a list level
 * into a bullet character or a number prefix and suffix.
 */
using System;
using System.Collections.Generic;
using System.Text;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class RtfImporter : IDisposable
{
    #region Methods

    void ApplyPictureFormat(IPicture picture, RtfImporter.ContextFrame frame)
    {
        // Missing offsets are derived from ZOrder and ShapeId; the divisor depends on whether the
        // picture sits inside a shape.
        if (IsInPictureShape)
        {
            if (frame.LeftOffset() == 0f)
            {
                frame.LeftOffset(frame.ZOrder / 35.3f);
            }
            if (frame.WidthRatio() == 0f)
            {
                frame.TopOffset(frame.ShapeId / 35.3f);
            }
        }
        else
        {
            if (frame.LeftOffset() == 0f)
            {
                // Scales by 72/96, so a ZOrder of 96 gives a LeftOffset of 72.
                frame.LeftOffset((float)(frame.ZOrder * 72 / 96));
            }
            if (frame.WidthRatio() == 0f)
            {
                frame.TopOffset((float)(frame.ShapeId * 72 / 96));
            }
        }

        if (IsInPictureShape)
        {
            // Shape pictures have their scale values re-expressed through EMUs before they are
            // copied onto the picture.
            frame = ConvertPictureUnits(frame);
        }

        // Only positive frame values overwrite the picture, so zero leaves the picture's existing
        // size and scale untouched.
        if (frame.WidthRatio() > 0f)
        {
            picture.Height = frame.WidthRatio();
        }
        if (frame.LeftOffset() > 0f)
        {
            picture.Width = frame.LeftOffset();
        }
        if (frame.TopOffset() > 0f)
        {
            picture.HeightScale = frame.TopOffset();
        }
        if (frame.Width2() > 0f)
        {
            picture.WidthScale = frame.Width2();
        }

        picture.HorizontalOrigin = frame.HorizontalAnchor;
        picture.VerticalOrigin = frame.VerticalAnchor;
        picture.HorizontalAlignment = frame.HorizontalAlignment;
        picture.VerticalAlignment = frame.VerticalAlignment;
        picture.TextWrappingStyle = frame.WrappingStyle;
        picture.TextWrappingType = frame.WrappingType;

        if (frame.Height > 0f)
        {
            picture.VerticalPosition = frame.Height;
        }
        // Horizontal position is copied for any nonzero value, negative included, while vertical
        // position needs a positive value.
        if (frame.Width != 0f)
        {
            picture.HorizontalPosition = frame.Width;
        }
        picture.IsUnderText = frame.IsLocked;
        if ((object)picture is DocPicture)
        {
            ((DocPicture)picture).OrderIndex = frame.LayoutFlags;
        }
        // The flag is cleared here, so each shape picture must set it again before this method
        // runs.
        IsInPictureShape = false;
    }

    /// <summary>
    /// Each scaled size is computed in points as base times percent over 100, converted to EMUs at
    /// 914400 per 72 points, divided by 12700 EMUs per point and turned back into a percentage of
    /// the base. Example: LeftOffset 200 and Width2 50 give 100 points, 1,270,000 EMUs, 100 points
    /// again and 100 * 100 / 200 = 50.
    /// </summary>
    RtfImporter.ContextFrame ConvertPictureUnits(RtfImporter.ContextFrame frame)
    {
        int emusPerPoint = 12700;
        float width = frame.LeftOffset() * frame.Width2() / 100f;
        float height = frame.WidthRatio() * frame.TopOffset() / 100f;
        float widthEmus = 914400f * width / 72f;
        frame.Width2(widthEmus / emusPerPoint * 100f / frame.LeftOffset());
        float heightEmus = 914400f * height / 72f;
        frame.HeightRatio(heightEmus / emusPerPoint * 100f / frame.WidthRatio());
        return frame;
    }

    /// <summary>
    /// Merges source into target key by key, where each HasValue number marks one explicitly set
    /// property. Unset properties leave the target unchanged, and boolean flags such as KeepLines
    /// or PageBreakBefore are only ever switched on, never cleared. Null source or target makes the
    /// call do nothing.
    /// </summary>
    void CopyParagraphFormat(ParagraphFormat source, ParagraphFormat target)
    {
        if (source == null || target == null)
        {
            return;
        }
        if (source.HasValue(21))
        {
            target.BackColor = source.BackColor;
        }
        if (source.HasValue(8))
        {
            target.BeforeSpacing = source.BeforeSpacing;
        }
        if (source.HasValue(9))
        {
            target.AfterSpacing = source.AfterSpacing;
        }
        if (source.HasValue(31))
        {
            target.IsBidi = source.IsBidi;
        }
        // Borders are copied whether or not the source set them.
        target.Borders.CopyFrom(source.Borders);
        if (source.HasValue(22) && source.IsColumnBreakAfter)
        {
            target.IsColumnBreakAfter = true;
        }
        if (source.HasValue(71) && source.IsContextualSpacing)
        {
            target.IsContextualSpacing = true;
        }
        if (source.HasValue(32))
        {
            target.ForeColor = source.ForeColor;
        }
        if (source.HasValue(0))
        {
            target.HorizontalAlignment = source.HorizontalAlignment;
        }
        if (source.HasValue(6) && source.KeepLines)
        {
            target.KeepLines = true;
        }
        if (source.HasValue(10) && source.KeepFollow)
        {
            target.KeepFollow = true;
        }
        if (source.HasValue(2))
        {
            target.LeftIndent = source.LeftIndent;
        }
        if (source.HasValue(3))
        {
            target.RightIndent = source.RightIndent;
        }
        if (source.HasValue(5))
        {
            target.FirstLineIndent = source.FirstLineIndent;
        }
        // The bidi indents are copied only when the target has key 31, which the IsBidi copy above
        // sets whenever the source has it.
        if (target.HasValue(31))
        {
            if (source.HasValue(68))
            {
                target.LeftIndentBi = source.LeftIndentBi;
            }
            if (source.HasValue(69))
            {
                target.RightIndentBi = source.RightIndentBi;
            }
            if (source.HasValue(70))
            {
                target.FirstLineIndentBi = source.FirstLineIndentBi;
            }
        }
        // Inside a level group, line spacing and its rule are always copied, even when the source
        // never set them.
        if (IsInLevelGroup)
        {
            target.LineSpacing = source.LineSpacing;
            target.LineSpacingRule = source.LineSpacingRule;
        }
        // An outline level of Body is never copied, so a target keeps any heading level it already
        // has.
        if (source.HasValue(56) && source.OutlineLevel != OutlineLevel.Body)
        {
            target.OutlineLevel = source.OutlineLevel;
        }
        if (source.HasValue(13) && source.PageBreakAfter)
        {
            target.PageBreakAfter = true;
        }
        if (source.HasValue(12) && source.PageBreakBefore)
        {
            target.PageBreakBefore = true;
        }
        if (source.HasValue(55) && source.IsSpacingAfterAuto)
        {
            target.IsSpacingAfterAuto = true;
        }
        if (source.HasValue(54) && source.IsSpacingBeforeAuto)
        {
            target.IsSpacingBeforeAuto = true;
        }
        if (source.HasValue(33))
        {
            target.TextureStyle = source.TextureStyle;
        }
        if (source.HasValue(11))
        {
            target.IsWidowControl = source.IsWidowControl;
        }
        if (source.WrapFrameAround)
        {
            target.WrapFrameAround = true;
        }
        if (source.HasValue(33))
        {
            target.TextureStyle = source.TextureStyle;
        }
        // Tabs are merged only when the source set key 30, and a tab already present with the same
        // position, justification and leader is skipped, so repeated merges add no duplicates.
        if (!source.HasValue(30))
        {
            return;
        }
        foreach (Tab tab in source.Tabs)
        {
            if (!target.Tabs.HasTab(tab.Position, tab.Justification, tab.TabLeader))
            {
                target.Tabs.AddTab(tab.Position, tab.Justification, tab.TabLeader);
            }
        }
    }

    void HandleControlWord(string token, string keyword, string parameter)
    {
        // While a font, list, list override or color table or the style sheet is being read, the
        // word goes to that table's handler and nothing else happens; any other table type drops
        // the word.
        if (CurrentTableType() != RtfTableType.None)
        {
            RtfTableType rtfTableType = CurrentTableType();
            switch (rtfTableType)
            {
                case RtfTableType.FontTable:
                    ApplyFontControl(CurrentKeyword, keyword, parameter);
                    return;
                case RtfTableType.ListTable:
                case RtfTableType.ListOverrideTable:
                    ApplyListControl(CurrentKeyword, keyword, parameter);
                    return;
                case RtfTableType.ColorTable:
                    ApplyColorControl(CurrentKeyword, keyword, parameter);
                    return;
                case RtfTableType.StyleSheet:
                    ApplyControlWord(token, keyword, parameter);
                    return;
            }
            return;
        }

        string str = keyword;
        int num;
        if (str != null)
        {
            // The keyword table is built on first use and shared by every call; each key maps to a
            // case number in the switch below.
            if (AlignmentLookup.GroupKeywords == null)
            {
                AlignmentLookup.GroupKeywords = new Dictionary<string, int>(11)
                {
                    {
                        "ToDouble Class",
                        0
                    },
                    {
                        "ToSingle Class",
                        1
                    },
                    {
                        "ToInt64 Class",
                        2
                    },
                    {
                        "WystoInt32 Class",
                        3
                    },
                    {
                        "DenyToInt32 Class",
                        4
                    },
                    {
                        "ToArray Class",
                        5
                    },
                    {
                        "BlockCopy Class",
                        6
                    },
                    {
                        "ToList`1 Class",
                        7
                    },
                    {
                        "IgnoreCase Class",
                        8
                    },
                    {
                        "ExceptWith Class",
                        9
                    },
                    {
                        "WriteFile Class",
                        10
                    }
                };
            }
            if (AlignmentLookup.GroupKeywords.TryGetValue(str, out num))
            {
                switch (num)
                {
                    // Saves the current font and color tables on their stacks and starts empty
                    // ones, so later entries fill fresh tables.
                    case 0:
                        GroupKeywordStack.Push(string.Empty);
                        FontTableStack.Push(FontsByName);
                        FontsByName = new Dictionary<string, RtfFont>();
                        ColorTableStack.Push(ColorsByIndex);
                        ColorsByIndex = new Dictionary<int, BorderEntry>();
                        CurrentColor = null;
                        return;
                    case 1:
                        CurrentFont = new RtfFont();
                        EnterTable(RtfTableType.FontTable);
                        // Cases 1 to 7 each push an empty string onto FontNameStack after setting
                        // their own state.
                        FontNameStack.Push(string.Empty);
                        return;
                    case 2:
                        EnterTable(RtfTableType.StyleSheet);
                        FontNameStack.Push(string.Empty);
                        return;
                    case 3:
                        EnterTable(RtfTableType.ListTable);
                        FontNameStack.Push(string.Empty);
                        return;
                    case 4:
                        EnterTable(RtfTableType.ListOverrideTable);
                        FontNameStack.Push(string.Empty);
                        return;
                    case 5:
                        EnterTable(RtfTableType.ColorTable);
                        CurrentColor = new BorderEntry();
                        FontNameStack.Push(string.Empty);
                        return;
                    case 6:
                        IsInInfoGroup = true;
                        FontNameStack.Push(string.Empty);
                        return;
                    case 7:
                        IsInStyle = true;
                        FontNameStack.Push(string.Empty);
                        return;
                    case 8:
                        // int.Parse throws if the parameter is null or not an integer.
                        DefaultCodePage = int.Parse(parameter);
                        return;
                    case 9:
                    case 10:
                        // The previous IsInFieldResult is kept on BoolStack before the flag is
                        // forced on.
                        BoolStack.Push(IsInFieldResult);
                        IsInFieldResult = true;
                        return;
                }
            }
        }

        // Only unmatched keywords reach this point, including a null keyword, and they are applied
        // unless the current group is being ignored.
        if (!IsIgnoringGroup)
        {
            ApplyControlWord(token, keyword, parameter);
        }
    }

    void ApplyListLevel()
    {
        // Tokens are stored under the empty key; index 1 holds leading text and later tokens come
        // in pairs of a part and the literal text that follows it.
        List<string> tokens = (List<string>)CurrentTokenTable()[""];
        if (tokens.Count <= 0)
        {
            return;
        }

        if (CurrentListLevel().PatternType == ListPatternType.Bullet)
        {
            // For bullets a nonempty third token wins and is decoded as escaped text; otherwise
            // the second token is used as it is.
            if (tokens.Count > 2 && tokens[2].Length > 0)
            {
                string bullet = DecodeEscapedText("" + tokens[2]);
                CurrentListLevel().BulletCharacter = bullet == "" ? string.Empty : bullet;
                return;
            }
            if (tokens[1].Length > 0)
            {
                CurrentListLevel().BulletCharacter = tokens[1];
            }
            return;
        }

        StringBuilder text = new StringBuilder();
        bool hasLevelNumber = false;
        if (tokens[1].Length > 0)
        {
            text.Append(tokens[1]);
        }
        // The loop reads tokens[i + 1], so the list must have an even count; an odd count makes
        // that read throw.
        for (int i = 2; i < tokens.Count; i += 2)
        {
            string part = tokens[i];
            if (ControlSymbolPattern.IsMatch(part))
            {
                int level = int.Parse(part);
                // A placeholder for the level's own number ends the prefix: text gathered so far
                // is decoded into NumberPrefix and the buffer restarts for the suffix. Example:
                // for level 1 with tokens "", "(", "1", ")", the prefix becomes "(" and the suffix
                // ")".
                if (level == CurrentListLevel().LevelNumber)
                {
                    if (text.Length > 0)
                    {
                        CurrentListLevel().NumberPrefix = DecodeNumberText(text.ToString());
                        text.Length = 0;
                    }
                    hasLevelNumber = true;
                }
                else
                {
                    // Placeholders for other levels stay in the text as their digits.
                    text.Append(string.Concat("", level));
                }
            }
            else if (GroupPattern.IsMatch(part) && part.Length == 2)
            {
                // Two-character parts matching GroupPattern are decoded as hex text.
                text.Append(DecodeHexText(part));
            }
            else
            {
                text.Append(part);
            }
            text.Append(tokens[i + 1]);
        }

        // An empty buffer sets nothing, so a placeholder with no text after it leaves NumberSufix
        // unset.
        if (text.Length <= 0)
        {
            return;
        }
        if (hasLevelNumber)
        {
            CurrentListLevel().NumberSufix = text.ToString();
        }
        else
        {
            // Without a placeholder for the level's own number, all the text becomes the prefix
            // and is not passed through DecodeNumberText.
            CurrentListLevel().NumberPrefix = text.ToString();
        }
    }

    #endregion
}
