/*
 * Answers style queries for one element, or for one pseudo element of it, on top of the
 * declaration lookup inherited from StyleDeclarationBase. ComputeStyle works out the values that
 * depend on the parent element and stores them in fields: the inherited align-items, the colour
 * and the document state. The many typed getters each read one property through GetProperty,
 * passing a default property object, or wrap this style in a property-group object. Styles for
 * pseudo elements are built on demand by GetPseudoStyle, which extends this style's pseudo-element
 * chain and caches one result per pseudo-element type, including null results. ComputeStyle must
 * run before CurrentColor, CurrentAlignItems, Owner or ContentValue are read.
 */
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;
using System.Collections.Generic;
using System.Drawing;

internal class ComputedStyle : StyleDeclarationBase
{
    /// <summary>
    /// Only written by ComputeStyle, and only when align-self resolves to auto. Read back through
    /// CurrentAlignItems, which is a different value from AlignItemsValue, the declared align-items
    /// of this element itself.
    /// </summary>
    AlignItems alignItems;
    /// <summary>
    /// Colour resolved by ComputeStyle, with inheritance from the parent element already applied.
    /// Child elements read it through CurrentColor when their own colour is missing or set to
    /// inherit.
    /// </summary>
    Color color;
    /// <summary>
    /// Captured at the end of ComputeStyle and used by ContentValue and Owner, so both depend on
    /// ComputeStyle having run first.
    /// </summary>
    DocumentState documentState;
    /// <summary>
    /// Cache of pseudo-element styles keyed by type, filled by GetPseudoStyle. A null value is a
    /// real entry meaning no declaration targets that pseudo element, so the declaration set is not
    /// scanned again for it.
    /// </summary>
    Dictionary<PseudoElementType, ComputedStyle> pseudoElementStyles = new Dictionary<PseudoElementType, ComputedStyle>();

    /// <summary>
    /// Constructs an empty style-declaration.
    /// </summary>
    /// <param name="declarationSet">The declaration set.</param>
    internal ComputedStyle(CssDeclarationSet declarationSet) : this(declarationSet, (DeclarationCollection)null, (PseudoElementChain)null, new PairEnumerable())
    {

    }

    /// <summary>
    /// The shorter overloads all delegate to the four-argument constructor, filling absent
    /// arguments with a null declaration collection, a null pseudo-element chain and a new
    /// PairEnumerable forwarder.
    /// </summary>
    internal ComputedStyle(CssDeclarationSet declarationSet, DeclarationCollection declarations) : this(declarationSet, declarations, (PseudoElementChain)null, new PairEnumerable())
    {

    }

    internal ComputedStyle(CssDeclarationSet declarationSet, DeclarationCollection declarations, PairEnumerable forwarder) : this(declarationSet, declarations, (PseudoElementChain)null, forwarder)
    {

    }

    internal ComputedStyle(CssDeclarationSet declarationSet, DeclarationCollection declarations, PseudoElementChain pseudoElement) : this(declarationSet, declarations, pseudoElement, new PairEnumerable())
    {

    }

    internal ComputedStyle(CssDeclarationSet declarationSet, PseudoElementChain pseudoElement) : this(declarationSet, (DeclarationCollection)null, pseudoElement, new PairEnumerable())
    {

    }

    internal ComputedStyle(CssDeclarationSet declarationSet, PseudoElementChain pseudoElement, PairEnumerable forwarder) : this(declarationSet, (DeclarationCollection)null, pseudoElement, forwarder)
    {

    }

    /// <summary>
    /// Constructs a style with the specified declarations, pseudo-element and forwarder.
    /// </summary>
    /// <param name="declarationSet">The declaration set.</param>
    /// <param name="declarations">The declarations.</param>
    /// <param name="pseudoElement">The pseudo-element.</param>
    /// <param name="forwarder">The forwarder.</param>
    internal ComputedStyle(CssDeclarationSet declarationSet, DeclarationCollection declarations, PseudoElementChain pseudoElement, PairEnumerable forwarder)
        : base(declarationSet, declarations, pseudoElement, forwarder)
    {
        // A null chain means this is the element's own style, not a pseudo-element style. Only
        // then are ::before and ::after resolved eagerly. The styles GetPseudoStyle creates always
        // get a non-null chain, so building them never repeats this step and cannot recurse.
        if (PseudoElementChain.IsEqualTo(pseudoElement, null))
        {
            // The first BeforeStyle call builds and caches the style and the second call reads it
            // from pseudoElementStyles, so the declaration set is scanned once. GetPseudoStyle
            // gives every pseudo style a KeyValueCollection wrapping this style's forwarder, and
            // the cast expects GetForwarder to return that object so that MergeEntries can run on
            // it.
            if (BeforeStyle() != null)
                ((KeyValueCollection)BeforeStyle().GetForwarder()).MergeEntries();

            if (AfterStyle() != null)
                ((KeyValueCollection)AfterStyle().GetForwarder()).MergeEntries();
        }
    }

