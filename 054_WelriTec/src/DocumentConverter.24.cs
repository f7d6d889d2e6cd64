/*
 * Turns parsed formatting state into WelriTec document objects. It resets the first paragraph's
 * format once, appends sections and moves the insertion body to each new one, and reads twip text
 * and numeric field text. It also copies builder and run state onto break and character formats,
 * and copies shape geometry onto a paragraph target. The methods share the skipFirst flag, the
 * document and currentBody, CurrentBuilder, and the optional group that shifts shape coordinates.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;

partial class DocumentConverter : IDisposable
{
    /// <summary>
    /// Does nothing for a null paragraph. It only acts on the first call after skipFirst was set,
    /// and it clears the flag so later paragraphs keep their formatting.
    /// </summary>
    private void ResetParagraphFormat(IParagraph paragraph)
    {
        if (paragraph == null)
        {
            return;
        }
        if (!skipFirst)
        {
            return;
        }
        // The flag is cleared before any reset, so only one paragraph is reset even if a property
        // setter below throws.
        skipFirst = false;

        // Each property goes back to its default only when it differs from that default and the
        // format has no explicit key of its own, so values set on purpose survive.
        if (paragraph.Format.HorizontalAlignment != HorizontalAlignment.Left && !paragraph.Format.HasKey(1020))
        {
            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
        }
        if (paragraph.Format.LeftIndent != 0f && !paragraph.Format.HasKey(1160))
        {
            paragraph.Format.LeftIndent = 0f;
        }
        if (paragraph.Format.RightIndent != 0f && !paragraph.Format.HasKey(1150))
        {
            paragraph.Format.RightIndent = 0f;
        }
        if (paragraph.Format.FirstLineIndent != 0f && !paragraph.Format.HasKey(1170))
        {
            paragraph.Format.FirstLineIndent = 0f;
        }
        if (paragraph.Format.AfterSpacing != 0f && !paragraph.Format.HasKey(1220))
        {
            paragraph.Format.AfterSpacing = 0f;
        }
        if (paragraph.Format.BeforeSpacing != 0f && !paragraph.Format.HasKey(1200))
        {
            paragraph.Format.BeforeSpacing = 0f;
        }
        if (paragraph.Format.AfterAutoSpacing && !paragraph.Format.HasKey(1230))
        {
            paragraph.Format.AfterAutoSpacing = false;
        }
        if (paragraph.Format.BeforeAutoSpacing && !paragraph.Format.HasKey(1210))
        {
            paragraph.Format.BeforeAutoSpacing = false;
        }
        if (paragraph.Format.KeepLines && !paragraph.Format.HasKey(1040))
        {
            paragraph.Format.KeepLines = false;
        }
        // When the value is present but not keyed, line spacing becomes Multiple at 12. The early
        // return skips the second check, which would give the same result anyway.
        if (paragraph.Format.HasValue(1655) && !paragraph.Format.HasKey(1655))
        {
            paragraph.Format.LineSpacingRule = LineSpacingRule.Multiple;
            paragraph.Format.LineSpacing = 12f;
            return;
        }
        if (paragraph.Format.HasValue(1650) && !paragraph.Format.HasKey(1650))
        {
            paragraph.Format.LineSpacingRule = LineSpacingRule.Multiple;
            paragraph.Format.LineSpacing = 12f;
        }
    }

    private void AddSection(ISection section)
    {
        document.ChildObjects.Add(section);
        // currentBody must follow the new section so that later content is written into it. This
        // assumes the added section ends up as LastSection.
        currentBody = document.LastSection.Body;
    }

    /// <summary>
    /// Reads an integer twip count and returns points at 20 twips per point, so "240" gives 12f.
    /// Text that is not numeric or does not fit an int throws from Convert.ToInt32.
    /// </summary>
    private float ParseTwips(string text)
    {
        int twips = Convert.ToInt32(text);
        float points = Convert.ToSingle(twips / 20f);
        return points;
    }

    /// <summary>
    /// Splits text into the part before the first number, the digits and the part after. "PAGE 12
    /// pt" gives "PAGE ", "12" and " pt". Digits found after the number still go to the middle
    /// part, so "a1b2" gives "a", "12" and "b". A part with no characters stays null.
    /// </summary>
    private string[] SplitFieldParts(string text)
    {
        string[] parts = new string[3];
        bool afterNumber = false;
        int index = 0;
        char ch;

        while (index < text.Length)
        {
            ch = text[index];
            // A '-' counts as a digit only when a digit follows it, so "x-5" puts "-5" in the
            // middle part, while a lone '-' stays text.
            if (char.IsDigit(ch) || IsNegativeNumberAt(text, index))
            {
                parts[1] += ch;
                afterNumber = true;
            }
            else if (afterNumber)
            {
                parts[2] += ch;
            }
            else
            {
                parts[0] += ch;
            }
            index++;
        }

        return parts;
    }

    private bool IsNegativeNumberAt(string text, int index)
    {
        char ch = text[index];
        if (ch != '-')
        {
            return false;
        }
        // A '-' at the last index returns false before text[index + 1] is read, which keeps the
        // lookahead in range.
        if (index >= text.Length - 1)
        {
            return false;
        }
        return char.IsDigit(text[index + 1]);
    }

    private void ApplyBreakFormat(IParagraph paragraph)
    {
        // Clearing first stops the break mark from keeping earlier settings. Below, only set
        // values and On states are applied, so Off and Unset both leave the cleared default.
        paragraph.BreakCharacterFormat.ClearFormatting();
        if (CurrentBuilder.FontSize > 0f)
        {
            paragraph.BreakCharacterFormat.FontSize = CurrentBuilder.FontSize;
        }
        if (CurrentBuilder.HasTextColor)
        {
            paragraph.BreakCharacterFormat.SetTextColor(BorderSpec.ToColor(CurrentBuilder.TextColor));
        }
        if (CurrentBuilder.FontName.Length > 0)
        {
            paragraph.BreakCharacterFormat.FontName = CurrentBuilder.FontName;
        }
        if (CurrentBuilder.Bold == TriState.On)
        {
            paragraph.BreakCharacterFormat.Bold = true;
        }
        if (CurrentBuilder.Italic == TriState.On)
        {
            paragraph.BreakCharacterFormat.Italic = true;
        }
        if (CurrentBuilder.Underline == TriState.On)
        {
            paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        }
        if (CurrentBuilder.AllCaps == TriState.On)
        {
            paragraph.BreakCharacterFormat.AllCaps = true;
        }
        if (CurrentBuilder.SmallCaps == TriState.On)
        {
            paragraph.BreakCharacterFormat.IsSmallCaps = true;
        }
        if (CurrentBuilder.HasBackColor)
        {
            paragraph.BreakCharacterFormat.TextBackgroundColor = BorderSpec.ToColor(CurrentBuilder.BackColor);
        }
        if (CurrentBuilder.HasHighlightColor)
        {
            paragraph.BreakCharacterFormat.HighlightColor = BorderSpec.ToColor(CurrentBuilder.HighlightColor);
        }
    }

    /// <summary>
    /// Copies one run's state onto a character format. Sentinels mark what is unset: a size of 0 or
    /// less, LocaleId int.MinValue, float.MaxValue for spacing and position, and TriState.Unset.
    /// Each sentinel leaves the format's current value alone.
    /// </summary>
    private void ApplyRunFormat(CharacterFormat format, BreakFormat state)
    {
        string[] fontParts = null;

        if (state.FontSize > 0f)
        {
            format.FontSize = state.FontSize;
            // A bidi run also gets the complex-script size, so both scripts render at the same
            // size.
            if (state.Bidi == TriState.On)
            {
                format.FontSizeBidi = state.FontSize;
            }
        }
        if (state.HasTextColor)
        {
            format.SetTextColor(BorderSpec.ToColor(state.TextColor));
        }
        if (state.HasBackColor)
        {
            format.TextBackgroundColor = BorderSpec.ToColor(state.BackColor);
        }
        if (state.HasHighlightColor)
        {
            format.HighlightColor = BorderSpec.ToColor(state.HighlightColor);
        }

        if (!string.IsNullOrEmpty(state.FontName))
        {
            // When the name carries the marker, '(' becomes '|' and the marker is removed before
            // the split. The first piece is the font name and the second is parsed as a language
            // id. If only one piece remains, the whole raw name is used.
            if (state.FontName.Contains(WelriTec.BookmarkStart.b("", 4)) && state.FontName.Contains(WelriTec.BookmarkStart.b("", 4)))
            {
                string cleaned = state.FontName.Replace('(', '|').Replace(WelriTec.BookmarkStart.b("", 4), string.Empty);
                fontParts = cleaned.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (fontParts.Length > 1)
                {
                    format.FontName = fontParts[0].Trim();
                    // The language id goes into the bidi locale for bidi runs and into the ASCII
                    // locale otherwise. The same rule is applied again for an explicit LocaleId
                    // below.
                    if (state.Bidi != TriState.On)
                    {
                        format.LocaleIdASCII = ParseLanguageId(fontParts[1].Trim());
                    }
                    else
                    {
                        format.LocaleIdBi = ParseLanguageId(fontParts[1].Trim());
                    }
                }
                else
                {
                    format.FontName = state.FontName;
                }
            }
            else
            {
                format.FontName = state.FontName;
            }

            if (state.FontName == WelriTec.BookmarkStart.b("", 4) || state.FontName == WelriTec.BookmarkStart.b("", 4))
            {
                format.Italic = true;
            }
        }

        // An explicit locale is applied after the one taken from the font name, so it overrides
        // it.
        if (state.LocaleId != int.MinValue)
        {
            if (state.Bidi != TriState.On)
            {
                format.LocaleIdASCII = (short)state.LocaleId;
            }
            else
            {
                format.LocaleIdBi = (short)state.LocaleId;
            }
        }

        if (state.Bold != TriState.Unset)
        {
            format.Bold = state.Bold == TriState.On;
        }
        if (state.Italic != TriState.Unset)
        {
            format.Italic = state.Italic == TriState.On;
        }
        if (state.AllCaps != TriState.Unset)
        {
            format.AllCaps = state.AllCaps == TriState.On;
        }
        if (state.SmallCaps != TriState.Unset)
        {
            format.IsSmallCaps = state.SmallCaps == TriState.On;
        }

        // Underline On with no style chosen falls back to Single. Unset leaves the existing
        // underline unchanged.
        if (state.Underline == TriState.On)
        {
            if (state.UnderlineStyle == UnderlineStyle.None)
            {
                format.UnderlineStyle = UnderlineStyle.Single;
            }
            else
            {
                format.UnderlineStyle = state.UnderlineStyle;
            }
        }
        else if (state.Underline == TriState.Off)
        {
            format.UnderlineStyle = UnderlineStyle.None;
        }

        if (state.Strikeout != TriState.Unset)
        {
            format.IsStrikeout = state.Strikeout == TriState.On;
        }
        if (state.Bidi != TriState.Unset)
        {
            format.Bidi = state.Bidi == TriState.On;
        }

        if (state.Shadow != format.IsShadow)
        {
            format.IsShadow = state.Shadow;
        }
        if (state.Hidden != format.Hidden)
        {
            format.Hidden = true;
        }

        if (state.SubSuperScript != SubSuperScript.None)
        {
            format.SubSuperScript = state.SubSuperScript;
        }
        if (state.CharacterSpacing != float.MaxValue)
        {
            format.CharacterSpacing = state.CharacterSpacing;
        }
        if (state.Position != float.MaxValue)
        {
            format.Position = state.Position;
        }
        // TextScale has no unset sentinel, so it is always assigned and overwrites any earlier
        // scale.
        format.TextScale = state.TextScale;

        // Insertion takes precedence, so a state flagged as both gets only an insert revision. The
        // date is set only when it is not DateTime.MinValue.
        if (state.IsInsertRevision)
        {
            format.IsInsertRevision = state.IsInsertRevision;
            format.InsertRevision = new RevisionInfo(RevisionType.Insertion);
            format.InsertRevision.SetAuthor(state.RevisionAuthor);
            if (state.RevisionDate != DateTime.MinValue)
            {
                format.InsertRevision.SetDate(state.RevisionDate);
            }
        }
        else if (state.IsDeleteRevision)
        {
            format.IsDeleteRevision = state.IsDeleteRevision;
            format.DeleteRevision = new RevisionInfo(RevisionType.Deletion);
            format.DeleteRevision.SetAuthor(state.RevisionAuthor);
            if (state.RevisionDate != DateTime.MinValue)
            {
                format.DeleteRevision.SetDate(state.RevisionDate);
            }
        }
    }

    /// <summary>
    /// Scale is reset to 100 because width and height are copied as absolute sizes.
    /// </summary>
    private void CopyShapeLayout(ShapeBase shape, ParagraphTarget target)
    {
        target.SetWidth((float)shape.Width);
        target.SetHeight((float)shape.Height);
        target.SetScaleX(100);
        target.SetScaleY(100);
        target.VerticalOrigin = shape.VerticalOrigin;
        target.HorizontalOrigin = shape.HorizontalOrigin;
        target.HorizontalAlignment = shape.HorizontalAlignment;
        target.VerticalAlignment = shape.VerticalAlignment;
        // Inside a group, shape coordinates are divided by the same factor of 20 that ParseTwips
        // uses. Left is also offset by group.Left and Top is not, so shape.Left 1440 with
        // group.Left 10 gives 82.
        if (group != null)
        {
            target.Top = (float)(shape.Top / 20d);
        }
        else
        {
            target.Top = (float)shape.Top;
        }

        if (group != null)
        {
            target.Left = (float)(shape.Left / 20d + group.Left);
        }
        else
        {
            target.Left = (float)shape.Left;
        }

        target.WrappingStyle = (TextWrappingStyle)shape.TextWrappingStyle;
        target.BehindText = shape.BehindText;
        target.WrappingType = shape.TextWrappingType;
        target.ZOrder = shape.ZOrder;
    }
}
