/*
 * Writes the styles part of an OpenDocument package from a document model. WriteDocument registers
 * namespaces, opens the document, then writes font declarations, common styles, automatic styles
 * and master styles in that fixed order. Sections are walked three times, once per pass. Each pass
 * first clears _lastHeadersFooters, so a section without its own header or footer content reuses
 * the most recent one of the same type seen earlier in that pass. Page layouts and master pages
 * are written only for the first section and for sections that begin on a new page; both are
 * linked by the same index-based layout name.
 */
using System.Collections;
using System.Drawing;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Documents.Converters.OpenDocument.Output;
using WelriTec.Formatting;

internal partial class StylesWriter
{
    #region Fields (11)

    /// <summary>
    /// Default page margins in centimetres, used by BuildProfile when a section's properties carry
    /// no margins entry.
    /// </summary>
    internal const double DefaultRightMarginCm = 1.499;
    internal const double DefaultLeftMarginCm = 3d;
    private const double DefaultTopMarginCm = 2d;
    private const double DefaultBottomMarginCm = 2d;

    private readonly ElementWriter3 _xml;
    private readonly DocumentContext _doc;
    private readonly FontDeclarationWriter _fontDeclarationWriter;
    private readonly RunStyleWriter _runStyleWriter;
    private readonly TableStyleWriter _tableStyleWriter;
    private readonly ElementWriter _elementWriter;
    /// <summary>
    /// Maps a header/footer type to the last header or footer of that type that had child elements;
    /// GetHeaderFooter fills it, and each pass over the sections clears it first.
    /// </summary>
    private readonly Hashtable _lastHeadersFooters;
    #endregion Fields

    #region Constructors (1)

    /// <summary>
    /// The helper writers all share the same document context, so they write through that context's
    /// state rather than keeping their own.
    /// </summary>
    internal StylesWriter(DocumentContext doc)
    {
        _lastHeadersFooters = new Hashtable();
        _doc = doc;
        _xml = doc.GetPartWriter(ColumnCollection.b("", 2));
        _fontDeclarationWriter = new FontDeclarationWriter(_doc);
        _runStyleWriter = new RunStyleWriter(_doc);
        _tableStyleWriter = new TableStyleWriter(_doc);
        _elementWriter = new ElementWriter(_doc);
    }
    #endregion Constructors

    #region Methods (31)

    // Internal Methods (1)

    internal void WriteDocument()
    {
        // The namespace declarations are registered before WriteStartDocument is called.
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        _xml.GetNamespaces().Add(ColumnCollection.b("", 7), ColumnCollection.b("", 7));
        // The order below sets the order of the top-level blocks in the output: font declarations,
        // styles, automatic styles, master styles.
        _xml.WriteStartDocument();
        _fontDeclarationWriter.WriteFontDeclarations();
        WriteStyles();
        WriteAutomaticStyles();
        WriteMasterStyles();
        _xml.WriteEndDocument();
    }

    // Private Methods (30)

    private void WriteStyles()
    {
        Section section;
        // Headers and footers are visited under a dedicated writing stage before the styles
        // element opens. Anything the visit adds to the document context during that stage is
        // therefore in place before markers, stroke dashes and gradients are read from it.
        _doc.SetWritingStage(OpenDocumentWritingStage.StrokeDashForHeadersFooters);
        // Clearing first makes header/footer inheritance start over from the first section, with
        // nothing left from an earlier pass.
        _lastHeadersFooters.Clear();
        for (section = (Section)_doc.GetDocument().FirstChild; section != null;
            section = (Section)section.NextSibling)
        {
            VisitSectionHeadersFooters(section);
        }

        // The stage is switched before any style element is written, so later calls into the
        // context see the styles stage.
        _doc.SetWritingStage(OpenDocumentWritingStage.StylesStyles);
        _xml.WriteStartElement(ColumnCollection.b("", 15));
        WriteMarkers();
        WriteStrokeDashes();
        WriteGradients();
        WriteDefaultStyles();
        WriteListStyles();
        WriteNotesConfigurations();
        WriteLineNumbering();
        _xml.WriteEndElement(ColumnCollection.b("", 15));
    }

