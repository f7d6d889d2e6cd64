/*
 * Builds paragraphs from a streamed document reader by reading text, spaces, tabs, notes, comments
 * and scripts into a Paragraph, and applies paragraph settings such as list format, line
 * numbering, drop caps, outline level, breaks and cell alignment. Text passes from ReadText, which
 * normalises whitespace, into AppendText, which either extends the last TextRange or starts a new
 * one depending on context.IsNewRun. Trailing spaces are carried between calls in the static
 * DocumentContext4.PendingSpaces. AppendSpaces, AppendTab, ReadNote and ReadComment also consume
 * or clear that value, so the order in which elements are read decides where spacing lands.
 * ApplySectionBreak carries a pending page break from one paragraph to the next through
 * context.PageBreakPending.
 */
using System;
using System.Text;
using System.Collections;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Fields;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Interface;
using WelriTec.Formatting;

internal partial class ParagraphFormatter2
{
    /// <summary>
    /// Holds the newPara argument of ApplyListFormat only while its ReadContent call runs and is
    /// reset to false afterwards; being static, it is shared by every caller.
    /// </summary>
    static bool _newPara;
    /// <summary>
    /// The private constructor keeps outside code from creating instances, since the members are
    /// used statically.
    /// </summary>
    ParagraphFormatter2()
    {
    }

    /// <summary>
    /// Reads the content first, then attaches the list to the last child of owner when a template
    /// is given and newPara is true. owner is passed by ref, so a null owner is replaced by the
    /// last section's body and the caller sees that body afterwards.
    /// </summary>
    internal static void ApplyListFormat(DocumentContext4 context, string name, ref DocumentObject owner, ListTemplate listTemplate, bool newPara)
    {
        _newPara = newPara;
        ReadContent(context, name, owner);
        _newPara = false;
        if (listTemplate == null)
            return;
        if (owner == null)
            owner = context.Document.LastSection.Body;
        // The cast runs before the newPara check, so owner's last child must be a Paragraph
        // whenever a template is supplied, even if no list is applied.
        Paragraph para = (Paragraph)owner.LastChild;
        if (!newPara)
            return;
        WelriTec.Documents.ListStyle style = listTemplate.Style;
        // The level comes from the reading context and is set before the style is applied by name;
        // the template is then marked active so later reads can tell it is in use.
        para.ListFormat.ListLevelNumber = context.ListLevel;
        para.ListFormat.ApplyStyle(style.Name);
        if (listTemplate.Name != null)
            para.ListFormat.LFOStyleName = listTemplate.Name;
        listTemplate.IsActive = true;
    }

    /// <summary>
    /// Acts only on the first paragraph of its section's body, so each section's settings are
    /// written once. The setting text is converted to an int and stored under key 2200 together
    /// with 2050. A positive start value is stored under 2180 and switches the restart mode to
    /// per-section, unless the section already numbers continuously. For example, LineNumberStart 0
    /// returns after the setting step and leaves restart unchanged.
    /// </summary>
    static private void ApplyLineNumbering(Paragraph para, BoundsBase bounds)
    {
        Section section = para.OwnerSection;
        if (section == null)
            return;
        if (para != section.Body.Paragraphs[0])
            return;
        if (SupportUtils.HasText(bounds.LineNumberSetting))
        {
            section.SectPr.SetAttr(2200, ValueConverter.ToInt(bounds.LineNumberSetting));
            section.SectPr.SetAttr(2050, true);
        }
        if (bounds.LineNumberStart <= 0)
            return;
        if (section.SectPr.LineNumberingRestart == LineNumberingRestartMode.Continuous)
            return;
        section.SectPr.SetAttr(2180, bounds.LineNumberStart);
        section.SectPr.SetAttr(2110, LineNumberingRestartMode.RestartSection);
        // Paragraph key 1130 is set to false only on the path where a start value was applied.
        para.Format.SetAttr(1130, false);
    }

