/*
 * Writes OpenDocument style elements for a word-processing document through the ElementWriter held
 * by a shared OdfWriterContext. WriteDocumentBody walks the sections, writes a section style for
 * each section with no break, and hands each section body to the context for visiting. The other
 * Write methods each emit one style element: a paragraph, run, shape, symbol, comment, footnote,
 * named style, list level, section break or field date format. Almost all of them open it through
 * WriteStyleStart, which resolves name clashes, and then close it themselves. Generated style
 * names come from counters kept in the context, so the order of calls decides which name each
 * element gets.
 */
using System;
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

/// <summary>
/// Holds no counters of its own; all naming and stage state lives in the context, so several
/// instances over one context share numbering.
/// </summary>
internal class OpenDocumentWriter
{
    /// <summary>
    /// Shared with every style writer created below, so they all write through the same
    /// ElementWriter and counters.
    /// </summary>
    private readonly OdfWriterContext context;
    private readonly ShapeStyleWriter shapeStyleWriter;
    private readonly ParagraphStyleWriter paragraphStyleWriter;
    private readonly CharacterStyleWriter characterStyleWriter;
    private readonly SectionStyleWriter sectionStyleWriter;
    /// <summary>
    /// Built once in the static constructor and reused for every field format.
    /// </summary>
    private static readonly Regex DateFormatRegex;

    /// <summary>
    /// Each helper writer gets the same context, so their output lands in the same stream in call
    /// order.
    /// </summary>
    internal OpenDocumentWriter(OdfWriterContext writerContext)
    {
        context = writerContext;
        shapeStyleWriter = new ShapeStyleWriter(context);
        paragraphStyleWriter = new ParagraphStyleWriter(context);
        characterStyleWriter = new CharacterStyleWriter(context);
        sectionStyleWriter = new SectionStyleWriter(context);
    }

    internal void WriteDocumentBody()
    {
        int key = 17;
        ElementWriter writer = context.GetWriter();
        // Flushes whatever was written before the stage changes, so earlier output is not mixed
        // into the automatic-styles stage.
        context.Flush();
        context.SetStage(OpenDocumentWritingStage.ContentAutomaticStyles);
        // Every element and attribute name in a method comes from BookmarkStart.b called with that
        // method's key; the same call is used again to close the element.
        writer.StartElement(BookmarkStart.b("", key));
        Section section = (Section) context.GetDocument().FirstChild;
        while (section != null)
        {
            // The current section must be set before the body is visited, because later writers
            // such as WriteTextFlags and SectionIndexText read it back from the context.
            context.SetCurrentSection(section);
            // Only sections with no break get a section style here, and only while the stage is
            // still ContentAutomaticStyles. The stage is checked on every pass, not once before
            // the loop.
            if (section.BreakCode == SectionBreakType.NoBreak &&
                context.GetStage() == OpenDocumentWritingStage.ContentAutomaticStyles)
            {
                WriteSectionStyle(section);
            }

            // Visiting the body calls back into the context, which produces the paragraph and run
            // styles for this section.
            context.GetCurrentSection().Body.Accept(context);
            section = (Section) section.NextSibling;
        }

        writer.EndElement(BookmarkStart.b("", key));
        context.Flush();
    }

    private void WriteSectionStyle(Section section)
    {
        int key = 18;
        // Computes the layout first so that its strings are ready before any attribute is written.
        SectionLayout layout = GetSectionLayout(section);
        ElementWriter writer = context.GetWriter();
        writer.StartElement(BookmarkStart.b("", key));
        // Each call advances the figure counter, so every section style gets a new number.
        string text = NextFigureCounter();
        writer.WriteAttribute(BookmarkStart.b("", key), text);
        writer.WriteAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        writer.StartElement(BookmarkStart.b("", key));
        writer.WriteAttribute(BookmarkStart.b("", key), layout.WritingMode);
        writer.WriteAttribute(BookmarkStart.b("", key), layout.MarginLeft);
        writer.WriteAttribute(BookmarkStart.b("", key), layout.MarginRight);
        // Uses a fresh SectionStyleWriter here rather than the shared field, so the column state
        // loaded for this section does not leak into later WriteSection calls.
        SectionStyleWriter columnWriter = new SectionStyleWriter(context);
        ColumnSet columns = columnWriter.LoadColumnState(section, section.SectPr);
        // Column elements are written only for two or more columns; a single column leaves the
        // inner element with just its writing-mode and margin attributes.
        if (columns.Columns.Count > 1)
        {
            columnWriter.WriteColumns();
        }

        // Two CloseElement calls balance the two StartElement calls above: first the inner
        // properties element, then the outer style.
        writer.CloseElement();
        writer.CloseElement();
    }

