/*
 * Carries one block of rich text (an optional raw formula string, a list of LinkInfo runs each
 * holding a text fragment and an optional font, a default run font, rotation, two alignments and a
 * border style) and writes it into several target objects: text boxes, cells, coordinate parts,
 * sheet rows and shapes. ParseAndSetText or SetSingleSegment fill the run list first. One of the
 * Write methods then copies the state across. Every writer joins the run texts in order, giving
 * each run a Segment whose start is the total length of the earlier non-null runs. A run without
 * its own font falls back to runFont. Alignment and rotation are written only when they were
 * explicitly set.
 */
using System.Collections;
using System.Text;

/// <summary>
/// Fields stay internal so callers can fill runs and fonts directly. Assigning the alignment
/// backing fields bypasses the default flags, so only the properties mark an alignment as set.
/// </summary>
internal class RichTextWriter
{
    /// <summary>
    /// Default font for the whole block and the fallback for runs that carry no font.
    /// ApplyFontScale dereferences it, so every path that scales first makes sure it is non-null.
    /// </summary>
    internal ColorList2 runFont;
    internal bool isFrozen;
    /// <summary>
    /// Holds LinkInfo items. Their address strings are the visible text fragments, concatenated in
    /// list order.
    /// </summary>
    internal ArrayList segments;
    internal string styleName;
    internal string RawText;
    /// <summary>
    /// -1 means no rotation was given, and writers skip the angle in that case. Any other value is
    /// pushed as the target's angle.
    /// </summary>
    internal int Index = -1;
    /// <summary>
    /// True until HeadAlignment is assigned through its property. While it is true, writers leave
    /// the target's own alignment untouched.
    /// </summary>
    internal bool isHeadDefault = true;
    internal bool isTailDefault = true;
    private Alignment7 headAlignment = Alignment7.Inherited;
    private Alignment7 tailAlignment = Alignment7.Baseline;
    internal BorderStyle6 borderStyle = BorderStyle6.Thin;

    /// <summary>
    /// Setting this clears isHeadDefault, even when the value equals the initial Inherited, so the
    /// value is then always written out.
    /// </summary>
    public Alignment7 HeadAlignment
    {
        get
        {
            return headAlignment;
        }
        set
        {
            headAlignment = value;
            isHeadDefault = false;
        }
    }

    /// <summary>
    /// Setting this clears isTailDefault. WriteParagraphs is the exception: it copies TailAlignment
    /// whether or not it was set.
    /// </summary>
    public Alignment7 TailAlignment
    {
        get
        {
            return tailAlignment;
        }
        set
        {
            tailAlignment = value;
            isTailDefault = false;
        }
    }

    /// <summary>
    /// Stores rawText even when text is null, and in that case leaves the run list as it was. At
    /// most one leading '{' and one trailing '}' are removed. For example "{abc}" becomes "abc",
    /// "abc}" becomes "abc", and "{" becomes "" because the trailing check sees length 0. The
    /// result replaces all runs with one run.
    /// </summary>
    internal void ParseAndSetText(string rawText, string text)
    {
        RawText = rawText;
        if (text == null)
        {
            return;
        }
        if (text.Length > 0 && text[0] == '{')
        {
            text = text.Substring(1);
        }
        int length = text.Length;
        if (length > 0 && text[length - 1] == '}')
        {
            text = text.Substring(0, length - 1);
        }
        SetSingleSegment(text);
    }

    /// <summary>
    /// Returns null when no run list exists and "" for an empty list. Otherwise it joins the run
    /// texts and drops null addresses. For example, runs "ab", null and "c" give "abc".
    /// </summary>
    internal string BuildText()
    {
        if (segments == null)
        {
            return null;
        }
        StringBuilder stringBuilder = new StringBuilder();
        for (int i = 0; i < segments.Count; i++)
        {
            LinkInfo item = (LinkInfo)segments[i];
            if (item.address != null)
            {
                stringBuilder.Append(item.address);
            }
        }
        return stringBuilder.ToString();
    }

    /// <summary>
    /// A null text keeps the current runs. Any other value discards every existing run, including
    /// its font, and leaves exactly one run without a font.
    /// </summary>
    internal void SetSingleSegment(string text)
    {
        if (text == null)
        {
            return;
        }
        LinkInfo item = new LinkInfo();
        item.address = text;
        segments = new ArrayList();
        segments.Add(item);
    }

