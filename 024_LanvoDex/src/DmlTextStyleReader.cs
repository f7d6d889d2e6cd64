/*
 * Reads a text body from an ActionSource into a TextContent by walking elements and their
 * attributes in nested passes. ParseRuns checks the root name and dispatches each child,
 * ApplyRunStyle fills the body's paragraphs, options and levels, and ParseShape builds each
 * paragraph from breaks, fields, runs and placeholders. Paragraph-level and run-level properties
 * are read by the two ReadProperties methods, which walk attributes first and then child elements;
 * small Read* helpers turn attribute strings into enum values and fall back to a fixed default on
 * null or unknown input. Fill, line, effect, form-action and hyperlink parts go to helper readers
 * held in lazily created properties. Name-to-index tables are built on first use and stored on
 * KeywordTable, so later calls and other instances reuse them.
 */
using System;
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

/// <summary>
/// Every read method works on the shared Reader rather than a cursor of its own, so a nested call
/// consumes the element it was dispatched on before its caller's loop moves to the next sibling.
/// </summary>
internal class DmlTextStyleReader : ActionBase4, ITextSink
{
    /// <summary>
    /// Backing field for Layout, created on first get; used only to read each effect inside a run's
    /// effect container.
    /// </summary>
    private EffectReader layout;

    /// <summary>
    /// Backing field for Metrics, created on first get; reads the fill for any of six run child
    /// elements.
    /// </summary>
    private MetricsProvider metrics;

    /// <summary>
    /// Backing field for Spacing, created on first get; builds the run's line style through
    /// CreateStyle.
    /// </summary>
    private IStyleBuilder spacing;

    /// <summary>
    /// Holds the TextContent built by the latest ParseRuns call that passed the root check; each
    /// such call replaces it with a new instance.
    /// </summary>
    private TextContent content;

    /// <summary>
    /// Backing field for Target; may be set from outside, and if still null a default ActionReader2
    /// is created on first get.
    /// </summary>
    private FormActionReader target;

    /// <summary>
    /// Backing field for Sink; may be set from outside, and if still null a default SinkImpl is
    /// created on first get.
    /// </summary>
    private SinkWriter sink;

    /// <summary>
    /// Only forwards the context to the base; no helper reader is created here, each one waits for
    /// its first property access.
    /// </summary>
    public DmlTextStyleReader(ReaderContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Creates an ActionReader2 from GetContext() on the first get and returns the same one
    /// afterwards. Assigning null makes the next get create a fresh default, so a caller can swap
    /// in its own reader before parsing.
    /// </summary>
    public FormActionReader Target
    {
        get
        {
            if (target == null)
            {
                target = new ActionReader2(GetContext());
            }
            return target;
        }
        set
        {
            target = value;
        }
    }

    /// <summary>
    /// Created once from GetContext() on first get; there is no setter, so the instance stays fixed
    /// for the life of this reader.
    /// </summary>
    public MetricsProvider Metrics
    {
        get
        {
            if (metrics == null)
            {
                metrics = new DefaultStyleProvider(GetContext());
            }
            return metrics;
        }
    }

    /// <summary>
    /// Created once from GetContext() on first get and kept; there is no setter to replace it.
    /// </summary>
    public IStyleBuilder Spacing
    {
        get
        {
            if (spacing == null)
            {
                spacing = new LineStyleBuilder(GetContext());
            }
            return spacing;
        }
    }

    /// <summary>
    /// Created once from GetContext() on first get and kept; it is used only for the effects inside
    /// a run's effect container.
    /// </summary>
    public EffectReader Layout
    {
        get
        {
            if (layout == null)
            {
                layout = new ActionReader3(GetContext());
            }
            return layout;
        }
    }

    /// <summary>
    /// Same lazy pattern as Target: a SinkImpl is made on first get unless a value was assigned,
    /// and assigning null brings the default back on the next get.
    /// </summary>
    public SinkWriter Sink
    {
        get
        {
            if (sink == null)
            {
                sink = new SinkImpl(GetContext());
            }
            return sink;
        }
        set
        {
            sink = value;
        }
    }

    /// <summary>
    /// Returns null without reading any child when the root's local name does not match; otherwise
    /// returns a new TextContent, which stays empty if the root has no recognized children.
    /// </summary>
    public TextContent ParseRuns(ActionSource source)
    {
        // The same key is passed to every name lookup in this method.
        int key = 10;
        Begin(source);
        // The root check happens after Begin, so a rejected source has still been passed to Begin.
        if (source.LocalName() != PdfNamedAction.b("", key))
        {
            return null;
        }
        // Created only after the root check passes, so a rejected call leaves the previous content
        // in the field.
        content = new TextContent();
        // Each iteration handles one child of the root, and the loop ends when ReadToChild returns
        // false.
        while (source.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = source.LocalName();
            // Children with no local name are skipped instead of being compared.
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // ApplyRunStyle is handed Reader rather than source, the body to fill and the
                // element name that bounds its own child loop.
                ApplyRunStyle(Reader, content.Body(), PdfNamedAction.b("", key));
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // A matching child only switches the content on; nothing inside it is read here.
                content.SetEnabled(true);
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Each matching child adds one form action, so repeated children accumulate in
                // document order.
                content.AddAction(Target.ReadFormAction(Reader));
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return content;
    }

    /// <summary>
    /// Walks the children of the element named elementName and routes each into body: paragraphs
    /// are appended in document order, while options and levels are filled in place.
    /// </summary>
    internal void ApplyRunStyle(ActionSource source, Document2 body, string elementName)
    {
        int key = 7;
        Begin(source);
        while (Reader.ReadToChild(elementName))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // One paragraph is added per matching child, in the order the children appear.
                body.AddParagraph(ParseShape(Reader));
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Options are filled in place, so if this child occurs twice the later attributes
                // are written over the earlier ones.
                ApplyTextProperties(Reader, body.Options());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // List levels are filled in place on the body's Levels object.
                ApplyBodyProperties(Reader, body.Levels());
            }
            else
            {
                SkipUnknownElement();
            }
        }
    }