    /// <summary>
    /// Resolves the parent-dependent values for the node that context currently points at. It reads
    /// the parent's style through the style resolver, and uses the parent's CurrentColor, so a
    /// parent's ComputeStyle should run before its children's for inherited colours to come
    /// through.
    /// </summary>
    internal void ComputeStyle(ActionContext context)
    {
        // Only an auto align-self takes the parent's alignment. An explicit align-self leaves
        // alignItems unchanged here.
        if (GetProperty(PropertyType.AlignSelf, AlignSelfProperty.Default()).TypedValue().IsAuto())
        {
            // Only an element parent can supply a style. The root element, or a node whose parent
            // is not an element, takes the else branch.
            if (context.CurrentNode().ParentNode() != null && context.CurrentNode().ParentNode().GetNodeType() == NodeType.Element)
            {
                // Reads the parent's declared align-items through AlignItemsValue, which falls
                // back to AlignItemsProperty's default. It does not read the parent's own computed
                // alignItems field.
                ComputedStyle parentStyle = context.GetStyleResolver().GetStyle(context.GetDocumentState(), context.CurrentNode().ParentNode() as ElementNode2);
                alignItems = parentStyle.AlignItemsValue();
            }
            else
            {
                // With no element parent there is no align-items to take over, so auto becomes
                // Stretch.
                alignItems = AlignItems.Stretch;
            }
        }

        // FindProperty is checked against null on the next line, which covers an element that
        // declares no colour.
        ColorProperty colorProperty = FindProperty<ColorProperty>(PropertyType.Color);

        // Three cases, checked in order. A declared colour that is not inherit is used as it is. A
        // missing colour, or inherit, under an element parent takes the parent's resolved colour.
        // With no element parent, the ColorProperty default is used. So a chain of inherit values
        // passes the nearest explicit ancestor colour down, one level per ComputeStyle call.
        if (colorProperty != null && !colorProperty.TypedValue().Value().IsInherit())
        {
            color = colorProperty.TypedValue().GetValue();
        }
        else if (context.CurrentNode().ParentNode() != null && context.CurrentNode().ParentNode().GetNodeType() == NodeType.Element)
        {
            // CurrentColor returns the parent's stored colour field. That field holds the parent's
            // own resolved colour, not its declared value, which is what lets inheritance pass
            // through several levels.
            ComputedStyle parentStyle = context.GetStyleResolver().GetStyle(context.GetDocumentState(), context.CurrentNode().ParentNode() as ElementNode2);
            color = parentStyle.CurrentColor();
        }
        else
        {
            color = ColorProperty.Default().TypedValue().GetValue();
        }

        // Stored after colour and alignment. ContentValue passes this state to
        // ContentProperty.ForDocument, and Owner returns it.
        documentState = context.GetDocumentState();
    }

    /// <summary>
    /// Every pseudo-element accessor forwards to GetPseudoStyle with its type. The result is null
    /// when no declaration in the set targets that pseudo element under this style's chain, so
    /// callers must test for null. Results are cached after the first call.
    /// </summary>
    public ComputedStyle FirstLineStyle()
    {
        return GetPseudoStyle(PseudoElementType.FirstLine);
    }

    public ComputedStyle FirstLetterStyle()
    {
        return GetPseudoStyle(PseudoElementType.FirstLetter);
    }

    public ComputedStyle BeforeStyle()
    {
        return GetPseudoStyle(PseudoElementType.Before);
    }

    public ComputedStyle AfterStyle()
    {
        return GetPseudoStyle(PseudoElementType.After);
    }

    public ComputedStyle LinkStyle()
    {
        return GetPseudoStyle(PseudoElementType.Link);
    }

    public ComputedStyle TargetStyle()
    {
        return GetPseudoStyle(PseudoElementType.Target);
    }

    public ComputedStyle VisitedStyle()
    {
        return GetPseudoStyle(PseudoElementType.Visited);
    }

