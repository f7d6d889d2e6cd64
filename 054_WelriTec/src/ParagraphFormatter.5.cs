/*
 * Builds paragraph content from the writer's current tokenizer, adding text runs, tabs,
 * separators, footnotes, comments, script shapes and breaks to a target paragraph, and then
 * adjusts list, line-numbering, cell-alignment, tab and drop-cap formatting. Text goes through
 * ReadText, which collapses spaces and keeps the untrimmed chunk's trailing spaces in the static
 * DocumentWriter.DefaultFontName. AppendText then merges the text into the last TextRange or adds
 * a new one. DefaultFontName and useLastParagraph are static and shared, so the order in which
 * chunks are read changes where single spaces land.
 */
using System;
using System.Collections;
using System.Text;

internal partial class ParagraphFormatter
{
    /// <summary>
    /// Holds applyToLast only while ApplyListNumbering's aezh call runs and is set back to false
    /// right after, so any other reader sees false outside that call.
    /// </summary>
    private static bool useLastParagraph;

    /// <summary>
    /// The private constructor keeps the class from being instantiated; every member shown is
    /// static.
    /// </summary>
    private ParagraphFormatter()
    {
    }

    /// <summary>
    /// Lets aezh build the content first, then styles the last child of target as a list item. The
    /// style is applied only when numbering is non-null and applyToLast is true.
    /// </summary>
    internal static void ApplyListNumbering(DocumentWriter writer, string content, ref WelriTec.DocumentObject target, ListNumbering numbering, bool applyToLast)
    {
        WelriTec.Documents.Paragraph paragraph = null;
        // The flag is set before aezh and cleared right after, so its value reaches only that one
        // call.
        useLastParagraph = applyToLast;
        aezh(writer, content, target);
        useLastParagraph = false;
        if (numbering == null)
        {
            return;
        }
        if (target == null)
        {
            // Because target is passed by ref, the caller gets back the body of the target
            // document's last section when it passed null.
            target = writer.TargetDocument().LastSection.Body;
        }
        // This cast runs even when applyToLast is false, so a last child that is not a Paragraph
        // throws here whenever numbering is non-null.
        paragraph = (WelriTec.Documents.Paragraph)target.LastChild;
        if (!applyToLast)
        {
            return;
        }
        WelriTec.Documents.ListStyle uka = numbering.uka();
        paragraph.ListFormat.ListLevelNumber = writer.ListIndex();
        paragraph.ListFormat.ApplyStyle(uka.Name);
        // An existing LFOStyleName is overwritten only when ukd() returns a name; otherwise it is
        // left as it was.
        if (numbering.ukd() != null)
        {
            paragraph.ListFormat.LFOStyleName = numbering.ukd();
        }
        // ukb(true) is reached only on the path where the list style has actually been applied.
        numbering.ukb(true);
    }

    /// <summary>
    /// Changes section-level line-numbering attributes, but only when the paragraph is the first
    /// paragraph of the Body of the object adne() returns.
    /// </summary>
    private static void ApplyLineNumbering(WelriTec.Documents.Paragraph paragraph, ContinuousBreak properties)
    {
        if (paragraph.adne() == null)
        {
            return;
        }
        // This is a reference comparison, so an equal-looking paragraph elsewhere in the body does
        // not qualify.
        if (paragraph != paragraph.adne().Body.Paragraphs[0])
        {
            return;
        }
        // The attributes 2200 and 2050 are set without regard to nqw, so they still apply when the
        // steps after this are skipped.
        if (StringHelper.nns(properties.nqx()))
        {
            paragraph.adne().SectPr.SetAttr(2200, ValueConverter2.ParseRoundedInt(properties.nqx()));
            paragraph.adne().SectPr.SetAttr(2050, true);
        }
        // A zero or negative nqw leaves the restart settings untouched.
        if (properties.nqw() <= 0)
        {
            return;
        }
        // A section already in Continuous mode keeps it, and nqw is then ignored.
        if (paragraph.adne().SectPr.agum() == WelriTec.LineNumberingRestartMode.Continuous)
        {
            return;
        }
        paragraph.adne().SectPr.SetAttr(2180, properties.nqw());
        paragraph.adne().SectPr.SetAttr(2110, WelriTec.LineNumberingRestartMode.RestartSection);
        paragraph.Format.SetAttr(1130, false);
    }

