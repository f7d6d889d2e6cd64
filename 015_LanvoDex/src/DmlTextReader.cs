/*
 * Turns an XML text body into a LayoutState by walking elements and their attributes through nkj
 * and filling style objects as it goes. The entry override creates the LayoutState and hands one
 * child to ApplyNamedAttribute, which routes that container's children to ApplyTextProperties,
 * ApplyTextEffects and ReadParagraph. Paragraphs collect breaks, fields and runs; these three
 * share ReadRunProperties, while paragraph settings go through ReadParagraphProperties and
 * ReadSpacing. The entry and internal methods call nkl with their reader first, and the private
 * helpers read nkj directly, so they rely on that call having been made. Small Read* helpers turn
 * attribute text into enum values and fall back to a fixed default on null or unmatched text.
 */
using LanvoDex.Actions;

internal partial class DmlTextReader : ActionBase, IMapper
{
#pragma warning disable 1591
    /// <summary>
    /// Parser for highlight colours inside run properties. RunStyle creates it on first read and
    /// this instance keeps reusing it.
    /// </summary>
    private ChartElementProperties runStyle;
    /// <summary>
    /// Fill parser behind ParagraphStyle. Despite that property's name, ReadRunProperties uses it
    /// to read a run's Fill from any of six child elements.
    /// </summary>
    private ITransformer paragraphStyle;
    /// <summary>
    /// Outline parser behind ShapeStyle, used by ReadRunProperties for a run's Outline. It is
    /// created on first access, like the other sub-parsers.
    /// </summary>
    private IProducer shapeStyle;
    /// <summary>
    /// Result of the latest matching entry-method call. Each such call stores a new LayoutState
    /// here, so a LayoutState returned earlier is not touched by later parsing.
    /// </summary>
    private LayoutState layoutState;
    /// <summary>
    /// Backing field of Body. It stays null until Body is first read, or again after a caller
    /// assigns null.
    /// </summary>
    private FormatterAction body;
#pragma warning restore 1591

    /// <summary>
    /// Only passes the context to ActionBase. Every sub-parser is created later, when its property
    /// is first read.
    /// </summary>
    public DmlTextReader(ActionContext context) :
        base(context)
    {
    }

    /// <summary>
    /// Builder that turns one child of the text body into LayoutState.Options. The getter builds an
    /// ActionBuilder from nkk() on first use. The setter lets a caller supply another builder, and
    /// assigning null makes the next read build a fresh ActionBuilder.
    /// </summary>
    public FormatterAction Body
    {
        get
        {
            if (body == null)
            {
                body = new ActionBuilder(nkk());
            }
            return body;
        }
        set
        {
            body = value;
        }
    }

    /// <summary>
    /// DmlFillParser built from nkk() on first access and reused after that. There is no setter, so
    /// callers cannot replace it the way they can replace Body.
    /// </summary>
    public ITransformer ParagraphStyle
    {
        get
        {
            if (paragraphStyle == null)
            {
                paragraphStyle = new DmlFillParser(nkk());
            }
            return paragraphStyle;
        }
    }

    /// <summary>
    /// ShapeLineConverter built from nkk() on first access. The same instance reads the outline of
    /// every run that this reader handles.
    /// </summary>
    public IProducer ShapeStyle
    {
        get
        {
            if (shapeStyle == null)
            {
                shapeStyle = new ShapeLineConverter(nkk());
            }
            return shapeStyle;
        }
    }

    /// <summary>
    /// PdfActionParser built on first access. ReadRunProperties calls its ReadActionBody once for
    /// each highlight child it meets.
    /// </summary>
    public ChartElementProperties RunStyle
    {
        get
        {
            if (runStyle == null)
            {
                runStyle = new PdfActionParser(nkk());
            }
            return runStyle;
        }
    }

    /// <summary>
    /// After passing the reader to nkl, returns null when the reader's local name is not the
    /// expected element. Otherwise it returns a new LayoutState filled from the element's children.
    /// Nameless or unrecognised children go to nkn, and the result is also kept in layoutState.
    /// </summary>
    public override LayoutState __n5feceb66ffc86f38d952786c(XmlContentReader reader)
    {
        // Must come before any nkj use, both here and in the helpers that this method reaches
        // through ApplyNamedAttribute.
        nkl(reader);

        if (reader.LocalName != PdfNamedAction.b("", 18))
        {
            return null;
        }

        // Each call makes its own object, so settings from one parsed body never leak into the
        // next.
        layoutState = new LayoutState();

        // Keeps looping while IsStartElement reports true for the same name that was checked
        // above. Each branch either reads one child or passes it to nkn.
        while (reader.IsStartElement(PdfNamedAction.b("", 18)))
        {
            string name = reader.LocalName();

            if (name == null)
            {
                // A nameless child goes to nkn so the loop can move past it without changing
                // layoutState.
                nkn();
            }
            else if (name == PdfNamedAction.b("", 19))
            {
                // The Style container is filled by ApplyNamedAttribute, which gets this child's
                // name as the element whose children it loops over.
                ApplyNamedAttribute(nkj, layoutState.Style, PdfNamedAction.b("", 19));
            }
            else if (name == PdfNamedAction.b("", 20))
            {
                // Options comes from Body, so a Body assigned by the caller decides how this child
                // is turned into options.
                layoutState.Options = Body.BuildShape(nkj);
            }
            else if (name == PdfNamedAction.b("", 21))
            {
                // IsActive only records that this child was seen; no value from the child is read
                // into it.
                layoutState.IsActive = true;
            }
            else
            {
                nkn();
            }
        }

        return layoutState;
    }

