internal partial class RtfDocumentExporter
{
    internal const double LineSpacingRatio = 1.499;
    internal const double SpacingFactor = 3d;
    private const double HorizontalFactor = 2d;
    private const double VerticalFactor = 2d;
    internal const double PageMarginInches = 0.5901574803149606;
    internal const double HeaderMarginInches = 0.5901574803149606;
    private const double FooterMarginInches = 0.5901574803149606;
    private const double GutterMarginInches = 0.5901574803149606;
    /// <summary>
    /// Every write in this class goes through this single writer, which the constructor obtains
    /// from the shared context by calling zqx.
    /// </summary>
    private readonly MarkupWriter2 writer;
    private readonly DocumentContext2 context;
    private readonly ContentExporter contentExporter;
    private readonly RunAttributeWriter runAttributeWriter;
    private readonly ParagraphBookmarkWriter paragraphWriter;
    private readonly RtfExporter rtfExporter;
    /// <summary>
    /// Maps a HeaderFooterType to the last header or footer of that type that had child elements. A
    /// later section with no content of its own then reuses an earlier one. WriteSections,
    /// WriteHeaders and WriteFooters each clear it first, so every pass starts again from the first
    /// section.
    /// </summary>
    private readonly System.Collections.Hashtable headerFooterCache;
    /// <summary>
    /// All four helper exporters are built on the same context as this class, so they share its
    /// state, including the current content kind and the list-id map.
    /// </summary>
    internal RtfDocumentExporter(DocumentContext2 A_0)
    {
        headerFooterCache = new System.Collections.Hashtable();
        context = A_0;
        writer = A_0.zqx("");
        contentExporter = new ContentExporter(context);
        runAttributeWriter = new RunAttributeWriter(context);
        paragraphWriter = new ParagraphBookmarkWriter(context);
        rtfExporter = new RtfExporter(context);
    }

    /// <summary>
    /// Output order is fixed. First come twenty aexs calls on jgw(), then WriteFooterBlock and
    /// contentExporter.ahct. Three passes follow: sections and settings, headers, then footers. jgz
    /// is called last. Each pass sets its own content kind on the context before it writes
    /// anything.
    /// </summary>
    internal void ExportDocument()
    {
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.jgw().aexs("", "");
        writer.WriteFooterBlock();
        contentExporter.ahct();
        WriteSections();
        WriteHeaders();

        WriteFooters();
        writer.jgz();
    }

    /// <summary>
    /// The first loop visits every section under the Sections content kind. WriteHeaderFooter only
    /// wraps its output under SectionsPrs, so these header and footer visits are written without
    /// the jha/jhb wrapper. The settings block that follows is written under the Settings kind,
    /// between a matching jha/jhc pair.
    /// </summary>
    private void WriteSections()
    {
        context.zqx(ContentKind3.Sections);
        headerFooterCache.Clear();

        WelriTec.Section section = (WelriTec.Section)context.zrc().FirstChild;
        while (section != null)
        {
            WriteSectionHeaderFooters(section);
            section = (WelriTec.Section)section.NextSibling;
        }

        context.zqx(ContentKind3.Settings);
        writer.jha("");
        WriteBorderInfos();
        WriteBorderSpecs();
        WriteBorderBuilders();

        WriteStyles();
        uja();
        WriteListStyles();
        WriteNoteOptions();
        WriteLineNumbering();
        writer.jhc("");
    }

    /// <summary>
    /// Reads only the first section's properties, so line numbering is never written per section.
    /// When attribute 2120 is absent nothing is written.
    /// </summary>
    private void WriteLineNumbering()
    {
        SectionProperties properties = context.zrc().Sections[0].SectPr;

        if (properties.dbf(2120) == null)
        {
            return;
        }

        writer.jha("");
        writer.WriteStringValue("", "");
        writer.WriteIntValue("", properties.agun());
        writer.WriteStringValue("", UnitConverter3.nse(properties.agvn()));

        // The restart value is written only when attribute 2110 exists and is not Continuous. When
        // the attribute is missing, the default is left implicit.
        if (properties.dbf(2110) != null && (WelriTec.LineNumberingRestartMode)properties.dbf(2110) != WelriTec.LineNumberingRestartMode.Continuous)
        {
            writer.WriteStringValue("", "");
        }

        writer.jhc("");
    }

