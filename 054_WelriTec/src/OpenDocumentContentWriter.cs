/*
 * Writes style and body elements for a document export through the element writer held by a shared
 * export context. WriteDocumentBody walks the sections in order, writes an automatic style for
 * each continuous section, and hands each section body to the context as a visitor; the other
 * internal methods write one style element each for shapes, runs, symbols, comments, footnotes,
 * named styles, paragraphs, section breaks, list levels and field codes. Nearly all of them open
 * their element through StartStyle, which makes the name unique within its family and leaves the
 * element open for the caller to close. Generated names come from counters kept in the context, so
 * the order in which methods are called decides the names.
 */
using System.Text.RegularExpressions;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Formatting;

internal class OpenDocumentContentWriter
{
    /// <summary>
    /// Shared export state: it holds the writer, the current stage and section, the style-name
    /// registry and the id counters. Every helper writer below is built on this same instance.
    /// </summary>
    private readonly OpenDocumentExportContext m_context;
    private readonly ShapePropertyWriter m_shapeWriter;
    /// <summary>
    /// Keeps the break-before and break-after flags set by WriteParagraphWithFlags, and applies
    /// paragraph attributes for WriteStyle and WriteParagraph.
    /// </summary>
    private readonly BookmarkWriter m_paragraphWriter;
    private readonly RunPropertyWriter m_runWriter;
    /// <summary>
    /// Used by WriteSectionBreak. WriteSectionStyle builds its own ColumnWriter rather than using
    /// this one.
    /// </summary>
    private readonly ColumnWriter m_columnWriter;
    /// <summary>
    /// One compiled instance is shared by all writers. Singleline lets '.' match line breaks inside
    /// a field code, and WriteFieldCodes reads its numbered groups 1 to 24.
    /// </summary>
    private static readonly Regex m_fieldSwitchRegex = new Regex(WelriTec.BookmarkStart.b("", 4), RegexOptions.Compiled | RegexOptions.Singleline);

    internal OpenDocumentContentWriter(OpenDocumentExportContext context)
    {
        m_context = context;
        m_shapeWriter = new ShapePropertyWriter(m_context);
        m_paragraphWriter = new BookmarkWriter(m_context);
        m_runWriter = new RunPropertyWriter(m_context);
        m_columnWriter = new ColumnWriter(m_context);
    }

    /// <summary>
    /// Exports the document body.
    /// </summary>
    internal void WriteDocumentBody()
    {
        ElementWriter writer = m_context.GetWriter();
        // Switching to content output both before and after the loop means later writing also goes
        // to the content part.
        m_context.ToContent();
        // The stage is set before any section is visited. The loop tests it for every section, and
        // GetSectionName also reads it.
        m_context.ChangeStage(OpenDocumentWritingStage.ContentAutomaticStyles);
        writer.StartElement(WelriTec.BookmarkStart.b("", 2));
        Section section = (Section)m_context.GetDocument().FirstChild;
        while (section != null)
        {
            // The current section must be set before the body is visited, because GetSectionName,
            // CurrentSectionName and WriteParagraphState read it from the context.
            m_context.SetCurrentSection(section);
            // Only continuous sections get a section style here, and only while the stage is still
            // ContentAutomaticStyles.
            if (section.BreakCode == SectionBreakType.NoBreak && m_context.GetCurrentStage() == OpenDocumentWritingStage.ContentAutomaticStyles)
                WriteSectionStyle(section);
            m_context.GetCurrentSection().Body.Accept(m_context);
            // The cast assumes every sibling of a section is also a Section. A null sibling ends
            // the loop.
            section = (Section)section.NextSibling;
        }
        writer.EndElement(WelriTec.BookmarkStart.b("", 2));
        m_context.ToContent();
    }

