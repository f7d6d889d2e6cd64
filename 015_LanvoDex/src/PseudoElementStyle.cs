/*
 * Holds the computed style of one margin-box node, with one getter per CSS property and lazily
 * built styles for its pseudo-elements. Most getters call the inherited GetActualValue with a
 * property type and a freshly built default, then unwrap the result. The rest return accessor
 * objects that wrap this style. Every constructor funnels into the four-argument one, which, for a
 * style with no selector, builds the Before and After styles at once and applies their option
 * copiers. GetPseudoStyle extends the selector, matches it against the node's rules and caches
 * each result, null included. ApplyFormatting alone fills the three cached fields, so
 * GetAlignItems, GetFontColor, GetContentSource and GetContent depend on it having run.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Dom;

/// <summary>
/// Computed style of a node, with access to the styles of its pseudo-elements.
/// </summary>
class PseudoElementStyle : StyleNode
{
    /// <summary>
    /// Set only by ApplyFormatting, and only when align-self is auto. In any other case it keeps
    /// what it held, which for a fresh object is default(AlignItems). GetAlignItems reads it back.
    /// </summary>
    private AlignItems alignItems;
    /// <summary>
    /// Resolved text color cached by ApplyFormatting. Child styles whose color is undeclared or
    /// currentColor read it through GetFontColor. If this style's ApplyFormatting has not run, they
    /// inherit default(System.Drawing.Color), which is Color.Empty.
    /// </summary>
    private System.Drawing.Color fontColor;
    /// <summary>
    /// Recorded by ApplyFormatting and null until then. GetContent builds its default content value
    /// from it.
    /// </summary>
    private ContentSource contentSource;

    /// <summary>
    /// Creates a new PseudoElementStyle object.
    /// </summary>
    /// <param name="node">The node the style belongs to</param>
    internal PseudoElementStyle(MarginBoxContent node) : this(node, null, null, new StyleOptions()) {
    }

    /// <summary>
    /// Takes a rule but no selector, so construction still creates the Before and After styles.
    /// </summary>
    internal PseudoElementStyle(MarginBoxContent node, StyleRule styleRule) : this(node, styleRule, null, new StyleOptions()) { }

    /// <summary>
    /// Creates a new PseudoElementStyle object.
    /// </summary>
    /// <param name="node">The node the style belongs to</param>
    internal PseudoElementStyle(MarginBoxContent node, StyleRule styleRule, StyleOptions options) : this(node, styleRule, null, options) { }

    /// <summary>
    /// Because a selector is passed, the main constructor skips its Before/After step for this
    /// style.
    /// </summary>
    internal PseudoElementStyle(MarginBoxContent node, StyleRule styleRule, StyleSelector selector) : this(node, styleRule, selector, new StyleOptions()) { }

    /// <summary>
    /// Takes a selector and no rule, with a new StyleOptions for each instance. The selector again
    /// suppresses the Before/After step.
    /// </summary>
    internal PseudoElementStyle(MarginBoxContent node, StyleSelector selector) : this(node, null, selector, new StyleOptions()) {
    }

    /// <summary>
    /// Same as the selector-only form, but with caller-supplied options in place of a fresh
    /// StyleOptions.
    /// </summary>
    internal PseudoElementStyle(MarginBoxContent node, StyleSelector selector, StyleOptions options) : this(node, null, selector, options) {
    }


    /// <summary>
    /// Caches pseudo-element styles by type. A null value means the lookup ran and no rule matched,
    /// so ContainsKey, not the stored value, tells whether a lookup already happened. C# runs this
    /// initializer before the base constructor, so the dictionary exists when the constructor body
    /// calls Before and After.
    /// </summary>
    private Dictionary<PseudoElementType, PseudoElementStyle> pseudoStyles = new Dictionary<PseudoElementType, PseudoElementStyle>();

    /// <summary>
    /// Every overload ends here. The base receives all four arguments. Then, only for a style
    /// without a selector, the body forces Before and After to be looked up and built.
    /// </summary>
    internal PseudoElementStyle(MarginBoxContent node, StyleRule styleRule, StyleSelector selector, StyleOptions options) : base(node, styleRule, selector, options) { 
        if(selector == null)
        {
            // Before() returns null when no rule matches, and this check keeps Options from being
            // called on null. The second call is a cache hit, so the rules are not scanned twice.
            if(this.Before()!=null)
            {
                ((PropertyCopier)this.Before().Options()).Apply();
            }
            // Same step for After. It runs after Before, so the Before style is already cached.
            if(this.After()!=null)
            {
                ((PropertyCopier)this.After().Options()).Apply();
            }
        }
    }

    /// <summary>
    /// Resolves the values that depend on the parent element: align-items when align-self is auto,
    /// and the inherited text color. It also stores the context's source. The parent's style comes
    /// from the context's resolver for the same source. For color, the parent's cached fontColor is
    /// read, so the result depends on the parent having been formatted.
    /// </summary>
    internal void ApplyFormatting(MatchContext context) {
        // Only an auto align-self takes its alignment from the parent. Any other align-self leaves
        // alignItems as it was.
        if(this.GetActualValue<AlignSelfProperty>(PropertyType.AlignSelf,AlignSelfProperty.CreateDefaultValue()).Value().IsAuto()) {
            // Both a missing parent and a parent that is not an element fall back to Stretch.
            if(context.Node().Parent()!=null && context.Node().Parent().NodeType()==NodeType.Element) {
                // The as-cast yields an ElementNode because NodeType was just checked to be
                // Element.
                PseudoElementStyle parentStyle=context.Resolver().GetStyle(context.Source(),context.Node().Parent() as ElementNode);
                // Takes the parent's declared or default align-items, not the parent's own
                // alignItems field, so an auto on the parent does not chain further up.
                this.alignItems=parentStyle.GetActualAlignItems();
            } else {
                this.alignItems=AlignItems.Stretch;
            }
        }
        // A null result means this style declares no color. That case and currentColor both go to
        // the inherit branch.
        ColorValue colorValue=this.GetDeclaredValue<ColorValue>(PropertyType.Color);
        // Example: a declared red stores red's actual value. A declared currentColor falls through
        // to the parent or default branch.
        if(colorValue!=null && !colorValue.Value().Specified().IsCurrentColor()) {
            this.fontColor=colorValue.Value().ActualValue();
        } else if(context.Node().Parent()!=null && context.Node().Parent().NodeType()==NodeType.Element) {
            PseudoElementStyle parentStyle=context.Resolver().GetStyle(context.Source(),context.Node().Parent() as ElementNode);
            this.fontColor=parentStyle.GetFontColor();
        } else {
            // No element parent: the color property's default value is used.
            this.fontColor=ColorValue.CreateDefaultValue().Value().ActualValue();
        }
        // Stored last. From now on, GetContent builds its default from this source rather than
        // from null.
        this.contentSource=context.Source();
    }

    /// <summary>
    /// Like each pseudo-element getter below, this returns null when no rule matches. The first
    /// call for a type caches its result, null included.
    /// </summary>
    public PseudoElementStyle FirstLine() {
        return this.GetPseudoStyle(PseudoElementType.FirstLine);
    }

    public PseudoElementStyle FirstLetter() {
        return this.GetPseudoStyle(PseudoElementType.FirstLetter);
    }

    public PseudoElementStyle Before() {
        return this.GetPseudoStyle(PseudoElementType.Before);
    }

    public PseudoElementStyle After() {
        return this.GetPseudoStyle(PseudoElementType.After);
    }

    /// <summary>
    /// Link, Target, Visited, Active and Default share the same lookup and cache as the
    /// pseudo-element getters.
    /// </summary>
    public PseudoElementStyle Link() {
        return this.GetPseudoStyle(PseudoElementType.Link);
    }

    public PseudoElementStyle Target() {
        return this.GetPseudoStyle(PseudoElementType.Target);
    }

    public PseudoElementStyle Visited() {
        return this.GetPseudoStyle(PseudoElementType.Visited);
    }

    public PseudoElementStyle Active() {
        return this.GetPseudoStyle(PseudoElementType.Active);
    }

    public PseudoElementStyle Default() {
        return this.GetPseudoStyle(PseudoElementType.Default);
    }

    public PseudoElementStyle Selection() {
        return this.GetPseudoStyle(PseudoElementType.Selection);
    }

    public PseudoElementStyle Marker() {
        return this.GetPseudoStyle(PseudoElementType.Marker);
    }

    /// <summary>
    /// Builds the pseudo-element selector and finds the first of the node's rules whose selector
    /// matches it. It then caches either the new style or null, so each type is looked up at most
    /// once per style object.
    /// </summary>
    private PseudoElementStyle GetPseudoStyle(PseudoElementType pseudoElementType) {
        // Cache hit, including a null cached by an earlier miss.
        if(this.pseudoStyles.ContainsKey(pseudoElementType))
            return this.pseudoStyles[pseudoElementType];
        StyleSelector selector;
        if(this.Selector()!=null) {
            // Works on a clone of this style's own selector. The pseudo-element part is appended
            // to that clone, and the result is cloned again. Example: a style whose selector is p
            // looks up p followed by the Before part.
            selector=this.Selector().Clone().Builder().Build();
            selector=selector.Append(new StyleSelector(pseudoElementType)).Clone();
        } else {
            // Without its own selector, the pseudo-element part stands alone.
            selector=new StyleSelector(pseudoElementType);
        }
        // Walks the rules the node enumerates, in that order. A rule with no selector is skipped.
        foreach(SelectorRule rule in this.Node()) {
            if(rule.Selector()!=null && rule.Selector().Matches(selector)) {
                // The first match wins. The child gets the normalized selector and a
                // PropertyCopier over this style's options, which the main constructor later casts
                // back. When that selector is non-null, the child does not build its own Before
                // and After.
                this.pseudoStyles.Add(pseudoElementType,new PseudoElementStyle(this.Node(),selector.Normalize(),new PropertyCopier(this.Options())));
                // Stopping at the first match means at most one Add runs here, so several matching
                // rules cannot cause a duplicate-key exception.
                break;
            }
        }
        // No rule matched. Caching null makes later calls return at once instead of rescanning the
        // rules.
        if(!this.pseudoStyles.ContainsKey(pseudoElementType))
            this.pseudoStyles.Add(pseudoElementType,null);
        return this.pseudoStyles[pseudoElementType];
    }

    /// <summary>
    /// Returns a new inspector on every call. Nothing is cached.
    /// </summary>
    public StyleInspector GetInspector() {
        return new StyleInspector(this);
    }

    /// <summary>
    /// Most getters below follow this pattern: GetActualValue with the property type and a default,
    /// then Value() and often ActualValue() to unwrap. The default is an argument, so it is created
    /// on every call even when a declaration exists.
    /// </summary>
    public AlignContent GetActualAlignContent() {
        return this.GetActualValue<AlignContentProperty>(PropertyType.AlignContent,AlignContentProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public AlignmentAdjustValue GetActualAlignmentAdjust() {
        return this.GetActualValue<AlignmentAdjustProperty>(PropertyType.AlignmentAdjust,AlignmentAdjustProperty.CreateDefaultValue()).Value();
    }

    public AlignmentBaseline GetAlignmentBaseline() {
        return this.GetActualValue<AlignmentBaselineProperty>(PropertyType.AlignmentBaseline,AlignmentBaselineProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Reads align-items as declared or defaulted. GetAlignItems, by contrast, returns the value
    /// that ApplyFormatting resolved from the parent.
    /// </summary>
    public AlignItems GetActualAlignItems() {
        return this.GetActualValue<AlignItemsProperty>(PropertyType.AlignItems,AlignItemsProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Returns the field set by ApplyFormatting. Before that call it is default(AlignItems), and a
    /// non-auto align-self leaves it unchanged.
    /// </summary>
    public AlignItems GetAlignItems() {
        return this.alignItems;
    }

    public AzimuthValue GetActualAzimuth() {
        return this.GetActualValue<AzimuthProperty>(PropertyType.Azimuth,AzimuthProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Accessor objects such as this one wrap the style and are created anew on every call, so they
    /// hold no state of their own between calls.
    /// </summary>
    public BackgroundAccessor GetActualBackground() {
        return new BackgroundAccessor(this);
    }

    public BaselineShiftValue GetBaselineShift() {
        return this.GetActualValue<BaselineShiftProperty>(PropertyType.BaselineShift,BaselineShiftProperty.CreateDefaultValue()).Value();
    }

    public BackfaceVisibility GetActualBackfaceVisibility() {
        return this.GetActualValue<BackfaceVisibilityProperty>(PropertyType.BackfaceVisibility,BackfaceVisibilityProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public BorderAccessor GetActualBorder() {
        return new BorderAccessor(this);
    }

    /// <summary>
    /// Like the accessors, it builds a new BookmarkProperties over this style on each call.
    /// </summary>
    public BookmarkProperties GetBookmark() {
        return new BookmarkProperties(this);
    }

    public BoxOffsetValue GetActualBottom() {
        return this.GetActualValue<BottomProperty>(PropertyType.Bottom,BottomProperty.CreateDefaultValue()).Value();
    }

    public CaptionSide GetCaptionSide() {
        return this.GetActualValue<CaptionSideProperty>(PropertyType.CaptionSide,CaptionSideProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public ClearType GetClear() {
        return this.GetActualValue<ClearProperty>(PropertyType.Clear,ClearProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public ClipValue GetClip() {
        return this.GetActualValue<ClipProperty>(PropertyType.Clip,ClipProperty.CreateDefaultValue()).Value();
    }

    public CropValue GetCrop() {
        return this.GetActualValue<CropProperty>(PropertyType.Crop,CropProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Builds a color from the specified value with this style as context. GetFontColor instead
    /// returns the color cached by ApplyFormatting.
    /// </summary>
    public System.Drawing.Color GetActualColor() {
        return new ColorBuilder(this.GetActualValue<ColorValue>(PropertyType.Color,ColorValue.CreateDefaultValue()).Value().Specified(),this).Build();
    }

    public CounterAccessor GetCounters() {
        return new CounterAccessor(this);
    }

    /// <summary>
    /// The default content depends on contentSource, so before ApplyFormatting it is created for a
    /// null source. Apply runs on the value with this style on every call before it is returned.
    /// </summary>
    public ContentValue GetContent() {
        ContentValue content=this.GetActualValue<ContentProperty>(PropertyType.Content,ContentProperty.CreateForSource(this.contentSource)).Value();
        content.Apply(this);
        return content;
    }

    public ContentSource GetContentSource() {
        return this.contentSource;
    }

    public CueValue GetCueAfter() {
        return this.GetActualValue<CueAfterProperty>(PropertyType.CueAfter,CueAfterProperty.CreateDefaultValue()).Value();
    }

    public CueValue GetCueBefore() {
        return this.GetActualValue<CueBeforeProperty>(PropertyType.CueBefore,CueBeforeProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// The cursor default comes from Initial() rather than CreateDefaultValue. It is passed the
    /// same way.
    /// </summary>
    public CursorValue GetActualCursor() {
        return this.GetActualValue<CursorProperty>(PropertyType.Cursor,CursorProperty.Initial()).Value();
    }

    public ShadowValue GetActualBoxShadow() {
        return this.GetActualValue<BoxShadowProperty>(PropertyType.BoxShadow,BoxShadowProperty.CreateDefaultValue()).Value();
    }

    public BoxSizing GetActualBoxSizing() {
        return this.GetActualValue<BoxSizingProperty>(PropertyType.BoxSizing,BoxSizingProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public Break GetActualBreakAfter() {
        return this.GetActualValue<BreakAfterProperty>(PropertyType.BreakAfter,BreakAfterProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public Break GetActualBreakBefore() {
        return this.GetActualValue<BreakBeforeProperty>(PropertyType.BreakBefore,BreakBeforeProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public Break GetBreakInside() {
        return this.GetActualValue<BreakInsideProperty>(PropertyType.BreakInside,BreakInsideProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public Direction GetDirection() {
        return this.GetActualValue<DirectionProperty>(PropertyType.Direction,DirectionProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Returns the whole DisplayValue rather than an unwrapped enum.
    /// </summary>
    public DisplayValue GetActualDisplay() {
        return this.GetActualValue<DisplayProperty>(PropertyType.Display,DisplayProperty.CreateDefaultValue()).Value();
    }

    public DominantBaseline GetActualDominantBaseline() {
        return this.GetActualValue<DominantBaselineProperty>(PropertyType.DominantBaseline,DominantBaselineProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public MarkerAccessor GetActualMarker() {
        return new MarkerAccessor(this);
    }

    public CueValue GetIcon() {
        return this.GetActualValue<IconProperty>(PropertyType.Icon,IconProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Returns only the angle part of the image-orientation value.
    /// </summary>
    public CssLength GetImageOrientation() {
        return this.GetActualValue<ImageOrientationProperty>(PropertyType.ImageOrientation,ImageOrientationProperty.Default()).Value().Angle();
    }

    public ImageResolutionValue GetActualImageResolution() {
        return this.GetActualValue<ImageResolutionProperty>(PropertyType.ImageResolution,ImageResolutionProperty.CreateDefaultValue()).Value();
    }

    public ImeMode GetImeMode() {
        return this.GetActualValue<ImeModeProperty>(PropertyType.ImeMode,ImeModeProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public InlineBoxAlignValue GetInlineBoxAlign() {
        return this.GetActualValue<InlineBoxAlignProperty>(PropertyType.InlineBoxAlign,InlineBoxAlignProperty.CreateDefaultValue()).Value();
    }

    public ElevationValue GetActualElevation() {
        return this.GetActualValue<ElevationProperty>(PropertyType.Elevation,ElevationProperty.CreateDefaultValue()).Value();
    }

    public EmptyCells GetEmptyCells() {
        return this.GetActualValue<EmptyCellsProperty>(PropertyType.EmptyCells,EmptyCellsProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public FloatType GetActualFloat() {
        return this.GetActualValue<FloatProperty>(PropertyType.Float,FloatProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public FloatOffsetValue GetActualFloatOffset() {
        return this.GetActualValue<FloatOffsetProperty>(PropertyType.FloatOffset,FloatOffsetProperty.CreateDefault()).Value();
    }

    public FloatStyleAccessor GetFloatStyle() {
        return new FloatStyleAccessor(this);
    }

    public FontAccessor GetActualFont() {
        return new FontAccessor(this);
    }

    public JustifyContent GetJustifyContent() {
        return this.GetActualValue<JustifyContentProperty>(PropertyType.JustifyContent,JustifyContentProperty.CreateDefault()).Value().ActualValue();
    }

    public JustifyAccessor GetJustify() {
        return new JustifyAccessor(this);
    }

    public HangingPunctuation GetActualHangingPunctuation() {
        return this.GetActualValue<HangingPunctuationProperty>(PropertyType.HangingPunctuation,HangingPunctuationProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Height, like width and the box offsets, returns the BoxOffsetValue without calling
    /// ActualValue on it.
    /// </summary>
    public BoxOffsetValue GetHeight() {
        return this.GetActualValue<HeightProperty>(PropertyType.Height,HeightProperty.CreateDefaultValue()).Value();
    }

    public Hyphens GetHyphens() {
        return this.GetActualValue<HyphensProperty>(PropertyType.Hyphens,HyphensProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TargetAccessor GetTargetProperties() {
        return new TargetAccessor(this);
    }

    public BoxOffsetValue GetActualLeft() {
        return this.GetActualValue<LeftProperty>(PropertyType.Left,LeftProperty.CreateDefaultValue()).Value();
    }

    public SpacingValue GetLetterSpacing() {
        return this.GetActualValue<LetterSpacingProperty>(PropertyType.LetterSpacing,LetterSpacingProperty.CreateDefaultValue()).Value();
    }

    public LineBreak GetLineBreak() {
        return this.GetActualValue<LineBreakProperty>(PropertyType.LineBreak,LineBreakProperty.Initial()).Value().ActualValue();
    }

    public LineHeightValue GetActualLineHeight() {
        // Line height is read through its own property class and default, like the other
        // properties.
        return this.GetActualValue<LineHeightProperty>(PropertyType.LineHeight,LineHeightProperty.CreateDefaultValue()).Value();
    }

    public LineAccessor GetLine() {
        return new LineAccessor(this);
    }

    public MarginAccessor GetActualMargin() {
        return new MarginAccessor(this);
    }

    public PaddingAccessor GetPadding() {
        return new PaddingAccessor(this);
    }

    public MaxSizeValue GetMaxHeight() {
        return this.GetActualValue<MaxHeightProperty>(PropertyType.MaxHeight,MaxHeightProperty.CreateDefaultValue()).Value();
    }

    public MaxSizeValue GetMaxWidth() {
        return this.GetActualValue<MaxWidthProperty>(PropertyType.MaxWidth,MaxWidthProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Min sizes are unwrapped to a CssLength, while the max-size getters above return the whole
    /// MaxSizeValue.
    /// </summary>
    public CssLength GetActualMinHeight() {
        return this.GetActualValue<MinHeightProperty>(PropertyType.MinHeight,MinHeightProperty.CreateDefaultValue()).Value().Length();
    }

    public CssLength GetMinWidth() {
        return this.GetActualValue<MinWidthProperty>(PropertyType.MinWidth,MinWidthProperty.CreateDefaultValue()).Value().Length();
    }

    public MoveToValue GetMoveTo() {
        return this.GetActualValue<MoveToProperty>(PropertyType.MoveTo,MoveToProperty.CreateDefaultValue()).Value();
    }

    public OffsetAccessor GetOffset() {
        return new OffsetAccessor(this);
    }

    public ObjectFit GetObjectFit() {
        return this.GetActualValue<ObjectFitProperty>(PropertyType.ObjectFit,ObjectFitProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public ObjectPositionValue GetActualObjectPosition() {
        return this.GetActualValue<ObjectPositionProperty>(PropertyType.ObjectPosition,ObjectPositionProperty.CreateDefaultValue()).Value();
    }

    public OpacityAccessor GetOpacityStyle() {
        return new OpacityAccessor(this);
    }

    /// <summary>
    /// Unwraps to the length's numeric value, returned as a float.
    /// </summary>
    public float GetActualOpacity() {
        return this.GetActualValue<OpacityProperty>(PropertyType.Opacity,OpacityProperty.CreateDefaultValue()).Value().Length().Value();
    }

    /// <summary>
    /// The int cast drops any fraction toward zero: a value of 2.7 gives 2. GetActualOrder and
    /// GetWidows use the same cast.
    /// </summary>
    public int GetActualOrphans() {
        return (int)this.GetActualValue<OrphansProperty>(PropertyType.Orphans,OrphansProperty.CreateDefaultValue()).Value().Length().Value();
    }

    public int GetActualOrder() {
        return (int)this.GetActualValue<OrderProperty>(PropertyType.Order,OrderProperty.CreateDefaultValue()).Value().Length().Value();
    }

    public OutlineEffectAccessor GetOutlineEffect() {
        return new OutlineEffectAccessor(this);
    }

    public OutlineAccessor GetActualOutline() {
        return new OutlineAccessor(this);
    }

    public OverflowWrap GetOverflowWrap() {
        return this.GetActualValue<OverflowWrapProperty>(PropertyType.OverflowWrap,OverflowWrapProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public OverflowAccessor GetOverflow() {
        return new OverflowAccessor(this);
    }

    /// <summary>
    /// The page-break-after default comes from CreateAuto, unlike the before and inside getters,
    /// which use CreateDefaultValue.
    /// </summary>
    public PageBreak GetActualPageBreakAfter() {
        return this.GetActualValue<PageBreakAfterProperty>(PropertyType.PageBreakAfter,PageBreakAfterProperty.CreateAuto()).Value().ActualValue();
    }

    public PageBreak GetActualPageBreakBefore() {
        return this.GetActualValue<PageBreakBeforeProperty>(PropertyType.PageBreakBefore,PageBreakBeforeProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public PageBreak GetActualPageBreakInside() {
        return this.GetActualValue<PageBreakInsideProperty>(PropertyType.PageBreakInside,PageBreakInsideProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public PagePolicy GetPagePolicy() {
        return this.GetActualValue<PagePolicyProperty>(PropertyType.PagePolicy,PagePolicyProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public PaddingValueAccessor GetPaddingValues() {
        return new PaddingValueAccessor(this);
    }

    /// <summary>
    /// Speech lengths such as pitch range, richness and stress return only the Length part of their
    /// value.
    /// </summary>
    public CssLength GetPitchRange() {
        return this.GetActualValue<PitchRangeProperty>(PropertyType.PitchRange,PitchRangeProperty.CreateDefaultValue()).Value().Length();
    }

    public PitchValue GetPitch() {
        return this.GetActualValue<PitchProperty>(PropertyType.Pitch,PitchProperty.CreateDefaultValue()).Value();
    }

    public UrlValue GetActualPlayDuring() {
        return this.GetActualValue<PlayDuringProperty>(PropertyType.PlayDuring,PlayDuringProperty.CreateDefaultValue()).Value();
    }

    public PositionType GetActualPosition() {
        return this.GetActualValue<PositionProperty>(PropertyType.Position,PositionProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Returns the Length part of perspective, typed LevelValue.
    /// </summary>
    public LevelValue GetPerspective() {
        return this.GetActualValue<PerspectiveProperty>(PropertyType.Perspective,PerspectiveProperty.CreateDefault()).Value().Length();
    }

    public PerspectiveOriginValue GetPerspectiveOrigin() {
        return this.GetActualValue<PerspectiveOriginProperty>(PropertyType.PerspectiveOrigin,PerspectiveOriginProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Returns the items of the quotes value as a list of name/value pairs.
    /// </summary>
    public IList<PropertyList.NameValuePair> GetActualQuotes() {
        return this.GetActualValue<QuotesProperty>(PropertyType.Quotes,QuotesProperty.CreateDefaultValue()).Value().Items();
    }

    public Resize GetResize() {
        return this.GetActualValue<ResizeProperty>(PropertyType.Resize,ResizeProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public RotationAccessor GetRotationStyle() {
        return new RotationAccessor(this);
    }

    public CssLength GetRichness() {
        return this.GetActualValue<RichnessProperty>(PropertyType.Richness,RichnessProperty.CreateDefaultValue()).Value().Length();
    }

    public BoxOffsetValue GetRight() {
        return this.GetActualValue<RightProperty>(PropertyType.Right,RightProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Like image orientation, rotation returns only the angle part of its value.
    /// </summary>
    public CssLength GetRotation() {
        return this.GetActualValue<RotationProperty>(PropertyType.Rotation,RotationProperty.CreateDefaultValue()).Value().Angle();
    }

    public RotationPointValue GetActualRotationPoint() {
        return this.GetActualValue<RotationPointProperty>(PropertyType.RotationPoint,RotationPointProperty.CreateDefaultValue()).Value();
    }

    public TransformAccessor GetTransforms() {
        return new TransformAccessor(this);
    }

    public SpeakHeader GetSpeakHeader() {
        return this.GetActualValue<SpeakHeaderProperty>(PropertyType.SpeakHeader,SpeakHeaderProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public SpeakNumeral GetSpeakNumeral() {
        return this.GetActualValue<SpeakNumeralProperty>(PropertyType.SpeakNumeral,SpeakNumeralProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public Speak GetSpeak() {
        return this.GetActualValue<SpeakProperty>(PropertyType.Speak,SpeakProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public SpeakAs GetSpeakAs() {
        return this.GetActualValue<SpeakAsProperty>(PropertyType.SpeakAs,SpeakAsProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public CssLength GetStress() {
        return this.GetActualValue<StressProperty>(PropertyType.Stress,StressProperty.CreateDefaultValue()).Value().Length();
    }

    public StringSetValue GetStringSet() {
        return this.GetActualValue<StringSetProperty>(PropertyType.StringSet,StringSetProperty.CreateDefaultValue()).Value();
    }

    public SpeechRateValue GetSpeechRate() {
        return this.GetActualValue<SpeechRateProperty>(PropertyType.SpeechRate,SpeechRateProperty.CreateDefaultValue()).Value();
    }

    public SpeakPunctuation GetSpeakPunctuation() {
        return this.GetActualValue<SpeakPunctuationProperty>(PropertyType.SpeakPunctuation,SpeakPunctuationProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Returns only the Length part of tab-size.
    /// </summary>
    public CssLength GetTabSize() {
        return this.GetActualValue<TabSizeProperty>(PropertyType.TabSize,TabSizeProperty.CreateDefaultValue()).Value().Length();
    }

    public TableLayout GetTableLayout() {
        return this.GetActualValue<TableLayoutProperty>(PropertyType.TableLayout,TableLayoutProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Direction picks only the default argument: any direction other than Ltr uses the
    /// right-to-left default. Example: rtl with no text-align gives the RTL default's actual value.
    /// The two branches differ only in that argument.
    /// </summary>
    public TextAlign GetActualTextAlign() {
        if(this.GetDirection()!=Direction.Ltr) {
            return this.GetActualValue<TextAlignProperty>(PropertyType.TextAlign,TextAlignProperty.CreateDefaultValue_RTL()).Value().ActualValue();
        }
        return this.GetActualValue<TextAlignProperty>(PropertyType.TextAlign,TextAlignProperty.CreateDefaultValue_LTR()).Value().ActualValue();
    }

    public TextAlignLast GetActualTextAlignLast() {
        return this.GetActualValue<TextAlignLastProperty>(PropertyType.TextAlignLast,TextAlignLastProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextCombineHorizontalValue GetTextCombineHorizontal() {
        return this.GetActualValue<TextCombineHorizontalProperty>(PropertyType.TextCombineHorizontal,TextCombineHorizontalProperty.CreateDefaultValue()).Value();
    }

    public TextCombineMode GetActualTextCombineMode() {
        return this.GetActualValue<TextCombineModeProperty>(PropertyType.TextCombineMode,TextCombineModeProperty.Initial()).Value().ActualValue();
    }

    public TextAccessor GetText() {
        return new TextAccessor(this);
    }

    public TextDecorationAccessor GetTextDecoration() {
        return new TextDecorationAccessor(this);
    }

    /// <summary>
    /// Returns only the Length part of text-indent.
    /// </summary>
    public CssLength GetTextIndent() {
        return this.GetActualValue<TextIndentProperty>(PropertyType.TextIndent,TextIndentProperty.CreateDefaultValue()).Value().Length();
    }

    public TextJustify GetActualTextJustify() {
        return this.GetActualValue<TextJustifyProperty>(PropertyType.TextJustify,TextJustifyProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextHeight GetActualTextHeight() {
        return this.GetActualValue<TextHeightProperty>(PropertyType.TextHeight,TextHeightProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextOrientation GetActualTextOrientation() {
        return this.GetActualValue<TextOrientationProperty>(PropertyType.TextOrientation,TextOrientationProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextOverflowValue GetTextOverflow() {
        return this.GetActualValue<TextOverflowProperty>(PropertyType.TextOverflow,TextOverflowProperty.CreateDefaultValue()).Value();
    }

    public TextShadowValue GetTextShadow() {
        return this.GetActualValue<TextShadowProperty>(PropertyType.TextShadow,TextShadowProperty.CreateDefaultValue()).Value();
    }

    public TextSpaceCollapse GetActualTextSpaceCollapse() {
        return this.GetActualValue<TextSpaceCollapseProperty>(PropertyType.TextSpaceCollapse,TextSpaceCollapseProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextTransform GetActualTextTransform() {
        return this.GetActualValue<TextTransformProperty>(PropertyType.TextTransform,TextTransformProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextUnderlinePosition GetTextUnderlinePosition() {
        return this.GetActualValue<TextUnderlinePositionProperty>(PropertyType.TextUnderlinePosition,TextUnderlinePositionProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public TextWrap GetActualTextWrap() {
        return this.GetActualValue<TextWrapProperty>(PropertyType.TextWrap,TextWrapProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Returns the item list of the transform value, not the value itself.
    /// </summary>
    public ItemCollection GetTransform() {
        return this.GetActualValue<TransformProperty>(PropertyType.Transform,TransformProperty.CreateDefaultValue()).Value().Items();
    }

    public PerspectiveOriginValue GetTransformOrigin() {
        return this.GetActualValue<TransformOriginProperty>(PropertyType.TransformOrigin,TransformOriginProperty.CreateDefaultValue()).Value();
    }

    public TransitionAccessor GetActualTransition() {
        return new TransitionAccessor(this);
    }

    public TransformStyle GetActualTransformStyle() {
        return this.GetActualValue<TransformStyleProperty>(PropertyType.TransformStyle,TransformStyleProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public BoxOffsetValue GetTop() {
        return this.GetActualValue<TopProperty>(PropertyType.Top,TopProperty.CreateDefaultValue()).Value();
    }

    public UnicodeBidi GetUnicodeBidi() {
        return this.GetActualValue<UnicodeBidiProperty>(PropertyType.UnicodeBidi,UnicodeBidiProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// The vertical-align default comes from Default(), and the value is returned without
    /// ActualValue.
    /// </summary>
    public VerticalAlignValue GetActualVerticalAlign() {
        return this.GetActualValue<VerticalAlignProperty>(PropertyType.VerticalAlign,VerticalAlignProperty.Default()).Value();
    }

    /// <summary>
    /// The visibility default is built by Visible() rather than CreateDefaultValue.
    /// </summary>
    public Visibility GetVisibility() {
        return this.GetActualValue<VisibilityProperty>(PropertyType.Visibility,VisibilityProperty.Visible()).Value().ActualValue();
    }

    public VolumeValue GetActualVolume() {
        return this.GetActualValue<VolumeProperty>(PropertyType.Volume,VolumeProperty.CreateDefaultValue()).Value();
    }

    public VoiceBalanceValue GetVoiceBalance() {
        return this.GetActualValue<VoiceBalanceProperty>(PropertyType.VoiceBalance,VoiceBalanceProperty.CreateDefaultValue()).Value();
    }

    public VoiceDurationValue GetVoiceDuration() {
        return this.GetActualValue<VoiceDurationProperty>(PropertyType.VoiceDuration,VoiceDurationProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Returns the family-name items of voice-family rather than the property value.
    /// </summary>
    public IList<FontsModel.FamilyName> GetVoiceFamily() {
        return this.GetActualValue<VoiceFamilyProperty>(PropertyType.VoiceFamily,VoiceFamilyProperty.CreateDefaultValue()).Value().Items();
    }

    public WhiteSpace GetWhiteSpace() {
        return this.GetActualValue<WhiteSpaceProperty>(PropertyType.WhiteSpace,WhiteSpaceProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// Uses the same truncating int cast as GetActualOrphans.
    /// </summary>
    public int GetWidows() {
        return (int)this.GetActualValue<WidowsProperty>(PropertyType.Widows,WidowsProperty.CreateDefaultValue()).Value().Length().Value();
    }

    public BoxOffsetValue GetWidth() {
        return this.GetActualValue<WidthProperty>(PropertyType.Width,WidthProperty.CreateDefaultValue()).Value();
    }

    public SpacingValue GetWordSpacing() {
        return this.GetActualValue<WordSpacingProperty>(PropertyType.WordSpacing,WordSpacingProperty.CreateDefaultValue()).Value();
    }

    public WordBreak GetWordBreak() {
        return this.GetActualValue<WordBreakProperty>(PropertyType.WordBreak,WordBreakProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public WordWrap GetActualWordWrap() {
        return this.GetActualValue<WordWrapProperty>(PropertyType.WordWrap,WordWrapProperty.CreateDefaultValue()).Value().ActualValue();
    }

    public CSSTextAlign GetWritingMode() {
        return this.GetActualValue<WritingModeProperty>(PropertyType.WritingMode,WritingModeProperty.CreateDefaultValue()).Value().ActualValue();
    }

    /// <summary>
    /// z-index is returned as a BoxOffsetValue without ActualValue, like the box offsets.
    /// </summary>
    public BoxOffsetValue GetActualZIndex() {
        return this.GetActualValue<ZIndexProperty>(PropertyType.ZIndex,ZIndexProperty.CreateDefaultValue()).Value();
    }

    /// <summary>
    /// Read by other styles in ApplyFormatting to inherit color. It is Color.Empty until this
    /// style's ApplyFormatting has run.
    /// </summary>
    internal System.Drawing.Color GetFontColor() {
        return this.fontColor;
    }
}
