/*
 * Writes one text range of the document model as XML run elements and splits the model where the
 * text holds carriage returns. ExportParagraph writes the first segment of the split. It then cuts
 * the range down to that segment and inserts a new paragraph after the owner paragraph. That
 * paragraph gets the last segment and the items that followed the range. ExportParagraph also
 * stores the segments in RootNames and the range in activeRange, and ExportLines reads both later
 * to write the middle segments, so it only has work after a split. WriteTextWithBreaks and
 * WriteTextRun turn each piece of text into run and break elements on xmlWriter.
 */
using System;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;
using Spire.CompoundFile.Doc;

internal partial class DocumentXmlWriter : IDisposable
{
    private void ExportParagraph(ParagraphBase item)
    {
        Field field = null;
        TextRange range = null;
        Footnote footnote = null;
        string text = string.Empty;
        int breakIndex = 0;
        Paragraph paragraph = null;
        TextRange lastRange = null;
        Paragraph ownerParagraph = null;
        Body body = null;
        // A range whose whole text is this one character gets a marker element instead of text,
        // both inside and outside footnotes.
        string marker = '\u0002'.ToString();
        if (!(item is TextRange))
            return;
        // A range two siblings after a file-name field is written by nothing here.
        if (item.PreviousSibling != null && item.PreviousSibling.PreviousSibling != null)
        {
            field = item.PreviousSibling.PreviousSibling as Field;
            if (field != null && field.Type == FieldType.FieldFileName)
                return;
        }
        if (IsHyperlinkNestedCodeMatch(item))
            return;
        range = item as TextRange;
        if (string.IsNullOrEmpty(range.Text))
            return;
        footnote = null;
        // footnote stays null unless the owner paragraph's text body belongs to a Footnote.
        if (range.OwnerParagraph != null && range.OwnerParagraph.OwnerTextBody != null)
        {
            footnote = range.OwnerParagraph.OwnerTextBody.Owner as Footnote;
        }
        // Two cases write the footnote marker. The first is the marker character itself. The
        // second is an auto-numbered footnote's very first range, meaning the first item of the
        // first paragraph in the footnote body.
        if (footnote != null && (range.Text == marker
            || (footnote.IsAutoNumbered && range.PreviousSibling == null && range.OwnerParagraph.PreviousSibling == null)))
        {
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 0x13), ClipboardData.b("CBDF031E02", 0x13),
                                        ClipboardData.b("FAD2020E0032", 0x13));
            // The marker character keeps its own formatting. An auto-numbered first range uses the
            // footnote's marker format.
            if (range.Text == marker)
                WriteCharacterFormat3(range.CharacterFormat);
            else
                WriteCharacterFormat3(footnote.MarkerCharacterFormat);
            // Endnotes and footnotes write different child elements inside the same run element.
            if (footnote.FootnoteType == FootnoteType.Endnote)
            {
                xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 0x13), ClipboardData.b("CBDF031E02", 0x13));
                xmlWriter.WriteEndElement();
            }
            else
            {
                xmlWriter.WriteStartElement(ClipboardData.b("FAD2020E0E0212", 0x13), ClipboardData.b("CBDF031E02", 0x13));
                xmlWriter.WriteEndElement();
            }
            xmlWriter.WriteEndElement();
            return;
        }
        if (footnote == null && range.Text == marker)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 0x13), ClipboardData.b("CBDF031E02", 0x13),
                                        ClipboardData.b("FAD2020E0C0A30", 0x13));
            WriteCharacterFormat3(range.CharacterFormat);
            xmlWriter.WriteStartElement(ClipboardData.b("FAD2020E0C0A28", 0x13), ClipboardData.b("CBDF031E02", 0x13));
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            return;
        }
        // After NormalizeLineEndings, only '\r' is checked as the paragraph separator.
        text = NormalizeLineEndings(range.Text);
        breakIndex = text.IndexOf('\r');
        // If the text has no carriage return, or there is no paragraph to split, the whole text
        // goes out as one run.
        if (breakIndex == -1 || range.OwnerParagraph == null)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 0x13), ClipboardData.b("CBDF031E02", 0x13),
                                        ClipboardData.b("FAD20220E7031C", 0x13));
            WriteCharacterFormat3(range.CharacterFormat);
            WriteTextWithBreaks(text, range.CharacterFormat.IsDeleteRevision);
            xmlWriter.WriteEndElement();
            return;
        }
        // For example, "a\rb\rc" gives RootNames ["a","b","c"]. This call writes "a", the new
        // paragraph gets "c", and ExportLines writes "b".
        RootNames = text.Split(new char[] { '\r' });
        activeRange = range;
        xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 0x13), ClipboardData.b("CBDF031E02", 0x13),
                                    ClipboardData.b("FAD20220E7031C", 0x13));
        WriteCharacterFormat3(range.CharacterFormat);
        WriteTextWithBreaks(RootNames[0], range.CharacterFormat.IsDeleteRevision);
        xmlWriter.WriteEndElement();
        // Cutting the range to its first segment changes the document model itself, because the
        // other segments now live elsewhere.
        range.Text = RootNames[0];
        paragraph = new Paragraph(msg);
        lastRange = new TextRange(msg);
        ownerParagraph = range.OwnerParagraph;
        body = range.OwnerParagraph.Owner as Body;

        // The new paragraph copies the owner's paragraph format, list format, style and break
        // character format, so the split-off text looks like it did before.
        paragraph.Format.ImportContainer(ownerParagraph.Format);
        paragraph.Format.fs(ownerParagraph.Format);
        paragraph.ListFormat.ImportContainer(ownerParagraph.ListFormat);
        if (ownerParagraph.StyleName != null)
        {
            paragraph.ApplyStyle(ownerParagraph.StyleName);
        }

        paragraph.BreakCharacterFormat.ImportContainer(ownerParagraph.BreakCharacterFormat);
        paragraph.BreakCharacterFormat.fs(ownerParagraph.BreakCharacterFormat);

        // The new paragraph goes into the body one position past the value adh returns for the
        // owner paragraph.
        int insertIndex = ownerParagraph.adh() + 1;

        body.ChildObjects.Insert(insertIndex, paragraph);

        // With a single '\r', as in "a\rb", the last segment "b" is also index 1, so ExportLines
        // writes nothing.
        lastRange.Text = RootNames[RootNames.Length - 1];
        lastRange.CharacterFormat.ImportContainer(range.CharacterFormat);
        lastRange.CharacterFormat.fs(range.CharacterFormat);

        // lastRange is placed first, so the items moved below follow it.
        paragraph.Items.Insert(0, lastRange);

        // Everything after the split range in the owner paragraph moves into the new paragraph.
        MoveTrailingItems(paragraph, ownerParagraph, range.adh() + 1);
    }

    private void ExportLines()
    {
        // activeRange and RootNames must already be set by the splitting path of ExportParagraph.
        CharacterFormat format = activeRange.CharacterFormat;
        Paragraph paragraph = activeRange.OwnerParagraph;
        string line = string.Empty;
        int index = 1;
        // Indexes 1 to Length - 2 are written here, because the first and last segments are
        // handled in ExportParagraph.
        int count = RootNames.Length - 1;
        while (index < count)
        {
            line = RootNames[index];
            // The owner paragraph's format loses its page-break flags, so each middle line's
            // copied paragraph properties carry none. This change stays on the model.
            paragraph.Format.PageBreakAfter = false;
            paragraph.Format.PageBreakBefore = false;
            // Each middle line is written as a paragraph element. It holds the owner's paragraph
            // properties and one run with the range's character format.
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 5), ClipboardData.b("CBDF031E02", 5));
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 5), ClipboardData.b("CBDF031E02", 5));
            WriteParagraph(paragraph.Format, paragraph);
            xmlWriter.WriteEndElement();
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 5), ClipboardData.b("CBDF031E02", 5));
            WriteCharacterFormat3(format);
            if (format.IsDeleteRevision)
            {
                WriteTextWithBreaks(line, true);
            }
            else
            {
                WriteTextWithBreaks(line, false);
            }
            xmlWriter.WriteEndElement();
            xmlWriter.WriteEndElement();
            index++;
        }
    }

    private void WriteTextWithBreaks(string text, bool deleted)
    {
        // Each of these control characters ends the current text piece, and the switch below maps
        // each one to its own empty element.
        char[] separators = {
            (char) 0xC, (char) 0xB, (char) 9, (char) 30, (char) 0x1F, (char) 3
        };
        int start = 0;
        int index = text.IndexOfAny(separators);
        while (index != -1)
        {
            // start stays 0 and text is cut after each separator, so index is also the length of
            // the piece. For "ab\tcd", the piece is "ab", then a tab element, then "cd".
            string part = text.Substring(start, index);
            char separator = text[index];
            // If two separators sit next to each other, the piece between them is empty and no run
            // is written for it.
            if (part != string.Empty)
            {
                WriteTextRun(part, deleted);
            }
            switch (separator)
            {
                case '\x0003':
                    xmlWriter.WriteStartElement(ClipboardData.b("FAD2020E0E0224", 12), ClipboardData.b("CBDF031E02", 12));
                    xmlWriter.WriteEndElement();
                    break;
                case '\t':
                    xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 12), ClipboardData.b("CBDF031E02", 12),
                                                ClipboardData.b("FAD20212", 12));
                    xmlWriter.WriteEndElement();
                    break;
                case '\x000b':
                    xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 12), ClipboardData.b("CBDF031E02", 12),
                                                ClipboardData.b("FAD20208060216", 12));
                    xmlWriter.WriteEndElement();
                    break;
                case '\f':
                    xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 12), ClipboardData.b("CBDF031E02", 12),
                                                ClipboardData.b("FAD20206040212", 12));
                    // This is the only separator that also gets an attribute, written with the
                    // prefix, local name, namespace and value overload.
                    xmlWriter.WriteAttributeString(ClipboardData.b("FAD20208060210", 12),
                                                   ClipboardData.b("FAD2020E0C0A30", 12),
                                                   ClipboardData.b("FAD2020E0C0A34", 12),
                                                   ClipboardData.b("C2E5050402220", 12));
                    xmlWriter.WriteEndElement();
                    break;
                case '\x001e':
                    xmlWriter.WriteStartElement(ClipboardData.b("FAD20220E7031C", 12), ClipboardData.b("CBDF031E02", 12));
                    xmlWriter.WriteEndElement();
                    break;
                case '\x001f':
                    xmlWriter.WriteStartElement(ClipboardData.b("FAD20222", 12), ClipboardData.b("CBDF031E02", 12));
                    xmlWriter.WriteEndElement();
                    break;
            }
            text = text.Substring(index + 1);
            index = text.IndexOfAny(separators);
        }
        // Text after the last separator, or the whole string when there is no separator, is
        // written as a final run.
        if (text != string.Empty)
        {
            WriteTextRun(text, deleted);
        }
    }

    private void WriteTextRun(string text, bool deleted)
    {
        // Deleted-revision text uses a different element name for the run text.
        if (deleted)
        {
            xmlWriter.WriteStartElement(ClipboardData.b("FAD20220E7031C", 5), ClipboardData.b("CBDF031E02", 5));
        }
        else
        {
            xmlWriter.WriteStartElement(ClipboardData.b("98FF0B", 5), ClipboardData.b("CBDF031E02", 5));
        }
        // Every text run gets the same attribute before its content.
        xmlWriter.WriteAttributeString(ClipboardData.b("FAD2020E001E", 5), ClipboardData.b("FAD20222", 5),
                                       ClipboardData.b("C2E502160", 5), ClipboardData.b("C2E5050402220", 5));
        xmlWriter.WriteString(text);
        xmlWriter.WriteEndElement();
    }

    private void MoveTrailingItems(Paragraph target, Paragraph source, int startIndex)
    {
        // The number of items to move is fixed before the loop, and each pass reads the item at
        // startIndex.
        int count = source.Items.Count - startIndex;
        int moved = 0;
        while (moved < count)
        {
            IDocumentObject child = source.ChildObjects[startIndex];
            // Non-merge fields and form fields go straight into the inner list and are removed
            // from the source.
            if ((child is Field && !(child is MergeField)) || child is FormField)
            {
                target.ChildObjects.InnerList.Add(child);
                source.ChildObjects.InnerList.RemoveAt(startIndex);
                (child as ParagraphBase).StartPos =
                    (target.ChildObjects.InnerList[target.ChildObjects.InnerList.Count - 2] as ParagraphBase).EndPos;
            }
            else
            {
                target.ChildObjects.Add(child);
            }
            moved++;
        }
    }
}
