/*
 * Builds paragraph content while an RtfDocumentReader walks its token stream. Reader methods
 * dispatch on element names, collect text, spaces, symbols, footnotes, comments and scripts, and
 * append the resulting runs and objects to a target Paragraph. Whitespace across consecutive text
 * tokens is carried in the static RtfDocumentReader.DefaultFontName: ReadText fills it with a
 * token's trailing spaces, and later readers consume it to prepend a space or a formatted prefix,
 * then reset it to empty. Other helpers adjust paragraph and section formatting afterwards: line
 * numbering, right-to-left cell alignment, drop caps, column and page breaks, and list styles.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters;
using WelriTec.Fields;
using WelriTec.Formatting;

internal partial class ParagraphWriter
{
    /// <summary>
    /// Holds the list-import flag given to ApplyListFormatting; it is set just before
    /// ReadDestination and set back to false as soon as that call returns.
    /// </summary>
    private static bool isListImport;

    /// <summary>
    /// Every member is static, so the private constructor keeps the class from being instantiated
    /// outside itself.
    /// </summary>
    private ParagraphWriter()
    {
    }

    #region Methods

    // Internal Methods

    internal static void ApplyListFormatting(RtfDocumentReader A_0, string A_1, ref DocumentObject A_2, INamedStyleList A_3, bool A_4)
    {
        // ReadDestination receives A_2 without ref, so it cannot replace the caller's reference;
        // the null fallback below still sees the original value.
        isListImport = A_4;
        ReadDestination(A_0, A_1, A_2);
        isListImport = false;

        // With no style list, nothing is applied after reading.
        if (A_3 == null)
            return;

        // A null target falls back to the body of the document's last section, and the caller's
        // ref variable is updated to it.
        if (A_2 == null)
            A_2 = A_0.TargetDocument().LastSection.Body;
        // The last child must be a Paragraph, otherwise this cast throws InvalidCastException.
        Paragraph para = (Paragraph)A_2.LastChild;
        if (A_4)
        {
            ListStyle list = A_3.GetListStyle();
            para.ListFormat.ListLevelNumber = A_0.LastParagraphIndex();
            para.ListFormat.ApplyStyle(list.Name);

            // The override name is set only when one exists; the style list is then marked as
            // applied.
            if (A_3.GetOverrideName() != null)
                para.ListFormat.LFOStyleName = A_3.GetOverrideName();
            A_3.SetApplied(true);
        }
    }

    // Private Methods

    private static void ApplyLineNumbering(Paragraph A_0, BreakRecord A_1)
    {
        // Only a paragraph that belongs to a section and is the first paragraph of that section's
        // body writes line numbering into the section.
        if (A_0.OwnerSection() == null)
            return;
        if (A_0 != A_0.OwnerSection().Body.Paragraphs[0])
            return;

        // A non-empty start value is parsed from float text to an int and stored as attribute
        // 2200, with attribute 2050 set true.
        if (CommonHelper.IsNotNullOrEmpty(A_1.GetLineNumberStart()))
        {
            A_0.OwnerSection().SectPr.SetAttr(2200, InvariantConverter.ParseIntFromFloat(A_1.GetLineNumberStart()));
            A_0.OwnerSection().SectPr.SetAttr(2050, true);
        }

        // A step of zero or less stops here; a section already in Continuous restart mode also
        // keeps its mode, so it is never switched to RestartSection.
        if (A_1.GetLineNumberStep() <= 0)
            return;
        if (A_0.OwnerSection().SectPr.GetLineNumberingRestartMode() == LineNumberingRestartMode.Continuous)
            return;

        A_0.OwnerSection().SectPr.SetAttr(2180, A_1.GetLineNumberStep());
        A_0.OwnerSection().SectPr.SetAttr(2110, LineNumberingRestartMode.RestartSection);
        // Attribute 1130 on the paragraph is cleared only when the step and restart mode were
        // written.
        A_0.Format.SetAttr(1130, false);
    }

    private static void AdjustCellAlignment(Paragraph A_0)
    {
        // Alignment is read before the cell check; only paragraphs in a cell whose text direction
        // is RightToLeft are changed.
        HorizontalAlignment alignment = A_0.Format.HorizontalAlignment;
        if (!A_0.IsInCell)
            return;

        TableCell cell = (TableCell)A_0.OwnerTextBody;
        TextDirection direction = cell.CellFormat.TextDirection;
        VerticalAlignment vAlign = cell.CellFormat.VerticalAlignment;
        if (direction != TextDirection.RightToLeft)
            return;

        // Bottom: Left moves the cell to Top, Right becomes Left, Center becomes Left with Middle.
        // These cell changes apply to the whole cell, not just this paragraph.
        if (vAlign == VerticalAlignment.Bottom)
        {
            if (alignment == HorizontalAlignment.Left)
            {
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Left;
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Left;
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
            }
        }
        else if (vAlign == VerticalAlignment.Top)
        {
            // Top: Left becomes Right, Right moves the cell to Bottom, Center becomes Right with
            // Middle.
            if (alignment == HorizontalAlignment.Left)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Right;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            }
            else if (alignment == HorizontalAlignment.Center)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Right;
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Middle;
            }
        }
        else if (vAlign == VerticalAlignment.Middle)
        {
            // Middle: Left becomes Center with Top, Right becomes Center with Bottom; Middle with
            // Center, and any Justify alignment, are left unchanged.
            if (alignment == HorizontalAlignment.Left)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Center;
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Top;
            }
            else if (alignment == HorizontalAlignment.Right)
            {
                A_0.Format.HorizontalAlignment = HorizontalAlignment.Center;
                cell.CellFormat.VerticalAlignment = VerticalAlignment.Bottom;
            }
        }
    }

    private static void CopyClearedTabs(TabCollection A_0, TabCollection A_1)
    {
        // Either collection being null makes this a no-op; otherwise A_1 gains one Clear tab,
        // obtained from CloneTab, for each tab in A_0.
        if (A_0 == null || A_1 == null)
            return;

        for (int i = 0; i < A_0.Count; i++)
        {
            Tab tab = A_0[i].CloneTab();
            tab.Justification = TabJustification.Clear;
            A_1.AddTab(tab);
        }
    }

    private static void ApplyDropCap(Paragraph A_0, BreakRecord A_1)
    {
        // Runs only when attribute 1450 is set, the paragraph has children and a break record
        // exists.
        if (!A_0.Format.HasAttr(1450))
            return;
        if (A_0.ChildObjects.Count == 0)
            return;
        if (A_1 == null)
            return;

        // The clone is placed before the original and receives the leading characters moved out of
        // it.
        Paragraph dropCaps = (Paragraph)A_0.Clone();
        A_0.Owner.InsertBefore(dropCaps, A_0);

        // The count defaults to 1, uses the record's count when above 1, and in pattern mode uses
        // the first regex match's length; indexing [0] throws when nothing matches.
        int charNum = 1;
        if (A_1.GetDropCapCount() > 1)
            charNum = A_1.GetDropCapCount();
        if (A_1.IsDropCapByPattern())
        {
            Match m = Regex.Matches(A_0.Text, BookmarkStart.DecodeString("", 15))[0];
            charNum = m.Length;
        }

        // Example with count 3 and runs "Ab", "cdef": "Ab" is not longer than 3, so it is removed
        // whole and its clone added, leaving 1; index stays 0 because removal shifts "cdef" down;
        // then "c" moves and "def" remains. Non-text children are skipped.
        int index = 0;
        while (index < A_0.ChildObjects.Count && charNum > 0)
        {
            TextRange tr = A_0.ChildObjects[index] as TextRange;
            if (tr == null)
            {
                index++;
                continue;
            }

            TextRange range = (TextRange)tr.Clone();
            if (charNum < tr.Text.Length)
            {
                range.Text = range.Text.Substring(0, charNum);
                tr.Text = tr.Text.Substring(charNum);
                charNum = 0;
                index++;
            }
            else
            {
                tr.RemoveSelf();
                charNum -= tr.Text.Length;
            }
            dropCaps.ChildObjects.Add(range);
        }

        // The drop-cap paragraph gets attribute 1440 set to DropCapPosition.Normal and attribute
        // 1340 set to WrapMode.Square.
        dropCaps.Format.SetAttr(1440, DropCapPosition.Normal);
        dropCaps.Format.SetAttr(1340, WrapMode.Square);

        // If every child moved, the emptied original is removed; otherwise attribute 1450 is
        // removed so the remaining text no longer carries it.
        if (!A_0.HasChildElements)
            A_0.RemoveSelf();
        else
            A_0.Format.RemoveAttr(1450);
    }

    private static void ReadOutlineLevel(RtfDocumentReader A_0, Paragraph A_1)
    {
        NodeCursor token = A_0.CurrentToken();
        token.MoveToContent();
        // One is subtracted from the parsed value, so "2" stores 1; "0" gives -1, which wraps to
        // 255 in the default unchecked context. A missing or empty value stores 9.
        string str = token.GetAttribute(BookmarkStart.DecodeString("", 7), null);
        if (CommonHelper.IsNotNullOrEmpty(str))
            A_1.Format.SetAttr(1280, (byte)(InvariantConverter.ParseIntFromFloat(str) - 1));
        else
            A_1.Format.SetAttr(1280, (byte)0x9);
    }

    private static void SkipToken(RtfDocumentReader A_0)
    {
        // Consumes the current token by reading its named value and discarding the result.
        A_0.ReadNamedValue(A_0.CurrentToken());
    }

    private static void ReadScript(RtfDocumentReader A_0, Paragraph A_1)
    {
        NodeCursor token = A_0.CurrentToken();
        ShapeObject shp = new ShapeObject(A_0.TargetDocument());
        shp.ScriptType = BookmarkStart.DecodeString("", 18);
        // Each matching child's text is appended to ScriptText through a format string; attribute
        // 952 is then set and the shape joins the paragraph.
        while (token.ReadToElement(BookmarkStart.DecodeString("", 18), XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            shp.ScriptText = string.Format(BookmarkStart.DecodeString("", 18), shp.ScriptText, token.ReadString());
        }
        shp.ShapePr.SetAttr(952, true);
        A_1.AppendChild(shp);
    }

    private static void ReadRunGroup(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        string token;
        NodeCursor tk = A_0.CurrentToken();
        // Unnamed tokens and names that match neither comparison are skipped; matching names read
        // runs up to the given element.
        while (tk.ReadWithin(BookmarkStart.DecodeString("", 18)))
        {
            token = A_0.CurrentToken().GetElementName();

            if (token == null)
            {
                A_0.CurrentToken().Skip();
                continue;
            }
            if (token == BookmarkStart.DecodeString("", 18))
            {
                ReadRunsUntil(A_0, A_1, BookmarkStart.DecodeString("", 18), A_2, A_3);
                continue;
            }
            if (token == BookmarkStart.DecodeString("", 18))
            {
                ReadRunsUntil(A_0, A_1, BookmarkStart.DecodeString("", 18), A_2, A_3);
                continue;
            }
            A_0.CurrentToken().Skip();
        }
    }

    private static void ReadRunsUntil(RtfDocumentReader A_0, Paragraph A_1, string A_2, CharacterFormat A_3, Style A_4)
    {
        string token;
        NodeCursor tk = A_0.CurrentToken();
        // Null element names are ignored; only tokens whose name is the empty string produce text
        // runs.
        while (tk.ReadToElement(A_2, XmlDocumentTextHandling.TextAndSignificantAndIgnorable))
        {
            token = tk.GetElementName();

            if (token == null)
                continue;

            if (token == "")
                ReadTextRuns(A_0, A_1, A_3, A_4);
        }
    }

    private static void AppendText(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2, string A_3, Style A_4)
    {
        TextRange range;
        // With no pending break and an existing last child, the text is merged into that child
        // when it is a TextRange, and no run is added.
        if (!A_0.IsPendingBreak() && A_1.ChildObjects.Count != 0)
        {
            TextRange last = A_1.ChildObjects[A_1.ChildObjects.Count - 1] as TextRange;
            if (last != null)
                last.Text = string.Format(BookmarkStart.DecodeString("", 19), last.Text, A_3);
            return;
        }

        // A new run uses the given character format and, when a style is supplied, its name; only
        // this path clears the pending-break flag.
        range = new TextRange(A_0.TargetDocument(), A_3, A_2);
        if (A_4 != null)
            range.CharacterFormat.CharStyleName = A_4.Name;
        A_1.ChildObjects.Add(range);
        A_0.IsPendingBreak(false);
    }

    internal static void ApplyColumnBreak(RtfDocumentReader A_0, Paragraph A_1, BreakRecord A_2)
    {
        // A table state left from the previous paragraph sets attribute 1060 on this one and is
        // cleared; it is then reset from the record, false when the record is null.
        if (A_0.IsInTable())
        {
            A_1.Format.SetAttr(1060, true);
            A_0.IsInTable(false);
        }
        A_0.IsInTable(A_2 != null && A_2.IsInTable());
        if (A_2 == null || !A_2.HasColumnBreak())
            return;

        // The document's very first paragraph gets a column break only when it already has
        // content.
        bool isFirst = false;
        if (A_1.Document.Sections.Count > 0 && A_1.Document.Sections[0].Paragraphs.Count > 0)
            isFirst = A_1.Document.Sections[0].Paragraphs[0] == A_1;

        if (!isFirst || A_1.ChildObjects.Count > 0)
        {
            Break brk1 = new Break(A_0.TargetDocument(), BreakType.ColumnBreak);
            A_1.AppendChild(brk1);
        }
    }

    internal static void ApplyPageBreak(RtfDocumentReader A_0, Paragraph A_1, BreakRecord A_2)
    {
        // A null record, or one without a page break, appends nothing.
        if (A_2 != null)
        {
            if (A_2.HasPageBreak())
            {
                Break brk1 = new Break(A_0.TargetDocument(), BreakType.ColumnBreak);
                A_1.AppendChild(brk1);
            }
        }
    }

    private static ArrayList SplitLines(string A_0)
    {
        // CR and LF are separate separators, so "a\r\nb" splits into "a", "", "b"; empty pieces
        // are dropped, giving "a", "b". Pieces made only of spaces are kept.
        char[] separator = { '\r', '\n' };
        string[] split = A_0.Split(separator);

        ArrayList ret = new ArrayList();
        for (int i = 0; i < split.Length; i++)
        {
            if (!(CommonHelper.IsNotNullOrEmpty(split[i])))
                continue;
            ret.Add(split[i]);
        }

        return ret;
    }

    private static void ReadSpaces(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        // Starts from the shared space text; each matching child replaces it with that many
        // spaces, so the last one read wins.
        NodeCursor privirel = A_0.CurrentToken();
        string strImage = TextConstants.SpaceText;
        string name;
        while (privirel.Read())
        {
            name = privirel.GetElementName();

            if (name == null)
                continue;

            if (name == BookmarkStart.DecodeString("", 17))
                strImage = new string(' ', privirel.GetCount());
        }

        // Pending trailing-space state is folded in through a format string and reset before the
        // text is appended.
        if (CommonHelper.IsNotNullOrEmpty(RtfDocumentReader.DefaultFontName))
        {
            strImage = string.Format(BookmarkStart.DecodeString("", 17), strImage);
            RtfDocumentReader.DefaultFontName = "";
        }
        AppendText(A_0, A_1, A_2, strImage, A_3);
    }

    private static void ReadSymbolText(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        string str = TextConstants.SymbolText;
        NodeCursor privirel;
        // Same pending-state handling as ReadSpaces, applied before the symbol text is appended.
        if (CommonHelper.IsNotNullOrEmpty(RtfDocumentReader.DefaultFontName))
        {
            str = string.Format(BookmarkStart.DecodeString("", 18), str);
            RtfDocumentReader.DefaultFontName = "";
        }
        AppendText(A_0, A_1, A_2, str, A_3);
        privirel = A_0.CurrentToken();
        // After appending, reads forward until the named element; if none is found, reading runs
        // to the end of the cursor.
        while (privirel.Read())
        {
            str = privirel.GetElementName();

            if (str == null)
                continue;

            if (str == BookmarkStart.DecodeString("", 18))
                return;
        }
    }

    private static void ReadNestedGroup(RtfDocumentReader A_0, Paragraph A_1, BreakRecord A_2, DocumentObject A_3)
    {
        // The reader's last text is saved here and restored after the nested group, so the
        // enclosing paragraph sees the same value afterwards.
        string str = A_0.LastText();
        NodeCursor privirel = A_0.CurrentToken();
        while (privirel.Read())
        {
            A_0.ReadNamedValue(privirel);
        }

        ReadParagraphGroup(A_0, A_1, BookmarkStart.DecodeString("", 3), A_2, A_3);

        A_0.LastText(str);
    }

    private static void ReadFootnote(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2)
    {
        Footnote ftnt;
        string str = null;
        string name;
        Paragraph par;
        NodeCursor tk = A_0.CurrentToken();

        // The type is Endnote only when the attribute (with its default when missing) equals the
        // compared value; any other value gives Footnote.
        FootnoteType type = tk.GetAttribute(BookmarkStart.DecodeString("", 6), BookmarkStart.DecodeString("", 6))
            == BookmarkStart.DecodeString("", 6) ? FootnoteType.Endnote : FootnoteType.Footnote;

        // Starts auto-numbered with no marker; a marker attribute found later switches both
        // settings.
        ftnt = new Footnote(A_0.TargetDocument());
        ftnt.FootnoteType = type;
        ftnt.IsAutoNumbered = true;
        ftnt.CustomMarker = null;

        // A null character format throws after the footnote object has been created but before any
        // child is read.
        if (A_2 == null)
            throw new ArgumentNullException(BookmarkStart.DecodeString("", 6));

        A_2.CopyAttrsTo(ftnt.CharacterFormat);

        while (tk.ReadWithin(BookmarkStart.DecodeString("", 6)))
        {
            name = tk.GetElementName();
            if (name == null)
            {
                tk.Skip();
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 6))
            {
                str = tk.GetAttribute(BookmarkStart.DecodeString("", 6), null);
                if (str != null)
                {
                    ftnt.IsAutoNumbered = false;
                    ftnt.CustomMarker = str;
                }
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 6))
            {
                // The initialized flag is true only while the section is inserted into the
                // footnote; the shared trailing-space state is cleared afterwards.
                A_0.IsInitialized(true);
                SectionBuilder.InsertSection(A_0, BookmarkStart.DecodeString("", 6), ftnt);
                RtfDocumentReader.DefaultFontName = "";
                A_0.IsInitialized(false);
                continue;
            }

            tk.Skip();
        }

        // With a custom marker, its text becomes a run in format A_2 before the first child of the
        // footnote's first paragraph.
        par = FirstParagraphOf(ftnt.TextBody.ChildObjects);
        if (par != null && !ftnt.IsAutoNumbered)
        {
            par.InsertBefore(new TextRange(A_0.TargetDocument(), ftnt.CustomMarker, A_2), par.FirstChild);
        }
        A_1.AppendChild(ftnt);
    }

    internal static Paragraph FirstParagraphOf(DocumentObjectCollection A_0)
    {
        // An empty collection returns null; a leading table yields its first cell's first
        // paragraph, or null when it has no row or cell.
        if (A_0.Count == 0)
            return null;

        if ((A_0.FirstItem as Table) != null)
        {
            TableRow tb = (A_0.FirstItem as Table).Rows.FirstItem as TableRow;
            if (tb == null)
                return null;
            TableCell cell = tb.Cells.FirstItem as TableCell;
            if (cell == null)
                return null;
            return cell.GetFirstParagraph();
        }
        else if ((A_0[0] as StructureDocumentTag) != null)
        {
            // A leading structure tag is looked into one level: a table child uses row 0, cell 0;
            // otherwise the first child as a Paragraph.
            if (A_0[0].ChildObjects.Count == 0)
                return null;

            if ((A_0[0].ChildObjects[0] as Table) != null)
                return (A_0[0].ChildObjects[0] as Table).Rows[0].Cells[0].GetFirstParagraph();

            return A_0[0].ChildObjects[0] as Paragraph;
        }
        // Otherwise the first item when it is a paragraph, else null.
        return (A_0.FirstItem as Paragraph);
    }

    private static void ReadComment(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2)
    {
        TextRange tr;
        NodeCursor privirel;
        string name;

        // Pending trailing-space state is applied to the paragraph's last child, which the cast
        // requires to be a TextRange, then reset.
        if (CommonHelper.IsNotNullOrEmpty(RtfDocumentReader.DefaultFontName))
        {
            tr = (TextRange)A_1.LastChild;
            if (tr != null)
                tr.Text = string.Format(BookmarkStart.DecodeString("", 11), tr.Text);
            RtfDocumentReader.DefaultFontName = "";
        }

        privirel = A_0.CurrentToken();
        Comment comment = new Comment(A_0.TargetDocument());

        while (privirel.ReadWithin(BookmarkStart.DecodeString("", 11)))
        {
            name = A_0.CurrentToken().GetElementName();
            if (name == null)
            {
                A_0.CurrentToken().Skip();
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 11))
            {
                // The initial is the author's first character in upper case, e.g. "abc" gives "A".
                comment.Format.Author = privirel.ReadValue();
                if (CommonHelper.IsNotNullOrEmpty(comment.Format.Author))
                    comment.Format.Initial = comment.Format.Author.Substring(0, 1).ToUpper();
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 11))
            {
                // The date text is parsed with the invariant date converter.
                comment.Format.DateTime = InvariantConverter.ParseInvariantDateTime(privirel.ReadValue());
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 11))
            {
                // Body content is read into the comment with ReadDestination, and list content is
                // imported into the comment body.
                ReadDestination(A_0, privirel.GetElementName(), comment);
                continue;
            }

            if (name == BookmarkStart.DecodeString("", 11))
            {
                ListStyleReader.ImportListStyle(A_0, comment.Body, null);
                continue;
            }

            A_0.CurrentToken().Skip();
        }
        // The comment is appended only after all of its children have been read.
        A_1.AppendChild(comment);
    }

    private static string NormalizeText(RtfDocumentReader A_0, Paragraph A_1, string A_2)
    {
        ArrayList matches;
        string fld;
        bool joinWithPrevious;

        // Text without any line or paragraph break is returned unchanged.
        if (A_2.IndexOf(TextConstants.LineBreak) < 0 && A_2.IndexOf(TextConstants.ParagraphBreak) < 0)
            return A_2;

        matches = SplitLines(A_2);

        A_2 = "";
        for (int i = 0; i < matches.Count; i++)
        {
            fld = (string)matches[i];

            // Pieces made only of spaces never join; the first piece joins only when the paragraph
            // is empty; later pieces join when the previous piece ended with a space.
            if (fld.Trim(' ').Length <= 0)
                joinWithPrevious = false;
            else if (i == 0)
                joinWithPrevious = A_1.ChildObjects.Count == 0;
            else
                joinWithPrevious = EndsWithSpace((string)matches[i - 1]);

            // The separator and leading-space trim apply only while a break is pending; otherwise
            // pieces are concatenated as they are.
            if (A_0.IsPendingBreak())
            {
                string separator = joinWithPrevious ? "" : BookmarkStart.DecodeString("", 18);
                fld = string.Format(BookmarkStart.DecodeString("", 18), separator, fld.TrimStart(' '));
            }

            A_2 = string.Format(BookmarkStart.DecodeString("", 18), A_2, fld);
        }

        return A_2;
    }

    private static void ReadTextRuns(RtfDocumentReader A_0, Paragraph A_1, CharacterFormat A_2, Style A_3)
    {
        string token = ReadText(A_0, A_1);
        if (CommonHelper.IsNotNullOrEmpty(token))
            AppendText(A_0, A_1, A_2, token, A_3);
    }

    private static string ReadText(RtfDocumentReader A_0, Paragraph A_1)
    {
        StringBuilder str;

        string s, str1;
        bool app;

        s = A_0.CurrentToken().ReadString();
        // CR, LF and tab become spaces before normalization.
        s = s.Replace('\r', ' ');
        s = s.Replace('\n', ' ');
        s = s.Replace('\t', ' ');

        s = NormalizeText(A_0, A_1, s);

        // The non-breaking hyphen and the soft hyphen are mapped to control characters U+001E and
        // U+001F.
        s = s.Replace('‑', '\u001E');
        s = s.Replace('\u00AD', '\u001F');

        str1 = s.Trim(' ');

        app = A_1.ChildObjects.Count == 0;
        // Space-only text adds nothing; if text was present and the paragraph already has content,
        // the shared state is set from a decoded string for the next token.
        if (!CommonHelper.IsNotNullOrEmpty(str1))
        {
            if (CommonHelper.IsNotNullOrEmpty(s) && !app)
                RtfDocumentReader.DefaultFontName = BookmarkStart.DecodeString("", 2);
            return null;
        }

        str = new StringBuilder();
        // Each space followed by another space is dropped, so "a   b" becomes "a b".
        for (int i = 0; i < str1.Length; i++)
        {
            if (i < str1.Length - 1 && str1[i] == ' ' && str1[i + 1] == ' ')
                continue;
            str.Append(str1[i]);
        }

        // One leading space is restored when the raw text began with a space or earlier spaces are
        // pending, but never in an empty paragraph.
        if ((StartsWithSpace(s) || CommonHelper.IsNotNullOrEmpty(RtfDocumentReader.DefaultFontName)) && !app)
            str.Insert(0, ' ');

        // Trailing spaces were trimmed from the output and are carried to the next call instead,
        // e.g. two for "ab  ".
        RtfDocumentReader.DefaultFontName = TrailingSpaces(s);

        return str.ToString();
    }

    private static string TrailingSpaces(string str)
    {
        // Counts only trailing ' ' characters: "x  " gives "  ", and all-space input is returned
        // at full length.
        int length = str.TrimEnd(' ').Length;
        return new string(' ', str.Length - length);
    }

    private static bool StartsWithSpace(string str)
    {
        // Null or empty text counts as not starting with a space.
        return CommonHelper.IsNotNullOrEmpty(str) && str[0] == ' ';
    }

    private static bool EndsWithSpace(string str)
    {
        // Null or empty text counts as not ending with a space.
        if (CommonHelper.IsNotNullOrEmpty(str))
        {
            return str[str.Length - 1] == ' ';
        }
        return false;
    }
    #endregion
}
