/*
 * Reads page-setup data from XML into the PageSetup2 that Context.ActiveCell() returns.
 * ReadWorkbookElements reads flag attributes, then child elements whose text SplitEscapedValues
 * breaks into left, center and right sections for the header and footer setters.
 * ReadRecordAttributes resets the object through ApplyDefaultSettings, applies recognised
 * attributes, and sets the first page number only after every attribute has been read. Both
 * methods leave the reader past the element they were called on.
 */
using System;
using System.Xml;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Collections;
using MellaRio.Core.Spreadsheet;

internal partial class WorksheetReader6
{
    private void ReadWorkbookElements(XmlTextReader reader)
    {
        // Each flag below is only switched one way, and only when the attribute value matches, so
        // any other value leaves whatever the object already holds.
        PageSetup2 pageSetup = Context.ActiveCell();
        if (reader.HasAttributes)
        {
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "")
                {
                    if (reader.Value == "")
                    {
                        pageSetup.DifferentOddEven(true);
                    }
                }
                else if (reader.LocalName == "")
                {
                    if (reader.Value == "")
                    {
                        pageSetup.DifferentFirst(true);
                    }
                }
                else if (reader.LocalName == "")
                {
                    if (reader.Value == "")
                    {
                        pageSetup.ScaleWithDocument(false);
                    }
                }
                else if (reader.LocalName == "")
                {
                    if (reader.Value == "")
                    {
                        pageSetup.AlignWithMargins(false);
                    }
                }
            }
            // The reader sits on the last attribute after the loop, and IsEmptyElement and Skip
            // must be used from the element node.
            reader.MoveToElement();
        }
        if (reader.IsEmptyElement)
        {
            // An empty element has no children and no end tag, so Skip consumes it whole and
            // ReadEndElement below must not run.
            reader.Skip();
            return;
        }
        // Moves from the start tag onto the first child node, so the loop begins inside the
        // element.
        reader.Read();
        // ReadElementString and Skip each move past the node they handle, so the loop advances
        // until the parent's end tag is reached.
        while (reader.NodeType != XmlNodeType.EndElement)
        {
            reader.MoveToContent();
            // The namespace is compared by reference, not by value, so a child matches only when
            // its NamespaceURI is the same string instance as namespaceUri. Text, comments and
            // children in other namespaces are skipped.
            if (reader.NodeType != XmlNodeType.Element || !object.ReferenceEquals((object)reader.NamespaceURI, (object)namespaceUri))
            {
                reader.Skip();
                continue;
            }
            if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                // The array from SplitEscapedValues always has three slots (left, center, right).
                // A null slot means that section had no text, so the matching part already in
                // pageSetup stays unchanged.
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetHeader(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetFooter(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetEvenPageHeader(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetEvenPageFooter(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetFirstPageHeader(index, sections[index]);
                    }
                }
            }
            else if (reader.LocalName == "")
            {
                string[] sections = SplitEscapedValues(reader.ReadElementString().Replace(string.Empty, string.Empty));
                for (int index = 0; index < 3; index++)
                {
                    if (sections[index] != null)
                    {
                        pageSetup.SetFirstPageFooter(index, sections[index]);
                    }
                }
            }
            else
            {
                reader.Skip();
            }
        }
        // Consumes the parent's end tag, which the loop stopped on.
        reader.ReadEndElement();
    }
    /// <summary>
    /// Splits a header or footer string on the &amp;L, &amp;C and &amp;R section codes, in either
    /// case. Text before any code goes to the center slot. For "&amp;Lab&amp;Rcd", slot 0 gets
    /// "ab", slot 2 gets "cd" and slot 1 stays null. For "abc", only slot 1 is set.
    /// </summary>
    private static string[] SplitEscapedValues(string text)
    {
        string[] sections = new string[3];
        int current = 1;
        int start = 0;
        for (int index = 0; index < text.Length; index++)
        {
            // A '&' in the final position cannot start a code, so it is kept as text.
            if (text[index] != '&' || index + 1 >= text.Length)
            {
                continue;
            }
            char code = text[index + 1];
            int next;
            switch (code)
            {
                case '&':
                    // "&&" is an escaped ampersand. Skipping the second '&' stops it from being
                    // read as the start of a code, and both characters stay in the section text.
                    index++;
                    continue;
                case 'L':
                case 'l':
                    next = 0;
                    break;
                case 'C':
                case 'c':
                    next = 1;
                    break;
                case 'R':
                case 'r':
                    next = 2;
                    break;
                default:
                    // Any other code, such as a field code, is not a section break and stays in
                    // the text.
                    continue;
            }
            // Only non-empty text is stored, so two codes in a row leave the earlier slot
            // unchanged rather than setting it to an empty string. A repeated code overwrites the
            // slot it named before.
            if (index - start > 0)
            {
                sections[current] = text.Substring(start, index - start);
            }
            current = next;
            // The section text starts after the two-character code.
            start = index + 2;
        }
        if (start < text.Length)
        {
            sections[current] = text.Substring(start);
        }
        return sections;
    }
    private void ReadRecordAttributes(XmlTextReader reader)
    {
        // Without attributes the element is skipped before the defaults are applied, so pageSetup
        // keeps its current state.
        if (!reader.HasAttributes)
        {
            reader.Skip();
            return;
        }
        PageSetup2 pageSetup = Context.ActiveCell();
        // Resetting first means every attribute that is missing ends up at the value
        // ApplyDefaultSettings sets.
        ApplyDefaultSettings(pageSetup);
        bool useFirstPageNumber = false;
        string firstPageNumber = null;
        while (reader.MoveToNextAttribute())
        {
            // This name is matched in any namespace, and its value goes to Context2, not to
            // pageSetup.
            if (reader.LocalName == "")
            {
                Context2.Description = reader.Value;
            }
            else if (reader.NamespaceURI == "")
            {
                if (reader.LocalName == "" && reader.Value == "")
                {
                    pageSetup.BlackAndWhite(true);
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.PrintComments = EnumTextConverter2.ParseReferenceStyle(reader.Value);
                }
                else if (reader.LocalName == "" && reader.Value == "")
                {
                    pageSetup.Draft(true);
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.PrintErrors = EnumTextConverter2.ParseAnchorMode(reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    // The first page number is held back until all attributes are read, because
                    // the two attributes that control it can appear in either order.
                    useFirstPageNumber = EnumTextConverter2.IsBooleanText(reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    firstPageNumber = reader.Value;
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.SetFitToPagesTall(EnumTextConverter2.ParseInt(reader.Value));
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.SetFitToPagesWide(EnumTextConverter2.ParseInt(reader.Value));
                }
                else if (reader.LocalName == "")
                {
                    ApplyShortValue(pageSetup, reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    ApplyShortValue(pageSetup, reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.Orientation(EnumTextConverter2.ParseReferenceKind(reader.Value));
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.Order = EnumTextConverter2.ParseSheetScope(reader.Value);
                }
                else if (reader.LocalName == "")
                {
                    pageSetup.PaperSize((PaperSize3)EnumTextConverter2.ParseInt(reader.Value));
                }
                else if (reader.LocalName == "")
                {
                    int scale = EnumTextConverter2.ParseInt(reader.Value);
                    // A scale outside 10 to 400 is ignored, and the zoom stays as
                    // ApplyDefaultSettings left it.
                    if (scale >= 10 && scale <= 400)
                    {
                        pageSetup.SetZoom(scale);
                    }
                }
            }
        }
        reader.MoveToElement();
        // After returning to the element, Skip consumes it together with any children, which are
        // not read.
        reader.Skip();
        if (useFirstPageNumber && firstPageNumber != null)
        {
            try
            {
                // A value that ParseInt rejects is ignored, so the number stays at 1 from
                // ApplyDefaultSettings.
                pageSetup.FirstPageNumber(EnumTextConverter2.ParseInt(firstPageNumber));
            }
            catch
            {
            }
        }
    }
    private void ApplyShortValue(PageSetup2 pageSetup, string value)
    {
        // Values longer than five characters are ignored. Shorter ones that ParseInt rejects are
        // also ignored, so PrintQuality keeps its default of 600.
        if (value.Length <= 5)
        {
            try
            {
                pageSetup.PrintQuality = EnumTextConverter2.ParseInt(value);
            }
            catch
            {
            }
        }
    }
    /// <summary>
    /// Sets the values that ReadRecordAttributes and the header and footer flags treat as defaults.
    /// </summary>
    private void ApplyDefaultSettings(PageSetup2 pageSetup)
    {
        pageSetup.BlackAndWhite(false);
        pageSetup.PrintComments = Alignment5.Top;
        pageSetup.Draft(false);
        pageSetup.PrintErrors = HAlign.Center;
        pageSetup.FirstPageNumber(1);
        pageSetup.AutoFirstPageNumber = true;
        pageSetup.PrintQuality = 600;
        pageSetup.Order = PrintOrder.DownThenOver;
        pageSetup.PaperSize(PaperSize3.Letter);
        pageSetup.ScaleWithDocument(true);
        pageSetup.AlignWithMargins(true);
        pageSetup.DifferentOddEven(false);
        pageSetup.DifferentFirst(false);
        // Zoom is reset only in percent-scale mode, so a fit-to-pages setting is left as it is.
        if (pageSetup.IsPercentScale)
        {
            pageSetup.Zoom(100);
        }
    }
}
