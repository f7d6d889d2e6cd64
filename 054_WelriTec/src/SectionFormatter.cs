/// <summary>
/// Reads a section's attributes and child elements from the context's stream reader into a new
/// SectionProperties, and attaches it to the block only when at least one property was set.
/// ApplySection sets the order: section attributes first, then page borders from the block's
/// styles, offsets and spacing, then a derived value for attribute 2170, then child elements such
/// as columns and a background image, then line-numbering options. Column reading shares state
/// across calls: each column's start spacing is kept in a list in reading order and also added to
/// the previous column's space. Column widths are later rescaled to fit between the left and right
/// margins, and border spaces are clamped to MaxBorderSpacing.
/// </summary>
internal class SectionFormatter {
    /// <summary>
    /// Upper limit for a border's space; a larger space is replaced either by that side's padding
    /// or by this limit.
    /// </summary>
    private static readonly double MaxBorderSpacing = 31d;
    private SectionFormatter() {
    }
    internal static void ApplySection(DocumentContext4 context, HeaderFooterBlock block) {
        SectionProperties section = new SectionProperties(context.wwd());
        ReadSectionProperties(context, block, section);
        ApplyPageBorders(section, block);
        // Runs only when agvv() is nonzero, so the division never divides by zero. Example: agwe
        // 600, agvg 50, agwh 50 and agvv 4 give 500 / 4 - 0.25 = 124.75 under 2170, after which
        // agvw is reset to 0.
        if (section.agvv() != 0) {
            section.aguz(2170, (object)((section.agwe() - section.agvg() - section.agwh()) / section.agvv() - 0.25f));
            section.agvw(0);
        }
        // Runs after ReadSectionProperties has finished its attribute loop on the same reader.
        ReadSectionElements(context, section);
        AttributeOptions options = context.wxc();
        if (options != null) {
            // int.Parse throws if ahel() is null or not an integer.
            section.agvq(int.Parse(options.ahel()));
            if (options.aheq() == WelriTec.BookmarkStart.b("", 3)) {
                section.aguz(WelriTec.LineNumberingRestartMode.RestartPage);
            } else {
                section.aguz(WelriTec.LineNumberingRestartMode.Continuous);
            }
            if (options.aheo() != null) {
                section.agvg((float)UnitConverter4.nuj(UnitConverter4.nud(options.aheo())));
            }
        }
        // An empty section is dropped rather than attached to the block.
        if (section.Count > 0) {
            block.dhd(section);
        }
    }
    internal static void ApplyColumns(DocumentContext4 context, SectionProperties section) {
        DocumentStreamReader reader = context.wwf();
        // Resets the column collection, agwj and the flag before reading, so values from an
        // earlier call do not carry over.
        section.agwj(0);
        section.aguz(new WelriTec.Collections.ColumnCollection(context.wwd()));
        section.agwd(false);
        while (reader.jhb()) {
            string name = reader.jgq();
            if (name == WelriTec.BookmarkStart.b("", 6)) {
                section.agwa(reader.jgt());
            } else if (name == WelriTec.BookmarkStart.b("", 6)) {
                section.agwj(UnitConverter4.nud(reader.jgs()));
                section.agwd(true);
            }
        }
        // Holds one start spacing per column in reading order, so spacings[i] belongs to column i.
        System.Collections.ArrayList spacings = new System.Collections.ArrayList();
        float totalWidth = 0f;
        float lastSpacing = 0f;
        while (reader.jgy(WelriTec.BookmarkStart.b("", 6))) {
            string name = reader.jgq();
            if (name == WelriTec.BookmarkStart.b("", 6)) {
                WelriTec.Column column = ReadColumn(context, section, spacings, ref lastSpacing);
                section.agwq().Add(column);
                // Each width is truncated to an integer before being summed, so fractional parts
                // do not count toward the scale.
                totalWidth += (int)column.Width;
            } else if (name == WelriTec.BookmarkStart.b("", 6)) {
                section.agvi(true);
                SkipSeparatorAttributes(context);
            } else {
                reader.jgy();
            }
        }
        // The last column has no following column, so the end spacing recorded by the last
        // ReadColumn call is taken off its space.
        if (section.agwq().Count > 0) {
            section.agwq()[section.agwq().Count - 1].Space -= lastSpacing;
        }
        // Ratio of the summed widths to the width between the left and right margins. Example: two
        // columns of 300 on an area 400 wide give 1.5, so each becomes 200 before spacing is
        // subtracted.
        double scale = totalWidth / (section.agwc() - section.aguy().Left - section.aguy().Right);
        // Zero, negative or NaN ratios, such as 0 when no columns were read, fall back to 1 and
        // leave widths unscaled.
        if (!(scale > 0d)) {
            scale = 1d;
        }
        for (int i = 0; i < section.agwq().Count; i++) {
            WelriTec.Column column = section.agwq()[i];
            float width = (float)(column.Width / scale);
            float spacingDiff = 0f;
            // spacings[i + 1] exists for every column but the last, because each ReadColumn call
            // appends one entry.
            if (i < section.agwq().Count - 1) {
                spacingDiff = column.Space - (float)spacings[i + 1];
            }
            column.Width = width - (float)spacings[i] - spacingDiff;
        }
        // With no column elements, agwn() equal columns are generated: width is agwc less agwf,
        // agvw, the gaps between columns and the gutter times 20, shared evenly and divided by 20;
        // each gap is agwp() / 20.
        if (section.agwq().Count == 0) {
            for (int i = 0; i < section.agwn(); i++) {
                WelriTec.Column column = new WelriTec.Column(context.wwd());
                column.Space = section.agwp() / 20f;
                column.Width = (section.agwc() - section.agwf() - section.agvw() - (section.agwn() - 1) * section.agwp() - section.aguy().Gutter * 20f) / section.agwn() / 20f;
                section.agwq().Add(column);
            }
        }
    }
    /// <summary>
    /// A start spacing is added to the previous column's space; an end spacing is stored in
    /// lastSpacing, overwritten by each later column that has one, and added to this column's
    /// space. The start spacing, 0 if absent, is appended to spacings so the list keeps one entry
    /// per column.
    /// </summary>
    private static WelriTec.Column ReadColumn(DocumentContext4 context, SectionProperties section, System.Collections.ArrayList spacings, ref float lastSpacing) {
        DocumentStreamReader reader = context.wwf();
        WelriTec.Column column = new WelriTec.Column(section.Document);
        float startSpacing = 0f;
        while (reader.jhb()) {
            string name = reader.jgq();
            if (name == WelriTec.BookmarkStart.b("", 7)) {
                // A fixed substring is removed from the value before adet converts it.
                column.Width = ValueConverter.adet(reader.jgs().Replace(WelriTec.BookmarkStart.b("", 7), ""));
            } else if (name == WelriTec.BookmarkStart.b("", 7)) {
                startSpacing = (float)UnitConverter4.nts(reader.jgs());
                if (section.agwq().Count > 0) {
                    section.agwq()[section.agwq().Count - 1].Space += startSpacing;
                }
            } else if (name == WelriTec.BookmarkStart.b("", 7)) {
                lastSpacing = (float)UnitConverter4.nts(reader.jgs());
                column.Space += (float)UnitConverter4.nts(reader.jgs());
            }
        }
        spacings.Add((object)startSpacing);
        return column;
    }
    private static void SkipSeparatorAttributes(DocumentContext4 context) {
        // Consumes the element's remaining attributes without using them, so the next read starts
        // after them.
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb()) {
            reader.jgq();
        }
    }
    private static void ReadSectionElements(DocumentContext4 context, SectionProperties section) {
        DocumentStreamReader reader = context.wwf();
        // Child elements not handled here are passed to jgy() with no argument, as in
        // ApplyColumns.
        while (reader.jgy(WelriTec.BookmarkStart.b("", 5))) {
            string name = reader.jgq();
            if (name == WelriTec.BookmarkStart.b("", 5)) {
                ApplyColumns(context, section);
            } else if (name == WelriTec.BookmarkStart.b("", 5)) {
                WelriTec.Fields.ShapeObject shape = new WelriTec.Fields.ShapeObject((WelriTec.Interface.IDocument)context.wwd(), WelriTec.Documents.ShapeType.Image);
                ShapeWriter2.WriteShapeImage(context, shape, WelriTec.BookmarkStart.b("", 5));
                // The shape is added and the background shown only when image data was loaded;
                // otherwise the shape is discarded.
                if (shape.ImageData.HasImage) {
                    context.wwd().bjp(shape);
                    context.wwd().ViewSetup.DisplayBackgroundShape = true;
                }
            } else {
                reader.jgy();
            }
        }
    }
    private static void ReadSectionProperties(DocumentContext4 context, HeaderFooterBlock block, SectionProperties section) {
        DocumentStreamReader reader = context.wwf();
        while (reader.jhb()) {
            // Each attribute is first offered to wwa with the block's three objects; any attribute
            // wwa accepts is skipped here, so only the rest reach the table.
            if (DocumentContext4.wwa(reader, block.dhf()) || DocumentContext4.wwa(reader, block.dhe()) || DocumentContext4.wwa(reader, block.dhd())) {
                continue;
            }
            string name = reader.jgq();
            if (name == null) {
                continue;
            }
            // The name-to-case table is built on first use, cached in a static field and reused on
            // later calls; names not in it are ignored.
            if (LookupTables.ahzg == null) {
                System.Collections.Generic.Dictionary<string, int> table = new System.Collections.Generic.Dictionary<string, int>(9);
                table.Add(WelriTec.BookmarkStart.b("", 11), 0);
                table.Add(WelriTec.BookmarkStart.b("", 11), 1);
                table.Add(WelriTec.BookmarkStart.b("", 11), 2);
                table.Add(WelriTec.BookmarkStart.b("", 11), 3);
                table.Add(WelriTec.BookmarkStart.b("", 11), 4);
                table.Add(WelriTec.BookmarkStart.b("", 11), 5);
                table.Add(WelriTec.BookmarkStart.b("", 11), 6);
                table.Add(WelriTec.BookmarkStart.b("", 11), 7);
                table.Add(WelriTec.BookmarkStart.b("", 11), 8);
                LookupTables.ahzg = table;
            }
            int index;
            if (!LookupTables.ahzg.TryGetValue(name, out index)) {
                continue;
            }
            switch (index) {
            case 0:
                // The page-number style is left unset when the value equals this constant.
                if (reader.jgs() != WelriTec.BookmarkStart.b("", 11)) {
                    section.aguz(CharacterCodes.ParsePageNumberStyle(reader.jgs()));
                }
                break;
            case 1:
                section.aguz(2260, (object)(float)UnitConverter4.nts(reader.jgs()));
                break;
            case 2:
                section.aguz(2270, (object)(float)UnitConverter4.nts(reader.jgs()));
                break;
            case 3:
                section.aguz(2210, (object)CharacterCodes.zvn(reader.jgs()));
                break;
            case 4:
                ApplyTextOrientation(section, reader.jgs());
                break;
            case 5:
                block.dhd(UnitConverter4.nuk(reader.jgs()));
                break;
            case 6:
                context.wwd().Background.Color = UnitConverter4.ntu(reader.jgs());
                break;
            case 7:
                string grid = reader.jgs();
                if (grid == WelriTec.BookmarkStart.b("", 11)) {
                    section.aguz(2430, (object)WelriTec.Documents.GridPitchType.LinesOnly);
                } else if (grid == WelriTec.BookmarkStart.b("", 11)) {
                    section.aguz(2430, (object)WelriTec.Documents.GridPitchType.CharsAndLine);
                }
                break;
            case 8:
                section.aguz(2640, (object)int.Parse(reader.jgs()));
                break;
            }
        }
        AttributeOptions options = context.wxc();
        // Line numbering is written only when options exist and aheh() matches; 2120 defaults to 1
        // and is replaced by the converted ahel() when it has text.
        if (options == null || !(options.aheh() == WelriTec.BookmarkStart.b("", 11))) {
            return;
        }
        section.SetAttr(2120, (object)1);
        if (SupportUtils.HasText(options.ahel())) {
            section.SetAttr(2120, (object)ValueConverter.adet(options.ahel()));
        }
        if (SupportUtils.HasText(options.aheo())) {
            section.SetAttr(2400, (object)UnitConverter4.nud(options.aheo()));
        }
        if (options.aheq() == WelriTec.BookmarkStart.b("", 11)) {
            section.SetAttr(2110, (object)WelriTec.LineNumberingRestartMode.RestartPage);
        }
    }
    internal static void ApplyTextOrientation(SectionProperties section, string value) {
        // Two independent checks: one pair of values selects Downward under 2440, another pair
        // sets 2450 to true; any other value gives Horizontal and false.
        if (value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13)) {
            section.aguz(2440, (object)WelriTec.Fields.Shape.TextOrientation.Downward);
        } else {
            section.aguz(2440, (object)WelriTec.Fields.Shape.TextOrientation.Horizontal);
        }
        if (value == WelriTec.BookmarkStart.b("", 13) || value == WelriTec.BookmarkStart.b("", 13)) {
            section.aguz(2450, (object)true);
        } else {
            section.aguz(2450, (object)false);
        }
    }
    private static void ApplyPageBorders(SectionProperties section, HeaderFooterBlock block) {
        StyleSet styles = block.dhf();
        BorderOffsets offsets = block.dhd();
        BorderSpacing spacing = block.dhe();
        // Page-edge measurement is chosen if any side passes ExceedsSpacing; otherwise borders
        // measure from the text.
        if (MeasuresFromPageEdge(offsets, spacing)) {
            section.aguz(WelriTec.PageBorderOffsetFrom.PageEdge);
        } else {
            section.aguz(WelriTec.PageBorderOffsetFrom.Text);
        }
        // Top, bottom, left and right use border indices 2, 3, 1, 4 and attributes 2300, 2310,
        // 2280, 2290; padding and its flag come from nsb() for top and bottom and from nsa() for
        // left and right.
        ApplyPageBorder(section, block, 2, 2300, styles.Header, offsets.Top, spacing.nsb().wtq(), spacing.nsb().wtr());
        ApplyPageBorder(section, block, 3, 2310, styles.Footer, offsets.Bottom, spacing.nsb().wts(), spacing.nsb().wtt());
        ApplyPageBorder(section, block, 1, 2280, styles.Body, offsets.Left, spacing.nsa().qsk(), spacing.nsa().qsm());
        ApplyPageBorder(section, block, 4, 2290, styles.Sidebar, offsets.Right, spacing.nsa().qsl(), spacing.nsa().qsn());
    }
    private static void ApplyPageBorder(SectionProperties section, HeaderFooterBlock block, int index, int attribute, BorderFormat2 format, double space, double padding, bool hasPadding) {
        WelriTec.Formatting.Border border = section.agux()[index] as WelriTec.Formatting.Border;
        // With no format the border keeps its existing type, color and width, and its line width
        // counts as 0 below.
        if (format != null) {
            border.BorderType = format.Style;
            border.Color = format.Color;
            border.LineWidth = (float)format.Width;
        }
        // Example: padding 10, space 24 and line width 1.5 store 35.5 under the side's attribute.
        if (hasPadding) {
            float distance = (float)(padding + space);
            float lineWidth = format == null ? 0f : border.LineWidth;
            section.aguz(attribute, (object)(distance + lineWidth));
        }
        // Example: space 40 with padding 12 present becomes 12 and the section switches to the
        // page edge; space 40 with padding 40 becomes 31. When already measuring from the page
        // edge, even a side within the limit gets its padding or 31.
        if (space > MaxBorderSpacing || section.agwb() == WelriTec.PageBorderOffsetFrom.PageEdge) {
            if (padding <= MaxBorderSpacing && hasPadding) {
                space = padding;
                section.aguz(WelriTec.PageBorderOffsetFrom.PageEdge);
            } else {
                space = MaxBorderSpacing;
            }
        }
        border.Space = MathUtil.ahcf(space);
        // Every side takes its shadow from the block's dhi().
        border.Shadow = block.dhi();
    }
    private static bool MeasuresFromPageEdge(BorderOffsets offsets, BorderSpacing spacing) {
        return ExceedsSpacing(offsets.Top, spacing.nsb().wtq(), spacing.nsb().wtr())
            || ExceedsSpacing(offsets.Bottom, spacing.nsb().wts(), spacing.nsb().wtt())
            || ExceedsSpacing(offsets.Left, spacing.nsa().qsk(), spacing.nsa().qsm())
            || ExceedsSpacing(offsets.Right, spacing.nsa().qsl(), spacing.nsa().qsn());
    }
    /// <summary>
    /// True only when space exceeds the limit while padding is within it and present; a NaN space
    /// returns false.
    /// </summary>
    private static bool ExceedsSpacing(double space, double padding, bool hasPadding) {
        if (!(space > MaxBorderSpacing)) {
            return false;
        }
        if (!(padding <= MaxBorderSpacing)) {
            return false;
        }
        return hasPadding;
    }
}