    public ComputedStyle ActiveStyle()
    {
        return GetPseudoStyle(PseudoElementType.Active);
    }

    public ComputedStyle DefaultStyle()
    {
        return GetPseudoStyle(PseudoElementType.Default);
    }

    public ComputedStyle SelectionStyle()
    {
        return GetPseudoStyle(PseudoElementType.Selection);
    }

    public ComputedStyle MarkerStyle()
    {
        return GetPseudoStyle(PseudoElementType.Marker);
    }

    /// <summary>
    /// Builds the pseudo-element chain that a matching declaration would carry, then scans the
    /// declaration set for one. If a declaration matches, it creates a ComputedStyle for that
    /// chain; if none does, it caches null. Either way the answer is cached per type, so each type
    /// is resolved at most once for this style.
    /// </summary>
    private ComputedStyle GetPseudoStyle(PseudoElementType type)
    {
        if (pseudoElementStyles.ContainsKey(type))
            return pseudoElementStyles[type];

        PseudoElementChain chain;

        // Nested pseudo elements extend the current chain. For a style whose chain is Before, a
        // Marker request clones the chain, links Marker after its tail and returns to the root,
        // giving Before then Marker. Linking onto the clone means LinkNext is not applied to the
        // chain object that GetPseudoElement returns. For an element's own style, the chain is
        // just the requested type.
        if (PseudoElementChain.IsNotEqualTo(GetPseudoElement(), null))
        {
            chain = GetPseudoElement().GetRoot().Clone().GetTail();
            chain = chain.LinkNext(new PseudoElementChain(type)).GetRoot();
        }
        else
        {
            chain = new PseudoElementChain(type);
        }

        // One declaration on the same chain is enough to show the pseudo element is styled. The
        // loop stops at the first match, and the new style finds its own declarations through the
        // shared declaration set.
        foreach (IStyleProperty property in GetDeclarationSet())
        {
            if (PseudoElementChain.IsNotEqualTo(property.GetPseudoElement(), null) && property.GetPseudoElement().SameChainAs(chain))
            {
                // The new style receives the tail of the chain, so its GetPseudoElement is the
                // newly linked element, and GetRoot from there reaches the whole chain. Its
                // forwarder is a new KeyValueCollection wrapping this style's forwarder, which is
                // the object the constructor later casts and merges.
                pseudoElementStyles.Add(type, new ComputedStyle(GetDeclarationSet(), chain.GetTail(), new KeyValueCollection(GetForwarder())));
                break;
            }
        }

        // No declaration matched, so null is cached. The last line then returns either the new
        // style or that null.
        if (!pseudoElementStyles.ContainsKey(type))
            pseudoElementStyles.Add(type, null);

        return pseudoElementStyles[type];
    }

    /// <summary>
    /// Grouped accessors such as Animation, Background and Border build a new wrapper around this
    /// style on every call. Nothing is cached, so callers holding one wrapper see this same style.
    /// </summary>
    public AnimationProperties Animation()
    {
        return new AnimationProperties(this);
    }

    /// <summary>
    /// The single-property getters all follow one pattern: the property type and a default property
    /// object go to GetProperty, then TypedValue is read. GetValue unwraps it where the result is a
    /// keyword enumeration, and GetLength or Value where it is a length or a list.
    /// </summary>
    public AlignContent AlignContentValue()
    {
        return GetProperty(PropertyType.AlignContent, AlignContentProperty.DefaultValue()).TypedValue().GetValue();
    }

    public AlignmentAdjustValue AlignmentAdjustValue()
    {
        return GetProperty(PropertyType.AlignmentAdjust, AlignmentAdjustProperty.DefaultValue()).TypedValue();
    }

    public AlignmentBaseline AlignmentBaselineValue()
    {
        return GetProperty(PropertyType.AlignmentBaseline, AlignmentBaselineProperty.Default()).TypedValue().GetValue();
    }

    public AlignItems AlignItemsValue()
    {
        return GetProperty(PropertyType.AlignItems, AlignItemsProperty.Default()).TypedValue().GetValue();
    }

    /// <summary>
    /// Returns the align-items value that ComputeStyle took over from the parent when align-self is
    /// auto. Before ComputeStyle runs, this is the field's default value.
    /// </summary>
    public AlignItems CurrentAlignItems()
    {
        return alignItems;
    }

    public AzimuthAngle AzimuthValue()
    {
        return GetProperty(PropertyType.Azimuth, AzimuthProperty.Default()).TypedValue();
    }