    /// <summary>
    /// Walks the zry() collection by index from 0 up to dfw() minus one and casts each item to
    /// BorderSpec. Each spec gets its own element. Three of its values pass through
    /// WriteMeasureValue, and the rest are written as they are.
    /// </summary>
    private void WriteBorderSpecs()
    {
        for (int i = 0; i < context.zry().dfw(); i++)
        {
            BorderSpec spec = (BorderSpec)context.zry().dfu(i);

            writer.jha("");
            writer.WriteStringValue("", spec.dge());
            writer.WriteStringValue("", spec.dgg());
            writer.WriteStringValue("", spec.ujp());
            writer.WriteStringValue("", spec.ujq());
            WriteMeasureValue("", spec.ujs());
            writer.WriteStringValue("", spec.ujr());
            WriteMeasureValue("", spec.ujt());
            WriteMeasureValue("", spec.uju());
            writer.jhc("");
        }
    }

    /// <summary>
    /// Rewrites a value only when zrb().nwp() is true, StringHelper.nns accepts the value, and the
    /// value ends with the suffix. In that case the suffix is removed, the remainder is parsed and
    /// divided by 10000, and the result is formatted invariantly. For example, a remainder of 25000
    /// becomes 2.5 before it is formatted. Any other value is written unchanged.
    /// </summary>
    private void WriteMeasureValue(string A_0, string A_1)
    {
        if (context.zrb().nwp() && StringHelper.nns(A_1) && A_1.EndsWith("8035w"))
        {
            writer.WriteStringValue(A_0, string.Format("8035w", ValueConverter2.FormatDoubleInvariant(ValueConverter2.ParseDoubleOrZero(A_1.Replace("8035w", "")) / 10000.0)));
        }
        else
        {
            writer.WriteStringValue(A_0, A_1);
        }
    }

    /// <summary>
    /// Writes one WriteProperties call per builder. The object array alternates a name and a value,
    /// giving eleven pairs in a fixed order.
    /// </summary>
    private void WriteBorderBuilders()
    {
        for (int i = 0; i < context.zsr().dfw(); i++)
        {
            BorderBuilder builder = (BorderBuilder)context.zsr().dfu(i);
            writer.WriteProperties("", new object[] { "", builder.dge(), "", builder.dgg(), "", builder.abrn(), "", builder.abrp(), "", builder.abrr(), "", builder.abro(), "", builder.abru(), "", builder.abrs(), "", builder.abrv(), "", builder.abrt(), "", builder.abrq() });
        }
    }

    /// <summary>
    /// Same scheme as WriteBorderBuilders, with four name/value pairs per border info taken from
    /// the zsq() collection.
    /// </summary>
    private void WriteBorderInfos()
    {
        for (int i = 0; i < context.zsq().dfw(); i++)
        {
            BorderInfo info = (BorderInfo)context.zsq().dfu(i);
            writer.WriteProperties("", new object[] { "", info.dge(), "", info.dgg(), "", info.abrc(), "", info.abrd() });
        }
    }

    /// <summary>
    /// Footnote options are always written before endnote options.
    /// </summary>
    private void WriteNoteOptions()
    {
        WriteNoteOptions(false);
        WriteNoteOptions(true);
    }

    /// <summary>
    /// The flag picks both the options object and the pair of built-in styles: a reference style,
    /// written first, then a text style, both through uiv.
    /// </summary>
    private void WriteNoteOptions(bool isEndnote)
    {
        WelriTec.FootEndnoteOptions options = isEndnote ? context.zrc().EndnoteOptions : context.zrc().FootnoteOptions;

        writer.jha("");
        writer.WriteStringValue("", isEndnote ? "" : "");
        writer.WriteStringValue("", DocEnumConverter.FootnoteNumberFormatToString(options.NumberFormat));

        // A start number is stored one lower than its value, so 1 is written as 0 and 5 as 4. When
        // it is zero or negative, no start value is written.
        if (options.StartNumber > 0)
        {
            writer.WriteStringValue("", (options.StartNumber - 1).ToString());
        }

        writer.WriteStringValue("", DocEnumConverter.GetFootnotePositionName(options.Position));
        writer.WriteStringValue("", DocEnumConverter.GetRestartRuleName(options.RestartRule));
        uiv("", isEndnote ? BuiltInStyleId.EndnoteReference : BuiltInStyleId.FootnoteReference);

        uiv("", isEndnote ? BuiltInStyleId.EndnoteText : BuiltInStyleId.FootnoteText);
        writer.jhc("");
    }