    /// <summary>
    /// Remaps a paragraph's horizontal alignment and its cell's vertical alignment, but only for
    /// right-to-left cells. Both alignments are read once at the top, so every test below sees the
    /// original pair and a change made by one block never triggers another. For example, Bottom
    /// with Right becomes Left with Bottom, and the Top block does not then fire. Middle with
    /// Center is left alone. Since the vertical alignment belongs to the cell, a later paragraph in
    /// the same cell reads the value already changed here.
    /// </summary>
    private static void AdjustCellAlignment(WelriTec.Documents.Paragraph paragraph)
    {
        WelriTec.Documents.HorizontalAlignment horizontalAlignment = paragraph.Format.HorizontalAlignment;
        if (!paragraph.IsInCell)
        {
            return;
        }
        // The cast relies on IsInCell meaning OwnerTextBody is a TableCell.
        WelriTec.TableCell cell = (WelriTec.TableCell)paragraph.OwnerTextBody;
        WelriTec.Documents.TextDirection textDirection = cell.CellFormat.TextDirection;
        WelriTec.Documents.VerticalAlignment verticalAlignment = cell.CellFormat.VerticalAlignment;
        if (textDirection != WelriTec.Documents.TextDirection.RightToLeft)
        {
            return;
        }
        if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Bottom)
        {
            // Bottom with Left changes only the cell, giving Left with Top.
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
            {
                cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
            }
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
            {
                paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
            }
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
            {
                paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Left;
                cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
            }
        }
        // Top with Left gives Right with Top, and Top with Right gives Right with Bottom.
        if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Top)
        {
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
            {
                paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
            }
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
            {
                cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
            }
        }
        // Middle with Left gives Center with Top, and Middle with Right gives Center with Bottom.
        if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Middle)
        {
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Left)
            {
                paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Top;
            }
            if (horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Right)
            {
                paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Center;
                cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Bottom;
            }
        }
        // Top with Center is handled here and gives Right with Middle.
        if (verticalAlignment == WelriTec.Documents.VerticalAlignment.Top && horizontalAlignment == WelriTec.Documents.HorizontalAlignment.Center)
        {
            paragraph.Format.HorizontalAlignment = WelriTec.Documents.HorizontalAlignment.Right;
            cell.CellFormat.VerticalAlignment = WelriTec.Documents.VerticalAlignment.Middle;
        }
    }

    /// <summary>
    /// Goes through source in index order and hands the object aqh() returns for each entry to
    /// target.cky, with its justification set to Clear. A null collection on either side makes this
    /// do nothing.
    /// </summary>
    private static void ClearTabs(WelriTec.Collections.TabCollection source, WelriTec.Collections.TabCollection target)
    {
        if (source == null || target == null)
        {
            return;
        }
        for (int index = 0; index < source.Count; ++index)
        {
            WelriTec.Tab aqh = source[index].aqh();
            aqh.Justification = WelriTec.Documents.TabJustification.Clear;
            target.cky(aqh);
        }
    }

    /// <summary>
    /// Moves the leading characters of a drop-cap paragraph into a clone of it. The clone gets the
    /// drop-cap and wrap attributes, while the original keeps the rest of the text. The method does
    /// nothing unless attribute 1450 is present, the paragraph has children and properties is
    /// given.
    /// </summary>
    private static void SplitDropCap(WelriTec.Documents.Paragraph paragraph, ContinuousBreak properties)
    {
        if (!paragraph.Format.ajeo(1450) || paragraph.ChildObjects.Count == 0 || properties == null)
        {
            return;
        }
        WelriTec.Documents.Paragraph dropCapParagraph = (WelriTec.Documents.Paragraph)paragraph.Clone();
        paragraph.Owner.apc((WelriTec.DocumentObject)dropCapParagraph, (WelriTec.DocumentObject)paragraph);
        // The count is nqh() but never less than 1, so a zero or negative value still moves one
        // character.
        int textsLength = properties.nqh() > 1 ? properties.nqh() : 1;
        if (properties.nqj())
        {
            // With nqj() the count becomes the length of the first regex match in the paragraph
            // text, and indexing [0] throws when nothing matches.
            textsLength = System.Text.RegularExpressions.Regex.Matches(paragraph.Text, WelriTec.BookmarkStart.b("", 4))[0].Length;
        }
        int index = 0;
        // Children that are not TextRange are skipped. The loop stops when the count is used up or
        // the children run out.
        while (index < paragraph.ChildObjects.Count && textsLength > 0)
        {
            if (!(paragraph.ChildObjects[index] is WelriTec.Fields.TextRange))
            {
                ++index;
                continue;
            }
            WelriTec.Fields.TextRange text = (WelriTec.Fields.TextRange)paragraph.ChildObjects[index];
            WelriTec.Fields.TextRange textRange = (WelriTec.Fields.TextRange)text.Clone();
            // A run longer than the count is split. For example, with a count of 3 and runs "A"
            // and "bcde", "A" is taken whole (count 2), then "bc" goes to the clone and "de"
            // stays. A run whose length equals the count is taken whole by the else branch.
            if (textsLength < text.Text.Length)
            {
                textRange.Text = textRange.Text.Substring(0, textsLength);
                text.Text = text.Text.Substring(textsLength);
                textsLength = 0;
                ++index;
            }
            else
            {
                // index is not advanced here, so the next pass reads whatever sits at this
                // position after aph().
                text.aph();
                textsLength -= text.Text.Length;
            }
            dropCapParagraph.ChildObjects.Add(textRange);
        }
        dropCapParagraph.Format.SetAttr(1440, AttributeValue2.Drop);
        dropCapParagraph.Format.SetAttr(1340, WelriTec.WrapMode.Square);
        // Removing attribute 1450 from a paragraph that still has text makes a later call fail the
        // first guard. A paragraph left with no children is itself passed to aph().
        if (paragraph.HasChildElements)
        {
            paragraph.Format.ajdz(1450);
        }
        else
        {
            paragraph.aph();
        }
    }

    /// <summary>
    /// Reads an outline level with jge and stores it zero-based as a byte in attribute 1280, so "1"
    /// is stored as 0. When no value is read, 9 is stored. An input of "0" gives -1, which the byte
    /// cast turns into 255 in an unchecked context.
    /// </summary>
    private static void ReadOutlineLevel(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        textToMakeDoc.jgn();
        string str = textToMakeDoc.jge(WelriTec.BookmarkStart.b("", 14), null);
        if (StringHelper.nns(str))
        {
            paragraph.Format.SetAttr(1280, (byte)(ValueConverter2.ParseRoundedInt(str) - 1));
            return;
        }
        paragraph.Format.SetAttr(1280, (byte)9);
    }

    private static void ReadCurrentRun(DocumentWriter writer)
    {
        writer.ReadTextRun(writer.CurrentTokenizer());
    }

    /// <summary>
    /// Collects every text chunk jge lets through into the new shape's ScriptText, each one joined
    /// to the text gathered so far by a format string. The shape is added to the paragraph only
    /// after attribute 952 has been set.
    /// </summary>
    private static void InsertScriptShape(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject((WelriTec.Interface.IDocument)writer.TargetDocument());
        shapeObject.ScriptType = WelriTec.BookmarkStart.b("", 18);
        while (textToMakeDoc.jge(WelriTec.BookmarkStart.b("", 18), FormatKind.Text))
        {
            string str = textToMakeDoc.jgf();
            shapeObject.ScriptText = string.Format(WelriTec.BookmarkStart.b("", 18), shapeObject.ScriptText, str);
        }
        shapeObject.ShapePr.SetAttr(952, true);
        paragraph.aot((WelriTec.Interface.IDocumentObject)shapeObject);
    }

    /// <summary>
    /// Keeps reading until jgl stops on its token. Tokens that match start a ReadTextUntil pass,
    /// and any other token is consumed with jgl() so the loop keeps moving.
    /// </summary>
    private static void ReadDelimitedText(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        while (textToMakeDoc.jgl(WelriTec.BookmarkStart.b("", 4)))
        {
            string str = writer.CurrentTokenizer().jgd();
            if (str != null && str == WelriTec.BookmarkStart.b("", 4))
            {
                ReadTextUntil(writer, paragraph, WelriTec.BookmarkStart.b("", 4), format, style);
            }
            else if (str != null && str == WelriTec.BookmarkStart.b("", 4))
            {
                ReadTextUntil(writer, paragraph, WelriTec.BookmarkStart.b("", 4), format, style);
            }
            else
            {
                writer.CurrentTokenizer().jgl();
            }
        }
    }

    /// <summary>
    /// Each text chunk found before endToken goes through AppendParagraphText, and so through
    /// ReadText's normalization, before it is merged into the paragraph.
    /// </summary>
    private static void ReadTextUntil(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, string endToken, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        while (textToMakeDoc.jge(endToken, FormatKind.Text))
        {
            string str = textToMakeDoc.jgd();
            if (str != null && str == "")
            {
                AppendParagraphText(writer, paragraph, format, style);
            }
        }
    }

    /// <summary>
    /// Merges text into the paragraph's last TextRange when no break is pending and the paragraph
    /// already has children. Otherwise it adds a new TextRange with the given format and, when
    /// given, the style's name as its character style.
    /// </summary>
    private static void AppendText(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, string text, WelriTec.Documents.Style style)
    {
        if (!writer.HasPendingBreak() && paragraph.ChildObjects.Count != 0)
        {
            if (paragraph.ChildObjects[paragraph.ChildObjects.Count - 1] is WelriTec.Fields.TextRange)
            {
                ((WelriTec.Fields.TextRange)paragraph.ChildObjects[paragraph.ChildObjects.Count - 1]).Text = string.Format(WelriTec.BookmarkStart.b("", 18), ((WelriTec.Fields.TextRange)paragraph.ChildObjects[paragraph.ChildObjects.Count - 1]).Text, text);
            }
            return;
        }
        WelriTec.Fields.TextRange textRange = new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)writer.TargetDocument(), text, format);
        if (style != null)
        {
            textRange.CharacterFormat.CharStyleName = style.Name;
        }
        paragraph.ChildObjects.Add(textRange);
        // wvc(false) is called only on the new-run path, not when text is merged.
        writer.wvc(false);
    }

    /// <summary>
    /// Handles the open-block flag and then, when nqq() is set, adds a column break. The break is
    /// left out only for the first paragraph of the first section while it is still empty. For
    /// example, an empty paragraph in section 2 still gets a break.
    /// </summary>
    internal static void InsertBreakAtSectionStart(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, ContinuousBreak properties)
    {
        if (writer.IsBlockOpen())
        {
            paragraph.Format.SetAttr(1060, true);
            writer.wvl(false);
        }
        // wvl is always called with nqn(), or with false when properties is null.
        writer.wvl(properties != null && properties.nqn());
        if (properties == null || !properties.nqq())
        {
            return;
        }
        bool isFirstParagraph = paragraph.Document.Sections.Count > 0 && paragraph.Document.Sections[0].Paragraphs.Count > 0 && paragraph.Document.Sections[0].Paragraphs[0] == paragraph;
        if (!isFirstParagraph || paragraph.ChildObjects.Count > 0)
        {
            WelriTec.Break @break = new WelriTec.Break((WelriTec.Interface.IDocument)writer.TargetDocument(), WelriTec.Documents.BreakType.ColumnBreak);
            paragraph.aot((WelriTec.Interface.IDocumentObject)@break);
        }
    }

    /// <summary>
    /// Adds a column break only when properties is given and nqp() is true.
    /// </summary>
    internal static void InsertColumnBreak(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, ContinuousBreak properties)
    {
        if (properties == null || !properties.nqp())
        {
            return;
        }
        WelriTec.Break @break = new WelriTec.Break((WelriTec.Interface.IDocument)writer.TargetDocument(), WelriTec.Documents.BreakType.ColumnBreak);
        paragraph.aot((WelriTec.Interface.IDocumentObject)@break);
    }

    /// <summary>
    /// Splits on '\r' and '\n' one character at a time, so a CRLF pair yields an extra piece
    /// between the two. Only the pieces nns accepts are kept.
    /// </summary>
    private static ArrayList SplitLines(string text)
    {
        string[] strArray = text.Split(new char[2] { '\r', '\n' });
        ArrayList arrayList = new ArrayList();
        for (int index = 0; index < strArray.Length; ++index)
        {
            if (StringHelper.nns(strArray[index]))
            {
                arrayList.Add(strArray[index]);
            }
        }
        return arrayList;
    }

    /// <summary>
    /// The tab's text is chosen from the tokens before it is appended, because a matching token
    /// replaces Delimiters.utn with jgg() spaces. For example, 4 gives four spaces.
    /// </summary>
    private static void AppendTabCharacter(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        string text = Delimiters.utn;
        while (textToMakeDoc.jgo())
        {
            string str = textToMakeDoc.jgd();
            if (str != null && str == WelriTec.BookmarkStart.b("", 7))
            {
                text = new string(' ', textToMakeDoc.jgg());
            }
        }
        // Clearing the pending trailing spaces stops ReadText from putting a leading space on the
        // next chunk.
        if (StringHelper.nns(DocumentWriter.DefaultFontName))
        {
            text = string.Format(WelriTec.BookmarkStart.b("", 7), text);
            DocumentWriter.DefaultFontName = "";
        }
        AppendText(writer, paragraph, format, text, style);
    }

    /// <summary>
    /// Unlike the tab case, the separator text is appended first. The tokens are then consumed
    /// until the matching token is found or jgo() returns false.
    /// </summary>
    private static void AppendSeparatorCharacter(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        string text = Delimiters.utl;
        if (StringHelper.nns(DocumentWriter.DefaultFontName))
        {
            text = string.Format(WelriTec.BookmarkStart.b("", 9), text);
            DocumentWriter.DefaultFontName = "";
        }
        AppendText(writer, paragraph, format, text, style);
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        while (textToMakeDoc.jgo())
        {
            string str = textToMakeDoc.jgd();
            if (str != null && str == WelriTec.BookmarkStart.b("", 9))
            {
                return;
            }
        }
    }

    /// <summary>
    /// Saves writer.TextValue(), reads every remaining run, lets aezh process the paragraph, and
    /// then gives the saved value back through wvc(str), so the nested content cannot change it.
    /// </summary>
    private static void ReadNestedContent(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, ContinuousBreak properties, WelriTec.DocumentObject owner)
    {
        string str = writer.TextValue();
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        while (textToMakeDoc.jgo())
        {
            writer.ReadTextRun(textToMakeDoc);
        }
        aezh(writer, paragraph, WelriTec.BookmarkStart.b("", 19), properties, owner);
        writer.wvc(str);
    }

    /// <summary>
    /// Builds a footnote or endnote from the tokens and adds it to the paragraph once reading is
    /// done. It starts auto-numbered with no custom marker.
    /// </summary>
    private static void InsertFootnote(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format)
    {
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        WelriTec.FootnoteType footnoteType = textToMakeDoc.jge(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2)) == WelriTec.BookmarkStart.b("", 2) ? WelriTec.FootnoteType.Endnote : WelriTec.FootnoteType.Footnote;
        WelriTec.Fields.Footnote footnote = new WelriTec.Fields.Footnote((WelriTec.Interface.IDocument)writer.TargetDocument());
        footnote.FootnoteType = footnoteType;
        footnote.IsAutoNumbered = true;
        footnote.CustomMarker = null;
        // A null format throws before anything is added to the paragraph.
        if (format == null)
        {
            throw new ArgumentNullException(WelriTec.BookmarkStart.b("", 2));
        }
        format.dbj((WelriTec.Formatting.FormatBase)footnote.CharacterFormat);
        while (textToMakeDoc.jgl(WelriTec.BookmarkStart.b("", 2)))
        {
            string str = textToMakeDoc.jgd();
            if (str == null)
            {
                textToMakeDoc.jgl();
            }
            else if (str == WelriTec.BookmarkStart.b("", 2))
            {
                // A marker that is read switches off auto-numbering. A null result keeps the
                // footnote auto-numbered.
                string marker = textToMakeDoc.jge(WelriTec.BookmarkStart.b("", 2), null);
                if (marker != null)
                {
                    footnote.IsAutoNumbered = false;
                    footnote.CustomMarker = marker;
                }
            }
            else if (str == WelriTec.BookmarkStart.b("", 2))
            {
                // wwe is set to true only for the duration of the body insertion. Clearing
                // DefaultFontName keeps trailing spaces from the footnote text out of the host
                // paragraph's next run.
                writer.wwe(true);
                SectionLayoutHelper.InsertBookmarkedSection(writer, WelriTec.BookmarkStart.b("", 2), footnote);
                DocumentWriter.DefaultFontName = "";
                writer.wwe(false);
            }
            else
            {
                textToMakeDoc.jgl();
            }
        }
        WelriTec.Documents.Paragraph firstParagraph = FindFirstParagraph(footnote.TextBody.ChildObjects);
        if (firstParagraph != null)
        {
            // A custom marker is inserted as a TextRange with the caller's format into the first
            // paragraph of the footnote body, next to its first child. When the body has no first
            // paragraph, no marker text is added.
            if (!footnote.IsAutoNumbered)
            {
                firstParagraph.apc(new WelriTec.Fields.TextRange((WelriTec.Interface.IDocument)writer.TargetDocument(), footnote.CustomMarker, format), firstParagraph.FirstChild);
            }
            else
            {
                new CharSets();
            }
        }
        paragraph.aot((WelriTec.Interface.IDocumentObject)footnote);
    }

    /// <summary>
    /// Finds the first paragraph of a body and returns null when there is none. For a leading table
    /// it returns ayc() of the first row's first cell. For a leading StructureDocumentTag it looks
    /// one level into its first child. Any other leading object gives the result of an as-cast to
    /// Paragraph, so it is null when that object is not a paragraph.
    /// </summary>
    internal static WelriTec.Documents.Paragraph FindFirstParagraph(WelriTec.Collections.DocumentObjectCollection objects)
    {
        if (objects.Count == 0)
        {
            return null;
        }
        if (objects.FirstItem is WelriTec.Table)
        {
            WelriTec.TableRow tableRow = (objects.FirstItem as WelriTec.Table).Rows.FirstItem as WelriTec.TableRow;
            if (tableRow == null)
            {
                return null;
            }
            WelriTec.TableCell tableCell = tableRow.Cells.FirstItem as WelriTec.TableCell;
            if (tableCell == null)
            {
                return null;
            }
            return tableCell.ayc();
        }
        if (!(objects[0] is WelriTec.Documents.StructureDocumentTag))
        {
            return objects.FirstItem as WelriTec.Documents.Paragraph;
        }
        if (objects[0].ChildObjects.Count == 0)
        {
            return null;
        }
        if (objects[0].ChildObjects[0] is WelriTec.Table)
        {
            return (objects[0].ChildObjects[0] as WelriTec.Table).Rows[0].Cells[0].ayc();
        }
        return objects[0].ChildObjects[0] as WelriTec.Documents.Paragraph;
    }

    /// <summary>
    /// Pending trailing spaces are first applied to the paragraph's last run and then cleared.
    /// After that, the comment's author, date, content and list style are filled in from the
    /// tokens, and the comment is added to the paragraph.
    /// </summary>
    private static void InsertComment(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format)
    {
        if (StringHelper.nns(DocumentWriter.DefaultFontName))
        {
            WelriTec.Fields.TextRange textRange = (WelriTec.Fields.TextRange)paragraph.LastChild;
            if (textRange != null)
            {
                textRange.Text = string.Format(WelriTec.BookmarkStart.b("", 1), textRange.Text);
            }
            DocumentWriter.DefaultFontName = "";
        }
        StreamContentReader textToMakeDoc = writer.CurrentTokenizer();
        WelriTec.Fields.Comment comment = new WelriTec.Fields.Comment(writer.TargetDocument());
        while (textToMakeDoc.jgl(WelriTec.BookmarkStart.b("", 1)))
        {
            string str = writer.CurrentTokenizer().jgd();
            if (str == null)
            {
                writer.CurrentTokenizer().jgl();
            }
            else if (str == WelriTec.BookmarkStart.b("", 1))
            {
                comment.Format.Author = textToMakeDoc.jgp();
                if (StringHelper.nns(comment.Format.Author))
                {
                    // The initials are the first character of the author in upper case, so "xyz"
                    // gives "X".
                    comment.Format.Initial = comment.Format.Author.Substring(0, 1).ToUpper();
                }
            }
            else if (str == WelriTec.BookmarkStart.b("", 1))
            {
                comment.Format.DateTime = ValueConverter2.ParseDateUniversal(textToMakeDoc.jgp());
            }
            else if (str == WelriTec.BookmarkStart.b("", 1))
            {
                // aezh builds the comment body, with the comment as its target.
                aezh(writer, textToMakeDoc.jgd(), (WelriTec.DocumentObject)comment);
            }
            else if (str == WelriTec.BookmarkStart.b("", 1))
            {
                ListNumberingHelper.EnsureListStyle(writer, comment.Body, null);
            }
            else
            {
                writer.CurrentTokenizer().jgl();
            }
        }
        paragraph.aot((WelriTec.Interface.IDocumentObject)comment);
    }

    /// <summary>
    /// Returns the text unchanged unless it contains Delimiters.ute or Delimiters.utf. Otherwise it
    /// splits the text into lines and joins them again. When a break is pending, each line has its
    /// leading spaces trimmed and may get a separator in front.
    /// </summary>
    private static string NormalizeLines(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, string text)
    {
        if (text.IndexOf(Delimiters.ute) < 0 && text.IndexOf(Delimiters.utf) < 0)
        {
            return text;
        }
        ArrayList arrayList = SplitLines(text);
        text = "";
        for (int index = 0; index < arrayList.Count; ++index)
        {
            string line = (string)arrayList[index];
            bool previousEndsWithSpace = index != 0 && EndsWithSpace((string)arrayList[index - 1]);
            bool skipSeparator;
            // A blank line always gets the separator. A later line gets none when the line before
            // it ends in a space. The first line gets none only when the paragraph is still empty.
            if (line.Trim(new char[1] { ' ' }).Length <= 0)
            {
                skipSeparator = false;
            }
            else if (index != 0)
            {
                skipSeparator = previousEndsWithSpace;
            }
            else
            {
                skipSeparator = paragraph.ChildObjects.Count == 0;
            }
            if (writer.HasPendingBreak())
            {
                string separator = skipSeparator ? "" : WelriTec.BookmarkStart.b("", 18);
                line = string.Format(WelriTec.BookmarkStart.b("", 18), separator, line.TrimStart(new char[1] { ' ' }));
            }
            text = string.Format(WelriTec.BookmarkStart.b("", 18), text, line);
        }
        return text;
    }

    /// <summary>
    /// Text that ReadText turns into null or that nns rejects is not appended.
    /// </summary>
    private static void AppendParagraphText(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph, WelriTec.Formatting.CharacterFormat format, WelriTec.Documents.Style style)
    {
        string textToMakeDoc = ReadText(writer, paragraph);
        if (!StringHelper.nns(textToMakeDoc))
        {
            return;
        }
        AppendText(writer, paragraph, format, textToMakeDoc, style);
    }

    /// <summary>
    /// Normalizes one chunk of tokenizer text. CR, LF and tab become spaces, U+2011 and U+00AD
    /// become U+001E and U+001F, and space runs collapse to one space. One leading space is kept
    /// when needed, and the chunk's trailing spaces are carried forward. For example, "  foo  bar "
    /// in a non-empty paragraph gives " foo bar" with " " left pending, and a next chunk "baz" then
    /// becomes " baz".
    /// </summary>
    private static string ReadText(DocumentWriter writer, WelriTec.Documents.Paragraph paragraph)
    {
        string textToMakeDoc = writer.CurrentTokenizer().jgf();
        textToMakeDoc = textToMakeDoc.Replace('\r', ' ');
        textToMakeDoc = textToMakeDoc.Replace('\n', ' ');
        textToMakeDoc = textToMakeDoc.Replace('\t', ' ');
        textToMakeDoc = NormalizeLines(writer, paragraph, textToMakeDoc);
        textToMakeDoc = textToMakeDoc.Replace('\u2011', '\u001E');
        textToMakeDoc = textToMakeDoc.Replace('\u00AD', '\u001F');
        string trimmedText = textToMakeDoc.Trim(new char[1] { ' ' });
        // In an empty paragraph no leading space is ever added, so a paragraph never starts with a
        // carried-over space.
        bool onAfter = paragraph.ChildObjects.Count == 0;
        if (!StringHelper.nns(trimmedText))
        {
            // A chunk of spaces only adds no text, but in a non-empty paragraph it sets a pending
            // value so that the next chunk starts with a space.
            if (StringHelper.nns(textToMakeDoc) && !onAfter)
            {
                DocumentWriter.DefaultFontName = WelriTec.BookmarkStart.b("", 10);
            }
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int index = 0; index < trimmedText.Length; ++index)
        {
            // Only the last space of each run is kept, so "a   b" becomes "a b".
            if (index != trimmedText.Length - 1 && trimmedText[index] == ' ' && trimmedText[index + 1] == ' ')
            {
                continue;
            }
            stringBuilder.Append(trimmedText[index]);
        }
        if ((StartsWithSpace(textToMakeDoc) || StringHelper.nns(DocumentWriter.DefaultFontName)) && !onAfter)
        {
            stringBuilder.Insert(0, ' ');
        }
        // This takes the trailing spaces of the untrimmed chunk and overwrites any earlier pending
        // value.
        DocumentWriter.DefaultFontName = GetTrailingSpaces(textToMakeDoc);
        return stringBuilder.ToString();
    }

    /// <summary>
    /// Only ' ' characters count, so "ab  " gives "  " and text with no trailing spaces gives an
    /// empty string.
    /// </summary>
    private static string GetTrailingSpaces(string text)
    {
        return new string(' ', text.Length - text.TrimEnd(new char[1] { ' ' }).Length);
    }

    /// <summary>
    /// Returns false for any text that nns rejects, so the index below is reached only for accepted
    /// text.
    /// </summary>
    private static bool StartsWithSpace(string text)
    {
        if (!StringHelper.nns(text))
        {
            return false;
        }
        return text[0] == ' ';
    }

    private static bool EndsWithSpace(string text)
    {
        if (StringHelper.nns(text))
        {
            return text[text.Length - 1] == ' ';
        }
        return false;
    }
}
