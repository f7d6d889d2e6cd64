/*
 * Walks a document's sections and writes each part as nested elements through the context's
 * MarkupWriter2: section properties, paragraphs, runs, shapes, symbols, comments, footnotes,
 * styles, list levels and field codes. All helper writers share one DocumentContext2, which holds
 * the writer, the current section, the content kind, the style table and the counters that id
 * strings are built from. Most methods open an element with StartStyledElement, fill it, then
 * close it, so every open must be matched by a close. Field codes are split with a regex, and each
 * group of the match is turned into a small flag element.
 */
using System.Text.RegularExpressions;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class RtfExporter
{
    /// <summary>
    /// Compiled once and shared by every ExportField call. Singleline lets '.' match newlines, so a
    /// field code that spans lines is still matched. The Write methods below read groups 1 to 24 by
    /// number, so the pattern's group numbering must stay in step with them.
    /// </summary>
    private static readonly Regex FieldPattern = new Regex(BookmarkStart.b("", 4), RegexOptions.Compiled | RegexOptions.Singleline);

    /// <summary>
    /// The shared state for this exporter and its helpers: the output writer, the current section,
    /// the content kind, the style table and the counters behind every generated id.
    /// </summary>
    private readonly DocumentContext2 context;
    private readonly ShapeWriter shapeWriter;
    private readonly ParagraphBookmarkWriter paragraphWriter;
    private readonly RunAttributeWriter runWriter;
    private readonly SectionWriter sectionWriter;

    /// <summary>
    /// Each helper writer gets the same context, so the counters and writer state they change are
    /// the ones this class reads.
    /// </summary>
    internal RtfExporter(DocumentContext2 context)
    {
        this.context = context;
        this.shapeWriter = new ShapeWriter(this.context);
        this.paragraphWriter = new ParagraphBookmarkWriter(this.context);
        this.runWriter = new RunAttributeWriter(this.context);
        this.sectionWriter = new SectionWriter(this.context);
    }

    /// <summary>
    /// ResetState runs both before and after the walk, so counters and pending flags from this body
    /// never reach the next export. Sections are followed through NextSibling, and each one's Body
    /// is dispatched back through the context as a visitor.
    /// </summary>
    internal void ExportBody()
    {
        MarkupWriter2 writer = this.context.GetWriter();
        this.context.ResetState();
        this.context.SetContentKind(ContentKind3.Body);
        writer.StartElement(BookmarkStart.b("", 7));
        // The cast assumes the document's children are Sections. An empty document gives null, so
        // the loop is skipped but the outer element is still opened and closed.
        Section section = (Section)this.context.GetDocument().FirstChild;
        while (section != null)
        {
            this.context.SetCurrentSection(section);
            // The content kind is checked on every pass, not once, because visiting a body through
            // the context may change it. Section properties are written only for NoBreak sections
            // while still in Body content.
            if (section.BreakCode == SectionBreakType.NoBreak && this.context.GetContentKind() == ContentKind3.Body)
                this.ExportSectionProperties(section);
            this.context.GetCurrentSection().Body.Accept(this.context);
            section = (Section)section.NextSibling;
        }
        writer.CloseElement(BookmarkStart.b("", 7));
        this.context.ResetState();
    }

    /// <summary>
    /// Opens two elements: an outer one numbered with NextRevisionNumber, which advances the
    /// revision counter, and an inner one carrying the three computed option values. The column
    /// list is written only when ApplySectionAttributes yields more than one block item. The two
    /// EndElement calls close the inner element and then the outer one.
    /// </summary>
    private void ExportSectionProperties(Section section)
    {
        ExportOptions options = this.CreateExportOptions(section);
        MarkupWriter2 writer = this.context.GetWriter();
        writer.StartElement(BookmarkStart.b("", 14));
        string number = this.NextRevisionNumber();
        writer.WriteStringValue(BookmarkStart.b("", 14), number);
        writer.WriteStringValue(BookmarkStart.b("", 14), BookmarkStart.b("", 14));
        writer.StartElement(BookmarkStart.b("", 14));
        writer.WriteStringValue(BookmarkStart.b("", 14), options.ValueFour);
        writer.WriteStringValue(BookmarkStart.b("", 14), options.ValueSeven);
        writer.WriteStringValue(BookmarkStart.b("", 14), options.ValueEight);
        SectionWriter writerForSection = new SectionWriter(this.context);
        SectionBlocks blocks = writerForSection.ApplySectionAttributes(section, (WordAttrCollection)section.SectPr);
        if (blocks.Items.Count > 1)
            writerForSection.WriteColumns();
        writer.EndElement();
        writer.EndElement();
    }

    private ExportOptions CreateExportOptions(Section section)
    {
        // Iterates over a clone of SectPr, so the original section properties are only read here.
        WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
        ExportOptions options = new ExportOptions();
        // A right-to-left section sets ValueFour first. The combination logic after the loop may
        // overwrite it.
        if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
            options.ValueFour = BookmarkStart.b("", 0);

        for (int index = 0; index < attributes.Count; index++)
        {
            int key = attributes.GetKeyAt(index);
            object value = attributes.GetValueAt(index);
            // A null entry is skipped, so a missing value neither sets nor clears ValueFive or
            // ValueSix.
            if (value == null)
                continue;
            // The value under key 2440 is cast to TextOrientation and the value under key 2450 to
            // bool. A value of another type makes the cast throw InvalidCastException.
            if (key == 2440)
            {
                if ((WelriTec.Fields.Shape.TextOrientation)value == WelriTec.Fields.Shape.TextOrientation.Downward)
                    options.ValueFive = BookmarkStart.b("", 0);
                else
                    options.ValueFive = BookmarkStart.b("", 0);
            }
            else if (key == 2450)
            {
                string id;
                if ((bool)value)
                    id = BookmarkStart.b("", 0);
                else
                    id = BookmarkStart.b("", 0);
                options.ValueSix = id;
            }
        }

        // ValueFour comes from the pair ValueFive and ValueSix, and the first matching branch
        // wins. The last branch covers any other case where either of them was set. If neither was
        // set, ValueFour keeps the right-to-left value or stays null.
        if (options.ValueFive == BookmarkStart.b("", 0) && options.ValueSix == BookmarkStart.b("", 0))
            options.ValueFour = BookmarkStart.b("", 0);
        else if (options.ValueFive == BookmarkStart.b("", 0))
            options.ValueFour = BookmarkStart.b("", 0);
        else if (options.ValueSix == BookmarkStart.b("", 0))
            options.ValueFour = BookmarkStart.b("", 0);
        else if (options.ValueSix != null || options.ValueFive != null)
            options.ValueFour = BookmarkStart.b("", 0);

        // Walks backwards from this section to the nearest one whose GetSectionStart is nonzero,
        // and starts with the current section itself. If no earlier Section has a nonzero start,
        // previous is reset to this section. Example: sections A(start 1), B(0), C(0), exporting
        // C, gives C, then B, then A, so previous is A.
        Section previous = section;
        while (previous.SectPr.GetSectionStart() == 0)
        {
            if (!(previous.PreviousSibling is Section))
            {
                previous = section;
                break;
            }
            previous = previous.PreviousSibling as Section;
        }
        // Margin offsets are written only when an earlier anchoring section was found. Otherwise
        // ValueSeven and ValueEight stay unset.
        if (previous != section)
        {
            // The offsets are this section's margins minus the anchor's. For example, a left
            // margin of 90 against an anchor of 72 formats a difference of 18, and a smaller
            // margin gives a negative value.
            options.ValueSeven = UnitConverter3.FormatMeasure(section.PageSetup.Margins.Left - previous.PageSetup.Margins.Left);
            options.ValueEight = UnitConverter3.FormatMeasure(section.PageSetup.Margins.Right - previous.PageSetup.Margins.Right);
        }
        return options;
    }

    /// <summary>
    /// With run attributes, the id comes from NextNoteLabel, which is paragraph-scoped, and only
    /// character formatting is written. Otherwise the id comes from NextSequenceText, a
    /// document-wide counter, and the shape geometry is written by shapeWriter.
    /// </summary>
    internal void ExportShape(ShapeBase shape, bool withRunAttributes)
    {
        if (withRunAttributes)
        {
            this.StartStyledElement(this.NextNoteLabel(), BookmarkStart.b("", 10), GetStyleName((IRunAttrSource)shape));
            this.runWriter.WriteRunAttributes((IRunAttrSource)shape, shape.CharacterFormat);
        }
        else
        {
            this.StartStyledElement(this.NextSequenceText(), BookmarkStart.b("", 10), GetStyleName((IRunAttrSource)shape));
            this.shapeWriter.WriteShape(shape);
        }
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 10));
    }

    internal void ExportParagraphBase(ParagraphBase item)
    {
        string styleName = (string)null;
        // The style name is left out only when the item's runtime type name equals the compared
        // string and change tracking is on. In every other case the style is resolved normally.
        if (item.GetType().Name != BookmarkStart.b("", 13) || !this.context.IsTrackChangesEnabled())
            styleName = GetStyleName((IRunAttrSource)item);
        this.StartStyledElement(this.NextNoteLabel(), BookmarkStart.b("", 13), styleName);
        this.runWriter.WriteRunAttributes((IRunAttrSource)item, item.CharacterFormat);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 13));
    }

    /// <summary>
    /// No style name is passed. The font name is written inside a nested element, so two closes
    /// follow: the nested one first, then the one opened by StartStyledElement.
    /// </summary>
    internal void ExportSymbol(Symbol symbol)
    {
        this.StartStyledElement(this.NextNoteLabel(), BookmarkStart.b("", 12), (string)null);
        MarkupWriter2 writer = this.context.GetWriter();
        writer.StartElement(BookmarkStart.b("", 12));
        writer.WriteStringValue(BookmarkStart.b("", 12), symbol.FontName);
        writer.CloseElement(BookmarkStart.b("", 12));
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 12));
    }

    internal void ExportComment(Comment comment)
    {
        // The style and the attribute source come from the comment's owning paragraph, but the
        // character format written is the comment's own.
        this.StartStyledElement(this.NextNoteLabel(), BookmarkStart.b("", 12), GetStyleName((IRunAttrSource)comment.OwnerParagraph));
        this.runWriter.WriteRunAttributes((IRunAttrSource)comment.OwnerParagraph, comment.CharacterFormat);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 12));
    }

    internal void ExportFootnote(Footnote footnote)
    {
        this.StartStyledElement(this.NextNoteLabel(), BookmarkStart.b("", 5), GetStyleName((IRunAttrSource)footnote));
        this.runWriter.WriteRunAttributes((IRunAttrSource)footnote, footnote.CharacterFormat);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 5));
    }

    internal void ExportStyle(Style style)
    {
        // Table styles, and styles whose converted name has no text, produce no output at all.
        if (style.StyleType == StyleType.TableStyle)
            return;
        string name = DocEnumConverter.StyleName(style);
        if (!StringHelper.HasText(name))
            return;
        // The style's own name serves as the element id. GetStyleName on a Style source returns
        // the base style's name, so the element records what this style derives from.
        this.StartStyledElement(name, DocEnumConverter.StyleTypeName(style.StyleType), GetStyleName((IRunAttrSource)style));
        if (style.StyleType != StyleType.CharacterStyle)
        {
            // The outline level is written one higher than stored, so a stored level of 0 is
            // written as 1. Character styles carry no paragraph properties and skip this block.
            this.context.GetWriter().WriteIntValue(BookmarkStart.b("", 0), (int)style.ParaPr.OutlineLevel + 1);
            this.paragraphWriter.WriteElement((DocumentElement4)style, (AttrCollection)style.ParaPr);
        }
        this.runWriter.WriteRunAttributes((IRunAttrSource)style, style.RunPr);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 0));
    }

    /// <summary>
    /// Resetting the note and run counters makes the ids from NextNoteLabel restart for each
    /// paragraph. NextPageLabel advances the paragraph counter that those ids embed.
    /// </summary>
    private void ExportParagraph(Paragraph paragraph)
    {
        this.context.SetNoteCounter(0);
        this.context.SetRunCounter(0);
        string label = this.NextPageLabel();
        this.StartStyledElement(label, BookmarkStart.b("", 17), GetStyleName((IRunAttrSource)paragraph));
        bool isFirst;
        // A paragraph counts as first only when it is the first paragraph since the last reset
        // (counter equals 1) and its owning text body has no previous sibling.
        if (this.context.GetPageLabelCounter() != 1)
            isFirst = false;
        else
            isFirst = paragraph.GetOwnerTextBody().PreviousSibling == null;
        this.WriteStyleFlags(isFirst, false);
        this.paragraphWriter.WriteElement((DocumentElement4)paragraph, (AttrCollection)paragraph.Format);
        // Break-character formatting is written only for a paragraph with no text range, so that
        // an empty paragraph still records its run formatting.
        if (paragraph.FirstTextRange == null)
            this.runWriter.WriteRunAttributes((IRunAttrSource)paragraph, paragraph.BreakCharacterFormat);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 17));
    }

    /// <summary>
    /// The section name is written at most once per pending section start, and then the pending
    /// flag is cleared. A null name is replaced by the default unless keepEmpty is true and this is
    /// not the first paragraph. In that case the null value is written as it is.
    /// </summary>
    internal void WriteStyleFlags(bool isFirst, bool keepEmpty)
    {
        if (!this.context.IsSectionStartPending() && !isFirst)
            return;
        string name = GetSectionName(this.context, this.context.GetCurrentSection());
        if (name == null && (!keepEmpty || isFirst))
            name = BookmarkStart.b("", 16);
        this.context.GetWriter().WriteStringValue(BookmarkStart.b("", 16), name);
        this.context.SetSectionStartPending(false);
    }

    /// <summary>
    /// Any section after the first is named from its index in the document's section collection.
    /// The first section has no name in Body or Note content, and gets a fixed name in any other
    /// content kind.
    /// </summary>
    internal static string GetSectionName(DocumentContext2 context, Section section)
    {
        int index = context.GetDocument().Sections.IndexOf(section);
        if (index != 0)
            return string.Format(BookmarkStart.b("", 18), (object)index);
        ContentKind3 kind = context.GetContentKind();
        if (kind == ContentKind3.Body || kind == ContentKind3.Note)
            return (string)null;
        return BookmarkStart.b("", 18);
    }

    /// <summary>
    /// The suppressed and deferred flags on paragraphWriter apply only to this one paragraph. They
    /// are reset to false afterwards, so later paragraphs exported through ExportParagraph are
    /// unaffected.
    /// </summary>
    internal void ExportParagraphWithFlags(Paragraph paragraph, bool suppressed, bool deferred)
    {
        this.paragraphWriter.IsSuppressed(suppressed);
        this.paragraphWriter.IsDeferred(deferred);
        this.ExportParagraph(paragraph);
        this.paragraphWriter.IsSuppressed(false);
        this.paragraphWriter.IsDeferred(false);
    }

    internal void ExportSectionBreak(Section section)
    {
        // The id is the 1-based position of the current section and does not advance a counter.
        // The section name is added only for NewPage breaks.
        this.StartStyledElement(this.CurrentSectionNumber(), BookmarkStart.b("", 14), (string)null);
        if (section.BreakCode == SectionBreakType.NewPage)
            this.context.GetWriter().WriteStringValue(BookmarkStart.b("", 14), GetSectionName(this.context, this.context.GetCurrentSection()));
        this.sectionWriter.WriteSection(section);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 14));
    }

    internal void ExportListLevel(ListLevel level, ListStyle listStyle, string id)
    {
        // A level whose character format carries no run attributes writes nothing.
        if (!this.runWriter.HasRunAttributes(null, level.CharacterFormat))
            return;
        Style style = this.context.GetDocument().Styles.FindByStyleName(listStyle.ListStyleIstd, false);
        string styleName;
        // An empty style name is used when the list style's style cannot be found or is the
        // built-in NoList style.
        if (style == null || style.StyleIdentifier == BuiltInStyleId.NoList)
            styleName = "";
        else
            styleName = DocEnumConverter.StyleName(style);
        this.StartStyledElement(id, BookmarkStart.b("", 12), styleName);
        this.runWriter.WriteRunProperties(false);
        this.context.GetWriter().CloseElement(BookmarkStart.b("", 12));
    }

    /// <summary>
    /// Opens an element and leaves it open, so the caller must close it. Unless the context is
    /// text-only, each id and kind pair is made unique in the style table. The table keys are 0, 1,
    /// 2 and so on, taken from its current Count.
    /// </summary>
    private void StartStyledElement(string id, string kind, string styleName)
    {
        string uniqueId = id;
        if (!this.context.IsTextOnly())
        {
            int suffix = 0;
            // On a collision the id is rebuilt from the original id plus an increasing suffix, and
            // the kind is not part of that string. Example: if the first pair for "p1" is taken,
            // the candidates become format("p1",0), then format("p1",1), each checked together
            // with the kind. ContainsValue scans the whole table on every attempt.
            while (this.context.GetStyleTable().ContainsValue((object)string.Format(BookmarkStart.b("", 9), (object)uniqueId, (object)kind)))
                uniqueId = string.Format(BookmarkStart.b("", 9), (object)id, (object)suffix++);
            this.context.GetStyleTable().Add((object)this.context.GetStyleTable().Count, (object)string.Format(BookmarkStart.b("", 9), (object)uniqueId, (object)kind));
        }
        MarkupWriter2 writer = this.context.GetWriter();
        writer.StartElement(BookmarkStart.b("", 9));
        writer.WriteSplitValue(uniqueId);
        writer.WriteStringValue(BookmarkStart.b("", 9), kind);
        writer.WriteStringValue(BookmarkStart.b("", 9), UnitConverter3.NormalizeValue(styleName));
    }

    /// <summary>
    /// Opens a styled element with no style name and leaves it open for the caller to fill and
    /// close.
    /// </summary>
    internal void WriteValue(string id, string kind)
    {
        this.StartStyledElement(id, kind, (string)null);
    }

    /// <summary>
    /// Opens the element and writes the text but does not close it. The caller must close it.
    /// </summary>
    internal void WriteText(string text)
    {
        this.context.GetWriter().StartElement(BookmarkStart.b("", 10));
        this.context.GetWriter().WriteStringValue(BookmarkStart.b("", 10), text);
    }

    /// <summary>
    /// Finds the style for a source in this order: the Style itself, a paragraph's style, a
    /// footnote's owning paragraph style, or the style of the paragraph holding a shape. A shape
    /// inside a group uses the group's parent paragraph. Any other source is cast to ParagraphBase,
    /// which throws for other types. A character style of DefaultParagraphFont is treated as no
    /// style.
    /// </summary>
    private static Style FindStyle(IRunAttrSource source)
    {
        if (source is Style)
            return (Style)source;
        if (source is Paragraph)
            return ((Paragraph)source).ParaStyle;
        if (source is Footnote)
            return ((Footnote)source).OwnerParagraph.ParaStyle;
        if (source is ShapeObject || source is ShapeGroup)
        {
            ShapeBase shape = (ShapeBase)source;
            Paragraph paragraph = shape.ParentObject as Paragraph;
            if (shape.ParentObject is ShapeGroup)
                paragraph = (shape.ParentObject as ShapeGroup).ParentParagraph;
            if (paragraph != null)
                return paragraph.ParaStyle;
            return (Style)null;
        }
        ParagraphBase paragraphBase = (ParagraphBase)source;
        Style charStyle = paragraphBase.CharacterFormat.CharStyle;
        if (charStyle == null || charStyle.StyleIdentifier == BuiltInStyleId.DefaultParagraphFont)
            return (Style)null;
        return charStyle;
    }

    /// <summary>
    /// For non-style sources this returns the resolved style's name. For a Style it returns the
    /// base style's name, or null when there is none.
    /// </summary>
    private static string GetStyleName(IRunAttrSource source)
    {
        Style style = FindStyle(source);
        if (style == null)
            return (string)null;
        if (!(source is Style))
            return DocEnumConverter.StyleName(style);
        Style baseStyle = style.BaseStyle as Style;
        if (baseStyle == null)
            return (string)null;
        return DocEnumConverter.StyleName(baseStyle);
    }

    internal void ExportField(string code, Field field)
    {
        // An empty field code writes nothing, and no equation number is consumed.
        if (!StringHelper.HasText(code))
            return;
        MarkupWriter2 writer = this.context.GetWriter();
        writer.StartElement(BookmarkStart.b("", 17));
        writer.WriteSplitValue(this.NextEquationNumber());
        short localeId = field.CharacterFormat.LocaleIdASCII;
        // The culture name must contain a '-'. Otherwise cultureParts[1] does not exist and the
        // indexer throws. The first part is written lower-cased and the second upper-cased, so
        // "EN-us" is written as "en" and "US".
        string cultureName = AlignmentHelper.GetCultureName((LocaleIDs)localeId);
        string[] cultureParts = cultureName.Split('-');
        writer.WriteAttribute(BookmarkStart.b("", 17), cultureParts[0].ToLower());
        writer.WriteAttribute(BookmarkStart.b("", 17), cultureParts[1].ToUpper());
        code = code.Replace(BookmarkStart.b("", 17), "").Trim();
        // The group writers run in a fixed order, and groups 9 to 10 are written after groups 19
        // to 20, so changing this order changes the order of the output elements.
        foreach (Match match in FieldPattern.Matches(code))
        {
            this.WriteMatchGroup2(match);
            this.WriteMatchGroups3To4(match);
            this.WriteMatchGroups5To8(match);
            this.WriteMatchGroups11To12(match);
            this.WriteMatchGroups13To16(match);
            this.WriteMatchGroups17To18(match);
            this.WriteMatchGroups19To20(match);
            this.WriteMatchGroups9To10(match);
            // When WriteMatchFormat has already split the match into parts, it returns false and
            // the group 24 text is not written a second time.
            bool writeText = this.WriteMatchFormat(match);
            if (StringHelper.HasText(match.Groups[1].Value))
                writer.WriteEmptyElement(BookmarkStart.b("", 17));
            // Trim removes quotes from both ends only, so "'abc'" becomes "abc" and "a'b" is left
            // unchanged.
            string text = match.Groups[24].Value.Trim('\'');
            if (StringHelper.HasText(text) && writeText)
                writer.WriteElementString(BookmarkStart.b("", 17), text);
        }
        writer.CloseElement(BookmarkStart.b("", 17));
    }

    private void WriteMatchGroup2(Match match)
    {
        if (StringHelper.HasText(match.Groups[2].Value))
            this.context.GetWriter().WriteEmptyElement(BookmarkStart.b("", 7));
    }

    private void WriteMatchGroups3To4(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 8), StringHelper.HasText(match.Groups[4].Value), StringHelper.HasText(match.Groups[3].Value));
    }

    private void WriteMatchGroups5To8(Match match)
    {
        // Groups 6 and 5 each feed two of the three flags. Example: if only group 5 matched, the
        // first flag is false and the other two are true, so the element gets both values.
        this.WriteFlagElement(BookmarkStart.b("", 17), StringHelper.HasText(match.Groups[8].Value) || StringHelper.HasText(match.Groups[6].Value), StringHelper.HasText(match.Groups[7].Value) || StringHelper.HasText(match.Groups[5].Value), StringHelper.HasText(match.Groups[6].Value) || StringHelper.HasText(match.Groups[5].Value));
    }

    private void WriteMatchGroups11To12(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 12), StringHelper.HasText(match.Groups[12].Value), StringHelper.HasText(match.Groups[11].Value));
    }

    private void WriteMatchGroups9To10(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 14), StringHelper.HasText(match.Groups[10].Value), StringHelper.HasText(match.Groups[9].Value));
    }

    /// <summary>
    /// IndexOf &gt; 0 ignores a separator at position 0. Each nonempty part is written, and a
    /// separator element follows every nonempty part that is not the last one. Example: "aO" splits
    /// into "a" and "", which writes "a" and then a trailing separator. A match that is split
    /// returns false.
    /// </summary>
    private bool WriteMatchFormat(Match match)
    {
        MarkupWriter2 writer = this.context.GetWriter();
        string text = match.ToString();
        if (text.IndexOf('O') > 0)
        {
            string[] parts = text.Replace(BookmarkStart.b("", 16), "").Split('O');
            for (int index = 0; index < parts.Length; index++)
            {
                if (parts[index].Length <= 0)
                    continue;
                writer.WriteElementString(BookmarkStart.b("", 16), parts[index]);
                if (index != parts.Length - 1)
                {
                    writer.StartElement(BookmarkStart.b("", 16));
                    writer.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
                    writer.EndElement();
                }
            }
            return false;
        }
        if (text == BookmarkStart.b("", 16))
        {
            writer.StartElement(BookmarkStart.b("", 16));
            writer.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            writer.EndElement();
        }
        if (text == BookmarkStart.b("", 16) || text == BookmarkStart.b("", 16))
        {
            writer.StartElement(BookmarkStart.b("", 16));
            writer.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            // A 4-character match gets a second attribute.
            if (text.Length == 4)
                writer.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
            writer.EndElement();
        }
        // Matches containing 'W' are split in the same way as the 'O' branch above.
        if (text.IndexOf('W') > 0)
        {
            string[] parts = text.Replace(BookmarkStart.b("", 16), "").Split('W');
            for (int index = 0; index < parts.Length; index++)
            {
                if (parts[index].Length <= 0)
                    continue;
                writer.WriteElementString(BookmarkStart.b("", 16), parts[index]);
                if (index != parts.Length - 1)
                {
                    writer.StartElement(BookmarkStart.b("", 16));
                    writer.WriteAttribute(BookmarkStart.b("", 16), BookmarkStart.b("", 16));
                    writer.EndElement();
                }
            }
            return false;
        }
        return true;
    }

    private void WriteMatchGroups13To16(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 18), StringHelper.HasText(match.Groups[14].Value) || StringHelper.HasText(match.Groups[16].Value), StringHelper.HasText(match.Groups[13].Value) || StringHelper.HasText(match.Groups[15].Value));
    }

    private void WriteMatchGroups17To18(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 1), StringHelper.HasText(match.Groups[18].Value), StringHelper.HasText(match.Groups[17].Value));
    }

    private void WriteMatchGroups19To20(Match match)
    {
        this.WriteFlagElement(BookmarkStart.b("", 14), StringHelper.HasText(match.Groups[20].Value), StringHelper.HasText(match.Groups[19].Value));
    }

    private void WriteFlagElement(string name, bool present, bool second)
    {
        this.WriteFlagElement(name, present, second, false);
    }

    /// <summary>
    /// Nothing is written when both present and second are false. If only present is true, an empty
    /// element is written. A third value is written only when second or present already causes the
    /// element to be written.
    /// </summary>
    private void WriteFlagElement(string name, bool present, bool second, bool third)
    {
        if (!present && !second)
            return;
        MarkupWriter2 writer = this.context.GetWriter();
        writer.StartElement(name);
        if (second)
            writer.WriteStringValue(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        if (third)
            writer.WriteStringValue(BookmarkStart.b("", 18), BookmarkStart.b("", 18));
        writer.CloseElement(name);
    }

    internal string NextSequenceText()
    {
        DocumentContext2 current = this.context;
        // Each Next method advances its context counter before formatting, so a counter at 0 gives
        // 1 and the ids for one counter never repeat until the context is reset.
        current.SetSequenceCounter(current.GetSequenceCounter() + 1);
        return string.Format(BookmarkStart.b("", 17), (object)this.context.GetSequenceCounter());
    }

    internal string NextNoteLabel()
    {
        DocumentContext2 current = this.context;
        current.SetNoteCounter(current.GetNoteCounter() + 1);
        // Combines the paragraph counter with the per-paragraph note counter. Example: the second
        // run in the third paragraph formats 3 and 2.
        return string.Format(BookmarkStart.b("", 4), (object)this.context.GetPageLabelCounter(), (object)this.context.GetNoteCounter());
    }

    internal string NextPageLabel()
    {
        DocumentContext2 current = this.context;
        current.SetPageLabelCounter(current.GetPageLabelCounter() + 1);
        return string.Format(BookmarkStart.b("", 19), (object)this.context.GetPageLabelCounter());
    }

    internal string NextSeriesNumber()
    {
        DocumentContext2 current = this.context;
        current.SetSeriesCounter(current.GetSeriesCounter() + 1);
        return string.Format(BookmarkStart.b("", 10), (object)this.context.GetSeriesCounter());
    }

    internal string NextRevisionNumber()
    {
        DocumentContext2 current = this.context;
        current.SetRevisionCounter(current.GetRevisionCounter() + 1);
        return string.Format(BookmarkStart.b("", 3), (object)this.context.GetRevisionCounter());
    }

    internal string CurrentSectionNumber()
    {
        // Does not advance any counter. The value is the current section's index plus 1, so the
        // first section gives 1.
        return string.Format(BookmarkStart.b("", 2), (object)(this.context.GetDocument().Sections.IndexOf(this.context.GetCurrentSection()) + 1));
    }

    internal string NextEquationNumber()
    {
        DocumentContext2 current = this.context;
        current.SetEquationCounter(current.GetEquationCounter() + 1);
        return string.Format(BookmarkStart.b("", 19), (object)this.context.GetEquationCounter());
    }
}