    public BackgroundProperties Background()
    {
        return new BackgroundProperties(this);
    }

    public ShiftValue BaselineShiftValue()
    {
        return GetProperty(PropertyType.BaselineShift, BaselineShiftProperty.Default()).TypedValue();
    }

    public BackfaceVisibility BackfaceVisibilityValue()
    {
        return GetProperty(PropertyType.BackfaceVisibility, BackfaceVisibilityProperty.Default()).TypedValue().GetValue();
    }

    public BorderProperties Border()
    {
        return new BorderProperties(this);
    }

    public BookmarkProperties Bookmark()
    {
        return new BookmarkProperties(this);
    }

    public OffsetValue BottomValue()
    {
        return GetProperty(PropertyType.Bottom, BottomProperty.Default()).TypedValue();
    }

    public CaptionSide CaptionSideValue()
    {
        return GetProperty(PropertyType.CaptionSide, CaptionSideProperty.Default()).TypedValue().GetValue();
    }

    public ClearType ClearValue()
    {
        return GetProperty(PropertyType.Clear, ClearProperty.Default()).TypedValue().GetValue();
    }

    public ClipShape ClipValue()
    {
        return GetProperty(PropertyType.Clip, ClipProperty.Default()).TypedValue();
    }

    public CropRegion CropValue()
    {
        return GetProperty(PropertyType.Crop, CropProperty.Default()).TypedValue();
    }

    /// <summary>
    /// Resolves the colour declared on this style, with ColorValue given this style as context, and
    /// is not taken from the inherited colour field. Code that needs the inherited colour uses
    /// CurrentColor.
    /// </summary>
    public Color ColorValue()
    {
        return new ColorValue(GetProperty(PropertyType.Color, ColorProperty.Default()).TypedValue().Value(), this).ToColor();
    }

    public ColumnProperties Columns()
    {
        return new ColumnProperties(this);
    }

    /// <summary>
    /// The default content list depends on the documentState stored by ComputeStyle. AttachStyle is
    /// called on each returned list, binding it to this style before it reaches the caller.
    /// </summary>
    public ContentList ContentValue()
    {
        ContentList content = GetProperty(PropertyType.Content, ContentProperty.ForDocument(documentState)).TypedValue();
        content.AttachStyle(this);
        return content;
    }

    /// <summary>
    /// Returns the document state captured by the last ComputeStyle call.
    /// </summary>
    public DocumentState Owner()
    {
        return documentState;
    }

    public BackgroundImageValue CueAfterValue()
    {
        return GetProperty(PropertyType.CueAfter, CueAfterProperty.Default()).TypedValue();
    }

    public BackgroundImageValue CueBeforeValue()
    {
        return GetProperty(PropertyType.CueBefore, CueBeforeProperty.Default()).TypedValue();
    }

    public CursorSpec CursorValue()
    {
        return GetProperty(PropertyType.Cursor, CursorProperty.DefaultValue()).TypedValue();
    }

    public ShadowSet BoxShadowValue()
    {
        return GetProperty(PropertyType.BoxShadow, BoxShadowProperty.Default()).TypedValue();
    }

    public BoxSizing BoxSizingValue()
    {
        return GetProperty(PropertyType.BoxSizing, BoxSizingProperty.Default()).TypedValue().GetValue();
    }

    public Break BreakAfterValue()
    {
        return GetProperty(PropertyType.BreakAfter, BreakAfterProperty.Default()).TypedValue().GetValue();
    }

    public Break BreakBeforeValue()
    {
        return GetProperty(PropertyType.BreakBefore, BreakBeforeProperty.Default()).TypedValue().GetValue();
    }

    public Break BreakInsideValue()
    {
        return GetProperty(PropertyType.BreakInside, BreakInsideProperty.Default()).TypedValue().GetValue();
    }

    public Direction DirectionValue()
    {
        // Also read by TextAlignValue to pick the default text alignment.
        return GetProperty(PropertyType.Direction, DirectionProperty.CreateDefault()).TypedValue().GetValue();
    }

    public DisplayProperty DisplayValue()
    {
        return GetProperty(PropertyType.Display, DisplayTypeProperty.Default()).TypedValue();
    }

    public DominantBaseline DominantBaselineValue()
    {
        return GetProperty(PropertyType.DominantBaseline, DominantBaselineProperty.Default()).TypedValue().GetValue();
    }

    public ClipPathProperties ClipPath()
    {
        return new ClipPathProperties(this);
    }