    /// <summary>
    /// List styles are processed in collection order. PrepareListStyle has an empty body, so each
    /// iteration's output comes from WriteListStyle alone.
    /// </summary>
    private void WriteListStyles()
    {
        foreach (WelriTec.Documents.ListStyle listStyle in context.zrc().ListStyles)
        {
            PrepareListStyle(listStyle);
            WriteListStyle(listStyle);
        }
    }

    private void PrepareListStyle(WelriTec.Documents.ListStyle A_0)
    {
    }

    /// <summary>
    /// context.zqo maps a list style name to its id. The first time a name appears, it takes the
    /// next number from rtfExporter.NextSeriesNumber and that number is stored. A repeated name,
    /// within this export or anywhere else the same context is used, reuses the stored id and does
    /// not consume a new number.
    /// </summary>
    private void WriteListStyle(WelriTec.Documents.ListStyle A_0)
    {
        string listId;
        writer.jha("");
        if (context.zqo.ContainsKey(A_0.Name))
        {
            listId = (string)context.zqo[A_0.Name];
        }
        else
        {
            string nextId = rtfExporter.NextSeriesNumber();
            context.zqo.Add(A_0.Name, nextId);
            listId = nextId;
        }

        writer.WriteSplitValue(listId);

        WriteListLevels(A_0);
        writer.jhc("");
    }

    /// <summary>
    /// Passes each level's own LevelNumber as A_1 and its position in the collection as A_2.
    /// WriteListLevel writes only the position.
    /// </summary>
    private void WriteListLevels(WelriTec.Documents.ListStyle A_0)
    {
        for (int i = 0; i < A_0.Levels.Count; i++)
        {
            WelriTec.Documents.ListLevel level = A_0.Levels[i];
            WriteListLevel(level, level.LevelNumber, i);
        }
    }

    /// <summary>
    /// There are three cases. A picture bullet writes its picture and skips the prefix, suffix and
    /// run attributes. A character bullet writes one character. Any other pattern writes the
    /// pattern name and, when needed, a start value. The tag chosen here is the one that closes the
    /// element at the end.
    /// </summary>
    private void WriteListLevel(WelriTec.Documents.ListLevel A_0, int A_1, int A_2)
    {
        string tag;
        string bullet;
        int placeholderCount;
        bool hasRunAttributes;

        if (A_0.HasPictureBullet)
        {
            tag = "";
            writer.jha(tag);

            PictureBulletExporter bulletExporter = new PictureBulletExporter(context);
            bulletExporter.noj(tag, A_0.PicBullet);
        }
        else
        {
            if (A_0.PatternType == WelriTec.Documents.ListPatternType.Bullet)
            {
                tag = "";
                // The bullet character passes through jhk first. Only its first character is
                // written, and an empty result is replaced with the literal.
                bullet = writer.jhk(A_0.BulletCharacter);

                writer.jha(tag);
                writer.WriteStringValue("", StringHelper.nns(bullet) ? bullet.Substring(0, 1) : "");
            }
            else
            {
                tag = "";
                writer.jha(tag);

                string pattern = DocEnumConverter.ListPatternTypeToString(A_0.PatternType);
                // When ListPatternTypeToString returns null, the literal is used, so jhf always
                // receives a non-null value.
                writer.jhf("", pattern != null ? pattern : "");

                // A start value is written only when StartAt is greater than 1. A list starting at
                // 1 or lower leaves it out.
                if (A_0.StartAt > 1)
                {
                    writer.WriteStringValue("", A_0.StartAt.ToString());
                }
            }

            // The count is how much LevelText shrinks when the marker string is removed from it.
            // When the count exceeds one, the count is written in place of NumberPrefix. The
            // suffix is written in either case.
            placeholderCount = A_0.LevelText.Length - A_0.LevelText.Replace("", "").Length;

            if (placeholderCount > 1)
            {
                writer.WriteIntValue("", placeholderCount);
            }
            else
            {
                writer.WriteStringValue("", A_0.NumberPrefix);
            }
            writer.WriteStringValue("", A_0.NumberSufix);
        }

        // The level's position is written one-based, so the first level in the collection is
        // written as 1.
        writer.WriteIntValue("", A_2 + 1);

        hasRunAttributes = runAttributeWriter.HasRunAttributes(null, A_0.CharacterFormat);

        // An indent block is written when either position is nonzero, when the alignment is not
        // Left, or when the level has a picture bullet. Picture bullets always reach this point,
        // so their size is always written inside WriteLevelIndent.
        if (A_0.TextPosition != 0f || A_0.NumberPosition != 0f || A_0.NumberAlignment != WelriTec.Documents.ListNumberAlignment.Left || A_0.HasPictureBullet)
        {
            WriteLevelIndent(A_0);
        }

        // Run properties follow the indent block and are never written for picture bullets, even
        // when the character format has attributes.
        if (hasRunAttributes && !A_0.HasPictureBullet)
        {
            runAttributeWriter.WriteRunProperties(false);
        }

        writer.jhc(tag);
    }

