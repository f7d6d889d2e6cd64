/*
 * Reads section-level settings from the attributes of the element the XmlReader is on and writes
 * them into the document model: note restart rules, page numbering, text direction, line
 * numbering, vertical alignment, document grid, page borders and columns. Each method gets
 * attribute names and comparison values from ColumnCollection.b using its own local selector. It
 * passes attributeDefaults for that name as the namespace argument of XmlReader.GetAttribute. The
 * methods here only read attributes and never move the reader themselves. A missing or unmatched
 * value mostly leaves the existing setting unchanged, with the exceptions noted at each method.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Interface;

internal partial class WordXmlParser : IDisposable
{
    /// <summary>
    /// Sets a restart rule on footnote or endnote options. isFootnote chooses footnotes or
    /// endnotes, and isSection chooses document.LastSection or the document-wide options, giving
    /// four possible targets.
    /// </summary>
    private void ParseFootnoteOptions(XmlReader reader, bool isFootnote, bool isSection)
    {
        int d = 11;
        string restart = reader.GetAttribute(ColumnCollection.b("", d), attributeDefaults[ColumnCollection.b("", d)]);
        // A null or empty value returns before any option is touched. A value that matches none of
        // the three branches below also changes nothing.
        if (string.IsNullOrEmpty(restart))
        {
            return;
        }
        // This branch writes RestartPage only to footnote options, whatever isFootnote says. Only
        // the two branches that follow check isFootnote.
        if (restart == ColumnCollection.b("", d))
        {
            if (isSection)
            {
                document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
            }
            else
            {
                document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
            }
        }
        else if (restart == ColumnCollection.b("", d))
        {
            if (isFootnote)
            {
                if (isSection)
                {
                    document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }
                else
                {
                    document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }
            }
            else if (isSection)
            {
                document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
            }
            else
            {
                document.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
            }
        }
        else if (restart == ColumnCollection.b("", d))
        {
            if (isFootnote)
            {
                if (isSection)
                {
                    document.LastSection.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }
                else
                {
                    document.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }
            }
            else if (isSection)
            {
                document.LastSection.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
            }
            else
            {
                document.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
            }
        }
    }

    /// <summary>
    /// Sets the page number style and an optional starting page number on the given section's
    /// PageSetup.
    /// </summary>
    private void ParsePageNumbering(XmlReader reader, Section section)
    {
        int p = 17;
        string format = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        // A format that matches none of the five comparisons leaves PageNumberStyle as it was.
        if (!string.IsNullOrEmpty(format))
        {
            if (format == ColumnCollection.b("", p))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.Arabic;
            }
            else if (format == ColumnCollection.b("", p))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.RomanLower;
            }
            else if (format == ColumnCollection.b("", p))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.RomanUpper;
            }
            else if (format == ColumnCollection.b("", p))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.LetterLower;
            }
            else if (format == ColumnCollection.b("", p))
            {
                section.PageSetup.PageNumberStyle = PageNumberStyle.LetterUpper;
            }
        }
        string start = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        // An empty start value counts as absent. Any other value turns on restarted numbering and
        // becomes the starting number.
        if (start != null && start != string.Empty)
        {
            section.PageSetup.RestartPageNumbering = true;
            // int.Parse here uses the current culture, and a non-integer value throws
            // FormatException.
            section.PageSetup.PageStartingNumber = int.Parse(start);
        }
    }

    /// <summary>
    /// Maps a text-direction attribute to TextDirection through a shared string-to-code table.
    /// documentObject must be a Section, because each branch calls SetTextDirection through an
    /// as-cast.
    /// </summary>
    private void ParseTextDirection(XmlReader reader, IDocumentObject documentObject)
    {
        int p = 18;
        string direction = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        if (string.IsNullOrEmpty(direction))
        {
            return;
        }
        // The table in LookupTables is built on first use and kept for later calls. It maps six
        // strings to the codes 0 to 5, and the switch below turns each code into an enum value.
        if (LookupTables.SectionTextDirections == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
            dictionary.Add(ColumnCollection.b("", p), 0);
            dictionary.Add(ColumnCollection.b("", p), 1);
            dictionary.Add(ColumnCollection.b("", p), 2);
            dictionary.Add(ColumnCollection.b("", p), 3);
            dictionary.Add(ColumnCollection.b("", p), 4);
            dictionary.Add(ColumnCollection.b("", p), 5);
            LookupTables.SectionTextDirections = dictionary;
        }
        int value;
        // A string found in the table picks its case. Code 5 and any string not in the table both
        // end up as TopToBottom.
        if (LookupTables.SectionTextDirections.TryGetValue(direction, out value))
        {
            switch (value)
            {
                case 0:
                    (documentObject as Section).SetTextDirection(TextDirection.LeftToRight);
                    break;
                case 1:
                    (documentObject as Section).SetTextDirection(TextDirection.TopToBottomRotated);
                    break;
                case 2:
                    (documentObject as Section).SetTextDirection(TextDirection.RightToLeft);
                    break;
                case 3:
                    (documentObject as Section).SetTextDirection(TextDirection.RightToLeftRotated);
                    break;
                case 4:
                    (documentObject as Section).SetTextDirection(TextDirection.LeftToRightRotated);
                    break;
                default:
                    (documentObject as Section).SetTextDirection(TextDirection.TopToBottom);
                    break;
            }
        }
        else
        {
            (documentObject as Section).SetTextDirection(TextDirection.TopToBottom);
        }
    }

    /// <summary>
    /// Turns on line numbering for the section, then fills in step, start value, distance and
    /// restart mode from whichever attributes are present.
    /// </summary>
    private void ParseLineNumbering(XmlReader reader, Section section)
    {
        int s = 15;
        PageSetup pageSetup = section.PageSetup;
        // HasLineNumbering is set before any attribute is read, so the element alone enables line
        // numbering even when it has no attributes.
        pageSetup.HasLineNumbering = true;
        string step = reader.GetAttribute(ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        // Only null skips parsing. An empty or non-integer string makes int.Parse throw, and the
        // invariant culture keeps the parse independent of the machine's locale.
        if (step != null)
        {
            pageSetup.LineNumberingStep = int.Parse(step, NumberStyles.Integer, CultureInfo.InvariantCulture);
        }
        string start = reader.GetAttribute(ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        if (start != null)
        {
            // The stored start value is one more than the attribute, so an attribute of 0 gives
            // LineNumberingStartValue 1.
            pageSetup.LineNumberingStartValue = int.Parse(start, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1;
        }
        // ReadFloatAttribute returns float.MaxValue when there is no usable value, and that
        // sentinel leaves the distance unchanged.
        float value = ReadFloatAttribute(reader, ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        if (value != float.MaxValue)
        {
            pageSetup.LineNumberingDistanceFromText = value;
        }
        string restart = reader.GetAttribute(ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        // A restart value that matches none of the three strings leaves LineNumberingRestartMode
        // as it was.
        if (restart != null)
        {
            if (restart == ColumnCollection.b("", s))
            {
                pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
            }
            else if (restart == ColumnCollection.b("", s))
            {
                pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.RestartSection;
            }
            else if (restart == ColumnCollection.b("", s))
            {
                pageSetup.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
            }
        }
    }

    /// <summary>
    /// Sets the section's vertical page alignment. A missing or unmatched value leaves it
    /// unchanged.
    /// </summary>
    private void ParseVerticalAlignment(XmlReader reader, Section section)
    {
        int p = 16;
        string alignment = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        if (alignment != null)
        {
            if (alignment == ColumnCollection.b("", p))
            {
                section.PageSetup.VerticalAlignment = PageAlignment.Top;
            }
            else if (alignment == ColumnCollection.b("", p))
            {
                section.PageSetup.VerticalAlignment = PageAlignment.Middle;
            }
            else if (alignment == ColumnCollection.b("", p))
            {
                section.PageSetup.VerticalAlignment = PageAlignment.Justified;
            }
            else if (alignment == ColumnCollection.b("", p))
            {
                section.PageSetup.VerticalAlignment = PageAlignment.Bottom;
            }
        }
    }

    /// <summary>
    /// Reads the document grid: line pitch, pitch type and characters per line.
    /// </summary>
    private void ParseGridPitch(XmlReader reader, Section section)
    {
        int s = 11;
        float num = ReadFloatAttribute(reader, ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        // Without a line pitch the method returns at once, so pitch type and character count are
        // ignored even when present.
        if (num == float.MaxValue)
        {
            return;
        }
        section.PageSetup.LinePitch = num;
        string pitchType = reader.GetAttribute(ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        if (pitchType != null)
        {
            if (pitchType == ColumnCollection.b("", s))
            {
                section.PageSetup.PitchType = GridPitchType.LinesOnly;
            }
            else if (pitchType == ColumnCollection.b("", s))
            {
                section.PageSetup.PitchType = GridPitchType.CharsAndLine;
            }
            else if (pitchType == ColumnCollection.b("", s))
            {
                section.PageSetup.PitchType = GridPitchType.SnapToChars;
            }
        }
        // The character value is read as a float and sentinel-checked the same way as the line
        // pitch.
        float num2 = ReadFloatAttribute(reader, ColumnCollection.b("", s), attributeDefaults[ColumnCollection.b("", s)]);
        if (num2 != float.MaxValue)
        {
            // The value is scaled by 20 and rounded to an integer, so 1.5 becomes 30 and 12.02
            // becomes 240.
            section.PageSetup.CharsLine = (int)Math.Round(num2 * 20f);
        }
    }

    /// <summary>
    /// Reads where page borders are measured from, which pages they cover and their stacking, then
    /// reads the border lines themselves.
    /// </summary>
    private void ParsePageBorders(XmlReader reader, Section section)
    {
        int p = 3;
        string offsetFrom = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        if (offsetFrom != null)
        {
            // Exactly one string selects PageEdge. Any other non-null value, empty included,
            // selects Text.
            section.PageSetup.PageBorderOffsetFrom = (offsetFrom == ColumnCollection.b("", p)) ? PageBorderOffsetFrom.PageEdge : PageBorderOffsetFrom.Text;
        }
        string applyTo = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        if (applyTo != null)
        {
            // Two strings select FirstPage and AllExceptFirstPage. Any other non-null value falls
            // to AllPages.
            if (applyTo == ColumnCollection.b("", p))
            {
                section.PageSetup.PageBordersApplyType = PageBordersApplyType.FirstPage;
            }
            else if (applyTo == ColumnCollection.b("", p))
            {
                section.PageSetup.PageBordersApplyType = PageBordersApplyType.AllExceptFirstPage;
            }
            else
            {
                section.PageSetup.PageBordersApplyType = PageBordersApplyType.AllPages;
            }
        }
        string zOrder = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        // Only a matching value clears IsFrontPageBorder. An absent or different value leaves the
        // flag as it was instead of setting it to true.
        if (zOrder != null && zOrder == ColumnCollection.b("", p))
        {
            section.PageSetup.IsFrontPageBorder = false;
        }
        // The section goes to ReadBorders while the reader is still on this same element.
        ReadBorders(reader, (IDocumentObject)section);
    }

    /// <summary>
    /// Reads the line-between-columns flag, then reads the column layout one of two ways depending
    /// on HasColumnAttribute.
    /// </summary>
    private void ParseColumnsSeparator(XmlReader reader, Section section)
    {
        int p = 6;
        string separator = reader.GetAttribute(ColumnCollection.b("", p), attributeDefaults[ColumnCollection.b("", p)]);
        if (separator != null)
        {
            // Only a matching value sets ColumnsLineBetween to true. Nothing here ever sets it to
            // false.
            if (separator == ColumnCollection.b("", p))
            {
                section.PageSetup.ColumnsLineBetween = true;
            }
        }
        // When HasColumnAttribute is true, the columns are marked equal-width and ReadColumns
        // reads them from this element's attributes.
        if (HasColumnAttribute(reader))
        {
            section.Columns.OwnerSection.PageSetup.EqualColumnWidth = true;
            ReadColumns(reader, section);
        }
        else
        {
            // Otherwise equal width is turned off, and ReadColumnElements reads per-column data.
            // Both paths set the flag through the owner section of section.Columns.
            section.Columns.OwnerSection.PageSetup.EqualColumnWidth = false;
            ReadColumnElements(reader, section);
        }
    }
}
