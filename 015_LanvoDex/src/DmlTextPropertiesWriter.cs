/*
 * Parses a nested element tree from an XmlElementReader into model objects: a BrushStyle,
 * paragraph and body settings, paragraphs made of runs, fields and breaks, and character
 * formatting with effects. Most element readers share one pattern: read the current element's
 * attributes through a name table, then walk its child elements with MoveToNamedElement, bounded
 * by the parent's name, and switch on each child's local name. Names that are null or not matched
 * go to nkn, nkp or SkipElements. The name-to-index dictionaries live in static fields of
 * ActionCodeTable, are built on first use and are then shared by every instance. The Colors, Runs,
 * Lists and Body helpers are created lazily from nkk() and reused.
 */
using LanvoDex.Actions;

/// <summary>
/// All parsing methods move through nkj, so they are called in nested order: each element reader
/// starts while nkj sits on its element and returns once its child loop has ended. The only
/// per-instance state is the four lazily created helpers and the last BrushStyle built.
/// </summary>
internal class DmlTextPropertiesWriter : ActionBase2, IProcessor
{
    /// <summary>
    /// Backing field for Body; it stays null until the first get, which fills it with an
    /// ActionBuilder built from nkk().
    /// </summary>
    private ElementContext body;
    /// <summary>
    /// Backing field for Runs; it stays null until the first get.
    /// </summary>
    private ILookup runs;
    /// <summary>
    /// Backing field for Lists; it stays null until the first get.
    /// </summary>
    private ITransformer lists;
    /// <summary>
    /// Holds the style built by the latest successful call to the public entry method. A call made
    /// on a non-matching element returns null and leaves the previous style in place.
    /// </summary>
    private BrushStyle brushStyle;
    /// <summary>
    /// Backing field for Colors; unlike the other helpers, a caller can replace it through the
    /// setter.
    /// </summary>
    private ColorWriter colors;

    /// <summary>
    /// Only forwards the source to the base; the helpers and the name tables are all created later,
    /// on demand.
    /// </summary>
    public DmlTextPropertiesWriter(IElementSource source)
        : base(source)
    {
    }

    /// <summary>
    /// Lazy helper: when the field is null, get builds a NamedActionReader from nkk() and caches
    /// it. Assigning null through the setter makes the next get build a fresh one.
    /// </summary>
    public ColorWriter Colors
    {
        get
        {
            if (colors != null)
            {
                return colors;
            }
            return colors = new NamedActionReader(nkk());
        }
        set
        {
            colors = value;
        }
    }

    /// <summary>
    /// Read-only lazy helper that six child names in ReadCharacterProperties share; it is built
    /// once from nkk() and reused for every later call.
    /// </summary>
    public ILookup Runs
    {
        get
        {
            if (runs != null)
            {
                return runs;
            }
            return runs = new CategoryAxisImpl(nkk());
        }
    }

    /// <summary>
    /// Read-only lazy helper that one child name in ReadCharacterProperties uses; it is built on
    /// the first get.
    /// </summary>
    public ITransformer Lists
    {
        get
        {
            if (lists != null)
            {
                return lists;
            }
            return lists = new FillModelImpl(nkk());
        }
    }

    /// <summary>
    /// Read-only lazy helper whose ReadDestinationType is called once for each matching grandchild
    /// in ReadCharacterProperties.
    /// </summary>
    public ElementContext Body
    {
        get
        {
            if (body != null)
            {
                return body;
            }
            return body = new ActionBuilder(nkk());
        }
    }