    /// <summary>
    /// The factor is 1.2 when enlarged and 1 otherwise. It is skipped without error when there is
    /// no sheet or the sheet's owner has no font. runFont must already be non-null here.
    /// </summary>
    internal void ApplyFontScale(Worksheet2 sheet, bool enlarged)
    {
        if (sheet == null)
        {
            return;
        }
        ColorList2 sheetFont = sheet.owner.njc;
        if (sheetFont == null)
        {
            return;
        }
        double scale = enlarged ? 1.2 : 1d;
        runFont.whd(sheetFont, scale);
    }

    /// <summary>
    /// Uses font as the block default only when no runFont exists yet. In that case no sheet
    /// scaling is applied, because scaling runs only for an existing runFont.
    /// </summary>
    internal void WriteRunsWithFont(ColorList2 font, TextBoxFormat textBox, Workbook2 book, bool scaled)
    {
        if (runFont != null)
        {
            ApplyFontScale(textBox.GetContext(), scaled);
        }
        else
        {
            runFont = font;
        }
        // Without an explicit Index, a text box whose abgn is set has its current angle reduced by
        // one instead.
        if (Index != -1)
        {
            textBox.SetAngle(Index);
        }
        else if (textBox.abgn != null)
        {
            textBox.SetAngle(textBox.GetAngle() - 1);
        }
        if (!isHeadDefault)
        {
            textBox.SetLineStyle(HeadAlignment);
        }
        if (!isTailDefault)
        {
            textBox.SetFillStyle(TailAlignment);
        }
        if (segments != null && segments.Count > 0)
        {
            // With exactly one run, no per-run entries are created. The run's font, or runFont
            // when the run has none, is written into the text box's single content format, and the
            // run text becomes the label.
            if (segments.Count == 1)
            {
                LinkInfo first = (LinkInfo)segments[0];
                ColorList2 firstFont = first.target;
                if (firstFont != null)
                {
                    // When the run has its own font, runFont is passed to it with factor 1 before
                    // it is used.
                    firstFont.whd(runFont, 1d);
                }
                else
                {
                    firstFont = runFont;
                }
                FontFormat content = textBox.BuildContent();
                if (firstFont != null)
                {
                    firstFont.whi(content);
                }
                textBox.ApplyLabel(first.address);
            }
            else
            {
                // Multi-run path. The entry list is replaced, so earlier entries on the text box
                // are dropped.
                textBox.SetEntries(new ArrayList());
                StringBuilder text = new StringBuilder();
                int start = 0;
                for (int i = 0; i < segments.Count; i++)
                {
                    LinkInfo item = (LinkInfo)segments[i];
                    // A null-address run is skipped without advancing start, so later offsets stay
                    // contiguous in the joined label.
                    if (item.address == null)
                    {
                        continue;
                    }
                    int length = item.address.Length;
                    // The offset is the length of all earlier kept runs. For example, runs "ab"
                    // and "cde" give segments (0,2) and (2,3) and the label "abcde".
                    Segment segment = new Segment(start, length, book, true);
                    ColorList2 itemFont = item.target;
                    if (itemFont != null)
                    {
                        item.target.whd(runFont, 1d);
                    }
                    else
                    {
                        itemFont = runFont;
                    }
                    FontFormat format = new FontFormat(book, (object)null, true);
                    // Each run's format first receives the context defaults, with the scaled flag.
                    // The run font is then applied on top, so a run without any font still gets
                    // the defaults.
                    TextBoxFormat.ApplyDefaultFormat(textBox.GetContext(), format, scaled);
                    if (itemFont != null)
                    {
                        itemFont.whd(format);
                    }
                    segment.ajsb(format);
                    start += length;
                    text.Append(item.address);
                    textBox.GetEntries().Add(segment);
                }
                textBox.ApplyLabel(text.ToString());
            }
        }
        if (RawText != null)
        {
            // The raw text goes out after the label and the runs. The border is written last on
            // every path.
            textBox.__n4e07408562bedb8b60ce05c1(RawText);
        }
        textBox.SetBorder(borderStyle);
    }

