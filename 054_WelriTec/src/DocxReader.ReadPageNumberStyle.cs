/*
 * Reads section-level settings from attributes of the current XML element and stores them on the
 * section properties of the document being built, or on document-wide note options. Each section
 * method picks its target the same way: the section's own SectPr normally, or, while the shared
 * inHeaderFooter flag is set, the object that SectPr.FormatRevision.abvj() returns, cast to
 * SectionProperties. Attribute values are compared against fixed names and mapped onto enum
 * values. Depending on the method, unmatched values either leave the setting alone or fall to a
 * default. Most values are fetched with XmlReader.GetAttribute, which does not move the reader, so
 * the caller keeps its position on the element.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class DocxReader : IDisposable
{
    /// <summary>
    /// Applies a footnote or endnote restart rule, either to the last section of the document when
    /// inSection is true or to the document-wide FootnoteOptions or EndnoteOptions. An absent or
    /// empty attribute returns before any target is chosen.
    /// </summary>
    private void ReadFootnoteRestart(XmlReader reader, bool isFootnote, bool inSection)
    {
        // Each attribute's namespace is looked up in namespaceUris with the same key used for its
        // local name.
        string restart = reader.GetAttribute(BookmarkStart.b("\xb5fd\u0338d8", 19), namespaceUris[BookmarkStart.b("\xb5fd\u0338d8", 19)]);
        if (string.IsNullOrEmpty(restart))
        {
            return;
        }
        SectionProperties sectionProperties;
        // Outside a section there is no section target, so it stays null. Every branch below
        // checks inSection before touching it.
        if (!inSection)
        {
            sectionProperties = null;
        }
        else if (inHeaderFooter)
        {
            // Inside a header or footer the rule goes to the object from FormatRevision.abvj() on
            // the last section's SectPr, not to SectPr itself.
            sectionProperties = document.LastSection.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            sectionProperties = document.LastSection.SectPr;
        }

        // This value sets RestartPage on footnote options only, whatever isFootnote says. A value
        // matching none of the three names changes nothing.
        if (restart == BookmarkStart.b("\xb5fd\u0527d8", 19))
        {
            if (inSection)
            {
                sectionProperties.GetFootnoteOptions().azm(FootnoteRestartRule.RestartPage);
            }
            else
            {
                document.FootnoteOptions.azm(FootnoteRestartRule.RestartPage);
            }
        }
        else if (restart == BookmarkStart.b("\xb5fd\u061618", 19))
        {
            // isFootnote chooses footnote or endnote options, and inSection chooses between the
            // section's options and the document's.
            if (isFootnote)
            {
                if (inSection)
                {
                    sectionProperties.GetFootnoteOptions().azm(FootnoteRestartRule.RestartSection);
                }
                else
                {
                    document.FootnoteOptions.azm(FootnoteRestartRule.RestartSection);
                }
            }
            else if (inSection)
            {
                sectionProperties.GetEndnoteOptions().azm(FootnoteRestartRule.RestartSection);
            }
            else
            {
                document.EndnoteOptions.azm(FootnoteRestartRule.RestartSection);
            }
        }
        else if (restart == BookmarkStart.b("\xb5fd\u120342", 19))
        {
            if (isFootnote)
            {
                if (inSection)
                {
                    sectionProperties.GetFootnoteOptions().azm(FootnoteRestartRule.DoNotRestart);
                }
                else
                {
                    document.FootnoteOptions.azm(FootnoteRestartRule.DoNotRestart);
                }
            }
            else if (inSection)
            {
                sectionProperties.GetEndnoteOptions().azm(FootnoteRestartRule.DoNotRestart);
            }
            else
            {
                document.EndnoteOptions.azm(FootnoteRestartRule.DoNotRestart);
            }
        }
    }

    /// <summary>
    /// Sets the page number style on the section and, when a start number is given, turns on
    /// restart numbering from that number. A format value matching none of the five names leaves
    /// the style unchanged.
    /// </summary>
    private void ReadPageNumberStyle(XmlReader reader, Section section)
    {
        SectionProperties sectionProperties;
        if (inHeaderFooter)
        {
            sectionProperties = section.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            sectionProperties = section.SectPr;
        }

        string format = reader.GetAttribute(BookmarkStart.b("\xb68708d8", 7), namespaceUris[BookmarkStart.b("\xb68708d8", 7)]);
        if (format != null & format != string.Empty)
        {
            if (format == BookmarkStart.b("\xb580da42", 7))
            {
                sectionProperties.aguz(PageNumberStyle.Arabic);
            }
            else if (format == BookmarkStart.b("\xb6c00874", 7))
            {
                sectionProperties.aguz(PageNumberStyle.RomanLower);
            }
            else if (format == BookmarkStart.b("\xb5fd\u0338d8", 7))
            {
                sectionProperties.aguz(PageNumberStyle.RomanUpper);
            }
            else if (format == BookmarkStart.b("\xb5fd\u0527d8", 7))
            {
                sectionProperties.aguz(PageNumberStyle.LetterLower);
            }
            else if (format == BookmarkStart.b("\xb5fd\u061618", 7))
            {
                sectionProperties.aguz(PageNumberStyle.LetterUpper);
            }
        }

        string next = reader.GetAttribute(BookmarkStart.b("\xb5fd\u120342", 7), namespaceUris[BookmarkStart.b("\xb5fd\u120342", 7)]);
        if (next != null && next != string.Empty)
        {
            // Any non-empty start value both enables restart and stores the number, so a value of
            // 5 restarts numbering at 5. A non-integer value makes int.Parse throw after restart
            // has already been switched on.
            sectionProperties.SetRestartPageNumbering(true);
            sectionProperties.SetPageStartingNumber(int.Parse(next));
        }
    }

    /// <summary>
    /// Sets the section's text direction. owner is cast to Section, so a Section must be passed. An
    /// absent or empty attribute returns early, but any other unrecognised value falls to
    /// TopToBottom.
    /// </summary>
    private void ReadTextDirection(XmlReader reader, IDocumentObject owner)
    {
        string direction = reader.GetAttribute(BookmarkStart.b("nhcBody", 18), namespaceUris[BookmarkStart.b("nhcBody", 18)]);
        if (string.IsNullOrEmpty(direction))
        {
            return;
        }
        SectionProperties sectionProperties;
        if (inHeaderFooter)
        {
            sectionProperties = (owner as Section).SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            sectionProperties = (owner as Section).SectPr;
        }

        if (direction == BookmarkStart.b("\xb5fd\u0338d8", 18))
        {
            sectionProperties.aguz(TextDirection.LeftToRight);
        }
        else if (direction == BookmarkStart.b("\xb5fd\u0527d8", 18))
        {
            sectionProperties.aguz(TextDirection.TopToBottomRotated);
        }
        else if (direction == BookmarkStart.b("\xb5fd\u061618", 18))
        {
            sectionProperties.aguz(TextDirection.RightToLeft);
        }
        else if (direction == BookmarkStart.b("\xb5fd\u120342", 18))
        {
            sectionProperties.aguz(TextDirection.RightToLeftRotated);
        }
        else if (direction == BookmarkStart.b("\xb5fd\u03ed8", 18))
        {
            sectionProperties.aguz(TextDirection.LeftToRightRotated);
        }
        else
        {
            // This is the fallback for every non-empty value that matched none of the five names
            // above.
            sectionProperties.aguz(TextDirection.TopToBottom);
        }
    }

    /// <summary>
    /// Turns on line numbering for the section and copies step, start value, distance and restart
    /// mode from whichever attributes are present. HasLineNumbering is set to true even when none
    /// of them are present.
    /// </summary>
    private void ReadLineNumbering(XmlReader reader, Section section)
    {
        PageSetup pageSetup = section.PageSetup;
        pageSetup.HasLineNumbering = true;

        SectionProperties sectionProperties;
        if (inHeaderFooter)
        {
            sectionProperties = section.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            sectionProperties = section.SectPr;
        }

        string num = reader.GetAttribute(BookmarkStart.b("\xb68708d8", 8), namespaceUris[BookmarkStart.b("\xb68708d8", 8)]);
        if (num != null)
        {
            // Parsing with the invariant culture reads the digits the same way under any machine
            // locale.
            sectionProperties.SetLineNumberingStep(int.Parse(num, NumberStyles.Integer, CultureInfo.InvariantCulture));
        }

        num = reader.GetAttribute(BookmarkStart.b("\xb580da42", 8), namespaceUris[BookmarkStart.b("\xb580da42", 8)]);
        if (num != null)
        {
            // The stored start value is one more than the attribute, so 0 becomes 1 and 4 becomes
            // 5.
            sectionProperties.SetLineNumberingStartValue(int.Parse(num, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1);
        }

        float distance = ReadTwipsAttribute(reader, BookmarkStart.b("\xb6c00874", 8), namespaceUris[BookmarkStart.b("\xb6c00874", 8)]);
        // A float.MaxValue result from ReadTwipsAttribute is treated as a missing attribute, which
        // leaves the distance as it was.
        if (distance != float.MaxValue)
        {
            sectionProperties.SetLineNumberingDistance(distance);
        }

        string restart = reader.GetAttribute(BookmarkStart.b("nhcTOCofFiguresExpected", 8), namespaceUris[BookmarkStart.b("nhcTOCofFiguresExpected", 8)]);
        // Without a restart attribute the method stops here, with the settings above already
        // applied. A value matching none of the three names sets nothing.
        if (restart == null)
        {
            return;
        }
        if (restart == BookmarkStart.b("\xb5fd\u030540", 8))
        {
            sectionProperties.aguz(LineNumberingRestartMode.RestartPage);
        }
        else if (restart == BookmarkStart.b("nhcCoverPage", 8))
        {
            sectionProperties.aguz(LineNumberingRestartMode.RestartSection);
        }
        else if (restart == BookmarkStart.b("nhcMarginNotes", 8))
        {
            sectionProperties.aguz(LineNumberingRestartMode.Continuous);
        }
    }

    /// <summary>
    /// Maps the vertical page alignment value onto PageAlignment. An absent value, or one matching
    /// none of the four names, leaves the alignment unchanged.
    /// </summary>
    private void ReadPageAlignment(XmlReader reader, Section section)
    {
        SectionProperties vAlign;
        if (inHeaderFooter)
        {
            vAlign = section.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            vAlign = section.SectPr;
        }

        string value1 = reader.GetAttribute(BookmarkStart.b("nhcTOCofFiguresExpected", 1), namespaceUris[BookmarkStart.b("nhcTOCofFiguresExpected", 1)]);
        if (value1 == null)
        {
            return;
        }
        if (value1 == BookmarkStart.b("\xb5fd\u030540", 1))
        {
            vAlign.aguz(PageAlignment.Top);
        }
        else if (value1 == BookmarkStart.b("nhcCoverPage", 1))
        {
            vAlign.aguz(PageAlignment.Middle);
        }
        else if (value1 == BookmarkStart.b("nhcMarginNotes", 1))
        {
            vAlign.aguz(PageAlignment.Justified);
        }
        else if (value1 == BookmarkStart.b("\xb6a22d52", 1))
        {
            vAlign.aguz(PageAlignment.Bottom);
        }
    }

    /// <summary>
    /// Line pitch gates the whole grid. If it is missing, the method returns before choosing a
    /// target, so the grid type and character spacing are ignored too.
    /// </summary>
    private void ReadDocGrid(XmlReader reader, Section section)
    {
        float linePitch = ReadTwipsAttribute(reader, BookmarkStart.b("\xb6a22cce", 11), namespaceUris[BookmarkStart.b("\xb6a22cce", 11)]);
        if (linePitch == float.MaxValue)
        {
            return;
        }

        SectionProperties sectionProperties;
        if (inHeaderFooter)
        {
            sectionProperties = section.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            sectionProperties = section.SectPr;
        }
        sectionProperties.SetLinePitch(linePitch);

        string type = reader.GetAttribute(BookmarkStart.b("\xb6a22d3c", 11), namespaceUris[BookmarkStart.b("\xb6a22d3c", 11)]);
        // A type value matching none of the three names leaves the pitch type unchanged, although
        // the line pitch is already set.
        if (type != null)
        {
            if (type == BookmarkStart.b("\xb6a22da8", 11))
            {
                sectionProperties.aguz(GridPitchType.LinesOnly);
            }
            else if (type == BookmarkStart.b("\xb6a22dd2", 11))
            {
                sectionProperties.aguz(GridPitchType.CharsAndLine);
            }
            else if (type == BookmarkStart.b("\xb6a22d52", 11))
            {
                sectionProperties.aguz(GridPitchType.SnapToChars);
            }
        }

        float charSpace = ReadTwipsAttribute(reader, BookmarkStart.b("nhcCoverPage", 11), namespaceUris[BookmarkStart.b("nhcCoverPage", 11)]);
        if (charSpace != float.MaxValue)
        {
            // The spacing is multiplied by 20 and rounded to an int before it is passed to aguz,
            // so 1.5 becomes 30. Math.Round sends exact halves to the even neighbour.
            sectionProperties.aguz((int)Math.Round(charSpace * 20f));
        }
    }

    /// <summary>
    /// Reads the page border placement attributes onto the section target, then calls ReadBorders
    /// with the same reader and section.
    /// </summary>
    private void ReadPageBorders(XmlReader reader, Section section)
    {
        SectionProperties node10;
        if (inHeaderFooter)
        {
            node10 = section.SectPr.FormatRevision.abvj() as SectionProperties;
        }
        else
        {
            node10 = section.SectPr;
        }

        string offsetFrom = reader.GetAttribute(BookmarkStart.b("nhcDisclaimer", 10), namespaceUris[BookmarkStart.b("nhcDisclaimer", 10)]);
        if (offsetFrom != null)
        {
            // Only this one value selects PageEdge. Any other value that is present selects Text.
            if (offsetFrom == BookmarkStart.b("\xb5fd\u073E42", 10))
            {
                node10.aguz(PageBorderOffsetFrom.PageEdge);
            }
            else
            {
                node10.aguz(PageBorderOffsetFrom.Text);
            }
        }

        string display = reader.GetAttribute(BookmarkStart.b("\xb5fd\u0339D8", 10), namespaceUris[BookmarkStart.b("\xb5fd\u0339D8", 10)]);
        if (display != null)
        {
            if (display == BookmarkStart.b("nhcHistory", 10))
            {
                node10.aguz(PageBordersApplyType.FirstPage);
            }
            else if (display == BookmarkStart.b("nhcEvent", 10))
            {
                node10.aguz(PageBordersApplyType.AllExceptFirstPage);
            }
            else
            {
                // Any present value other than the two matched above selects AllPages.
                node10.aguz(PageBordersApplyType.AllPages);
            }
        }

        string zOrder = reader.GetAttribute(BookmarkStart.b("nhcStatusLine", 10), namespaceUris[BookmarkStart.b("nhcStatusLine", 10)]);
        // Only this one value changes anything, and it passes false to SetPageBordersInFront. Any
        // other value, or none at all, leaves the setting as it was.
        if (zOrder != null && zOrder == BookmarkStart.b("nhcAudio", 10))
        {
            node10.SetPageBordersInFront(false);
        }

        // This runs after the attributes are read. Since GetAttribute does not move the reader,
        // ReadBorders starts on the same element.
        ReadBorders(reader, section);
    }
}