    /// <summary>
    /// Walks the children of the container element named elementName and routes each one by local
    /// name. One kind fills the container's factory through ApplyTextProperties, one fills its
    /// cache through ApplyTextEffects, and each paragraph child is parsed and appended. Nameless
    /// and unknown children go to nkn.
    /// </summary>
    internal void ApplyNamedAttribute(XmlContentReader reader, ElementContainer container, string elementName)
    {
        nkl(reader);

        while (nkj.IsStartElement(elementName))
        {
            string name = nkj.LocalName;

            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 21))
            {
                // GetFactory() gives the CellStyle that receives the body-level attributes read by
                // ApplyTextProperties.
                ApplyTextProperties(nkj, container.GetFactory());
            }
            else if (name == PdfNamedAction.b("", 23))
            {
                ApplyTextEffects(nkj, container.GetCache());
            }
            else if (name == PdfNamedAction.b("", 24))
            {
                // AddElement is called once per paragraph element, so the order of paragraphs in
                // the container follows the XML.
                container.AddElement(ReadParagraph(nkj));
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Reads one element in two passes. First come its attributes, each looked up in a cached name
    /// table and sent to one setter, either on properties or on the object returned by aakf(). Then
    /// come its child elements: known ones go to nkm and unknown ones to nkn, so the children
    /// change nothing on properties.
    /// </summary>
    internal void ApplyTextProperties(XmlContentReader reader, CellStyle properties)
    {
        nkl(reader);

        while (nkj.MoveToFirstNamespaceDeclaration())
        {
            string name = nkj.LocalName;
            int index;

            // A nameless attribute is passed to nkp, and the loop moves on without touching
            // properties.
            if (name == null)
            {
                nkp();
                continue;
            }
            // The name-to-index table is built on the first call and stored in SymbolTables, so
            // later calls only look names up. The index then chooses the case in the switch below.
            if (SymbolTables.NameIndex101 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(19);
                map.Add(PdfNamedAction.b("", 26), 0);
                map.Add(PdfNamedAction.b("", 26), 1);
                map.Add(PdfNamedAction.b("", 26), 2);
                map.Add(PdfNamedAction.b("", 26), 3);
                map.Add(PdfNamedAction.b("", 26), 4);
                map.Add(PdfNamedAction.b("", 26), 5);
                map.Add(PdfNamedAction.b("", 26), 6);
                map.Add(PdfNamedAction.b("", 26), 7);
                map.Add(PdfNamedAction.b("", 26), 8);
                map.Add(PdfNamedAction.b("", 26), 9);
                map.Add(PdfNamedAction.b("", 26), 10);
                map.Add(PdfNamedAction.b("", 26), 11);
                map.Add(PdfNamedAction.b("", 26), 12);
                map.Add(PdfNamedAction.b("", 26), 13);
                map.Add(PdfNamedAction.b("", 26), 14);
                map.Add(PdfNamedAction.b("", 26), 15);
                map.Add(PdfNamedAction.b("", 26), 16);
                map.Add(PdfNamedAction.b("", 26), 17);
                map.Add(PdfNamedAction.b("", 26), 18);
                SymbolTables.NameIndex101 = map;
            }
            // Attribute names that are missing from the table go to nkp and never reach the
            // switch.
            if (!SymbolTables.NameIndex101.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            switch (index)
            {
                case 0:
                    // ReadAnchoring converts the text and returns Top when the value is null or
                    // matches none of its strings.
                    properties.aajx(ReadAnchoring());
                    break;
                case 1:
                    // Flags in this switch read HasXmlnsValue and integer settings read
                    // ValueAsInt. Each case makes exactly one setter call.
                    properties.aake(nkj.HasXmlnsValue);
                    break;
                case 2:
                    // Cases 2 to 5 write four separate integers into the object returned by
                    // aakf(), one method per attribute.
                    properties.aakf().pst(nkj.ValueAsInt);
                    break;
                case 3:
                    properties.aakf().psv(nkj.ValueAsInt);
                    break;
                case 4:
                    properties.aakf().psr(nkj.ValueAsInt);
                    break;
                case 5:
                    properties.aakf().psu(nkj.ValueAsInt);
                    break;
                case 6:
                    properties.aakj(nkj.HasXmlnsValue);
                    break;
                case 7:
                    properties.aakl(nkj.HasXmlnsValue);
                    break;
                case 8:
                    // This attribute is read as a double and wrapped in an Angle before it is
                    // applied.
                    properties.aajx(new Angle(nkj.ValueAsDouble));
                    break;
                case 9:
                    properties.aakj(nkj.ValueAsInt);
                    break;
                case 10:
                    // The boolean value picks the column order: true gives RightToLeft and false
                    // gives LeftToRight.
                    properties.aajx(nkj.HasXmlnsValue
                        ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.RightToLeft
                        : LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.LeftToRight);
                    break;
                case 11:
                    properties.aajx(nkj.ValueAsInt);
                    break;
                case 12:
                    properties.aakh(nkj.HasXmlnsValue);
                    break;
                case 13:
                    properties.aakg(nkj.HasXmlnsValue);
                    break;
                case 14:
                    // Cases 14, 16, 17 and 18 leave the text-to-enum conversion to the Read*
                    // helpers below, each of which has its own fallback value.
                    properties.aajx(ReadHorizontalOverflow());
                    break;
                case 15:
                    properties.aajx(nkj.HasXmlnsValue);
                    break;
                case 16:
                    properties.aajx(ReadVerticalType());
                    break;
                case 17:
                    properties.aajx(ReadVerticalOverflow());
                    break;
                case 18:
                    properties.aajx(ReadTextWrapping());
                    break;
                default:
                    nkp();
                    break;
            }
        }

        // Child pass. Every child whose name is in the table goes to nkm, whichever of the eight
        // entries it matched, and unknown children go to nkn.
        while (nkj.IsStartElement(PdfNamedAction.b("", 25)))
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkn();
                continue;
            }
            if (SymbolTables.NameIndex102 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(8);
                map.Add(PdfNamedAction.b("", 2), 0);
                map.Add(PdfNamedAction.b("", 2), 1);
                map.Add(PdfNamedAction.b("", 2), 2);
                map.Add(PdfNamedAction.b("", 2), 3);
                map.Add(PdfNamedAction.b("", 2), 4);
                map.Add(PdfNamedAction.b("", 2), 5);
                map.Add(PdfNamedAction.b("", 2), 6);
                map.Add(PdfNamedAction.b("", 2), 7);
                SymbolTables.NameIndex102 = map;
            }
            // Unknown child names go to nkn and skip the switch entirely.
            if (!SymbolTables.NameIndex102.TryGetValue(name, out index))
            {
                nkn();
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                case 7:
                    nkm();
                    break;
                default:
                    nkn();
                    break;
            }
        }
    }