    /// <summary>
    /// Unlike WriteRunsWithFont, this creates an empty runFont when none exists and always applies
    /// sheet scaling.
    /// </summary>
    internal void WriteSegmentRuns(TextBoxFormat textBox, Workbook2 book, bool scaled)
    {
        if (runFont == null)
        {
            runFont = new ColorList2();
        }
        ApplyFontScale(textBox.GetContext(), scaled);
        // Writes 360 only for scaled output, and only when the font does not already flag a
        // height.
        if (scaled && !runFont.wge.whq(FlagValue.Height))
        {
            runFont.whi(360);
        }
        // Turns bold on unless the font already flags a bold value. An explicit non-bold setting
        // is therefore left alone.
        if (!runFont.wge.whq(FlagValue.Bold))
        {
            runFont.wha(true);
        }
        // With no resolved content, the font is registered through CellTokenMapper and its index
        // is stored. Otherwise the font is written into the existing content.
        if (textBox.ResolveContent() == null)
        {
            textBox.SetIndex(CellTokenMapper.WriteItems(runFont, book));
        }
        else
        {
            runFont.whd(textBox.BuildContent());
        }
        if (Index != -1)
        {
            textBox.SetAngle(Index);
        }
        if (!isHeadDefault)
        {
            textBox.SetLineStyle(HeadAlignment);
        }
        if (!isTailDefault)
        {
            textBox.SetFillStyle(TailAlignment);
        }
        if (segments != null && segments.Count > 0)
        {
            if (segments.Count == 1)
            {
                LinkInfo first = (LinkInfo)segments[0];
                ColorList2 firstFont = first.target;
                if (firstFont == null)
                {
                    firstFont = runFont;
                }
                if (firstFont != null)
                {
                    firstFont.whd(textBox.BuildContent());
                }
                textBox.ApplyLabel(first.address);
            }
            else
            {
                textBox.SetEntries(new ArrayList());
                StringBuilder text = new StringBuilder();
                int start = 0;
                for (int i = 0; i < segments.Count; i++)
                {
                    LinkInfo item = (LinkInfo)segments[i];
                    if (item.address == null)
                    {
                        continue;
                    }
                    int length = item.address.Length;
                    Segment segment = new Segment(start, length, book, true);
                    // A run without its own font writes runFont into the segment's own format
                    // (ajsd). A run with its own font first receives runFont with factor 1 and is
                    // then written into a fresh FontFormat.
                    if (item.target == null)
                    {
                        runFont.whd(segment.ajsd());
                    }
                    else
                    {
                        item.target.whd(runFont, 1d);
                        FontFormat format = new FontFormat(book, (object)null, true);
                        item.target.whd(format);
                        segment.ajsb(format);
                    }
                    start += length;
                    text.Append(item.address);
                    textBox.GetEntries().Add(segment);
                }
                textBox.ApplyLabel(text.ToString());
            }
        }
        if (RawText != null)
        {
            textBox.__n4e07408562bedb8b60ce05c1(RawText);
        }
        textBox.SetBorder(borderStyle);
    }