    /// <summary>
    /// For right alignment, the two values are TextPosition and TextPosition minus NumberPosition.
    /// Otherwise they are the sum of the two positions and the negated NumberPosition. With
    /// TextPosition 36 and NumberPosition 18, right alignment writes 36 and 18, and other
    /// alignments write 54 and -18, each through UnitConverter3.nsf.
    /// </summary>
    private void WriteLevelIndent(WelriTec.Documents.ListLevel A_0)
    {
        writer.jha("");
        if (A_0.NumberAlignment == WelriTec.Documents.ListNumberAlignment.Right)
        {
            writer.WriteStringValue("", UnitConverter3.nsf((double)A_0.TextPosition));
            writer.WriteStringValue("", UnitConverter3.nsf((double)(A_0.TextPosition - A_0.NumberPosition)));
        }
        else
        {
            writer.WriteStringValue("", UnitConverter3.nsf((double)(A_0.TextPosition + A_0.NumberPosition)));

            writer.WriteStringValue("", UnitConverter3.nsf((double)-A_0.NumberPosition));
        }

        writer.WriteStringValue("", DocEnumConverter.ListNumberAlignmentToString(A_0.NumberAlignment));

        WritePictureBulletSize(A_0);

        writer.jhc("");
    }

    /// <summary>
    /// Returns at once for non-picture levels. A picture taller than the level's font size is
    /// scaled down so its height equals the font size, keeping its aspect ratio. For a 20 by 40
    /// picture with font size 10, the width becomes 20 × 10 / 40 = 5 and the height 10. A picture
    /// that is not taller keeps its size and is never scaled up.
    /// </summary>
    private void WritePictureBulletSize(WelriTec.Documents.ListLevel A_0)
    {
        double fontSize;
        double height;
        double width;

        if (!A_0.HasPictureBullet)
        {
            return;
        }

        fontSize = A_0.CharacterFormat.FontSize;
        System.Drawing.SizeF heightSize = A_0.PicBullet.Size;
        height = heightSize.Height;
        System.Drawing.SizeF widthSize = A_0.PicBullet.Size;
        width = widthSize.Width;

        if (fontSize < height)
        {
            width *= fontSize / height;
            height = fontSize;
        }

        writer.WriteStringValue("", UnitConverter3.nsf(width));
        writer.WriteStringValue("", UnitConverter3.nsf(height));
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
    }

    /// <summary>
    /// The default style comes first, then four fixed style groups. FinishStyles has an empty body.
    /// </summary>
    private void WriteStyles()
    {
        WriteDefaultStyle();
        WriteStyleGroupOne();
        WriteStyleGroupTwo();
        WriteStyleGroupThree();
        WriteStyleGroupFour();

        FinishStyles();
    }

    /// <summary>
    /// The default paragraph format and the default character format are each written only when
    /// present, and both are applied against Styles.DefaultParaStyle with the final flag set to
    /// true.
    /// </summary>
    private void WriteDefaultStyle()
    {
        rtfExporter.WriteText("");

        if (context.zrc().DefParaFormat != null)
        {
            paragraphWriter.WriteElementContent((DocumentElement4)context.zrc().Styles.DefaultParaStyle, context.zrc().DefParaFormat, true);
        }

        if (context.zrc().DefCharFormat != null)
        {
            runAttributeWriter.WriteRunAttributesCore((WelriTec.Documents.IRunAttrSource)context.zrc().Styles.DefaultParaStyle, context.zrc().DefCharFormat, true);
        }

        writer.jhc("");
    }

    private static void FinishStyles()
    {
    }

    /// <summary>
    /// This group and the three that follow write only fixed literals. Their output does not depend
    /// on the document. Each closes two levels with jhc after opening one with jha.
    /// </summary>
    private void WriteStyleGroupOne()
    {
        rtfExporter.WriteText("");
        writer.jha("");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.jhc("");
        writer.jhc("");
    }

    private void WriteStyleGroupTwo()
    {
        rtfExporter.WriteText("");
        writer.jha("");
        writer.WriteStringValue("", "");
        writer.jhc("");
        writer.jhc("");
    }