    private SectionLayout GetSectionLayout(Section section)
    {
        int key = 12;
        // Reads from a clone of the section attributes, so the loop below never touches the
        // section's own collection.
        WordAttrCollection attributes = (WordAttrCollection) section.SectPr.Clone();
        SectionLayout layout = new SectionLayout();
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            layout.WritingMode = BookmarkStart.b("", key);
        }

        // Null values are skipped, so an attribute that is present but unset never changes
        // TextFlow or BidiMode.
        for (int i = 0; i < attributes.Count; i++)
        {
            int attributeKey = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            if (value == null)
            {
                continue;
            }

            if (attributeKey == 2440)
            {
                if ((WelriTec.Fields.Shape.TextOrientation) value != WelriTec.Fields.Shape.TextOrientation.Downward)
                {
                    layout.TextFlow = BookmarkStart.b("", key);
                }
                else
                {
                    layout.TextFlow = BookmarkStart.b("", key);
                }
            }
            else if (attributeKey == 2450)
            {
                layout.BidiMode = (bool) value ? BookmarkStart.b("", key) : BookmarkStart.b("", key);
            }
        }

        // WritingMode is chosen from the combination of TextFlow and BidiMode, checked in this
        // order. If neither was set, WritingMode keeps the value from the right-to-left check
        // above, or stays unset.
        if (layout.TextFlow == BookmarkStart.b("", key) && layout.BidiMode == BookmarkStart.b("", key))
        {
            layout.WritingMode = BookmarkStart.b("", key);
        }
        else if (layout.TextFlow == BookmarkStart.b("", key))
        {
            layout.WritingMode = BookmarkStart.b("", key);
        }
        else if (layout.BidiMode == BookmarkStart.b("", key))
        {
            layout.WritingMode = BookmarkStart.b("", key);
        }
        else if (layout.BidiMode != null || layout.TextFlow != null)
        {
            layout.WritingMode = BookmarkStart.b("", key);
        }

        // Walks back through earlier no-break sections to find the section whose page setup this
        // one continues. If the chain reaches a sibling that is not a Section, it falls back to
        // the section itself.
        Section pageSection = section;
        while (pageSection.SectPr.GetBreakCode() == SectionBreakType.NoBreak)
        {
            if (!(pageSection.PreviousSibling is Section))
            {
                pageSection = section;
                break;
            }

            pageSection = pageSection.PreviousSibling as Section;
        }

        // Margins are written only when an earlier page-starting section was found, and then as
        // differences from it. For example, a left margin of 90 points under a page section with
        // 72 gives 18 points, which is passed to FormatPointsAsInches.
        if (pageSection != section)
        {
            layout.MarginLeft = DocumentFormatHelper.FormatPointsAsInches(
                (double) (section.PageSetup.Margins.Left - pageSection.PageSetup.Margins.Left));
            layout.MarginRight = DocumentFormatHelper.FormatPointsAsInches(
                (double) (section.PageSetup.Margins.Right - pageSection.PageSetup.Margins.Right));
        }