    /// <summary>
    /// Only a non-empty RawText is forwarded, unlike the text box writers, which also forward "".
    /// </summary>
    internal void WriteCellContents(AttributeSet cell, Workbook2 book)
    {
        if (RawText != null && RawText != "")
        {
            cell.abkt(RawText);
        }
        // With no block font and a Region2 target, runs are written without any fallback font, and
        // the method returns before rotation, alignment and border are written.
        if (runFont == null)
        {
            if (cell.ablv() != null && cell.ablv() is Region2)
            {
                if (segments == null)
                {
                    return;
                }
                // The single run sets the cell text and abkn(false). A null address or a run
                // without a font stops processing at that point.
                if (segments.Count == 1)
                {
                    LinkInfo first = (LinkInfo)segments[0];
                    if (first.address == null)
                    {
                        return;
                    }
                    cell.abku(first.address);
                    cell.abkn(false);
                    ColorList2 firstFont = first.target;
                    if (firstFont == null)
                    {
                        return;
                    }
                    if (cell.ResolveContent() == null)
                    {
                        cell.SetIndex(CellTokenMapper.WriteItems(firstFont, book));
                        return;
                    }
                    firstFont.whd(cell.BuildContent());
                    return;
                }
                cell.abku(new ArrayList());
                StringBuilder regionText = new StringBuilder();
                int regionStart = 0;
                for (int i = 0; i < segments.Count; i++)
                {
                    LinkInfo item = (LinkInfo)segments[i];
                    if (item.address == null)
                    {
                        continue;
                    }
                    int length = item.address.Length;
                    Segment segment = new Segment(regionStart, length, book, true);
                    // In the region path, only runs with their own font get a format. Other
                    // segments keep what the Segment constructor gave them.
                    if (item.target != null)
                    {
                        FontFormat format = new FontFormat(book, (object)null, true);
                        item.target.whd(format);
                        segment.ajsb(format);
                    }
                    regionStart += length;
                    regionText.Append(item.address);
                    cell.abkx().Add(segment);
                }
                // abkn(false) is called only when at least one run contributed text. With all
                // addresses null, the text is set to "".
                if (regionText.Length > 0)
                {
                    cell.abkn(false);
                }
                cell.abku(regionText.ToString());
                return;
            }
            // Any other target gets an empty default font so that scaling and the remaining steps
            // can proceed.
            runFont = new ColorList2();
        }
        ApplyFontScale(cell.GetContext(), false);
        if (Index != -1)
        {
            // abkt is called with several argument types (raw text, rotation, head alignment,
            // border). Each call picks its overload from the argument type.
            cell.abkt(Index);
        }
        if (!isHeadDefault)
        {
            cell.abkt(HeadAlignment);
        }
        if (!isTailDefault)
        {
            cell.abkm(TailAlignment);
        }
        // Without runs, only the font is written. The cell text is left unchanged.
        if (segments == null)
        {
            if (cell.ResolveContent() == null)
            {
                cell.SetIndex(CellTokenMapper.WriteItems(runFont, book));
            }
            else
            {
                runFont.whd(cell.BuildContent());
            }
        }
        else if (segments.Count == 1)
        {
            LinkInfo first = (LinkInfo)segments[0];
            if (first.address != null)
            {
                cell.abku(first.address);
                ColorList2 firstFont = first.target;
                // The run's own font is used as is. runFont is not passed into it here, unlike the
                // multi-run branch.
                if (first.target == null)
                {
                    firstFont = runFont;
                }
                if (firstFont != null)
                {
                    if (cell.ResolveContent() == null)
                    {
                        cell.SetIndex(CellTokenMapper.WriteItems(firstFont, book));
                    }
                    else
                    {
                        firstFont.whd(cell.BuildContent());
                    }
                }
            }
        }
        else
        {
            // The cell-level font is written before the runs, so the cell carries runFont while
            // each segment carries its own override.
            if (cell.ResolveContent() == null)
            {
                cell.SetIndex(CellTokenMapper.WriteItems(runFont, book));
            }
            else
            {
                runFont.whd(cell.BuildContent());
            }
            cell.abku(new ArrayList());
            StringBuilder text = new StringBuilder();
            int start = 0;
            for (int i = 0; i < segments.Count; i++)
            {
                LinkInfo item = (LinkInfo)segments[i];
                if (item.address == null)
                {
                    continue;
                }
                int length = item.address.Length;
                Segment segment = new Segment(start, length, book, true);
                if (item.target == null)
                {
                    runFont.whd(segment.ajsd());
                }
                else
                {
                    item.target.whd(runFont, 1d);
                    FontFormat format = new FontFormat(book, (object)null, true);
                    item.target.whd(format);
                    segment.ajsb(format);
                }
                start += length;
                text.Append(item.address);
                cell.abkx().Add(segment);
            }
            cell.abku(text.ToString());
        }
        cell.abkt(borderStyle);
    }

    /// <summary>
    /// Writes only rotation, font index and style. Runs, alignments and RawText are not used. The
    /// font is scaled and registered only when a runFont exists.
    /// </summary>
    internal void WriteFormattedPart(Coordinate2 part, Worksheet2 sheet, Workbook2 book)
    {
        if (Index != -1)
        {
            part.SetLatitudeUnchecked(Index);
        }
        if (runFont != null)
        {
            ApplyFontScale(sheet, false);
            part.CurrentIndex = CellTokenMapper.WriteItems(runFont, book);
        }
        part.Style = borderStyle;
    }