    public BackgroundImageValue IconValue()
    {
        return GetProperty(PropertyType.Icon, IconProperty.ForIcon()).TypedValue();
    }

    public CssLength ImageOrientationValue()
    {
        return GetProperty(PropertyType.ImageOrientation, ImageOrientationProperty.CreateDefault()).TypedValue().Value();
    }

    public ResolutionValue ImageResolutionValue()
    {
        return GetProperty(PropertyType.ImageResolution, ImageResolutionProperty.Default()).TypedValue();
    }

    public ImeMode ImeModeValue()
    {
        return GetProperty(PropertyType.ImeMode, ImeModeProperty.Default()).TypedValue().GetValue();
    }

    public BoxAlignValue InlineBoxAlignValue()
    {
        return GetProperty(PropertyType.InlineBoxAlign, InlineBoxAlignProperty.Default()).TypedValue();
    }

    public ElevationProperty ElevationValue()
    {
        return GetProperty(PropertyType.Elevation, ElevationStyleProperty.Default()).TypedValue();
    }

    public EmptyCells EmptyCellsValue()
    {
        return GetProperty(PropertyType.EmptyCells, EmptyCellsProperty.Default()).TypedValue().GetValue();
    }

    public FloatType FloatValue()
    {
        return GetProperty(PropertyType.Float, FloatProperty.Default()).TypedValue().GetValue();
    }

    public FloatOffsetValue FloatOffsetValue()
    {
        return GetProperty(PropertyType.FloatOffset, FloatOffsetProperty.Initial()).TypedValue();
    }

    public FlexProperties Flex()
    {
        return new FlexProperties(this);
    }

    public FontFaceProperties Font()
    {
        return new FontFaceProperties(this);
    }

    public JustifyContent JustifyContentValue()
    {
        return GetProperty(PropertyType.JustifyContent, JustifyContentProperty.Default()).TypedValue().GetValue();
    }

    public GridProperties Grid()
    {
        return new GridProperties(this);
    }

    public HangingPunctuation HangingPunctuationValue()
    {
        return GetProperty(PropertyType.HangingPunctuation, HangingPunctuationProperty.Default()).TypedValue().GetValue();
    }

    public OffsetValue HeightValue()
    {
        return GetProperty(PropertyType.Height, HeightProperty.Default()).TypedValue();
    }

    public Hyphens HyphensValue()
    {
        return GetProperty(PropertyType.Hyphens, HyphensProperty.Default()).TypedValue().GetValue();
    }

    public TargetProperties Target()
    {
        return new TargetProperties(this);
    }

    public OffsetValue LeftValue()
    {
        return GetProperty(PropertyType.Left, LeftProperty.Default()).TypedValue();
    }

    public LineHeightValue LetterSpacingValue()
    {
        return GetProperty(PropertyType.LetterSpacing, LetterSpacingProperty.Default()).TypedValue();
    }

    public LineBreak LineBreakValue()
    {
        return GetProperty(PropertyType.LineBreak, LineBreakProperty.DefaultValue()).TypedValue().GetValue();
    }

    public StyleToken LineHeightValue()
    {
        return GetProperty(PropertyType.LineHeight, LineHeightProperty.Default()).TypedValue();
    }

    public LineStackingProperties LineStacking()
    {
        return new LineStackingProperties(this);
    }

    public ListStyleProperties ListStyle()
    {
        return new ListStyleProperties(this);
    }

    public MarginProperties Margin()
    {
        return new MarginProperties(this);
    }

    public SizeLimitValue MaxHeightValue()
    {
        return GetProperty(PropertyType.MaxHeight, MaxHeightProperty.Initial()).TypedValue();
    }

    public SizeLimitValue MaxWidthValue()
    {
        return GetProperty(PropertyType.MaxWidth, MaxWidthProperty.Default()).TypedValue();
    }

    public CssLength MinHeightValue()
    {
        return GetProperty(PropertyType.MinHeight, MinHeightProperty.Default()).TypedValue().GetLength();
    }

    public CssLength MinWidthValue()
    {
        return GetProperty(PropertyType.MinWidth, MinWidthProperty.Initial()).TypedValue().GetLength();
    }

    public MoveToTarget MoveToValue()
    {
        return GetProperty(PropertyType.MoveTo, MoveToProperty.Default()).TypedValue();
    }

    public NavigationProperties Navigation()
    {
        return new NavigationProperties(this);
    }