    /// <summary>
    /// Maps the current attribute text to a wrapping type. Null, and any text that matches neither
    /// compared string, give Square, so only one exact match yields None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType ReadTextWrapping()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        }
        if (value == PdfNamedAction.b("", 19)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.None;
        if (value == PdfNamedAction.b("", 18)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
    }

    /// <summary>
    /// Null and unmatched text give Overflow. One string gives Clip and another gives Ellipsis.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType ReadVerticalOverflow()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", 20)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        if (value == PdfNamedAction.b("", 22)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Clip;
        if (value == PdfNamedAction.b("", 21)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Ellipsis;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
    }

    /// <summary>
    /// Uses a cached table to turn the text into an index from 0 to 6, which the switch maps to
    /// seven vertical text types in table order. Null, unknown text and any index outside 0 to 6
    /// all give Horizontal.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType ReadVerticalType()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }

        if (SymbolTables.NameIndex103 == null)
        {
            System.Collections.Generic.Dictionary<string, int> map = new System.Collections.Generic.Dictionary<string, int>(7);
            map.Add(PdfNamedAction.b("", 23), 0);
            map.Add(PdfNamedAction.b("", 23), 1);
            map.Add(PdfNamedAction.b("", 23), 2);
            map.Add(PdfNamedAction.b("", 23), 3);
            map.Add(PdfNamedAction.b("", 23), 4);
            map.Add(PdfNamedAction.b("", 23), 5);
            map.Add(PdfNamedAction.b("", 23), 6);
            SymbolTables.NameIndex103 = map;
        }

        int index;

        // For example, text stored under index 2 returns Vertical270. Text that is not in the
        // table skips the switch and falls through to Horizontal.
        if (SymbolTables.NameIndex103.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
                case 1: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical;
                case 2: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
                case 3: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVertical;
                case 4: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical;
                case 5: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
                case 6: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVerticalRightToLeft;
            }
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
    }

