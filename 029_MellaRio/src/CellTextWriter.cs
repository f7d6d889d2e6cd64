/*
 * Holds pending text and formatting for one cell-like target and writes it into several target
 * types. The held state is a list of text runs, an optional plain text, a current style, a column
 * index and two alignments with "use default" flags. ParseBracedValue or SetText fills the run
 * list with a single run, and each Write* method then pushes the state onto an ElementModel,
 * RangeFormat, SampleReading, AttributeList or CellFormat2. In the multi-run paths, each
 * CellRange2 starts at the summed lengths of the earlier non-null runs, and the target text is set
 * to all the run texts joined together. Several writers first replace a null currentStyle with a
 * new EntryNode2 and then merge the sheet's style into it through ApplyColor, so calling a writer
 * changes this object's own state.
 */
using System.Collections;
using System.Text;

internal class CellTextWriter
{
    internal bool isDirty;
    internal EntryNode2 currentStyle;
    internal bool isWrapped;
    internal ArrayList textRuns;
    internal string fontName;
    internal string plainText;
    /// <summary>
    /// A value of -1 means no column index was set, and every writer skips forwarding it in that
    /// case.
    /// </summary>
    internal int columnIndex = -1;
    /// <summary>
    /// Both flags stay true until the matching alignment setter runs. Writers forward an alignment
    /// only when its flag is false, except WriteHyperlinkRuns, which always sends
    /// VerticalAlignment.
    /// </summary>
    internal bool useDefaultHorizontal = true;
    internal bool useDefaultVertical = true;
    private Alignment2 horizontalAlignment = Alignment2.General;
    private Alignment2 verticalAlignment = Alignment2.Bottom;
    /// <summary>
    /// Most writers pass this value to the target as their last step. WriteHyperlinkRuns and the
    /// early-return paths of WriteCellRuns do not.
    /// </summary>
    internal AlignmentKind5 emptyValue = AlignmentKind5.General;

    public Alignment2 HorizontalAlignment
    {
        get { return this.horizontalAlignment; }
        // Any assignment clears the default flag, even assigning General. After that, writers
        // forward the alignment explicitly.
        set
        {
            this.horizontalAlignment = value;
            this.useDefaultHorizontal = false;
        }
    }

    public Alignment2 VerticalAlignment
    {
        get { return this.verticalAlignment; }
        // As with HorizontalAlignment, any assignment, including Bottom, makes writers forward the
        // vertical alignment.
        set
        {
            this.verticalAlignment = value;
            this.useDefaultVertical = false;
        }
    }

    /// <summary>
    /// Stores text as plainText even when value is null, and in that case the run list stays
    /// untouched. At most one leading '{' and one trailing '}' are removed, each on its own:
    /// "{abc}" and "{abc" both become "abc". "{}" becomes "{" removed to "}", then "}" removed to
    /// "", so SetText stores one run with an empty string.
    /// </summary>
    internal void ParseBracedValue(string text, string value)
    {
        this.plainText = text;
        if (value == null)
        {
            return;
        }
        if (value.Length > 0 && value[0] == '{')
        {
            value = value.Substring(1);
        }
        int length = value.Length;
        if (length > 0 && value[length - 1] == '}')
        {
            value = value.Substring(0, length - 1);
        }
        this.SetText(value);
    }

    /// <summary>
    /// Returns null when no run list exists. Otherwise it joins the non-null run texts, giving ""
    /// for an empty list or for runs that are all null.
    /// </summary>
    internal string ConcatenatedText
    {
        get
        {
            if (this.textRuns == null)
            {
                return null;
            }
            StringBuilder builder = new StringBuilder();
            for (int index = 0; index < this.textRuns.Count; index++)
            {
                EntryDescriptor entry = (EntryDescriptor)this.textRuns[index];
                if (entry.adwd != null)
                {
                    builder.Append(entry.adwd);
                }
            }
            return builder.ToString();
        }
    }