    public ObjectFit ObjectFitValue()
    {
        return GetProperty(PropertyType.ObjectFit, ObjectFitProperty.Initial()).TypedValue().GetValue();
    }

    public BackgroundPositionValue ObjectPositionValue()
    {
        return GetProperty(PropertyType.ObjectPosition, ObjectPositionProperty.Default()).TypedValue();
    }

    public OffsetProperties Offset()
    {
        return new OffsetProperties(this);
    }

    /// <summary>
    /// Opacity is returned as the raw float held in the length value, with no clamping here.
    /// </summary>
    public float OpacityValue()
    {
        return GetProperty(PropertyType.Opacity, OpacityProperty.Default()).TypedValue().GetLength().Value();
    }

    /// <summary>
    /// The cast to int truncates toward zero. A stored 2.7 yields 2 and -1.5 yields -1. The same
    /// holds for OrderValue and WidowsValue.
    /// </summary>
    public int OrphansValue()
    {
        return (int)GetProperty(PropertyType.Orphans, OrphansProperty.Initial()).TypedValue().GetLength().Value();
    }

    public int OrderValue()
    {
        return (int)GetProperty(PropertyType.Order, OrderProperty.Default()).TypedValue().GetLength().Value();
    }

    public OutlineProperties Outline()
    {
        return new OutlineProperties(this);
    }

    public OverflowProperties Overflow()
    {
        return new OverflowProperties(this);
    }

    public OverflowWrap OverflowWrapValue()
    {
        return GetProperty(PropertyType.OverflowWrap, OverflowWrapProperty.Default()).TypedValue().GetValue();
    }

    public PaddingProperties Padding()
    {
        return new PaddingProperties(this);
    }

    public PageBreak PageBreakAfterValue()
    {
        return GetProperty(PropertyType.PageBreakAfter, PageBreakAfterProperty.CreateAuto()).TypedValue().GetValue();
    }

    public PageBreak PageBreakBeforeValue()
    {
        return GetProperty(PropertyType.PageBreakBefore, PageBreakBeforeProperty.Default()).TypedValue().GetValue();
    }

    public PageBreak PageBreakInsideValue()
    {
        return GetProperty(PropertyType.PageBreakInside, PageBreakInsideProperty.Default()).TypedValue().GetValue();
    }

    public PagePolicy PagePolicyValue()
    {
        return GetProperty(PropertyType.PagePolicy, PagePolicyProperty.DefaultValue()).TypedValue().GetValue();
    }

    public PauseProperties Pause()
    {
        return new PauseProperties(this);
    }

    public CssLength PitchRangeValue()
    {
        return GetProperty(PropertyType.PitchRange, PitchRangeProperty.Default()).TypedValue().GetLength();
    }

    public PitchLevel PitchValue()
    {
        return GetProperty(PropertyType.Pitch, PitchProperty.Default()).TypedValue();
    }

    public UrlValue PlayDuringValue()
    {
        return GetProperty(PropertyType.PlayDuring, PlayDuringProperty.Default()).TypedValue();
    }

    public PositionType PositionValue()
    {
        return GetProperty(PropertyType.Position, PositionProperty.Default()).TypedValue().GetValue();
    }

    public FontSizeAdjustValue PerspectiveValue()
    {
        return GetProperty(PropertyType.Perspective, PerspectiveProperty.Initial()).TypedValue().GetLength();
    }

    public OriginValue PerspectiveOriginValue()
    {
        return GetProperty(PropertyType.PerspectiveOrigin, PerspectiveOriginProperty.Default()).TypedValue();
    }

    public IList<QuoteList.QuotePair> QuotesValue()
    {
        return GetProperty(PropertyType.Quotes, QuotesProperty.Default()).TypedValue().Value();
    }

    public Resize ResizeValue()
    {
        return GetProperty(PropertyType.Resize, ResizeProperty.Default()).TypedValue().GetValue();
    }

    public RestProperties Rest()
    {
        return new RestProperties(this);
    }

    public CssLength RichnessValue()
    {
        return GetProperty(PropertyType.Richness, RichnessProperty.Default()).TypedValue().GetLength();
    }

    public OffsetValue RightValue()
    {
        return GetProperty(PropertyType.Right, RightProperty.CreateInitial()).TypedValue();
    }

    public CssLength RotationValue()
    {
        return GetProperty(PropertyType.Rotation, RotationProperty.Initial()).TypedValue().Value();
    }

