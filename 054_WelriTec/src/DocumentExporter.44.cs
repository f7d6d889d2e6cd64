/*
 * Writes a section's page setup and its footnote and endnote options as XML through the shared
 * `writer`. Each method opens one element, writes attributes only for the values that apply, and
 * closes the element again. Element and attribute names come from `Const.BookmarkID_Value.Key` at
 * a fixed index, and their namespace from `namespaceMap`. Lengths are multiplied by 20 and rounded
 * to whole numbers before they are written. `WriteNotes` picks the note options from the document
 * or from a section, and hands each non-default set to `WriteNoteBlock`, which adds the number
 * format and restart entries inside one element.
 */
using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentExporter : IDisposable
{
    #region CreateBookmark_PageSetup

    /// <summary>
    /// Writes one margins element with top, right, bottom, left, the optional header and footer
    /// distances, and gutter, in that order. `GetMargins()` is called again for each side instead
    /// of being cached. Each length is scaled by 20 and rounded, so a top margin of 36.5 is written
    /// as 730.
    /// </summary>
    private void WriteMargins(SectionFormat pageSetup)
    {
        int value;
        const int index = 0;
        writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
        value = (int)Math.Round(pageSetup.GetMargins().Top * 20f);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], value.ToString());
        value = (int)Math.Round(pageSetup.GetMargins().Right * 20f);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], value.ToString());
        value = (int)Math.Round(pageSetup.GetMargins().Bottom * 20f);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], value.ToString());
        value = (int)Math.Round(pageSetup.GetMargins().Left * 20f);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], value.ToString());
        // The header distance is left out unless the format holds key 2330; the footer distance
        // uses key 2320 in the same way.
        if (pageSetup.HasKey(2330))
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], RoundToIntegerString(pageSetup.GetHeaderDistance() * 20f));
        if (pageSetup.HasKey(2320))
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], RoundToIntegerString(pageSetup.GetFooterDistance() * 20f));
        value = (int)Math.Round(pageSetup.GetMargins().Gutter * 20f);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], value.ToString());
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the page size element, with width first and height second, plus an orientation
    /// attribute when the page is landscape.
    /// </summary>
    private void WritePageSize(SectionFormat pageSetup)
    {
        bool isLandscape;
        float width, height, widthC, heightC;
        const int index = 4;
        isLandscape = pageSetup.GetOrientation() == PageOrientation.Landscape;
        width = pageSetup.GetPageWidth() * 20f;
        height = pageSetup.GetPageHeight() * 20f;
        widthC = width;
        heightC = height;
        // A landscape page stored taller than wide has its sides swapped, so the written width is
        // the longer side. For example, 612 by 792 scales to 12240 by 15840 and is written as
        // width 15840, height 12240. A landscape page that is already wider than tall is written
        // unchanged.
        if (isLandscape && width < height)
        {
            widthC = height;
            heightC = width;
        }

        writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], RoundToIntegerString(widthC));
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], RoundToIntegerString(heightC));
        if (isLandscape)
        {
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], Const.BookmarkID_Value.Key[index]);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the page numbering element. The format string comes from `GetPageNumberFormat` for
    /// the section's number style.
    /// </summary>
    private void WritePageNumbering(SectionFormat pageSetup)
    {
        const int index = 5;
        writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
        string format = GetPageNumberFormat(pageSetup.GetPageNumberStyle());
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], format);
        // The starting page number is written only when numbering restarts; otherwise the
        // numbering continues from the previous section and no start value is emitted.
        if (pageSetup.GetRestartPageNumbering())
        {
            int startNumber = pageSetup.GetPageStartingNumber();
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], startNumber.ToString());
        }
        writer.WriteEndElement();
    }

    private void WriteLineNumbering(SectionFormat pageSetup)
    {
        const int index = 16;
        // The element is written if the owning section's page setup reports line numbering, or a
        // restart mode is set, or a nonzero distance is set. It is also written if both the start
        // value and the count-by value are nonzero; a start value alone does not trigger it. When
        // none of these holds, nothing is written.
        bool hasNumbering = pageSetup.GetPageSetup().OwnerSection.PageSetup.HasLineNumbering
            || pageSetup.GetLineNumberingRestartMode() != LineNumberingRestartMode.None
            || (pageSetup.GetLineNumberingStartValue() != 0 && pageSetup.GetLineNumberingCountBy() != 0)
            || pageSetup.GetLineNumberingDistance() != 0f;
        if (!hasNumbering)
            return;

        writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
        if (pageSetup.GetLineNumberingStartValue() != 0)
        {
            // The stored start value is written minus one, so a start value of 1 is written as 0
            // and a start value of 5 as 4.
            int startValue = pageSetup.GetLineNumberingStartValue() - 1;
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], startValue.ToString());
        }
        if (pageSetup.GetLineNumberingDistance() != 0f)
        {
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], RoundToIntegerString(pageSetup.GetLineNumberingDistance() * 20f));
        }
        if (pageSetup.GetLineNumberingCountBy() != 0)
        {
            int countBy = pageSetup.GetLineNumberingCountBy();
            writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], countBy.ToString());
        }
        // Each of the three restart modes writes its own attribute. `None`, and any other value,
        // adds no restart attribute.
        LineNumberingRestartMode lineNumberRestart = pageSetup.GetLineNumberingRestartMode();
        switch (lineNumberRestart)
        {
            case LineNumberingRestartMode.RestartPage:
                writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], Const.BookmarkID_Value.Key[index]);
                break;
            case LineNumberingRestartMode.RestartSection:
                writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], Const.BookmarkID_Value.Key[index]);
                break;
            case LineNumberingRestartMode.Continuous:
                writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], Const.BookmarkID_Value.Key[index]);
                break;
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the section start element using the overloads that take a prefix, a local name and a
    /// namespace. Its one attribute holds the break name from `GetSectionBreakName`.
    /// </summary>
    private void WriteSectionBreak(WelriTec.Documents.SectionBreakType atbreakType)
    {
        const int index = 19;

        writer.WriteStartElement(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
        writer.WriteAttributeString(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]], GetSectionBreakName(atbreakType));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Maps a break type to its start-type value. Any type not listed, including a continuous
    /// break, falls to the default and yields `Continuous`.
    /// </summary>
    private string GetSectionBreakName(WelriTec.Documents.SectionBreakType breakType)
    {
        switch (breakType)
        {
            case SectionBreakType.NewColumn:
                return Const.BookmarkID_Value.SectionStartType_Value.Column;
            case SectionBreakType.NewPage:
                return Const.BookmarkID_Value.SectionStartType_Value.NextPage;
            case SectionBreakType.EvenPage:
                return Const.BookmarkID_Value.SectionStartType_Value.EvenPage;
            case SectionBreakType.Oddpage:
                return Const.BookmarkID_Value.SectionStartType_Value.OddPage;
            default:
                return Const.BookmarkID_Value.SectionStartType_Value.Continuous;
        }
    }

    #endregion

    #region CreateBookmark_FootEndnote
    /// <summary>
    /// With no section, the document-wide footnote and endnote options are written. With a section,
    /// its own options are written, and the `hasEndnotes` and `hasFootnotes` fields are cleared.
    /// </summary>
    private void WriteNotes(WelriTec.Section section, bool forDocument)
    {
        FootEndnoteOptions feOption = null;
        FootEndnoteOptions feOption2 = null;
        bool flag = false;

        if (section == null)
        {
            feOption = document.FootnoteOptions;
            feOption2 = document.EndnoteOptions;
            flag = false;
        }
        else
        {
            // When `hasContent` is set, the options are read from the format held by the section's
            // `SectPr` format revision, not from the section's own properties. The endnote options
            // below are chosen the same way.
            if (hasContent)
                feOption = (section.SectPr.FormatRevision.GetFormat() as SectionFormat).GetFootnoteOptions();
            else
                feOption = section.FootnoteOptions;

            if (hasContent)
                feOption2 = (section.SectPr.FormatRevision.GetFormat() as SectionFormat).GetEndnoteOptions();
            else
                feOption2 = section.EndnoteOptions;

            flag = true;
        }

        if (!flag)
        {
            // Document-level options leave the `hasEndnotes` and `hasFootnotes` flags untouched.
            // Options that are still at their defaults are skipped entirely.
            if (!feOption.IsDefault)
                WriteNoteBlock(feOption);
            if (!feOption2.IsDefault)
                WriteNoteBlock(feOption2);
            return;
        }

        if (!feOption.IsDefault)
            WriteNoteBlock(feOption);
        // `hasEndnotes` is cleared after the footnote block is written and before the endnote
        // block, and `hasFootnotes` after the endnote block. Both are cleared whether or not
        // either block was written.
        hasEndnotes = false;
        if (!feOption2.IsDefault)
            WriteNoteBlock(feOption2);
        hasFootnotes = false;
    }

    /// <summary>
    /// Footnote and endnote options produce the same element with the same children in this order:
    /// options, number format, restart rule. An `OptionsType` other than these two writes nothing.
    /// </summary>
    private void WriteNoteBlock(FootEndnoteOptions feoptions)
    {
        const int index = 12;
        if (feoptions == null)
            return;
        FootnoteType feType = feoptions.OptionsType;
        switch (feType)
        {
            case FootnoteType.Footnote:
                writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
                WriteFootEndnoteOptions(feoptions);
                WriteNoteNumberFormat(feoptions);
                WriteNoteRestartRule(feoptions);
                writer.WriteEndElement();
                break;
            case FootnoteType.Endnote:
                writer.WriteStartElement(Const.BookmarkID_Value.Key[index], namespaceMap[Const.BookmarkID_Value.Key[index]]);
                WriteFootEndnoteOptions(feoptions);
                WriteNoteNumberFormat(feoptions);
                WriteNoteRestartRule(feoptions);
                writer.WriteEndElement();
                break;
        }
    }

    /// <summary>
    /// Writes the note number format entry only when the options hold value 1. A format not listed
    /// in either switch writes nothing.
    /// </summary>
    private void WriteNoteNumberFormat(FootEndnoteOptions feoptions)
    {
        const int index = 6;
        if (feoptions == null)
            return;
        if (!feoptions.HasValue(1))
            return;
        FootnoteNumberFormat num = feoptions.NumberFormat;

        // A format whose underlying enum value is above 14 is handled only by this switch, and the
        // method returns afterwards. Such a value never reaches the second switch, even if it is
        // not one of the cases listed here.
        if ((int)num > 14)
        {
            switch (num)
            {
                case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
                case FootnoteNumberFormat.IdeographEnclosedCircle:
                case FootnoteNumberFormat.IdeographTraditional:
                case FootnoteNumberFormat.IdeographZodiac:
                case FootnoteNumberFormat.ChineseLegalSimplified:
                case FootnoteNumberFormat.ChineseCountingThousand:
                case FootnoteNumberFormat.Hebrew1:
                case FootnoteNumberFormat.ArabicAlpha:
                case FootnoteNumberFormat.Hebrew2:
                case FootnoteNumberFormat.ArabicAbjad:
                    WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index]);
                    break;
            }
            return;
        }

        switch (num)
        {
            case FootnoteNumberFormat.Arabic:
            case FootnoteNumberFormat.UpperCaseRoman:
            case FootnoteNumberFormat.LowerCaseRoman:
            case FootnoteNumberFormat.UpperCaseLetter:
            case FootnoteNumberFormat.LowerCaseLetter:
            case FootnoteNumberFormat.Chicago:
            case FootnoteNumberFormat.DecimalFullWidth:
                WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index]);
                break;
        }
    }

    /// <summary>
    /// Writes the restart rule when the options hold value 3, and the start number when they hold
    /// value 4. The two checks are independent, so either entry, both, or neither may be written.
    /// </summary>
    private void WriteNoteRestartRule(FootEndnoteOptions feoptions)
    {
        const int index = 14;
        if (feoptions == null)
            return;

        if (feoptions.HasValue(3))
        {
            FootnoteRestartRule restartRule = feoptions.RestartRule;
            switch (restartRule)
            {
                case FootnoteRestartRule.DoNotRestart:
                    WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index]);
                    break;
                case FootnoteRestartRule.RestartSection:
                    WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index]);
                    break;
                case FootnoteRestartRule.RestartPage:
                    // Restarting on each page is written only for footnotes; for endnotes this
                    // case produces no entry.
                    if (feoptions.OptionsType == FootnoteType.Footnote)
                        WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], Const.BookmarkID_Value.Key[index]);
                    break;
            }
        }

        if (feoptions.HasValue(4))
        {
            int startNumber = feoptions.StartNumber;
            // The start number is written as its decimal string without adjustment, unlike the
            // line numbering start value, which is written minus one.
            WriteEndnoteEntry(Const.BookmarkID_Value.Key[index], startNumber.ToString());
        }
    }

    #endregion
}