    /// <summary>
    /// Replaces the whole run list with one new run holding value, with no style node. A null value
    /// leaves any existing list in place.
    /// </summary>
    internal void SetText(string value)
    {
        if (value == null)
        {
            return;
        }
        EntryDescriptor entry = new EntryDescriptor();
        entry.adwd = value;
        this.textRuns = new ArrayList();
        this.textRuns.Add(entry);
    }

    /// <summary>
    /// Returns without change when the sheet or its apgq.allm is null. Otherwise it merges that
    /// source into currentStyle, so currentStyle must not be null at this point; every caller in
    /// this class either checks it or creates it first.
    /// </summary>
    internal void ApplyColor(SheetModel sheet, bool enlarged)
    {
        if (sheet == null)
        {
            return;
        }
        EntryNode2 source = sheet.apgq.allm;
        if (source == null)
        {
            return;
        }
        // An enlarged target scales the merged source by 1.2, for example a factor applied to a
        // size of 10 gives 12. Otherwise the factor is 1.
        double scale = enlarged ? 1.2 : 1d;
        this.currentStyle.xzz(source, scale);
    }

    /// <summary>
    /// If a currentStyle already exists, the sheet style from element.nyq() is merged into it. If
    /// not, the passed style is adopted as is, with no sheet merge.
    /// </summary>
    internal void WriteStyledRuns(EntryNode2 style, ElementModel element, Workbook2 workbook, bool enlarged)
    {
        if (this.currentStyle != null)
        {
            this.ApplyColor(element.nyq(), enlarged);
        }
        else
        {
            this.currentStyle = style;
        }
        if (this.columnIndex != -1)
        {
            element.trz(this.columnIndex);
        }
        if (!this.useDefaultHorizontal)
        {
            element.trw(this.HorizontalAlignment);
        }
        if (!this.useDefaultVertical)
        {
            element.tru(this.VerticalAlignment);
        }
        if (this.textRuns != null && this.textRuns.Count > 0)
        {
            // In the single-run path, the run's own node is merged with currentStyle. A run
            // without a node uses currentStyle directly. Whichever style results is then passed
            // the element's font through xzu.
            if (this.textRuns.Count == 1)
            {
                EntryDescriptor first = (EntryDescriptor)this.textRuns[0];
                EntryNode2 firstStyle = first.Node;
                if (firstStyle != null)
                {
                    firstStyle.xzz(this.currentStyle, 1d);
                }
                else
                {
                    firstStyle = this.currentStyle;
                }
                ExcelFont elementFont = element.__n19581e27de7ced00ff1ce50b();
                if (firstStyle != null)
                {
                    firstStyle.xzu(elementFont);
                }
                element.tse(first.adwd);
            }
            else
            {
                // In the multi-run path, the element's range list is reset first. Runs with null
                // text are skipped without moving the offset. For example, runs "ab", null and
                // "cde" give ranges (0,2) and (2,3) and the text "abcde".
                element.tru(new ArrayList());
                StringBuilder builder = new StringBuilder();
                int offset = 0;
                for (int index = 0; index < this.textRuns.Count; index++)
                {
                    EntryDescriptor run = (EntryDescriptor)this.textRuns[index];
                    if (run.adwd == null)
                    {
                        continue;
                    }
                    int length = run.adwd.Length;
                    CellRange2 range = new CellRange2(offset, length, workbook, true);
                    EntryNode2 runStyle = run.Node;
                    if (runStyle != null)
                    {
                        run.Node.xzz(this.currentStyle, 1d);
                    }
                    else
                    {
                        runStyle = this.currentStyle;
                    }
                    // Each run gets a new font, seeded from the sheet through ElementModel.tru
                    // with the enlarged flag, and then overlaid with the run's style.
                    ExcelFont font = new ExcelFont(workbook, null, true);
                    ElementModel.tru(element.nyq(), font, enlarged);
                    if (runStyle != null)
                    {
                        runStyle.xzz(font);
                    }
                    range.akmx(font);
                    offset += length;
                    builder.Append(run.adwd);
                    element.tsb().Add(range);
                }
                element.tse(builder.ToString());
            }
        }
        // Plain text is forwarded after the runs have been written, including an empty string.
        if (this.plainText != null)
        {
            element.__n4e07408562bedb8b60ce05c1(this.plainText);
        }
        element.tru(this.emptyValue);
    }

