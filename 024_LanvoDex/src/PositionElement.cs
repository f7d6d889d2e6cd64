/*
 * Holds the computed style of a node or of one of its pseudo-elements and answers property queries
 * over it. Most getters call the base class's GetProperty with the property type and that
 * property's default, then unwrap the value or keyword; group getters such as GetBorder wrap this
 * style in a new box object. Pseudo-element styles are built lazily by GetPseudoStyle from the
 * same style source and cached per type, including a null entry when no rule matches.
 * ApplyAlignment fixes the parent-dependent align-items, color and owner, and it reads the parent
 * style's cached color, so a parent's style must be applied before its children's.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Extends StyleBase, which supplies the property lookup, the style source, the pseudo selector and
/// the context used throughout this class.
/// </summary>
internal class PositionElement : StyleBase
{
    /// <summary>
    /// Written only by ApplyAlignment, and only when align-self is inherit; read back through
    /// GetCachedAlignItems.
    /// </summary>
    private AlignItems _alignItems;
    /// <summary>
    /// Color fixed by ApplyAlignment from this style's own color or the parent's cached color;
    /// before that call it holds default(Color), which equals Color.Empty.
    /// </summary>
    private System.Drawing.Color _color;
    /// <summary>
    /// Owner captured by ApplyAlignment. It is null before that call, and GetContent hands it to
    /// ContentProperty.CreateDefault either way.
    /// </summary>
    private OwnerElement _owner;

    /// <summary>
    /// The shorter constructors all chain into the four-argument one, filling in a null model, a
    /// null pseudo selector or a fresh StyleContext. A null selector marks the node's own style.
    /// </summary>
    internal PositionElement(StyleSource element) : this(element, null, null, new StyleContext())
    {
    }

    internal PositionElement(StyleSource element, StyleModel model) : this(element, model, null, new StyleContext())
    {
    }

    internal PositionElement(StyleSource element, StyleModel model, StyleContext context)
        : this(element, model, null, context)
    {
    }

    internal PositionElement(StyleSource element, StyleModel model, PseudoSelector type)
        : this(element, model, type, new StyleContext())
    {
    }

    internal PositionElement(StyleSource element, PseudoSelector type) : this(element, null, type, new StyleContext())
    {
    }

    /// <summary>
    /// GetPseudoStyle builds its derived styles through this overload, passing the combined
    /// selector and a DerivedStyleContext and leaving the model null.
    /// </summary>
    internal PositionElement(StyleSource element, PseudoSelector type, StyleContext context)
        : this(element, null, type, context)
    {
    }

    /// <summary>
    /// Cache of derived pseudo-element styles keyed by type. A key mapped to null records that no
    /// rule matched, so the rule scan is not repeated. The field initializer runs before the base
    /// constructor, so the map exists when the constructor body calls GetBeforeStyle.
    /// </summary>
    private Dictionary<PseudoElementType, PositionElement> pseudoElemStyleMap = new Dictionary<PseudoElementType, PositionElement>();

    /// <summary>
    /// Full constructor; every other overload ends here, and the base class keeps the source,
    /// model, selector and context.
    /// </summary>
    internal PositionElement(StyleSource element, StyleModel model, PseudoSelector type, StyleContext context)
        : base(element, model, type, context)
    {
        // Only the node's own style builds its ::before and ::after styles eagerly. Derived styles
        // are constructed with a non-null selector, so they skip this block, and construction does
        // not recurse.
        if (type == null)
        {
            // The first GetBeforeStyle call fills the cache, so the second call in this block
            // returns the same instance. The cast relies on GetPseudoStyle constructing each
            // cached style with a DerivedStyleContext.
            if (GetBeforeStyle() != null)
            {
                ((DerivedStyleContext)GetBeforeStyle().GetContext()).Invalidate();
            }
            // The same applies to ::after. When no rule matches, the cached entry is null and
            // nothing is invalidated.
            if (GetAfterStyle() != null)
            {
                ((DerivedStyleContext)GetAfterStyle().GetContext()).Invalidate();
            }
        }
    }

    /// <summary>
    /// Computes the parent-dependent values: the inherited align-items, the color and the owner.
    /// The parent's style is looked up through the resolver for the same owner, and its cached
    /// color is read, so the parent must have been applied first.
    /// </summary>
    internal void ApplyAlignment(StyleApplyContext cssContext)
    {
        // With align-self set to inherit, this takes the parent's align-items keyword as computed
        // from the parent's own properties, not the parent's cached value. Any other align-self
        // leaves _alignItems as it was.
        if (GetProperty<AlignSelfProperty>(PropertyType.AlignSelf, AlignSelfProperty.GetDefault()).GetValue().IsInherit())
        {
            // The parent counts only if it exists and is an element node. A missing or non-element
            // parent falls through to Stretch.
            if (cssContext.GetNode().GetParentNode() != null
                && cssContext.GetNode().GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
            {
                // The parent node is cast with 'as', so a parent that is not a CssNode reaches the
                // resolver as null.
                PositionElement parentStyleDeclaration = cssContext.GetStyleResolver().GetStyle(cssContext.GetOwner(), cssContext.GetNode().GetParentNode() as CssNode);
                _alignItems = parentStyleDeclaration.GetAlignItems();
            }
            else
            {
                // This is the fallback for a root or a non-element parent.
                _alignItems = AlignItems.Stretch;
            }
        }
        // FindProperty is null-checked here, and a null result takes the same path as an inherited
        // color.
        ColorProperty color = FindProperty<ColorProperty>(PropertyType.Color);
        // A declared, non-inherited color is used directly. Otherwise the color comes from the
        // parent: a child with color inherit under a parent whose applied color is red ends up
        // red.
        if (color != null && !color.GetValue().GetSpecifiedColor().IsInherited())
        {
            _color = color.GetValue().GetColor();
        }
        else if (cssContext.GetNode().GetParentNode() != null
            && cssContext.GetNode().GetParentNode().GetNodeType() == LanvoDex.General.Paper.Dom.NodeType.Element)
        {
            PositionElement parentStyleDeclaration = cssContext.GetStyleResolver().GetStyle(cssContext.GetOwner(), cssContext.GetNode().GetParentNode() as CssNode);
            // This reads the parent's cached _color rather than calling GetColor, so it reflects
            // the parent's ApplyAlignment result. If that never ran, the value is Color.Empty.
            _color = parentStyleDeclaration.GetCachedColor();
        }
        else
        {
            // With no element parent, the color property's own default is used.
            _color = ColorProperty.GetDefault().GetValue().GetColor();
        }
        // Stored for GetOwner and GetContent, which return or use null until this line has run.
        _owner = cssContext.GetOwner();
    }

    /// <summary>
    /// Each pseudo getter delegates to GetPseudoStyle. It returns null when no rule in the style
    /// source targets that pseudo type, so callers must check for null.
    /// </summary>
    public PositionElement GetFirstLineStyle()
    {
        return GetPseudoStyle(PseudoElementType.FirstLine);
    }

    public PositionElement GetFirstLetterStyle()
    {
        return GetPseudoStyle(PseudoElementType.FirstLetter);
    }

    public PositionElement GetBeforeStyle()
    {
        return GetPseudoStyle(PseudoElementType.Before);
    }

    public PositionElement GetAfterStyle()
    {
        return GetPseudoStyle(PseudoElementType.After);
    }

    public PositionElement GetLinkStyle()
    {
        return GetPseudoStyle(PseudoElementType.Link);
    }

    public PositionElement GetTargetStyle()
    {
        return GetPseudoStyle(PseudoElementType.Target);
    }

    public PositionElement GetVisitedStyle()
    {
        return GetPseudoStyle(PseudoElementType.Visited);
    }

    public PositionElement GetActiveStyle()
    {
        return GetPseudoStyle(PseudoElementType.Active);
    }

    public PositionElement GetDefaultStyle()
    {
        return GetPseudoStyle(PseudoElementType.Default);
    }

    public PositionElement GetSelectionStyle()
    {
        return GetPseudoStyle(PseudoElementType.Selection);
    }

    public PositionElement GetMarkerStyle()
    {
        return GetPseudoStyle(PseudoElementType.Marker);
    }

    /// <summary>
    /// Returns the cached derived style for a pseudo type and builds it on the first request. For a
    /// style that is itself a pseudo style, the new selector is the head of this style's chain with
    /// the requested type appended. A style built for Before that is asked for Marker therefore
    /// looks for rules matching Before followed by Marker.
    /// </summary>
    private PositionElement GetPseudoStyle(PseudoElementType type)
    {
        // Cached hits, including cached nulls, return without rescanning the rules.
        if (pseudoElemStyleMap.ContainsKey(type))
        {
            return pseudoElemStyleMap[type];
        }
        PseudoSelector pseudoId;
        if (GetPseudoSelector() != null)
        {
            // The head is cloned before Append, so the selector chain this style holds is not the
            // object being appended to.
            pseudoId = GetPseudoSelector().GetChain().GetHead().Clone();
            pseudoId = pseudoId.Append(new PseudoSelector(type)).Build();
        }
        else
        {
            // The node's own style starts a chain that holds just the requested type.
            pseudoId = new PseudoSelector(type);
        }
        // Rules are scanned in source order, and the scan stops at the first match. The derived
        // style is built from the whole style source, so the match only decides whether a derived
        // style exists, not which rules it uses.
        foreach (StyleRule rule in GetStyleSource())
        {
            if (rule.GetPseudoSelector() != null && rule.GetPseudoSelector().Matches(pseudoId))
            {
                // The derived style gets its own clone of the selector and a DerivedStyleContext
                // that wraps this style's context.
                pseudoElemStyleMap.Add(type, new PositionElement(GetStyleSource(), pseudoId.Clone(), new DerivedStyleContext(GetContext())));
                break;
            }
        }
        // With no match, null is cached so later calls skip the scan.
        if (!pseudoElemStyleMap.ContainsKey(type))
        {
            pseudoElemStyleMap.Add(type, null);
        }
        return pseudoElemStyleMap[type];
    }

    /// <summary>
    /// Every call returns a new reader over this style; nothing is cached.
    /// </summary>
    public StyleReader GetStyleReader()
    {
        return new StyleReader(this);
    }

    /// <summary>
    /// This is the common getter pattern. GetProperty receives the property type and the property's
    /// default as fallback, and the getter unwraps the keyword from the value.
    /// </summary>
    public AlignContent GetAlignContent()
    {
        return GetProperty<AlignContentProperty>(PropertyType.AlignContent, AlignContentProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// Some getters return the whole value object instead of a keyword, leaving further unwrapping
    /// to the caller.
    /// </summary>
    public AlignmentAdjustValue GetAlignmentAdjust()
    {
        return GetProperty<AlignmentAdjustProperty>(PropertyType.AlignmentAdjust, AlignmentAdjustProperty.GetDefault()).GetValue();
    }

    public AlignmentBaseline GetAlignmentBaseline()
    {
        return GetProperty<AlignmentBaselineProperty>(PropertyType.AlignmentBaseline, AlignmentBaselineProperty.GetDefault()).GetValue().GetKeyword();
    }

    public AlignItems GetAlignItems()
    {
        return GetProperty<AlignItemsProperty>(PropertyType.AlignItems, AlignItemsProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// This returns the value set by ApplyAlignment, which can differ from GetAlignItems: when
    /// align-self is inherit, it is the parent's align-items.
    /// </summary>
    public AlignItems GetCachedAlignItems()
    {
        return _alignItems;
    }

    public AzimuthValue GetAzimuth()
    {
        return GetProperty<AzimuthProperty>(PropertyType.Azimuth, AzimuthProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Group getters like this one wrap this style in a new object on each call, so two calls give
    /// two separate instances.
    /// </summary>
    public AnimationBox GetAnimation()
    {
        return new AnimationBox(this);
    }

    public BaselineShiftValue GetBaselineShift()
    {
        return GetProperty<BaselineShiftProperty>(PropertyType.BaselineShift, BaselineShiftProperty.GetDefault()).GetValue();
    }

    public BackfaceVisibility GetBackfaceVisibility()
    {
        return GetProperty<BackfaceVisibilityProperty>(PropertyType.BackfaceVisibility, BackfaceVisibilityProperty.GetDefault()).GetValue().GetKeyword();
    }

    public BackgroundBox GetBackground()
    {
        return new BackgroundBox(this);
    }

    public BorderBox GetBorder()
    {
        return new BorderBox(this);
    }

    public OffsetValue GetBottom()
    {
        return GetProperty<BottomProperty>(PropertyType.Bottom, BottomProperty.GetDefault()).GetValue();
    }

    public CaptionSide GetCaptionSide()
    {
        return GetProperty<CaptionSideProperty>(PropertyType.CaptionSide, CaptionSideProperty.GetDefault()).GetValue().GetKeyword();
    }

    public ClearType GetClear()
    {
        return GetProperty<ClearProperty>(PropertyType.Clear, ClearProperty.GetDefault()).GetValue().GetKeyword();
    }

    public ClipValue GetClip()
    {
        return GetProperty<ClipProperty>(PropertyType.Clip, ClipProperty.GetDefault()).GetValue();
    }

    public CropValue GetCrop()
    {
        return GetProperty<CropProperty>(PropertyType.Crop, CropProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// The specified color is resolved against this style through ColorResolver on every call.
    /// GetCachedColor, by contrast, returns the value fixed by ApplyAlignment.
    /// </summary>
    public System.Drawing.Color GetColor()
    {
        return new ColorResolver(GetProperty<ColorProperty>(PropertyType.Color, ColorProperty.GetDefault()).GetValue().GetSpecifiedColor(), this).Resolve();
    }

    public ColumnsBox GetColumns()
    {
        return new ColumnsBox(this);
    }

    /// <summary>
    /// The default content is created for the owner stored by ApplyAlignment, which is null if that
    /// has not run. Bind attaches the value to this style on every call before it is returned.
    /// </summary>
    public ContentValue GetContent()
    {
        ContentValue content = GetProperty<ContentProperty>(PropertyType.Content, ContentProperty.CreateDefault(_owner)).GetValue();
        content.Bind(this);
        return content;
    }

    /// <summary>
    /// This is null until ApplyAlignment runs.
    /// </summary>
    public OwnerElement GetOwner()
    {
        return _owner;
    }

    public UriValue GetCueAfter()
    {
        return GetProperty<CueAfterProperty>(PropertyType.CueAfter, CueAfterProperty.GetDefault()).GetValue();
    }

    public UriValue GetCueBefore()
    {
        return GetProperty<CueBeforeProperty>(PropertyType.CueBefore, CueBeforeProperty.GetDefault()).GetValue();
    }

    public CursorValue GetCursor()
    {
        return GetProperty<CursorProperty>(PropertyType.Cursor, CursorProperty.GetDefault()).GetValue();
    }

    public BoxShadowValue GetBoxShadow()
    {
        return GetProperty<BoxShadowProperty>(PropertyType.BoxShadow, BoxShadowProperty.GetDefault()).GetValue();
    }

    public BoxSizing GetBoxSizing()
    {
        return GetProperty<BoxSizingProperty>(PropertyType.BoxSizing, BoxSizingProperty.GetDefault()).GetValue().GetKeyword();
    }

    public Break GetBreakAfter()
    {
        return GetProperty<BreakAfterProperty>(PropertyType.BreakAfter, BreakAfterProperty.GetDefault()).GetValue().GetKeyword();
    }

    public Break GetBreakBefore()
    {
        return GetProperty<BreakBeforeProperty>(PropertyType.BreakBefore, BreakBeforeProperty.GetDefault()).GetValue().GetKeyword();
    }

    public Break GetBreakInside()
    {
        return GetProperty<BreakInsideProperty>(PropertyType.BreakInside, BreakInsideProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// GetTextAlign also reads this to choose its fallback.
    /// </summary>
    public Direction GetDirection()
    {
        return GetProperty<DirectionProperty>(PropertyType.Direction, DirectionProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// Returns the whole display value rather than a single keyword.
    /// </summary>
    public DisplayValue GetDisplay()
    {
        return GetProperty<DisplayProperty>(PropertyType.Display, DisplayProperty.GetDefault()).GetValue();
    }

    public DominantBaseline GetDominantBaseline()
    {
        return GetProperty<DominantBaselineProperty>(PropertyType.DominantBaseline, DominantBaselineProperty.GetDefault()).GetValue().GetKeyword();
    }

    public FontBox GetFont()
    {
        return new FontBox(this);
    }

    public UriValue GetIcon()
    {
        return GetProperty<IconProperty>(PropertyType.Icon, IconProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Only the angle is taken from the image-orientation value.
    /// </summary>
    public CssNumber GetImageOrientation()
    {
        return GetProperty<ImageOrientationProperty>(PropertyType.ImageOrientation, ImageOrientationProperty.GetDefault()).GetValue().GetAngle();
    }

    public ImageResolutionValue GetImageResolution()
    {
        return GetProperty<ImageResolutionProperty>(PropertyType.ImageResolution, ImageResolutionProperty.GetDefault()).GetValue();
    }

    public ImeMode GetImeMode()
    {
        return GetProperty<ImeModeProperty>(PropertyType.ImeMode, ImeModeProperty.GetDefault()).GetValue().GetKeyword();
    }

    public InlineBoxAlignValue GetInlineBoxAlign()
    {
        return GetProperty<InlineBoxAlignProperty>(PropertyType.InlineBoxAlign, InlineBoxAlignProperty.GetDefault()).GetValue();
    }

    public ElevationValue GetElevation()
    {
        return GetProperty<ElevationProperty>(PropertyType.Elevation, ElevationProperty.GetDefault()).GetValue();
    }

    public EmptyCells GetEmptyCells()
    {
        return GetProperty<EmptyCellsProperty>(PropertyType.EmptyCells, EmptyCellsProperty.GetDefault()).GetValue().GetKeyword();
    }

    public FloatType GetFloat()
    {
        return GetProperty<FloatProperty>(PropertyType.Float, FloatProperty.GetDefault()).GetValue().GetKeyword();
    }

    public FloatOffsetValue GetFloatOffset()
    {
        return GetProperty<FloatOffsetProperty>(PropertyType.FloatOffset, FloatOffsetProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Returns a FontDetailBox over this style, a second group object separate from GetFont's
    /// FontBox.
    /// </summary>
    public FontDetailBox GetFont2()
    {
        return new FontDetailBox(this);
    }

    public LineBox GetLineStyle()
    {
        return new LineBox(this);
    }

    public JustifyContent GetJustifyContent()
    {
        return GetProperty<JustifyContentProperty>(PropertyType.JustifyContent, JustifyContentProperty.GetDefault()).GetValue().GetKeyword();
    }

    public LayoutBox GetLayout()
    {
        return new LayoutBox(this);
    }

    public HangingPunctuation GetHangingPunctuation()
    {
        return GetProperty<HangingPunctuationProperty>(PropertyType.HangingPunctuation, HangingPunctuationProperty.GetDefault()).GetValue().GetKeyword();
    }

    public OffsetValue GetHeight()
    {
        return GetProperty<HeightProperty>(PropertyType.Height, HeightProperty.GetDefault()).GetValue();
    }

    public Hyphens GetHyphens()
    {
        return GetProperty<HyphensProperty>(PropertyType.Hyphens, HyphensProperty.GetDefault()).GetValue().GetKeyword();
    }

    public LetterSpacingBox GetLetterSpacingBox()
    {
        return new LetterSpacingBox(this);
    }

    public OffsetValue GetLeft()
    {
        return GetProperty<LeftProperty>(PropertyType.Left, LeftProperty.GetDefault()).GetValue();
    }

    public SpacingValue GetLetterSpacing()
    {
        return GetProperty<LetterSpacingProperty>(PropertyType.LetterSpacing, LetterSpacingProperty.GetDefault()).GetValue();
    }

    public LineBreak GetLineBreak()
    {
        return GetProperty<LineBreakProperty>(PropertyType.LineBreak, LineBreakProperty.GetDefault()).GetValue().GetKeyword();
    }

    public LineHeightValue GetLineHeight()
    {
        return GetProperty<LineHeightProperty>(PropertyType.LineHeight, LineHeightProperty.GetDefault()).GetValue();
    }

    public ListStyleBox GetListStyleBox()
    {
        return new ListStyleBox(this);
    }

    public MarginBox GetMarginBox()
    {
        return new MarginBox(this);
    }

    public MarginStyle GetMarginStyle()
    {
        return new MarginStyle(this);
    }

    public MaxSizeValue GetMaxHeight()
    {
        return GetProperty<MaxHeightProperty>(PropertyType.MaxHeight, MaxHeightProperty.GetDefault()).GetValue();
    }

    public MaxSizeValue GetMaxWidth()
    {
        return GetProperty<MaxWidthProperty>(PropertyType.MaxWidth, MaxWidthProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Only the number is taken from the min-height value; GetMinWidth does the same for min-width.
    /// </summary>
    public CssNumber GetMinHeight()
    {
        return GetProperty<MinHeightProperty>(PropertyType.MinHeight, MinHeightProperty.GetDefault()).GetValue().GetNumber();
    }

    public CssNumber GetMinWidth()
    {
        return GetProperty<MinWidthProperty>(PropertyType.MinWidth, MinWidthProperty.GetDefault()).GetValue().GetNumber();
    }

    public MoveToValue GetMoveTo()
    {
        return GetProperty<MoveToProperty>(PropertyType.MoveTo, MoveToProperty.GetDefault()).GetValue();
    }

    public OutlineBox GetOutlineBox()
    {
        return new OutlineBox(this);
    }

    public ObjectFit GetObjectFit()
    {
        return GetProperty<ObjectFitProperty>(PropertyType.ObjectFit, ObjectFitProperty.GetDefault()).GetValue().GetKeyword();
    }

    public ObjectPositionValue GetObjectPosition()
    {
        return GetProperty<ObjectPositionProperty>(PropertyType.ObjectPosition, ObjectPositionProperty.GetDefault()).GetValue();
    }

    public OutlineShape GetOutline()
    {
        return new OutlineShape(this);
    }

    /// <summary>
    /// Opacity is returned as the float from the number's ToSingle.
    /// </summary>
    public float GetOpacity()
    {
        return GetProperty<OpacityProperty>(PropertyType.Opacity, OpacityProperty.GetDefault()).GetValue().GetNumber().ToSingle();
    }

    /// <summary>
    /// Casting the float to int truncates toward zero, so 2.9 becomes 2. GetOrder and GetWidows
    /// convert their numbers the same way.
    /// </summary>
    public int GetOrphans()
    {
        return (int)GetProperty<OrphansProperty>(PropertyType.Orphans, OrphansProperty.GetDefault()).GetValue().GetNumber().ToSingle();
    }

    public int GetOrder()
    {
        return (int)GetProperty<OrderProperty>(PropertyType.Order, OrderProperty.GetDefault()).GetValue().GetNumber().ToSingle();
    }

    public OverflowBox GetOverflowBox()
    {
        return new OverflowBox(this);
    }

    public PaddingBox GetPaddingBox()
    {
        return new PaddingBox(this);
    }

    public OverflowWrap GetOverflowWrap()
    {
        return GetProperty<OverflowWrapProperty>(PropertyType.OverflowWrap, OverflowWrapProperty.GetDefault()).GetValue().GetKeyword();
    }

    public PaddingStyle GetPaddingStyle()
    {
        return new PaddingStyle(this);
    }

    public PageBreak GetPageBreakAfter()
    {
        return GetProperty<PageBreakAfterProperty>(PropertyType.PageBreakAfter, PageBreakAfterProperty.GetDefault()).GetValue().GetKeyword();
    }

    public PageBreak GetPageBreakBefore()
    {
        return GetProperty<PageBreakBeforeProperty>(PropertyType.PageBreakBefore, PageBreakBeforeProperty.GetDefault()).GetValue().GetKeyword();
    }

    public PageBreak GetPageBreakInside()
    {
        return GetProperty<PageBreakInsideProperty>(PropertyType.PageBreakInside, PageBreakInsideProperty.GetDefault()).GetValue().GetKeyword();
    }

    public PagePolicy GetPagePolicy()
    {
        return GetProperty<PagePolicyProperty>(PropertyType.PagePolicy, PagePolicyProperty.GetDefault()).GetValue().GetKeyword();
    }

    public PageBox GetPage()
    {
        return new PageBox(this);
    }

    public CssNumber GetPitchRange()
    {
        return GetProperty<PitchRangeProperty>(PropertyType.PitchRange, PitchRangeProperty.GetDefault()).GetValue().GetNumber();
    }

    public PitchValue GetPitch()
    {
        return GetProperty<PitchProperty>(PropertyType.Pitch, PitchProperty.GetDefault()).GetValue();
    }

    public PlayDuringValue GetPlayDuring()
    {
        return GetProperty<PlayDuringProperty>(PropertyType.PlayDuring, PlayDuringProperty.GetDefault()).GetValue();
    }

    public PositionType GetPosition()
    {
        return GetProperty<PositionProperty>(PropertyType.Position, PositionProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// Only the length is taken from the perspective value.
    /// </summary>
    public LengthValue GetPerspective()
    {
        return GetProperty<PerspectiveProperty>(PropertyType.Perspective, PerspectiveProperty.GetDefault()).GetValue().GetLength();
    }

    public OriginValue GetPerspectiveOrigin()
    {
        return GetProperty<PerspectiveOriginProperty>(PropertyType.PerspectiveOrigin, PerspectiveOriginProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Returns the list of quote pairs held by the quotes value.
    /// </summary>
    public IList<QuotesValue.QuotePair> GetQuotes()
    {
        return GetProperty<QuotesProperty>(PropertyType.Quotes, QuotesProperty.GetDefault()).GetValue().GetPairs();
    }

    public Resize GetResize()
    {
        return GetProperty<ResizeProperty>(PropertyType.Resize, ResizeProperty.GetDefault()).GetValue().GetKeyword();
    }

    public RuleBox GetRuleBox()
    {
        return new RuleBox(this);
    }

    public CssNumber GetRichness()
    {
        return GetProperty<RichnessProperty>(PropertyType.Richness, RichnessProperty.GetDefault()).GetValue().GetNumber();
    }

    public OffsetValue GetRight()
    {
        return GetProperty<RightProperty>(PropertyType.Right, RightProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Only the angle is taken from the rotation value, in the same way as GetImageOrientation.
    /// </summary>
    public CssNumber GetRotation()
    {
        return GetProperty<RotationProperty>(PropertyType.Rotation, RotationProperty.GetDefault()).GetValue().GetAngle();
    }

    public RotationPointValue GetRotationPoint()
    {
        return GetProperty<RotationPointProperty>(PropertyType.RotationPoint, RotationPointProperty.GetDefault()).GetValue();
    }

    public RuleStyle GetRuleStyle()
    {
        return new RuleStyle(this);
    }

    public SpeakHeader GetSpeakHeader()
    {
        return GetProperty<SpeakHeaderProperty>(PropertyType.SpeakHeader, SpeakHeaderProperty.GetDefault()).GetValue().GetKeyword();
    }

    public SpeakNumeral GetSpeakNumeral()
    {
        return GetProperty<SpeakNumeralProperty>(PropertyType.SpeakNumeral, SpeakNumeralProperty.GetDefault()).GetValue().GetKeyword();
    }

    public Speak GetSpeak()
    {
        return GetProperty<SpeakProperty>(PropertyType.Speak, SpeakProperty.GetDefault()).GetValue().GetKeyword();
    }

    public SpeakAs GetSpeakAs()
    {
        return GetProperty<SpeakAsProperty>(PropertyType.SpeakAs, SpeakAsProperty.GetDefault()).GetValue().GetKeyword();
    }

    public CssNumber GetStress()
    {
        return GetProperty<StressProperty>(PropertyType.Stress, StressProperty.GetDefault()).GetValue().GetNumber();
    }

    public StringSetValue GetStringSet()
    {
        return GetProperty<StringSetProperty>(PropertyType.StringSet, StringSetProperty.GetDefault()).GetValue();
    }

    public SpeechRateValue GetSpeechRate()
    {
        return GetProperty<SpeechRateProperty>(PropertyType.SpeechRate, SpeechRateProperty.GetDefault()).GetValue();
    }

    public SpeakPunctuation GetSpeakPunctuation()
    {
        return GetProperty<SpeakPunctuationProperty>(PropertyType.SpeakPunctuation, SpeakPunctuationProperty.GetDefault()).GetValue().GetKeyword();
    }

    public CssNumber GetTabSize()
    {
        return GetProperty<TabSizeProperty>(PropertyType.TabSize, TabSizeProperty.GetDefault()).GetValue().GetNumber();
    }

    public TableLayout GetTableLayout()
    {
        return GetProperty<TableLayoutProperty>(PropertyType.TableLayout, TableLayoutProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// The direction only chooses the fallback handed to GetProperty: Ltr uses
    /// TextAlignProperty.GetDirectionalDefault, and every other direction uses GetDefault.
    /// GetDirection itself goes through GetProperty with DirectionProperty's default.
    /// </summary>
    public TextAlign GetTextAlign()
    {
        if (GetDirection() == Direction.Ltr)
        {
            return GetProperty<TextAlignProperty>(PropertyType.TextAlign, TextAlignProperty.GetDirectionalDefault()).GetValue().GetKeyword();
        }
        return GetProperty<TextAlignProperty>(PropertyType.TextAlign, TextAlignProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextAlignLast GetTextAlignLast()
    {
        return GetProperty<TextAlignLastProperty>(PropertyType.TextAlignLast, TextAlignLastProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextCombineHorizontalValue GetTextCombineHorizontal()
    {
        return GetProperty<TextCombineHorizontalProperty>(PropertyType.TextCombineHorizontal, TextCombineHorizontalProperty.GetDefault()).GetValue();
    }

    public TextCombineMode GetTextCombineMode()
    {
        return GetProperty<TextCombineModeProperty>(PropertyType.TextCombineMode, TextCombineModeProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextDecorationBox GetTextDecoration()
    {
        return new TextDecorationBox(this);
    }

    public TextEmphasisBox GetTextEmphasis()
    {
        return new TextEmphasisBox(this);
    }

    public CssNumber GetTextIndent()
    {
        return GetProperty<TextIndentProperty>(PropertyType.TextIndent, TextIndentProperty.GetDefault()).GetValue().GetNumber();
    }

    public TextJustify GetTextJustify()
    {
        return GetProperty<TextJustifyProperty>(PropertyType.TextJustify, TextJustifyProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextHeight GetTextHeight()
    {
        return GetProperty<TextHeightProperty>(PropertyType.TextHeight, TextHeightProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextOrientation GetTextOrientation()
    {
        return GetProperty<TextOrientationProperty>(PropertyType.TextOrientation, TextOrientationProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextOverflowValue GetTextOverflow()
    {
        return GetProperty<TextOverflowProperty>(PropertyType.TextOverflow, TextOverflowProperty.GetDefault()).GetValue();
    }

    public TextShadowValue GetTextShadow()
    {
        return GetProperty<TextShadowProperty>(PropertyType.TextShadow, TextShadowProperty.GetDefault()).GetValue();
    }

    public TextSpaceCollapse GetTextSpaceCollapse()
    {
        return GetProperty<TextSpaceCollapseProperty>(PropertyType.TextSpaceCollapse, TextSpaceCollapseProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextTransform GetTextTransform()
    {
        return GetProperty<TextTransformProperty>(PropertyType.TextTransform, TextTransformProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextUnderlinePosition GetTextUnderlinePosition()
    {
        return GetProperty<TextUnderlinePositionProperty>(PropertyType.TextUnderlinePosition, TextUnderlinePositionProperty.GetDefault()).GetValue().GetKeyword();
    }

    public TextWrap GetTextWrap()
    {
        return GetProperty<TextWrapProperty>(PropertyType.TextWrap, TextWrapProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// Reads the Transform property and returns its list of transforms.
    /// </summary>
    public TransformList GetTransition()
    {
        return GetProperty<TransformProperty>(PropertyType.Transform, TransformProperty.GetDefault()).GetValue().GetTransforms();
    }

    public OriginValue GetTransformOrigin()
    {
        return GetProperty<TransformOriginProperty>(PropertyType.TransformOrigin, TransformOriginProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Returns a new 2D transform group wrapping this style on each call.
    /// </summary>
    public Transform2DBox GetTransform2D()
    {
        return new Transform2DBox(this);
    }

    public TransformStyle GetTransformStyle()
    {
        return GetProperty<TransformStyleProperty>(PropertyType.TransformStyle, TransformStyleProperty.GetDefault()).GetValue().GetKeyword();
    }

    public OffsetValue GetTop()
    {
        return GetProperty<TopProperty>(PropertyType.Top, TopProperty.GetDefault()).GetValue();
    }

    public UnicodeBidi GetUnicodeBidi()
    {
        return GetProperty<UnicodeBidiProperty>(PropertyType.UnicodeBidi, UnicodeBidiProperty.GetDefault()).GetValue().GetKeyword();
    }

    public VerticalAlignValue GetVerticalAlign()
    {
        return GetProperty<VerticalAlignProperty>(PropertyType.VerticalAlign, VerticalAlignProperty.GetDefault()).GetValue();
    }

    public Visibility GetVisibility()
    {
        return GetProperty<VisibilityProperty>(PropertyType.Visibility, VisibilityProperty.GetDefault()).GetValue().GetKeyword();
    }

    public VolumeValue GetVolume()
    {
        return GetProperty<VolumeProperty>(PropertyType.Volume, VolumeProperty.GetDefault()).GetValue();
    }

    public VoiceBalanceValue GetVoiceBalance()
    {
        return GetProperty<VoiceBalanceProperty>(PropertyType.VoiceBalance, VoiceBalanceProperty.GetDefault()).GetValue();
    }

    public VoiceDurationValue GetVoiceDuration()
    {
        return GetProperty<VoiceDurationProperty>(PropertyType.VoiceDuration, VoiceDurationProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Returns the family entries held by the voice-family value.
    /// </summary>
    public IList<VoiceFamilyValue.FamilyEntry> GetVoiceFamily()
    {
        return GetProperty<VoiceFamilyProperty>(PropertyType.VoiceFamily, VoiceFamilyProperty.GetDefault()).GetValue().GetFamilies();
    }

    public WhiteSpace GetWhiteSpace()
    {
        return GetProperty<WhiteSpaceProperty>(PropertyType.WhiteSpace, WhiteSpaceProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// This truncates to int the same way as GetOrphans.
    /// </summary>
    public int GetWidows()
    {
        return (int)GetProperty<WidowsProperty>(PropertyType.Widows, WidowsProperty.GetDefault()).GetValue().GetNumber().ToSingle();
    }

    public OffsetValue GetWidth()
    {
        return GetProperty<WidthProperty>(PropertyType.Width, WidthProperty.GetDefault()).GetValue();
    }

    public SpacingValue GetWordSpacing()
    {
        return GetProperty<WordSpacingProperty>(PropertyType.WordSpacing, WordSpacingProperty.GetDefault()).GetValue();
    }

    public WordBreak GetWordBreak()
    {
        return GetProperty<WordBreakProperty>(PropertyType.WordBreak, WordBreakProperty.GetDefault()).GetValue().GetKeyword();
    }

    public WordWrap GetWordWrap()
    {
        return GetProperty<WordWrapProperty>(PropertyType.WordWrap, WordWrapProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// Reads the writing-mode property and returns its keyword typed as CSSTextAlign.
    /// </summary>
    public CSSTextAlign GetWritingMode()
    {
        return GetProperty<WritingModeProperty>(PropertyType.WritingMode, WritingModeProperty.GetDefault()).GetValue().GetKeyword();
    }

    /// <summary>
    /// z-index is read as an OffsetValue, the same type that Top, Width and Height return.
    /// </summary>
    public OffsetValue GetZIndex()
    {
        return GetProperty<ZIndexProperty>(PropertyType.ZIndex, ZIndexProperty.GetDefault()).GetValue();
    }

    /// <summary>
    /// Returns the color fixed by ApplyAlignment. A child's ApplyAlignment reads it through the
    /// resolver when the child's own color is inherited or not set.
    /// </summary>
    internal System.Drawing.Color GetCachedColor()
    {
        return _color;
    }
}
