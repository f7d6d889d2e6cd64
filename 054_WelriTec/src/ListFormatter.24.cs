/*
 * Turns parsed formatting state into document objects. ResetParagraphFormat puts a paragraph's
 * layout back to defaults once per pending reset. ApplyCharacterFormat and ApplyBreakFormat copy a
 * tri-state FormatState onto a run's format or a paragraph's break mark. AddSection switches where
 * later content is written. SplitFieldArguments and ParseTwipsToPoints break apart and scale raw
 * text values, and CopyShapeLayout copies a shape's geometry and wrapping into picture options.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;
using WelriTec.Interface;
using System;

internal partial class ListFormatter : IDisposable
{
    private void ResetParagraphFormat(IParagraph paragraph)
    {
        // A null paragraph returns before the flag is cleared, so the reset stays pending for the
        // next non-null paragraph.
        if (paragraph == null || !this.hasPendingReset)
            return;
        // The flag is cleared before any property is touched, so a second call does nothing until
        // hasPendingReset is set again.
        this.hasPendingReset = false;

        // Each property is put back to its default only when the format has no explicit entry
        // under the matching key, so values set on purpose survive the reset.
        if (paragraph.Format.HorizontalAlignment != HorizontalAlignment.Left && !paragraph.Format.HasKey(1020))
            paragraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
        if (paragraph.Format.LeftIndent != 0f && !paragraph.Format.HasKey(1160))
            paragraph.Format.LeftIndent = 0f;
        if (paragraph.Format.RightIndent != 0f && !paragraph.Format.HasKey(1150))
            paragraph.Format.RightIndent = 0f;
        if (paragraph.Format.FirstLineIndent != 0f && !paragraph.Format.HasKey(1170))
            paragraph.Format.FirstLineIndent = 0f;
        if (paragraph.Format.AfterSpacing != 0f && !paragraph.Format.HasKey(1220))
            paragraph.Format.AfterSpacing = 0f;
        if (paragraph.Format.BeforeSpacing != 0f && !paragraph.Format.HasKey(1200))
            paragraph.Format.BeforeSpacing = 0f;
        if (paragraph.Format.AfterAutoSpacing && !paragraph.Format.HasKey(1230))
            paragraph.Format.AfterAutoSpacing = false;
        if (paragraph.Format.BeforeAutoSpacing && !paragraph.Format.HasKey(1210))
            paragraph.Format.BeforeAutoSpacing = false;
        if (paragraph.Format.KeepLines && !paragraph.Format.HasKey(1040))
            paragraph.Format.KeepLines = false;

        // Both line-spacing branches write the same Multiple and 12f pair. The return here only
        // skips re-checking key 1650 once 1655 has already applied it.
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
        this.document.ChildObjects.Add(section);
        // currentBody is re-read from the section now last in the document, so later writes
        // through currentBody go to the new section, not the previous one.
        this.currentBody = this.document.LastSection.Body;
    }

    private float ParseTwipsToPoints(string value)
    {
        // Convert.ToInt32 throws FormatException on non-numeric text. Example: "240" gives 240 /
        // 20 = 12 points.
        int twips = Convert.ToInt32(value);
        float points = Convert.ToSingle(twips / 20f);
        return points;
    }

    /// <summary>
    /// Splits text into a prefix, its digits and a suffix, with a '-' counting as a digit only when
    /// a digit follows it. "abc-12def" gives "abc", "-12", "def". Later digits still join the
    /// middle part, so "a1b2" gives "a", "12", "b". Parts that get no characters stay null, so
    /// "abc" gives "abc", null, null.
    /// </summary>
    private string[] SplitFieldArguments(string text)
    {
        string[] parts = new string[3];
        bool numberFound = false;
        for (int index = 0; index < text.Length; index++)
        {
            char ch = text[index];
            if (char.IsDigit(ch) || this.IsDigitAfterDash(text, index))
            {
                parts[1] += ch;
                numberFound = true;
            }
            else if (numberFound)
            {
                parts[2] += ch;
            }
            else
            {
                parts[0] += ch;
            }
        }
        return parts;
    }

    private bool IsDigitAfterDash(string text, int index)
    {
        char ch = text[index];
        if (ch != '-')
            return false;
        // A '-' in the last position has no following character, so it is treated as text.
        if (index >= text.Length - 1)
            return false;
        return char.IsDigit(text[index + 1]);
    }

    private void ApplyBreakFormat(IParagraph paragraph)
    {
        // Clearing first means only flags switched On below end up set. Default and Off both leave
        // the cleared value, unlike ApplyCharacterFormat, which applies Off explicitly.
        paragraph.BreakCharacterFormat.ClearFormatting();
        if (this.activeBlock.wia > 0f)
            paragraph.BreakCharacterFormat.FontSize = this.activeBlock.wia;
        if (this.activeBlock.whu)
            paragraph.BreakCharacterFormat.SetTextColor(RtfColor.ConvertToColor(this.activeBlock.wht));
        if (this.activeBlock.whz.Length > 0)
            paragraph.BreakCharacterFormat.FontName = this.activeBlock.whz;
        if (this.activeBlock.whn == ListFormatter.LinkUnderlineMode.On)
            paragraph.BreakCharacterFormat.Bold = true;
        if (this.activeBlock.who == ListFormatter.LinkUnderlineMode.On)
            paragraph.BreakCharacterFormat.Italic = true;
        if (this.activeBlock.whp == ListFormatter.LinkUnderlineMode.On)
            paragraph.BreakCharacterFormat.UnderlineStyle = UnderlineStyle.Single;
        if (this.activeBlock.whr == ListFormatter.LinkUnderlineMode.On)
            paragraph.BreakCharacterFormat.AllCaps = true;
        if (this.activeBlock.whs == ListFormatter.LinkUnderlineMode.On)
            paragraph.BreakCharacterFormat.IsSmallCaps = true;
        if (this.activeBlock.whw)
            paragraph.BreakCharacterFormat.TextBackgroundColor = RtfColor.ConvertToColor(this.activeBlock.whv);
        if (this.activeBlock.why)
            paragraph.BreakCharacterFormat.HighlightColor = RtfColor.ConvertToColor(this.activeBlock.whx);
    }

    private void ApplyCharacterFormat(CharacterFormat format, ListFormatter.FormatState state)
    {
        // A size of zero or less counts as unset. When wij is On, the same size is also used for
        // the bidi size.
        if (state.wia > 0f)
        {
            format.FontSize = state.wia;
            if (state.wij == ListFormatter.LinkUnderlineMode.On)
                format.FontSizeBidi = state.wia;
        }
        if (state.whu)
            format.SetTextColor(RtfColor.ConvertToColor(state.wht));
        if (state.whw)
            format.TextBackgroundColor = RtfColor.ConvertToColor(state.whv);
        if (state.why)
            format.HighlightColor = RtfColor.ConvertToColor(state.whx);

        if (!string.IsNullOrEmpty(state.whz))
        {
            // A name such as "Arial (X)" becomes "Arial |X)" after the replace. It splits into
            // "Arial" and "X)", and the second piece goes to wfn for the bidi or ASCII locale,
            // depending on wij. If only one piece remains, the whole string is used as the font
            // name.
            if (state.whz.Contains("("))
            {
                string fontText = state.whz.Replace('(', '|').Replace("(", string.Empty);
                string[] strArray = fontText.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                if (strArray.Length > 1)
                {
                    format.FontName = strArray[0].Trim();
                    if (state.wij == ListFormatter.LinkUnderlineMode.On)
                        format.LocaleIdBi = this.wfn(strArray[1].Trim());
                    else
                        format.LocaleIdASCII = this.wfn(strArray[1].Trim());
                }
                else
                {
                    format.FontName = state.whz;
                }
            }
            else
            {
                format.FontName = state.whz;
            }
            if (state.whz == BookmarkStart.b("", 0))
                format.Italic = true;
        }

        // int.MinValue marks an unset locale. Any other value is cast to short.
        if (state.wit != int.MinValue)
        {
            if (state.wij == ListFormatter.LinkUnderlineMode.On)
                format.LocaleIdBi = (short) state.wit;
            else
                format.LocaleIdASCII = (short) state.wit;
        }

        // These modes are tri-state: Default leaves the format as it is, while On and Off set the
        // property true or false.
        if (state.whn != ListFormatter.LinkUnderlineMode.Default)
            format.Bold = state.whn == ListFormatter.LinkUnderlineMode.On;
        if (state.who != ListFormatter.LinkUnderlineMode.Default)
            format.Italic = state.who == ListFormatter.LinkUnderlineMode.On;
        if (state.whr != ListFormatter.LinkUnderlineMode.Default)
            format.AllCaps = state.whr == ListFormatter.LinkUnderlineMode.On;
        if (state.whs != ListFormatter.LinkUnderlineMode.Default)
            format.IsSmallCaps = state.whs == ListFormatter.LinkUnderlineMode.On;

        // Underline is not tri-state here. Anything but On clears it, and On with no stored style
        // falls back to Single.
        if (state.whp == ListFormatter.LinkUnderlineMode.On)
            format.UnderlineStyle = state.wik == UnderlineStyle.None ? UnderlineStyle.Single : state.wik;
        else
            format.UnderlineStyle = UnderlineStyle.None;

        if (state.whq != ListFormatter.LinkUnderlineMode.Default)
            format.IsStrikeout = state.whq == ListFormatter.LinkUnderlineMode.On;
        if (state.wij != ListFormatter.LinkUnderlineMode.Default)
            format.Bidi = state.wij == ListFormatter.LinkUnderlineMode.On;

        if (state.wil != format.IsShadow)
            format.IsShadow = state.wil;
        if (state.wim != format.Hidden)
            format.Hidden = true;
        if (state.win != SubSuperScript.None)
            format.SubSuperScript = state.win;
        // float.MaxValue marks spacing and position as unset. TextScale below has no such marker
        // and is always assigned.
        if (state.wip != float.MaxValue)
            format.CharacterSpacing = state.wip;
        if (state.wiq != float.MaxValue)
            format.Position = state.wiq;
        format.TextScale = state.wis;

        // Insertion wins over deletion when both flags are set. Each branch builds a new revision
        // object, and the date is applied only when it is not DateTime.MinValue.
        if (state.wiv)
        {
            format.IsInsertRevision = state.wiv;
            format.InsertRevision = new CloneableWrapper(RevisionKind.Insertion);
            format.InsertRevision.nuo(state.wix);
            if (state.wiy != DateTime.MinValue)
                format.InsertRevision.nuq(state.wiy);
        }
        else if (state.wiw)
        {
            format.IsDeleteRevision = state.wiw;
            format.DeleteRevision = new CloneableWrapper(RevisionKind.Deletion);
            format.DeleteRevision.nuo(state.wix);
            if (state.wiy != DateTime.MinValue)
                format.DeleteRevision.nuq(state.wiy);
        }
    }

    private void CopyShapeLayout(ShapeBase shape, ListFormatter.PictureOptions options)
    {
        options.wky(shape.Width);
        options.wkw(shape.Height);
        options.wkx(100f);
        options.wkv(100f);
        options.wkg = shape.VerticalOrigin;
        options.wkh = shape.HorizontalOrigin;
        options.wjz = shape.HorizontalAlignment;
        options.wkf = shape.VerticalAlignment;
        // Inside a group, Top and Left are divided by 20, as in ParseTwipsToPoints, and Left is
        // also offset by the group's Left. Example: Top 1440 and Left 400 in a group with Left 10
        // give 72 and 30. Outside a group, both values are copied unchanged.
        options.wkb = this.parentGroup != null ? (float) ((double) shape.Top / 20.0): shape.Top;
        options.wka = this.parentGroup != null ? (float) ((double) shape.Left / 20.0
          + (double) this.parentGroup.Left): shape.Left;
        options.wkd = shape.TextWrappingStyle;
        options.wkc = shape.BehindText;
        options.wke = shape.TextWrappingType;
        options.wkq = shape.ZOrder;
    }
}