    /// <summary>
    /// Fills options from the element's attributes and then walks its children. Every recognized
    /// child is skipped whole, so only attributes change options.
    /// </summary>
    internal void ApplyTextProperties(ActionSource source, ChartOptionSet options)
    {
        int key = 16;
        Begin(source);
        // Attributes are handled before any child, one per iteration, until none are left.
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownAttribute();
                continue;
            }
            // The 19-entry table is built only when the first attribute reaches this check, then
            // stored on KeywordTable for every later call. Dictionary.Add throws ArgumentException
            // if two names come out equal, and each value is its insertion position, so the switch
            // below must keep the same order.
            if (KeywordTable.BodyAttributeKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                dictionary.Add(PdfNamedAction.b("", key), 10);
                dictionary.Add(PdfNamedAction.b("", key), 11);
                dictionary.Add(PdfNamedAction.b("", key), 12);
                dictionary.Add(PdfNamedAction.b("", key), 13);
                dictionary.Add(PdfNamedAction.b("", key), 14);
                dictionary.Add(PdfNamedAction.b("", key), 15);
                dictionary.Add(PdfNamedAction.b("", key), 16);
                dictionary.Add(PdfNamedAction.b("", key), 17);
                dictionary.Add(PdfNamedAction.b("", key), 18);
                KeywordTable.BodyAttributeKeys = dictionary;
            }
            int index;
            // Attributes not found in the table are skipped rather than rejected.
            if (!KeywordTable.BodyAttributeKeys.TryGetValue(name, out index))
            {
                SkipUnknownAttribute();
                continue;
            }
            switch (index)
            {
            case 0:
                options.SetAnchor(ReadAnchoring());
                break;
            case 1:
                options.SetAnchorCenter(Reader.ReadBoolean());
                break;
            case 2:
                // The four margins are set one at a time, so a missing attribute leaves that side
                // of Margins() untouched.
                options.Margins().SetLeft(Reader.ReadInt32());
                break;
            case 3:
                options.Margins().SetTop(Reader.ReadInt32());
                break;
            case 4:
                options.Margins().SetRight(Reader.ReadInt32());
                break;
            case 5:
                options.Margins().SetBottom(Reader.ReadInt32());
                break;
            case 6:
                options.SetUpright(Reader.ReadBoolean());
                break;
            case 7:
                options.SetForceAntiAlias(Reader.ReadBoolean());
                break;
            case 8:
                // The rotation is read as a number and wrapped in an Angle without any conversion
                // here.
                options.SetRotation(new Angle(Reader.ReadNumber()));
                break;
            case 9:
                options.SetColumnCount(Reader.ReadInt32());
                break;
            case 10:
                // A true value maps to RightToLeft and false to LeftToRight.
                options.SetColumnOrder(Reader.ReadBoolean() ? DmlTextColumnOrder.RightToLeft : DmlTextColumnOrder.LeftToRight);
                break;
            case 11:
                options.SetColumnSpacing(Reader.ReadInt32());
                break;
            case 12:
                options.SetFromWordArt(Reader.ReadBoolean());
                break;
            case 13:
                options.SetCompatibleLineSpacing(Reader.ReadBoolean());
                break;
            case 14:
                options.SetHorizontalOverflow(ReadHorizontalOverflow());
                break;
            case 15:
                options.SetFirstLastParagraphSpacing(Reader.ReadBoolean());
                break;
            case 16:
                options.SetVerticalType(ReadVerticalType());
                break;
            case 17:
                options.SetVerticalOverflow(ReadVerticalOverflow());
                break;
            case 18:
                options.SetWrapping(ReadWrapping());
                break;
            default:
                SkipUnknownAttribute();
                break;
            }
        }
        // Children are walked only after all attributes; each of the eight known names is skipped
        // whole, and unknown ones go through SkipUnknownElement.
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // Built once on first need and shared through KeywordTable, like the attribute table
            // above.
            if (KeywordTable.BodyChildKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(8);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                KeywordTable.BodyChildKeys = dictionary;
            }
            int index;
            if (!KeywordTable.BodyChildKeys.TryGetValue(name, out index))
            {
                SkipUnknownElement();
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
                SkipElement();
                break;
            default:
                SkipUnknownElement();
                break;
            }
        }
    }

    /// <summary>
    /// Null, an unmatched value and the second keyword all give Square; only the first keyword
    /// gives None.
    /// </summary>
    private DmlTextWrappingType ReadWrapping()
    {
        int key = 13;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextWrappingType.Square;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextWrappingType.None;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextWrappingType.Square;
        }
        return DmlTextWrappingType.Square;
    }

    /// <summary>
    /// Null and unknown values give Overflow; the second and third keywords select Clip and
    /// Ellipsis, and the first also gives Overflow.
    /// </summary>
    private DmlTextVerticalOverflowType ReadVerticalOverflow()
    {
        int key = 17;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextVerticalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextVerticalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextVerticalOverflowType.Clip;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextVerticalOverflowType.Ellipsis;
        }
        return DmlTextVerticalOverflowType.Overflow;
    }

    /// <summary>
    /// Maps one of seven keywords through a lazily built table; null and unknown values fall back
    /// to Horizontal.
    /// </summary>
    private DmlTextVerticalType ReadVerticalType()
    {
        int key = 5;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextVerticalType.Horizontal;
        }
        // Built on the first non-null value and stored on KeywordTable for all later calls and
        // instances.
        if (KeywordTable.VerticalTypeKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.b("", key), 0);
            dictionary.Add(PdfNamedAction.b("", key), 1);
            dictionary.Add(PdfNamedAction.b("", key), 2);
            dictionary.Add(PdfNamedAction.b("", key), 3);
            dictionary.Add(PdfNamedAction.b("", key), 4);
            dictionary.Add(PdfNamedAction.b("", key), 5);
            dictionary.Add(PdfNamedAction.b("", key), 6);
            KeywordTable.VerticalTypeKeys = dictionary;
        }
        int index;
        if (!KeywordTable.VerticalTypeKeys.TryGetValue(value, out index))
        {
            return DmlTextVerticalType.Horizontal;
        }
        // The switch follows insertion order in the table: index 2 gives Vertical270 and index 6
        // gives WordArtVerticalRightToLeft.
        switch (index)
        {
        case 0:
            return DmlTextVerticalType.Horizontal;
        case 1:
            return DmlTextVerticalType.Vertical;
        case 2:
            return DmlTextVerticalType.Vertical270;
        case 3:
            return DmlTextVerticalType.WordArtVertical;
        case 4:
            return DmlTextVerticalType.EastAsianVertical;
        case 5:
            return DmlTextVerticalType.MongolianVertical;
        case 6:
            return DmlTextVerticalType.WordArtVerticalRightToLeft;
        default:
            return DmlTextVerticalType.Horizontal;
        }
    }

    /// <summary>
    /// Null and unknown values give Overflow; only the second keyword gives Clip.
    /// </summary>
    private DmlTextHorizontalOverflowType ReadHorizontalOverflow()
    {
        int key = 6;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextHorizontalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextHorizontalOverflowType.Overflow;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextHorizontalOverflowType.Clip;
        }
        return DmlTextHorizontalOverflowType.Overflow;
    }

    /// <summary>
    /// Five keywords are checked in turn and map to Top, Center, Bottom, Justified and Distributed;
    /// anything else, null included, yields Top.
    /// </summary>
    private DmlTextAnchoringType ReadAnchoring()
    {
        int key = 14;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextAnchoringType.Top;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextAnchoringType.Top;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextAnchoringType.Center;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextAnchoringType.Bottom;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextAnchoringType.Justified;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextAnchoringType.Distributed;
        }
        return DmlTextAnchoringType.Top;
    }

    /// <summary>
    /// Reads up to ten level entries into levels, each through ReadProperties on the matching level
    /// object.
    /// </summary>
    internal void ApplyBodyProperties(ActionSource source, BodyProperties levels)
    {
        int key = 11;
        Begin(source);
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            // Unnamed and unknown children go to Reader.Skip directly rather than
            // SkipUnknownElement.
            if (name == null)
            {
                Reader.Skip();
                continue;
            }
            // Ten names, built once and kept on KeywordTable; each value is the name's insertion
            // position.
            if (KeywordTable.ListStyleKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(10);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                KeywordTable.ListStyleKeys = dictionary;
            }
            int index;
            if (!KeywordTable.ListStyleKeys.TryGetValue(name, out index))
            {
                Reader.Skip();
                continue;
            }
            // Indices do not follow level numbers: index 0 fills Level9, 1 Level6, 5 Level3, 8
            // DefaultLevel and 9 Level1, so the table order and this switch must be changed
            // together.
            switch (index)
            {
            case 0:
                ReadProperties(levels.Level9());
                break;
            case 1:
                ReadProperties(levels.Level6());
                break;
            case 2:
                ReadProperties(levels.Level8());
                break;
            case 3:
                ReadProperties(levels.Level7());
                break;
            case 4:
                ReadProperties(levels.Level5());
                break;
            case 5:
                ReadProperties(levels.Level3());
                break;
            case 6:
                ReadProperties(levels.Level4());
                break;
            case 7:
                ReadProperties(levels.Level2());
                break;
            case 8:
                ReadProperties(levels.DefaultLevel());
                break;
            case 9:
                ReadProperties(levels.Level1());
                break;
            default:
                Reader.Skip();
                break;
            }
        }
    }

    /// <summary>
    /// Builds one paragraph from the current element, adding a command for each break, field, run
    /// or placeholder child in document order.
    /// </summary>
    internal ElementContainer ParseShape(ActionSource source)
    {
        int key = 12;
        Begin(source);
        // A new container per call; its commands appear in the same order as the child elements.
        ElementContainer paragraph = new ElementContainer();
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // Six names, built once and shared through KeywordTable; the switch indices below
            // depend on their insertion order.
            if (KeywordTable.ParagraphKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(6);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                KeywordTable.ParagraphKeys = dictionary;
            }
            int index;
            if (!KeywordTable.ParagraphKeys.TryGetValue(name, out index))
            {
                SkipUnknownElement();
                continue;
            }
            switch (index)
            {
            case 0:
                paragraph.AddCommand(ReadBreak());
                break;
            case 1:
                paragraph.AddCommand(ReadField());
                break;
            case 2:
                paragraph.AddCommand(ReadTextRun());
                break;
            case 3:
                paragraph.AddCommand(ReadPlaceholder());
                break;
            case 4:
                // These properties are read into the container's StyleSheet instead of becoming a
                // command.
                ReadProperties(paragraph.StyleSheet);
                break;
            case 5:
                // This child is consumed whole and leaves no trace in the paragraph.
                SkipElement();
                break;
            default:
                SkipUnknownElement();
                break;
            }
        }
        return paragraph;
    }

    /// <summary>
    /// Consumes the element without reading any of it, so the returned run always carries only its
    /// default contents.
    /// </summary>
    private PlaceholderRun ReadPlaceholder()
    {
        PlaceholderRun result = new PlaceholderRun();
        SkipElement();
        return result;
    }

    /// <summary>
    /// Builds one run from its children: text children are joined and one child fills the run's
    /// properties.
    /// </summary>
    private TextRun ReadTextRun()
    {
        int key = 13;
        TextRun result = new TextRun();
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Text is appended, not replaced: chunks "Hel" then "lo" end as "Hello". If
                // GetText starts out null, C# concatenation treats it as empty.
                result.SetText(result.GetText() + Reader.ReadText());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                ReadProperties(result.RunProperties());
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return result;
    }

    /// <summary>
    /// Fills run properties from the current element: every attribute first, then child elements
    /// until the element named at entry is left.
    /// </summary>
    private void ReadProperties(RunProperties properties)
    {
        int key = 7;
        // Captured before the attribute loop because LocalName is used below to report each
        // attribute's name, and the child loop needs the element's own name.
        string elementName = Reader.LocalName();
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownAttribute();
                continue;
            }
            // Nineteen attribute names, built once and kept on KeywordTable; the switch below
            // follows their insertion order.
            if (KeywordTable.RunAttributeKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(19);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                dictionary.Add(PdfNamedAction.b("", key), 10);
                dictionary.Add(PdfNamedAction.b("", key), 11);
                dictionary.Add(PdfNamedAction.b("", key), 12);
                dictionary.Add(PdfNamedAction.b("", key), 13);
                dictionary.Add(PdfNamedAction.b("", key), 14);
                dictionary.Add(PdfNamedAction.b("", key), 15);
                dictionary.Add(PdfNamedAction.b("", key), 16);
                dictionary.Add(PdfNamedAction.b("", key), 17);
                dictionary.Add(PdfNamedAction.b("", key), 18);
                KeywordTable.RunAttributeKeys = dictionary;
            }
            int index;
            if (!KeywordTable.RunAttributeKeys.TryGetValue(name, out index))
            {
                SkipUnknownAttribute();
                continue;
            }
            switch (index)
            {
            case 0:
                properties.SetLanguage(Reader.ReadValue());
                break;
            case 1:
                properties.SetKumimoji(Reader.ReadBoolean());
                break;
            case 2:
                // Spacing is read as a number and wrapped in ScaleValue, while kerning, size and
                // baseline each wrap an Int32 in Percentage2.
                properties.SetSpacing(new ScaleValue(Reader.ReadNumber()));
                break;
            case 3:
                properties.SetAlternateLanguage(Reader.ReadValue());
                break;
            case 4:
                properties.SetCapitalization(ReadCapitalization());
                break;
            case 5:
                properties.SetBold(Reader.ReadBoolean());
                break;
            case 6:
                properties.SetItalic(Reader.ReadBoolean());
                break;
            case 7:
                properties.SetNormalizeHeight(Reader.ReadBoolean());
                break;
            case 8:
                properties.SetKerning(new Percentage2(Reader.ReadInt32()));
                break;
            case 9:
                properties.SetNoProof(Reader.ReadBoolean());
                break;
            case 10:
                properties.SetBookmark(Reader.ReadValue());
                break;
            case 11:
                properties.SetDirty(Reader.ReadBoolean());
                break;
            case 12:
                properties.SetSpellingError(Reader.ReadBoolean());
                break;
            case 13:
                properties.SetSmartTagClean(Reader.ReadBoolean());
                break;
            case 14:
                properties.SetSmartTagId(Reader.ReadInt32());
                break;
            case 15:
                properties.SetSize(new Percentage2(Reader.ReadInt32()));
                break;
            case 16:
                properties.SetStrike(ReadStrike());
                break;
            case 17:
                properties.SetBaseline(new Percentage2(Reader.ReadInt32()));
                break;
            case 18:
                properties.SetUnderline(ReadUnderline());
                break;
            default:
                SkipUnknownAttribute();
                break;
            }
        }
        while (Reader.ReadToChild(elementName))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // Twenty-two child names, built once and shared through KeywordTable.
            if (KeywordTable.RunChildKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(22);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                dictionary.Add(PdfNamedAction.b("", key), 10);
                dictionary.Add(PdfNamedAction.b("", key), 11);
                dictionary.Add(PdfNamedAction.b("", key), 12);
                dictionary.Add(PdfNamedAction.b("", key), 13);
                dictionary.Add(PdfNamedAction.b("", key), 14);
                dictionary.Add(PdfNamedAction.b("", key), 15);
                dictionary.Add(PdfNamedAction.b("", key), 16);
                dictionary.Add(PdfNamedAction.b("", key), 17);
                dictionary.Add(PdfNamedAction.b("", key), 18);
                dictionary.Add(PdfNamedAction.b("", key), 19);
                dictionary.Add(PdfNamedAction.b("", key), 20);
                dictionary.Add(PdfNamedAction.b("", key), 21);
                KeywordTable.RunChildKeys = dictionary;
            }
            int index;
            if (!KeywordTable.RunChildKeys.TryGetValue(name, out index))
            {
                SkipUnknownElement();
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
                // Six different child names all go to the same fill reader, and each occurrence
                // calls SetFill again.
                properties.SetFill(Metrics.ReadFill(Reader));
                break;
            case 6:
                properties.SetLine(Spacing.CreateStyle(Reader));
                break;
            case 7:
                // Each child of this container becomes one effect, appended in document order.
                while (Reader.ReadToChild(PdfNamedAction.b("", key)))
                {
                    properties.AddEffect(Layout.ReadEffect(Reader));
                }
                break;
            case 8:
                // ReadFontAttributes returns the object it was given, so the cast back to the
                // concrete type matches the instance created here; the same holds for the three
                // font cases below.
                properties.SetLatinFont((ColorValue4)ReadFontAttributes(new ColorValue4()));
                break;
            case 9:
                properties.SetEastAsianFont((ColorScheme)ReadFontAttributes(new ColorScheme()));
                break;
            case 10:
                properties.SetComplexScriptFont((ScriptFont)ReadFontAttributes(new ScriptFont()));
                break;
            case 11:
                properties.SetSymbolFont((FormatSettings)ReadFontAttributes(new FormatSettings()));
                break;
            case 12:
                // The run's hyperlink object is handed to Sink together with the current node.
                Sink.Write(properties.Hyperlink(), CurrentNode());
                break;
            case 13:
            case 14:
            case 15:
            case 16:
            case 17:
            case 18:
            case 19:
            case 20:
            case 21:
                // Nine recognized children are consumed whole without being read.
                SkipElement();
                break;
            default:
                SkipUnknownElement();
                break;
            }
        }
    }

    /// <summary>
    /// Maps eighteen keywords through a lazily built table; null and unknown values give None.
    /// </summary>
    private DmlTextUnderlineType ReadUnderline()
    {
        int key = 16;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextUnderlineType.None;
        }
        if (KeywordTable.UnderlineKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(18);
            dictionary.Add(PdfNamedAction.b("", key), 0);
            dictionary.Add(PdfNamedAction.b("", key), 1);
            dictionary.Add(PdfNamedAction.b("", key), 2);
            dictionary.Add(PdfNamedAction.b("", key), 3);
            dictionary.Add(PdfNamedAction.b("", key), 4);
            dictionary.Add(PdfNamedAction.b("", key), 5);
            dictionary.Add(PdfNamedAction.b("", key), 6);
            dictionary.Add(PdfNamedAction.b("", key), 7);
            dictionary.Add(PdfNamedAction.b("", key), 8);
            dictionary.Add(PdfNamedAction.b("", key), 9);
            dictionary.Add(PdfNamedAction.b("", key), 10);
            dictionary.Add(PdfNamedAction.b("", key), 11);
            dictionary.Add(PdfNamedAction.b("", key), 12);
            dictionary.Add(PdfNamedAction.b("", key), 13);
            dictionary.Add(PdfNamedAction.b("", key), 14);
            dictionary.Add(PdfNamedAction.b("", key), 15);
            dictionary.Add(PdfNamedAction.b("", key), 16);
            dictionary.Add(PdfNamedAction.b("", key), 17);
            KeywordTable.UnderlineKeys = dictionary;
        }
        int index;
        if (!KeywordTable.UnderlineKeys.TryGetValue(value, out index))
        {
            return DmlTextUnderlineType.None;
        }
        // The switch follows insertion order in the table: index 1 gives Words and index 17 gives
        // DoubleWavy.
        switch (index)
        {
        case 0:
            return DmlTextUnderlineType.None;
        case 1:
            return DmlTextUnderlineType.Words;
        case 2:
            return DmlTextUnderlineType.Single;
        case 3:
            return DmlTextUnderlineType.Double;
        case 4:
            return DmlTextUnderlineType.Heavy;
        case 5:
            return DmlTextUnderlineType.Dotted;
        case 6:
            return DmlTextUnderlineType.HeavyDotted;
        case 7:
            return DmlTextUnderlineType.Dashed;
        case 8:
            return DmlTextUnderlineType.HeavyDashed;
        case 9:
            return DmlTextUnderlineType.LongDashed;
        case 10:
            return DmlTextUnderlineType.HeavyLongDashed;
        case 11:
            return DmlTextUnderlineType.DotDash;
        case 12:
            return DmlTextUnderlineType.HeavyDotDash;
        case 13:
            return DmlTextUnderlineType.DotDotDash;
        case 14:
            return DmlTextUnderlineType.HeavyDotDotDash;
        case 15:
            return DmlTextUnderlineType.Wavy;
        case 16:
            return DmlTextUnderlineType.HeavyWavy;
        case 17:
            return DmlTextUnderlineType.DoubleWavy;
        default:
            return DmlTextUnderlineType.None;
        }
    }

    /// <summary>
    /// Reads pitch family and charset as Int32 and typeface and panose as strings into the given
    /// font, then returns that same object so the caller can cast it back.
    /// </summary>
    private EffectList ReadFontAttributes(EffectList font)
    {
        int key = 19;
        // Only attributes are read; the font element's children are left for the caller's loop.
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                font.SetPitchFamily(Reader.ReadInt32());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                font.SetTypeface(Reader.ReadValue());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                font.SetCharset(Reader.ReadInt32());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                font.SetPanose(Reader.ReadValue());
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return font;
    }

    /// <summary>
    /// Null and unknown values give No; the second and third keywords select Single and Double.
    /// </summary>
    private DmlTextStrike ReadStrike()
    {
        int key = 5;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextStrike.No;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextStrike.No;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextStrike.Single;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlTextStrike.Double;
        }
        return DmlTextStrike.No;
    }

    /// <summary>
    /// Null and unknown values give None; the second and third keywords select Small and All.
    /// </summary>
    private DmlCapitalization ReadCapitalization()
    {
        int key = 1;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlCapitalization.None;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlCapitalization.None;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlCapitalization.Small;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlCapitalization.All;
        }
        return DmlCapitalization.None;
    }

    /// <summary>
    /// Builds a field from its id and type attributes and then its children: run properties,
    /// paragraph properties and text.
    /// </summary>
    private FontColor ReadField()
    {
        int key = 0;
        FontColor field = new FontColor();
        // A missing id falls back to Guid.Empty and a missing type to string.Empty; both are read
        // before any child.
        field.SetId(Reader.GetAttribute(PdfNamedAction.b("", key), Guid.Empty));
        field.SetFieldType(Reader.GetAttribute(PdfNamedAction.b("", key), string.Empty));
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Run-level and paragraph-level properties are read into separate objects on the
                // field.
                ReadProperties(field.RunProperties());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                ReadProperties(field.ParagraphProperties());
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // Text children are appended to the field's existing text, so several chunks join
                // in order.
                field.SetText(field.GetText() + Reader.ReadText());
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return field;
    }

    /// <summary>
    /// Fills paragraph properties from the current element: all attributes first, then children
    /// until the element named at entry is left.
    /// </summary>
    private void ReadProperties(CellStyle properties)
    {
        int key = 10;
        // Captured before the attribute loop, since LocalName reports attribute names inside it.
        string elementName = Reader.LocalName();
        while (Reader.MoveToNextAttribute())
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownAttribute();
                continue;
            }
            // Eleven attribute names, built once and stored on KeywordTable.
            if (KeywordTable.ParagraphAttributeKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(11);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                dictionary.Add(PdfNamedAction.b("", key), 10);
                KeywordTable.ParagraphAttributeKeys = dictionary;
            }
            int index;
            if (!KeywordTable.ParagraphAttributeKeys.TryGetValue(name, out index))
            {
                SkipUnknownAttribute();
                continue;
            }
            switch (index)
            {
            case 0:
                properties.SetAlignment(ReadAlignment());
                break;
            case 1:
                properties.SetDefaultTabSize(Reader.ReadInt32());
                break;
            case 2:
                properties.SetHangingPunctuation(Reader.ReadBoolean());
                break;
            case 3:
                properties.SetEastAsianLineBreak(Reader.ReadBoolean());
                break;
            case 4:
                properties.SetFontAlignment(ReadFontAlignment());
                break;
            case 5:
                // The level is taken as a plain Int32 with no range check here.
                properties.SetLevel(Reader.ReadInt32());
                break;
            case 6:
                properties.SetRightToLeft(Reader.ReadBoolean());
                break;
            case 7:
                properties.SetLeftMargin(Reader.ReadInt32());
                break;
            case 8:
                properties.SetRightMargin(Reader.ReadInt32());
                break;
            case 9:
                properties.SetIndent(Reader.ReadInt32());
                break;
            case 10:
                properties.SetLatinLineBreak(Reader.ReadBoolean());
                break;
            default:
                SkipUnknownAttribute();
                break;
            }
        }
        // Index 0 reads the default run properties, 1 to 3 read line spacing, space before and
        // space after, and 4 to 16 are consumed whole.
        while (Reader.ReadToChild(elementName))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownAttribute();
                continue;
            }
            // Seventeen child names, built once and shared through KeywordTable.
            if (KeywordTable.ParagraphChildKeys == null)
            {
                Dictionary<string, int> dictionary = new Dictionary<string, int>(17);
                dictionary.Add(PdfNamedAction.b("", key), 0);
                dictionary.Add(PdfNamedAction.b("", key), 1);
                dictionary.Add(PdfNamedAction.b("", key), 2);
                dictionary.Add(PdfNamedAction.b("", key), 3);
                dictionary.Add(PdfNamedAction.b("", key), 4);
                dictionary.Add(PdfNamedAction.b("", key), 5);
                dictionary.Add(PdfNamedAction.b("", key), 6);
                dictionary.Add(PdfNamedAction.b("", key), 7);
                dictionary.Add(PdfNamedAction.b("", key), 8);
                dictionary.Add(PdfNamedAction.b("", key), 9);
                dictionary.Add(PdfNamedAction.b("", key), 10);
                dictionary.Add(PdfNamedAction.b("", key), 11);
                dictionary.Add(PdfNamedAction.b("", key), 12);
                dictionary.Add(PdfNamedAction.b("", key), 13);
                dictionary.Add(PdfNamedAction.b("", key), 14);
                dictionary.Add(PdfNamedAction.b("", key), 15);
                dictionary.Add(PdfNamedAction.b("", key), 16);
                KeywordTable.ParagraphChildKeys = dictionary;
            }
            int index;
            if (!KeywordTable.ParagraphChildKeys.TryGetValue(name, out index))
            {
                SkipUnknownAttribute();
                continue;
            }
            switch (index)
            {
            case 0:
                ReadProperties(properties.DefaultRunProperties());
                break;
            case 1:
                // ReadSpacing returns null when no recognized child is found, and that null is
                // passed to the setter as is.
                properties.SetLineSpacing(ReadSpacing());
                break;
            case 2:
                properties.SetSpaceBefore(ReadSpacing());
                break;
            case 3:
                properties.SetSpaceAfter(ReadSpacing());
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
                SkipElement();
                break;
            default:
                SkipUnknownAttribute();
                break;
            }
        }
    }

    /// <summary>
    /// Returns a value for the last recognized child of the spacing element, or null if none is
    /// recognized.
    /// </summary>
    private BulletStyle ReadSpacing()
    {
        int key = 1;
        BulletStyle result = null;
        string elementName = Reader.LocalName();
        // The element name was captured first, so the loop stops at the end of this spacing
        // element.
        while (Reader.ReadToChild(elementName))
        {
            string name = Reader.LocalName();
            if (name == null)
            {
                SkipUnknownElement();
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // A missing attribute gives 100000, so the result becomes new ScaleValue(100000).
                double value = Reader.GetAttribute(PdfNamedAction.b("", key), 100000d);
                PaintProvider paint = new PaintProvider();
                paint.Paint = new ScaleValue(value);
                // Each matching child overwrites result, so only the last one survives.
                result = paint;
            }
            else if (name == PdfNamedAction.b("", key))
            {
                // A missing attribute gives -1; that, zero and any negative value are ignored,
                // leaving result as it was.
                int points = Reader.GetAttribute(PdfNamedAction.b("", key), -1);
                if (points > 0)
                {
                    ParagraphStyle style = new ParagraphStyle();
                    style.SetValue(new Percentage2(points));
                    result = style;
                }
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return result;
    }

    /// <summary>
    /// Null and unknown values give Baseline, not Automatic; five keywords map in turn to
    /// Automatic, Top, Center, Bottom and Baseline.
    /// </summary>
    private DmlFontAlignment ReadFontAlignment()
    {
        int key = 4;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlFontAlignment.Baseline;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlFontAlignment.Automatic;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlFontAlignment.Top;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlFontAlignment.Center;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlFontAlignment.Bottom;
        }
        if (value == PdfNamedAction.b("", key))
        {
            return DmlFontAlignment.Baseline;
        }
        return DmlFontAlignment.Baseline;
    }

    /// <summary>
    /// Maps seven keywords through a lazily built table; null and unknown values give Left.
    /// </summary>
    private DmlTextAlignment ReadAlignment()
    {
        int key = 19;
        string value = Reader.ReadValue();
        if (value == null)
        {
            return DmlTextAlignment.Left;
        }
        if (KeywordTable.AlignmentKeys == null)
        {
            Dictionary<string, int> dictionary = new Dictionary<string, int>(7);
            dictionary.Add(PdfNamedAction.b("", key), 0);
            dictionary.Add(PdfNamedAction.b("", key), 1);
            dictionary.Add(PdfNamedAction.b("", key), 2);
            dictionary.Add(PdfNamedAction.b("", key), 3);
            dictionary.Add(PdfNamedAction.b("", key), 4);
            dictionary.Add(PdfNamedAction.b("", key), 5);
            dictionary.Add(PdfNamedAction.b("", key), 6);
            KeywordTable.AlignmentKeys = dictionary;
        }
        int index;
        if (!KeywordTable.AlignmentKeys.TryGetValue(value, out index))
        {
            return DmlTextAlignment.Left;
        }
        // The switch follows insertion order in the table: index 4 gives JustifiedLow and index 6
        // gives ThaiDistributed.
        switch (index)
        {
        case 0:
            return DmlTextAlignment.Left;
        case 1:
            return DmlTextAlignment.Center;
        case 2:
            return DmlTextAlignment.Right;
        case 3:
            return DmlTextAlignment.Justified;
        case 4:
            return DmlTextAlignment.JustifiedLow;
        case 5:
            return DmlTextAlignment.Distributed;
        case 6:
            return DmlTextAlignment.ThaiDistributed;
        default:
            return DmlTextAlignment.Left;
        }
    }

    /// <summary>
    /// Builds a break whose only content is its run properties.
    /// </summary>
    private DefaultPlayerOptions ReadBreak()
    {
        int key = 7;
        DefaultPlayerOptions result = new DefaultPlayerOptions();
        while (Reader.ReadToChild(PdfNamedAction.b("", key)))
        {
            string name = Reader.LocalName();
            // Every child with no name or a non-matching name is skipped; each matching one is
            // read into the same RunProperties object.
            if (name == null || name != PdfNamedAction.b("", key))
            {
                SkipUnknownElement();
            }
            else
            {
                ReadProperties(result.RunProperties());
            }
        }
        return result;
    }
}