    /// <summary>
    /// Entry point. It returns null without walking anything when the reader's current local name
    /// is not the expected one, so a caller can probe an element. Otherwise it builds a new
    /// BrushStyle, fills it from the element's children and returns it. The name test reads the
    /// reader parameter, while the loop after it reads nkj after the call to nkl(reader).
    /// </summary>
    public BrushStyle __n5feceb66ffc86f38d952786c(XmlElementReader reader)
    {
        nkl(reader);
        if (reader.LocalName != PdfNamedAction.b("", 5))
        {
            return null;
        }
        // A fresh instance is made per call; the field and the return value refer to the same
        // object.
        brushStyle = new BrushStyle();
        // The walk stops when MoveToNamedElement returns false, which bounds it by the given
        // element name. Within one child, the first branch whose name matches wins.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 5)))
        {
            string name = reader.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                // The nested walk in WriteRunAttribute is bounded by the fixed name passed here,
                // not by the child's own name, and it fills the ChartText2 returned by anve() in
                // place.
                WriteRunAttribute(nkj, brushStyle.anve(), PdfNamedAction.b("", 5));
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                // anvc has two overloads: this branch passes the constant true, and the next one
                // passes the value that Colors parses.
                brushStyle.anvc(true);
            }
            else if (name == PdfNamedAction.b("", 5))
            {
                // Colors is created here on first use if nothing has set it.
                brushStyle.anvc(Colors.ParseAnnotation(nkj));
            }
            else
            {
                nkn();
            }
        }
        return brushStyle;
    }

    /// <summary>
    /// Fills an existing ChartText2 instead of returning a new one. It walks children until the
    /// element named elementName ends and hands each of three child kinds to the line reader, the
    /// paragraph-attribute reader or the body reader. Null and unknown names go to nkn.
    /// </summary>
    internal void WriteRunAttribute(XmlElementReader reader, ChartText2 text, string elementName)
    {
        nkl(reader);
        while (nkj.MoveToNamedElement(elementName))
        {
            string name = nkj.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                // ReadLineProperties builds and returns a new ChangeNotifier, which is passed to
                // the one-argument aexy overload.
                text.aexy(ReadLineProperties(nkj));
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                // The parameterless aexy() supplies the ParagraphTarget, which
                // WriteParagraphProperties fills in place.
                WriteParagraphProperties(nkj, text.aexy());
            }
            else if (name == PdfNamedAction.b("", 15))
            {
                // aexz() supplies the BodyTarget whose slots WriteBodyProperties fills.
                WriteBodyProperties(nkj, text.aexz());
            }
            else
            {
                nkn();
            }
        }
    }

    /// <summary>
    /// Runs in two passes over the current element. First, each attribute is matched against a
    /// 19-entry table and written into target. Then child elements are walked, and each of the 8
    /// known children is passed to nkm without anything being stored in target. The attribute pass
    /// runs first, while nkj is still on the element itself.
    /// </summary>
    internal void WriteParagraphProperties(XmlElementReader reader, ParagraphTarget target)
    {
        string name;
        int index;
        nkl(reader);
        // Loops while MoveToFirstAttribute reports another attribute. Null and unknown attribute
        // names go to nkp, whereas the child loop below uses nkn.
        while (nkj.MoveToFirstAttribute())
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkp();
                continue;
            }
            // Static table that maps attribute names to switch indexes 0 to 18. It is built on the
            // first call and shared afterwards. Dictionary.Add throws on a repeated key, so each
            // name added here must be distinct.
            if (ActionCodeTable.aqbv == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(19);
                dictionary.Add(PdfNamedAction.b("", 11), 0);
                dictionary.Add(PdfNamedAction.b("", 11), 1);
                dictionary.Add(PdfNamedAction.b("", 11), 2);
                dictionary.Add(PdfNamedAction.b("", 11), 3);
                dictionary.Add(PdfNamedAction.b("", 11), 4);
                dictionary.Add(PdfNamedAction.b("", 11), 5);
                dictionary.Add(PdfNamedAction.b("", 11), 6);
                dictionary.Add(PdfNamedAction.b("", 11), 7);
                dictionary.Add(PdfNamedAction.b("", 11), 8);
                dictionary.Add(PdfNamedAction.b("", 11), 9);
                dictionary.Add(PdfNamedAction.b("", 11), 10);
                dictionary.Add(PdfNamedAction.b("", 11), 11);
                dictionary.Add(PdfNamedAction.b("", 11), 12);
                dictionary.Add(PdfNamedAction.b("", 11), 13);
                dictionary.Add(PdfNamedAction.b("", 11), 14);
                dictionary.Add(PdfNamedAction.b("", 11), 15);
                dictionary.Add(PdfNamedAction.b("", 11), 16);
                dictionary.Add(PdfNamedAction.b("", 11), 17);
                dictionary.Add(PdfNamedAction.b("", 11), 18);
                ActionCodeTable.aqbv = dictionary;
            }
            // TryGetValue avoids an exception for names outside the table; such attributes go to
            // nkp and the loop moves on.
            if (!ActionCodeTable.aqbv.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            // Several cases call the same setter name with different argument types (an anchoring
            // enum, bool, AngleSource, column order, int, overflow and wrapping enums). The type
            // of the value therefore decides which overload receives it, not the case number.
            switch (index)
            {
                case 0:
                    target.aael(ReadAnchoring());
                    break;
                case 1:
                    target.aaes(nkj.IsEmptyValue);
                    break;
                case 2:
                    // Cases 2 to 5 write integer values into four different members of the object
                    // returned by target.aaet().
                    target.aaet().pna(nkj.IntValue);
                    break;
                case 3:
                    target.aaet().pnc(nkj.IntValue);
                    break;
                case 4:
                    target.aaet().pmz(nkj.IntValue);
                    break;
                case 5:
                    target.aaet().pnb(nkj.IntValue);
                    break;
                case 6:
                    target.aaex(nkj.IsEmptyValue);
                    break;
                case 7:
                    target.aaez(nkj.IsEmptyValue);
                    break;
                case 8:
                    // The double read from the attribute is wrapped in AngleSource before it is
                    // set.
                    target.aael(new AngleSource(nkj.DoubleValue));
                    break;
                case 9:
                    target.aaex(nkj.IntValue);
                    break;
                case 10:
                    // Maps a bool to an enum: a true IsEmptyValue gives RightToLeft, and false
                    // gives LeftToRight.
                    target.aael(nkj.IsEmptyValue
                        ? LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.RightToLeft
                        : LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextColumnOrder.LeftToRight);
                    break;
                case 11:
                    target.aael(nkj.IntValue);
                    break;
                case 12:
                    target.aaev(nkj.IsEmptyValue);
                    break;
                case 13:
                    target.aaeu(nkj.IsEmptyValue);
                    break;
                case 14:
                    target.aael(ReadHorizontalOverflow());
                    break;
                case 15:
                    target.aael(nkj.IsEmptyValue);
                    break;
                case 16:
                    target.aael(ReadVerticalType());
                    break;
                case 17:
                    target.aael(ReadVerticalOverflow());
                    break;
                case 18:
                    target.aael(ReadTextWrapping());
                    break;
                default:
                    nkp();
                    break;
            }
        }
        // Child pass. The 8-entry table only separates known children, which all go to nkm, from
        // unknown ones, which go to nkn. No child changes target.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 11)))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
                continue;
            }
            // Same lazily built static table scheme as the attribute table, stored in
            // ActionCodeTable.aqbw.
            if (ActionCodeTable.aqbw == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(8);
                dictionary.Add(PdfNamedAction.b("", 11), 0);
                dictionary.Add(PdfNamedAction.b("", 11), 1);
                dictionary.Add(PdfNamedAction.b("", 11), 2);
                dictionary.Add(PdfNamedAction.b("", 11), 3);
                dictionary.Add(PdfNamedAction.b("", 11), 4);
                dictionary.Add(PdfNamedAction.b("", 11), 5);
                dictionary.Add(PdfNamedAction.b("", 11), 6);
                dictionary.Add(PdfNamedAction.b("", 11), 7);
                ActionCodeTable.aqbw = dictionary;
            }
            if (!ActionCodeTable.aqbw.TryGetValue(name, out index))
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
    /// Maps the current value to a wrapping type. Only the first listed value gives None. Null, the
    /// second listed value and any unmatched value all give Square.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType ReadTextWrapping()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        }
        if (name == PdfNamedAction.b("", 8))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.None;
        }
        if (name == PdfNamedAction.b("", 8))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextWrappingType.Square;
    }

    /// <summary>
    /// Three recognized values map to Overflow, Clip and Ellipsis, tested in that order. Null and
    /// unrecognized values fall back to Overflow.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType ReadVerticalOverflow()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        }
        if (name == PdfNamedAction.b("", 18))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
        }
        if (name == PdfNamedAction.b("", 18))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Clip;
        }
        if (name == PdfNamedAction.b("", 18))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Ellipsis;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalOverflowType.Overflow;
    }

    /// <summary>
    /// Looks the value up in a 7-entry static table and maps indexes 0 to 6 to seven vertical types
    /// in order. Null, or a value not in the table, returns Horizontal, which is also the result
    /// for index 0.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType ReadVerticalType()
    {
        string name = nkj.Value;
        int index;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        // Built once on the first lookup and shared; later calls only run TryGetValue.
        if (ActionCodeTable.aqbx == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.b("", 12), 0);
            dictionary.Add(PdfNamedAction.b("", 12), 1);
            dictionary.Add(PdfNamedAction.b("", 12), 2);
            dictionary.Add(PdfNamedAction.b("", 12), 3);
            dictionary.Add(PdfNamedAction.b("", 12), 4);
            dictionary.Add(PdfNamedAction.b("", 12), 5);
            dictionary.Add(PdfNamedAction.b("", 12), 6);
            ActionCodeTable.aqbx = dictionary;
        }
        if (!ActionCodeTable.aqbx.TryGetValue(name, out index))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
        }
        switch (index)
        {
            case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
            case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical;
            case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Vertical270;
            case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVertical;
            case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.EastAsianVertical;
            case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.MongolianVertical;
            case 6:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.WordArtVerticalRightToLeft;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextVerticalType.Horizontal;
    }

    /// <summary>
    /// Two recognized values map to Overflow and Clip. Anything else, including null, gives
    /// Overflow.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType ReadHorizontalOverflow()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        }
        if (name == PdfNamedAction.b("", 14))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
        }
        if (name == PdfNamedAction.b("", 14))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Clip;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextHorizontalOverflowType.Overflow;
    }

    /// <summary>
    /// Five values map to Top, Center, Bottom, Justified and Distributed, tested in that order.
    /// Null and unknown values give Top.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType ReadAnchoring()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        }
        if (name == PdfNamedAction.b("", 15))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
        }
        if (name == PdfNamedAction.b("", 15))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Center;
        }
        if (name == PdfNamedAction.b("", 15))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Bottom;
        }
        if (name == PdfNamedAction.b("", 15))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Justified;
        }
        if (name == PdfNamedAction.b("", 15))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Distributed;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAnchoringType.Top;
    }

    /// <summary>
    /// Reads no attributes. It walks the current element's children and sends each of ten known
    /// names to ReadParagraphLevelProperties with a different slot from target, so the table index
    /// picks the slot: index 0 uses sic(), index 3 uses sif() and index 9 uses sil(). Unlike the
    /// other element loops, null and unknown names go to nkj.SkipElements.
    /// </summary>
    internal void WriteBodyProperties(XmlElementReader reader, BodyTarget target)
    {
        string name;
        int index;
        nkl(reader);
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 15)))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkj.SkipElements();
                continue;
            }
            // Ten-entry static table, built on first use, that maps child names to slot indexes 0
            // to 9.
            if (ActionCodeTable.aqby == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(10);
                dictionary.Add(PdfNamedAction.b("", 15), 0);
                dictionary.Add(PdfNamedAction.b("", 15), 1);
                dictionary.Add(PdfNamedAction.b("", 15), 2);
                dictionary.Add(PdfNamedAction.b("", 15), 3);
                dictionary.Add(PdfNamedAction.b("", 15), 4);
                dictionary.Add(PdfNamedAction.b("", 15), 5);
                dictionary.Add(PdfNamedAction.b("", 15), 6);
                dictionary.Add(PdfNamedAction.b("", 15), 7);
                dictionary.Add(PdfNamedAction.b("", 15), 8);
                dictionary.Add(PdfNamedAction.b("", 15), 9);
                ActionCodeTable.aqby = dictionary;
            }
            if (!ActionCodeTable.aqby.TryGetValue(name, out index))
            {
                nkj.SkipElements();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Each slot object is filled in place by the paragraph-level reader; nothing
                    // is returned to target.
                    ReadParagraphLevelProperties(target.sic());
                    break;
                case 1:
                    ReadParagraphLevelProperties(target.sid());
                    break;
                case 2:
                    ReadParagraphLevelProperties(target.sie());
                    break;
                case 3:
                    ReadParagraphLevelProperties(target.sif());
                    break;
                case 4:
                    ReadParagraphLevelProperties(target.sig());
                    break;
                case 5:
                    ReadParagraphLevelProperties(target.sih());
                    break;
                case 6:
                    ReadParagraphLevelProperties(target.sii());
                    break;
                case 7:
                    ReadParagraphLevelProperties(target.sij());
                    break;
                case 8:
                    ReadParagraphLevelProperties(target.sik());
                    break;
                case 9:
                    ReadParagraphLevelProperties(target.sil());
                    break;
                default:
                    nkj.SkipElements();
                    break;
            }
        }
    }

    /// <summary>
    /// Builds a new ChangeNotifier from the current element's children. Four child kinds are read
    /// into objects that are added as observers, one kind is read into the notifier's Geometry, and
    /// one goes to nkm. An element with no usable children still returns the new, empty notifier
    /// and never null.
    /// </summary>
    internal ChangeNotifier ReadLineProperties(XmlElementReader reader)
    {
        string name;
        int index;
        nkl(reader);
        ChangeNotifier paragraph = new ChangeNotifier();
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 5)))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
                continue;
            }
            // Six-entry static table, built on first use, that maps child names to indexes 0 to 5.
            if (ActionCodeTable.aqbz == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add(PdfNamedAction.b("", 5), 0);
                dictionary.Add(PdfNamedAction.b("", 5), 1);
                dictionary.Add(PdfNamedAction.b("", 5), 2);
                dictionary.Add(PdfNamedAction.b("", 5), 3);
                dictionary.Add(PdfNamedAction.b("", 5), 4);
                dictionary.Add(PdfNamedAction.b("", 5), 5);
                ActionCodeTable.aqbz = dictionary;
            }
            if (!ActionCodeTable.aqbz.TryGetValue(name, out index))
            {
                nkn();
                continue;
            }
            switch (index)
            {
                case 0:
                    // Each child reader returns its own concrete type, which is cast to
                    // ParagraphProperty before it is added. Observers are added in the order their
                    // children are read.
                    paragraph.AddObserver((ParagraphProperty)ReadBreak());
                    break;
                case 1:
                    paragraph.AddObserver((ParagraphProperty)ReadField());
                    break;
                case 2:
                    paragraph.AddObserver((ParagraphProperty)ReadRun());
                    break;
                case 3:
                    paragraph.AddObserver((ParagraphProperty)ReadEmptyElement());
                    break;
                case 4:
                    // Geometry is filled in place, not added as an observer.
                    ReadParagraphLevelProperties(paragraph.Geometry);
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
    /// Returns a new FillProperties into which nothing is read; the element itself goes to nkm, so
    /// its content never reaches the result.
    /// </summary>
    private FillProperties ReadEmptyElement()
    {
        FillProperties properties = new FillProperties();
        nkm();
        return properties;
    }

    /// <summary>
    /// Builds a TextRun4 from the current element's children: text children are appended to the
    /// run's text, and one child fills the run's character properties in place. The loop is bounded
    /// by a fixed name, not by a captured element name.
    /// </summary>
    private TextRun4 ReadRun()
    {
        TextRun4 run = new TextRun4();
        string name;
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 13)))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                // Appends instead of assigning: two text children holding "ab" and "c" leave the
                // run with "abc". C# string concatenation treats a null left side as empty, so the
                // first append also works when the getter starts out null.
                run.hyq(run.hyq() + nkj.ReadStringValue());
            }
            else if (name == PdfNamedAction.b("", 13))
            {
                // The properties object returned by the run is passed by reference and filled by
                // ReadCharacterProperties.
                ReadCharacterProperties(run.__n4e07408562bedb8b60ce05c1());
            }
            else
            {
                nkn();
            }
        }
        return run;
    }

    /// <summary>
    /// Fills the given ChartDocument in place from the current element. First it reads the
    /// attributes through a 19-entry table, then the children through a 22-entry table. It returns
    /// nothing; all results go through the setters on properties.
    /// </summary>
    private void ReadCharacterProperties(ChartDocument properties)
    {
        string name;
        int index;
        // The name is captured before any move because the attribute loop changes nkj.LocalName to
        // each attribute's name. The child loop below needs the original element name as its end
        // bound.
        string elementName = nkj.LocalName;
        // Null and unknown attribute names go to nkp; each recognized one is converted according
        // to its case and then set.
        while (nkj.MoveToFirstAttribute())
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkp();
                continue;
            }
            if (ActionCodeTable.aqca == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(19);
                dictionary.Add(PdfNamedAction.b("", 11), 0);
                dictionary.Add(PdfNamedAction.b("", 11), 1);
                dictionary.Add(PdfNamedAction.b("", 11), 2);
                dictionary.Add(PdfNamedAction.b("", 11), 3);
                dictionary.Add(PdfNamedAction.b("", 11), 4);
                dictionary.Add(PdfNamedAction.b("", 11), 5);
                dictionary.Add(PdfNamedAction.b("", 11), 6);
                dictionary.Add(PdfNamedAction.b("", 11), 7);
                dictionary.Add(PdfNamedAction.b("", 11), 8);
                dictionary.Add(PdfNamedAction.b("", 11), 9);
                dictionary.Add(PdfNamedAction.b("", 11), 10);
                dictionary.Add(PdfNamedAction.b("", 11), 11);
                dictionary.Add(PdfNamedAction.b("", 11), 12);
                dictionary.Add(PdfNamedAction.b("", 11), 13);
                dictionary.Add(PdfNamedAction.b("", 11), 14);
                dictionary.Add(PdfNamedAction.b("", 11), 15);
                dictionary.Add(PdfNamedAction.b("", 11), 16);
                dictionary.Add(PdfNamedAction.b("", 11), 17);
                dictionary.Add(PdfNamedAction.b("", 11), 18);
                ActionCodeTable.aqca = dictionary;
            }
            if (!ActionCodeTable.aqca.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            // As in the paragraph reader, setter names are reused with different argument types.
            // For example, adke receives a string, a Measurement, a capitalization, a bool, an
            // int, a FontSize2, a strike value and an underline value in different cases, so
            // overload resolution picks the member.
            switch (index)
            {
                case 0:
                    properties.adke(nkj.Value);
                    break;
                case 1:
                    properties.adkf(nkj.IsEmptyValue);
                    break;
                case 2:
                    properties.adke(new Measurement(nkj.DoubleValue));
                    break;
                case 3:
                    properties.adkg(nkj.Value);
                    break;
                case 4:
                    properties.adke(ReadCapitalization());
                    break;
                case 5:
                    properties.adkk(nkj.IsEmptyValue);
                    break;
                case 6:
                    properties.adkl(nkj.IsEmptyValue);
                    break;
                case 7:
                    properties.adke(nkj.IsEmptyValue);
                    break;
                case 8:
                    // Cases 8, 15 and 17 wrap the integer read from the attribute in FontSize2
                    // before setting it.
                    properties.adkg(new FontSize2(nkj.IntValue));
                    break;
                case 9:
                    properties.adkp(nkj.IsEmptyValue);
                    break;
                case 10:
                    properties.adkr(nkj.Value);
                    break;
                case 11:
                    properties.adkt(nkj.IsEmptyValue);
                    break;
                case 12:
                    properties.adkr(nkj.IsEmptyValue);
                    break;
                case 13:
                    properties.adkg(nkj.IsEmptyValue);
                    break;
                case 14:
                    properties.adke(nkj.IntValue);
                    break;
                case 15:
                    properties.adke(new FontSize2(nkj.IntValue));
                    break;
                case 16:
                    properties.adke(ReadStrike());
                    break;
                case 17:
                    properties.adkr(new FontSize2(nkj.IntValue));
                    break;
                case 18:
                    properties.adke(ReadUnderline());
                    break;
                default:
                    nkp();
                    break;
            }
        }
        // Child pass, bounded by the name captured before the attribute loop.
        while (nkj.MoveToNamedElement(elementName))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
                continue;
            }
            if (ActionCodeTable.aqcb == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(22);
                dictionary.Add(PdfNamedAction.b("", 11), 0);
                dictionary.Add(PdfNamedAction.b("", 11), 1);
                dictionary.Add(PdfNamedAction.b("", 11), 2);
                dictionary.Add(PdfNamedAction.b("", 11), 3);
                dictionary.Add(PdfNamedAction.b("", 11), 4);
                dictionary.Add(PdfNamedAction.b("", 11), 5);
                dictionary.Add(PdfNamedAction.b("", 11), 6);
                dictionary.Add(PdfNamedAction.b("", 11), 7);
                dictionary.Add(PdfNamedAction.b("", 11), 8);
                dictionary.Add(PdfNamedAction.b("", 11), 9);
                dictionary.Add(PdfNamedAction.b("", 11), 10);
                dictionary.Add(PdfNamedAction.b("", 11), 11);
                dictionary.Add(PdfNamedAction.b("", 11), 12);
                dictionary.Add(PdfNamedAction.b("", 11), 13);
                dictionary.Add(PdfNamedAction.b("", 11), 14);
                dictionary.Add(PdfNamedAction.b("", 11), 15);
                dictionary.Add(PdfNamedAction.b("", 11), 16);
                dictionary.Add(PdfNamedAction.b("", 11), 17);
                dictionary.Add(PdfNamedAction.b("", 11), 18);
                dictionary.Add(PdfNamedAction.b("", 11), 19);
                dictionary.Add(PdfNamedAction.b("", 11), 20);
                dictionary.Add(PdfNamedAction.b("", 11), 21);
                ActionCodeTable.aqcb = dictionary;
            }
            if (!ActionCodeTable.aqcb.TryGetValue(name, out index))
            {
                nkn();
                continue;
            }
            // Six child names share the Runs helper. Only its parsed result is passed on, not
            // which of the six names appeared.
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                    properties.adke(Runs.__n5feceb66ffc86f38d952786c(nkj));
                    break;
                case 6:
                    properties.adke(Lists.__n5feceb66ffc86f38d952786c(nkj));
                    break;
                case 7:
                    // Nested walk: Body parses each matching grandchild, and each result is passed
                    // to adke in turn, in the order the grandchildren appear.
                    while (nkj.MoveToNamedElement(PdfNamedAction.b("", 11)))
                    {
                        properties.adke(Body.ReadDestinationType(nkj));
                    }
                    break;
                case 8:
                    // Each effect object is created here and filled from the child's attributes by
                    // ReadEffectAttributes. It is then cast back to its own type so that the
                    // matching adke overload is chosen.
                    properties.adke((ReflectionEffect)ReadEffectAttributes(new ReflectionEffect()));
                    break;
                case 9:
                    properties.adke((GlowEffect)ReadEffectAttributes(new GlowEffect()));
                    break;
                case 10:
                    properties.adke((TextEffectSet)ReadEffectAttributes(new TextEffectSet()));
                    break;
                case 11:
                    properties.adke((NullRecordPlayer)ReadEffectAttributes(new NullRecordPlayer()));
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
                    // Ten recognized children go to nkm and store nothing in properties.
                    nkm();
                    break;
                default:
                    nkn();
                    break;
            }
        }
    }

    /// <summary>
    /// An 18-entry static table maps indexes 0 to 17 to underline styles in the listed order, from
    /// None to DoubleWavy. Null, or a value not in the table, gives None, the same as index 0.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType ReadUnderline()
    {
        string name = nkj.Value;
        int index;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        if (ActionCodeTable.aqcc == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(18);
            dictionary.Add(PdfNamedAction.b("", 10), 0);
            dictionary.Add(PdfNamedAction.b("", 10), 1);
            dictionary.Add(PdfNamedAction.b("", 10), 2);
            dictionary.Add(PdfNamedAction.b("", 10), 3);
            dictionary.Add(PdfNamedAction.b("", 10), 4);
            dictionary.Add(PdfNamedAction.b("", 10), 5);
            dictionary.Add(PdfNamedAction.b("", 10), 6);
            dictionary.Add(PdfNamedAction.b("", 10), 7);
            dictionary.Add(PdfNamedAction.b("", 10), 8);
            dictionary.Add(PdfNamedAction.b("", 10), 9);
            dictionary.Add(PdfNamedAction.b("", 10), 10);
            dictionary.Add(PdfNamedAction.b("", 10), 11);
            dictionary.Add(PdfNamedAction.b("", 10), 12);
            dictionary.Add(PdfNamedAction.b("", 10), 13);
            dictionary.Add(PdfNamedAction.b("", 10), 14);
            dictionary.Add(PdfNamedAction.b("", 10), 15);
            dictionary.Add(PdfNamedAction.b("", 10), 16);
            dictionary.Add(PdfNamedAction.b("", 10), 17);
            ActionCodeTable.aqcc = dictionary;
        }
        if (!ActionCodeTable.aqcc.TryGetValue(name, out index))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
        }
        switch (index)
        {
            case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
            case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Words;
            case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Single;
            case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Double;
            case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Heavy;
            case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dotted;
            case 6:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotted;
            case 7:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Dashed;
            case 8:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDashed;
            case 9:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.LongDashed;
            case 10:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyLongDashed;
            case 11:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDash;
            case 12:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDash;
            case 13:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DotDotDash;
            case 14:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyDotDotDash;
            case 15:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.Wavy;
            case 16:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.HeavyWavy;
            case 17:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.DoubleWavy;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None;
    }

    /// <summary>
    /// Reads only attributes, then returns the same object it was given, so a caller can create,
    /// fill and cast it in one expression. Two setters each come in an int form and a string form.
    /// In this loop, null and unknown names go to nkn rather than nkp.
    /// </summary>
    private EffectContainer ReadEffectAttributes(EffectContainer effect)
    {
        string name;
        while (nkj.MoveToFirstAttribute())
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                // kng and knh are each called with an int in one branch and with the raw string
                // value in another.
                effect.kng(nkj.IntValue);
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                effect.kng(nkj.Value);
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                effect.knh(nkj.IntValue);
            }
            else if (name == PdfNamedAction.b("", 6))
            {
                effect.knh(nkj.Value);
            }
            else
            {
                nkn();
            }
        }
        return effect;
    }

    /// <summary>
    /// Three recognized values map to No, Single and Double. Null and unknown values give No.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike ReadStrike()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        if (name == PdfNamedAction.b("", 2))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
        }
        if (name == PdfNamedAction.b("", 2))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Single;
        }
        if (name == PdfNamedAction.b("", 2))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.Double;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.No;
    }

    /// <summary>
    /// Three recognized values map to None, Small and All. Null and unknown values give None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization ReadCapitalization()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.Small;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.All;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization.None;
    }

    /// <summary>
    /// Builds a TextParagraph. Two attributes are read directly, with fallbacks of Guid.Empty and
    /// string.Empty when they are absent. Its children then supply character properties,
    /// paragraph-level properties and text, which is appended.
    /// </summary>
    private TextParagraph ReadField()
    {
        TextParagraph field = new TextParagraph();
        string name;
        // anvl is called with a Guid and then with a string, so the argument type keeps the two
        // attributes apart.
        field.anvl(nkj.GetAttributeGuid(PdfNamedAction.b("", 9), System.Guid.Empty));
        field.anvl(nkj.GetAttribute(PdfNamedAction.b("", 9), string.Empty));
        // Unknown and null child names go to nkn; the first branch whose name matches handles each
        // child.
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                ReadCharacterProperties(field.__n4e07408562bedb8b60ce05c1());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                ReadParagraphLevelProperties(field.anvj());
            }
            else if (name == PdfNamedAction.b("", 9))
            {
                // Appends: text children are joined in document order, as in ReadRun, by storing
                // the anvl() result plus the new string through anvm.
                field.anvm(field.anvl() + nkj.ReadStringValue());
            }
            else
            {
                nkn();
            }
        }
        return field;
    }

    /// <summary>
    /// Uses the same two-pass layout as ReadCharacterProperties: it captures the element name, sets
    /// up to 11 attributes on properties, then walks 17 child names. Only four children carry data:
    /// one holds nested character properties, reached through agse(), and three are spacing values
    /// from ReadSpacing. The other thirteen go to nkm.
    /// </summary>
    private void ReadParagraphLevelProperties(CharacterTarget properties)
    {
        string name;
        int index;
        // Captured before the attribute loop moves nkj onto the attributes; it bounds the child
        // loop below.
        string elementName = nkj.LocalName;
        while (nkj.MoveToFirstAttribute())
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkp();
                continue;
            }
            if (ActionCodeTable.aqcd == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(11);
                dictionary.Add(PdfNamedAction.b("", 1), 0);
                dictionary.Add(PdfNamedAction.b("", 1), 1);
                dictionary.Add(PdfNamedAction.b("", 1), 2);
                dictionary.Add(PdfNamedAction.b("", 1), 3);
                dictionary.Add(PdfNamedAction.b("", 1), 4);
                dictionary.Add(PdfNamedAction.b("", 1), 5);
                dictionary.Add(PdfNamedAction.b("", 1), 6);
                dictionary.Add(PdfNamedAction.b("", 1), 7);
                dictionary.Add(PdfNamedAction.b("", 1), 8);
                dictionary.Add(PdfNamedAction.b("", 1), 9);
                dictionary.Add(PdfNamedAction.b("", 1), 10);
                ActionCodeTable.aqcd = dictionary;
            }
            if (!ActionCodeTable.aqcd.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            // The setters agrs, agrt, agrw and agry each receive both an int or enum form and a
            // bool form across different cases, so the argument type selects the target.
            switch (index)
            {
                case 0:
                    properties.agrs(ReadTextAlignment());
                    break;
                case 1:
                    properties.agru(nkj.IntValue);
                    break;
                case 2:
                    properties.agrt(nkj.IsEmptyValue);
                    break;
                case 3:
                    properties.agry(nkj.IsEmptyValue);
                    break;
                case 4:
                    properties.agrs(ReadFontAlignment());
                    break;
                case 5:
                    properties.agrw(nkj.IntValue);
                    break;
                case 6:
                    properties.agrs(nkj.IsEmptyValue);
                    break;
                case 7:
                    properties.agrs(nkj.IntValue);
                    break;
                case 8:
                    properties.agry(nkj.IntValue);
                    break;
                case 9:
                    properties.agrt(nkj.IntValue);
                    break;
                case 10:
                    properties.agrw(nkj.IsEmptyValue);
                    break;
                default:
                    nkp();
                    break;
            }
        }
        // Unlike the other child loops, this one sends null and unknown names to nkp.
        while (nkj.MoveToNamedElement(elementName))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkp();
                continue;
            }
            if (ActionCodeTable.aqce == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(17);
                dictionary.Add(PdfNamedAction.b("", 1), 0);
                dictionary.Add(PdfNamedAction.b("", 1), 1);
                dictionary.Add(PdfNamedAction.b("", 1), 2);
                dictionary.Add(PdfNamedAction.b("", 1), 3);
                dictionary.Add(PdfNamedAction.b("", 1), 4);
                dictionary.Add(PdfNamedAction.b("", 1), 5);
                dictionary.Add(PdfNamedAction.b("", 1), 6);
                dictionary.Add(PdfNamedAction.b("", 1), 7);
                dictionary.Add(PdfNamedAction.b("", 1), 8);
                dictionary.Add(PdfNamedAction.b("", 1), 9);
                dictionary.Add(PdfNamedAction.b("", 1), 10);
                dictionary.Add(PdfNamedAction.b("", 1), 11);
                dictionary.Add(PdfNamedAction.b("", 1), 12);
                dictionary.Add(PdfNamedAction.b("", 1), 13);
                dictionary.Add(PdfNamedAction.b("", 1), 14);
                dictionary.Add(PdfNamedAction.b("", 1), 15);
                dictionary.Add(PdfNamedAction.b("", 1), 16);
                ActionCodeTable.aqce = dictionary;
            }
            if (!ActionCodeTable.aqce.TryGetValue(name, out index))
            {
                nkp();
                continue;
            }
            switch (index)
            {
                case 0:
                    ReadCharacterProperties(properties.agse());
                    break;
                case 1:
                    // ReadSpacing can return null when no usable child is found. That null is
                    // passed straight to the setter.
                    properties.agry(ReadSpacing());
                    break;
                case 2:
                    properties.agrs(ReadSpacing());
                    break;
                case 3:
                    properties.agrw(ReadSpacing());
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
    /// Walks the current element's children and keeps the last usable one: a percentage child
    /// becomes a ScaleFilter2 and a points child becomes a ShapeEncoder. It returns null if neither
    /// kind appears, or if the only points children hold values that are not positive.
    /// </summary>
    private ShapeWriterBase ReadSpacing()
    {
        ShapeWriterBase spacing = null;
        // Captured so the walk ends with this element.
        string elementName = nkj.LocalName;
        string name;
        while (nkj.MoveToNamedElement(elementName))
        {
            name = nkj.LocalName;
            if (name == null)
            {
                nkn();
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // A missing attribute defaults to 100000, so a percentage child with no value
                // still produces a ScaleFilter2 with a Measurement of 100000.
                double percent = nkj.GetAttributeDouble(PdfNamedAction.b("", 7), 100000d);
                ScaleFilter2 filter = new ScaleFilter2();
                filter.Scale = new Measurement(percent);
                spacing = filter;
            }
            else if (name == PdfNamedAction.b("", 7))
            {
                // A missing value defaults to -1, and only values above zero build an encoder. A
                // value of 0 or -1 leaves spacing as it was, which may still be null, while 1200
                // yields a FontSize2 built from 1200.
                int points = nkj.GetAttributeInt(PdfNamedAction.b("", 7), -1);
                if (points > 0)
                {
                    ShapeEncoder encoder = new ShapeEncoder();
                    encoder.Geometry = new FontSize2(points);
                    spacing = encoder;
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
    /// Five recognized values map to Automatic, Top, Center, Bottom and Baseline. Null and unknown
    /// values give Baseline, not the first listed value, Automatic.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment ReadFontAlignment()
    {
        string name = nkj.Value;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Automatic;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Top;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Center;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Bottom;
        }
        if (name == PdfNamedAction.b("", 16))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontAlignment.Baseline;
    }

    /// <summary>
    /// A 7-entry static table maps indexes 0 to 6 to Left, Center, Right, Justified, JustifiedLow,
    /// Distributed and ThaiDistributed. Null, or a value not in the table, gives Left.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment ReadTextAlignment()
    {
        string name = nkj.Value;
        int index;
        if (name == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        if (ActionCodeTable.aqcf == null)
        {
            System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.b("", 10), 0);
            dictionary.Add(PdfNamedAction.b("", 10), 1);
            dictionary.Add(PdfNamedAction.b("", 10), 2);
            dictionary.Add(PdfNamedAction.b("", 10), 3);
            dictionary.Add(PdfNamedAction.b("", 10), 4);
            dictionary.Add(PdfNamedAction.b("", 10), 5);
            dictionary.Add(PdfNamedAction.b("", 10), 6);
            ActionCodeTable.aqcf = dictionary;
        }
        if (!ActionCodeTable.aqcf.TryGetValue(name, out index))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
        }
        switch (index)
        {
            case 0:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
            case 1:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Center;
            case 2:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Right;
            case 3:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Justified;
            case 4:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.JustifiedLow;
            case 5:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Distributed;
            case 6:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.ThaiDistributed;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextAlignment.Left;
    }

    /// <summary>
    /// Builds a ChartContext. Only one child name is read, and it goes into the break's character
    /// properties. If that child never appears, the new ChartContext is returned with nothing read
    /// into it.
    /// </summary>
    private ChartContext ReadBreak()
    {
        ChartContext lineBreak = new ChartContext();
        string name;
        while (nkj.MoveToNamedElement(PdfNamedAction.b("", 9)))
        {
            name = nkj.LocalName;
            // A null name and any name other than the expected one both take the nkn branch.
            if (name == null || name != PdfNamedAction.b("", 9))
            {
                nkn();
            }
            else
            {
                ReadCharacterProperties(lineBreak.__n4e07408562bedb8b60ce05c1());
            }
        }
        return lineBreak;
    }
}