    /// <summary>
    /// Unlike WriteStyledRuns, this writer always ensures a currentStyle exists and always merges
    /// the sheet style into it.
    /// </summary>
    internal void WriteRichTextRuns(ElementModel element, Workbook2 workbook, bool enlarged)
    {
        if (this.currentStyle == null)
        {
            this.currentStyle = new EntryNode2();
        }
        this.ApplyColor(element.nyq(), enlarged);
        // When enlarged and currentStyle.xzd.yal(Size) is false, the style's xzu is set to 360.
        // The Bold flag is then forced on unless yal already reports Bold, so these defaults never
        // override values the style already carries.
        if (enlarged && !this.currentStyle.xzd.yal(spr1655.Size))
        {
            this.currentStyle.xzu(360);
        }
        if (!this.currentStyle.xzd.yal(spr1655.Bold))
        {
            this.currentStyle.xzx(true);
        }
        // If the element has no nyx yet, a new one is built from currentStyle with
        // ValueConverter4.adru. Otherwise currentStyle is merged into the element's existing font.
        if (element.nyx() == null)
        {
            element.nyz(ValueConverter4.adru(this.currentStyle, workbook));
        }
        else
        {
            this.currentStyle.xzz(element.__n19581e27de7ced00ff1ce50b());
        }
        if (this.columnIndex != -1)
        {
            element.trz(this.columnIndex);
        }
        if (!this.useDefaultHorizontal)
        {
            element.trw(this.HorizontalAlignment);
        }
        if (!this.useDefaultVertical)
        {
            element.tru(this.VerticalAlignment);
        }
        if (this.textRuns != null && this.textRuns.Count > 0)
        {
            if (this.textRuns.Count == 1)
            {
                // Here the run's node is used without merging currentStyle into it, which is a
                // difference from WriteStyledRuns.
                EntryDescriptor first = (EntryDescriptor)this.textRuns[0];
                EntryNode2 firstStyle = first.Node;
                if (firstStyle == null)
                {
                    firstStyle = this.currentStyle;
                }
                if (firstStyle != null)
                {
                    firstStyle.xzz(element.__n19581e27de7ced00ff1ce50b());
                }
                element.tse(first.adwd);
            }
            else
            {
                element.tru(new ArrayList());
                StringBuilder builder = new StringBuilder();
                int offset = 0;
                for (int index = 0; index < this.textRuns.Count; index++)
                {
                    EntryDescriptor run = (EntryDescriptor)this.textRuns[index];
                    if (run.adwd == null)
                    {
                        continue;
                    }
                    int length = run.adwd.Length;
                    CellRange2 range = new CellRange2(offset, length, workbook, true);
                    // A run without a node has currentStyle written straight into the range's own
                    // font from akmz. A run with a node has currentStyle merged into that node
                    // first and is then given a new font of its own.
                    if (run.Node == null)
                    {
                        this.currentStyle.xzz(range.akmz());
                    }
                    else
                    {
                        run.Node.xzz(this.currentStyle, 1d);
                        ExcelFont font = new ExcelFont(workbook, null, true);
                        run.Node.xzz(font);
                        range.akmx(font);
                    }
                    offset += length;
                    builder.Append(run.adwd);
                    element.tsb().Add(range);
                }
                element.tse(builder.ToString());
            }
        }
        if (this.plainText != null)
        {
            element.__n4e07408562bedb8b60ce05c1(this.plainText);
        }
        element.tru(this.emptyValue);
    }