    private void WriteStyleGroupThree()
    {
        rtfExporter.WriteText("");
        writer.jha("");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.jhc("");
        writer.jhc("");
    }

    private void WriteStyleGroupFour()
    {
        rtfExporter.WriteText("");
        writer.jha("");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.WriteStringValue("", "");
        writer.jhc("");
        writer.jhc("");
    }

    /// <summary>
    /// Only the first section, and sections that start with a NewPage break, get a header entry.
    /// Other sections share the entry of the page group they continue. The header and footer visits
    /// here run under the Headers kind, so they are not wrapped. zqy is called on the context both
    /// before and after the pass.
    /// </summary>
    private void WriteHeaders()
    {
        context.zqx(ContentKind3.Headers);
        context.zqy();
        headerFooterCache.Clear();

        writer.jha("");

        WelriTec.Section section = (WelriTec.Section)context.zrc().FirstChild;
        while (section != null)
        {
            if (section.PreviousSibling == null || section.BreakCode == WelriTec.Documents.SectionBreakType.NewPage)
            {
                WriteSectionHeader(section);
                WriteSectionHeaderFooters(section);
            }
            section = (WelriTec.Section)section.NextSibling;
        }

        writer.jhc("");
        context.zqy();
    }

    /// <summary>
    /// The first-page pair is visited before the primary pair, and only when the section uses a
    /// different first page. This order decides which entries FindHeaderFooter has cached when the
    /// primary pair is looked up.
    /// </summary>
    private void WriteSectionHeaderFooters(WelriTec.Section A_0)
    {
        if (A_0.PageSetup.DifferentFirstPageHeaderFooter)
        {
            WriteHeaderFooterPair(A_0, false);
        }
        WriteHeaderFooterPair(A_0, true);
    }

    private void WriteSectionHeader(WelriTec.Section A_0)
    {
        writer.jha("");
        writer.WriteStringValue("", GetSectionId(A_0));
        WriteSectionBlock(A_0);
        // Header margins are written before footer margins, each in its own element.
        WriteHeaderFooterMargins(A_0, true);
        WriteHeaderFooterMargins(A_0, false);
        writer.jhc("");
    }

    /// <summary>
    /// Returns without output for a section that neither is the first nor starts a new page. This
    /// is the same rule WriteHeaders uses. The SectionsPrs kind set here is what makes
    /// WriteHeaderFooter wrap its output.
    /// </summary>
    private void WriteSectionFooterEntry(WelriTec.Section A_0, string A_1)
    {
        string sectionName;
        string firstPageName;
        bool differentFirstPage;

        if (A_0.BreakCode != WelriTec.Documents.SectionBreakType.NewPage && A_0.PreviousSibling != null)
        {
            return;
        }

        context.zqx(ContentKind3.SectionsPrs);
        differentFirstPage = A_0.PageSetup.DifferentFirstPageHeaderFooter;

        if (A_1 != null)
        {
            sectionName = A_1;
        }
        else
        {
            // With no name supplied, the section name comes from RtfExporter.GetSectionName.
            sectionName = RtfExporter.GetSectionName(context, A_0);
        }

        // The first-page name is built from the zero-based section index. GetSectionId uses the
        // one-based index.
        firstPageName = string.Format("", context.zrc().Sections.IndexOf(A_0));
        // With a different first page, the first-page pair is written under the section name and
        // points to the first-page name. The primary pair is then written under the first-page
        // name. Without one, a single set holds the primary pair under the section name.
        if (differentFirstPage)
        {
            WriteHeaderFooterSet(A_0, sectionName, firstPageName, false);
        }
        WriteHeaderFooterSet(A_0, differentFirstPage ? firstPageName : sectionName, null, true);
    }

    private void WriteHeaderFooterSet(WelriTec.Section A_0, string A_1, string A_2, bool A_3)
    {
        writer.jha("");
        writer.WriteSplitValue(A_1);
        writer.WriteStringValue("", GetSectionId(A_0));
        writer.WriteStringValue("", A_2);
        // The header/footer pair is written only when the name differs from the compared literal.
        // Otherwise only the wrapper and the ids are written.
        if (A_1 != "")
        {
            WriteHeaderFooterPair(A_0, A_3);
        }
        writer.jhc("");
    }