    /// <summary>
    /// New runs are appended after any existing row name. For example, Name "ab" with runs "cd" and
    /// "e" gives segments (2,2) and (4,1) and the name "abcde".
    /// </summary>
    internal void WriteParagraphs(SheetRow row, Workbook2 book)
    {
        row.StartKind = TailAlignment;
        if (runFont != null)
        {
            // With a block font, its registered index becomes the row Extent. Without one, the
            // first run's own format may supply it below.
            row.Extent = CellTokenMapper.WriteItems(runFont, book);
        }
        if (segments != null)
        {
            if (row.Runs == null)
            {
                row.Runs = new ArrayList();
            }
            StringBuilder text = new StringBuilder();
            int start = 0;
            if (row.Name != null)
            {
                start = row.Name.Length;
            }
            for (int i = 0; i < segments.Count; i++)
            {
                LinkInfo item = (LinkInfo)segments[i];
                if (item.address == null)
                {
                    continue;
                }
                int length = item.address.Length;
                Segment segment = new Segment(start, length, book, true);
                FontFormat format = null;
                if (item.target == null)
                {
                    if (runFont != null)
                    {
                        runFont.whd(segment.ajsd());
                    }
                }
                else
                {
                    // When a run's font has no value from whg and the row table has display text,
                    // a font name is resolved from the workbook palette and assigned to the run.
                    if (item.target.whg() == null && row.BuildTable().DisplayText != null)
                    {
                        Workbook3 workbook = book.rdq();
                        // A zero from BookModel.xhi() selects the lookup that uses the run font's
                        // whd() and whe() values. Otherwise xhi() itself is passed.
                        if (workbook.BookModel.xhi() == 0)
                        {
                            bool useTheme = true;
                            // useTheme turns false only when the lower-cased display text equals
                            // the value returned by RecordTableEnumerator.b.
                            if (row.BuildTable().DisplayText.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                useTheme = false;
                            }
                            string fontName = workbook.palette.aymq.aymm(item.target.whd(), item.target.whe(), useTheme);
                            if (fontName != null)
                            {
                                item.target.wha(fontName);
                            }
                        }
                        else
                        {
                            bool useTheme = true;
                            if (row.BuildTable().DisplayText.ToLower() == MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("", 1))
                            {
                                useTheme = false;
                            }
                            string fontName = workbook.palette.aymq.aymm(workbook.BookModel.xhi(), useTheme);
                            if (fontName != null)
                            {
                                item.target.wha(fontName);
                            }
                        }
                    }
                    // The table's colour data is applied only when the run font's whj value exists
                    // and reports fnq().
                    if (item.target.whj() != null && item.target.whj().fnq())
                    {
                        item.target.whd(row.BuildTable().ColorData);
                    }
                    item.target.whd(runFont, 1d);
                    format = new FontFormat(book, (object)null, true);
                    item.target.whd(format);
                    segment.ajsb(format);
                }
                start += length;
                text.Append(item.address);
                row.Runs.Add(segment);
                // This applies only at index 0, so when the first run has a null address or no own
                // font, Extent stays unset.
                if (runFont == null && i == 0 && format != null)
                {
                    row.Extent = CellTokenMapper.AppendToList(format, book);
                }
            }
            if (row.Name == null)
            {
                row.SetName(text.ToString());
            }
            else
            {
                row.SetName(row.Name + text.ToString());
            }
        }
        // The style name is applied last, after the row name has been extended.
        if (styleName != null)
        {
            row.GetLayout().avqu(AttributeKind.StyleName, styleName);
        }
    }

    /// <summary>
    /// Shapes take a single text value, so only the first run is read and the others are ignored. A
    /// non-null run list is assumed to hold at least one entry.
    /// </summary>
    internal void WriteValueElement(ShapeFormat2 shape, Workbook2 book)
    {
        if (RawText != null)
        {
            shape.SetEncodedFormula(RawText);
        }
        if (runFont == null)
        {
            runFont = new ColorList2();
        }
        ApplyFontScale(shape.GetContext(), false);
        if (Index != -1)
        {
            // The head alignment maps to VerticalAlignment and the tail alignment maps to
            // HorizontalAlignment.
            shape.Rotation2 = Index;
        }
        if (!isHeadDefault)
        {
            shape.VerticalAlignment = HeadAlignment;
        }
        if (!isTailDefault)
        {
            shape.HorizontalAlignment = TailAlignment;
        }
        if (segments != null)
        {
            LinkInfo first = (LinkInfo)segments[0];
            if (first.address != null)
            {
                shape.Text = first.address;
                ColorList2 firstFont = first.target;
                // The first run's own font is used as is, without receiving runFont, and runFont
                // stands in only when the run has none.
                if (first.target == null)
                {
                    firstFont = runFont;
                }
                if (firstFont != null)
                {
                    if (shape.ResolveContent() == null)
                    {
                        shape.SetIndex(CellTokenMapper.WriteItems(firstFont, book));
                    }
                    else
                    {
                        firstFont.whd(shape.BuildContent());
                    }
                }
            }
        }
        else if (shape.ResolveContent() == null)
        {
            shape.SetIndex(CellTokenMapper.WriteItems(runFont, book));
        }
        else
        {
            runFont.whd(shape.BuildContent());
        }
        shape.Border = borderStyle;
    }
}
