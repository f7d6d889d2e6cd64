/*
 * Reads section page setup from the current element of an XmlReader during Word XML import and
 * writes it to SectionProperties. Footnote and endnote options can instead go to the document-wide
 * settings. Each method looks up attributes by BookmarkStart.b keys through the attributeNames
 * table, maps known strings to enum values and parses numbers. When a section is the target,
 * IsFirstRun chooses it: false writes the section's live SectPr, true writes the SectionProperties
 * held in SectPr.FormatRevision.Format. Float attributes come from ReadFloatAttribute, and its
 * float.MaxValue result is treated as an absent attribute.
 */
using System;
using System.Globalization;
using System.Xml;
using WelriTec;
using WelriTec.Fields;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Documents;

internal partial class WordXmlImporter
{
    /// <summary>
    /// isFootnote chooses between footnote and endnote options, and isSection chooses between the
    /// last section's properties and the document-wide options. A missing or empty restart
    /// attribute returns before any target is resolved, so nothing changes.
    /// </summary>
    private void ReadFootnoteOptions(XmlReader reader, bool isFootnote, bool isSection)
    {
        string numRestart = reader.GetAttribute(BookmarkStart.b("",1), attributeNames[BookmarkStart.b("",1)]);

        if (string.IsNullOrEmpty(numRestart))
            return;

        SectionProperties sectionPro;

        // sectionPro stays null when isSection is false, and every case below tests isSection
        // again before using it, so the document-level branch never dereferences it. The section
        // target is always document.LastSection, so this must run while the section being read is
        // the last one.
        if (!isSection)
            sectionPro = null;
        else if (!IsFirstRun)
            sectionPro = document.LastSection.SectPr;
        else
            sectionPro = document.LastSection.SectPr.FormatRevision.Format as SectionProperties;

        // Any value other than the three listed strings falls to default and leaves every restart
        // rule as it was.
        switch (numRestart)
        {
            case "RestartPage":
                if (isSection)
                    sectionPro.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;
                else
                    document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartPage;

                break;
            case "RestartSection":
                if (isFootnote)
                {
                    if (isSection)
                        sectionPro.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                    else
                        document.FootnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }
                else
                {
                    if (isSection)
                        sectionPro.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                    else
                        document.EndnoteOptions.RestartRule = FootnoteRestartRule.RestartSection;
                }

                break;
            case "NotRestart":
                if (isFootnote)
                {
                    if (isSection)
                        sectionPro.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                    else
                        document.FootnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }
                else
                {
                    if (isSection)
                        sectionPro.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                    else
                        document.EndnoteOptions.RestartRule = FootnoteRestartRule.DoNotRestart;
                }

                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The number format attribute and the start attribute are read independently, so either may be
    /// present without the other.
    /// </summary>
    private void ReadPageNumberStyle(XmlReader reader, Section sec)
    {
        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = sec.SectPr;
        else
            sectionPro = sec.SectPr.FormatRevision.Format as SectionProperties;

        string formatValue = reader.GetAttribute(BookmarkStart.b("",20), attributeNames[BookmarkStart.b("",20)]);

        if (!string.IsNullOrEmpty(formatValue))
        {
            // Only five encoded values are recognized; any other non-empty value keeps the current
            // PageNumberStyle.
            if (formatValue == BookmarkStart.b("",21))
                sectionPro.PageNumberStyle = PageNumberStyle.Arabic;
            else if (formatValue == BookmarkStart.b("",22))
                sectionPro.PageNumberStyle = PageNumberStyle.RomanLower;
            else if (formatValue == BookmarkStart.b("",23))
                sectionPro.PageNumberStyle = PageNumberStyle.RomanUpper;
            else if (formatValue == BookmarkStart.b("",24))
                sectionPro.PageNumberStyle = PageNumberStyle.LetterLower;
            else if (formatValue == BookmarkStart.b("",25))
                sectionPro.PageNumberStyle = PageNumberStyle.LetterUpper;
        }

        string startValue = reader.GetAttribute(BookmarkStart.b("",26), attributeNames[BookmarkStart.b("",26)]);

        // A start value both turns on RestartPageNumbering and sets the starting number. int.Parse
        // uses the current culture here and throws on text that is not an integer.
        if (!string.IsNullOrEmpty(startValue))
        {
            sectionPro.RestartPageNumbering = true;
            sectionPro.PageStartingNumber = int.Parse(startValue);
        }
    }

    /// <summary>
    /// A missing pitch ends the method before the section properties are resolved, so grid type and
    /// character pitch are ignored then, even if present.
    /// </summary>
    private void ReadGridPitch(XmlReader reader, Section sec)
    {
        object itemValue;

        object pitch = ReadFloatAttribute(reader,BookmarkStart.b("",9), attributeNames[BookmarkStart.b("",9)]);
        // A float.MaxValue result from ReadFloatAttribute means the attribute was absent.
        if ((float)pitch == float.MaxValue)
            return;

        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = sec.SectPr;
        else
            sectionPro = sec.SectPr.FormatRevision.Format as SectionProperties;

        sectionPro.LinePitch = (float)pitch;

        string formatValue = reader.GetAttribute(BookmarkStart.b("",4), attributeNames[BookmarkStart.b("",4)]);

        // A null or unrecognized grid type string leaves GridType unchanged, but LinePitch has
        // already been set above.
        if (formatValue != null)
            switch (formatValue)
            {
                case "LinesAndChars":
                    sectionPro.GridType = GridPitchType.CharsAndLine;
                    break;
                case "CharsOnly":
                    sectionPro.GridType = GridPitchType.SnapToChars;
                    break;
                case "LinesOnly":
                    sectionPro.GridType = GridPitchType.LinesOnly;
                    break;
                default:
                    break;
            }

        itemValue = ReadFloatAttribute(reader,BookmarkStart.b("",10), attributeNames[BookmarkStart.b("",10)]);

        // The character pitch is scaled by 20 and rounded to an integer, e.g. 10.5 becomes 210 and
        // 10.53 (210.6) becomes 211.
        if ((float)itemValue != float.MaxValue)
            sectionPro.HorizontalCharacterPitch = (int)Math.Round(((float)itemValue) * 20f);
    }

    private  void ReadPageAlignment(XmlReader reader,Section sec)
    {
        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = sec.SectPr;
        else
            sectionPro = sec.SectPr.FormatRevision.Format as SectionProperties;

        string formatValue = reader.GetAttribute(BookmarkStart.b("",11), attributeNames[BookmarkStart.b("",11)]);

        // A null or unrecognized alignment value leaves PageVerticalAlignment unchanged.
        if (formatValue != null)
            switch (formatValue)
            {
                case "Top":
                   sectionPro.PageVerticalAlignment =PageAlignment.Top;
                    break;
                case "Middle":
                   sectionPro.PageVerticalAlignment = PageAlignment.Middle;
                    break;
                case "Bottom":
                    sectionPro.PageVerticalAlignment = PageAlignment.Bottom;
                    break;
                 case "Justify":
                   sectionPro.PageVerticalAlignment = PageAlignment.Justified;
                    break;
                default:
                    break;
            }
    }

    /// <summary>
    /// obj is converted with as Section, so a Section is expected here. A missing or empty
    /// direction returns before that conversion.
    /// </summary>
    private void ReadTextDirection(XmlReader reader, IDocumentObject obj)
    {
        object formatValue;

        formatValue = (string)reader.GetAttribute(BookmarkStart.b("",12), attributeNames[BookmarkStart.b("",12)]);

        if (string.IsNullOrEmpty((string)formatValue))
            return;

        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = (obj as Section).SectPr;
        else
            sectionPro = (obj as Section).SectPr.FormatRevision.Format as SectionProperties;

        switch ((string)formatValue)
        {
            case "LeftToRight":
                sectionPro.TextDirection = TextDirection.LeftToRight;
                break;
            case "RightToLeft":
                sectionPro.TextDirection = TextDirection.RightToLeft;
                break;
            case "LeftToRightRotated":
                sectionPro.TextDirection = TextDirection.LeftToRightRotated;
                break;
            case "TopToBottomRotated":
                sectionPro.TextDirection = TextDirection.TopToBottomRotated;
                break;
            case "RightToLeftRotated":
                sectionPro.TextDirection = TextDirection.RightToLeftRotated;
                break;
            // Unlike the other readers here, any non-empty value not listed falls back to
            // TopToBottom instead of leaving the property unchanged.
            default:
                sectionPro.TextDirection = TextDirection.TopToBottom;
                break;
        }
    }

    private void ReadLineNumbering(XmlReader reader, Section sec)
    {
        object lineNumberValues;

        // Line numbering is switched on through PageSetup as soon as this runs, independent of the
        // attributes, so the element's presence alone enables it.
        sec.PageSetup.HasLineNumbering = true;

        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = sec.SectPr;
        else
            sectionPro = sec.SectPr.FormatRevision.Format as SectionProperties;

        string formatValue = reader.GetAttribute(BookmarkStart.b("",13), attributeNames[BookmarkStart.b("",13)]);
        // An unrecognized restart mode leaves LineNumberingRestartMode as it was.
        if (formatValue != null)
            switch (formatValue)
            {
                case "NewSection":
                   sectionPro.LineNumberingRestartMode= LineNumberingRestartMode.RestartSection;
                    break;
                case "NumberingContinuous":
                    sectionPro.LineNumberingRestartMode = LineNumberingRestartMode.Continuous;
                    break;
                case "NewPage":
                    sectionPro.LineNumberingRestartMode = LineNumberingRestartMode.RestartPage;
                    break;
                default:
                    break;
            }

        lineNumberValues = (string)reader.GetAttribute(BookmarkStart.b("",14), attributeNames[BookmarkStart.b("",14)]);

        // Both integer attributes here are parsed with the invariant culture; a non-integer value
        // throws FormatException.
        if (lineNumberValues != null)
            sectionPro.LineStartingNumber = int.Parse((string)lineNumberValues, NumberStyles.Integer, CultureInfo.InvariantCulture);

        lineNumberValues = (string)reader.GetAttribute(BookmarkStart.b("",15), attributeNames[BookmarkStart.b("",15)]);

        // The stored step is one more than the parsed value, e.g. an attribute of 4 stores a
        // LineNumberStep of 5.
        if (lineNumberValues != null)
            sectionPro.LineNumberStep = int.Parse((string)lineNumberValues, NumberStyles.Integer, CultureInfo.InvariantCulture) + 1;

        lineNumberValues = ReadFloatAttribute(reader,BookmarkStart.b("",16), attributeNames[BookmarkStart.b("",16)]);

        // The distance is stored as read, without the scaling applied to the character pitch in
        // ReadGridPitch.
        if ((float)lineNumberValues != float.MaxValue)
            sectionPro.LineNumberDistance = (float)lineNumberValues; 
    }

    private void ReadPageBorders(XmlReader reader, Section sec)
    {
        object formatValue;

        SectionProperties sectionPro;

        if (!IsFirstRun)
            sectionPro = sec.SectPr;
        else
            sectionPro = sec.SectPr.FormatRevision.Format as SectionProperties;

        formatValue = (string)reader.GetAttribute(BookmarkStart.b("",17), attributeNames[BookmarkStart.b("",17)]);

        // Any unrecognized apply-to value resets ApplyBordersToType to AllPages; only a missing
        // attribute keeps the current value.
        if (formatValue != null)
            switch ((string)formatValue)
            {
                case "FirstPage":
                    sectionPro.ApplyBordersToType = PageBordersApplyType.FirstPage;
                    break;
                case "AllPages":
                    sectionPro.ApplyBordersToType = PageBordersApplyType.AllPages;
                    break;
                case "AllExceptFirstPage":
                    sectionPro.ApplyBordersToType = PageBordersApplyType.AllExceptFirstPage;
                    break;
                default:
                    sectionPro.ApplyBordersToType = PageBordersApplyType.AllPages;
                    break;
            }

        formatValue = (string)reader.GetAttribute(BookmarkStart.b("",18), attributeNames[BookmarkStart.b("",18)]);

        // A missing offset keeps the current value. Otherwise only the exact string Text sets
        // PageEdge, and every other string sets Text.
        if (formatValue != null)
            switch ((string)formatValue)
            {
                case "Text":
                    sectionPro.OffsetFromPage = PageBorderOffsetFrom.PageEdge;
                    break;
                default:
                    sectionPro.OffsetFromPage = PageBorderOffsetFrom.Text;
                    break;
            }

        formatValue = (string)reader.GetAttribute(BookmarkStart.b("",19), attributeNames[BookmarkStart.b("",19)]);

        // A switch on a null string goes to default, so only the value FirstPage changes
        // ZOrderOnTop, setting it false; otherwise it is left as is.
        switch ((string)formatValue)
        {
            case "FirstPage":
                sectionPro.ZOrderOnTop = false;
                break;
            default :
                break;
        }

        // All of this element's attributes are read before ReadBorders receives the same reader
        // and section.
        this.ReadBorders(reader, sec);
    }
}