    /// <summary>
    /// Exports the automatic style of a continuous section.
    /// </summary>
    private void WriteSectionStyle(Section section)
    {
        // The writing mode and margins are worked out first, so no half-written element is left
        // behind if that step fails.
        SectionStyleInfo info = BuildSectionStyleInfo(section);
        ElementWriter writer = m_context.GetWriter();
        writer.StartElement(WelriTec.BookmarkStart.b("", 2));
        // NextSectionId advances the section counter, so the first continuous section gets number
        // 1 and each later one the next number.
        string name = NextSectionId();
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 2), name);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 2), WelriTec.BookmarkStart.b("", 2));
        writer.StartElement(WelriTec.BookmarkStart.b("", 2));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 2), info.WritingMode);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 2), info.MarginLeft);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 2), info.MarginRight);
        ColumnWriter columnWriter = new ColumnWriter(m_context);
        // Column state is read from the section's own attribute collection. Column markup is
        // written only when there are at least two columns.
        BackgroundShapeInfo columns = columnWriter.ReadColumnState(section, (WordAttrCollection)section.SectPr);
        if (columns.Columns.Count > 1)
            columnWriter.WriteColumns();
        // The two closes end the inner and the outer element, in that order, matching the two
        // StartElement calls.
        writer.EndCurrentElement();
        writer.EndCurrentElement();
    }

    /// <summary>
    /// Collects writing mode and margin attributes of a section.
    /// </summary>
    private SectionStyleInfo BuildSectionStyleInfo(Section section)
    {
        // The attributes are read from a clone, so walking them cannot change the section's own
        // properties.
        WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
        SectionStyleInfo info = new SectionStyleInfo();
        if (section.TextDirection == WelriTec.Documents.TextDirection.RightToLeft)
            info.WritingMode = WelriTec.BookmarkStart.b("", 12);

        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            // Attributes with a null value are skipped, so they affect neither TextFlow nor
            // Direction.
            if (value == null)
                continue;
            // The value under key 2440 is read as a TextOrientation and the value under key 2450
            // as a bool. A value of any other type would make these casts throw.
            if (key == 2440)
            {
                if ((WelriTec.Fields.Shape.TextOrientation)value != WelriTec.Fields.Shape.TextOrientation.Downward)
                    info.TextFlow = WelriTec.BookmarkStart.b("", 12);
                else
                    info.TextFlow = WelriTec.BookmarkStart.b("", 12);
            }
            else if (key == 2450)
            {
                info.Direction = (bool)value ? WelriTec.BookmarkStart.b("", 12) : WelriTec.BookmarkStart.b("", 12);
            }
        }

        // The mode is chosen from the TextFlow and Direction strings collected above. If neither
        // was set, the right-to-left value from the start of the method is kept.
        if (info.TextFlow == WelriTec.BookmarkStart.b("", 12) && info.Direction == WelriTec.BookmarkStart.b("", 12))
            info.WritingMode = WelriTec.BookmarkStart.b("", 12);
        else if (info.TextFlow == WelriTec.BookmarkStart.b("", 12))
            info.WritingMode = WelriTec.BookmarkStart.b("", 12);
        else if (info.Direction == WelriTec.BookmarkStart.b("", 12))
            info.WritingMode = WelriTec.BookmarkStart.b("", 12);
        else if (info.Direction != null || info.TextFlow != null)
            info.WritingMode = WelriTec.BookmarkStart.b("", 12);

        // Walks back from this section while GetLinkState() returns 0, and stops at the first
        // section whose link state is non-zero. If the start of the list is reached first,
        // previous is reset to this section, so no margins are written.
        Section previous = section;
        while (previous.SectPr.GetLinkState() == 0)
        {
            if (!(previous.PreviousSibling is Section))
            {
                previous = section;
                break;
            }
            previous = previous.PreviousSibling as Section;
        }

        // Margins are written only as offsets from that earlier section. For example, a left
        // margin of 90 points against 72 points passes 18 points to FormatPointsAsInches.
        if (previous != section)
        {
            info.MarginLeft = DocumentFormatHelper.FormatPointsAsInches(section.PageSetup.Margins.Left - previous.PageSetup.Margins.Left);
            info.MarginRight = DocumentFormatHelper.FormatPointsAsInches(section.PageSetup.Margins.Right - previous.PageSetup.Margins.Right);
        }
        return info;
    }

    /// <summary>
    /// Exports the style of a shape.
    /// </summary>
    internal void WriteShape(ShapeBase shape, bool asRun)
    {
        // A shape written as a run takes its id from the run counter and gets run attributes.
        // Otherwise it takes its id from the table counter and gets shape properties.
        if (asRun)
        {
            StartStyle(NextPageStyleId(), WelriTec.BookmarkStart.b("", 4), GetParentStyleName((IRunAttrSource)shape));
            m_runWriter.WriteRunAttributes((IRunAttrSource)shape, shape.CharacterFormat);
        }
        else
        {
            StartStyle(NextTableId(), WelriTec.BookmarkStart.b("", 4), GetParentStyleName((IRunAttrSource)shape));
            m_shapeWriter.WriteShapeProperties(shape);
        }
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 4));
    }

    /// <summary>
    /// Exports the style of a paragraph item.
    /// </summary>
    internal void WriteParagraphRun(ParagraphBase item)
    {
        string parentStyle = null;
        // The parent style is left out only when both hold: the item's runtime type name equals
        // the given string and the context reports SkipsRunStyle.
        if (item.GetType().Name != WelriTec.BookmarkStart.b("", 13) || !m_context.SkipsRunStyle())
            parentStyle = GetParentStyleName((IRunAttrSource)item);
        // The id combines the current paragraph number and the run number, so styles of runs in
        // the same paragraph are numbered 1, 2 and so on.
        StartStyle(NextPageStyleId(), WelriTec.BookmarkStart.b("", 13), parentStyle);
        m_runWriter.WriteRunAttributes((IRunAttrSource)item, item.CharacterFormat);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 13));
    }

    /// <summary>
    /// Writes a symbol.
    /// </summary>
    internal void WriteSymbol(Symbol symbol)
    {
        // This style has no parent. An inner element carrying the symbol's font name is nested
        // inside it before both are closed.
        StartStyle(NextPageStyleId(), WelriTec.BookmarkStart.b("", 11), (string)null);
        ElementWriter writer = m_context.GetWriter();
        writer.StartElement(WelriTec.BookmarkStart.b("", 11));
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 11), symbol.FontName);
        writer.EndElement(WelriTec.BookmarkStart.b("", 11));
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 11));
    }

    /// <summary>
    /// Writes a comment.
    /// </summary>
    internal void WriteComment(Comment comment)
    {
        // The parent style and the attribute source come from the owning paragraph, while the
        // character format is the comment's own.
        StartStyle(NextPageStyleId(), WelriTec.BookmarkStart.b("", 13), GetParentStyleName((IRunAttrSource)comment.OwnerParagraph));
        m_runWriter.WriteRunAttributes((IRunAttrSource)comment.OwnerParagraph, comment.CharacterFormat);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 13));
    }

    /// <summary>
    /// Writes a footnote.
    /// </summary>
    internal void WriteFootnote(Footnote footnote)
    {
        StartStyle(NextPageStyleId(), WelriTec.BookmarkStart.b("", 17), GetParentStyleName((IRunAttrSource)footnote));
        m_runWriter.WriteRunAttributes((IRunAttrSource)footnote, footnote.CharacterFormat);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 17));
    }

    /// <summary>
    /// Writes a named style.
    /// </summary>
    internal void WriteStyle(WelriTec.Documents.Style style)
    {
        // Table styles are never written here. Styles whose encoded name is null or empty are
        // skipped as well.
        if (style.StyleType == WelriTec.Documents.StyleType.TableStyle)
            return;
        string name = ValueConverter2.EncodeStyleName(style);
        if (!CommonHelper.IsNotNullOrEmpty(name))
            return;
        StartStyle(name, ValueConverter2.GetStyleFamily(style.StyleType), GetParentStyleName((IRunAttrSource)style));
        if (style.StyleType != WelriTec.Documents.StyleType.CharacterStyle)
        {
            // The outline level is written one higher than the stored value, so level 0 is written
            // as 1. Character styles get no paragraph attributes at all.
            m_context.GetWriter().WriteAttribute(WelriTec.BookmarkStart.b("", 12), (int)style.ParaPr.OutlineLevel + 1);
            m_paragraphWriter.ApplyAttributes((DocumentElement)style, (FormatBase)style.ParaPr);
        }
        m_runWriter.WriteRunAttributes((IRunAttrSource)style, style.RunPr);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 12));
    }

    private void WriteParagraph(Paragraph paragraph)
    {
        // Resetting the run and span counters makes run style ids restart inside each paragraph.
        m_context.SetRunCount(0);
        m_context.SetSpanCount(0);
        string name = NextParagraphId();
        StartStyle(name, WelriTec.BookmarkStart.b("", 4), GetParentStyleName((IRunAttrSource)paragraph));
        bool isFirstParagraph;
        // Counts as the first paragraph only when it is the first one numbered so far and its
        // section has no previous sibling, which means the document's opening paragraph.
        if (m_context.GetParagraphCount() != 1)
            isFirstParagraph = false;
        else
            isFirstParagraph = paragraph.GetOwnerSection().PreviousSibling == null;
        // This may write the section attribute, and it clears the pending section-start flag.
        WriteParagraphState(isFirstParagraph, false);
        m_paragraphWriter.ApplyAttributes((DocumentElement)paragraph, (FormatBase)paragraph.Format);
        // An empty paragraph has no text range that would carry the run formatting. Its
        // paragraph-mark format is written on the paragraph style instead.
        if (paragraph.FirstTextRange == null)
            m_runWriter.WriteRunAttributes((IRunAttrSource)paragraph, paragraph.BreakCharacterFormat);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 4));
    }

    internal void WriteParagraphState(bool isFirstParagraph, bool skipDefault)
    {
        // Nothing is written unless a section start is pending or this is the first paragraph.
        // After writing, the pending flag is cleared, so only one paragraph per section start
        // carries the attribute.
        if (!m_context.IsSectionStartPending() && !isFirstParagraph)
            return;
        string name = GetSectionName(m_context, m_context.GetCurrentSection());
        // The fallback name replaces a null section name unless skipDefault is set. Even with
        // skipDefault set, the first paragraph always gets the fallback.
        if (name == null && (!skipDefault || isFirstParagraph))
            name = WelriTec.BookmarkStart.b("", 4);
        m_context.GetWriter().WriteAttribute(WelriTec.BookmarkStart.b("", 4), name);
        m_context.SetSectionStartPending(false);
    }

    internal static string GetSectionName(OpenDocumentExportContext context, Section section)
    {
        // Uses the zero-based index. The second section gives 1, and a section not in the list
        // gives -1.
        int index = context.GetDocument().Sections.IndexOf(section);
        if (index != 0)
            return string.Format(WelriTec.BookmarkStart.b("", 15), index);
        // The first section has no name while writing automatic styles in either content or
        // styles. In any other stage it gets a fixed name.
        if (context.GetCurrentStage() == OpenDocumentWritingStage.ContentAutomaticStyles || context.GetCurrentStage() == OpenDocumentWritingStage.StylesAutomaticStyles)
            return null;
        return WelriTec.BookmarkStart.b("", 15);
    }

    internal void WriteParagraphWithFlags(Paragraph paragraph, bool breakBefore, bool breakAfter)
    {
        // The flags are set only for this one paragraph and then reset to false, so the next
        // paragraph does not inherit a break.
        m_paragraphWriter.SetBreakBefore(breakBefore);
        m_paragraphWriter.SetBreakAfter(breakAfter);
        WriteParagraph(paragraph);
        m_paragraphWriter.SetBreakBefore(false);
        m_paragraphWriter.SetBreakAfter(false);
    }

    internal void WriteSectionBreak(Section section)
    {
        // The style is named from the one-based index of the current section. Only new-page breaks
        // also refer to the section by name.
        StartStyle(CurrentSectionName(), WelriTec.BookmarkStart.b("", 13), (string)null);
        if (section.BreakCode == SectionBreakType.NewPage)
            m_context.GetWriter().WriteAttribute(WelriTec.BookmarkStart.b("", 13), GetSectionName(m_context, m_context.GetCurrentSection()));
        m_columnWriter.WriteSection(section);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 13));
    }

    internal void WriteListLevel(ListLevel level, ListStyle listStyle, string name)
    {
        // List levels whose character format has no run attributes produce no style.
        bool hasAttributes = m_runWriter.HasRunAttributes((IRunAttrSource)null, level.CharacterFormat);
        if (!hasAttributes)
            return;
        WelriTec.Documents.Style style = m_context.GetDocument().Styles.FindByIstd(listStyle.ListStyleIstd, false);
        string parentStyle;
        // A missing list style, or one marked NoList, leaves an empty parent name.
        if (style == null || style.StyleIdentifier == StyleIdentifier.NoList)
            parentStyle = "";
        else
            parentStyle = ValueConverter2.EncodeStyleName(style);
        StartStyle(name, WelriTec.BookmarkStart.b("", 2), parentStyle);
        m_runWriter.WriteAttributeSet(false);
        m_context.GetWriter().EndElement(WelriTec.BookmarkStart.b("", 2));
    }

    private void StartStyle(string name, string family, string parentStyle)
    {
        string styleName = name;
        // When the check is active, the name is rebuilt from the original name plus a suffix
        // counting up from 0 until the name and family together are unused. The result is
        // registered with the registry's current count as its key.
        if (!m_context.SkipStyleNameCheck())
        {
            int suffix = 0;
            // ContainsValue searches every registered entry, so each check costs time in
            // proportion to the number of styles written so far.
            while (m_context.GetStyleNames().ContainsValue(string.Format(WelriTec.BookmarkStart.b("", 11), styleName, family)))
                styleName = string.Format(WelriTec.BookmarkStart.b("", 11), name, suffix++);
            m_context.GetStyleNames().Add(m_context.GetStyleNames().Count, string.Format(WelriTec.BookmarkStart.b("", 11), styleName, family));
        }
        ElementWriter writer = m_context.GetWriter();
        // The element stays open. Every caller must close it after adding its own attributes or
        // children.
        writer.StartElement(WelriTec.BookmarkStart.b("", 11));
        writer.WriteStyleName(styleName);
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 11), family);
        // The parent name is escaped before it is written. Callers pass null when there is no
        // parent.
        writer.WriteAttribute(WelriTec.BookmarkStart.b("", 11), DocumentFormatHelper.EscapeSpecialChars(parentStyle));
    }

    internal void StartStyle(string name, string family)
    {
        StartStyle(name, family, (string)null);
    }

    internal void WriteTextValue(string value)
    {
        // The element is left open, and the caller is responsible for closing it.
        m_context.GetWriter().StartElement(WelriTec.BookmarkStart.b("", 10));
        m_context.GetWriter().WriteAttribute(WelriTec.BookmarkStart.b("", 10), value);
    }

    /// <summary>
    /// The checks run in order. Styles return themselves, paragraphs return their paragraph style,
    /// footnotes return their owner paragraph's style, and shapes return the style of their
    /// paragraph or of their group's paragraph, or null if there is none. Any other source must be
    /// a ParagraphBase, or the cast throws.
    /// </summary>
    private static WelriTec.Documents.Style FindOwnStyle(IRunAttrSource source)
    {
        if (source is WelriTec.Documents.Style)
            return (WelriTec.Documents.Style)source;

        if (source is Paragraph)
            return ((Paragraph)source).ParaStyle;

        if (source is Footnote)
            return ((Footnote)source).OwnerParagraph.ParaStyle;

        if (source is ShapeObject || source is ShapeGroup)
        {
            ShapeBase shape = (ShapeBase)source;
            Paragraph owner = shape.ParentObject as Paragraph;
            if (shape.ParentObject is ShapeGroup)
                owner = (shape.ParentObject as ShapeGroup).ParentParagraph;
            if (owner != null)
                return owner.ParaStyle;
            return null;
        }

        ParagraphBase item = (ParagraphBase)source;
        WelriTec.Documents.Style charStyle = item.CharacterFormat.CharStyle;
        // A character style set to DefaultParagraphFont counts as having no style.
        if (charStyle == null || charStyle.StyleIdentifier == StyleIdentifier.DefaultParagraphFont)
            return null;
        return charStyle;
    }

    private static string GetParentStyleName(IRunAttrSource source)
    {
        WelriTec.Documents.Style style = FindOwnStyle(source);
        if (style == null)
            return null;
        // For content the parent is the content's own style. For a named style it is the base
        // style, or null if there is none.
        if (!(source is WelriTec.Documents.Style))
            return ValueConverter2.EncodeStyleName(style);
        WelriTec.Documents.Style baseStyle = style.BaseStyle as WelriTec.Documents.Style;
        if (baseStyle == null)
            return null;
        return ValueConverter2.EncodeStyleName(baseStyle);
    }

    /// <summary>
    /// Exports the switches of a field code.
    /// </summary>
    internal void WriteFieldCodes(string fieldCode, Field field)
    {
        // A null or empty field code writes nothing, not even the outer element.
        if (!CommonHelper.IsNotNullOrEmpty(fieldCode))
            return;

        ElementWriter writer = m_context.GetWriter();
        writer.StartElement(WelriTec.BookmarkStart.b("", 12));
        writer.WriteStyleName(NextStyleId());
        short localeId = field.CharacterFormat.LocaleIdASCII;
        string localeName = EnumStringMaps.NameFromLocaleId((LocaleIDs)localeId);
        // The first part of the locale name is lowercased and the second uppercased, so "en-US"
        // gives "en" and "US". The name must contain a hyphen.
        string[] localeParts = localeName.Split('-');
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), localeParts[0].ToLower());
        writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 12), localeParts[1].ToUpper());
        fieldCode = fieldCode.Replace(WelriTec.BookmarkStart.b("", 12), "").Trim();
        MatchCollection matches = m_fieldSwitchRegex.Matches(fieldCode);
        // For each switch the group writers run in a fixed order, and groups 9 to 10 come last, so
        // this order sets the order of the child elements.
        foreach (Match match in matches)
        {
            WriteGroup2Element(match);
            WriteGroups3To4Element(match);
            WriteGroups5To8Element(match);
            WriteGroups11To12Element(match);
            WriteGroups13To16Element(match);
            WriteGroups17To18Element(match);
            WriteGroups19To20Element(match);
            WriteGroups9To10Element(match);
            // WritePatternParts returns false once it has written a switch's text itself. That
            // suppresses the quoted text from group 24, so the text is not written twice.
            bool writeText = WritePatternParts(match);
            if (CommonHelper.IsNotNullOrEmpty(match.Groups[1].Value))
                writer.WriteEmptyElement(WelriTec.BookmarkStart.b("", 12));
            // Enclosing single quotes are removed, so "'at'" gives "at".
            string text = match.Groups[24].Value.Trim('\'');
            if (CommonHelper.IsNotNullOrEmpty(text) && writeText)
                writer.WriteElementText(WelriTec.BookmarkStart.b("", 12), text);
        }
        writer.EndElement(WelriTec.BookmarkStart.b("", 12));
    }

    private void WriteGroup2Element(Match match)
    {
        if (CommonHelper.IsNotNullOrEmpty(match.Groups[2].Value))
            m_context.GetWriter().WriteEmptyElement(WelriTec.BookmarkStart.b("", 14));
    }

    private void WriteGroups3To4Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 5), CommonHelper.IsNotNullOrEmpty(match.Groups[4].Value), CommonHelper.IsNotNullOrEmpty(match.Groups[3].Value));
    }

    private void WriteGroups5To8Element(Match match)
    {
        // The element appears if group 5, 6, 7 or 8 matched. Groups 7 or 5 add the first
        // attribute, and groups 6 or 5 add the second.
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 13),
            CommonHelper.IsNotNullOrEmpty(match.Groups[8].Value) || CommonHelper.IsNotNullOrEmpty(match.Groups[6].Value),
            CommonHelper.IsNotNullOrEmpty(match.Groups[7].Value) || CommonHelper.IsNotNullOrEmpty(match.Groups[5].Value),
            CommonHelper.IsNotNullOrEmpty(match.Groups[6].Value) || CommonHelper.IsNotNullOrEmpty(match.Groups[5].Value));
    }

    private void WriteGroups11To12Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 0), CommonHelper.IsNotNullOrEmpty(match.Groups[12].Value), CommonHelper.IsNotNullOrEmpty(match.Groups[11].Value));
    }

    private void WriteGroups9To10Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 8), CommonHelper.IsNotNullOrEmpty(match.Groups[10].Value), CommonHelper.IsNotNullOrEmpty(match.Groups[9].Value));
    }

    /// <summary>
    /// Writes the parts of a pattern switch; returns whether the switch text is still to be written.
    /// </summary>
    private bool WritePatternParts(Match match)
    {
        ElementWriter writer = m_context.GetWriter();
        string text = match.ToString();

        // Only an 'O' after position 0 starts the split. Each non-empty part is written as text,
        // and each part except the last is followed by an empty marker element, so "xOy" gives x,
        // a marker, then y.
        if (text.IndexOf('O') > 0)
        {
            string[] parts = text.Replace(WelriTec.BookmarkStart.b("", 10), "").Split('O');
            for (int i = 0; i < parts.Length; i++)
            {
                if (parts[i].Length <= 0)
                    continue;
                if (i == parts.Length - 1)
                {
                    writer.WriteElementText(WelriTec.BookmarkStart.b("", 10), parts[i]);
                }
                else
                {
                    writer.WriteElementText(WelriTec.BookmarkStart.b("", 10), parts[i]);
                    writer.StartElement(WelriTec.BookmarkStart.b("", 10));
                    writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
                    writer.EndCurrentElement();
                }
            }
            return false;
        }

        if (text == WelriTec.BookmarkStart.b("", 10))
        {
            writer.StartElement(WelriTec.BookmarkStart.b("", 10));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
            writer.EndCurrentElement();
        }

        // Four-character matches get an extra attribute on this element.
        if (text == WelriTec.BookmarkStart.b("", 10) || text == WelriTec.BookmarkStart.b("", 10))
        {
            writer.StartElement(WelriTec.BookmarkStart.b("", 10));
            writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
            if (text.Length == 4)
                writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
            writer.EndCurrentElement();
        }

        // Returns true when there is no 'W' after position 0, even if the exact-match blocks above
        // wrote elements.
        if (text.IndexOf('W') <= 0)
            return true;

        // Splits on 'W' in the same way as the 'O' case, and returns false so the group 24 text is
        // skipped.
        string[] weekParts = text.Replace(WelriTec.BookmarkStart.b("", 10), "").Split('W');
        for (int i = 0; i < weekParts.Length; i++)
        {
            if (weekParts[i].Length <= 0)
                continue;
            if (i == weekParts.Length - 1)
            {
                writer.WriteElementText(WelriTec.BookmarkStart.b("", 10), weekParts[i]);
            }
            else
            {
                writer.WriteElementText(WelriTec.BookmarkStart.b("", 10), weekParts[i]);
                writer.StartElement(WelriTec.BookmarkStart.b("", 10));
                writer.WriteAttributeString(WelriTec.BookmarkStart.b("", 10), WelriTec.BookmarkStart.b("", 10));
                writer.EndCurrentElement();
            }
        }
        return false;
    }

    private void WriteGroups13To16Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 2),
            CommonHelper.IsNotNullOrEmpty(match.Groups[14].Value) || CommonHelper.IsNotNullOrEmpty(match.Groups[16].Value),
            CommonHelper.IsNotNullOrEmpty(match.Groups[13].Value) || CommonHelper.IsNotNullOrEmpty(match.Groups[15].Value));
    }

    private void WriteGroups17To18Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 8), CommonHelper.IsNotNullOrEmpty(match.Groups[18].Value), CommonHelper.IsNotNullOrEmpty(match.Groups[17].Value));
    }

    private void WriteGroups19To20Element(Match match)
    {
        WriteOptionalElement(WelriTec.BookmarkStart.b("", 14), CommonHelper.IsNotNullOrEmpty(match.Groups[20].Value), CommonHelper.IsNotNullOrEmpty(match.Groups[19].Value));
    }

    private void WriteOptionalElement(string name, bool present, bool firstOption)
    {
        WriteOptionalElement(name, present, firstOption, false);
    }

    private void WriteOptionalElement(string name, bool present, bool firstOption, bool secondOption)
    {
        // No element is written unless present or firstOption is set. When only present is set,
        // the element is written with no attributes.
        if (!present && !firstOption)
            return;
        ElementWriter writer = m_context.GetWriter();
        writer.StartElement(name);
        if (firstOption)
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
        if (secondOption)
            writer.WriteAttribute(WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
        writer.EndElement(name);
    }

    internal string NextTableId()
    {
        // Each of these id methods increments its context counter before formatting, so the first
        // id uses 1.
        m_context.SetTableCount(m_context.GetTableCount() + 1);
        return string.Format(WelriTec.BookmarkStart.b("", 6), m_context.GetTableCount());
    }

    internal string NextPageStyleId()
    {
        m_context.SetRunCount(m_context.GetRunCount() + 1);
        // Combines the paragraph counter with the run counter. For example, the second run of the
        // third paragraph formats 3 and 2.
        return string.Format(WelriTec.BookmarkStart.b("", 0), m_context.GetParagraphCount(), m_context.GetRunCount());
    }

    internal string NextParagraphId()
    {
        m_context.SetParagraphCount(m_context.GetParagraphCount() + 1);
        return string.Format(WelriTec.BookmarkStart.b("", 1), m_context.GetParagraphCount());
    }

    internal string NextListId()
    {
        m_context.SetListCount(m_context.GetListCount() + 1);
        return string.Format(WelriTec.BookmarkStart.b("", 19), m_context.GetListCount());
    }

    internal string NextSectionId()
    {
        m_context.SetSectionCount(m_context.GetSectionCount() + 1);
        return string.Format(WelriTec.BookmarkStart.b("", 1), m_context.GetSectionCount());
    }

    internal string CurrentSectionName()
    {
        // Uses the one-based index, whereas GetSectionName uses the zero-based one. For the same
        // section the two numbers differ by one.
        return string.Format(WelriTec.BookmarkStart.b("", 16), m_context.GetDocument().Sections.IndexOf(m_context.GetCurrentSection()) + 1);
    }

    internal string NextStyleId()
    {
        // Advances the style counter that WriteFieldCodes uses to name each field-code element.
        m_context.SetStyleCount(m_context.GetStyleCount() + 1);
        return string.Format(WelriTec.BookmarkStart.b("", 4), m_context.GetStyleCount());
    }
}