    /// <summary>
    /// The header value is the top margin minus agvh(). The footer value is the bottom margin minus
    /// aguz(). With a top margin of 72 and agvh() of 36, the header value is nse(36).
    /// </summary>
    private void WriteHeaderFooterMargins(WelriTec.Section A_0, bool A_1)
    {
        string tag;

        tag = A_1 ? "" : "";
        writer.jha(tag);
        writer.jha("");

        if (A_1)
        {
            string headerMargin = UnitConverter3.nse(A_0.SectPr.agtv().Top - A_0.SectPr.agvh());
            writer.WriteStringValue("", headerMargin);
        }
        else
        {
            string footerMargin = UnitConverter3.nse(A_0.SectPr.agtv().Bottom - A_0.SectPr.aguz());
            writer.WriteStringValue("", footerMargin);
        }

        writer.WriteStringValue("", "");
        writer.jhc("");

        writer.jhc(tag);
    }

    /// <summary>
    /// Visits every section through WriteSectionFooter. When context.zrw() is true, it adds one
    /// more entry for the last section. That extra entry is still filtered by the first-or-NewPage
    /// rule in WriteSectionFooterEntry.
    /// </summary>
    private void WriteFooters()
    {
        writer.jha("");
        headerFooterCache.Clear();
        WelriTec.Section section = (WelriTec.Section)context.zrc().FirstChild;
        while (section != null)
        {
            WriteSectionFooter(section);
            section = (WelriTec.Section)section.NextSibling;
        }
        if (context.zrw())
        {
            WriteSectionFooterEntry(context.zrc().LastSection, "");
        }

        writer.jhc("");
    }

    private void WriteSectionFooter(WelriTec.Section A_0)
    {
        WriteSectionFooterEntry(A_0, null);
    }

    /// <summary>
    /// When A_1 is true it writes the odd header and footer, otherwise the first-page ones, always
    /// header before footer. Even-page content is added only when the section uses different odd
    /// and even pages.
    /// </summary>
    private void WriteHeaderFooterPair(WelriTec.Section A_0, bool A_1)
    {
        WriteHeaderFooter(A_0, A_1 ? WelriTec.Documents.HeaderFooterType.HeaderOdd : WelriTec.Documents.HeaderFooterType.HeaderFirstPage, "");
        WriteHeaderFooter(A_0, A_1 ? WelriTec.Documents.HeaderFooterType.FooterOdd : WelriTec.Documents.HeaderFooterType.FooterFirstPage, "");

        if (A_0.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            WriteHeaderFooter(A_0, WelriTec.Documents.HeaderFooterType.HeaderEven, "");
            WriteHeaderFooter(A_0, WelriTec.Documents.HeaderFooterType.FooterEven, "");
        }
    }

    /// <summary>
    /// The jha(A_2) and jhb wrapper is written only when a header or footer was found and the
    /// context's current kind is SectionsPrs. Content is written by calling Accept with the
    /// context. When nothing is found, nothing is written.
    /// </summary>
    private void WriteHeaderFooter(WelriTec.Section A_0, WelriTec.Documents.HeaderFooterType A_1, string A_2)
    {
        WelriTec.HeaderFooter headerFooter = FindHeaderFooter(A_0, A_1);
        bool wrap = headerFooter != null && context.zri() == ContentKind3.SectionsPrs;

        if (wrap)
        {
            writer.jha(A_2);
        }

        if (headerFooter != null)
        {
            headerFooter.Accept(context);
        }

        if (wrap)
        {
            writer.jhb();
        }
    }

    /// <summary>
    /// A section's own header or footer is used when it has child elements, and it is then cached
    /// under its Type. Otherwise the cached one for the requested type is returned, which is null
    /// if no earlier section in this pass had one. If section 1 has an odd header and section 2's
    /// is empty, section 2 gets section 1's header.
    /// </summary>
    private WelriTec.HeaderFooter FindHeaderFooter(WelriTec.Section A_0, WelriTec.Documents.HeaderFooterType A_1)
    {
        WelriTec.HeaderFooter headerFooter = A_0.HeadersFooters[A_1];
        if (headerFooter == null || !headerFooter.HasChildElements)
        {
            headerFooter = (WelriTec.HeaderFooter)headerFooterCache[A_1];
        }
        else
        {
            headerFooterCache[headerFooter.Type] = headerFooter;
        }

        return headerFooter;
    }

    /// <summary>
    /// Returns the one-based index of the section, so the first section gets 1. A section that
    /// Sections does not contain gets 0, since IndexOf then returns -1.
    /// </summary>
    private string GetSectionId(WelriTec.Section A_0)
    {
        return string.Format("", context.zrc().Sections.IndexOf(A_0) + 1);
    }