        return layout;
    }

    internal void WriteShape(ShapeBase shape, bool isInline)
    {
        int key = 3;
        // Inline shapes are named from the per-paragraph reference counter and get character
        // formatting. Floating shapes are named from the page counter and get graphic properties.
        if (isInline)
        {
            WriteStyleStart(NextPageReference(), BookmarkStart.b("", key),
                GetParentStyleName((IRunAttrSource) shape));
            characterStyleWriter.WriteCharacterFormat((IRunAttrSource) shape, shape.CharacterFormat);
        }
        else
        {
            WriteStyleStart(NextPageCounter(), BookmarkStart.b("", key),
                GetParentStyleName((IRunAttrSource) shape));
            shapeStyleWriter.WriteGraphicProperties(shape);
        }

        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteParagraphBase(ParagraphBase item)
    {
        int key = 13;
        string parentStyleName = null;
        // The parent style is left out only when the item's type name matches the fixed name and
        // the context reports that it is inside a field; in every other case it is looked up.
        if (item.GetType().Name != BookmarkStart.b("", key) || !context.IsInField())
        {
            parentStyleName = GetParentStyleName((IRunAttrSource) item);
        }

        WriteStyleStart(NextPageReference(), BookmarkStart.b("", key), parentStyleName);
        characterStyleWriter.WriteCharacterFormat((IRunAttrSource) item, item.CharacterFormat);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteSymbol(Symbol symbol)
    {
        int key = 14;
        // Symbols get no parent style. The nested element carries only the symbol's font name.
        WriteStyleStart(NextPageReference(), BookmarkStart.b("", key), null);
        ElementWriter writer = context.GetWriter();
        writer.StartElement(BookmarkStart.b("", key));
        writer.WriteAttribute(BookmarkStart.b("", key), symbol.FontName);
        writer.EndElement(BookmarkStart.b("", key));
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteComment(Comment comment)
    {
        int key = 18;
        // The parent style comes from the paragraph that owns the comment, but the character
        // format comes from the comment itself.
        WriteStyleStart(NextPageReference(), BookmarkStart.b("", key),
            GetParentStyleName((IRunAttrSource) comment.OwnerParagraph));
        characterStyleWriter.WriteCharacterFormat((IRunAttrSource) comment.OwnerParagraph, comment.CharacterFormat);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteFootnote(Footnote footnote)
    {
        int key = 14;
        WriteStyleStart(NextPageReference(), BookmarkStart.b("", key),
            GetParentStyleName((IRunAttrSource) footnote));
        characterStyleWriter.WriteCharacterFormat((IRunAttrSource) footnote, footnote.CharacterFormat);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteStyle(Style style)
    {
        int key = 2;
        // Table styles and styles whose converted name is empty produce no output at all, not even
        // an empty element.
        if (style.StyleType == StyleType.TableStyle)
        {
            return;
        }

        string text = EnumConverter2.GetStyleName(style);
        if (!Utilities2.HasText(text))
        {
            return;
        }

        WriteStyleStart(text, EnumConverter2.GetStyleFamily(style.StyleType),
            GetParentStyleName((IRunAttrSource) style));
        if (style.StyleType != StyleType.CharacterStyle)
        {
            // Outline level is written one higher than stored: a stored level of 0 is written as
            // 1.
            context.GetWriter().WriteAttribute(BookmarkStart.b("", key), (int) style.ParaPr.OutlineLevel + 1);
            // Any style that is not a character style is cast to ParagraphStyle2 here, so a
            // non-character style of another type would fail this cast.
            paragraphStyleWriter.WriteParagraphProperties((ParagraphStyle2) style, style.ParaPr);
        }

        // Every written style gets character properties, including paragraph styles, after their
        // paragraph properties.
        characterStyleWriter.WriteCharacterFormat((IRunAttrSource) style, style.RunPr);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        int key = 12;
        // Resetting both counters restarts per-paragraph numbering, so the run styles that follow
        // this paragraph start again from reference 1.
        context.SetPageReferenceCounter(0);
        context.SetRunCounter(0);
        // Advancing the section counter gives this paragraph a new number; NextPageReference
        // combines that number with the reference counter to name its runs.
        string text = NextSectionCounter();
        WriteStyleStart(text, BookmarkStart.b("", key), GetParentStyleName((IRunAttrSource) paragraph));
        // isFirst holds only for the first paragraph style written (counter now 1), and only when
        // its section has no previous sibling.
        bool isFirst = context.GetSectionCounter() == 1 &&
                       paragraph.GetOwnerSection().PreviousSibling == null;
        WriteTextFlags(isFirst, false);
        paragraphStyleWriter.WriteParagraphProperties((ParagraphStyle2) paragraph, paragraph.Format);
        // Paragraphs with no text range still need run formatting, so the paragraph-mark character
        // format is written in its place.
        if (paragraph.FirstTextRange == null)
        {
            characterStyleWriter.WriteCharacterFormat((IRunAttrSource) paragraph, paragraph.BreakCharacterFormat);
        }

        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteTextFlags(bool isFirst, bool isContinuation)
    {
        int key = 8;
        // The master-page attribute is written only when a new section is pending or the paragraph
        // is the first. Clearing the pending flag at the end limits it to one paragraph per
        // section change.
        if (!context.IsNewSectionPending() && !isFirst)
        {
            return;
        }

        string masterPageName = GetSectionNumberText(context, context.GetCurrentSection());
        // When GetSectionNumberText gives null, the fixed fallback name is used unless this is a
        // continuation that is not also the first.
        if (masterPageName == null && (!isContinuation || isFirst))
        {
            masterPageName = BookmarkStart.b("", key);
        }

        context.GetWriter().WriteAttribute(BookmarkStart.b("", key), masterPageName);
        context.SetNewSectionPending(false);
    }

    internal static string GetSectionNumberText(OdfWriterContext writerContext, Section section)
    {
        int key = 4;
        // The section's position in the document's Sections collection decides the result; any
        // index other than 0 is formatted into the name.
        int index = writerContext.GetDocument().Sections.IndexOf(section);
        if (index != 0)
        {
            return string.Format(BookmarkStart.b("", key), index);
        }

        // The first section has no name of its own during either automatic-styles stage; callers
        // then get null and choose their own fallback.
        if (writerContext.GetStage() == OpenDocumentWritingStage.ContentAutomaticStyles ||
            writerContext.GetStage() == OpenDocumentWritingStage.StylesAutomaticStyles)
        {
            return null;
        }

        return BookmarkStart.b("", key);
    }

    internal void WriteParagraphWithFlags(Paragraph paragraph, bool primaryFlag, bool secondaryFlag)
    {
        // The flags are set only for this one WriteParagraph call and are reset to false straight
        // after it.
        paragraphStyleWriter.SetPrimaryFlag(primaryFlag);
        paragraphStyleWriter.SetSecondaryFlag(secondaryFlag);
        WriteParagraph(paragraph);
        paragraphStyleWriter.SetPrimaryFlag(false);
        paragraphStyleWriter.SetSecondaryFlag(false);
    }

    internal void WriteSectionBreak(Section section)
    {
        int key = 15;
        // The break style is named from the current section's 1-based index, so every section gets
        // its own name.
        WriteStyleStart(SectionIndexText(), BookmarkStart.b("", key), null);
        if (section.BreakCode == SectionBreakType.NewPage)
        {
            // Only new-page breaks carry the section name attribute, taken from the current
            // section and not from the parameter.
            context.GetWriter().WriteAttribute(BookmarkStart.b("", key),
                GetSectionNumberText(context, context.GetCurrentSection()));
        }

        sectionStyleWriter.WriteSection(section);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    internal void WriteListLevel(ListLevel level, ListStyle listStyle, string styleName)
    {
        int key = 6;
        // When TryCollectFormat returns false, the method returns before any element is started,
        // so nothing is written for this level.
        if (!characterStyleWriter.TryCollectFormat(null, level.CharacterFormat))
        {
            return;
        }

        Style style = context.GetDocument().Styles.FindByIstd(listStyle.ListStyleIstd, false);
        string parentStyleName;
        // A missing list style or the NoList style gives an empty parent name rather than null.
        if (style == null || style.StyleIdentifier == StyleIdentifier.NoList)
        {
            parentStyleName = "";
        }
        else
        {
            parentStyleName = EnumConverter2.GetStyleName(style);
        }

        WriteStyleStart(styleName, BookmarkStart.b("", key), parentStyleName);
        // WriteProperties is called on the same character writer straight after the
        // TryCollectFormat call above.
        characterStyleWriter.WriteProperties(false);
        context.GetWriter().EndElement(BookmarkStart.b("", key));
    }

    private void WriteStyleStart(string styleName, string family, string parentStyleName)
    {
        int key = 13;
        string name = styleName;
        // When the context skips the check, the name is used as given and is not recorded.
        if (!context.SkipStyleNameCheck())
        {
            int suffix = 0;
            // Clash check on the name and family pair. Each retry rebuilds the candidate from the
            // original styleName with the next suffix (0, 1, 2…), so suffixes never pile up on one
            // another.
            while (context.GetStyleNames().ContainsValue(string.Format(BookmarkStart.b("", key), name, family)))
            {
                name = string.Format(BookmarkStart.b("", key), styleName, suffix++);
            }

            // The accepted pair is stored under the next integer key, the current Count, so later
            // calls see it as taken.
            context.GetStyleNames().Add(context.GetStyleNames().Count,
                string.Format(BookmarkStart.b("", key), name, family));
        }

        ElementWriter writer = context.GetWriter();
        // Opens the style element and leaves it open; every caller writes its properties and ends
        // it.
        writer.StartElement(BookmarkStart.b("", key));
        writer.WriteStyleName(name);
        writer.WriteAttribute(BookmarkStart.b("", key), family);
        // Passes the parent name through EncodeLeadingCharacter even when it is null or empty.
        writer.WriteAttribute(BookmarkStart.b("", key), DocumentFormatHelper.EncodeLeadingCharacter(parentStyleName));
    }

    internal void WriteTextProperty(string styleName, string family)
    {
        WriteStyleStart(styleName, family, null);
    }

    internal void WriteText(string text)
    {
        int key = 12;
        // The element is left open; nothing in this method ends it.
        context.GetWriter().StartElement(BookmarkStart.b("", key));
        context.GetWriter().WriteAttribute(BookmarkStart.b("", key), text);
    }

    private static Style FindParentStyle(IRunAttrSource source)
    {
        // The checks run in a fixed order. Any source that matches none of them is cast to
        // ParagraphBase, so it must be one.
        if (source is Style)
        {
            return (Style) source;
        }

        if (source is Paragraph)
        {
            return ((Paragraph) source).ParaStyle;
        }

        if (source is Footnote)
        {
            return ((Footnote) source).OwnerParagraph.ParaStyle;
        }

        if (source is ShapeObject || source is ShapeGroup)
        {
            ShapeBase shape = (ShapeBase) source;
            Paragraph paragraph;
            // Shapes inside a group take the style of the group's paragraph; other shapes use
            // their direct parent only if that parent is a Paragraph, and otherwise have no style.
            if (shape.ParentObject is ShapeGroup)
            {
                paragraph = ((ShapeGroup) shape.ParentObject).ParentParagraph;
            }
            else
            {
                paragraph = shape.ParentObject as Paragraph;
            }

            return paragraph != null ? paragraph.ParaStyle : null;
        }

        Style charStyle = ((ParagraphBase) source).CharacterFormat.CharStyle;
        // A character style of DefaultParagraphFont counts as no parent.
        if (charStyle == null || charStyle.StyleIdentifier == StyleIdentifier.DefaultParagraphFont)
        {
            return null;
        }

        return charStyle;
    }

    private static string GetParentStyleName(IRunAttrSource source)
    {
        Style style = FindParentStyle(source);
        if (style == null)
        {
            return null;
        }

        // For a Style source, FindParentStyle returns the style itself, so the name used is that
        // of its BaseStyle; a style with no base has no parent.
        if (!(source is Style))
        {
            return EnumConverter2.GetStyleName(style);
        }

        Style baseStyle = style.BaseStyle as Style;
        return baseStyle != null ? EnumConverter2.GetStyleName(baseStyle) : null;
    }

    internal void WriteField(string format, Field field)
    {
        int key = 16;
        // An empty format writes nothing, so no counter is used up either.
        if (!Utilities2.HasText(format))
        {
            return;
        }

        ElementWriter writer = context.GetWriter();
        writer.StartElement(BookmarkStart.b("", key));
        // Each field format takes the next list counter value as its style name.
        writer.WriteStyleName(NextListCounter());
        short localeId = field.CharacterFormat.LocaleIdASCII;
        string cultureName = LocaleIdParser.ToCultureName((LocaleIDs) localeId);
        // The culture name must contain a hyphen: the first part is written in lower case and the
        // second in upper case.
        string[] array = cultureName.Split('-');
        writer.WriteAttributeValue(BookmarkStart.b("", key), array[0].ToLower());
        writer.WriteAttributeValue(BookmarkStart.b("", key), array[1].ToUpper());
        format = format.Replace(BookmarkStart.b("", key), "").Trim();
        MatchCollection matchCollection = DateFormatRegex.Matches(format);
        // For each match, the part writers run in a fixed order: era, year, month, weekday, hours,
        // minutes, seconds, then day. Each one writes only when its capture groups hold text.
        foreach (Match match in matchCollection)
        {
            WriteEraElement(match);
            WriteYearElement(match);
            WriteMonthElement(match);
            WriteDayOfWeekElement(match);
            WriteHoursElement(match);
            WriteMinutesElement(match);
            WriteSecondsElement(match);
            WriteDayElement(match);
            bool writeLiteral = WriteTextSegments(match);
            if (Utilities2.HasText(match.Groups[1].Value))
            {
                writer.WriteEmptyElement(BookmarkStart.b("", key));
            }

            // Group 24 is written as literal text with its single quotes trimmed, but only when
            // WriteTextSegments returned true.
            string literal = match.Groups[24].Value.Trim('\'');
            if (Utilities2.HasText(literal) && writeLiteral)
            {
                writer.WriteElementString(BookmarkStart.b("", key), literal);
            }
        }

        writer.EndElement(BookmarkStart.b("", key));
    }

    private void WriteEraElement(Match match)
    {
        int key = 10;
        if (Utilities2.HasText(match.Groups[2].Value))
        {
            context.GetWriter().WriteEmptyElement(BookmarkStart.b("", key));
        }
    }

    private void WriteYearElement(Match match)
    {
        int key = 3;
        WriteDatePart(BookmarkStart.b("", key), Utilities2.HasText(match.Groups[4].Value),
            Utilities2.HasText(match.Groups[3].Value));
    }

    private void WriteMonthElement(Match match)
    {
        int key = 8;
        WriteDatePart(BookmarkStart.b("", key),
            Utilities2.HasText(match.Groups[8].Value) || Utilities2.HasText(match.Groups[6].Value),
            Utilities2.HasText(match.Groups[7].Value) || Utilities2.HasText(match.Groups[5].Value),
            Utilities2.HasText(match.Groups[6].Value) || Utilities2.HasText(match.Groups[5].Value));
    }

    private void WriteDayOfWeekElement(Match match)
    {
        int key = 8;
        WriteDatePart(BookmarkStart.b("", key),
            Utilities2.HasText(match.Groups[12].Value),
            Utilities2.HasText(match.Groups[11].Value));
    }

    private void WriteDayElement(Match match)
    {
        int key = 7;
        WriteDatePart(BookmarkStart.b("", key),
            Utilities2.HasText(match.Groups[10].Value),
            Utilities2.HasText(match.Groups[9].Value));
    }

    private bool WriteTextSegments(Match match)
    {
        int key = 15;
        ElementWriter writer = context.GetWriter();
        string input = match.ToString();
        // IndexOf > 0 ignores an 'O' at position 0. After the split, each non-empty piece is
        // written as text with a separator element after it unless it is the last. For example,
        // "aOOb" gives "a", "" and "b", and so writes a, one separator, then b.
        if (input.IndexOf('O') > 0)
        {
            string[] array = input.Replace(BookmarkStart.b("", key), "").Split('O');
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].Length <= 0)
                {
                    continue;
                }

                writer.WriteElementString(BookmarkStart.b("", key), array[i]);
                if (i != array.Length - 1)
                {
                    writer.StartElement(BookmarkStart.b("", key));
                    writer.WriteAttributeValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
                    writer.CloseElement();
                }
            }

            // Returning false tells WriteField not to write group 24, because the pieces above
            // already hold the text.
            return false;
        }

        if (input == BookmarkStart.b("", key))
        {
            writer.StartElement(BookmarkStart.b("", key));
            writer.WriteAttributeValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            writer.CloseElement();
        }

        if (input == BookmarkStart.b("", key) || input == BookmarkStart.b("", key))
        {
            writer.StartElement(BookmarkStart.b("", key));
            writer.WriteAttributeValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            // A four-character match adds a second attribute to the element.
            if (input.Length == 4)
            {
                writer.WriteAttributeValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
            }

            writer.CloseElement();
        }

        // With no 'W' after position 0 the match has not been written as text pieces, so true lets
        // the caller write its literal.
        if (input.IndexOf('W') <= 0)
        {
            return true;
        }

        // Same splitting as the 'O' case: pieces are written as text, with a separator after each
        // non-empty piece except the last.
        string[] array2 = input.Replace(BookmarkStart.b("", key), "").Split('W');
        for (int j = 0; j < array2.Length; j++)
        {
            if (array2[j].Length <= 0)
            {
                continue;
            }

            writer.WriteElementString(BookmarkStart.b("", key), array2[j]);
            if (j != array2.Length - 1)
            {
                writer.StartElement(BookmarkStart.b("", key));
                writer.WriteAttributeValue(BookmarkStart.b("", key), BookmarkStart.b("", key));
                writer.CloseElement();
            }
        }

        return false;
    }

    private void WriteHoursElement(Match match)
    {
        int key = 14;
        WriteDatePart(BookmarkStart.b("", key),
            Utilities2.HasText(match.Groups[14].Value) || Utilities2.HasText(match.Groups[16].Value),
            Utilities2.HasText(match.Groups[13].Value) || Utilities2.HasText(match.Groups[15].Value));
    }

    private void WriteMinutesElement(Match match)
    {
        int key = 4;
        WriteDatePart(BookmarkStart.b("", key), Utilities2.HasText(match.Groups[18].Value),
            Utilities2.HasText(match.Groups[17].Value));
    }

    private void WriteSecondsElement(Match match)
    {
        int key = 4;
        WriteDatePart(BookmarkStart.b("", key), Utilities2.HasText(match.Groups[20].Value),
            Utilities2.HasText(match.Groups[19].Value));
    }

    private void WriteDatePart(string elementName, bool hasShortForm, bool hasLongForm)
    {
        WriteDatePart(elementName, hasShortForm, hasLongForm, false);
    }

    private void WriteDatePart(string elementName, bool hasShortForm, bool hasLongForm, bool isTextual)
    {
        int key = 7;
        // With neither flag set, nothing is written. A short form alone gives the bare element;
        // the long form and the textual flag each add one attribute.
        if (!hasShortForm && !hasLongForm)
        {
            return;
        }

        ElementWriter writer = context.GetWriter();
        writer.StartElement(elementName);
        if (hasLongForm)
        {
            writer.WriteAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        if (isTextual)
        {
            writer.WriteAttribute(BookmarkStart.b("", key), BookmarkStart.b("", key));
        }

        writer.EndElement(elementName);
    }

    internal string NextPageCounter()
    {
        int key = 2;
        // Each counter method increments first and then formats, so the first call on a fresh
        // context formats 1.
        context.SetPageCounter(context.GetPageCounter() + 1);
        return string.Format(BookmarkStart.b("", key), context.GetPageCounter());
    }

    internal string NextPageReference()
    {
        int key = 0;
        context.SetPageReferenceCounter(context.GetPageReferenceCounter() + 1);
        // Combines the paragraph number from NextSectionCounter with the per-paragraph reference.
        // For example, the second run of the third paragraph formats 3 and 2.
        string result = string.Format(BookmarkStart.b("", key), context.GetSectionCounter(),
            context.GetPageReferenceCounter());

        return result;
    }

    internal string NextSectionCounter()
    {
        int key = 12;
        context.SetSectionCounter(context.GetSectionCounter() + 1);
        string result = string.Format(BookmarkStart.b("", key), context.GetSectionCounter());
        return result;
    }

    internal string NextTableCounter()
    {
        int key = 10;
        context.SetTableCounter(context.GetTableCounter() + 1);
        return string.Format(BookmarkStart.b("", key), context.GetTableCounter());
    }

    internal string NextFigureCounter()
    {
        int key = 1;
        context.SetFigureCounter(context.GetFigureCounter() + 1);
        string result = string.Format(BookmarkStart.b("", key), context.GetFigureCounter());
        return result;
    }

    internal string SectionIndexText()
    {
        int key = 3;
        // Does not change any counter; it adds 1 to the current section's position, so the first
        // section formats 1.
        string result = string.Format(
            BookmarkStart.b("", key),
            context.GetDocument().Sections.IndexOf(context.GetCurrentSection()) + 1);

        return result;
    }

    internal string NextListCounter()
    {
        int key = 15;
        context.SetListCounter(context.GetListCounter() + 1);
        return string.Format(BookmarkStart.b("", key), context.GetListCounter());
    }

    static OpenDocumentWriter()
    {
        // Singleline lets '.' in the pattern also match newlines; Compiled speeds up the many
        // Matches calls made by WriteField.
        DateFormatRegex = new Regex(BookmarkStart.b("", 3),
            RegexOptions.Compiled | RegexOptions.Singleline);
    }
}