    public PointValue RotationPointValue()
    {
        return GetProperty(PropertyType.RotationPoint, RotationPointProperty.Default()).TypedValue();
    }

    public RubyProperties Ruby()
    {
        return new RubyProperties(this);
    }

    public SpeakHeader SpeakHeaderValue()
    {
        return GetProperty(PropertyType.SpeakHeader, SpeakHeaderProperty.Default()).TypedValue().GetValue();
    }

    public SpeakNumeral SpeakNumeralValue()
    {
        return GetProperty(PropertyType.SpeakNumeral, SpeakNumeralProperty.Default()).TypedValue().GetValue();
    }

    public Speak SpeakValue()
    {
        return GetProperty(PropertyType.Speak, SpeakProperty.Initial()).TypedValue().GetValue();
    }

    public SpeakAs SpeakAsValue()
    {
        return GetProperty(PropertyType.SpeakAs, SpeakAsProperty.Default()).TypedValue().GetValue();
    }

    public CssLength StressValue()
    {
        return GetProperty(PropertyType.Stress, StressProperty.Default()).TypedValue().GetLength();
    }

    public StringSetList StringSetValue()
    {
        return GetProperty(PropertyType.StringSet, StringSetProperty.Default()).TypedValue();
    }

    public SpeechRateValue SpeechRateValue()
    {
        return GetProperty(PropertyType.SpeechRate, SpeechRateProperty.Default()).TypedValue();
    }

    public SpeakPunctuation SpeakPunctuationValue()
    {
        return GetProperty(PropertyType.SpeakPunctuation, SpeakPunctuationProperty.Default()).TypedValue().GetValue();
    }

    public CssLength TabSizeValue()
    {
        return GetProperty(PropertyType.TabSize, TabSizeProperty.Default()).TypedValue().GetLength();
    }

    public TableLayout TableLayoutValue()
    {
        return GetProperty(PropertyType.TableLayout, TableLayoutProperty.Default()).TypedValue().GetValue();
    }

    /// <summary>
    /// Direction only chooses which default object is handed to GetProperty. Ltr passes
    /// LeftToRightDefault; every other direction, such as Rtl, passes TextAlignProperty.Default.
    /// Reading DirectionValue first means each call does two property lookups.
    /// </summary>
    public TextAlign TextAlignValue()
    {
        if (DirectionValue() == Direction.Ltr)
        {
            return GetProperty(PropertyType.TextAlign, TextAlignProperty.LeftToRightDefault()).TypedValue().GetValue();
        }
        return GetProperty(PropertyType.TextAlign, TextAlignProperty.Default()).TypedValue().GetValue();
    }

    public TextAlignLast TextAlignLastValue()
    {
        return GetProperty(PropertyType.TextAlignLast, TextAlignLastProperty.Default()).TypedValue().GetValue();
    }

    public TextCombineProperty TextCombineHorizontalValue()
    {
        return GetProperty(PropertyType.TextCombineHorizontal, TextCombineHorizontalProperty.Default()).TypedValue();
    }

    public TextCombineMode TextCombineModeValue()
    {
        return GetProperty(PropertyType.TextCombineMode, TextCombineModeProperty.CreateDefault()).TypedValue().GetValue();
    }

    public TextDecorationProperties TextDecoration()
    {
        return new TextDecorationProperties(this);
    }

    public TextEmphasisProperties TextEmphasis()
    {
        return new TextEmphasisProperties(this);
    }

    public CssLength TextIndentValue()
    {
        return GetProperty(PropertyType.TextIndent, TextIndentProperty.Default()).TypedValue().GetLength();
    }

    public TextJustify TextJustifyValue()
    {
        return GetProperty(PropertyType.TextJustify, TextJustifyProperty.Default()).TypedValue().GetValue();
    }

    public TextHeight TextHeightValue()
    {
        return GetProperty(PropertyType.TextHeight, TextHeightProperty.Default()).TypedValue().GetValue();
    }

    public TextOrientation TextOrientationValue()
    {
        return GetProperty(PropertyType.TextOrientation, TextOrientationProperty.Default()).TypedValue().GetValue();
    }

    public TextOverflowSpec TextOverflowValue()
    {
        return GetProperty(PropertyType.TextOverflow, TextOverflowProperty.Default()).TypedValue();
    }

    public ShadowList TextShadowValue()
    {
        return GetProperty(PropertyType.TextShadow, TextShadowProperty.Default()).TypedValue();
    }