    /// <summary>
    /// Section settings come first. SectionWriter then applies the section's attributes. Columns
    /// are written only when the returned blocks hold more than one entry in ptj. The background
    /// shape is written only when it exists and the view displays it.
    /// </summary>
    private void WriteSectionBlock(WelriTec.Section A_0)
    {
        writer.jha("");

        WriteSectionSettings(A_0);

        SectionWriter sectionWriter = new SectionWriter(context);

        SectionBlocks blocks = sectionWriter.ApplySectionAttributes(A_0, A_0.SectPr);

        if (blocks.ptj.Count > 1)
        {
            sectionWriter.WriteColumns();
        }

        if (context.zrc().BackgroundShape != null && context.zrc().ViewSetup.DisplayBackgroundShape)
        {
            PictureBulletExporter backgroundExporter = new PictureBulletExporter(context);
            backgroundExporter.noj("", context.zrc().BackgroundShape);
        }

        writer.jhc("");
    }

    /// <summary>
    /// Values from BuildExportOptions are written in a fixed order. The background color is written
    /// only when it is not empty and either the background shape is displayed or the view is
    /// WebLayout. Rebuilding the color through ToArgb and FromArgb gives a plain ARGB color for
    /// UnitConverter3.nsc. options.Config.adgg then writes its own part with the writer.
    /// </summary>
    private void WriteSectionSettings(WelriTec.Section A_0)
    {
        ExportOptions options = BuildExportOptions(A_0);
        writer.WriteStringValue("", options.ValueThree);
        writer.WriteStringValue("", options.ValueOne);
        writer.WriteStringValue("", options.ValueTwo);
        writer.WriteStringValue("", options.ValueFour);
        writer.WriteStringValue("", options.ValueEleven);
        writer.WriteStringValue("", options.ValueNine);
        writer.WriteStringValue("", options.ValueTen);

        System.Drawing.Color background = context.zrc().Background.Color;

        if (!background.IsEmpty && (context.zrc().ViewSetup.DisplayBackgroundShape || context.zrc().ViewSetup.DocumentViewType == WelriTec.DocumentViewType.WebLayout))
        {
            System.Drawing.Color color = context.zrc().Background.Color;
            writer.WriteStringValue("", UnitConverter3.nsc(System.Drawing.Color.FromArgb(color.ToArgb())));
        }

        options.Config.adgg(writer);
    }