    /// <summary>
    /// Plain text is forwarded only when it is non-empty, whereas the other writers also forward
    /// "".
    /// </summary>
    internal void WriteCellRuns(RangeFormat format, Workbook2 workbook)
    {
        if (this.plainText != null && this.plainText != "")
        {
            format.ock(this.plainText);
        }
        if (this.currentStyle == null)
        {
            // With no currentStyle and a CellRecord2 target, runs are written using only their own
            // styles. The method then returns without ApplyColor, alignments, column index or
            // emptyValue. Any other target gets a new currentStyle and continues down the full
            // path below.
            if (format.odm() is CellRecord2)
            {
                if (this.textRuns == null)
                {
                    return;
                }
                // This branch is also taken for an empty list. In that case the ranges are reset,
                // the text is set to "", and Visible is left unchanged.
                if (this.textRuns.Count != 1)
                {
                    format.ocl(new ArrayList());
                    StringBuilder builder = new StringBuilder();
                    int offset = 0;
                    for (int index = 0; index < this.textRuns.Count; index++)
                    {
                        EntryDescriptor run = (EntryDescriptor)this.textRuns[index];
                        if (run.adwd == null)
                        {
                            continue;
                        }
                        int length = run.adwd.Length;
                        CellRange2 range = new CellRange2(offset, length, workbook, true);
                        // Runs without a node add a range with no explicit font, because no
                        // currentStyle exists on this path.
                        if (run.Node != null)
                        {
                            ExcelFont font = new ExcelFont(workbook, null, true);
                            run.Node.xzz(font);
                            range.akmx(font);
                        }
                        offset += length;
                        builder.Append(run.adwd);
                        format.Entries.Add(range);
                    }
                    // Visible is cleared only when at least one non-null run contributed text.
                    if (builder.Length > 0)
                    {
                        format.Visible = false;
                    }
                    format.ocl(builder.ToString());
                    return;
                }
                // A single run with null text writes nothing. A single run with no style node
                // writes its text and clears Visible but leaves the font alone.
                EntryDescriptor single = (EntryDescriptor)this.textRuns[0];
                if (single.adwd == null)
                {
                    return;
                }
                format.ocl(single.adwd);
                format.Visible = false;
                EntryNode2 singleStyle = single.Node;
                if (singleStyle == null)
                {
                    return;
                }
                // If the format has no nyx, a new one is built from the style. Otherwise the style
                // is merged into the existing font. The same create-or-merge choice repeats in the
                // later branches.
                if (format.nyx() == null)
                {
                    format.nyz(ValueConverter4.adru(singleStyle, workbook));
                }
                else
                {
                    singleStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
                }
                return;
            }
            this.currentStyle = new EntryNode2();
        }
        // ApplyColor is always non-enlarged here, so the factor is 1.
        this.ApplyColor(format.nyq(), false);
        if (this.columnIndex != -1)
        {
            format.ock(this.columnIndex);
        }
        if (!this.useDefaultHorizontal)
        {
            format.ock(this.HorizontalAlignment);
        }
        if (!this.useDefaultVertical)
        {
            format.ocd(this.VerticalAlignment);
        }
        // Without any runs, only the style reaches the target, through its font.
        if (this.textRuns == null)
        {
            if (format.nyx() == null)
            {
                format.nyz(ValueConverter4.adru(this.currentStyle, workbook));
            }
            else
            {
                this.currentStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
            }
        }
        else if (this.textRuns.Count == 1)
        {
            EntryDescriptor first = (EntryDescriptor)this.textRuns[0];
            // If the single run's text is null, neither text nor style is written.
            if (first.adwd != null)
            {
                format.ocl(first.adwd);
                EntryNode2 firstStyle = first.Node;
                if (first.Node == null)
                {
                    firstStyle = this.currentStyle;
                }
                if (firstStyle != null)
                {
                    if (format.nyx() == null)
                    {
                        format.nyz(ValueConverter4.adru(firstStyle, workbook));
                    }
                    else
                    {
                        firstStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
                    }
                }
            }
        }
        else
        {
            // In the multi-run case, currentStyle becomes the format's base font before the
            // per-run ranges are added.
            if (format.nyx() == null)
            {
                format.nyz(ValueConverter4.adru(this.currentStyle, workbook));
            }
            else
            {
                this.currentStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
            }
            format.ocl(new ArrayList());
            StringBuilder builder = new StringBuilder();
            int offset = 0;
            for (int index = 0; index < this.textRuns.Count; index++)
            {
                EntryDescriptor run = (EntryDescriptor)this.textRuns[index];
                if (run.adwd == null)
                {
                    continue;
                }
                int length = run.adwd.Length;
                CellRange2 range = new CellRange2(offset, length, workbook, true);
                if (run.Node == null)
                {
                    this.currentStyle.xzz(range.akmz());
                }
                else
                {
                    run.Node.xzz(this.currentStyle, 1d);
                    ExcelFont font = new ExcelFont(workbook, null, true);
                    run.Node.xzz(font);
                    range.akmx(font);
                }
                offset += length;
                builder.Append(run.adwd);
                format.Entries.Add(range);
            }
            format.ocl(builder.ToString());
        }
        format.ock(this.emptyValue);
    }