    public TextSpaceCollapse TextSpaceCollapseValue()
    {
        return GetProperty(PropertyType.TextSpaceCollapse, TextSpaceCollapseProperty.Default()).TypedValue().GetValue();
    }

    public TextTransform TextTransformValue()
    {
        return GetProperty(PropertyType.TextTransform, TextTransformProperty.Default()).TypedValue().GetValue();
    }

    public TextUnderlinePosition TextUnderlinePositionValue()
    {
        return GetProperty(PropertyType.TextUnderlinePosition, TextUnderlinePositionProperty.InitialValue()).TypedValue().GetValue();
    }

    public TextWrap TextWrapValue()
    {
        return GetProperty(PropertyType.TextWrap, TextWrapProperty.Default()).TypedValue().GetValue();
    }

    public ValueList3 TransformValue()
    {
        return GetProperty(PropertyType.Transform, TransformProperty.Default()).TypedValue().Value();
    }

    public OriginValue TransformOriginValue()
    {
        return GetProperty(PropertyType.TransformOrigin, TransformOriginProperty.Default()).TypedValue();
    }

    public TransitionSettings Transition()
    {
        return new TransitionSettings(this);
    }

    public TransformStyle TransformStyleValue()
    {
        return GetProperty(PropertyType.TransformStyle, TransformStyleProperty.Default()).TypedValue().GetValue();
    }

    public OffsetValue TopValue()
    {
        return GetProperty(PropertyType.Top, TopProperty.Default()).TypedValue();
    }

    public UnicodeBidi UnicodeBidiValue()
    {
        return GetProperty(PropertyType.UnicodeBidi, UnicodeBidiProperty.Default()).TypedValue().GetValue();
    }

    public VerticalAlignValue VerticalAlignValue()
    {
        return GetProperty(PropertyType.VerticalAlign, VerticalAlignProperty.CreateInitial()).TypedValue();
    }

    public Visibility VisibilityValue()
    {
        return GetProperty(PropertyType.Visibility, VisibilityProperty.CreateVisible()).TypedValue().GetValue();
    }

    public VolumeLevel VolumeValue()
    {
        return GetProperty(PropertyType.Volume, VolumeProperty.CreateDefault()).TypedValue();
    }

    public BalanceValue VoiceBalanceValue()
    {
        return GetProperty(PropertyType.VoiceBalance, VoiceBalanceProperty.Default()).TypedValue();
    }

    public CssTimeValue VoiceDurationValue()
    {
        return GetProperty(PropertyType.VoiceDuration, VoiceDurationProperty.Default()).TypedValue();
    }

    public IList<CssValue3.CssValueItem> VoiceFamilyValue()
    {
        return GetProperty(PropertyType.VoiceFamily, VoiceFamilyProperty.Default()).TypedValue().Value();
    }

    public WhiteSpace WhiteSpaceValue()
    {
        return GetProperty(PropertyType.WhiteSpace, WhiteSpaceProperty.Default()).TypedValue().GetValue();
    }

    /// <summary>
    /// Same truncating cast as OrphansValue. A stored 3.9 yields 3 widows.
    /// </summary>
    public int WidowsValue()
    {
        return (int)GetProperty(PropertyType.Widows, WidowsProperty.Default()).TypedValue().GetLength().Value();
    }

    public OffsetValue WidthValue()
    {
        return GetProperty(PropertyType.Width, WidthProperty.Default()).TypedValue();
    }

    public LineHeightValue WordSpacingValue()
    {
        return GetProperty(PropertyType.WordSpacing, WordSpacingProperty.Default()).TypedValue();
    }

    public WordBreak WordBreakValue()
    {
        return GetProperty(PropertyType.WordBreak, WordBreakProperty.Default()).TypedValue().GetValue();
    }

    public WordWrap WordWrapValue()
    {
        return GetProperty(PropertyType.WordWrap, WordWrapProperty.Default()).TypedValue().GetValue();
    }

    public CSSTextAlign WritingModeValue()
    {
        return GetProperty(PropertyType.WritingMode, WritingModeProperty.Default()).TypedValue().GetValue();
    }

    public OffsetValue ZIndexValue()
    {
        return GetProperty(PropertyType.ZIndex, ZIndexProperty.Default()).TypedValue();
    }

    /// <summary>
    /// Returns the colour stored by ComputeStyle. A child element's ComputeStyle reads it when the
    /// child's colour is missing or set to inherit.
    /// </summary>
    internal Color CurrentColor()
    {
        return color;
    }
}