    /// <summary>
    /// Reads a clone of SectPr, so nothing done here can change the section. Each of the four jnq
    /// values starts with the same constant as PageMarginInches. The right-to-left assignment to
    /// ValueFour can be replaced by the ValueFive/ValueSix chain after the loop. Attributes are
    /// read in collection order by key, and null values are skipped.
    /// </summary>
    private ExportOptions BuildExportOptions(WelriTec.Section A_0)
    {
        WelriTec.Formatting.WordAttrCollection attributes = (WelriTec.Formatting.WordAttrCollection)A_0.SectPr.Clone();
        ExportOptions options = new ExportOptions();
        options.Config.adge.jnq = 0.5901574803149606;
        options.Config.adgd.jnq = 0.5901574803149606;
        options.Config.adgb.jnq = 0.5901574803149606;
        options.Config.adgc.jnq = 0.5901574803149606;

        if (A_0.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
        {
            options.ValueFour = "";
        }

        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.jcq(i);
            object value = attributes.jcr(i);
            if (value == null)
            {
                continue;
            }

            switch (key)
            {
                case 1990:
                    // The four borders are assigned top to adgb, bottom to adgc, left to adgd and
                    // right to adge. The margin case below uses the same mapping.
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    options.Config.adgb.jnr = borders.Top;
                    options.Config.adgc.jnr = borders.Bottom;
                    options.Config.adgd.jnr = borders.Left;
                    options.Config.adge.jnr = borders.Right;
                    break;
                case 2000:
                    WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
                    // Each margin is multiplied by 20 before conversion with UnitConverter3.nsc.
                    options.Config.adgb.jnq = UnitConverter3.nsc(margins.Top * 20f);
                    options.Config.adgc.jnq = UnitConverter3.nsc(margins.Bottom * 20f);
                    options.Config.adgd.jnq = UnitConverter3.nsc(margins.Left * 20f);
                    options.Config.adge.jnq = UnitConverter3.nsc(margins.Right * 20f);
                    break;
                case 2010:
                    WelriTec.Documents.PageNumberStyle numberStyle = (WelriTec.Documents.PageNumberStyle)value;
                    // ValueEleven stays unset for Arabic page numbering, so only non-Arabic styles
                    // are written.
                    if (numberStyle != WelriTec.Documents.PageNumberStyle.Arabic)
                    {
                        options.ValueEleven = DocEnumConverter.PageNumberStyleToString(numberStyle);
                    }
                    break;
                case 2170:
                    // This raw value is only a marker and a divisor. When it is present,
                    // CalculateGridCount replaces it after the loop.
                    options.ValueTen = value.ToString();
                    break;
                case 2210:
                    options.ValueThree = DocEnumConverter.zum((WelriTec.Documents.PageOrientation)value);
                    break;
                case 2240:
                    // adgf is true only when borders are offset from the page edge. Every other
                    // offset value gives false.
                    options.Config.adgf = (WelriTec.PageBorderOffsetFrom)value == WelriTec.PageBorderOffsetFrom.PageEdge;
                    break;
                case 2260:
                    options.ValueOne = UnitConverter3.nse(value);
                    break;
                case 2270:
                    options.ValueTwo = UnitConverter3.nse(value);
                    break;
                case 2320:
                    options.Config.adgb.jno = UnitConverter3.nsu((double)(float)value);
                    break;
                case 2330:
                    options.Config.adgc.jnp = UnitConverter3.nsu((double)(float)value);
                    break;
                case 2430:
                    string alignment = value.ToString();
                    if (alignment == "")
                    {
                        options.ValueNine = "";
                    }
                    else if (alignment == "")
                    {
                        options.ValueNine = "";
                    }
                    break;
                case 2440:
                    options.ValueFive = (WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward ? "" : "";
                    break;
                case 2450:
                    options.ValueSix = (bool)value ? "" : "";
                    break;
            }
        }

        // ValueFive and ValueSix together decide ValueFour. The first matching branch wins, and
        // when both are null and no branch matches, any earlier right-to-left value is kept.
        if (options.ValueFive == "" && options.ValueSix == "")
        {
            options.ValueFour = "";
        }
        else if (options.ValueFive == "")
        {
            options.ValueFour = "";
        }
        else if (options.ValueSix == "")
        {
            options.ValueFour = "";
        }
        else if (options.ValueSix != null || options.ValueFive != null)
        {
            options.ValueFour = "";
        }

        // Fills jno from agvh() only when the attribute loop left it NaN.
        if (double.IsNaN(options.Config.adgb.jno))
        {
            options.Config.adgb.jno = UnitConverter3.nsu((double)A_0.SectPr.agvh());
        }

        if (double.IsNaN(options.Config.adgc.jno))
        {
            options.Config.adgc.jnp = UnitConverter3.nsu((double)A_0.SectPr.aguz());
        }

        // adgg(true, true) runs after every border and margin value is final, including the NaN
        // fallbacks above.
        options.Config.adgg(true, true);

        // The grid count is computed only when attribute 2170 set ValueTen.
        if (options.ValueTen != null)
        {
            options.ValueTen = CalculateGridCount(A_0.SectPr, options);
        }

        return options;
    }

    /// <summary>
    /// Starts from agvc() and subtracts each of the four jnn and jnm values that is not null, each
    /// converted by UnitConverter3.nss. The remainder is divided by ValueTen and truncated toward
    /// zero. With 600 available, two subtractions of 50 each, and ValueTen 18, the result is 500 /
    /// 18 ≈ 27.8, written as 27. double.Parse uses the current culture and throws when ValueTen is
    /// not numeric.
    /// </summary>
    private static string CalculateGridCount(SectionProperties A_0, ExportOptions A_1)
    {
        double available = A_0.agvc();
        if (A_1.Config.adgb.jnn != null)
        {
            available -= UnitConverter3.nss(A_1.Config.adgb.jnn);
        }

        if (A_1.Config.adgb.jnm != null)
        {
            available -= UnitConverter3.nss(A_1.Config.adgb.jnm);
        }

        if (A_1.Config.adgc.jnn != null)
        {
            available -= UnitConverter3.nss(A_1.Config.adgc.jnn);
        }

        if (A_1.Config.adgc.jnm != null)
        {
            available -= UnitConverter3.nss(A_1.Config.adgc.jnm);
        }

        int count = (int)(available / double.Parse(A_1.ValueTen));
        return count.ToString();
    }
}