    /// <summary>
    /// Forwards only the column index, the style and emptyValue, and no alignment. ApplyColor runs
    /// only when a currentStyle exists, so this method never creates one.
    /// </summary>
    internal void WriteFontRun(SampleReading reading, SheetModel sheet, Workbook2 workbook)
    {
        if (this.columnIndex != -1)
        {
            reading.qma(this.columnIndex);
        }
        if (this.currentStyle != null)
        {
            this.ApplyColor(sheet, false);
            reading.qly(ValueConverter4.adru(this.currentStyle, workbook));
        }
        reading.qmb(this.emptyValue);
    }

    /// <summary>
    /// Appends to any text the attributes already hold. Offsets start at the existing text's
    /// length, and the final text is the existing text followed by the runs. For example, existing
    /// "ab" with runs "cd" and "e" gives ranges (2,2) and (4,1) and the text "abcde".
    /// </summary>
    internal void WriteHyperlinkRuns(AttributeList attributes, Workbook2 workbook)
    {
        const int stringKey = 10;
        attributes.kxa(this.VerticalAlignment);
        if (this.currentStyle != null)
        {
            attributes.kxj(ValueConverter4.adru(this.currentStyle, workbook));
        }
        if (this.textRuns != null)
        {
            // A range list is created only when none exists, so earlier ranges are kept and new
            // ones are appended after them.
            if (attributes.kxo() == null)
            {
                attributes.kxa(new ArrayList());
            }
            StringBuilder builder = new StringBuilder();
            int offset = 0;
            if (attributes.kxh() != null)
            {
                offset = attributes.kxh().Length;
            }
            for (int index = 0; index < this.textRuns.Count; index++)
            {
                EntryDescriptor run = (EntryDescriptor)this.textRuns[index];
                if (run.adwd == null)
                {
                    continue;
                }
                int length = run.adwd.Length;
                CellRange2 range = new CellRange2(offset, length, workbook, true);
                ExcelFont font = null;
                if (run.Node == null)
                {
                    if (this.currentStyle != null)
                    {
                        this.currentStyle.xzz(range.akmz());
                    }
                }
                else
                {
                    // A run node with no yad value gets a color name derived through the
                    // workbook's evaluation context, but only if the attributes' font has a scheme
                    // name. Which aaux overload is used depends on whether acaq() is 0. useScheme
                    // is false only when the lowercased scheme name equals the value from
                    // CellsColor.b.
                    if (run.Node.yad() == null && attributes.kxk().GetSchemeName() != null)
                    {
                        EvaluationContext context = workbook.fev();
                        if (context.ahgo().acaq() == 0)
                        {
                            bool useScheme = !(attributes.kxk().GetSchemeName().ToLower() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
                            string colorName = context.ahgd.anhg.aaux(run.Node.xzz(), run.Node.yaa(), useScheme);
                            if (colorName != null)
                            {
                                run.Node.yac(colorName);
                            }
                        }
                        else
                        {
                            bool useScheme = !(attributes.kxk().GetSchemeName().ToLower() == MellaRio.Core.Converter.Spreadsheet.ExcelStyle.CellsColor.b("", stringKey));
                            string colorName = context.ahgd.anhg.aaux(context.ahgo().acaq(), useScheme);
                            if (colorName != null)
                            {
                                run.Node.yac(colorName);
                            }
                        }
                    }
                    // When yae is present and amze() is true, the attributes' ColorInfo is merged
                    // into the run node before currentStyle is.
                    if (run.Node.yae() != null && run.Node.yae().amze())
                    {
                        run.Node.xzz(attributes.kxk().ColorInfo);
                    }
                    run.Node.xzz(this.currentStyle, 1d);
                    font = new ExcelFont(workbook, null, true);
                    run.Node.xzz(font);
                    range.akmx(font);
                }
                offset += length;
                builder.Append(run.adwd);
                attributes.kxo().Add(range);
                // When no currentStyle exists, the font built for the first list entry becomes the
                // attributes' font. This happens only if that entry had text and a style node;
                // otherwise font stays null or the entry was skipped.
                if (this.currentStyle == null && index == 0 && font != null)
                {
                    attributes.kxj(ValueConverter4.adru(font, workbook));
                }
            }
            // Either sets the new text or appends it to the existing text, matching the offsets
            // chosen above.
            if (attributes.kxh() == null)
            {
                attributes.kxj(builder.ToString());
            }
            else
            {
                attributes.kxj(attributes.kxh() + builder.ToString());
            }
        }
        // The font name is stored under PropertyKey2.FontName whenever one was set, whether or not
        // any runs exist.
        if (this.fontName != null)
        {
            attributes.kxd().auph(PropertyKey2.FontName, this.fontName);
        }
    }

    /// <summary>
    /// Only the first run is written; any further runs in the list are ignored.
    /// </summary>
    internal void WriteSimpleRun(CellFormat2 format, Workbook2 workbook)
    {
        if (this.plainText != null)
        {
            format.obb(this.plainText);
        }
        if (this.currentStyle == null)
        {
            this.currentStyle = new EntryNode2();
        }
        this.ApplyColor(format.nyq(), false);
        if (this.columnIndex != -1)
        {
            format.oax(this.columnIndex);
        }
        if (!this.useDefaultHorizontal)
        {
            format.oax(this.HorizontalAlignment);
        }
        if (!this.useDefaultVertical)
        {
            format.oav(this.VerticalAlignment);
        }
        // With runs present, the first run's text and its style (or currentStyle when the run has
        // no node) are written, with the style going through the same create-or-merge choice on
        // the format's font.
        if (this.textRuns != null)
        {
            EntryDescriptor first = (EntryDescriptor)this.textRuns[0];
            if (first.adwd != null)
            {
                format.oav(first.adwd);
                EntryNode2 firstStyle = first.Node;
                if (first.Node == null)
                {
                    firstStyle = this.currentStyle;
                }
                if (firstStyle != null)
                {
                    if (format.nyx() == null)
                    {
                        format.nyz(ValueConverter4.adru(firstStyle, workbook));
                    }
                    else
                    {
                        firstStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
                    }
                }
            }
        }
        else if (format.nyx() == null)
        {
            format.nyz(ValueConverter4.adru(this.currentStyle, workbook));
        }
        else
        {
            this.currentStyle.xzz(format.__n19581e27de7ced00ff1ce50b());
        }
        // emptyValue is forwarded last, after every text and style update.
        format.oav(this.emptyValue);
    }
}
