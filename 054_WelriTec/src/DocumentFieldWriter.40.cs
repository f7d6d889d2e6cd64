using System;
using WelriTec;
using WelriTec.Documents;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// Writes one margin element whose attributes come in a fixed order: top, right, bottom, left,
    /// then the header and footer distances when present, then the gutter. Every length is
    /// multiplied by 20 before it is written.
    /// </summary>
    private void WriteMargins(SectionProperties sectionProperties)
    {
        int num = 0;
        writer.StartElementInNamespace(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)]);
        // Math.Round rounds halves to even, so a scaled value of 730.5 is written as 730 and 731.5
        // as 732. GetMargins is called again for each side rather than cached.
        int top = (int)Math.Round(sectionProperties.GetMargins().Top * 20f);
        writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], top.ToString());
        int right = (int)Math.Round(sectionProperties.GetMargins().Right * 20f);
        writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], right.ToString());
        int bottom = (int)Math.Round(sectionProperties.GetMargins().Bottom * 20f);
        writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], bottom.ToString());
        int left = (int)Math.Round(sectionProperties.GetMargins().Left * 20f);
        writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], left.ToString());
        // The header and footer distance attributes appear only when the properties hold keys 2330
        // and 2320. The four sides and the gutter are written whether or not they were set.
        if (sectionProperties.HasKey(2330))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], FormatRoundedNumber(sectionProperties.GetHeaderDistance() * 20f));
        }
        if (sectionProperties.HasKey(2320))
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], FormatRoundedNumber(sectionProperties.GetFooterDistance() * 20f));
        }
        // The gutter is written last, after the optional distances.
        int gutter = (int)Math.Round(sectionProperties.GetMargins().Gutter * 20f);
        writer.WriteEncodedAttribute(BookmarkStart.b("ݩ", num), namespaceMap[BookmarkStart.b("ݩ", num)], gutter.ToString());
        writer.EndElement();
    }

    /// <summary>
    /// Writes the page size element. Landscape pages are given a width no smaller than their
    /// height.
    /// </summary>
    private void WritePageSize(SectionProperties sectionProperties)
    {
        int num = 5;
        bool landscape = sectionProperties.GetOrientation() == PageOrientation.Landscape;
        float pageWidth = sectionProperties.GetPageWidth() * 20f;
        float pageHeight = sectionProperties.GetPageHeight() * 20f;
        float width = pageWidth;
        float height = pageHeight;
        // The sides are swapped only for a landscape page stored taller than wide. For example,
        // 612 by 792 scales to 12240 by 15840 and is written as width 15840, height 12240. A
        // landscape page already wider than tall keeps its values, and portrait pages are never
        // swapped.
        if (landscape && pageWidth < pageHeight)
        {
            width = pageHeight;
            height = pageWidth;
        }
        writer.StartElementInNamespace(BookmarkStart.b("Ί", num), namespaceMap[BookmarkStart.b("Ί", num)]);
        writer.WriteEncodedAttribute(BookmarkStart.b("Ί", num), namespaceMap[BookmarkStart.b("Ί", num)], FormatRoundedNumber(width));
        writer.WriteEncodedAttribute(BookmarkStart.b("Ί", num), namespaceMap[BookmarkStart.b("Ί", num)], FormatRoundedNumber(height));
        // The orientation attribute is written only for landscape. Portrait pages leave it out.
        if (landscape)
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("Ί", num), namespaceMap[BookmarkStart.b("Ί", num)], BookmarkStart.b("Ί", num));
        }
        writer.EndElement();
    }

    /// <summary>
    /// Despite its name, this method writes the page-number settings: the formatted page-number
    /// style, plus a start number when numbering restarts.
    /// </summary>
    private void WriteVerticalAlignment(SectionProperties sectionProperties)
    {
        string value = null;
        int num = 9;
        writer.StartElementInNamespace(BookmarkStart.b("㪞", num), namespaceMap[BookmarkStart.b("㪞", num)]);
        value = FormatPageNumber(sectionProperties.GetPageNumberStyle());
        writer.WriteEncodedAttribute(BookmarkStart.b("㪞", num), namespaceMap[BookmarkStart.b("㪞", num)], value);
        // The start number is written only when restart is set, so a stored start number is
        // ignored otherwise.
        if (sectionProperties.GetRestartPageNumbering())
        {
            int startNumber = sectionProperties.GetPageStartingNumber();
            writer.WriteEncodedAttribute(BookmarkStart.b("㪞", num), namespaceMap[BookmarkStart.b("㪞", num)], startNumber.ToString());
        }
        writer.EndElement();
    }

    /// <summary>
    /// Writes the line-numbering element unless nothing about line numbering is set.
    /// </summary>
    private void WriteLineNumbering(SectionProperties sectionProperties)
    {
        int num = 4;
        // The element is skipped only when all four tests hold: the owning section's page setup
        // has no line numbering, the restart mode is None, the start or the step is zero, and the
        // distance is zero. Any one of them failing, such as a nonzero distance alone, still
        // produces the element.
        if (!sectionProperties.GetOwnerObject().OwnerSection.PageSetup.HasLineNumbering
            && sectionProperties.GetLineNumberingRestartMode() == LineNumberingRestartMode.None
            && (sectionProperties.GetLineNumberingStart() == 0 || sectionProperties.GetLineNumberingStep() == 0)
            && sectionProperties.GetLineNumberingDistance() == 0f)
        {
            return;
        }
        writer.StartElementInNamespace(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)]);
        // The stored start is written minus one, so a start of 1 becomes "0". A zero start writes
        // nothing, which avoids writing -1.
        if (sectionProperties.GetLineNumberingStart() != 0)
        {
            int start = sectionProperties.GetLineNumberingStart() - 1;
            writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], start.ToString());
        }
        // A zero distance or a zero step writes no attribute. A nonzero distance is scaled by 20
        // like the page lengths.
        if (sectionProperties.GetLineNumberingDistance() != 0f)
        {
            writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], FormatRoundedNumber(sectionProperties.GetLineNumberingDistance() * 20f));
        }
        if (sectionProperties.GetLineNumberingStep() != 0)
        {
            int step = sectionProperties.GetLineNumberingStep();
            writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], step.ToString());
        }
        // Each of the three restart modes writes its own value. None and any other mode add no
        // restart attribute.
        switch (sectionProperties.GetLineNumberingRestartMode())
        {
            case LineNumberingRestartMode.RestartPage:
                writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], BookmarkStart.b("㭢", num));
                break;
            case LineNumberingRestartMode.RestartSection:
                writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], BookmarkStart.b("㭢", num));
                break;
            case LineNumberingRestartMode.Continuous:
                writer.WriteEncodedAttribute(BookmarkStart.b("㭢", num), namespaceMap[BookmarkStart.b("㭢", num)], BookmarkStart.b("㭢", num));
                break;
        }
        writer.EndElement();
    }

    /// <summary>
    /// Writes a one-attribute element, giving prefix, local name and namespace explicitly, whose
    /// value names the break type.
    /// </summary>
    private void WriteSectionBreak(SectionBreakType breakType)
    {
        int num = 13;
        writer.StartFullElement(BookmarkStart.b("Ղ", num), BookmarkStart.b("Ղ", num), namespaceMap[BookmarkStart.b("Ղ", num)]);
        writer.WriteFullAttribute(BookmarkStart.b("Ղ", num), BookmarkStart.b("Ղ", num), namespaceMap[BookmarkStart.b("Ղ", num)], GetSectionBreakName(breakType));
        writer.EndElement();
    }

    /// <summary>
    /// Maps the four listed break types to their names. Any other break type falls to the default
    /// name rather than failing.
    /// </summary>
    private string GetSectionBreakName(SectionBreakType breakType)
    {
        int num = 11;
        switch (breakType)
        {
            case SectionBreakType.NewColumn:
                return BookmarkStart.b("Ղ", num);
            case SectionBreakType.NewPage:
                return BookmarkStart.b("Ղ", num);
            case SectionBreakType.EvenPage:
                return BookmarkStart.b("Ղ", num);
            case SectionBreakType.Oddpage:
                return BookmarkStart.b("Ղ", num);
            default:
                return BookmarkStart.b("Ղ", num);
        }
    }

    /// <summary>
    /// Picks the footnote and endnote options to write and writes each one that is not default. A
    /// null section means the document-wide options are used. isLast is not read here.
    /// </summary>
    private void WriteSection(Section section, bool isLast)
    {
        FootEndnoteOptions footnoteOptions = null;
        FootEndnoteOptions endnoteOptions = null;
        bool fromSection = false;
        if (section == null)
        {
            footnoteOptions = document.FootnoteOptions;
            endnoteOptions = document.EndnoteOptions;
            fromSection = false;
        }
        else
        {
            // Inside a revision block, the options come from the revised format's
            // SectionProperties rather than from the section itself.
            if (inRevisionBlock)
            {
                footnoteOptions = (section.SectPr.FormatRevision.GetRevisedFormat() as SectionProperties).GetFootnoteOptions();
            }
            else
            {
                footnoteOptions = section.FootnoteOptions;
            }
            if (inRevisionBlock)
            {
                endnoteOptions = (section.SectPr.FormatRevision.GetRevisedFormat() as SectionProperties).GetEndnoteOptions();
            }
            else
            {
                endnoteOptions = section.EndnoteOptions;
            }
            fromSection = true;
        }
        // Only the per-section path clears the two dirty flags, and it does so whether or not
        // anything was written. The document-wide path below leaves both flags unchanged.
        if (fromSection)
        {
            // Default options are skipped, so a section using defaults adds no note options
            // element.
            if (!footnoteOptions.IsDefault)
            {
                WriteFootEndnoteOptions(footnoteOptions);
            }
            endnoteDirty = false;
            if (!endnoteOptions.IsDefault)
            {
                WriteFootEndnoteOptions(endnoteOptions);
            }
            footnoteDirty = false;
            return;
        }
        // Same default check for the document-wide options. Endnotes are written after footnotes
        // on both paths.
        if (!footnoteOptions.IsDefault)
        {
            WriteFootEndnoteOptions(footnoteOptions);
        }
        if (!endnoteOptions.IsDefault)
        {
            WriteFootEndnoteOptions(endnoteOptions);
        }
    }

    /// <summary>
    /// Writes one element for footnote or endnote options. A null argument writes nothing.
    /// </summary>
    private void WriteFootEndnoteOptions(FootEndnoteOptions options)
    {
        int num = 15;
        if (options == null)
        {
            return;
        }
        // Both note types follow the same sequence. Options of any other type produce no element.
        // The three helper calls add their output to the element just opened, so they must stay
        // between StartElementInNamespace and EndElement.
        switch (options.OptionsType)
        {
            case FootnoteType.Footnote:
                writer.StartElementInNamespace(BookmarkStart.b("䑷", num), namespaceMap[BookmarkStart.b("䑷", num)]);
                WriteNoteOptions(options);
                WriteNumberFormat(options);
                WriteRestartRule(options);
                writer.EndElement();
                break;
            case FootnoteType.Endnote:
                writer.StartElementInNamespace(BookmarkStart.b("䑷", num), namespaceMap[BookmarkStart.b("䑷", num)]);
                WriteNoteOptions(options);
                WriteNumberFormat(options);
                WriteRestartRule(options);
                writer.EndElement();
                break;
        }
    }

    /// <summary>
    /// Adds the number-format attribute only when the options hold value 1. Null options write
    /// nothing.
    /// </summary>
    private void WriteNumberFormat(FootEndnoteOptions options)
    {
        int num = 18;
        if (options == null || !options.HasValue(1))
        {
            return;
        }
        FootnoteNumberFormat numberFormat = options.NumberFormat;
        // Each listed format writes one attribute. A format not listed here writes nothing, so the
        // element then has no number-format attribute.
        switch (numberFormat)
        {
            case FootnoteNumberFormat.Arabic:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.UpperCaseRoman:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.LowerCaseRoman:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.UpperCaseLetter:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.LowerCaseLetter:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.Chicago:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.DecimalFullWidth:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.DecimalEnclosedCircleChinese:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.IdeographEnclosedCircle:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.IdeographTraditional:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.IdeographZodiac:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.ChineseLegalSimplified:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.ChineseCountingThousand:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.Hebrew1:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.ArabicAlpha:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.Hebrew2:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
            case FootnoteNumberFormat.ArabicAbjad:
                WriteAttribute(BookmarkStart.b("䐰", num), BookmarkStart.b("䐰", num));
                break;
        }
    }

    /// <summary>
    /// Adds the restart-rule attribute and the start-number attribute. Each is written on its own,
    /// depending on whether the options hold value 3 or value 4.
    /// </summary>
    private void WriteRestartRule(FootEndnoteOptions options)
    {
        int num = 13;
        if (options == null)
        {
            return;
        }
        // The restart rule is written only when value 3 is present. Unlisted rules write nothing.
        if (options.HasValue(3))
        {
            switch (options.RestartRule)
            {
                case FootnoteRestartRule.DoNotRestart:
                    WriteAttribute(BookmarkStart.b("䅼", num), BookmarkStart.b("䅼", num));
                    break;
                case FootnoteRestartRule.RestartSection:
                    WriteAttribute(BookmarkStart.b("䅼", num), BookmarkStart.b("䅼", num));
                    break;
                // Restart-per-page is written only for footnotes. Endnote options with this rule
                // get no restart attribute.
                case FootnoteRestartRule.RestartPage:
                    if (options.OptionsType == FootnoteType.Footnote)
                    {
                        WriteAttribute(BookmarkStart.b("䅼", num), BookmarkStart.b("䅼", num));
                    }
                    break;
            }
        }
        // The start number is written independently of the restart rule, as its decimal text. For
        // example, 5 becomes "5".
        if (options.HasValue(4))
        {
            string name = BookmarkStart.b("䅼", num);
            int value = options.StartNumber;
            WriteAttribute(name, value.ToString());
        }
    }
}
