/*
 * Turns a document's sections into HTML through the shared xmlWriter. WriteSection opens one div
 * per section, may write a header, and hands each body region to WriteBodyRegion, which sends
 * tables and paragraphs to their writers. WriteParagraph walks a paragraph's inline items and uses
 * the shared flags hasIfField, hasHyperlink and hasBookmark to carry field, link and bookmark
 * state from one item to the next. WriteFootnotes writes the collected footnotes or endnotes after
 * a horizontal rule and sets currentTitle, currentHref and currentFileName before each note's
 * regions are written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class CharacterFormatSerializer
{
    /// <summary>
    /// Writes one section as a div with the id "Section" plus its index. A header is written only
    /// when the export options ask for headers and footers and hasWrittenNotes is set. A footer is
    /// written only after the last section's body.
    /// </summary>
    private void WriteSection(Section A_0)
    {
        IEnumerator enumerator;
        IEnumerator enumerator2;
        IEnumerator enumerator3;
        IEnumerator enumerator4;
        IEnumerator enumerator5;
        // Read once up front because A_0 is reassigned to the first section further down, and the
        // same option decides both the header and the footer step.
        bool flag = A_0.Document.HtmlExportOptions.HasHeadersFooters;
        xmlWriter.WriteStartElement("div");
        XmlTextWriter textWriter = xmlWriter;
        textWriter.WriteAttributeString("id", "Section" + A_0.Index.ToString());
        // The first section has no previous sibling, so it never gets a page break before it. Only
        // a new-page section break adds the style.
        if (A_0.PreviousSibling != null && A_0.BreakCode == SectionBreakType.NewPage)
        {
            xmlWriter.WriteAttributeString("style", "page-break-before: always");
        }
        // hasWrittenNotes is reset to false at the end of every call, so a later section writes a
        // header only if something sets the flag again in between.
        if (flag && hasWrittenNotes)
        {
            // With exportingHeaderFooter set, the header regions are wrapped in their own div with
            // the headerFooter-div class, and that div is closed right after them.
            if (exportingHeaderFooter)
            {
                xmlWriter.WriteStartElement("div");
                xmlWriter.WriteAttributeString("class", "headerFooter-div");
            }
            // The first-page header replaces the odd header when the section's page setup asks for
            // a different first page. Even headers are never written here.
            if (A_0.PageSetup.DifferentFirstPageHeaderFooter)
            {
                enumerator = A_0.HeadersFooters.FirstPageHeader.Items.GetEnumerator();
                try
                {
                    // Each loop of this kind disposes its enumerator in a finally block when it
                    // implements IDisposable, so the enumerator is released even if writing a
                    // region throws.
                    while (enumerator.MoveNext())
                    {
                        var bodyRegion = (BodyRegion)enumerator.Current;
                        WriteBodyRegion(bodyRegion);
                    }
                }
                finally
                {
                    if (enumerator is IDisposable)
                    {
                        (enumerator as IDisposable).Dispose();
                    }
                }
            }
            else
            {
                enumerator2 = A_0.HeadersFooters.OddHeader.Items.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        var bodyRegion = (BodyRegion)enumerator2.Current;
                        WriteBodyRegion(bodyRegion);
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
            if (exportingHeaderFooter)
            {
                xmlWriter.WriteEndElement();
            }
        }
        // The section body is written between the header and the footer, always inside the section
        // div.
        enumerator5 = A_0.Body.Items.GetEnumerator();
        try
        {
            while (enumerator5.MoveNext())
            {
                var bodyRegion = (BodyRegion)enumerator5.Current;
                WriteBodyRegion(bodyRegion);
            }
        }
        finally
        {
            if (enumerator5 is IDisposable)
            {
                (enumerator5 as IDisposable).Dispose();
            }
        }
        // Example: with three sections the footer follows the third section's body, but it is
        // taken from Sections[0], so the first section's page setup and footers decide what is
        // written.
        if (flag && A_0.NextSibling == null)
        {
            A_0 = A_0.Document.Sections[0];
            if (exportingHeaderFooter)
            {
                xmlWriter.WriteStartElement("div");
                xmlWriter.WriteAttributeString("class", "headerFooter-div");
            }
            if (A_0.PageSetup.DifferentFirstPageHeaderFooter)
            {
                enumerator3 = A_0.HeadersFooters.FirstPageFooter.Items.GetEnumerator();
                try
                {
                    while (enumerator3.MoveNext())
                    {
                        var bodyRegion = (BodyRegion)enumerator3.Current;
                        WriteBodyRegion(bodyRegion);
                    }
                }
                finally
                {
                    if (enumerator3 is IDisposable)
                    {
                        (enumerator3 as IDisposable).Dispose();
                    }
                }
            }
            else
            {
                enumerator4 = A_0.HeadersFooters.OddFooter.Items.GetEnumerator();
                try
                {
                    while (enumerator4.MoveNext())
                    {
                        var bodyRegion = (BodyRegion)enumerator4.Current;
                        WriteBodyRegion(bodyRegion);
                    }
                }
                finally
                {
                    if (enumerator4 is IDisposable)
                    {
                        (enumerator4 as IDisposable).Dispose();
                    }
                }
            }
            if (exportingHeaderFooter)
            {
                xmlWriter.WriteEndElement();
            }
        }
        // Closes the section div opened at the start. Any headerFooter-div was closed earlier, so
        // the nesting stays balanced.
        xmlWriter.WriteEndElement();
        hasWrittenNotes = false;
    }

    /// <summary>
    /// Writes the collected footnotes or endnotes, picked by A_0. Nothing is written when the
    /// chosen dictionary is null or empty.
    /// </summary>
    private void WriteFootnotes(FootnoteType A_0)
    {
        Dictionary<int, Footnote> notes;
        string text;
        Footnote value;
        if (A_0 == FootnoteType.Footnote)
        {
            notes = footnotes;
        }
        else
        {
            notes = endnotes;
        }
        if (notes == null || notes.Count <= 0)
        {
            return;
        }
        // A horizontal rule separates the notes from the text written before them.
        xmlWriter.WriteElementString("hr", "");
        text = null;
        value = null;
        Dictionary<int, Footnote>.KeyCollection.Enumerator enumerator = notes.Keys.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                int current = enumerator.Current;
                // Keys are zero-based, but the shown number starts at one: key 0 gives the label
                // "1".
                int num = current + 1;
                text = num.ToString();
                value = notes[current];
                if (A_0 == FootnoteType.Footnote)
                {
                    // For footnotes the id prefix also carries footnoteCount. Example:
                    // footnoteCount 2 and key 0 give "<a id='Footnote2_1". Endnote prefixes carry
                    // only the number, such as "<a id='Endnote1".
                    currentTitle = "<a id='Footnote" + footnoteCount.ToString() + "_" + text;
                    currentHref = "<a id='Footnote" + footnoteCount.ToString() + "_" + text;
                }
                else
                {
                    currentTitle = "<a id='Endnote" + text;
                    currentHref = "<a id='Endnote" + text;
                }
                // Holds the note number with a leading space and a trailing non-breaking space,
                // ready to be placed before the note text.
                currentFileName = " " + text + "&nbsp;";
                IEnumerator enumerator2 = value.TextBody.Items.GetEnumerator();
                try
                {
                    while (enumerator2.MoveNext())
                    {
                        var bodyRegion = (BodyRegion)enumerator2.Current;
                        // Set for every region of the note, so it becomes null when the region is
                        // a table rather than a paragraph.
                        currentParagraph = bodyRegion as Paragraph;
                        WriteBodyRegion(bodyRegion);
                    }
                }
                finally
                {
                    if (enumerator2 is IDisposable)
                    {
                        (enumerator2 as IDisposable).Dispose();
                    }
                }
            }
        }
        finally
        {
            enumerator.Dispose();
        }
        // Only the footnote dictionary is emptied after writing. Endnotes stay collected for a
        // later call.
        if (A_0 == FootnoteType.Footnote)
        {
            footnotes.Clear();
        }
    }

    /// <summary>
    /// Sends tables to WriteTable and paragraphs to WriteParagraph. Any other region type is
    /// skipped without output.
    /// </summary>
    private void WriteBodyRegion(BodyRegion A_0)
    {
        switch (A_0.DocumentObjectType)
        {
            case DocumentObjectType.Table:
            {
                Table obj = A_0 as Table;
                WriteTable(obj);
                break;
            }
            case DocumentObjectType.Paragraph:
            {
                var paragraph = A_0 as Paragraph;
                WriteParagraph(paragraph);
                break;
            }
            default:
                break;
        }
    }

    private void WriteParagraph(Paragraph A_0)
    {
        bool flag;
        ParagraphBase current;
        IEnumerator enumerator;
        string text;
        string text2;
        // A break at position 0 is written before WriteParagraph2 runs. The Break case in the loop
        // skips index 0, so this break is not written twice. Example: items [Break, TextRange,
        // Break] write the first break here and the last one inside the loop.
        if (A_0.Items.Count > 0 && A_0.Items[0].DocumentObjectType == DocumentObjectType.Break)
        {
            WriteParagraphBase(A_0.Items[0]);
        }
        WriteParagraph2(A_0);
        // Pending text is flushed before this paragraph's items, so earlier text cannot land among
        // them.
        FlushPendingText();
        // flag records whether any text range was written. It decides whether the break character
        // format is written after the items.
        flag = false;
        // An empty paragraph gets its break character format here. The check after the loop needs
        // at least one item, so the format is written exactly once for it.
        if (A_0.Items.Count == 0)
        {
            WriteCharacterFormat(A_0.BreakCharacterFormat);
        }
        enumerator = A_0.Items.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                current = (ParagraphBase)enumerator.Current;
                // While an IF field is open, every item is skipped until a field separator or
                // field end mark. That mark clears the flag and goes on through the normal
                // handling below.
                if (hasIfField)
                {
                    if (current.DocumentObjectType != DocumentObjectType.FieldMark)
                    {
                        continue;
                    }
                    FieldMarkType markType = (current as FieldMark).Type;
                    if (markType != FieldMarkType.FieldEnd && markType != FieldMarkType.FieldSeparator)
                    {
                        continue;
                    }
                    hasIfField = false;
                }
                // Inside a hyperlink only text ranges and pictures are written, and every other
                // item is dropped. The field end mark closes the link element and then falls into
                // the switch, where field marks produce nothing.
                if (hasHyperlink)
                {
                    if (current.DocumentObjectType == DocumentObjectType.FieldMark && (current as FieldMark).Type == FieldMarkType.FieldEnd)
                    {
                        xmlWriter.WriteEndElement();
                        hasHyperlink = false;
                    }
                    else
                    {
                        if (current.DocumentObjectType == DocumentObjectType.TextRange)
                        {
                            flag = true;
                            WriteTextRange(current as TextRange);
                        }
                        else if (current.DocumentObjectType == DocumentObjectType.Picture)
                        {
                            WritePicture(current as DocPicture);
                        }
                        continue;
                    }
                }
                switch (current.DocumentObjectType)
                {
                    case DocumentObjectType.TextRange:
                        flag = true;
                        WriteTextRange(current as TextRange);
                        continue;
                    case DocumentObjectType.Picture:
                        WritePicture(current as DocPicture);
                        continue;
                    case DocumentObjectType.Field:
                        WriteField(current as Field);
                        continue;
                    case DocumentObjectType.MergeField:
                        WriteMergeField(current as MergeField);
                        continue;
                    case DocumentObjectType.TextFormField:
                    case DocumentObjectType.CheckBox:
                    case DocumentObjectType.DropDownFormField:
                        WriteFormField(current as FormField);
                        continue;
                    case DocumentObjectType.Footnote:
                        WriteFootnote(current as Footnote);
                        continue;
                    case DocumentObjectType.TextBox:
                        WriteTextBox(current as TextBox);
                        continue;
                    case DocumentObjectType.Break:
                        // Breaks at index 0 were already written before the loop, so only later
                        // breaks are written here.
                        if (current.OwnerParagraph.Items.IndexOf(current) > 0)
                        {
                            WriteParagraphBase(current);
                        }
                        continue;
                    case DocumentObjectType.Symbol:
                    {
                        // Writes the symbol's character code as a decimal number inside a raw e
                        // element, wrapped in a span whose style attribute holds the symbol's font
                        // name.
                        byte charCode = (current as Symbol).CharacterCode;
                        text = "<e>" + charCode.ToString() + "</e>";
                        text2 = (current as Symbol).FontName;
                        xmlWriter.WriteStartElement("span");
                        xmlWriter.WriteAttributeString("style", text2);
                        xmlWriter.WriteRaw(text);
                        xmlWriter.WriteEndElement();
                        continue;
                    }
                    case DocumentObjectType.BookmarkStart:
                        WriteBookmark(current as BookmarkStart);
                        continue;
                    case DocumentObjectType.BookmarkEnd:
                        // An end element is written only while hasBookmark is set. A bookmark end
                        // with no open bookmark produces nothing.
                        if (hasBookmark)
                        {
                            xmlWriter.WriteEndElement();
                            hasBookmark = false;
                        }
                        continue;
                    default:
                        continue;
                }
            }
        }
        finally
        {
            if (enumerator is IDisposable)
            {
                (enumerator as IDisposable).Dispose();
            }
        }
        // A paragraph with items but no text range, such as one holding only a picture, still gets
        // its break character format after those items.
        if (A_0.Items.Count > 0 && !flag)
        {
            WriteCharacterFormat(A_0.BreakCharacterFormat);
        }
        // Closes the element that is innermost open here, then adds a raw line break so each
        // paragraph starts on its own line in the HTML source.
        xmlWriter.WriteEndElement();
        xmlWriter.WriteRaw("\r\n");
    }

    /// <summary>
    /// Expects a Break. Any other item makes the cast null and throws, which is why both callers
    /// pass only items whose type is Break. Line breaks and page breaks each write a raw br tag,
    /// and other break types write nothing.
    /// </summary>
    private void WriteParagraphBase(ParagraphBase A_0)
    {
        string str = "";
        string str2 = "<br>";
        if ((A_0 as Break).BreakType == BreakType.LineBreak)
        {
            xmlWriter.WriteRaw("<br " + str + ">");
        }
        else if ((A_0 as Break).BreakType == BreakType.PageBreak)
        {
            xmlWriter.WriteRaw(str2);
        }
    }
}
