/*
 * Builds paragraph content from the document reader's current element and applies paragraph-level
 * formatting such as list numbering, line numbering, drop caps, column breaks and right-to-left
 * cell alignment. Text flows ReadNestedText → ReadTextElement → ReadText → ReadTextContent (with
 * JoinLines and SplitLines) → AppendText, which either merges into the paragraph's last TextRange
 * or adds a new one. Spaces, tabs, notes and comments feed the same AppendText path or append
 * their own child objects. State is shared across calls through the static
 * DocumentReader.defaultFontName, which carries the trailing spaces of one text read into the
 * next, and through the reader's in-table and in-footer flags.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;
using WelriTec.Interface;

internal partial class ParagraphFormatter
{
    /// <summary>
    /// Holds the applyList argument only while ApplyListNumbering runs ReadChildContent, and is set
    /// back to false right after.
    /// </summary>
    private static bool lck;

    /// <summary>
    /// Private constructor; the class is used only through its static members.
    /// </summary>
    private ParagraphFormatter() { }

    /// <summary>
    /// Reads the element's children into owner, then puts the last paragraph on a list. The list
    /// level comes from the reader's column index, and listContext is marked applied. owner is
    /// passed by ref so the caller sees the body chosen when it was null.
    /// </summary>
    internal static void ApplyListNumbering(DocumentReader reader, string elementName, ref DocumentObject owner, ListContext listContext, bool applyList)
    {
        lck = applyList;
        ReadChildContent(reader, elementName, owner);
        lck = false;

        if (listContext == null)
            return;
        if (owner == null)
            owner = reader.GetDocument().LastSection.Body;

        // This cast runs even when applyList is false, so the owner's last child is expected to be
        // a Paragraph whenever listContext is set.
        Paragraph para = (Paragraph)owner.LastChild;
        if (!applyList)
            return;

        ListStyle listStyle = listContext.GetListStyle();
        para.ListFormat.ListLevelNumber = reader.GetColumnIndex();
        para.ListFormat.ApplyStyle(listStyle.Name);
        if (listContext.GetOverrideStyleName() != null)
            para.ListFormat.LFOStyleName = listContext.GetOverrideStyleName();
        listContext.SetApplied(true);
    }

    /// <summary>
    /// Changes only the section's properties, and does so only when paragraph is the first
    /// paragraph of its section body. A section-level setting is therefore taken from the first
    /// paragraph alone.
    /// </summary>
    private static void ApplyLineNumbering(Paragraph paragraph, FormatBase format)
    {
        var section = paragraph.GetOwnerSection();
        if (section == null)
            return;
        if (paragraph != section.Body.Paragraphs[0])
            return;

        // A start value is parsed to an integer and stored in section attribute 2200, with 2050
        // set to true.
        if (StringHelper.HasValue(format.GetLineNumberStart()))
        {
            section.SectPr.SetAttr(2200, ConvertHelper.ToInt32(format.GetLineNumberStart()));
            section.SectPr.SetAttr(2050, true);
        }

        if (format.GetLineNumber() <= 0)
            return;
        // A section already set to continuous numbering keeps that mode. Otherwise the line number
        // is stored and the section is switched to restart per section.
        if (section.SectPr.GetLineNumberingRestartMode() == LineNumberingRestartMode.Continuous)
            return;

        section.SectPr.SetAttr(2180, format.GetLineNumber());
        section.SectPr.SetAttr(2110, LineNumberingRestartMode.RestartSection);
        paragraph.Format.SetAttr(1130, false);
    }

    /// <summary>
    /// Rewrites alignment for paragraphs in right-to-left cells by trading horizontal and vertical
    /// alignment. For example, Top with Left becomes Top with Right, and Bottom with Center becomes
    /// Middle with Left. Combinations not listed below, such as Middle with Center, are left
    /// unchanged.
    /// </summary>
    private static void AdjustRightToLeftCellAlignment(Paragraph paragraph)
    {
        // The alignment is read before the in-cell check, but it is used only after that check
        // passes.
        HorizontalAlignment alignment = paragraph.Format.HorizontalAlignment;
        if (!paragraph.IsInCell)
            return;

        CellFormat cellFormat = ((TableCell)paragraph.OwnerTextBody).CellFormat;
        TextDirection direction = cellFormat.TextDirection;
        VerticalAlignment cellAlignment = cellFormat.VerticalAlignment;
        if (direction != TextDirection.RightToLeft)
            return;

        if (cellAlignment == VerticalAlignment.Bottom)
        {
            if (alignment == HorizontalAlignment.Left)
            {
                cellFormat.VerticalAlignment = VerticalAlignment.Top;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Left;
                cellFormat.VerticalAlignment = VerticalAlignment.Middle;
            }
        }
        else if (cellAlignment == VerticalAlignment.Top)
        {
            if (alignment == HorizontalAlignment.Left)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                cellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Right;
                cellFormat.VerticalAlignment = VerticalAlignment.Middle;
            }
        }
        else if (cellAlignment == VerticalAlignment.Middle)
        {
            if (alignment == HorizontalAlignment.Left)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                cellFormat.VerticalAlignment = VerticalAlignment.Top;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                paragraph.Format.HorizontalAlignment = HorizontalAlignment.Center;
                cellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            }
        }
    }

    /// <summary>
    /// Adds a clone of every source tab to target with its justification set to Clear, which
    /// cancels those stops in target. Nothing happens if either collection is null.
    /// </summary>
    private static void CopyClearedTabs(TabCollection source, TabCollection target)
    {
        if (source == null || target == null)
            return;

        for (int index = 0; index < source.Count; index++)
        {
            Tab tabStop = source[index].CloneTab();
            tabStop.Justification = TabJustification.Clear;
            target.AddTab(tabStop);
        }
    }

    /// <summary>
    /// Splits a drop cap off a paragraph that carries attribute 1450. A clone is inserted before
    /// the original, the leading characters are moved from the original's text runs into the clone,
    /// and the clone is marked as a normal square-wrapped drop cap.
    /// </summary>
    private static void ApplyDropCap(Paragraph paragraph, FormatBase format)
    {
        if (!paragraph.Format.HasAttr(1450))
            return;
        if (paragraph.ChildObjects.Count == 0)
            return;
        if (format == null)
            return;

        Paragraph thefirstpara = (Paragraph)paragraph.Clone();
        paragraph.Owner.InsertChildBefore(thefirstpara, paragraph);

        // Length is at least 1. A drop-cap length of 0 or 1 both give 1.
        int length = format.GetDropCapLength() > 1 ? format.GetDropCapLength() : 1;
        if (format.IsDropCapWholeWord())
            length = Regex.Matches(paragraph.Text, "|")[0].Length;

        int childObjectIndex = 0;
        // Walks only TextRange children. Example with length 3: a run "Hello" sends "Hel" to the
        // clone and keeps "lo". With a run "Hi", the whole run moves and 1 character is still owed
        // to the next run.
        while (childObjectIndex < paragraph.ChildObjects.Count && length > 0)
        {
            if (!(paragraph.ChildObjects[childObjectIndex] is TextRange))
            {
                childObjectIndex++;
                continue;
            }

            TextRange rge = (TextRange)paragraph.ChildObjects[childObjectIndex];
            TextRange rgeRead = (TextRange)rge.Clone();
            if (length < rge.Text.Length)
            {
                rgeRead.Text = rgeRead.Text.Substring(0, length);
                rge.Text = rge.Text.Substring(length);
                length = 0;
                childObjectIndex++;
            }
            else
            {
                // The index is not advanced here because removing the run shifts the next child
                // into the same slot.
                rge.RemoveSelf();
                length -= rge.Text.Length;
            }
            thefirstpara.ChildObjects.Add(rgeRead);
        }

        thefirstpara.Format.SetAttr(1440, DropCapPosition.Normal);
        thefirstpara.Format.SetAttr(1340, WrapMode.Square);
        // An original left with no children is removed. Otherwise it loses the drop-cap attribute
        // so that it is not split again.
        if (!paragraph.HasChildElements)
            paragraph.RemoveSelf();
        else
            paragraph.Format.RemoveAttr(1450);
    }

    /// <summary>
    /// Stores the attribute value minus one as attribute 1280, so "2" becomes 1. When the attribute
    /// has no value, 9 is stored.
    /// </summary>
    private static void ReadOutlineLevel(DocumentReader reader, Paragraph paragraph)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        field.MoveToElement();
        string text = field.GetAttribute("", null);
        if (StringHelper.HasValue(text))
            paragraph.Format.SetAttr(1280, (byte)(ConvertHelper.ToInt32(text) - 1));
        else
            paragraph.Format.SetAttr(1280, (byte)9);
    }

    private static void ReadField(DocumentReader reader)
    {
        reader.ReadFieldInstruction(reader.GetCurrentCursor());
    }

    /// <summary>
    /// Builds a ShapeObject by folding each value read within the element into ScriptText. It then
    /// sets shape attribute 952 and appends the shape to the paragraph.
    /// </summary>
    private static void ReadScript(DocumentReader reader, Paragraph paragraph)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        ShapeObject shape = new ShapeObject(reader.GetDocument());
        shape.ScriptType = "";
        while (field.ReadWithin("", XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            shape.ScriptText = string.Format("", shape.ScriptText, field.GetValue());
        }
        shape.ShapePr.SetAttr(952, true);
        paragraph.AppendChild(shape);
    }

    /// <summary>
    /// Dispatches each child element by local name to ReadTextElement. Children with no name, or
    /// with a name that does not match, are skipped.
    /// </summary>
    private static void ReadNestedText(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat, Style style)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        while (field.ReadChild(""))
        {
            string text = reader.GetCurrentCursor().GetLocalName();
            if (text == null)
                reader.GetCurrentCursor().Skip();
            else if (text == "")
                ReadTextElement(reader, paragraph, "", characterFormat, style);
            else if (text == "")
                ReadTextElement(reader, paragraph, "", characterFormat, style);
            else
                reader.GetCurrentCursor().Skip();
        }
    }

    /// <summary>
    /// Reads nodes within the element and hands each matching text node to ReadText with the same
    /// formatting and style.
    /// </summary>
    private static void ReadTextElement(DocumentReader reader, Paragraph paragraph, string content, CharacterFormat characterFormat, Style style)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        while (field.ReadWithin(content, XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            string nextType = field.GetLocalName();
            if (nextType != null && nextType == "")
                ReadText(reader, paragraph, characterFormat, style);
        }
    }

    /// <summary>
    /// Outside a table, text on a non-empty paragraph is merged into the last child when that child
    /// is a TextRange, and the method then returns. A new TextRange is created only inside a table
    /// or on an empty paragraph. Creating one also clears the reader's in-table flag, so later text
    /// on this paragraph merges.
    /// </summary>
    private static void AppendText(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat, string textContent, Style style)
    {
        if (!reader.GetIsInTable() && paragraph.ChildObjects.Count != 0)
        {
            TextRange lastTextRange = paragraph.ChildObjects[paragraph.ChildObjects.Count - 1] as TextRange;
            if (lastTextRange != null)
                lastTextRange.Text = string.Format("", lastTextRange.Text, textContent);
            return;
        }

        TextRange textRange = new TextRange(reader.GetDocument(), textContent, characterFormat);
        if (style != null)
            textRange.CharacterFormat.CharStyleName = style.Name;
        paragraph.ChildObjects.Add(textRange);
        reader.SetIsInTable(false);
    }

    /// <summary>
    /// Updates the reader's footer flag from the format's page-break-after setting. It then appends
    /// a column break when the format asks for one before the paragraph. The break is skipped when
    /// the paragraph is the empty first paragraph of the first section.
    /// </summary>
    internal static void InsertColumnBreakIfNeeded(DocumentReader reader, Paragraph paragraph, FormatBase format)
    {
        if (reader.GetIsInParagraph())
        {
            paragraph.Format.SetAttr(1060, true);
            reader.SetIsInFooter(false);
        }

        reader.SetIsInFooter(format != null && format.HasPageBreakAfter());
        if (format == null || !format.HasColumnBreakBefore())
            return;

        bool isFirstPara = false;
        if (paragraph.Document.Sections.Count > 0 && paragraph.Document.Sections[0].Paragraphs.Count > 0)
            isFirstPara = paragraph.Document.Sections[0].Paragraphs[0] == paragraph;

        // Example: the document's first paragraph with no children gets no break. The same
        // paragraph with a text run gets one, and so does any other paragraph.
        if (!isFirstPara || paragraph.ChildObjects.Count > 0)
        {
            Break brk = new Break(reader.GetDocument(), BreakType.ColumnBreak);
            paragraph.AppendChild(brk);
        }
    }

    /// <summary>
    /// Appends a column break at the paragraph's current end, but only when the format reports a
    /// leading column break.
    /// </summary>
    internal static void InsertLeadingColumnBreak(DocumentReader reader, Paragraph paragraph, FormatBase format)
    {
        if (format == null || !format.HasLeadingColumnBreak())
            return;

        Break brk = new Break(reader.GetDocument(), BreakType.ColumnBreak);
        paragraph.AppendChild(brk);
    }

    /// <summary>
    /// Splits on both '\r' and '\n' and keeps only pieces that StringHelper.HasValue accepts. For
    /// "a\r\nb" the split gives "a", an empty piece and "b", and only "a" and "b" are kept.
    /// </summary>
    private static ArrayList SplitLines(string text)
    {
        char[] charArrays = new char[2];
        charArrays[0] = '\r';
        charArrays[1] = '\n';
        char[] delimiters = charArrays;
        string[] strArrays = text.Split(delimiters);
        ArrayList listMatched = new ArrayList();
        for (int i = 0; i < strArrays.Length; i++)
        {
            if (StringHelper.HasValue(strArrays[i]))
                listMatched.Add(strArrays[i]);
        }
        return listMatched;
    }

    /// <summary>
    /// Appends Markers.Space by default. A matching attribute replaces it with that many space
    /// characters, so a value of 3 gives three spaces.
    /// </summary>
    private static void ReadSpaces(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat, Style style)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        string content = Markers.Space;
        while (field.MoveToNextAttribute())
        {
            string name = field.GetLocalName();
            if (name != null && name == "")
                content = new string(' ', field.GetIntValue());
        }

        if (StringHelper.HasValue(DocumentReader.defaultFontName))
        {
            content = string.Format("", content);
            DocumentReader.defaultFontName = "";
        }
        AppendText(reader, paragraph, characterFormat, content, style);
    }

    /// <summary>
    /// Appends Markers.Tab, then walks the element's attributes. A matching name only ends that
    /// walk early.
    /// </summary>
    private static void ReadTab(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat, Style style)
    {
        string content = Markers.Tab;
        if (StringHelper.HasValue(DocumentReader.defaultFontName))
        {
            content = string.Format("", content);
            DocumentReader.defaultFontName = "";
        }
        AppendText(reader, paragraph, characterFormat, content, style);

        BookmarkCursor field = reader.GetCurrentCursor();
        while (field.MoveToNextAttribute())
        {
            string name = field.GetLocalName();
            if (name != null && name == "")
                return;
        }
    }

    /// <summary>
    /// Runs ReadFieldInstruction on every attribute, then reads the container's content into the
    /// same paragraph. The current style name is saved first and restored afterwards, so the
    /// container's style does not carry over to content read after it.
    /// </summary>
    private static void ReadInlineContainer(DocumentReader reader, Paragraph paragraph, FormatBase format, DocumentObject owner)
    {
        string lastContent = reader.GetCurrentStyleName();
        BookmarkCursor field = reader.GetCurrentCursor();
        while (field.MoveToNextAttribute())
            reader.ReadFieldInstruction(field);

        ReadParagraphContent(reader, paragraph, "", format, owner);
        reader.SetCurrentStyleName(lastContent);
    }

    /// <summary>
    /// Creates an auto-numbered footnote or endnote, depending on an attribute, and copies
    /// characterFormat into it. A child carrying a marker attribute switches the note to that
    /// custom marker. That marker is then inserted as text at the start of the note's first
    /// paragraph.
    /// </summary>
    private static void ReadNote(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat)
    {
        BookmarkCursor field = reader.GetCurrentCursor();
        FootnoteType footnoteType = field.GetAttribute("", "") == "" ? FootnoteType.Endnote : FootnoteType.Footnote;

        Footnote footnote = new Footnote(reader.GetDocument());
        footnote.FootnoteType = footnoteType;
        footnote.IsAutoNumbered = true;
        footnote.CustomMarker = null;
        // The throw happens after the Footnote has been created but before anything is appended. A
        // null format therefore leaves the paragraph unchanged.
        if (characterFormat == null)
            throw new ArgumentNullException("");
        characterFormat.CopyTo(footnote.CharacterFormat);

        while (field.ReadChild(""))
        {
            string name = field.GetLocalName();
            if (name == null)
            {
                field.Skip();
            }
            else if (name == "")
            {
                string content = field.GetAttribute("", null);
                if (content != null)
                {
                    footnote.IsAutoNumbered = false;
                    footnote.CustomMarker = content;
                }
            }
            else if (name == "")
            {
                // The field-open flag is set only while the note body is read by
                // SectionReader.ApplySection.
                reader.SetIsFieldOpen(true);
                SectionReader.ApplySection(reader, "", footnote);
                DocumentReader.defaultFontName = "";
                reader.SetIsFieldOpen(false);
            }
            else
            {
                field.Skip();
            }
        }

        Paragraph firstPara = GetFirstParagraph(footnote.TextBody.ChildObjects);
        if (firstPara != null && !footnote.IsAutoNumbered)
            firstPara.InsertChildBefore(new TextRange(reader.GetDocument(), footnote.CustomMarker, characterFormat), firstPara.FirstChild);

        paragraph.AppendChild(footnote);
    }

    /// <summary>
    /// Finds the first paragraph in a collection. For a leading table it returns the first cell's
    /// first paragraph, or null when there is no row or cell. For a leading structure tag it looks
    /// one level into the tag's children. Otherwise it returns the first item, or null when that
    /// item is not a Paragraph.
    /// </summary>
    internal static Paragraph GetFirstParagraph(DocumentObjectCollection items)
    {
        if (items.Count == 0)
            return null;

        if (items.FirstItem is Table)
        {
            TableRow row = (items.FirstItem as Table).Rows.FirstItem as TableRow;
            if (row == null)
                return null;
            TableCell cell = row.Cells.FirstItem as TableCell;
            if (cell == null)
                return null;
            return cell.GetFirstParagraph();
        }

        if (!(items[0] is StructureDocumentTag))
            return items.FirstItem as Paragraph;

        if (items[0].ChildObjects.Count == 0)
            return null;
        if (items[0].ChildObjects[0] is Table)
            return (items[0].ChildObjects[0] as Table).Rows[0].Cells[0].GetFirstParagraph();
        return items[0].ChildObjects[0] as Paragraph;
    }

    /// <summary>
    /// Reads author, date and content children into a new Comment and appends it to the paragraph.
    /// The initial is the author's first character upper-cased, so an author starting with "k" gets
    /// "K".
    /// </summary>
    private static void ReadComment(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat)
    {
        if (StringHelper.HasValue(DocumentReader.defaultFontName))
        {
            // The last child is cast to TextRange and must be one. The null check covers only an
            // empty paragraph.
            TextRange rng = (TextRange)paragraph.LastChild;
            if (rng != null)
                rng.Text = string.Format("", rng.Text);
            DocumentReader.defaultFontName = "";
        }

        BookmarkCursor field = reader.GetCurrentCursor();
        Comment comment = new Comment(reader.GetDocument());
        while (field.ReadChild(""))
        {
            string type = reader.GetCurrentCursor().GetLocalName();
            if (type == null)
            {
                reader.GetCurrentCursor().Skip();
            }
            else if (type == "")
            {
                comment.Format.Author = field.ReadElementString();
                if (StringHelper.HasValue(comment.Format.Author))
                    comment.Format.Initial = comment.Format.Author.Substring(0, 1).ToUpper();
            }
            else if (type == "")
            {
                comment.Format.DateTime = ConvertHelper.ToDateTime(field.ReadElementString());
            }
            else if (type == "")
            {
                ReadChildContent(reader, field.GetLocalName(), comment);
            }
            else if (type == "")
            {
                BodyReader.ReadBody(reader, comment.Body, null);
            }
            else
            {
                reader.GetCurrentCursor().Skip();
            }
        }

        paragraph.AppendChild(comment);
    }

    /// <summary>
    /// Text without Markers.LineBreak or Markers.ParagraphBreak is returned as is. Otherwise the
    /// text is split into non-empty lines and rebuilt. Inside a table, each line is left-trimmed
    /// and prefixed with one of two separators.
    /// </summary>
    private static string JoinLines(DocumentReader reader, Paragraph paragraph, string text)
    {
        if (text.IndexOf(Markers.LineBreak) < 0 && text.IndexOf(Markers.ParagraphBreak) < 0)
            return text;

        ArrayList lines = SplitLines(text);
        text = "";
        for (int index = 0; index < lines.Count; index++)
        {
            string line = (string)lines[index];
            bool previousEndsWithSpace = index == 0 ? false : EndsWithSpace((string)lines[index - 1]);

            bool joinWithoutSeparator;
            // A blank line never joins without a separator. The first line of an empty paragraph
            // always does. Any other line does only when the previous line ends with a space.
            if (line.Trim(' ').Length <= 0)
                joinWithoutSeparator = false;
            else if (index == 0 && paragraph.ChildObjects.Count == 0)
                joinWithoutSeparator = true;
            else
                joinWithoutSeparator = previousEndsWithSpace;

            if (reader.GetIsInTable())
            {
                string separator;
                if (joinWithoutSeparator)
                    separator = "";
                else
                    separator = "";
                line = string.Format("", separator, line.TrimStart(' '));
            }

            text = string.Format("", text, line);
        }
        return text;
    }

    private static void ReadText(DocumentReader reader, Paragraph paragraph, CharacterFormat characterFormat, Style style)
    {
        string text = ReadTextContent(reader, paragraph);
        if (StringHelper.HasValue(text))
            AppendText(reader, paragraph, characterFormat, text, style);
    }

    /// <summary>
    /// Turns '\r', '\n' and '\t' into spaces and rejoins lines. It maps U+2011 and U+00AD to U+001E
    /// and U+001F. It then trims the text, collapses runs of spaces and records the trailing spaces
    /// for the next call. Text that is empty after trimming returns null.
    /// </summary>
    private static string ReadTextContent(DocumentReader reader, Paragraph paragraph)
    {
        var fieldStr = reader.GetCurrentCursor().GetValue();

        fieldStr = fieldStr.Replace('\r', ' ');
        fieldStr = fieldStr.Replace('\n', ' ');
        fieldStr = fieldStr.Replace('\t', ' ');

        fieldStr = JoinLines(reader, paragraph, fieldStr);

        fieldStr = fieldStr.Replace('\u2011', '\u001E');
        fieldStr = fieldStr.Replace('\u00AD', '\u001F');

        string trimField = fieldStr.Trim(' ');
        // True when the paragraph has no children yet. In that case no leading space is added.
        bool lastIsTextRange = paragraph.ChildObjects.Count == 0;

        if (!StringHelper.HasValue(trimField))
        {
            if (StringHelper.HasValue(fieldStr) && !lastIsTextRange)
                DocumentReader.defaultFontName = "";
            return null;
        }

        StringBuilder sb = new StringBuilder();
        // Keeps a space only when the next character is not also a space. "a   b" becomes "a b".
        // The last character is always kept, and it cannot be a space after trimming.
        for (int index = 0; index < trimField.Length; index++)
        {
            if (index == trimField.Length - 1 || trimField[index] != ' ' || trimField[index + 1] != ' ')
                sb.Append(trimField[index]);
        }

        // One space is restored in front when the raw text began with a space, or when the
        // previous read left trailing spaces. This is skipped at the start of an empty paragraph.
        if ((StartsWithSpace(fieldStr) || StringHelper.HasValue(DocumentReader.defaultFontName)) && !lastIsTextRange)
            sb.Insert(0, ' ');

        DocumentReader.defaultFontName = GetTrailingSpaces(fieldStr);
        return sb.ToString();
    }

    /// <summary>
    /// Returns as many spaces as the content ends with, so "ab  " gives two spaces.
    /// </summary>
    private static string GetTrailingSpaces(string content)
    {
        int length = content.TrimEnd(' ').Length;
        return new string(' ', content.Length - length);
    }

    /// <summary>
    /// False for any text that StringHelper.HasValue rejects, so null never reaches the indexer.
    /// </summary>
    private static bool StartsWithSpace(string text)
    {
        if (StringHelper.HasValue(text))
            return text[0] == ' ';
        return false;
    }

    /// <summary>
    /// Same guard as StartsWithSpace, applied to the final character.
    /// </summary>
    private static bool EndsWithSpace(string text)
    {
        if (StringHelper.HasValue(text))
            return text[text.Length - 1] == ' ';
        return false;
    }
}
