/*
 * Converts an in-memory document into output through the writer taken from the shared context.
 * Export writes a fixed run of leading entries and a summary, then runs the shape exporter,
 * settings, sections and master pages in that order. Each later phase walks the section chain
 * after switching the context to a channel (Document, Settings, Section, SectionDiffFirst), and
 * that channel decides how header and footer content is emitted. The headerFooterCache field is
 * shared by these walks and is cleared at the start of each one, so a section with an empty header
 * or footer takes the last non-empty one of that type seen earlier in the same walk. Output is
 * built as nested entries: each jhn or commentWriter.abrs opening is matched by a jhp with the
 * same argument.
 */
using System;
using System.Collections;
using System.Drawing;
using WelriTec.Formatting;
using WelriTec;
using WelriTec.Reporting;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter
{
    internal const double PointScale = 1.499d;
    internal const double DefaultGap = 3d;
    private const double HorizontalDivisor = 2;
    private const double VerticalDivisor = 2;
    internal const double CentimetreRatio = 0.5901574803149606;
    internal const double PageRatio = 0.5901574803149606;
    private const double DefaultPageRatio = PageRatio;
    private const double DefaultCentimetreRatio = CentimetreRatio;
    private readonly DocumentContext2 context;
    private readonly ShapeExporter shapeExporter = null;
    private readonly RunFormatWriter runFormatWriter = null;
    private readonly ParagraphBookmarkWriter bookmarkWriter = null;
    private readonly CommentWriter commentWriter = null;
    /// <summary>
    /// Maps a HeaderFooterType to the last header or footer with child elements met during the
    /// current section walk; FindHeaderFooter fills and reads it.
    /// </summary>
    private readonly Hashtable headerFooterCache = null;
    /// <summary>
    /// Every helper writer is built on the same context, so their output goes to the writer and
    /// channel that the context holds at call time.
    /// </summary>
    internal DocumentExporter(DocumentContext2 documentContext)
    {
        headerFooterCache = new Hashtable();
        context = documentContext;
        // The writer is taken from the context before the helpers are created; every method below
        // writes through it.
        writer = documentContext.zry(WelriTec.BookmarkStart.b("", 9));
        shapeExporter = new ShapeExporter(context);
        runFormatWriter = new RunFormatWriter(context);
        bookmarkWriter = new ParagraphBookmarkWriter(documentContext);
        commentWriter = new CommentWriter(documentContext);
    }
    /// <summary>
    /// The order is fixed: leading entries and summary, shape preparation, settings (styles, lists,
    /// notes), section layouts, then master pages, and jhm last.
    /// </summary>
    internal void Export()
    {
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        writer.jhj().aeyt(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19));
        // The summary follows the twenty aeyt entries written through writer.jhj().
        writer.WriteSummary();

        // Shapes are handled through ahdw before any settings or section output is produced.
        shapeExporter.ahdw();
        WriteSettings();
        WriteSections();
        WriteMasterPages();
        writer.jhm();
    }

    /// <summary>
    /// Runs two passes. The first walks every section on the Document channel, so header and footer
    /// content is accepted without the wrapper that only the SectionDiffFirst channel adds. The
    /// second writes the settings block on the Settings channel.
    /// </summary>
    private void WriteSettings()
    {
        context.zry(Channel.Document);
        // Clearing here keeps header/footer inheritance from leaking in from an earlier walk.
        headerFooterCache.Clear();
        
        Section section = (Section)context.zsd().FirstChild;
        while (section != null)
        {
            WriteHeaderFooterSets(section);

            section = (Section)section.NextSibling;
        }

        context.zry(Channel.Settings);

        // Everything from text pairs to line numbering is written inside this single bracket, in
        // the order of the calls below.
        writer.jhn(WelriTec.BookmarkStart.b("", 7));
        WriteTextPairs();
        WriteTextRecords();
        WriteLabelSets();
        WriteStyles();
        uka();
        WriteListStyles();
        WriteNoteOptions();
        WriteLineNumbering();
        writer.jhp(WelriTec.BookmarkStart.b("", 7));
    }

    /// <summary>
    /// Reads only the first section's properties; a document whose first section has no value under
    /// key 2120 gets no line-numbering entry at all.
    /// </summary>
    private void WriteLineNumbering()
    {
        SectionProperties properties = context.zsd().Sections[0].SectPr;
        if (properties.dbs(2120) == null)
        {
            return;
        }

        writer.jhn(WelriTec.BookmarkStart.b("", 14));
        writer.pvq(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
        writer.pvp(WelriTec.BookmarkStart.b("", 14), properties.agvp());
        // The value from agwr goes through UnitConverter4.nte before it is written.
        writer.pvq(WelriTec.BookmarkStart.b("", 14), UnitConverter4.nte(properties.agwr()));

        // The extra entry appears only when key 2110 is set and its restart mode is something
        // other than Continuous; an absent key counts the same as Continuous.
        if (properties.dbs(2110) != null && (LineNumberingRestartMode)properties.dbs(2110) != LineNumberingRestartMode.Continuous)
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 14), WelriTec.BookmarkStart.b("", 14));
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 14));
    }

    private void WriteTextRecords()
    {
        // The collection is read by index, with dgj giving the count and dgh the item, and each
        // record gets its own bracketed entry.
        for (int i = 0; i < context.zsz().dgj(); i++)
        {
            TextRecord2 record = (TextRecord2)context.zsz().dgh(i);
            writer.jhn(WelriTec.BookmarkStart.b("", 12));
            writer.pvq(WelriTec.BookmarkStart.b("", 12), record.dgr());
            writer.pvq(WelriTec.BookmarkStart.b("", 12), record.dgt());
            writer.pvq(WelriTec.BookmarkStart.b("", 12), record.FirstValue);
            writer.pvq(WelriTec.BookmarkStart.b("", 12), record.SecondValue);
            // The third, fifth and sixth values go through WriteMeasure, so they can be rescaled;
            // the other values are written as they are.
            this.WriteMeasure(WelriTec.BookmarkStart.b("", 12), record.ThirdValue);
            writer.pvq(WelriTec.BookmarkStart.b("", 12), record.FourthValue);
            this.WriteMeasure(WelriTec.BookmarkStart.b("", 12), record.FifthValue);
            this.WriteMeasure(WelriTec.BookmarkStart.b("", 12), record.SixthValue);
            writer.jhp(WelriTec.BookmarkStart.b("", 12));
        }
    }
    /// <summary>
    /// Rescales a value only when context.zsc().nxp() is true, the value has text and it ends with
    /// the suffix from BookmarkStart.b. The suffix is stripped, the number is parsed by adeu,
    /// divided by 10000, formatted by adel and placed back into the format string. For example,
    /// "25000" plus the suffix becomes 2.5 before formatting. Every other value, including null or
    /// empty, is written unchanged.
    /// </summary>
    private void WriteMeasure(String name, String value)
    {
        if (context.zsc().nxp() && SupportUtils.HasText(value) && value.EndsWith(WelriTec.BookmarkStart.b("", 8)))
        {
            // Replace removes each occurrence of the suffix, not only the trailing one, before the
            // text is parsed.
            writer.pvq(name, String.Format(WelriTec.BookmarkStart.b("", 8), ValueConverter.adel(ValueConverter.adeu(value.Replace(WelriTec.BookmarkStart.b("", 8), "")) /
                10000d)));
        }
        else
        {
            writer.pvq(name, value);
        }
    }

    private void WriteLabelSets()
    {
        // Each label set becomes one pvl call whose array alternates name and value, giving eleven
        // pairs per set.
        for (int i = 0; i < context.zts().dgj(); i++)
        {
            LabelSet labelSet = (LabelSet)context.zts().dgh(i);
            writer.pvl(WelriTec.BookmarkStart.b("", 2), new object[] { WelriTec.BookmarkStart.b("", 2), labelSet.dgr(), WelriTec.BookmarkStart.b("", 2),
                labelSet.dgt(), WelriTec.BookmarkStart.b("", 2), labelSet.HeaderText, WelriTec.BookmarkStart.b("", 2), labelSet.FooterText,
                WelriTec.BookmarkStart.b("", 2), labelSet.TitleText, WelriTec.BookmarkStart.b("", 2), labelSet.NoteText, WelriTec.BookmarkStart.b("", 2),
                labelSet.CaptionText, WelriTec.BookmarkStart.b("", 2), labelSet.PrefixText, WelriTec.BookmarkStart.b("", 2), labelSet.SuffixText,
                WelriTec.BookmarkStart.b("", 2), labelSet.SeparatorText, WelriTec.BookmarkStart.b("", 2), labelSet.EmptyText });
        }
    }

    private void WriteTextPairs()
    {
        // Each text pair is written the same way as a label set, with four name/value pairs.
        for (int i = 0; i < context.ztr().dgj(); i++)
        {
            TextPair pair = (TextPair)context.ztr().dgh(i);
            writer.pvl(WelriTec.BookmarkStart.b("", 13), new object[] { WelriTec.BookmarkStart.b("", 13), pair.dgr(), 
                WelriTec.BookmarkStart.b("", 13), pair.dgt(), WelriTec.BookmarkStart.b("", 13), pair.FirstText, 
                WelriTec.BookmarkStart.b("", 13), pair.SecondText });
        }
    }

    private void WriteNoteOptions()
    {      
            // Footnote options are always written before endnote options.
            this.WriteNoteOptions(false);
            this.WriteNoteOptions(true);
    }

    private void WriteNoteOptions(Boolean isEndnote)
    {
        WelriTec.FootEndnoteOptions options;
        if (isEndnote)
        {
            options = context.zsd().EndnoteOptions;
        }
        else
        {
            options = context.zsd().FootnoteOptions;
        }

        writer.jhn(WelriTec.BookmarkStart.b("", 10));
        // Both the value and the option source depend on isEndnote, so the two calls give two
        // distinct entries.
        writer.pvq(WelriTec.BookmarkStart.b("", 10), (isEndnote ? WelriTec.BookmarkStart.b("", 10) : WelriTec.BookmarkStart.b("", 10)));
        writer.pvq(WelriTec.BookmarkStart.b("", 10), CharacterCodes.FootnoteFormatToText(options.NumberFormat));

        // StartNumber is written zero-based, so a start of 1 is written as "0". A start of zero or
        // less writes nothing, which leaves the reader's default in place.
        if (options.StartNumber > 0)
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 10), Convert.ToString(options.StartNumber - 1));
        }

        writer.pvq(WelriTec.BookmarkStart.b("", 10), CharacterCodes.FootnotePositionToName(options.Position));
        writer.pvq(WelriTec.BookmarkStart.b("", 10), CharacterCodes.FormatFootnoteRestartRule(options.RestartRule));
        // The symbol codes passed to ujv are chosen by note kind, so footnotes and endnotes each
        // get their own pair.
        this.ujv(WelriTec.BookmarkStart.b("", 10), (isEndnote ? SymbolCode2.dse : SymbolCode2.dqk));
        this.ujv(WelriTec.BookmarkStart.b("", 10), isEndnote ? SymbolCode2.dsf : SymbolCode2.drt);

        writer.jhp(WelriTec.BookmarkStart.b("", 10));
    }

    private void WriteListStyles()
    {
        foreach (ListStyle ListStyle in context.zsd().ListStyles)
        {
            PrepareListStyle(ListStyle);
            WriteListStyle(ListStyle);
        }
    }

    private void PrepareListStyle(ListStyle listStyle)
    {
    }

    /// <summary>
    /// Output names are reused through context.zrp, keyed by the list style's own name. The first
    /// time a name is seen, a new name is generated by commentWriter.abrx and stored, so later
    /// styles with the same name get the same output name.
    /// </summary>
    private void WriteListStyle(ListStyle listStyle)
    {
        String name;
        writer.jhn(WelriTec.BookmarkStart.b("", 6));
        if (context.zrp.ContainsKey(listStyle.Name))
        {
            name = (String)context.zrp[listStyle.Name];
        }
        else
        {
            name = commentWriter.abrx();
            context.zrp.Add(listStyle.Name, name);
        }

        writer.WriteFileEntries(name);
        this.WriteListLevels(listStyle);
        writer.jhp(WelriTec.BookmarkStart.b("", 6));
    }

    private void WriteListLevels(ListStyle listStyle)
    {
        // The position i is passed separately from LevelNumber because WriteListLevel writes the
        // position, not the level number.
        for (int i = 0; i < listStyle.Levels.Count; i++)
        {
            ListLevel ListLevel = listStyle.Levels[i];
            this.WriteListLevel(ListLevel, ListLevel.LevelNumber, i);
        }
    }

    /// <summary>
    /// Takes one of three paths: a picture bullet writes an image and nothing about prefix or
    /// suffix; a character bullet writes one character; a numbered level writes its pattern and
    /// start value. Each path opens the element whose name is held in elementName, and the same
    /// variable closes it at the end.
    /// </summary>
    private void WriteListLevel(ListLevel level, int levelNumber, int index)
    {
        String elementName;
        if (level.HasPictureBullet)
        {
            elementName = WelriTec.BookmarkStart.b("", 15);
            writer.jhn(elementName);
            ShapeImageWriter2 imageWriter = new ShapeImageWriter2(context);
            imageWriter.WriteShapeImage(elementName, (ShapeObject)level.PicBullet);
        }
        else
        {
            if (level.PatternType == ListPatternType.Bullet)
            {
                elementName = WelriTec.BookmarkStart.b("", 15);
                // Only the first character of the converted bullet is kept; an empty result falls
                // back to the fixed value from BookmarkStart.b.
                String bullet = writer.jhx(level.BulletCharacter);
                writer.jhn(elementName);
                writer.pvq(WelriTec.BookmarkStart.b("", 15), SupportUtils.HasText(bullet) ? bullet.Substring(0, 1) : WelriTec.BookmarkStart.b("", 15));
            }
            else
            {
                elementName = WelriTec.BookmarkStart.b("", 15);
                writer.jhn(elementName);
                String pattern = CharacterCodes.ListPatternToText(level.PatternType);
                // A pattern with no text form is written as an empty string rather than null.
                writer.jhs(WelriTec.BookmarkStart.b("", 15), pattern ?? "");

                // Start values of 1 or less are omitted, so only a non-default start is written.
                if (level.StartAt > 1)
                {
                    writer.pvq(WelriTec.BookmarkStart.b("", 15), level.StartAt.ToString());
                }
            }

            // Counts the placeholder as the loss in length when it is removed from LevelText. For
            // a one-character placeholder this equals its occurrences, so "%1.%2.%3" with "%"
            // gives 3.
            Int32 placeholderCount = level.LevelText.Length - level.LevelText.Replace(WelriTec.BookmarkStart.b("", 15), "").Length;
            // When more than one placeholder is found, the count is written in place of
            // NumberPrefix, so a multi-level level text never writes a prefix.
            if (placeholderCount > 1)
            {
                writer.pvp(WelriTec.BookmarkStart.b("", 15), placeholderCount);
            }
            else
            {
                writer.pvq(WelriTec.BookmarkStart.b("", 15), level.NumberPrefix);
            }

            writer.pvq(WelriTec.BookmarkStart.b("", 15), level.NumberSufix);
        }

        // The level position is written one-based, so the first level in the list is written as 1.
        writer.pvp(WelriTec.BookmarkStart.b("", 15), index + 1);
        // This is checked here but acted on only after the indent block, so run attributes come
        // after the indent in the output.
        Boolean hasRunAttributes = runFormatWriter.HasRunAttributes((IRunAttrSource)null, level.CharacterFormat);

        // The indent block is skipped only for a left-aligned level with both positions at zero
        // and no picture bullet; a picture bullet always needs it because its size is written
        // there.
        if (level.TextPosition != 0f || level.NumberPosition != 0f || level.NumberAlignment != ListNumberAlignment.Left || level.HasPictureBullet)
        {
            WriteLevelIndent(level);
        }

        // Picture bullets never get run attributes, even when the character format has some.
        if (hasRunAttributes && !level.HasPictureBullet)
        {
            runFormatWriter.WriteStyleAttributes(false);
        }

        writer.jhp(elementName);
    }

    /// <summary>
    /// For left or centre alignment, the first value is TextPosition + NumberPosition and the
    /// second is -NumberPosition. With both at 18 that gives 36 and -18. Right alignment writes
    /// TextPosition and TextPosition - NumberPosition, so 18 and 18 give 18 and 0.
    /// </summary>
    private void WriteLevelIndent(ListLevel level)
    {
        writer.jhn(WelriTec.BookmarkStart.b("", 12));
        if (level.NumberAlignment != ListNumberAlignment.Right)
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 12), UnitConverter4.ntf(level.TextPosition + level.NumberPosition));
            writer.pvq(WelriTec.BookmarkStart.b("", 12), UnitConverter4.ntf(-level.NumberPosition));
        }
        else
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 12), UnitConverter4.ntf(level.TextPosition));
            writer.pvq(WelriTec.BookmarkStart.b("", 12), UnitConverter4.ntf(level.TextPosition - level.NumberPosition));
        }

        writer.pvq(WelriTec.BookmarkStart.b("", 12), CharacterCodes.zvn(level.NumberAlignment));
        this.WritePictureBulletSize(level);
        writer.jhp(WelriTec.BookmarkStart.b("", 12));
    }

    /// <summary>
    /// Shrinks the picture bullet to the font size while keeping its aspect ratio, and never
    /// enlarges it. A 30×24 image with font size 12 becomes 15×12, while an image no taller than
    /// the font keeps its size.
    /// </summary>
    private void WritePictureBulletSize(ListLevel level)
    {
        if (!level.HasPictureBullet)
        {
            return;
        }
        Double fontSize = level.CharacterFormat.FontSize;
        Double height = level.PicBullet.Size.Height;
        Double width = level.PicBullet.Size.Width;

        if (fontSize < height)
        {
            width *= fontSize / height;
            height = fontSize;
        }

        writer.pvq(WelriTec.BookmarkStart.b("", 1), UnitConverter4.ntf(width));
        writer.pvq(WelriTec.BookmarkStart.b("", 1), UnitConverter4.ntf(height));
        writer.pvq(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
        writer.pvq(WelriTec.BookmarkStart.b("", 1), WelriTec.BookmarkStart.b("", 1));
    }

    private void WriteStyles()
    {
        // Defaults come first, then four fixed style blocks; CompleteStyles runs last.
        WriteDefaultStyles();
        WriteFixedStyle1();
        WriteFixedStyle2();
        WriteFixedStyle3();
        WriteFixedStyle4();
        CompleteStyles();
    }

    /// <summary>
    /// commentWriter.abrs opens the block and the closing jhp below ends it. The default paragraph
    /// format and the default character format are each written only when present, and both are
    /// written against the default paragraph style.
    /// </summary>
    private void WriteDefaultStyles()
    {
        commentWriter.abrs(WelriTec.BookmarkStart.b("", 13));

        if (context.zsd().DefParaFormat != null)
        {
            bookmarkWriter.WriteNodeWithAttrs((IStorage)context.zsd().Styles.DefaultParaStyle, (FormatBase)context.zsd().DefParaFormat, true);
        }
        if (context.zsd().DefCharFormat != null)
        {
            runFormatWriter.WriteRunAttributes((IRunAttrSource)context.zsd().Styles.DefaultParaStyle, context.zsd().DefCharFormat, true);
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 13));
    }

    private static void CompleteStyles()
    {
        return;
    }

    private void WriteFixedStyle1()
    {
        // Every name and value in this block comes from the same code, parsed from a string
        // literal. abrs opens an outer entry, jhn/jhp hold the inner values, and the second jhp
        // closes the outer entry. The three blocks that follow use the same shape with other
        // codes.
        Int32 code = Int32.Parse("0");
        commentWriter.abrs(WelriTec.BookmarkStart.b("", code));
        writer.jhn(WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.jhp(WelriTec.BookmarkStart.b("", code));

        writer.jhp(WelriTec.BookmarkStart.b("", code));
    }

    private void WriteFixedStyle2()
    {
        Int32 code = Int32.Parse("5");
        commentWriter.abrs(WelriTec.BookmarkStart.b("", code));
        writer.jhn(WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.jhp(WelriTec.BookmarkStart.b("", code));

        writer.jhp(WelriTec.BookmarkStart.b("", code));
    }

    private void WriteFixedStyle3()
    {
        Int32 code = Int32.Parse("17");
        commentWriter.abrs(WelriTec.BookmarkStart.b("", code));
        writer.jhn(WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.jhp(WelriTec.BookmarkStart.b("", code));

        writer.jhp(WelriTec.BookmarkStart.b("", code));
    }

    private void WriteFixedStyle4()
    {
        Int32 code = Int32.Parse("12");
        commentWriter.abrs(WelriTec.BookmarkStart.b("", code));
        writer.jhn(WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.pvq(WelriTec.BookmarkStart.b("", code), WelriTec.BookmarkStart.b("", code));
        writer.jhp(WelriTec.BookmarkStart.b("", code));

        writer.jhp(WelriTec.BookmarkStart.b("", code));
    }

    /// <summary>
    /// zrz is called both before and after the walk, which brackets the section output on the
    /// Section channel.
    /// </summary>
    private void WriteSections()
    {
        context.zry(Channel.Section);
        context.zrz();

        // Header/footer inheritance restarts for this walk, so it does not depend on what the
        // settings pass cached.
        headerFooterCache.Clear();

        writer.jhn(WelriTec.BookmarkStart.b("", 11));

        Section section = (Section)context.zsd().FirstChild;
        while (section != null)
        {
            // Only the first section and sections that start on a new page get a layout and
            // headers/footers. Other sections add nothing here, and the cache still holds whatever
            // the last written section stored.
            if (section.PreviousSibling == null || section.BreakCode == SectionBreakType.NewPage)
            {
                WriteSectionLayout(section);
                WriteHeaderFooterSets(section);
            }

            section = (Section)section.NextSibling;
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 11));

        context.zrz();
    }

    private void WriteHeaderFooterSets(Section section)
    {
        // When the first page differs, the first-page set (isPrimary false) is written before the
        // primary set.
        if (section.PageSetup.DifferentFirstPageHeaderFooter)
        {
            this.WriteHeadersFooters(section, false);
        }
        this.WriteHeadersFooters(section, true);
    }

    /// <summary>
    /// Writes the section's one-based name, then page layout, then header spacing, then footer
    /// spacing.
    /// </summary>
    private void WriteSectionLayout(Section section)
    {
        writer.jhn(WelriTec.BookmarkStart.b("", 10));

        writer.pvq(WelriTec.BookmarkStart.b("", 10), GetSectionName(section));
        WritePageLayoutProperties(section);
        WriteHeaderFooterSpacing(section, true);
        WriteHeaderFooterSpacing(section, false);

        writer.jhp(WelriTec.BookmarkStart.b("", 10));
    }

    /// <summary>
    /// Uses the same filter as WriteSections, so master pages line up with the layouts written
    /// earlier. With a different first page, the page called name carries the first-page headers
    /// and points on to a second page named from the zero-based section index, which carries the
    /// primary headers. For section index 2, the name comes from format(…, 2), and that second page
    /// has no next page.
    /// </summary>
    private void WriteSectionMasterPages(Section section, String name)
    {
        if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
        {
            return;
        }

        // The SectionDiffFirst channel is what makes WriteHeaderFooter wrap each header and footer
        // in its own element.
        context.zry(Channel.SectionDiffFirst);
        Boolean differentFirstPage = section.PageSetup.DifferentFirstPageHeaderFooter;
        if (name == null)
        {
            // Without an explicit name, the static CommentWriter.abrs derives one from the context
            // and section.
            name = CommentWriter.abrs(context, section);
        }

        String firstPageName = string.Format(WelriTec.BookmarkStart.b("", 3), context.zsd().Sections.IndexOf(section));
        if (differentFirstPage)
        {
            this.WriteMasterPage(section, name, firstPageName, false);
        }
        this.WriteMasterPage(section, (differentFirstPage ? firstPageName : name), null, true);
    }

    private void WriteMasterPage(Section section, string name, String nextName, Boolean isPrimary)
    {
        writer.jhn(WelriTec.BookmarkStart.b("", 7));
        writer.WriteFileEntries(name);
        writer.pvq(WelriTec.BookmarkStart.b("", 7), GetSectionName(section));

        writer.pvq(WelriTec.BookmarkStart.b("", 7), nextName);

        // Header and footer content is left out when the page name equals the fixed string from
        // BookmarkStart.b; the page entry itself is still written.
        if (name != WelriTec.BookmarkStart.b("", 7))
        {
            this.WriteHeadersFooters(section, isPrimary);
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 7));
    }

    /// <summary>
    /// The written distance is the page margin minus the value from SectPr: agwl for the header and
    /// agwg for the footer. A top margin of 72 with agwl at 36 passes 36 to nte.
    /// </summary>
    private void WriteHeaderFooterSpacing(Section section, bool isHeader)
    {
        string elementName;
        if (isHeader)
        {
            elementName = WelriTec.BookmarkStart.b("", 8);
        }
        else
        {
            elementName = WelriTec.BookmarkStart.b("", 8);
        }

        writer.jhn(elementName);
        writer.jhn(WelriTec.BookmarkStart.b("", 8));

        if (isHeader)
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 8), UnitConverter4.nte(section.SectPr.aguy().Top - section.SectPr.agwl()));
        }
        else
        {
            writer.pvq(WelriTec.BookmarkStart.b("", 8), UnitConverter4.nte(section.SectPr.aguy().Bottom - section.SectPr.agwg()));
        }

        writer.pvq(WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
        writer.jhp(WelriTec.BookmarkStart.b("", 8));
        writer.jhp(elementName);
    }

    /// <summary>
    /// Every section is offered to WriteSectionMasterPages, which skips those that do not start a
    /// new page. When context.zsx() is true, the last section is written once more under a fixed
    /// name.
    /// </summary>
    private void WriteMasterPages()
    {
        writer.jhn(WelriTec.BookmarkStart.b("", 5));
        // The cache is cleared so that master-page headers inherit only within this walk.
        headerFooterCache.Clear();

        Section section = (Section)context.zsd().FirstChild;
        while (section != null)
        {
            WriteMasterPagesFor(section);
            section = (Section)section.NextSibling;
        }

        if (context.zsx())
        {
            this.WriteSectionMasterPages(context.zsd().LastSection, WelriTec.BookmarkStart.b("", 5));
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 5));
    }

    private void WriteMasterPagesFor(Section section)
    {
        this.WriteSectionMasterPages(section, null);
    }

    /// <summary>
    /// isPrimary selects odd or first-page types. Even-page types are added whenever the section
    /// has different odd and even pages, so the first-page pass writes them too.
    /// </summary>
    private void WriteHeadersFooters(Section section, Boolean isPrimary)
    {
        this.WriteHeaderFooter(section, (isPrimary ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage), WelriTec.BookmarkStart.b("", 2));
        this.WriteHeaderFooter(section, (isPrimary ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage), WelriTec.BookmarkStart.b("", 2));

        if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            this.WriteHeaderFooter(section, HeaderFooterType.HeaderEven, WelriTec.BookmarkStart.b("", 2));
            this.WriteHeaderFooter(section, HeaderFooterType.FooterEven, WelriTec.BookmarkStart.b("", 2));
        }
    }
    /// <summary>
    /// Only a found header/footer on the SectionDiffFirst channel gets a wrapper element, and that
    /// element is closed with the argument-less jho. On other channels the content is sent through
    /// Accept without a wrapper. When nothing is found, nothing is written.
    /// </summary>
    private void WriteHeaderFooter(Section section, HeaderFooterType type, String elementName)
    {
        HeaderFooter headerFooter = this.FindHeaderFooter(section, type);
        Boolean wrapped = headerFooter != null && context.zsj() == Channel.SectionDiffFirst;

        if (wrapped)
        {
            writer.jhn(elementName);
        }

        if (headerFooter != null)
        {
            headerFooter.Accept(context);
        }

        if (wrapped)
        {
            writer.jho();
        }
    }

    /// <summary>
    /// A section's own header/footer counts only if it has child elements; it is then cached under
    /// its Type and returned. Otherwise the cached entry for the requested type is returned, which
    /// can be null. For example, if section 1 has a footer and section 2's footer is empty, section
    /// 2 gets section 1's footer.
    /// </summary>
    private HeaderFooter FindHeaderFooter(Section section, HeaderFooterType type)
    {
        HeaderFooter headerFooter = section.HeadersFooters[type];
        if (headerFooter != null && headerFooter.HasChildElements)
        {
            headerFooterCache[headerFooter.Type] = headerFooter;
        }
        else
        {
            headerFooter = (HeaderFooter)headerFooterCache[type];
        }

        return headerFooter;
    }

    private String GetSectionName(Section section)
    {
        // The name uses a one-based section index, while the first-page master page name uses a
        // zero-based one.
        return string.Format(WelriTec.BookmarkStart.b("", 15), context.zsd().Sections.IndexOf(section) + 1);
    }
    private void WritePageLayoutProperties(Section section)
    {
        writer.jhn(WelriTec.BookmarkStart.b("", 18));
        WritePageProperties(section);
        BackgroundExporter backgroundExporter = new BackgroundExporter(context);
        // abpf returns the section settings built from SectPr; its column list decides whether the
        // extra call below is made.
        SectionSettings settings = backgroundExporter.abpf(section, (WordAttrCollection)section.SectPr);

        // The argument-less abpf runs only for sections with more than one column.
        if (settings.columns.Count > 1)
        {
            backgroundExporter.abpf();
        }

        // The background image is written only when the document has a background shape and the
        // view is set to show it.
        if (context.zsd().BackgroundShape != null && context.zsd().ViewSetup.DisplayBackgroundShape)
        {
            ShapeImageWriter2 imageWriter = new ShapeImageWriter2(context);
            imageWriter.WriteShapeImage(WelriTec.BookmarkStart.b("", 18), context.zsd().BackgroundShape);
        }

        writer.jhp(WelriTec.BookmarkStart.b("", 18));
    }

    /// <summary>
    /// The state values are written in a fixed order; the background colour comes after them, and
    /// the border and margin options are written last through adhm.
    /// </summary>
    private void WritePageProperties(Section section)
    {
        FieldState state = this.BuildFieldState(section);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label3);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label1);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label2);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label4);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label11);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label9);
        writer.pvq(WelriTec.BookmarkStart.b("", 2), state.Label10);
        Color backgroundColor = context.zsd().Background.Color;
        // An empty colour is never written. A set colour is written only when the background
        // display flag is on or the view is web layout.
        if (!backgroundColor.IsEmpty && (context.zsd().ViewSetup.DisplayBackgroundShape || context.zsd().ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
        {
            // FromArgb(ToArgb()) rebuilds the colour from its ARGB value alone, so only that value
            // reaches ntc.
            writer.pvq(WelriTec.BookmarkStart.b("", 2),
            UnitConverter4.ntc(Color.FromArgb(context.zsd().Background.Color.ToArgb())));
        }

        state.Options.adhm(writer);
    }

    /// <summary>
    /// Builds the page state from a clone of the section properties. Defaults are set first, then
    /// each non-null attribute overrides its part by key. Afterwards Label4 is derived from Label5
    /// and Label6, missing values fall back to SectPr, and Label10 is replaced by a computed count.
    /// </summary>
    private FieldState BuildFieldState(Section section)
    {
        WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
        FieldState state = new FieldState();
        // Each of the four option sides starts with the same jod value, and that value stays
        // unless key 2000 supplies margins.
        state.Options.adhk.jod = 0.5901574803149606;
        state.Options.adhj.jod = 0.5901574803149606;
        state.Options.adhh.jod = 0.5901574803149606;
        state.Options.adhi.jod = 0.5901574803149606;
        // Right-to-left sections get a starting Label4 value, which the Label5/Label6 rules
        // further down can replace.
        if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
        {
            state.Label4 = WelriTec.BookmarkStart.b("", 19);
        }

        // Attributes are read by position as key/value pairs, and null values are skipped, so an
        // absent value keeps its default.
        for (int i = 0; i < attributes.Count; i++)
        {
            Int32 key = attributes.jdd(i);
            Object value = attributes.jde(i);
            if (value == null)
            {
                continue;
            }

            switch (key)
            {
                case 1990:
                    WelriTec.Documents.Borders borders = value as WelriTec.Documents.Borders;
                    state.Options.adhh.joe = borders.Top;
                    state.Options.adhi.joe = borders.Bottom;
                    state.Options.adhj.joe = borders.Left;
                    state.Options.adhk.joe = borders.Right;

                    break;

                case 2000:
                    // Each margin is multiplied by 20 before ntc, so a margin of 72 is passed as
                    // 1440.
                    WelriTec.Documents.MarginsF margins = (WelriTec.Documents.MarginsF)value;
                    state.Options.adhh.jod = UnitConverter4.ntc(((float)margins.Top) * 20);
                    state.Options.adhi.jod = UnitConverter4.ntc(((float)margins.Bottom) * 20);
                    state.Options.adhj.jod = UnitConverter4.ntc(((float)margins.Left) * 20);
                    state.Options.adhk.jod = UnitConverter4.ntc(((float)margins.Right) * 20);
                    break;

                case 2010:
                    PageNumberStyle numberStyle = (PageNumberStyle)value;
                    // Arabic numbering leaves Label11 null, so no number style is written for the
                    // default.
                    if (numberStyle != PageNumberStyle.Arabic)
                    {
                        state.Label11 = CharacterCodes.zvn((PageNumberStyle)value);
                    }

                    break;

                case 2170:
                    // Label10 holds the raw value only for now; it is replaced by
                    // ComputeColumnCount after the loop.
                    state.Label10 = value.ToString();
                    break;

                case 2210:
                    state.Label3 = CharacterCodes.zvn((PageOrientation)value);

                    break;

                case 2240:
                    // adhl is true only when borders are offset from the page edge; every other
                    // offset mode sets it to false.
                    if ((PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge)
                    {
                        state.Options.adhl = true;
                    }
                    else
                    {
                        state.Options.adhl = false;
                    }

                    break;

                case 2260:
                    state.Label1 = UnitConverter4.nte(value);

                    break;

                case 2270:
                    state.Label2 = UnitConverter4.nte(value);

                    break;

                case 2320: 
                    state.Options.adhh.job = UnitConverter4.ntu((Double)(Single)value); 

                    break;

                case 2330: 
                    state.Options.adhi.joc = UnitConverter4.ntu((Double)(Single)value);

                    break;

                case 2430:
                    String text = value.ToString();
                    if (text == WelriTec.BookmarkStart.b("", 19))
                    {
                        state.Label9 = WelriTec.BookmarkStart.b("", 19);
                    }
                    else if (text == WelriTec.BookmarkStart.b("", 19))
                    {
                        state.Label9 = WelriTec.BookmarkStart.b("", 19);
                    }

                    break;

                case 2440:
                    if ((WelriTec.Fields.Shape.TextOrientation)value != WelriTec.Fields.Shape.TextOrientation.Downward)
                    {
                        state.Label5 = WelriTec.BookmarkStart.b("", 19);
                    }
                    else
                    {
                        state.Label5 = WelriTec.BookmarkStart.b("", 19);
                    }

                    break;

                case 2450:
                    // The Boolean picks one of the two fixed Label6 values.
                    state.Label6 = (Boolean)value ? WelriTec.BookmarkStart.b("", 19) : WelriTec.BookmarkStart.b("", 19);

                    break;
            }
        }

        // The order of the checks decides Label4: both labels matching comes first, then each
        // label alone, and finally any non-null label. When Label5 and Label6 are both null,
        // Label4 keeps what was set before the loop.
        if (state.Label5 == WelriTec.BookmarkStart.b("", 19) && state.Label6 == WelriTec.BookmarkStart.b("", 19))
        {
            state.Label4 = WelriTec.BookmarkStart.b("", 19);
        }
        else if (state.Label5 == WelriTec.BookmarkStart.b("", 19))
        {
            state.Label4 = WelriTec.BookmarkStart.b("", 19);
        }
        else if (state.Label6 == WelriTec.BookmarkStart.b("", 19))
        {
            state.Label4 = WelriTec.BookmarkStart.b("", 19);
        }
        else if (state.Label6 != null || state.Label5 != null)
        {
            state.Label4 = WelriTec.BookmarkStart.b("", 19);
        }

        // job is still NaN when key 2320 was absent, so agwl from the section properties fills it.
        if (Double.IsNaN(state.Options.adhh.job))
        {
            state.Options.adhh.job = UnitConverter4.ntu((Double)(Single)section.SectPr.agwl());
        }

        if (Double.IsNaN(state.Options.adhi.job))
        {
            state.Options.adhi.joc = UnitConverter4.ntu((Double)(Single)section.SectPr.agwg());
        }

        // adhm is called only after every side value has been set.
        state.Options.adhm(true, true);

        // The count is computed only when key 2170 supplied a value; otherwise Label10 stays null.
        if (state.Label10 != null)
        {
            state.Label10 = ComputeColumnCount(section.SectPr, state);
        }

        return state;
    }

    /// <summary>
    /// Starts from agwe and subtracts the joa and jnz values of the adhh and adhi sides, converted
    /// by nts, wherever they are set. What remains is divided by Label10, parsed with Double.Parse
    /// using the current culture, and the result is truncated toward zero. For example, 600 minus
    /// 100 in deductions, divided by "50", gives "10".
    /// </summary>
    private static string ComputeColumnCount(SectionProperties properties, FieldState state)
    {
        Double available = properties.agwe();
        if (state.Options.adhh.joa != null)
        {
            available -= UnitConverter4.nts(state.Options.adhh.joa);
        }

        if (state.Options.adhh.jnz != null)
        {
            available -= UnitConverter4.nts(state.Options.adhh.jnz);
        }

        if (state.Options.adhi.joa != null)
        {
            available -= UnitConverter4.nts(state.Options.adhi.joa);
        }

        if (state.Options.adhi.jnz != null)
        {
            available -= UnitConverter4.nts(state.Options.adhi.jnz);
        }

        Int32 count = (Int32)(available / Double.Parse(state.Label10));
        return count.ToString();
    }
}