    /// <summary>
    /// Writes the line numbering configuration from the first section only. It writes nothing when
    /// that section has no value stored under key 2120.
    /// </summary>
    private void WriteLineNumbering()
    {
        SectionProperties sectPr = _doc.GetDocument().Sections[0].SectPr;
        if (sectPr.GetValue(2120) == null)
        {
            return;
        }

        _xml.WriteStartElement(ColumnCollection.b("", 5));
        _xml.WriteAttribute(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        _xml.WriteAttribute(ColumnCollection.b("", 5), sectPr.GetLineNumberingStep());
        _xml.WriteAttribute(ColumnCollection.b("", 5), ValueConverter3.FormatLength(sectPr.GetLineNumberingDistance()));
        // The final attribute is added when either of two other section properties is present;
        // otherwise it is left out.
        if (sectPr.GetValue(2180) != null || sectPr.GetValue(2110) != null)
        {
            _xml.WriteAttribute(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        }

        _xml.WriteEndElement(ColumnCollection.b("", 5));
    }

    /// <summary>
    /// Writes one element per stroke dash held by the document context, in collection order. The
    /// three length values go through WriteLength so they can be rescaled.
    /// </summary>
    private void WriteStrokeDashes()
    {
        FrameItem dash;
        for (int i = 0; i < _doc.GetStrokeDashes().GetCount(); i++)
        {
            dash = (FrameItem)_doc.GetStrokeDashes().GetItem(i);
            _xml.WriteStartElement(ColumnCollection.b("", 1));
            _xml.WriteAttribute(ColumnCollection.b("", 1), dash.GetName());
            _xml.WriteAttribute(ColumnCollection.b("", 1), dash.GetDisplayName());
            _xml.WriteAttribute(ColumnCollection.b("", 1), dash.GetStyle());
            _xml.WriteAttribute(ColumnCollection.b("", 1), dash.GetDots1());
            WriteLength(ColumnCollection.b("", 1), dash.GetDots1Length());
            _xml.WriteAttribute(ColumnCollection.b("", 1), dash.GetDots2());
            WriteLength(ColumnCollection.b("", 1), dash.GetDots2Length());
            WriteLength(ColumnCollection.b("", 1), dash.GetDistance());
            _xml.WriteEndElement(ColumnCollection.b("", 1));
        }
    }

    /// <summary>
    /// Writes a length attribute and may rescale it. When length scaling is enabled and the value
    /// is non-empty and ends with the expected unit suffix, the number before the suffix is divided
    /// by 10000 and written back in the same format. For example, a value whose number part is
    /// 50000 is written as 5 with the suffix. Any other value, including an empty one, is written
    /// unchanged.
    /// </summary>
    private void WriteLength(string name, string value)
    {
        if (_doc.GetSettings().ScaleLengths()
            && StringHelper.HasText(value)
            && value.EndsWith(ColumnCollection.b("", 17)))
        {
            _xml.WriteAttribute(name, string.Format(ColumnCollection.b("", 17),
                NumberParser.FormatNumber(NumberParser.ParseDouble(value.Replace(ColumnCollection.b("", 17), "")) / 10000d)));
            return;
        }

        _xml.WriteAttribute(name, value);
    }

    /// <summary>
    /// Writes one empty element per gradient in the document context. The attributes are given as
    /// alternating name/value pairs in a single object array.
    /// </summary>
    private void WriteGradients()
    {
        FillProvider gradient;
        for (int i = 0; i < _doc.GetGradients().GetCount(); i++)
        {
            gradient = (FillProvider)_doc.GetGradients().GetItem(i);
            _xml.WriteEmptyElement(ColumnCollection.b("", 19), new object[]
            {
                ColumnCollection.b("", 19), gradient.GetName(),
                ColumnCollection.b("", 19), gradient.GetDisplayName(),
                ColumnCollection.b("", 19), gradient.GetStyle(),
                ColumnCollection.b("", 19), gradient.GetStartColor(),
                ColumnCollection.b("", 19), gradient.GetEndColor(),
                ColumnCollection.b("", 19), gradient.GetStartIntensity(),
                ColumnCollection.b("", 19), gradient.GetEndIntensity(),
                ColumnCollection.b("", 19), gradient.GetAngle(),
                ColumnCollection.b("", 19), gradient.GetBorder(),
                ColumnCollection.b("", 19), gradient.GetCenterX(),
                ColumnCollection.b("", 19), gradient.GetCenterY()
            });
        }
    }

    /// <summary>
    /// Writes one empty element per marker in the document context. Each element carries its name,
    /// display name, view box and path as alternating name/value pairs.
    /// </summary>
    private void WriteMarkers()
    {
        ArrowInfo marker;
        for (int i = 0; i < _doc.GetMarkers().GetCount(); i++)
        {
            marker = (ArrowInfo)_doc.GetMarkers().GetItem(i);
            _xml.WriteEmptyElement(ColumnCollection.b("", 0), new object[]
            {
                ColumnCollection.b("", 0), marker.GetName(),
                ColumnCollection.b("", 0), marker.GetDisplayName(),
                ColumnCollection.b("", 0), marker.GetViewBox(),
                ColumnCollection.b("", 0), marker.GetPath()
            });
        }
    }

    /// <summary>
    /// Footnotes are written before endnotes. The flag picks both the options object and the
    /// reference and text styles.
    /// </summary>
    private void WriteNotesConfigurations()
    {
        WriteNotesConfiguration(false);
        WriteNotesConfiguration(true);
    }

    private void WriteNotesConfiguration(bool endnotes)
    {
        FootEndnoteOptions options = endnotes
            ? _doc.GetDocument().EndnoteOptions
            : _doc.GetDocument().FootnoteOptions;

        _xml.WriteStartElement(ColumnCollection.b("", 14));
        // The first attribute distinguishes endnote from footnote configuration.
        _xml.WriteAttribute(ColumnCollection.b("", 14), endnotes ? ColumnCollection.b("", 14) : ColumnCollection.b("", 14));
        _xml.WriteAttribute(ColumnCollection.b("", 14), DocEnumConverter.FootnoteFormatToText(options.NumberFormat));
        // The start value written is one less than the model's start number, so a start number of
        // 1 becomes "0". A start number of zero or below leaves the attribute out.
        if (options.StartNumber > 0)
        {
            _xml.WriteAttribute(ColumnCollection.b("", 14), (options.StartNumber - 1).ToString());
        }

        _xml.WriteAttribute(ColumnCollection.b("", 14), DocEnumConverter.FootnotePositionToName(options.Position));
        _xml.WriteAttribute(ColumnCollection.b("", 14), DocEnumConverter.FootnoteRestartRuleToString(options.RestartRule));
        WriteStyleNameReference(ColumnCollection.b("", 14), endnotes ? StyleIdentifier.EndnoteReference : StyleIdentifier.FootnoteReference);
        WriteStyleNameReference(ColumnCollection.b("", 14), endnotes ? StyleIdentifier.EndnoteText : StyleIdentifier.FootnoteText);
        _xml.WriteEndElement(ColumnCollection.b("", 14));
    }

    /// <summary>
    /// The list style name is built from the list definition id through a format string. The
    /// element is closed without any level content.
    /// </summary>
    private void WriteListStyle(ListStyle style)
    {
        _xml.WriteStartElement(ColumnCollection.b("", 11));
        _xml.WriteStyleName(string.Format(ColumnCollection.b("", 11), style.ListDefId));
        _xml.WriteEndElement(ColumnCollection.b("", 11));
    }

    /// <summary>
    /// Writes one list level element in one of three forms: picture bullet, character bullet, or
    /// numbered. The element name is kept in a local so that the same name closes the element at
    /// the end.
    /// </summary>
    private void WriteListLevel(ListLevel level, int listId, int listLevelNumber)
    {
        string elementName, result;
        bool hasRunProperties;

        if (level.HasPictureBullet)
        {
            elementName = ColumnCollection.b("", 8);
            _xml.WriteStartElement(elementName);
            new ShapeWriter(_doc);
        }
        else
        {
            if (level.PatternType == ListPatternType.Bullet)
            {
                elementName = ColumnCollection.b("", 8);
                result = _xml.EscapeText(level.BulletCharacter);
                _xml.WriteStartElement(elementName);
                // Only the first character of the escaped bullet text is kept. An empty result
                // falls back to a fixed string.
                _xml.WriteAttribute(ColumnCollection.b("", 8), StringHelper.HasText(result) ? result.Substring(0, 1) : ColumnCollection.b("", 8));
            }
            else
            {
                elementName = ColumnCollection.b("", 8);
                _xml.WriteStartElement(elementName);
                _xml.WriteAttribute(ColumnCollection.b("", 8), DocEnumConverter.FormatListPatternType(level.PatternType));
                _xml.WriteAttribute(ColumnCollection.b("", 8), DocEnumConverter.MeasureCharRun(level.BulletCharacter, listLevelNumber));
                // A start value is written only when the level starts above 1, so the default
                // start of 1 is left implicit.
                if (level.StartAt > 1)
                {
                    _xml.WriteAttribute(ColumnCollection.b("", 8), level.StartAt.ToString());
                }
            }

            // The level's name combines the list id and the zero-based level number through a
            // format string.
            _xml.WriteAttribute(ColumnCollection.b("", 8), string.Format(ColumnCollection.b("", 8), listId, listLevelNumber));
            _xml.WriteAttribute(ColumnCollection.b("", 8), DocEnumConverter.SubstringAfterChar(level.BulletCharacter, listLevelNumber));
            _xml.WriteAttribute(ColumnCollection.b("", 8), DocEnumConverter.TruncateAtChar(level.BulletCharacter, listLevelNumber));
        }

        // The level attribute is one-based: level number 0 is written as 1.
        _xml.WriteAttribute(ColumnCollection.b("", 8), listLevelNumber + 1);
        // Run properties are collected from the level's character format before the level
        // properties element is written, but they are emitted only after it.
        hasRunProperties = _runStyleWriter.CollectProperties((IRunAttrSource)null, level.CharacterFormat);

        // The level properties element is written only when it carries something non-default: a
        // non-zero text or number position, a non-left alignment, or a picture bullet, which needs
        // its image size.
        if (level.TextPosition != 0f
            || level.NumberPosition != 0f
            || level.NumberAlignment != ListNumberAlignment.Left
            || level.HasPictureBullet)
        {
            WriteListLevelProperties(level);
        }

        // Picture bullets never get run properties, even when some were collected.
        if (hasRunProperties && !level.HasPictureBullet)
        {
            _runStyleWriter.WriteProperties(false);
        }

        _xml.WriteEndElement(elementName);
    }

    /// <summary>
    /// Writes indent and alignment for a list level. The second attribute is always TextPosition
    /// minus NumberPosition. The first is NumberPosition for non-right alignment and TextPosition
    /// for right alignment. For example, with NumberPosition 18 and TextPosition 36, left alignment
    /// writes 18 and 18, and right alignment writes 36 and 18.
    /// </summary>
    private void WriteListLevelProperties(ListLevel level)
    {
        _xml.WriteStartElement(ColumnCollection.b("", 7));
        if (level.NumberAlignment != ListNumberAlignment.Right)
        {
            _xml.WriteAttribute(ColumnCollection.b("", 7), ValueConverter3.FormatPoints(level.NumberPosition));
            _xml.WriteAttribute(ColumnCollection.b("", 7), ValueConverter3.FormatPoints(level.TextPosition - level.NumberPosition));
        }
        else
        {
            _xml.WriteAttribute(ColumnCollection.b("", 7), ValueConverter3.FormatPoints(level.TextPosition));
            _xml.WriteAttribute(ColumnCollection.b("", 7), ValueConverter3.FormatPoints(level.TextPosition - level.NumberPosition));
        }

        _xml.WriteAttribute(ColumnCollection.b("", 7), DocEnumConverter.FormatListNumberAlignment(level.NumberAlignment));
        WriteBulletImageSize(level);
        _xml.WriteEndElement(ColumnCollection.b("", 7));
    }

    /// <summary>
    /// Limits a picture bullet's height to the level's font size and scales the width by the same
    /// factor to keep the aspect ratio. For example, a 24 by 48 image with a limit of 12 becomes 6
    /// by 12. An image no taller than the limit keeps its size. The font size is truncated to an
    /// int before conversion, so 10.5 is treated as 10.
    /// </summary>
    private void WriteBulletImageSize(ListLevel level)
    {
        double maxHeight, width, height;

        if (!level.HasPictureBullet)
        {
            return;
        }

        maxHeight = UnitConverter.ConvertFontSize((int)level.CharacterFormat.FontSize);
        height = level.PicBullet.Size.Height;
        width = level.PicBullet.Size.Width;

        if (maxHeight < height)
        {
            width *= maxHeight / height;
            height = maxHeight;
        }

        _xml.WriteAttribute(ColumnCollection.b("", 0), ValueConverter3.FormatPoints(width));
        _xml.WriteAttribute(ColumnCollection.b("", 0), ValueConverter3.FormatPoints(height));
    }

    private void WriteDefaultStyles()
    {
        WriteDefaultStyle();
        WriteDefaultParagraphStyle();
    }

    private void WriteDefaultStyle()
    {
        _elementWriter.WriteStyleStart(ColumnCollection.b("", 17));
        _xml.WriteEndElement(ColumnCollection.b("", 17));
    }

    /// <summary>
    /// The default paragraph style is opened through the element writer and holds a single empty
    /// child element with one attribute.
    /// </summary>
    private void WriteDefaultParagraphStyle()
    {
        _elementWriter.WriteStyleStart(ColumnCollection.b("", 5));
        _xml.WriteEmptyElement(ColumnCollection.b("", 5), new object[]
        {
            ColumnCollection.b("", 5),
            ColumnCollection.b("", 5)
        });
        _xml.WriteEndElement(ColumnCollection.b("", 5));
    }

    /// <summary>
    /// Writes one page layout per section that begins a new page, plus the first section, which has
    /// no previous sibling. Automatic-style mode is toggled on before the loop and toggled back
    /// after it, so the two toggles must stay paired.
    /// </summary>
    private void WriteAutomaticStyles()
    {
        Section section;
        _doc.SetWritingStage(OpenDocumentWritingStage.StylesAutomaticStyles);
        _doc.ToggleAutomaticStyles();
        _lastHeadersFooters.Clear();
        _xml.WriteStartElement(ColumnCollection.b("", 11));
        for (section = (Section)_doc.GetDocument().FirstChild; section != null;
            section = (Section)section.NextSibling)
        {
            // This condition must match the one in WriteMasterPage. Master pages refer to layouts
            // by GetPageLayoutName, so every written master needs its layout here.
            if (section.BreakCode == SectionBreakType.NewPage || section.PreviousSibling == null)
            {
                WritePageLayout(section);
                VisitSectionHeadersFooters(section);
            }
        }

        _xml.WriteEndElement(ColumnCollection.b("", 11));
        _doc.ToggleAutomaticStyles();
    }

    /// <summary>
    /// First-page headers and footers are visited only when the section uses a distinct first page.
    /// The main ones are always visited.
    /// </summary>
    private void VisitSectionHeadersFooters(Section section)
    {
        if (section.PageSetup.DifferentFirstPageHeaderFooter)
        {
            VisitHeadersFooters(section, false);
        }

        VisitHeadersFooters(section, true);
    }

    private void WritePageLayout(Section section)
    {
        _xml.WriteStartElement(ColumnCollection.b("", 19));
        _xml.WriteAttribute(ColumnCollection.b("", 19), GetPageLayoutName(section));
        WritePageLayoutProperties(section);
        // The header and footer style blocks use GetHeaderFooter, so a section without its own
        // header still gets one when an earlier section in this pass had one of that type.
        if (GetHeaderFooter(section, HeaderFooterType.HeaderOdd) != null)
        {
            WriteHeaderFooterStyle(section, true);
        }

        if (GetHeaderFooter(section, HeaderFooterType.FooterOdd) != null)
        {
            WriteHeaderFooterStyle(section, false);
        }

        _xml.WriteEndElement(ColumnCollection.b("", 19));
    }

    /// <summary>
    /// Writes the master page or pages for a section, skipping sections that do not begin a new
    /// page, using the same rule as WriteAutomaticStyles. With a distinct first page, two masters
    /// are written. The first uses the main name, shows the first-page headers and footers, and
    /// names the second as its next style. The second uses the index-based next name and shows the
    /// main headers and footers. For example, a section at index 2 gets a next name formatted from
    /// 2 and the layout name formatted from 3.
    /// </summary>
    private void WriteMasterPage(Section section, string name)
    {
        bool differentFirstPage;
        string masterName, nextName;

        if (section.BreakCode != SectionBreakType.NewPage && section.PreviousSibling != null)
        {
            return;
        }

        _doc.SetWritingStage(OpenDocumentWritingStage.StylesMasterPage);
        differentFirstPage = section.PageSetup.DifferentFirstPageHeaderFooter;
        // A caller-supplied name takes priority; otherwise the element writer derives the master
        // page name from the section.
        masterName = name ?? ElementWriter.GetMasterPageName(_doc, section);
        nextName = string.Format(ColumnCollection.b("", 11), _doc.GetDocument().Sections.IndexOf(section));
        if (differentFirstPage)
        {
            WriteMasterPage(section, masterName, nextName, false);
        }

        WriteMasterPage(section, differentFirstPage ? nextName : masterName, null, true);
    }

    /// <summary>
    /// Writes one master page element tied to the section's page layout. The next style attribute
    /// is passed null for the last master of the chain.
    /// </summary>
    private void WriteMasterPage(Section section, string name, string nextStyleName, bool mainPages)
    {
        _xml.WriteStartElement(ColumnCollection.b("", 15));
        _xml.WriteStyleName(name);
        _xml.WriteAttribute(ColumnCollection.b("", 15), GetPageLayoutName(section));
        _xml.WriteAttribute(ColumnCollection.b("", 15), nextStyleName);
        // Headers and footers are visited for every master name except one fixed constant.
        if (name != ColumnCollection.b("", 15))
        {
            VisitHeadersFooters(section, mainPages);
        }

        _xml.WriteEndElement(ColumnCollection.b("", 15));
    }

    /// <summary>
    /// Writes the header or footer properties block. Its height is the page margin minus the header
    /// or footer distance, and the same value is written to two attributes.
    /// </summary>
    private void WriteHeaderFooterStyle(Section section, bool header)
    {
        string elementName, height;

        elementName = header ? ColumnCollection.b("", 15) : ColumnCollection.b("", 15);
        _xml.WriteStartElement(elementName);
        _xml.WriteStartElement(ColumnCollection.b("", 15));
        if (header)
        {
            height = ValueConverter3.FormatLength(section.SectPr.GetMargins().Top - section.SectPr.GetHeaderDistance());
            _xml.WriteAttribute(ColumnCollection.b("", 15), height);
            _xml.WriteAttribute(ColumnCollection.b("", 15), height);
        }
        else
        {
            height = ValueConverter3.FormatLength(section.SectPr.GetMargins().Bottom - section.SectPr.GetFooterDistance());
            _xml.WriteAttribute(ColumnCollection.b("", 15), height);
            _xml.WriteAttribute(ColumnCollection.b("", 15), height);
        }

        _xml.WriteAttribute(ColumnCollection.b("", 15), ColumnCollection.b("", 15));
        _xml.WriteEndElement(ColumnCollection.b("", 15));
        _xml.WriteEndElement(elementName);
    }

    /// <summary>
    /// Writes a master page for every section that qualifies, then one extra master for the last
    /// section under a fixed name when the context reports it needs one.
    /// </summary>
    private void WriteMasterStyles()
    {
        Section section;
        _xml.WriteStartElement(ColumnCollection.b("", 1));
        _lastHeadersFooters.Clear();
        for (section = (Section)_doc.GetDocument().FirstChild; section != null;
            section = (Section)section.NextSibling)
        {
            WriteMasterPage(section);
        }

        if (_doc.HasExtraMasterPage())
        {
            WriteMasterPage(_doc.GetDocument().LastSection, ColumnCollection.b("", 1));
        }

        _xml.WriteEndElement(ColumnCollection.b("", 1));
    }

    private void WriteMasterPage(Section section)
    {
        WriteMasterPage(section, (string)null);
    }

    /// <summary>
    /// Visits the header and footer for either the main pages or the first page. Even-page ones are
    /// added only when the section uses different odd and even pages.
    /// </summary>
    private void VisitHeadersFooters(Section section, bool mainPages)
    {
        VisitHeaderFooter(section, mainPages ? HeaderFooterType.HeaderOdd : HeaderFooterType.HeaderFirstPage);
        VisitHeaderFooter(section, mainPages ? HeaderFooterType.FooterOdd : HeaderFooterType.FooterFirstPage);
        if (section.PageSetup.DifferentOddAndEvenPagesHeaderFooter)
        {
            VisitHeaderFooter(section, HeaderFooterType.HeaderEven);
            VisitHeaderFooter(section, HeaderFooterType.FooterEven);
        }
    }

    private void VisitHeaderFooter(Section section, HeaderFooterType type)
    {
        HeaderFooter hf = GetHeaderFooter(section, type);
        if (hf != null)
        {
            hf.Accept(_doc);
        }
    }

    /// <summary>
    /// Returns the section's own header or footer of this type when it has child elements, and
    /// records it as the latest one for its type. Otherwise it returns the latest recorded one of
    /// this type, which is null if none has been seen in the current pass. Because it updates the
    /// cache, calling it also changes what later sections inherit.
    /// </summary>
    private HeaderFooter GetHeaderFooter(Section section, HeaderFooterType type)
    {
        HeaderFooter hf = section.HeadersFooters[type];
        if (hf != null && hf.HasChildElements)
        {
            _lastHeadersFooters[hf.Type] = hf;
            return hf;
        }

        return (HeaderFooter)_lastHeadersFooters[type];
    }

    /// <summary>
    /// Layout names are one-based section indexes through a format string: the section at index 0
    /// gets a name formatted from 1.
    /// </summary>
    private string GetPageLayoutName(Section section)
    {
        return string.Format(ColumnCollection.b("", 15), _doc.GetDocument().Sections.IndexOf(section) + 1);
    }

    private void WritePageLayoutProperties(Section section)
    {
        ColumnLayoutWriter columnWriter;
        BackgroundInfo columns;
        Document document;
        ShapeWriter shapeWriter;

        _xml.WriteStartElement(ColumnCollection.b("", 19));
        WritePageLayoutAttributes(section);
        columnWriter = new ColumnLayoutWriter(_doc);
        columns = columnWriter.ParseAttributes(section, (WordAttrCollection)section.SectPr);
        document = section.Document;
        // Columns are written only when the section has at least one column, the document has
        // exactly one section, and column layout is not disabled by compatibility settings.
        if (columns.ColumnCount > 0
            && document.Sections.Count == 1
            && !document.Settings.GetCompatibility().IsColumnLayoutDisabled())
        {
            columnWriter.WriteColumns();
        }

        // The background shape is written into the layout properties only when the document has
        // one and the view is set to display it.
        if (_doc.GetDocument().BackgroundShape != null && _doc.GetDocument().ViewSetup.DisplayBackgroundShape)
        {
            shapeWriter = new ShapeWriter(_doc);
            shapeWriter.WriteShape(ColumnCollection.b("", 19), _doc.GetDocument().BackgroundShape);
        }

        _xml.WriteEndElement(ColumnCollection.b("", 19));
    }

    private void WritePageLayoutAttributes(Section section)
    {
        Profile profile = BuildProfile(section);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Description);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Title);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Author);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Category);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Notes);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Version);
        _xml.WriteAttribute(ColumnCollection.b("", 18), profile.Url);

        Color background = _doc.GetDocument().Background.Color;
        // The background colour is written only when it is set and either the background shape is
        // displayed or the view is web layout. Color.FromArgb(ToArgb()) rebuilds the colour from
        // its ARGB value alone, without any known-colour identity.
        if (!background.IsEmpty
            && (_doc.GetDocument().ViewSetup.DisplayBackgroundShape
                || _doc.GetDocument().ViewSetup.DocumentViewType == DocumentViewType.WebLayout))
        {
            _xml.WriteAttribute(ColumnCollection.b("", 18),
                ValueConverter3.FormatColor(Color.FromArgb(_doc.GetDocument().Background.Color.ToArgb())));
        }

        // Margins, borders and distances are written last, by the preferences object itself.
        profile.Preferences.Write(_xml);
    }

    /// <summary>
    /// Builds the page layout profile by walking the section's properties. It works on a clone of
    /// them and starts from the default margins, which a margins entry replaces. Entries with null
    /// values are skipped. Keys not listed in the switch are ignored.
    /// </summary>
    private Profile BuildProfile(Section section)
    {
        WordAttrCollection attributes = (WordAttrCollection)section.SectPr.Clone();
        Profile profile = new Profile();
        profile.Preferences.Right.Margin = DefaultRightMarginCm;
        profile.Preferences.Left.Margin = DefaultLeftMarginCm;
        profile.Preferences.Top.Margin = DefaultTopMarginCm;
        profile.Preferences.Bottom.Margin = DefaultBottomMarginCm;

        // The right-to-left category is set before the loop, so a later text orientation or
        // boolean entry can overwrite it.
        if (section.TextDirection == TextDirection.RightToLeft)
        {
            profile.Category = ColumnCollection.b("", 4);
        }

        for (int i = 0; i < attributes.Count; i++)
        {
            int key = attributes.GetKeyAt(i);
            object value = attributes.GetValueAt(i);
            if (value == null)
            {
                continue;
            }

            switch (key)
            {
                case 1990:
                    profile.Preferences.Top.Border = (value as Borders).Top;
                    profile.Preferences.Bottom.Border = (value as Borders).Bottom;
                    profile.Preferences.Left.Border = (value as Borders).Left;
                    profile.Preferences.Right.Border = (value as Borders).Right;
                    break;

                case 2000:
                    MarginsF margins = (MarginsF)value;
                    // Each margin is multiplied by 20 before the twips-to-centimetres conversion.
                    profile.Preferences.Top.Margin = ValueConverter3.TwipsToCentimeters(margins.Top * 20f);
                    profile.Preferences.Bottom.Margin = ValueConverter3.TwipsToCentimeters(margins.Bottom * 20f);
                    profile.Preferences.Left.Margin = ValueConverter3.TwipsToCentimeters(margins.Left * 20f);
                    profile.Preferences.Right.Margin = ValueConverter3.TwipsToCentimeters(margins.Right * 20f);
                    break;

                case 2010:
                    PageNumberStyle pageNumberStyle = (PageNumberStyle)value;
                    // Arabic page numbering leaves Notes unset; every other style is written
                    // through its formatted name.
                    if (pageNumberStyle != PageNumberStyle.Arabic)
                    {
                        profile.Notes = DocEnumConverter.FormatPageNumberStyle(pageNumberStyle);
                    }
                    break;

                case 2170:
                    // Divides the usable page height (page height minus top and bottom margins) by
                    // the entry's value and truncates to an int. For example, (700 - 72 - 72) / 18
                    // = 30.9 gives "30".
                    profile.Url = ((int)((section.SectPr.GetPageHeight()
                        - section.SectPr.GetMargins().Top
                        - section.SectPr.GetMargins().Bottom) / (float)value)).ToString();
                    break;

                case 2210:
                    profile.Description = DocEnumConverter.GetPageOrientationName((PageOrientation)value);
                    break;

                case 2240:
                    profile.Preferences.BorderFromPageEdge = (PageBorderOffsetFrom)value == PageBorderOffsetFrom.PageEdge;
                    break;

                case 2260:
                    profile.Title = ValueConverter3.FormatLength(value);
                    break;

                case 2270:
                    profile.Author = ValueConverter3.FormatLength(value);
                    break;

                case 2320:
                    profile.Preferences.Top.Distance = ValueConverter3.TwipsToCentimeters((float)value);
                    break;

                case 2330:
                    profile.Preferences.Bottom.Distance = ValueConverter3.TwipsToCentimeters((float)value);
                    break;

                case 2430:
                    string gridType = value.ToString();
                    // Only two grid type strings set Version; any other value leaves it unset.
                    if (gridType == ColumnCollection.b("", 4))
                    {
                        profile.Version = ColumnCollection.b("", 4);
                    }
                    else if (gridType == ColumnCollection.b("", 4))
                    {
                        profile.Version = ColumnCollection.b("", 4);
                    }
                    break;

                case 2440:
                    WelriTec.Fields.Shape.TextOrientation orientation = (WelriTec.Fields.Shape.TextOrientation)value;
                    // Only these two orientations change Category; others keep whatever was set
                    // before.
                    if (orientation == WelriTec.Fields.Shape.TextOrientation.VerticalFarEast)
                    {
                        profile.Category = ColumnCollection.b("", 4);
                    }
                    else if (orientation == WelriTec.Fields.Shape.TextOrientation.Downward)
                    {
                        profile.Category = ColumnCollection.b("", 4);
                    }
                    break;

                case 2450:
                    profile.Category = (bool)value ? ColumnCollection.b("", 4) : ColumnCollection.b("", 4);
                    break;
            }
        }

        // Heights are computed after Normalize, and only when a header or footer applies (its own
        // or an inherited one) and the distance is a number rather than NaN.
        profile.Preferences.Normalize(true, true);
        if (GetHeaderFooter(section, HeaderFooterType.HeaderOdd) != null
            && !double.IsNaN(profile.Preferences.Top.Distance))
        {
            profile.Preferences.Top.Height = ValueConverter3.ComputeHeight(profile.Preferences.Top.Distance);
        }

        if (GetHeaderFooter(section, HeaderFooterType.FooterOdd) != null
            && !double.IsNaN(profile.Preferences.Bottom.Distance))
        {
            profile.Preferences.Bottom.Height = ValueConverter3.ComputeHeight(profile.Preferences.Bottom.Distance);
        }

        return profile;
    }
    #endregion Methods
}