    /// <summary>
    /// Only for paragraphs in right-to-left table cells: remaps the pair of cell vertical alignment
    /// and paragraph horizontal alignment. For example, Bottom with Left becomes Top with Left, Top
    /// with Left becomes Top with Right, and Middle with Right becomes Bottom with Center. Pairs
    /// not listed, such as Middle with Center or a justified paragraph, are left unchanged.
    /// </summary>
    static private void ApplyParagraphStyle(Paragraph para)
    {
        // Captured before any change so every branch tests the original alignment rather than one
        // already rewritten.
        HorizontalAlignment alignment = para.Format.HorizontalAlignment;
        if (!para.IsInCell)
            return;
        // IsInCell is taken to mean the owning text body is a TableCell; the cast throws
        // otherwise.
        TableCell cell = (TableCell)para.OwnerTextBody;
        TextDirection direction = cell.CellFormat.TextDirection;
        VerticalAlignment verticalAlignment = cell.CellFormat.VerticalAlignment;
        if (direction != TextDirection.RightToLeft)
            return;
        switch (verticalAlignment)
        {
            case VerticalAlignment.Bottom:
                {
                    if (alignment == HorizontalAlignment.Left)
                    {
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    }
                    else if (alignment == HorizontalAlignment.Right)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Left;
                    }
                    else if (alignment == HorizontalAlignment.Center)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Left;
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                    }
                    break;
                }
            case VerticalAlignment.Top:
                {
                    if (alignment == HorizontalAlignment.Left)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Right;
                    }
                    else if (alignment == HorizontalAlignment.Right)
                    {
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    }
                    else if (alignment == HorizontalAlignment.Center)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Right;
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
                    }
                    break;
                }
            case VerticalAlignment.Middle:
                {
                    if (alignment == HorizontalAlignment.Left)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
                    }
                    else if (alignment == HorizontalAlignment.Right)
                    {
                        para.Format.HorizontalAlignment = HorizontalAlignment.Center;
                        cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Adds a clone of every tab in tabs to tabs1 with its justification set to Clear, leaving the
    /// source tabs unchanged; does nothing when either collection is null.
    /// </summary>
    static private void SplitTabs(TabCollection tabs, TabCollection tabs1)
    {
        if (tabs != null)
        {
            if (tabs1 != null)
            {
                for (int i = 0; i < tabs.Count; i++)
                {
                    Tab tab = tabs[i].Clone();
                    tab.Justification = TabJustification.Clear;
                    tabs1.Add(tab);
                }
            }
        }
    }

    /// <summary>
    /// Runs only when the paragraph format has key 1450, the paragraph has children and bounds is
    /// given. It inserts a clone of the paragraph before it and moves the first length characters
    /// of its text ranges into that clone. Length is DropCapLength when above 1, otherwise 1, or
    /// the first regex match's length for whole words. If nothing is left in the original paragraph
    /// it is removed; otherwise key 1450 is removed from it.
    /// </summary>
    static private void ApplyDropCap(Paragraph para, BoundsBase bounds)
    {
        if (!para.Format.HasKey(1450))
            return;
        if (para.ChildObjects.Count == 0)
            return;
        if (bounds == null)
            return;
        Paragraph dropCapPara = (Paragraph)para.Clone();
        para.Owner.InsertChildBefore(dropCapPara, para);
        int length = bounds.DropCapLength > 1 ? bounds.DropCapLength : 1;
        if (bounds.DropCapWholeWord)
            length = Regex.Matches(para.Text, BookmarkStart.b("", 12))[0].Length;
        int index = 0;
        // Non-text children are skipped and stay in the original paragraph. For example, length 3
        // with ranges "ab" and "cdef" moves "ab" whole, then splits "c" off and leaves "def".
        while (index < para.ChildObjects.Count && length > 0)
        {
            if (!(para.ChildObjects[index] is TextRange))
            {
                index++;
                continue;
            }
            TextRange textRange = (TextRange)para.ChildObjects[index];
            TextRange dropCapRange = (TextRange)textRange.Clone();
            // A range longer than the remaining count is split: its head goes to the drop cap
            // clone, the tail stays, and the count drops to zero.
            if (length < textRange.Text.Length)
            {
                dropCapRange.Text = dropCapRange.Text.Substring(0, length);
                textRange.Text = textRange.Text.Substring(length);
                length = 0;
                index++;
            }
            else
            {
                // The index is not advanced here, because removing the range shifts the next child
                // into the same position; an exact fit leaves length at 0 and ends the loop.
                textRange.RemoveSelf();
                length -= textRange.Text.Length;
            }
            dropCapPara.ChildObjects.Add(dropCapRange);
        }
        // The drop cap paragraph gets an exact height rule and square wrapping under keys 1440 and
        // 1340.
        dropCapPara.Format.SetAttr(1440, RowHeightRule.Exact);
        dropCapPara.Format.SetAttr(1340, WrapMode.Square);
        if (!para.HasChildElements)
        {
            para.RemoveSelf();
            return;
        }
        para.Format.RemoveKey(1450);
    }

    /// <summary>
    /// Stores the attribute's value minus one under key 1280, so an input of 1 is stored as 0;
    /// without the attribute the value 9 is stored. In the default unchecked context, an input of 0
    /// becomes 255 through the byte cast.
    /// </summary>
    static private void ApplyOutlineLevel(DocumentContext4 context, Paragraph para)
    {
        DocumentStreamReader reader = context.Reader;
        // The reader may sit on an attribute, so it is moved back to the element before the
        // attribute is looked up.
        reader.MoveToElement();
        string level = reader.GetAttribute(BookmarkStart.b("", 7), null);
        if (SupportUtils.HasText(level))
        {
            para.Format.SetAttr(1280, (byte)(ValueConverter.ToInt(level) - 1));
            return;
        }
        para.Format.SetAttr(1280, (byte)9);
    }

    static private void ReadAttribute(DocumentContext4 context)
    {
        context.ReadAttribute(context.Reader);
    }

    /// <summary>
    /// Builds a ShapeObject whose ScriptText joins every content value read inside the element
    /// through a format pattern; string.Format renders the initial null ScriptText as empty. The
    /// shape gets key 952 set to true and is added to the paragraph.
    /// </summary>
    static private void InsertScript(DocumentContext4 context, Paragraph para)
    {
        DocumentStreamReader reader = context.Reader;
        ShapeObject shape = new ShapeObject(context.Document);
        shape.ScriptType = BookmarkStart.b("", 16);
        while (reader.ReadWithin(BookmarkStart.b("", 16), Attributes3.Content))
        {
            shape.ScriptText = string.Format(BookmarkStart.b("", 16), shape.ScriptText, reader.ReadValue());
        }
        shape.ShapePr.SetAttr(952, true);
        para.AddChild(shape);
    }

    /// <summary>
    /// Walks child elements, passing the recognised names to ReadTextElement and calling Skip for
    /// all others, including nodes with a null name, so the reader always moves past elements it
    /// does not handle.
    /// </summary>
    static private void ReadTextChildren(DocumentContext4 context, Paragraph para, CharacterFormat format, WelriTec.Documents.Style style)
    {
        DocumentStreamReader reader = context.Reader;
        while (reader.ReadChildElement(BookmarkStart.b("", 2)))
        {
            string name = context.Reader.LocalName;
            if (name == null)
            {
                context.Reader.Skip();
            }
            else if (name == BookmarkStart.b("", 2))
            {
                ReadTextElement(context, para, BookmarkStart.b("", 2), format, style);
            }
            else if (name == BookmarkStart.b("", 2))
            {
                ReadTextElement(context, para, BookmarkStart.b("", 2), format, style);
            }
            else
            {
                context.Reader.Skip();
            }
        }
    }

    static private void ReadTextElement(DocumentContext4 context, Paragraph para, string elementName, CharacterFormat format, WelriTec.Documents.Style style)
    {
        DocumentStreamReader reader = context.Reader;
        // Only content nodes whose LocalName is empty are passed on as text; other nodes inside
        // the element are read past without effect.
        while (reader.ReadWithin(elementName, Attributes3.Content))
        {
            string name = reader.LocalName;
            if (name != null && name == "")
                AppendTextNode(context, para, format, style);
        }
    }

    /// <summary>
    /// When the paragraph already has children and no new run was requested, the text is merged
    /// into the last TextRange and the format and style arguments are not used. Otherwise a new
    /// TextRange is created and IsNewRun is cleared, so later text merges into it. For example,
    /// "Hello" starts a range and a following " world" extends it.
    /// </summary>
    static private void AppendText(DocumentContext4 context, Paragraph para, CharacterFormat format, string text, WelriTec.Documents.Style style)
    {
        if (!context.IsNewRun && para.ChildObjects.Count != 0)
        {
            if (para.ChildObjects[para.ChildObjects.Count - 1] is TextRange)
            {
                TextRange lastRange = (TextRange)para.ChildObjects[para.ChildObjects.Count - 1];
                lastRange.Text = string.Format(BookmarkStart.b("", 1), lastRange.Text, text);
            }
            return;
        }
        TextRange textRange = new TextRange(context.Document, text, format);
        if (style != null)
            textRange.CharacterFormat.CharStyleName = style.Name;
        para.ChildObjects.Add(textRange);
        context.IsNewRun = false;
    }

    /// <summary>
    /// Applies a page break carried over from the previous paragraph as key 1060, then records this
    /// paragraph's PageBreakAfter for the next call; null bounds clears the pending state. A
    /// ColumnBreakBefore break is added unless this is the document's first paragraph and still
    /// empty. AddChild appends it after any children already present.
    /// </summary>
    internal static void ApplySectionBreak(DocumentContext4 context, Paragraph para, BoundsBase bounds)
    {
        if (context.PageBreakPending)
        {
            para.Format.SetAttr(1060, true);
            context.PageBreakPending = false;
        }
        context.PageBreakPending = bounds != null && bounds.PageBreakAfter;
        if (bounds == null || !bounds.ColumnBreakBefore)
            return;
        bool isFirstParagraph = false;
        if (para.Document.Sections.Count > 0 && para.Document.Sections[0].Paragraphs.Count > 0)
            isFirstParagraph = para.Document.Sections[0].Paragraphs[0] == para;
        if (!isFirstParagraph || para.ChildObjects.Count > 0)
        {
            WelriTec.Break columnBreak = new WelriTec.Break(context.Document, BreakType.ColumnBreak);
            para.AddChild(columnBreak);
        }
    }

    /// <summary>
    /// Appends a column break only when bounds asks for one after the paragraph; with null bounds
    /// nothing happens.
    /// </summary>
    internal static void InsertColumnBreak(DocumentContext4 context, Paragraph para, BoundsBase bounds)
    {
        if (bounds == null || !bounds.ColumnBreakAfter)
            return;
        WelriTec.Break columnBreak = new WelriTec.Break(context.Document, BreakType.ColumnBreak);
        para.AddChild(columnBreak);
    }

    static ArrayList SplitText(string text)
    {
        // Splits at CR and LF separately, so "a\r\nb" gives three pieces "a", "" and "b"; only
        // pieces for which SupportUtils.HasText is true are kept.
        string[] textArray = text.Split(new char[] { '\r', '\n' });
        ArrayList arrayList = new ArrayList();
        for (int i = 0; i < textArray.Length; i++)
        {
            if (SupportUtils.HasText(textArray[i]))
                arrayList.Add(textArray[i]);
        }
        return arrayList;
    }

    /// <summary>
    /// Starts from a single Markers.Space and replaces it with that many spaces when the matching
    /// attribute gives a count, for example 3 gives three spaces. Pending spaces from earlier text
    /// are merged into this text through a format pattern and cleared, so they are not added again
    /// before the next text.
    /// </summary>
    static private void AppendSpaces(DocumentContext4 context, Paragraph para, CharacterFormat format, WelriTec.Documents.Style style)
    {
        DocumentStreamReader reader = context.Reader;
        string text = Markers.Space;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.LocalName;
            if (name != null && name == BookmarkStart.b("", 19))
                text = new string(' ', reader.ReadIntValue());
        }
        if (SupportUtils.HasText(DocumentContext4.PendingSpaces))
        {
            text = string.Format(BookmarkStart.b("", 19), text);
            DocumentContext4.PendingSpaces = "";
        }
        AppendText(context, para, format, text, style);
    }

    /// <summary>
    /// Appends a tab and handles pending spaces the same way as AppendSpaces. It then advances the
    /// reader through the attributes, stopping at the first one whose name matches.
    /// </summary>
    static private void AppendTab(DocumentContext4 context, Paragraph para, CharacterFormat format, WelriTec.Documents.Style style)
    {
        string text = Markers.Tab;
        if (SupportUtils.HasText(DocumentContext4.PendingSpaces))
        {
            text = string.Format(BookmarkStart.b("", 11), text);
            DocumentContext4.PendingSpaces = "";
        }
        AppendText(context, para, format, text, style);
        DocumentStreamReader reader = context.Reader;
        while (reader.MoveToNextAttribute())
        {
            string name = reader.LocalName;
            if (name != null && name == BookmarkStart.b("", 11))
                return;
        }
    }

    /// <summary>
    /// Each attribute may change the context, for example its current style, before the run is
    /// read. The saved style name is restored afterwards, so a span's style does not carry over to
    /// the elements after it.
    /// </summary>
    static private void ReadSpan(DocumentContext4 context, Paragraph para, BoundsBase bounds, DocumentObject owner)
    {
        string styleName = context.CurrentStyleName;
        DocumentStreamReader reader = context.Reader;
        while (reader.MoveToNextAttribute())
        {
            context.ReadAttribute(reader);
        }
        ReadRunContent(context, para, BookmarkStart.b("", 0), bounds, owner);
        context.CurrentStyleName = styleName;
    }

    static private void ReadNote(DocumentContext4 context, Paragraph para, CharacterFormat format)
    {
        DocumentStreamReader reader = context.Reader;
        // An attribute compared against a fixed value decides between endnote and footnote; the
        // note starts auto-numbered with no custom marker.
        bool isEndnote = reader.GetAttribute(BookmarkStart.b("", 11), BookmarkStart.b("", 11)) == BookmarkStart.b("", 11);
        Footnote note = new Footnote(context.Document);
        note.FootnoteType = isEndnote ? FootnoteType.Endnote : FootnoteType.Footnote;
        note.IsAutoNumbered = true;
        note.CustomMarker = null;
        // Throws only after the note is created, because the format is copied into the note's
        // character format next.
        if (format == null)
            throw new ArgumentNullException(BookmarkStart.b("", 11));
        format.CopyTo(note.CharacterFormat);
        while (reader.ReadChildElement(BookmarkStart.b("", 11)))
        {
            string name = reader.LocalName;
            if (name == null)
            {
                reader.Skip();
            }
            else if (name == BookmarkStart.b("", 11))
            {
                // A marker attribute switches the note to a custom marker.
                string marker = reader.GetAttribute(BookmarkStart.b("", 11), null);
                if (marker != null)
                {
                    note.IsAutoNumbered = false;
                    note.CustomMarker = marker;
                }
            }
            else if (name == BookmarkStart.b("", 11))
            {
                // IsInNote is true only while the body is wrapped, and PendingSpaces is cleared so
                // spaces trailing the note's text do not carry into the host paragraph.
                context.IsInNote = true;
                SectionLayoutHelper.WrapWithBookmarks(context, BookmarkStart.b("", 11), note);
                DocumentContext4.PendingSpaces = "";
                context.IsInNote = false;
            }
            else
            {
                reader.Skip();
            }
        }
        Paragraph firstPara = FindFirstParagraph(note.TextBody.ChildObjects);
        if (firstPara != null)
        {
            // Auto-numbered notes get no marker text, while a custom marker is inserted as a
            // TextRange at the start of the note's first paragraph.
            if (note.IsAutoNumbered)
                new DelimiterSets();
            else
                firstPara.InsertChildBefore(new TextRange(context.Document, note.CustomMarker, format), firstPara.FirstChild);
        }
        para.AddChild(note);
    }

    /// <summary>
    /// Returns the first paragraph of a body. A leading Table yields the first paragraph of its
    /// first cell in its first row, or null when the row or cell is missing. A leading
    /// StructureDocumentTag is searched one level down the same way. Any other first child yields
    /// itself if it is a Paragraph, else null; an empty collection gives null.
    /// </summary>
    internal static Paragraph FindFirstParagraph(DocumentObjectCollection childObjects)
    {
        if (childObjects.Count == 0)
            return null;
        if (childObjects.FirstItem is Table)
        {
            TableRow row = (childObjects.FirstItem as Table).Rows.FirstItem as TableRow;
            if (row == null)
                return null;
            TableCell cell = row.Cells.FirstItem as TableCell;
            if (cell == null)
                return null;
            return cell.GetFirstParagraph();
        }
        if (childObjects[0] is StructureDocumentTag)
        {
            if (childObjects[0].ChildObjects.Count == 0)
                return null;
            if (childObjects[0].ChildObjects[0] is Table)
                return (childObjects[0].ChildObjects[0] as Table).Rows[0].Cells[0].GetFirstParagraph();
            return childObjects[0].ChildObjects[0] as Paragraph;
        }
        return childObjects.FirstItem as Paragraph;
    }

    static private void ReadComment(DocumentContext4 context, Paragraph para, CharacterFormat format)
    {
        // Pending spaces are added to the paragraph's last text range before the comment is
        // placed, and then cleared. The cast expects the last child to be a TextRange.
        if (SupportUtils.HasText(DocumentContext4.PendingSpaces))
        {
            TextRange lastRange = (TextRange)para.LastChild;
            if (lastRange != null)
                lastRange.Text = string.Format(BookmarkStart.b("", 13), lastRange.Text);
            DocumentContext4.PendingSpaces = "";
        }
        DocumentStreamReader reader = context.Reader;
        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(context.Document);
        while (reader.ReadChildElement(BookmarkStart.b("", 13)))
        {
            string name = context.Reader.LocalName;
            if (name == null)
            {
                context.Reader.Skip();
            }
            else if (name == BookmarkStart.b("", 13))
            {
                comment.Format.Author = reader.ReadElementText();
                // The initial is the author's first character in upper case, so "writer" gives
                // "W"; an author without text leaves Initial unset.
                if (SupportUtils.HasText(comment.Format.Author))
                    comment.Format.Initial = comment.Format.Author.Substring(0, 1).ToUpper();
            }
            else if (name == BookmarkStart.b("", 13))
            {
                comment.Format.DateTime = ValueConverter.ToDateTime(reader.ReadElementText());
            }
            else if (name == BookmarkStart.b("", 13))
            {
                // The comment itself is passed as owner, so the content read here goes into the
                // comment rather than the paragraph.
                ReadContent(context, reader.LocalName, comment);
            }
            else if (name == BookmarkStart.b("", 13))
            {
                ListStyleApplier.EnsureListStyle(context, comment.Body, null);
            }
            else
            {
                context.Reader.Skip();
            }
        }
        // The comment is added only after all its child elements are read.
        para.AddChild(comment);
    }

    static private string JoinLines(DocumentContext4 context, Paragraph para, string text)
    {
        // Text without either separator marker is returned unchanged; otherwise it is split into
        // lines and rebuilt.
        if (text.IndexOf(Markers.LineSeparator) < 0 && text.IndexOf(Markers.ParagraphSeparator) < 0)
            return text;
        ArrayList lines = SplitText(text);
        text = "";
        for (int i = 0; i < lines.Count; i++)
        {
            string line = (string)lines[i];
            bool previousEndsWithSpace = i == 0 ? false : IsLastSpace((string)lines[i - 1]);
            bool noPrefix;
            // noPrefix decides whether a line is joined without a prefix. A blank line always gets
            // one. The first line of an empty paragraph never does. Any later line skips it only
            // when the previous line ends with a space, and the first line of a non-empty
            // paragraph gets one.
            if (line.Trim(' ').Length <= 0)
                noPrefix = false;
            else if (i != 0)
                noPrefix = previousEndsWithSpace;
            else if (para.ChildObjects.Count == 0)
                noPrefix = true;
            else
                noPrefix = previousEndsWithSpace;
            // The prefix and leading-space trimming apply only when a new run is expected;
            // otherwise lines are joined exactly as split.
            if (context.IsNewRun)
            {
                string prefix = noPrefix ? "" : BookmarkStart.b("", 4);
                line = string.Format(BookmarkStart.b("", 4), prefix, line.TrimStart(' '));
            }
            text = string.Format(BookmarkStart.b("", 4), text, line);
        }
        return text;
    }

    static private void AppendTextNode(DocumentContext4 context, Paragraph para, CharacterFormat format, WelriTec.Documents.Style style)
    {
        // ReadText returns null for whitespace-only input, so such nodes add nothing here and only
        // update PendingSpaces.
        string text = ReadText(context, para);
        if (SupportUtils.HasText(text))
            AppendText(context, para, format, text, style);
    }

    static private string ReadText(DocumentContext4 context, Paragraph para)
    {
        string text = context.Reader.ReadValue();
        // CR, LF and tab become spaces before line joining.
        text = text.Replace('\r', ' ');
        text = text.Replace('\n', ' ');
        text = text.Replace('\t', ' ');
        text = JoinLines(context, para, text);
        // The hyphen character in this literal and the soft hyphen U+00AD are mapped to the
        // control characters U+001E and U+001F.
        text = text.Replace('‑', '\u001E');
        text = text.Replace('\u00AD', '\u001F');
        string trimmed = text.Trim(' ');
        bool isEmptyPara = para.ChildObjects.Count == 0;
        if (!SupportUtils.HasText(trimmed))
        {
            // Whitespace-only text inside a paragraph that already has content sets PendingSpaces,
            // so that spacing can be added before later text.
            if (SupportUtils.HasText(text) && !isEmptyPara)
                DocumentContext4.PendingSpaces = BookmarkStart.b("", 0);
            return null;
        }
        StringBuilder builder = new StringBuilder();
        for (int i = 0; i < trimmed.Length; i++)
        {
            // Keeps only the last space of each run of spaces, so "x   y" becomes "x y".
            if (i != trimmed.Length - 1 && trimmed[i] == ' ' && trimmed[i + 1] == ' ')
                continue;
            builder.Append(trimmed[i]);
        }
        // Re-adds a single leading space when the raw text began with a space or spaces are
        // pending, but never at the start of an empty paragraph. For example, " x" read after
        // other content yields " x".
        if ((IsLeadingSpaces(text) || SupportUtils.HasText(DocumentContext4.PendingSpaces)) && !isEmptyPara)
            builder.Insert(0, ' ');
        // Trailing spaces are held back for the next text instead of being stored now. For
        // example, "ab  " stores two spaces.
        DocumentContext4.PendingSpaces = GetTrailingSpaces(text);
        return builder.ToString();
    }

    /// <summary>
    /// Counts the spaces TrimEnd removes and returns that many, so "ab  " gives two spaces and a
    /// string of only spaces is returned whole.
    /// </summary>
    static string GetTrailingSpaces(string strText)
    {
        int length = strText.TrimEnd(' ').Length;
        return new string(' ', strText.Length - length);
    }

    /// <summary>
    /// True only when the string has text and its first character is a space.
    /// </summary>
    static bool IsLeadingSpaces(string strText)
    {
        if (SupportUtils.HasText(strText))
        {
            return (strText[0] == ' ');
        }
        return false;
    }

    /// <summary>
    /// True only when the string has text and its last character is a space.
    /// </summary>
    static bool IsLastSpace(string strText)
    {
        if (SupportUtils.HasText(strText))
        {
            return (strText[strText.Length - 1] == ' ');
        }
        return false;
    }
}
