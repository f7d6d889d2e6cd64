/*
 * Exposes the resolved CSS values of one element, or of one pseudo-element of it, on top of the
 * cascaded style set held by CssStyleContext. Most getters call ResolveValue with a property type
 * and a newly made default instance, then unwrap the result, often to an enum code through
 * GetCode; shorthand getters instead wrap this style in a new helper object. Pseudo-element styles
 * are built lazily by GetPseudoStyle, which appends the requested pseudo type to this style's node
 * chain, scans the current scope for a matching declaration and caches the outcome, null included.
 * ComputeStyle has to run before ComputedAlignItems, ComputedColor, ContentSource or the default
 * of Content mean anything, because those fields are only assigned there, partly from the parent
 * element's style reached through the MatchContext.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

internal class ElementStyle : CssStyleContext
{
    /// <summary>
    /// Assigned only in ComputeStyle, and there only when align-self resolves to auto; until then
    /// it holds the default value of the AlignItems enum.
    /// </summary>
    private AlignItems computedAlignItems;
    /// <summary>
    /// Color fixed by ComputeStyle, either declared here or copied from the parent; child elements
    /// copy it through ComputedColor when they have no usable color of their own.
    /// </summary>
    private System.Drawing.Color computedColor;
    /// <summary>
    /// Session document captured by ComputeStyle; Content creates its default value from it on
    /// every read, so before ComputeStyle runs that default is created from null.
    /// </summary>
    private ReportDocument contentSource;
    /// <summary>
    /// Cache for GetPseudoStyle keyed by pseudo type; a stored null is a real result meaning no
    /// declaration matched, so the scope is scanned at most once per type.
    /// </summary>
    private Dictionary<PseudoElementType, ElementStyle> pseudoStyles = new Dictionary<PseudoElementType, ElementStyle>();

    /// <summary>
    /// Every shorter constructor forwards to the four-argument one, filling in a null
    /// LayoutSettings, a null pseudo node and a fresh StyleVisitor for whatever it does not take.
    /// </summary>
    internal ElementStyle(CascadedStyleSet styleSet) : this(styleSet, (LayoutSettings)null, (PseudoElementNode)null, new StyleVisitor())
    {
    }

    internal ElementStyle(CascadedStyleSet styleSet, LayoutSettings settings) : this(styleSet, settings, (PseudoElementNode)null, new StyleVisitor())
    {
    }

    internal ElementStyle(CascadedStyleSet styleSet, LayoutSettings settings, StyleVisitor visitor) : this(styleSet, settings, (PseudoElementNode)null, visitor)
    {
    }

    internal ElementStyle(CascadedStyleSet styleSet, LayoutSettings settings, PseudoElementNode pseudoNode) : this(styleSet, settings, pseudoNode, new StyleVisitor())
    {
    }

    internal ElementStyle(CascadedStyleSet styleSet, PseudoElementNode pseudoNode) : this(styleSet, (LayoutSettings)null, pseudoNode, new StyleVisitor())
    {
    }

    internal ElementStyle(CascadedStyleSet styleSet, PseudoElementNode pseudoNode, StyleVisitor visitor) : this(styleSet, (LayoutSettings)null, pseudoNode, visitor)
    {
    }

    /// <summary>
    /// Styles created by GetPseudoStyle pass a pseudo node here and get a null LayoutSettings,
    /// since they use the overload without settings.
    /// </summary>
    internal ElementStyle(CascadedStyleSet styleSet, LayoutSettings settings, PseudoElementNode pseudoNode, StyleVisitor visitor) : base(styleSet, settings, pseudoNode, visitor)
    {
        // A null pseudoNode marks an element's own style, and only that case builds the before and
        // after styles eagerly; pseudo styles pass a node, so they skip this and do not build
        // their own before and after styles.
        if (PseudoElementNode.IsSameNode(pseudoNode, null))
        {
            // Reading BeforeStyle runs GetPseudoStyle, which fills the cache entry and returns
            // null when no declaration matches; only a found style has its MergedCollection
            // visitor merged.
            if (BeforeStyle != null)
            {
                ((MergedCollection)BeforeStyle.Visitor()).Merge();
            }
            if (AfterStyle != null)
            {
                ((MergedCollection)AfterStyle.Visitor()).Merge();
            }
        }
    }

    /// <summary>
    /// Fills the values that depend on the parent element; the parent's style is obtained from
    /// context.Parent().ResolveStyle with the current session, the same session that is stored as
    /// contentSource at the end.
    /// </summary>
    internal void ComputeStyle(MatchContext context)
    {
        // Only align-self:auto takes the parent's align-items. Example: an auto child under an
        // element whose align-items resolves to center gets computedAlignItems = center; with a
        // null parent or a parent that is not an element it gets Stretch.
        if (this.ResolveValue<AlignSelfProperty>(PropertyType.AlignSelf, AlignSelfProperty.CreateDefault()).Value().IsAuto())
        {
            DomNode2 parentNode = context.GetNode().GetParentNode();
            // The NodeType.Element check comes before the as-cast below, so ResolveStyle is only
            // asked about element parents.
            if (parentNode != null && parentNode.GetNodeType() == NodeType.Element)
            {
                ElementStyle parentStyle = context.Parent().ResolveStyle(context.Session(), parentNode as DomElement);
                // This reads the parent's resolved AlignItems, not the parent's
                // ComputedAlignItems.
                computedAlignItems = parentStyle.AlignItems;
            }
            else
            {
                computedAlignItems = AlignItems.Stretch;
            }
        }
        // FindValue gets no default and may yield null; both a null and a color whose ColorValue
        // reports IsDefault fall through to the inherited branch.
        ColorProperty colorProperty = this.FindValue<ColorProperty>(PropertyType.Color);
        if (colorProperty != null && !colorProperty.Value().ColorValue().IsDefault())
        {
            computedColor = colorProperty.Value().Color();
        }
        else
        {
            // Inheritance copies the parent's ComputedColor field, which only the parent's own
            // ComputeStyle assigns; if that has not run, the copied value is the default Color,
            // Color.Empty.
            DomNode2 parentNode = context.GetNode().GetParentNode();
            if (parentNode != null && parentNode.GetNodeType() == NodeType.Element)
            {
                ElementStyle parentStyle = context.Parent().ResolveStyle(context.Session(), parentNode as DomElement);
                computedColor = parentStyle.ComputedColor;
            }
            else
            {
                // With no element parent the color comes from ColorProperty's default instance.
                computedColor = ColorProperty.CreateDefault().Value().Color();
            }
        }
        // Stored after the other two values; nothing above uses it, but the default built in
        // Content does.
        contentSource = context.Session();
    }

    /// <summary>
    /// Each pseudo getter from here to MarkerStyle goes through GetPseudoStyle and returns null
    /// when the current scope holds no declaration whose expression matches that pseudo chain; the
    /// first call for a type decides and caches the answer.
    /// </summary>
    public ElementStyle FirstLineStyle
    {
        get { return GetPseudoStyle(PseudoElementType.FirstLine); }
    }

    public ElementStyle FirstLetterStyle
    {
        get { return GetPseudoStyle(PseudoElementType.FirstLetter); }
    }

    public ElementStyle BeforeStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Before); }
    }

    public ElementStyle AfterStyle
    {
        get { return GetPseudoStyle(PseudoElementType.After); }
    }

    public ElementStyle LinkStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Link); }
    }

    public ElementStyle TargetStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Target); }
    }

    public ElementStyle VisitedStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Visited); }
    }

    public ElementStyle ActiveStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Active); }
    }

    public ElementStyle DefaultStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Default); }
    }

    public ElementStyle SelectionStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Selection); }
    }

    public ElementStyle MarkerStyle
    {
        get { return GetPseudoStyle(PseudoElementType.Marker); }
    }

    /// <summary>
    /// Builds the chain a declaration must match: this style's own chain with pseudoType appended,
    /// or just pseudoType when Element() is null. Example: the style for Before asking for
    /// FirstLetter yields the chain Before, FirstLetter, while an element's own style asking for
    /// Before yields just Before.
    /// </summary>
    private ElementStyle GetPseudoStyle(PseudoElementType pseudoType)
    {
        // ContainsKey is tested rather than the stored value, so a cached null returns at once
        // instead of rescanning.
        if (pseudoStyles.ContainsKey(pseudoType))
        {
            return pseudoStyles[pseudoType];
        }
        PseudoElementNode pseudoNode;
        if (PseudoElementNode.IsDifferentNode(Element(), null))
        {
            // The appending is done on the result of Clone, and GetFirstSibling then steps back to
            // the head so the whole chain is compared below.
            pseudoNode = Element().GetFirstSibling().Clone().GetLastSibling();
            pseudoNode = pseudoNode.LinkNext(new PseudoElementNode(pseudoType)).GetFirstSibling();
        }
        else
        {
            pseudoNode = new PseudoElementNode(pseudoType);
        }
        // Only the existence of a match matters: the new style is built from the whole
        // CurrentScope, not from the matching property, and the loop stops at the first hit.
        foreach (CssProperty property in CurrentScope())
        {
            // Properties with a null expression are skipped; the rest are compared with the whole
            // chain built above, not with pseudoType alone.
            if (PseudoElementNode.IsDifferentNode(property.Expression(), null) && property.Expression().IsStructurallyEqual(pseudoNode))
            {
                // The new style gets the chain's last node, which is the pseudo node just added.
                // Its visitor is a MergedCollection wrapped around this style's visitor. The
                // constructor's cast to MergedCollection relies on this.
                pseudoStyles.Add(pseudoType, new ElementStyle(CurrentScope(), pseudoNode.GetLastSibling(), (StyleVisitor)new MergedCollection(Visitor())));
                break;
            }
        }
        // No property matched, so null is cached for this type.
        if (!pseudoStyles.ContainsKey(pseudoType))
        {
            pseudoStyles.Add(pseudoType, null);
        }
        return pseudoStyles[pseudoType];
    }

    /// <summary>
    /// Shorthand getters like this one create a new wrapper around this style on every read instead
    /// of caching one.
    /// </summary>
    public AnimationProperties BorderShorthand
    {
        get { return new AnimationProperties(this); }
    }

    /// <summary>
    /// Getters in this form pass a newly created default instance to ResolveValue and unwrap the
    /// result; those ending in GetCode return the keyword's enum code rather than the value object.
    /// </summary>
    public AlignContent AlignContent
    {
        get { return this.ResolveValue<AlignContentProperty>(PropertyType.AlignContent, AlignContentProperty.InitialAlignContent()).Value().GetCode(); }
    }

    public AlignmentStyle AlignmentAdjust
    {
        get { return this.ResolveValue<AlignmentAdjustProperty>(PropertyType.AlignmentAdjust, AlignmentAdjustProperty.InitialAlignmentAdjust()).Value(); }
    }

    public AlignmentBaseline AlignmentBaseline
    {
        get { return this.ResolveValue<AlignmentBaselineProperty>(PropertyType.AlignmentBaseline, AlignmentBaselineProperty.CreateBaseline()).Value().GetCode(); }
    }

    public AlignItems AlignItems
    {
        get { return this.ResolveValue<AlignItemsProperty>(PropertyType.AlignItems, AlignItemsProperty.InitialAlignItems()).Value().GetCode(); }
    }

    /// <summary>
    /// Meaningful only after ComputeStyle; for an align-self:auto element it holds the parent's
    /// align-items or Stretch, and unlike AlignItems it is not resolved on read.
    /// </summary>
    public AlignItems ComputedAlignItems
    {
        get { return computedAlignItems; }
    }

    public AzimuthValue Azimuth
    {
        get { return this.ResolveValue<AzimuthProperty>(PropertyType.Azimuth, AzimuthProperty.CreateDefaultAzimuth()).Value(); }
    }

    public BackgroundProperties BackgroundShorthand
    {
        get { return new BackgroundProperties(this); }
    }

    /// <summary>
    /// Returned as the value object itself, with no GetCode step, as in the other getters whose
    /// type is a value class.
    /// </summary>
    public BaselineShiftValue BaselineShift
    {
        get { return this.ResolveValue<BaselineShiftProperty>(PropertyType.BaselineShift, BaselineShiftProperty.CreateDefault()).Value(); }
    }

    public BackfaceVisibility BackfaceVisibility
    {
        get { return this.ResolveValue<BackfaceVisibilityProperty>(PropertyType.BackfaceVisibility, BackfaceVisibilityProperty.DefaultBackfaceVisibility).Value().GetCode(); }
    }

    public BorderResolver2 PaddingShorthand
    {
        get { return new BorderResolver2(this); }
    }

    public BookmarkProperties FontShorthand
    {
        get { return new BookmarkProperties(this); }
    }

    /// <summary>
    /// Bottom, Left, Right, Top, Height, Width and ZIndex all return NullableLengthValue wrappers
    /// rather than plain lengths.
    /// </summary>
    public NullableLengthValue Bottom
    {
        get { return this.ResolveValue<BottomProperty>(PropertyType.Bottom, BottomProperty.CreateDefault()).Value(); }
    }

    public CaptionSide CaptionSide
    {
        get { return this.ResolveValue<CaptionSideProperty>(PropertyType.CaptionSide, CaptionSideProperty.CreateInitial()).Value().GetCode(); }
    }

    public ClearType Clear
    {
        get { return this.ResolveValue<ClearProperty>(PropertyType.Clear, ClearProperty.Create()).Value().GetCode(); }
    }

    public ClipValue Clip
    {
        get { return this.ResolveValue<ClipProperty>(PropertyType.Clip, ClipProperty.CreateDefault()).Value(); }
    }

    public CropValue Crop
    {
        get { return this.ResolveValue<CropProperty>(PropertyType.Crop, CropProperty.Create()).Value; }
    }

    /// <summary>
    /// This resolves the element's own color through ColorSource with this style and does not read
    /// computedColor, so for an element without a color declaration it can differ from
    /// ComputedColor, which ComputeStyle copies from the parent.
    /// </summary>
    public System.Drawing.Color Color
    {
        get { return new ColorSource(this.ResolveValue<ColorProperty>(PropertyType.Color, ColorProperty.CreateDefault()).Value().ColorValue(), this).Color; }
    }

    public ColumnProperties CounterStyle
    {
        get { return new ColumnProperties(this); }
    }

    /// <summary>
    /// The default passed here is rebuilt from contentSource on every read, and whichever value
    /// results has Apply called with this style before it is returned, again on every read.
    /// </summary>
    public GeneratedContent Content
    {
        get
        {
            GeneratedContent content = this.ResolveValue<ContentProperty2>(PropertyType.Content, ContentProperty2.Create(contentSource)).Value();
            content.Apply((CssStyleContext)this);
            return content;
        }
    }

    /// <summary>
    /// Null until ComputeStyle stores the session from its MatchContext.
    /// </summary>
    public ReportDocument ContentSource
    {
        get { return contentSource; }
    }

    public UrlValue CueAfter
    {
        get { return this.ResolveValue<CueAfterProperty>(PropertyType.CueAfter, CueAfterProperty.CreateDefault()).Value(); }
    }

    public UrlValue CueBefore
    {
        get { return this.ResolveValue<CueBeforeProperty>(PropertyType.CueBefore, CueBeforeProperty.CreateInitial()).Value(); }
    }

    public CursorValue Cursor
    {
        get { return this.ResolveValue<CursorProperty>(PropertyType.Cursor, CursorProperty.Initial()).Value; }
    }

    /// <summary>
    /// Returns the shadow list as resolved, with no per-item unwrapping.
    /// </summary>
    public ShadowList BoxShadow
    {
        get { return this.ResolveValue<BoxShadowProperty2>(PropertyType.BoxShadow, BoxShadowProperty2.CreateInitial()).Value(); }
    }

    public BoxSizing BoxSizing
    {
        get { return this.ResolveValue<BoxSizingProperty>(PropertyType.BoxSizing, BoxSizingProperty.Create()).Value().GetCode(); }
    }

    public Break BreakAfter
    {
        get { return this.ResolveValue<BreakAfterProperty>(PropertyType.BreakAfter, BreakAfterProperty.CreateInitial()).Value().GetCode(); }
    }

    public Break BreakBefore
    {
        get { return this.ResolveValue<BreakBeforeProperty>(PropertyType.BreakBefore, BreakBeforeProperty.GetInitial()).Value().GetCode(); }
    }

    public Break BreakInside
    {
        get { return this.ResolveValue<BreakInsideProperty>(PropertyType.BreakInside, BreakInsideProperty.CreateAuto()).Value().GetCode(); }
    }

    public Direction Direction
    {
        get { return this.ResolveValue<DirectionProperty>(PropertyType.Direction, DirectionProperty.GetInitial()).Value().GetCode(); }
    }

    /// <summary>
    /// Returned as the DisplayValue object rather than an enum code, unlike Position or Float.
    /// </summary>
    public DisplayValue Display
    {
        get { return this.ResolveValue<DisplayDeclaration>(PropertyType.Display, DisplayDeclaration.CreateDefault()).Value(); }
    }

    public DominantBaseline DominantBaseline
    {
        get { return this.ResolveValue<DominantBaselineProperty>(PropertyType.DominantBaseline, DominantBaselineProperty.CreateDefault()).Value().GetCode(); }
    }

    public DropInitialProperties FlexShorthand
    {
        get { return new DropInitialProperties(this); }
    }

    public UrlValue Icon
    {
        get { return this.ResolveValue<IconProperty>(PropertyType.Icon, IconProperty.CreateDefault()).Value(); }
    }

    /// <summary>
    /// Unwrapped through GetAngle, the same step Rotation uses.
    /// </summary>
    public CssLength ImageOrientation
    {
        get { return this.ResolveValue<ImageOrientationProperty>(PropertyType.ImageOrientation, ImageOrientationProperty.CreateInitial()).Value().GetAngle(); }
    }

    public ResolutionProperty ImageResolution
    {
        get { return this.ResolveValue<ImageResolutionProperty>(PropertyType.ImageResolution, ImageResolutionProperty.CreateDefault()).Value(); }
    }

    public ImeMode ImeMode
    {
        get { return this.ResolveValue<ImeModeProperty>(PropertyType.ImeMode, ImeModeProperty.CreateDefault()).Value().GetCode(); }
    }

    public AutoKeywordStyle InlineBoxAlign
    {
        get { return this.ResolveValue<InlineBoxAlignProperty>(PropertyType.InlineBoxAlign, InlineBoxAlignProperty.CreateDefault).Value(); }
    }

    public ElevationValue Elevation
    {
        get { return this.ResolveValue<ElevationProperty>(PropertyType.Elevation, ElevationProperty.CreateDefault()).Value(); }
    }

    public EmptyCells EmptyCells
    {
        get { return this.ResolveValue<EmptyCellsProperty>(PropertyType.EmptyCells, EmptyCellsProperty.CreateDefault()).Value().GetCode(); }
    }

    public FloatType Float
    {
        get { return this.ResolveValue<FloatProperty>(PropertyType.Float, FloatProperty.CreateDefault()).Value().GetCode(); }
    }

    public FloatOffsetValue FloatOffset
    {
        get { return this.ResolveValue<FloatOffsetProperty>(PropertyType.FloatOffset, FloatOffsetProperty.CreateDefault()).Value(); }
    }

    public FlexProperties ListStyleShorthand
    {
        get { return new FlexProperties(this); }
    }

    public FontProperties ListShorthand
    {
        get { return new FontProperties(this); }
    }

    public JustifyContent JustifyContent
    {
        get { return this.ResolveValue<JustifyContentProperty>(PropertyType.JustifyContent, JustifyContentProperty.CreateFlexStart()).Value().GetCode(); }
    }

    public GridStyleResolver OutlineShorthand
    {
        get { return new GridStyleResolver(this); }
    }

    public HangingPunctuation HangingPunctuation
    {
        get { return this.ResolveValue<HangingPunctuationDeclaration>(PropertyType.HangingPunctuation, HangingPunctuationDeclaration.CreateDefault()).Value().GetCode(); }
    }

    /// <summary>
    /// Height and Width keep the nullable wrapper, while MinHeight and MinWidth below are unwrapped
    /// to CssLength through GetLength.
    /// </summary>
    public NullableLengthValue Height
    {
        get { return this.ResolveValue<HeightProperty>(PropertyType.Height, HeightProperty.CreateDefault()).Value(); }
    }

    public Hyphens Hyphens
    {
        get { return this.ResolveValue<HyphensProperty>(PropertyType.Hyphens, HyphensProperty.CreateManual()).Value().GetCode(); }
    }

    public TargetStyle TextDecorationShorthand
    {
        get { return new TargetStyle(this); }
    }

    public NullableLengthValue Left
    {
        get { return this.ResolveValue<LeftProperty>(PropertyType.Left, LeftProperty.Create()).Value(); }
    }

    public LengthValue2 LetterSpacing
    {
        get { return this.ResolveValue<LetterSpacingProperty>(PropertyType.LetterSpacing, LetterSpacingProperty.CreateInitial()).Value(); }
    }

    public LineBreak LineBreak
    {
        get { return this.ResolveValue<LineBreakProperty>(PropertyType.LineBreak, LineBreakProperty.CreateDefault).Value().GetCode(); }
    }

    public ExpressionValue LineHeight
    {
        get { return this.ResolveValue<LineHeightProperty>(PropertyType.LineHeight, LineHeightProperty.CreateDefault).Value(); }
    }

    public LineStackingAccessor MarginShorthand
    {
        get { return new LineStackingAccessor(this); }
    }

    public ListStyleProperties PaddingBoxShorthand
    {
        get { return new ListStyleProperties(this); }
    }

    public MarginStyle PauseShorthand
    {
        get { return new MarginStyle(this); }
    }

    /// <summary>
    /// MaxHeight and MaxWidth stay OptionalValue objects, so callers get the wrapper rather than a
    /// length.
    /// </summary>
    public OptionalValue MaxHeight
    {
        get { return this.ResolveValue<MaxHeightProperty>(PropertyType.MaxHeight, MaxHeightProperty.CreateDefault()).Value(); }
    }

    public OptionalValue MaxWidth
    {
        get { return this.ResolveValue<MaxWidthProperty>(PropertyType.MaxWidth, MaxWidthProperty.CreateDefault()).Value(); }
    }

    public CssLength MinHeight
    {
        get { return this.ResolveValue<MinHeightProperty>(PropertyType.MinHeight, MinHeightProperty.DefaultMinHeight).Value().GetLength(); }
    }

    public CssLength MinWidth
    {
        get { return this.ResolveValue<MinWidthProperty>(PropertyType.MinWidth, MinWidthProperty.Initial).Value().GetLength(); }
    }

    public StringOrKeyword MoveTo
    {
        get { return this.ResolveValue<MoveToDeclaration>(PropertyType.MoveTo, MoveToDeclaration.CreateDefault()).Value(); }
    }

    public NavigationResolver VoiceShorthand
    {
        get { return new NavigationResolver(this); }
    }

    public ObjectFit ObjectFit
    {
        get { return this.ResolveValue<ObjectFitProperty>(PropertyType.ObjectFit, ObjectFitProperty.CreateFill()).Value().GetCode(); }
    }

    public BackgroundPosition2 ObjectPosition
    {
        get { return this.ResolveValue<ObjectPositionProperty>(PropertyType.ObjectPosition, ObjectPositionProperty.CreateDefault()).Value(); }
    }

    public MarqueeValues OverflowShorthand
    {
        get { return new MarqueeValues(this); }
    }

    /// <summary>
    /// Reads the numeric value inside the length through GetLength().Value() and returns it as is.
    /// </summary>
    public float Opacity
    {
        get { return this.ResolveValue<OpacityProperty>(PropertyType.Opacity, OpacityProperty.CreateDefault()).Value().GetLength().Value(); }
    }

    /// <summary>
    /// The cast to int truncates toward zero, so a resolved 2.9 gives 2 and -1.5 gives -1; Order
    /// and Widows use the same conversion.
    /// </summary>
    public int Orphans
    {
        get { return (int)this.ResolveValue<OrphansProperty>(PropertyType.Orphans, OrphansProperty.CreateDefault()).Value().GetLength().Value(); }
    }

    public int Order
    {
        // Order's default is passed as the member CreateOrder rather than as a call result; the
        // int conversion matches Orphans.
        get { return (int)this.ResolveValue<OrderProperty>(PropertyType.Order, OrderProperty.CreateOrder).Value().GetLength().Value(); }
    }

    public PageShorthandValues PageShorthand
    {
        get { return new PageShorthandValues(this); }
    }

    public OverflowResolver SpeakShorthand
    {
        get { return new OverflowResolver(this); }
    }

    public OverflowWrap OverflowWrap
    {
        get { return this.ResolveValue<OverflowWrapProperty>(PropertyType.OverflowWrap, OverflowWrapProperty.CreateNormal()).Value().GetCode(); }
    }

    public PaddingResolver PageBreakShorthand
    {
        get { return new PaddingResolver(this); }
    }

    /// <summary>
    /// The three page-break getters each use their own property type and default, and all return
    /// the PageBreak enum code.
    /// </summary>
    public PageBreak PageBreakAfter
    {
        get { return this.ResolveValue<PageBreakAfterProperty>(PropertyType.PageBreakAfter, PageBreakAfterProperty.DefaultPageBreakAfter).Value().GetCode(); }
    }

    public PageBreak PageBreakBefore
    {
        get { return this.ResolveValue<PageBreakBeforeProperty>(PropertyType.PageBreakBefore, PageBreakBeforeProperty.CreateDefault).Value().GetCode(); }
    }

    public PageBreak PageBreakInside
    {
        get { return this.ResolveValue<PageBreakProperty>(PropertyType.PageBreakInside, PageBreakProperty.CreateAuto()).Value().GetCode(); }
    }

    public PagePolicy PagePolicy
    {
        get { return this.ResolveValue<PagePolicyProperty>(PropertyType.PagePolicy, PagePolicyProperty.CreateDefault).Value().GetCode(); }
    }

    public CssPause PageSizeShorthand
    {
        get { return new CssPause(this); }
    }

    public CssLength PitchRange
    {
        get { return this.ResolveValue<PitchRangeProperty>(PropertyType.PitchRange, PitchRangeProperty.CreateInitial()).Value().GetLength(); }
    }

    public PitchProperty Pitch
    {
        get { return this.ResolveValue<PitchProperty2>(PropertyType.Pitch, PitchProperty2.CreateInitial()).Value(); }
    }

    public CssUrlValue PlayDuring
    {
        get { return this.ResolveValue<PlayDuringProperty>(PropertyType.PlayDuring, PlayDuringProperty.DefaultPlayDuring).Value(); }
    }

    /// <summary>
    /// Returned as the PositionType enum code through GetCode.
    /// </summary>
    public PositionType Position
    {
        get { return this.ResolveValue<PositionProperty>(PropertyType.Position, PositionProperty.CreateDefault()).Value().GetCode(); }
    }

    public LengthOrKeyword Perspective
    {
        // Unwrapped through GetNumber rather than GetLength or GetAngle.
        get { return this.ResolveValue<PerspectiveProperty>(PropertyType.Perspective, PerspectiveProperty.CreateNone()).Value().GetNumber(); }
    }

    public PositionProperty2 PerspectiveOrigin
    {
        get { return this.ResolveValue<PerspectiveOriginProperty>(PropertyType.PerspectiveOrigin, PerspectiveOriginProperty.CreateDefault()).Value(); }
    }

    public IList<QuotesValue.QuotePair> Quotes
    {
        // Returns the quote pairs from the resolved value through Pairs.
        get { return this.ResolveValue<QuotesProperty>(PropertyType.Quotes, QuotesProperty.DefaultQuotes).Value().Pairs(); }
    }

    public Resize Resize
    {
        get { return this.ResolveValue<ResizeProperty>(PropertyType.Resize, ResizeProperty.CreateInitial()).Value().GetCode(); }
    }

    public RestProperties RotationShorthand
    {
        get { return new RestProperties(this); }
    }

    public CssLength Richness
    {
        get { return this.ResolveValue<RichnessProperty>(PropertyType.Richness, RichnessProperty.CreateDefault()).Value().GetLength(); }
    }

    /// <summary>
    /// Right's default is passed as the member CreateRight rather than as a call result.
    /// </summary>
    public NullableLengthValue Right
    {
        get { return this.ResolveValue<RightProperty>(PropertyType.Right, RightProperty.CreateRight).Value(); }
    }

    public CssLength Rotation
    {
        get { return this.ResolveValue<RotationProperty>(PropertyType.Rotation, RotationProperty.CreateDefault()).Value().GetAngle(); }
    }

    public BoxEdgeValue RotationPoint
    {
        get { return this.ResolveValue<RotationPointProperty>(PropertyType.RotationPoint, RotationPointProperty.CreateDefault()).Value(); }
    }

    public RubyProperties FontSizeShorthand
    {
        get { return new RubyProperties(this); }
    }

    /// <summary>
    /// The speech getters below resolve in the same way; SpeakHeader, SpeakNumeral, Speak, SpeakAs
    /// and SpeakPunctuation return enum codes, while Stress returns a CssLength.
    /// </summary>
    public SpeakHeader SpeakHeader
    {
        get { return this.ResolveValue<SpeakHeaderProperty>(PropertyType.SpeakHeader, SpeakHeaderProperty.CreateDefault()).Value().GetCode(); }
    }

    public SpeakNumeral SpeakNumeral
    {
        get { return this.ResolveValue<SpeakNumeralProperty>(PropertyType.SpeakNumeral, SpeakNumeralProperty.CreateContinuous()).Value().GetCode(); }
    }

    public Speak Speak
    {
        get { return this.ResolveValue<SpeakProperty>(PropertyType.Speak, SpeakProperty.CreateDefault()).Value().GetCode(); }
    }

    public SpeakAs SpeakAs
    {
        get { return this.ResolveValue<SpeakAsProperty>(PropertyType.SpeakAs, SpeakAsProperty.CreateDefault()).Value().GetCode(); }
    }

    public CssLength Stress
    {
        get { return this.ResolveValue<StressProperty>(PropertyType.Stress, StressProperty.CreateDefault()).Value().GetLength(); }
    }

    public ContentValueList StringSet
    {
        get { return this.ResolveValue<StringSetProperty>(PropertyType.StringSet, StringSetProperty.Initial).Value(); }
    }

    public SpeechRateValue SpeechRate
    {
        get { return this.ResolveValue<SpeechRateDeclaration>(PropertyType.SpeechRate, SpeechRateDeclaration.CreateDefault()).Value(); }
    }

    public SpeakPunctuation SpeakPunctuation
    {
        get { return this.ResolveValue<SpeakPunctuationProperty>(PropertyType.SpeakPunctuation, SpeakPunctuationProperty.CreateDefault()).Value().GetCode(); }
    }

    /// <summary>
    /// Unwrapped to a CssLength through GetLength.
    /// </summary>
    public CssLength TabSize
    {
        get { return this.ResolveValue<TabSizeProperty>(PropertyType.TabSize, TabSizeProperty.Initial()).Value().GetLength(); }
    }

    public TableLayout TableLayout
    {
        get { return this.ResolveValue<TableLayoutProperty>(PropertyType.TableLayout, TableLayoutProperty.CreateAuto()).Value().GetCode(); }
    }

    /// <summary>
    /// Direction is read first so that only the default instance passed to ResolveValue changes:
    /// Ltr gets the left default, and any other direction, such as Rtl, gets the right default.
    /// </summary>
    public TextAlign TextAlign
    {
        get
        {
            if (Direction == Direction.Ltr)
            {
                return this.ResolveValue<TextAlignProperty2>(PropertyType.TextAlign, TextAlignProperty2.CreateLeft()).Value().GetCode();
            }
            return this.ResolveValue<TextAlignProperty2>(PropertyType.TextAlign, TextAlignProperty2.CreateRight()).Value().GetCode();
        }
    }

    public TextAlignLast TextAlignLast
    {
        get { return this.ResolveValue<TextAlignLastProperty>(PropertyType.TextAlignLast, TextAlignLastProperty.Auto).Value().GetCode(); }
    }

    public TextCombineProperty TextCombineHorizontal
    {
        get { return this.ResolveValue<TextCombineHorizontalProperty>(PropertyType.TextCombineHorizontal, TextCombineHorizontalProperty.CreateInitial()).Value(); }
    }

    public TextCombineMode TextCombineMode
    {
        get { return this.ResolveValue<TextCombineModeProperty>(PropertyType.TextCombineMode, TextCombineModeProperty.CreateInitial()).Value().GetCode(); }
    }

    public TextDecorationResolver TextShorthand
    {
        get { return new TextDecorationResolver(this); }
    }

    public TextEmphasisResolver TextEmphasisShorthand
    {
        get { return new TextEmphasisResolver(this); }
    }

    /// <summary>
    /// Unwrapped to a CssLength through GetLength, like TabSize.
    /// </summary>
    public CssLength TextIndent
    {
        get { return this.ResolveValue<TextIndentProperty>(PropertyType.TextIndent, TextIndentProperty.CreateDefault()).Value().GetLength(); }
    }

    public TextJustify TextJustify
    {
        get { return this.ResolveValue<TextJustifyProperty>(PropertyType.TextJustify, TextJustifyProperty.CreateDefault).Value().GetCode(); }
    }

    public TextHeight TextHeight
    {
        get { return this.ResolveValue<TextHeightProperty>(PropertyType.TextHeight, TextHeightProperty.Initial).Value().GetCode(); }
    }

    public TextOrientation TextOrientation
    {
        get { return this.ResolveValue<TextOrientationProperty>(PropertyType.TextOrientation, TextOrientationProperty.MixedRight).Value().GetCode(); }
    }

    /// <summary>
    /// Returns the resolved value list itself.
    /// </summary>
    public ValueList2 TextOverflow
    {
        get { return this.ResolveValue<TextOverflowProperty>(PropertyType.TextOverflow, TextOverflowProperty.CreateDefault()).Value(); }
    }

    public CssBorderValue TextShadow
    {
        get { return this.ResolveValue<TextShadowProperty>(PropertyType.TextShadow, TextShadowProperty.CreateDefault()).Value(); }
    }

    public TextSpaceCollapse TextSpaceCollapse
    {
        get { return this.ResolveValue<TextSpaceCollapseProperty>(PropertyType.TextSpaceCollapse, TextSpaceCollapseProperty.CreateCollapsed()).Value().GetCode(); }
    }

    public TextTransform TextTransform
    {
        get { return this.ResolveValue<TextTransformProperty>(PropertyType.TextTransform, TextTransformProperty.CreateDefault()).Value().GetCode(); }
    }

    public TextUnderlinePosition TextUnderlinePosition
    {
        get { return this.ResolveValue<TextUnderlinePositionProperty>(PropertyType.TextUnderlinePosition, TextUnderlinePositionProperty.DefaultTextUnderlinePosition).Value().GetCode(); }
    }

    public TextWrap TextWrap
    {
        get { return this.ResolveValue<TextWrapProperty>(PropertyType.TextWrap, TextWrapProperty.CreateDefault).Value().GetCode(); }
    }

    public Output Transform
    {
        // Unwrapped through GetOutput before returning.
        get { return this.ResolveValue<TransformProperty>(PropertyType.Transform, TransformProperty.CreateDefault()).Value().GetOutput(); }
    }

    public PositionProperty2 TransformOrigin
    {
        get { return this.ResolveValue<TransformOriginProperty>(PropertyType.TransformOrigin, TransformOriginProperty.Initial()).Value(); }
    }

    public CssTransition TransitionShorthand
    {
        get { return new CssTransition(this); }
    }

    public TransformStyle TransformStyle
    {
        get { return this.ResolveValue<TransformStyleProperty>(PropertyType.TransformStyle, TransformStyleProperty.CreateDefault()).Value().GetCode(); }
    }

    /// <summary>
    /// Returned as the NullableLengthValue wrapper, the same as Bottom, Left and Right.
    /// </summary>
    public NullableLengthValue Top
    {
        get { return this.ResolveValue<TopProperty>(PropertyType.Top, TopProperty.CreateDefault()).Value(); }
    }

    public UnicodeBidi UnicodeBidi
    {
        get { return this.ResolveValue<UnicodeBidiProperty>(PropertyType.UnicodeBidi, UnicodeBidiProperty.CreateDefault).Value().GetCode(); }
    }

    public VerticalAlignStyle VerticalAlign
    {
        get { return this.ResolveValue<VerticalAlignProperty>(PropertyType.VerticalAlign, VerticalAlignProperty.CreateDefault()).Value(); }
    }

    public Visibility Visibility
    {
        get { return this.ResolveValue<VisibilityProperty>(PropertyType.Visibility, VisibilityProperty.CreateDefault()).Value().GetCode(); }
    }

    public VolumeRule Volume
    {
        // Volume, VoiceBalance and VoiceDuration return their value objects directly.
        get { return this.ResolveValue<VolumeProperty2>(PropertyType.Volume, VolumeProperty2.CreateInitial()).Value(); }
    }

    public VoiceBalanceValue VoiceBalance
    {
        get { return this.ResolveValue<VoiceBalanceProperty>(PropertyType.VoiceBalance, VoiceBalanceProperty.CreateDefault()).Value(); }
    }

    public AuralTime VoiceDuration
    {
        get { return this.ResolveValue<VoiceDurationProperty>(PropertyType.VoiceDuration, VoiceDurationProperty.DefaultVoiceDuration).Value(); }
    }

    public IList<CssValueList.ListItem2> VoiceFamily
    {
        // Returns the list items through Items rather than the list value itself.
        get { return this.ResolveValue<VoiceFamilyProperty>(PropertyType.VoiceFamily, VoiceFamilyProperty.Initial).Value().Items(); }
    }

    public WhiteSpace WhiteSpace
    {
        get { return this.ResolveValue<WhiteSpaceProperty2>(PropertyType.WhiteSpace, WhiteSpaceProperty2.DefaultWhiteSpace).Value().GetCode(); }
    }

    public int Widows
    {
        // Truncated to int the same way as Orphans.
        get { return (int)this.ResolveValue<WidowsProperty>(PropertyType.Widows, WidowsProperty.CreateDefault()).Value().GetLength().Value(); }
    }

    public NullableLengthValue Width
    {
        // Width's default is passed as the member CreateDefault rather than as a call result.
        get { return this.ResolveValue<WidthProperty>(PropertyType.Width, WidthProperty.CreateDefault).Value(); }
    }

    public LengthValue2 WordSpacing
    {
        get { return this.ResolveValue<WordSpacingProperty>(PropertyType.WordSpacing, WordSpacingProperty.CreateDefault()).Value(); }
    }

    public WordBreak WordBreak
    {
        get { return this.ResolveValue<WordBreakProperty>(PropertyType.WordBreak, WordBreakProperty.CreateDefault()).Value().GetCode(); }
    }

    public WordWrap WordWrap
    {
        get { return this.ResolveValue<WordWrapProperty>(PropertyType.WordWrap, WordWrapProperty.DefaultWordWrap).Value().GetCode(); }
    }

    public CSSTextAlign WritingMode
    {
        get { return this.ResolveValue<TextAlignProperty>(PropertyType.WritingMode, TextAlignProperty.CreateDefault()).Value().GetCode(); }
    }

    public NullableLengthValue ZIndex
    {
        // ZIndex is returned as a NullableLengthValue, with the member CreateZIndex as its
        // default.
        get { return this.ResolveValue<ZIndexProperty>(PropertyType.ZIndex, ZIndexProperty.CreateZIndex).Value(); }
    }

    /// <summary>
    /// Returns the field set by ComputeStyle; a child's ComputeStyle reads it from the parent's
    /// style when the child has no usable color declaration.
    /// </summary>
    internal System.Drawing.Color ComputedColor
    {
        get { return computedColor; }
    }
}