    /// <summary>
    /// Null and unmatched text give Overflow; only one exact string gives Clip.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType ReadHorizontalOverflow()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", 24)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        if (value == PdfNamedAction.b("", 25)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Clip;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
    }

    /// <summary>
    /// Five strings map to five anchoring types. Null or any other text gives Top, the same result
    /// as the first match.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType ReadAnchoring()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        }
        if (value == PdfNamedAction.b("", 26)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        if (value == PdfNamedAction.b("", 27)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center;
        if (value == PdfNamedAction.b("", 28)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom;
        if (value == PdfNamedAction.b("", 29)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified;
        if (value == PdfNamedAction.b("", 30)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
    }

    /// <summary>
    /// Reads child elements into the nodes of chain. The table index from 0 to 9 picks Sentinel,
    /// Head, or the second to ninth node, and ReadParagraphProperties then fills that node from the
    /// current element. Nameless or unknown children are skipped with nkj.SkipElement rather than
    /// with nkn.
    /// </summary>
    internal void ApplyTextEffects(XmlContentReader reader, NodeChain chain)
    {
        nkl(reader);

        while (nkj.IsStartElement(PdfNamedAction.b("", 31)))
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkj.SkipElement();
                continue;
            }
            if (SymbolTables.NameIndex104 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(10);
                map.Add(PdfNamedAction.b("", 32), 0);
                map.Add(PdfNamedAction.b("", 32), 1);
                map.Add(PdfNamedAction.b("", 32), 2);
                map.Add(PdfNamedAction.b("", 32), 3);
                map.Add(PdfNamedAction.b("", 32), 4);
                map.Add(PdfNamedAction.b("", 32), 5);
                map.Add(PdfNamedAction.b("", 32), 6);
                map.Add(PdfNamedAction.b("", 32), 7);
                map.Add(PdfNamedAction.b("", 32), 8);
                map.Add(PdfNamedAction.b("", 32), 9);
                SymbolTables.NameIndex104 = map;
            }
            if (!SymbolTables.NameIndex104.TryGetValue(name, out index))
            {
                nkj.SkipElement();
                continue;
            }
            // For example, a child mapped to index 2 fills chain.SecondNode. Index 0 goes to
            // chain.Sentinel rather than to Head, so the other nodes are shifted by one against
            // the index.
            switch (index)
            {
                case 0:
                    ReadParagraphProperties(chain.Sentinel);
                    break;
                case 1:
                    ReadParagraphProperties(chain.Head);
                    break;
                case 2:
                    ReadParagraphProperties(chain.SecondNode);
                    break;
                case 3:
                    ReadParagraphProperties(chain.ThirdNode);
                    break;
                case 4:
                    ReadParagraphProperties(chain.FourthNode);
                    break;
                case 5:
                    ReadParagraphProperties(chain.FifthNode);
                    break;
                case 6:
                    ReadParagraphProperties(chain.SixthNode);
                    break;
                case 7:
                    ReadParagraphProperties(chain.SeventhNode);
                    break;
                case 8:
                    ReadParagraphProperties(chain.EighthNode);
                    break;
                case 9:
                    ReadParagraphProperties(chain.NinthNode);
                    break;
                default:
                    nkj.SkipElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds one ChartSection from a paragraph element. Content children (breaks, fields, runs and
    /// one empty element kind) are read by their helpers and appended in document order, and the
    /// properties child fills paragraph.Properties in place. One other known child goes to nkm, and
    /// nameless or unknown ones go to nkn.
    /// </summary>
    internal ChartSection ReadParagraph(XmlContentReader reader)
    {
        ChartSection paragraph;
        nkl(reader);
        // A new section per call, so nothing from the previous paragraph carries over.
        paragraph = new ChartSection();

        while (nkj.IsStartElement(PdfNamedAction.b("", 48)))
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkn();
                continue;
            }
            if (SymbolTables.NameIndex105 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(6);
                map.Add(PdfNamedAction.b("", 15), 0);
                map.Add(PdfNamedAction.b("", 15), 1);
                map.Add(PdfNamedAction.b("", 15), 2);
                map.Add(PdfNamedAction.b("", 15), 3);
                map.Add(PdfNamedAction.b("", 15), 4);
                map.Add(PdfNamedAction.b("", 15), 5);
                SymbolTables.NameIndex105 = map;
            }
            if (!SymbolTables.NameIndex105.TryGetValue(name, out index))
            {
                nkn();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Each content helper returns a finished element, and AddElement appends it
                    // right away, so mixed breaks, fields and runs keep their XML order.
                    paragraph.AddElement(ReadBreak());
                    break;
                case 1:
                    paragraph.AddElement(ReadField());
                    break;
                case 2:
                    paragraph.AddElement(ReadRun());
                    break;
                case 3:
                    paragraph.AddElement(ReadEmptyElement());
                    break;
                case 4:
                    // Properties are written into the existing paragraph.Properties object and are
                    // not added as an element, so they never show up among the paragraph's
                    // children.
                    ReadParagraphProperties(paragraph.Properties);
                    break;
                case 5:
                    nkm();
                    break;
                default:
                    nkn();
                    break;
            }
        }
        return paragraph;
    }

    /// <summary>
    /// Creates an EmptyRecord and leaves the element itself to nkm. No attribute or child value
    /// ends up in the record.
    /// </summary>
    private EmptyRecord ReadEmptyElement()
    {
        var element = new EmptyRecord();
        nkm();

        return element;
    }

    /// <summary>
    /// Builds a run from its children. Text children are appended to the run's title, and the
    /// properties child is read into the object returned by __n4e07408562bedb8b60ce05c1.
    /// </summary>
    private TitledReportController ReadRun()
    {
        TitledReportController run = new TitledReportController();

        while (nkj.IsStartElement(PdfNamedAction.b("", 1)))
        {
            string name = nkj.LocalName;

            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                // Appends rather than assigns. With a title of "ab" and a text child that reads
                // "cd", the title becomes "abcd".
                run.SetTitle(run.GetTitle() + nkj.ReadString());
            }
            else if (name == PdfNamedAction.b("", 1))
            {
                ReadRunProperties(run.__n4e07408562bedb8b60ce05c1());
            }
            else
            {
                nkn();
            }
        }
        return run;
    }

    /// <summary>
    /// Shared by runs, fields and breaks. The element name is captured before the attribute pass
    /// because LocalName changes from one attribute to the next, and the child loop needs the
    /// element's own name.
    /// </summary>
    private void ReadRunProperties(RunProperties properties)
    {
        string elementName = nkj.LocalName;

        while (nkj.MoveToFirstNamespaceDeclaration())
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkp();
                continue;
            }
            // The table is built once and reused. Each index stands for exactly one run property
            // in the switch below.
            if (SymbolTables.NameIndex106 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(19);

                map.Add(PdfNamedAction.b("", 49), 0);
                map.Add(PdfNamedAction.b("", 49), 1);
                map.Add(PdfNamedAction.b("", 49), 2);
                map.Add(PdfNamedAction.b("", 49), 3);
                map.Add(PdfNamedAction.b("", 49), 4);
                map.Add(PdfNamedAction.b("", 49), 5);
                map.Add(PdfNamedAction.b("", 49), 6);
                map.Add(PdfNamedAction.b("", 49), 7);
                map.Add(PdfNamedAction.b("", 49), 8);
                map.Add(PdfNamedAction.b("", 49), 9);
                map.Add(PdfNamedAction.b("", 49), 10);
                map.Add(PdfNamedAction.b("", 49), 11);
                map.Add(PdfNamedAction.b("", 49), 12);
                map.Add(PdfNamedAction.b("", 49), 13);
                map.Add(PdfNamedAction.b("", 49), 14);
                map.Add(PdfNamedAction.b("", 49), 15);
                map.Add(PdfNamedAction.b("", 49), 16);
                map.Add(PdfNamedAction.b("", 49), 17);
                map.Add(PdfNamedAction.b("", 49), 18);
                SymbolTables.NameIndex106 = map;
            }
            if (!SymbolTables.NameIndex106.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            // Text attributes are stored as read and flags use HasXmlnsValue. Numbers are wrapped:
            // Baseline becomes a ScaledValue of a double, and Kerning, Spacing and FontSize become
            // Percentage2 values of an int.
            switch (index)
            {
                case 0:
                    properties.AlternativeLanguage = nkj.Value;
                    break;
                case 1:
                    properties.Bold = nkj.HasXmlnsValue;
                    break;
                case 2:
                    properties.Baseline = new ScaledValue(nkj.ValueAsDouble);
                    break;
                case 3:
                    properties.BookmarkLinkTarget = nkj.Value;
                    break;
                case 4:
                    // Capitalization, Strikethrough and Underline go through helpers whose
                    // fallback for null or unknown text is None or No.
                    properties.Capitalization = ReadCapitalization();
                    break;
                case 5:
                    properties.IsDirty = nkj.HasXmlnsValue;
                    break;
                case 6:
                    properties.HasSpellingError = nkj.HasXmlnsValue;
                    break;
                case 7:
                    properties.Italics = nkj.HasXmlnsValue;
                    break;
                case 8:
                    properties.Kerning = new Percentage2(nkj.ValueAsInt);
                    break;
                case 9:
                    properties.Kumimoji = nkj.HasXmlnsValue;
                    break;
                case 10:
                    properties.Language = nkj.Value;
                    break;
                case 11:
                    properties.NoProofing = nkj.HasXmlnsValue;
                    break;
                case 12:
                    properties.NormalizeHeights = nkj.HasXmlnsValue;
                    break;
                case 13:
                    properties.SmartTagsClean = nkj.HasXmlnsValue;
                    break;
                case 14:
                    // SmartTagId is the only integer here that is stored without a wrapper type.
                    properties.SmartTagId = nkj.ValueAsInt;
                    break;
                case 15:
                    properties.Spacing = new Percentage2(nkj.ValueAsInt);
                    break;
                case 16:
                    properties.Strikethrough = ReadStrike();
                    break;
                case 17:
                    properties.FontSize = new Percentage2(nkj.ValueAsInt);
                    break;
                case 18:
                    properties.Underline = ReadUnderline();
                    break;
                default:
                    nkp();
                    break;
            }
        }

        // Child pass over the same element. Fill, outline, highlight and the four font slots are
        // read by sub-parsers or ReadFont, and indexes 12 to 21 go to nkm without changing
        // properties.
        while (nkj.IsStartElement(elementName))
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkn();
                continue;
            }
            if (SymbolTables.NameIndex107 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(22);
                map.Add(PdfNamedAction.b("", 91), 0);
                map.Add(PdfNamedAction.b("", 91), 1);
                map.Add(PdfNamedAction.b("", 91), 2);
                map.Add(PdfNamedAction.b("", 91), 3);
                map.Add(PdfNamedAction.b("", 91), 4);
                map.Add(PdfNamedAction.b("", 91), 5);
                map.Add(PdfNamedAction.b("", 91), 6);
                map.Add(PdfNamedAction.b("", 91), 7);
                map.Add(PdfNamedAction.b("", 91), 8);
                map.Add(PdfNamedAction.b("", 91), 9);
                map.Add(PdfNamedAction.b("", 91), 10);
                map.Add(PdfNamedAction.b("", 91), 11);
                map.Add(PdfNamedAction.b("", 91), 12);
                map.Add(PdfNamedAction.b("", 91), 13);
                map.Add(PdfNamedAction.b("", 91), 14);
                map.Add(PdfNamedAction.b("", 91), 15);
                map.Add(PdfNamedAction.b("", 91), 16);
                map.Add(PdfNamedAction.b("", 91), 17);
                map.Add(PdfNamedAction.b("", 91), 18);
                map.Add(PdfNamedAction.b("", 91), 19);
                map.Add(PdfNamedAction.b("", 91), 20);
                map.Add(PdfNamedAction.b("", 91), 21);
                SymbolTables.NameIndex107 = map;
            }
            if (!SymbolTables.NameIndex107.TryGetValue(name, out index))
            {
                nkn();
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    // Six child names all end up here and share the one fill parser. If more than
                    // one of them appears, the last one read sets Fill.
                    properties.Fill = ParagraphStyle.__n5feceb66ffc86f38d952786c(nkj);
                    break;
                case 6:
                    // The outline child is read by the ShapeStyle converter, which is created on
                    // first use and reused for later runs.
                    properties.Outline = ShapeStyle.__n5feceb66ffc86f38d952786c(nkj);
                    break;
                case 7:
                    // Each highlight child read replaces HighlightColor, so the last one in this
                    // inner loop is kept.
                    while (nkj.IsStartElement(PdfNamedAction.b("", 15)))
                    {
                        properties.HighlightColor = RunStyle.ReadActionBody(nkj);
                    }
                    break;
                case 8:
                    // ReadFont fills and returns the object it is given, so each cast gets back
                    // the concrete type created on the same line. The four font slots differ only
                    // in that type.
                    properties.ComplexScriptFont = (PlainFontFamilyInfo)ReadFont(new PlainFontFamilyInfo());
                    break;
                case 9:
                    properties.EastAsianFont = (DefaultTextStyleSettings)ReadFont(new DefaultTextStyleSettings());
                    break;
                case 10:
                    properties.SymbolFont = (PlaceholderElement)ReadFont(new PlaceholderElement());
                    break;
                case 11:
                    properties.LatinFont = (LayoutDefaults)ReadFont(new LayoutDefaults());
                    break;
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                case 20:
                case 21:
                    nkm();
                    break;
                default:
                    nkn();
                    break;
            }
        }
    }

    /// <summary>
    /// Uses a table of eighteen distinct keys with indexes 0 to 17, one for each underline type in
    /// the switch. Null or unknown text returns None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType ReadUnderline()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }

        if (SymbolTables.NameIndex108 == null)
        {
            var map = new System.Collections.Generic.Dictionary<string, int>(18);
            map.Add(PdfNamedAction.b("", 62), 0);
            map.Add(PdfNamedAction.b("", 63), 1);
            map.Add(PdfNamedAction.b("", 64), 2);
            map.Add(PdfNamedAction.b("", 65), 3);
            map.Add(PdfNamedAction.b("", 66), 4);
            map.Add(PdfNamedAction.b("", 67), 5);
            map.Add(PdfNamedAction.b("", 68), 6);
            map.Add(PdfNamedAction.b("", 69), 7);
            map.Add(PdfNamedAction.b("", 70), 8);
            map.Add(PdfNamedAction.b("", 71), 9);
            map.Add(PdfNamedAction.b("", 72), 10);
            map.Add(PdfNamedAction.b("", 73), 11);
            map.Add(PdfNamedAction.b("", 74), 12);
            map.Add(PdfNamedAction.b("", 75), 13);
            map.Add(PdfNamedAction.b("", 76), 14);
            map.Add(PdfNamedAction.b("", 77), 15);
            map.Add(PdfNamedAction.b("", 78), 16);
            map.Add(PdfNamedAction.b("", 79), 17);
            SymbolTables.NameIndex108 = map;
        }

        int index;

        if (SymbolTables.NameIndex108.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
                case 1: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Words;
                case 2: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Single;
                case 3: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Double;
                case 4: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Heavy;
                case 5: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dotted;
                case 6: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotted;
                case 7: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dashed;
                case 8: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDashed;
                case 9: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.LongDashed;
                case 10: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyLongDashed;
                case 11: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDash;
                case 12: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDash;
                case 13: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDotDash;
                case 14: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDotDash;
                case 15: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Wavy;
                case 16: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyWavy;
                case 17: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DoubleWavy;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
    }

    /// <summary>
    /// Reads the current element's attributes into font: integers go to the index properties and
    /// text goes to the label properties. It returns the same object so callers can cast it back to
    /// the type they passed in. Nameless or unmatched attributes go to nkn.
    /// </summary>
    private TextStyleSettings ReadFont(TextStyleSettings font)
    {
        while (nkj.MoveToFirstNamespaceDeclaration())
        {
            string name = nkj.LocalName;

            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                font.SecondaryIndex = nkj.ValueAsInt;
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                font.SecondaryLabel = nkj.Value;
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                font.PrimaryIndex = nkj.ValueAsInt;
            }
            else if (name == PdfNamedAction.b("", 14))
            {
                font.PrimaryLabel = nkj.Value;
            }
            else
            {
                nkn();
            }
        }
        return font;
    }

    /// <summary>
    /// Three strings map to No, Single and Double. Null or any other text gives No.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike ReadStrike()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        if (value == PdfNamedAction.b("", 80)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        if (value == PdfNamedAction.b("", 81)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Single;
        if (value == PdfNamedAction.b("", 82)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Double;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
    }

    /// <summary>
    /// Null or unmatched text gives None. Small and All each need an exact ordinal string match.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization ReadCapitalization()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        if (value == PdfNamedAction.b("", 80)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        if (value == PdfNamedAction.b("", 83)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.Small;
        if (value == PdfNamedAction.b("", 84)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.All;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
    }

    /// <summary>
    /// Builds a field from two attributes and its children. Children can supply run properties,
    /// paragraph properties that go onto field.Cache, and text that is appended to Name. Nameless
    /// or unknown children go to nkn.
    /// </summary>
    private ReportContext ReadField()
    {
        ReportContext field = new ReportContext();

        // A missing identifier attribute gives Guid.Empty, and a missing label gives string.Empty,
        // so neither property is left null by these two reads.
        field.Identifier = nkj.GetAttributeGuid(PdfNamedAction.b("", 85), System.Guid.Empty);
        field.Label = nkj.GetAttribute(PdfNamedAction.b("", 85), string.Empty);

        while (nkj.IsStartElement(PdfNamedAction.b("", 85)))
        {
            string name = nkj.LocalName;

            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 88))
            {
                ReadRunProperties(field.__n4e07408562bedb8b60ce05c1());
            }
            else if (name == PdfNamedAction.b("", 89))
            {
                ReadParagraphProperties(field.Cache);
            }
            else if (name == PdfNamedAction.b("", 85))
            {
                // Appends like run text does, so several text children join in order into Name.
                field.Name = field.Name + nkj.ReadString();
            }
            else
            {
                nkn();
            }
        }

        return field;
    }

    /// <summary>
    /// Reads one element in two passes. Its attributes set eleven paragraph settings by table
    /// index. Its children fill tabs through adwu and three spacing values through ReadSpacing, and
    /// indexes 4 to 16 go to nkm. Nameless and unknown attributes and children all go to nkp here.
    /// </summary>
    private void ReadParagraphProperties(ParagraphSettings paragraph)
    {
        string elementName = nkj.LocalName;

        while (nkj.MoveToFirstNamespaceDeclaration())
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkp();
                continue;
            }
            if (SymbolTables.NameIndex109 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(11);
                map.Add(PdfNamedAction.b("", 0), 0);
                map.Add(PdfNamedAction.b("", 0), 1);
                map.Add(PdfNamedAction.b("", 0), 2);
                map.Add(PdfNamedAction.b("", 0), 3);
                map.Add(PdfNamedAction.b("", 0), 4);
                map.Add(PdfNamedAction.b("", 0), 5);
                map.Add(PdfNamedAction.b("", 0), 6);
                map.Add(PdfNamedAction.b("", 0), 7);
                map.Add(PdfNamedAction.b("", 0), 8);
                map.Add(PdfNamedAction.b("", 0), 9);
                map.Add(PdfNamedAction.b("", 0), 10);
                SymbolTables.NameIndex109 = map;
            }
            if (!SymbolTables.NameIndex109.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Alignment and FontAlignment are enum conversions that fall back to Left and
                    // Baseline. The other values are plain ints or HasXmlnsValue flags.
                    paragraph.Alignment = ReadTextAlignment();
                    break;
                case 1:
                    paragraph.DefaultTabSize = nkj.ValueAsInt;
                    break;
                case 2:
                    paragraph.IsEastAsianLineBreakAllowed = nkj.HasXmlnsValue;
                    break;
                case 3:
                    paragraph.IsHangingPunctuationAllowed = nkj.HasXmlnsValue;
                    break;
                case 4:
                    paragraph.FontAlignment = ReadFontAlignment();
                    break;
                case 5:
                    paragraph.TextIndentation = nkj.ValueAsInt;
                    break;
                case 6:
                    paragraph.IsLatinLineBreakAllowed = nkj.HasXmlnsValue;
                    break;
                case 7:
                    paragraph.Indent = nkj.ValueAsInt;
                    break;
                case 8:
                    paragraph.LeftMargin = nkj.ValueAsInt;
                    break;
                case 9:
                    paragraph.RightMargin = nkj.ValueAsInt;
                    break;
                case 10:
                    paragraph.IsRightToLeftFlowDirection = nkj.HasXmlnsValue;
                    break;
                default:
                    nkp();
                    break;
            }
        }

        // Uses the name captured before the attribute pass, for the same reason as in
        // ReadRunProperties.
        while (nkj.IsStartElement(elementName))
        {
            string name = nkj.LocalName;
            int index;

            if (name == null)
            {
                nkp();
                continue;
            }
            if (SymbolTables.NameIndex110 == null)
            {
                var map = new System.Collections.Generic.Dictionary<string, int>(17);
                map.Add(PdfNamedAction.b("", 0), 0);
                map.Add(PdfNamedAction.b("", 0), 1);
                map.Add(PdfNamedAction.b("", 0), 2);
                map.Add(PdfNamedAction.b("", 0), 3);
                map.Add(PdfNamedAction.b("", 0), 4);
                map.Add(PdfNamedAction.b("", 0), 5);
                map.Add(PdfNamedAction.b("", 0), 6);
                map.Add(PdfNamedAction.b("", 0), 7);
                map.Add(PdfNamedAction.b("", 0), 8);
                map.Add(PdfNamedAction.b("", 0), 9);
                map.Add(PdfNamedAction.b("", 0), 10);
                map.Add(PdfNamedAction.b("", 0), 11);
                map.Add(PdfNamedAction.b("", 0), 12);
                map.Add(PdfNamedAction.b("", 0), 13);
                map.Add(PdfNamedAction.b("", 0), 14);
                map.Add(PdfNamedAction.b("", 0), 15);
                map.Add(PdfNamedAction.b("", 0), 16);
                SymbolTables.NameIndex110 = map;
            }
            if (!SymbolTables.NameIndex110.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Tab stops are written into the existing paragraph.Tabs by adwu; the property
                    // is not reassigned.
                    adwu(paragraph.Tabs);
                    break;
                case 1:
                    // ReadSpacing can return null, and that null then replaces any earlier
                    // LineSpacing. The same holds for SpaceAfter and SpaceBefore.
                    paragraph.LineSpacing = ReadSpacing();
                    break;
                case 2:
                    paragraph.SpaceAfter = ReadSpacing();
                    break;
                case 3:
                    paragraph.SpaceBefore = ReadSpacing();
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                    nkm();
                    break;
                default:
                    nkp();
                    break;
            }
        }
    }

    /// <summary>
    /// Reads the children of the current spacing element and keeps only the last one it recognises.
    /// A scale child becomes a ScaleOperation2, and a child with a positive integer becomes a
    /// ValueSourceProvider. It returns null when no child qualifies.
    /// </summary>
    private ItemSourceBase ReadSpacing()
    {
        ItemSourceBase spacing = null;
        string elementName = nkj.LocalName;

        while (nkj.IsStartElement(elementName))
        {
            string name = nkj.LocalName;

            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // A missing attribute gives 100000, so a child without it still produces a
                // ScaleOperation2 with that scale.
                double scale = nkj.GetAttributeDouble(PdfNamedAction.b("", 0), 100000d);
                ScaleOperation2 operation = new ScaleOperation2();
                operation.SetScale(new ScaledValue(scale));
                spacing = operation;
            }
            else if (name == PdfNamedAction.b("", 0))
            {
                // A missing attribute gives -1, and only values above zero make a provider. For
                // example, 0 or -1 leaves spacing as it was, while 600 gives Percentage2(600).
                int value = nkj.GetAttributeInt(PdfNamedAction.b("", 0), -1);
                if (value > 0)
                {
                    ValueSourceProvider provider = new ValueSourceProvider();
                    provider.Values = new Percentage2(value);
                    spacing = provider;
                }
            }
            else
            {
                nkn();
            }
        }
        return spacing;
    }

    /// <summary>
    /// Five strings map to five font alignments. Null or unmatched text gives Baseline, the same
    /// result as the last match.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment ReadFontAlignment()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        }
        if (value == PdfNamedAction.b("", 103)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Automatic;
        if (value == PdfNamedAction.b("", 18)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Top;
        if (value == PdfNamedAction.b("", 104)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Center;
        if (value == PdfNamedAction.b("", 19)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Bottom;
        if (value == PdfNamedAction.b("", 105)) return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
    }

    /// <summary>
    /// A cached table maps the text to indexes 0 to 6, and the switch turns them into seven
    /// alignments. Null, unknown text or any other index gives Left.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment ReadTextAlignment()
    {
        string value = nkj.Value;

        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }

        if (SymbolTables.NameIndex111 == null)
        {
            var map = new System.Collections.Generic.Dictionary<string, int>(7);
            map.Add(PdfNamedAction.b("", 106), 0);
            map.Add(PdfNamedAction.b("", 106), 1);
            map.Add(PdfNamedAction.b("", 106), 2);
            map.Add(PdfNamedAction.b("", 106), 3);
            map.Add(PdfNamedAction.b("", 106), 4);
            map.Add(PdfNamedAction.b("", 106), 5);
            map.Add(PdfNamedAction.b("", 106), 6);
            SymbolTables.NameIndex111 = map;
        }

        int index;
        if (SymbolTables.NameIndex111.TryGetValue(value, out index))
        {
            switch (index)
            {
                case 0: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
                case 1: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center;
                case 2: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Right;
                case 3: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Justified;
                case 4: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.JustifiedLow;
                case 5: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Distributed;
                case 6: return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.ThaiDistributed;
            }
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
    }

    /// <summary>
    /// Builds a line break. The one recognised child kind fills run properties on the object
    /// returned by __n4e07408562bedb8b60ce05c1, and every other child, including nameless ones,
    /// goes to nkn.
    /// </summary>
    private MetafileHandlerDefaults ReadBreak()
    {
        MetafileHandlerDefaults lineBreak = new MetafileHandlerDefaults();

        while (nkj.IsStartElement(PdfNamedAction.b("", 107)))
        {
            string name = nkj.LocalName;

            // The null check comes first, so a nameless child goes to nkn just like an unknown
            // one.
            if (name != null && name == PdfNamedAction.b("", 107))
            {
                ReadRunProperties(lineBreak.__n4e07408562bedb8b60ce05c1());
            }
            else
            {
                nkn();
            }
        }
        return lineBreak;
    }
}
