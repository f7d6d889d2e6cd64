/*
 * Maps CSS keyword enum values to and from their text by looking up one converter object per enum
 * type. ParseEnum and FormatEnum both go through GetConverter. GetConverter fetches a shared
 * dictionary from GetConverters and casts the entry for T to CssEnumMapper<T> before Parse or
 * Format is called. The dictionary is static state: it is built once on first use under a lock and
 * then returned unchanged on every later call. No call order is required, because whichever method
 * runs first triggers the build.
 */
using LanvoDex.General.Paper.Css.Model;

using System;
using System.Collections.Generic;

/// <summary>
/// All members are static, so the registry is one table shared by the whole process rather than one
/// per instance.
/// </summary>
internal sealed class CssEnumRegistry
{
    /// <summary>
    /// Keyed by enum type and valued with a converter instance. It stays null until the first
    /// GetConverters call fills it, and after that each converter object is shared by every caller
    /// asking for that type.
    /// </summary>
    private static Dictionary<Type, IObjectConverter> converters;
    /// <summary>
    /// Guards both the null check and the fill in GetConverters, so two threads arriving at once
    /// cannot both build the table or add to it at the same time.
    /// </summary>
    private static readonly object convertersLock = new object();
    /// <summary>
    /// Looks up typeof(T) in the registry. An unregistered T makes the dictionary indexer throw
    /// KeyNotFoundException, and an entry that is not a CssEnumMapper&lt;T&gt; makes the cast throw
    /// InvalidCastException. For example, GetConverter&lt;Display&gt;() returns the
    /// DisplayConverter entry cast to CssEnumMapper&lt;Display&gt;.
    /// </summary>
    internal static CssEnumMapper<T> GetConverter<T>() where T : struct
    {
        return (CssEnumMapper<T>)((object)GetConverters()[typeof(T)]);
    }

    /// <summary>
    /// Fetches the converter anew on each call, so every parse takes the registry lock once. What
    /// happens on null or an unknown keyword is decided by the converter's Parse.
    /// </summary>
    public static T ParseEnum<T>(String A_0) where T : struct
    {
	return CssEnumRegistry.GetConverter<T>().Parse(A_0);
    }
    /// <summary>
    /// Runs the same path as ParseEnum in reverse: the enum value goes to the registered
    /// converter's Format, and its string comes back unchanged.
    /// </summary>
    public static string FormatEnum<T>(T A_0) where T : struct
    {
        return CssEnumRegistry.GetConverter<T>().Format(A_0);
    }
	/// <summary>
	/// Returns the single shared table and builds it on the first call only. The lock is taken on
	/// every call, not just the first, so the null check cannot see the field while another thread
	/// is still filling it.
	/// </summary>
	static Dictionary<Type, IObjectConverter> GetConverters()
        {
	lock (convertersLock)
	{
	// Later calls find the field set and skip the whole block, so the registrations below run only
	// once per process.
	if (converters == null)
	{
		// Dictionary.Add throws ArgumentException on a repeated key, so each enum type may appear
		// only once in this list. A new enum type needs its own Add line here before ParseEnum or
		// FormatEnum can handle it.
		converters = new Dictionary<Type, IObjectConverter>();
		converters.Add(typeof(AbsoluteFontSize), (IObjectConverter)new AbsoluteFontSizeConverter());
		converters.Add(typeof(Azimuth), (IObjectConverter)new AzimuthConverter());
		converters.Add(typeof(AttachmentType), (IObjectConverter)new AttachmentTypeConverter());
		converters.Add(typeof(BackgroundPositionType), (IObjectConverter)new BackgroundPositionConverter());
		converters.Add(typeof(BorderCollapse), (IObjectConverter)new BorderCollapseConverter());
		converters.Add(typeof(BorderStyle), (IObjectConverter)new BorderStyleConverter());
		converters.Add(typeof(CaptionSide), (IObjectConverter)new CaptionSideConverter());
		converters.Add(typeof(ClearType), (IObjectConverter)new ClearTypeConverter());
		converters.Add(typeof(Direction), (IObjectConverter)new DirectionConverter());
		converters.Add(typeof(EmptyCells), (IObjectConverter)new EmptyCellsConverter());
		converters.Add(typeof(FloatType), (IObjectConverter)new FloatTypeConverter());
		converters.Add(typeof(FontStyle), (IObjectConverter)new FontStyleConverter());
		converters.Add(typeof(ListStylePosition), (IObjectConverter)new ListStylePositionConverter());
		converters.Add(typeof(Overflow), (IObjectConverter)new OverflowConverter());
		converters.Add(typeof(PageBreak), (IObjectConverter)new PageBreakConverter());
		converters.Add(typeof(PositionType), (IObjectConverter)new PositionTypeConverter());
		// Converter class names vary (Converter, Parser, Codec, Converter2), but every entry is
		// stored and used the same way, as an IObjectConverter keyed by its enum type.
		converters.Add(typeof(TableLayout), (IObjectConverter)new TableLayoutParser());
		// TextAlign maps to TextAlignConverter2, while CSSTextAlign further down maps to
		// TextAlignConverter. The two enum types are separate keys with separate converters, so
		// changing one leaves the other alone.
		converters.Add(typeof(TextAlign), (IObjectConverter)new TextAlignConverter2());
		converters.Add(typeof(TextTransform), (IObjectConverter)new TextTransformConverter());
		converters.Add(typeof(Visibility), (IObjectConverter)new VisibilityConverter());
		converters.Add(typeof(CssUnitType), (IObjectConverter)new CssUnitTypeConverter());
		converters.Add(typeof(RepeatType), (IObjectConverter)new RepeatTypeConverter());
		converters.Add(typeof(CursorType), (IObjectConverter)new CursorTypeConverter());
		converters.Add(typeof(Display), (IObjectConverter)new DisplayConverter());
		converters.Add(typeof(RelativeFontSize), (IObjectConverter)new RelativeFontSizeConverter());
		converters.Add(typeof(FontVariant), (IObjectConverter)new FontVariantConverter());
		converters.Add(typeof(FontWeight), (IObjectConverter)new FontWeightConverter());
		converters.Add(typeof(ReferToSystemFont), (IObjectConverter)new ReferToSystemFontConverter());
		converters.Add(typeof(ListStyleType), (IObjectConverter)new ListStyleTypeConverter());
		converters.Add(typeof(TextDecoration), (IObjectConverter)new TextDecorationConverter());
		converters.Add(typeof(UnicodeBidi), (IObjectConverter)new UnicodeBidiConverter());
		converters.Add(typeof(VerticalAlign), (IObjectConverter)new VerticalAlignConverter());
		converters.Add(typeof(WhiteSpace), (IObjectConverter)new WhiteSpaceConverter());
		converters.Add(typeof(MediaType), (IObjectConverter)new MediaTypeConverter());
		converters.Add(typeof(Elevation), (IObjectConverter)new ElevationConverter());
		converters.Add(typeof(Pitch), (IObjectConverter)new PitchConverter());
		// Nested enum types such as UrlValue.UrlAttributeType are keyed by their full nested Type,
		// so callers must pass that exact type as T.
		converters.Add(typeof(UrlValue.UrlAttributeType), (IObjectConverter)new UrlAttributeTypeConverter());
		converters.Add(typeof(SpeakHeader), (IObjectConverter)new SpeakHeaderConverter());
		converters.Add(typeof(SpeakNumeral), (IObjectConverter)new SpeakNumeralConverter());
		converters.Add(typeof(SpeakPunctuation), (IObjectConverter)new SpeakPunctuationParser());
		converters.Add(typeof(Speak), (IObjectConverter)new SpeakCodec());
		converters.Add(typeof(SpeechRate), (IObjectConverter)new SpeechRateConverter());
		converters.Add(typeof(Volume), (IObjectConverter)new VolumeCodec());
		converters.Add(typeof(GenericVoice), (IObjectConverter)new GenericVoiceConverter());
		converters.Add(typeof(BorderWidth), (IObjectConverter)new BorderWidthConverter());
		converters.Add(typeof(PseudoElementType), (IObjectConverter)new PseudoElementTypeConverter());
		converters.Add(typeof(TextDecorationStyle), (IObjectConverter)new TextDecorationStyleConverter());
		converters.Add(typeof(TextDecorationSkip), (IObjectConverter)new TextDecorationSkipConverter());
		converters.Add(typeof(TextEmphasisPosition), (IObjectConverter)new TextEmphasisPositionConverter());
		converters.Add(typeof(TextEmphasisStyle), (IObjectConverter)new TextEmphasisStyleConverter());
		converters.Add(typeof(TextWrap), (IObjectConverter)new TextWrapConverter());
		converters.Add(typeof(HangingPunctuation), (IObjectConverter)new HangingPunctuationConverter());
		converters.Add(typeof(OverflowWrap), (IObjectConverter)new OverflowWrapConverter());
		converters.Add(typeof(Hyphens), (IObjectConverter)new HyphensCodec());
		converters.Add(typeof(LineBreak), (IObjectConverter)new LineBreakConverter());
		converters.Add(typeof(TextAlignLast), (IObjectConverter)new TextAlignLastConverter());
		converters.Add(typeof(TextJustify), (IObjectConverter)new TextJustifyConverter());
		converters.Add(typeof(TextSpaceCollapse), (IObjectConverter)new TextSpaceCollapseParser());
		converters.Add(typeof(TextUnderlinePosition), (IObjectConverter)new TextUnderlinePositionConverter());
		converters.Add(typeof(WordBreak), (IObjectConverter)new WordBreakConverter());
		converters.Add(typeof(CSSTextAlign), (IObjectConverter)new TextAlignConverter());
		converters.Add(typeof(TextOrientation), (IObjectConverter)new TextOrientationConverter());
		converters.Add(typeof(TextCombineHorizontalType), (IObjectConverter)new CombineHorizontalConverter());
		converters.Add(typeof(TextCombineMode), (IObjectConverter)new TextCombineModeConverter());
		converters.Add(typeof(Box), (IObjectConverter)new BoxConverter());
		converters.Add(typeof(BorderImageRepeat), (IObjectConverter)new BorderImageRepeatConverter());
		converters.Add(typeof(OverflowStyle), (IObjectConverter)new OverflowStyleConverter());
		converters.Add(typeof(GridAlign), (IObjectConverter)new GridAlignConverter());
		converters.Add(typeof(GridFlow), (IObjectConverter)new GridFlowConverter());
		converters.Add(typeof(MarqueeDirection), (IObjectConverter)new MarqueeDirectionConverter());
		converters.Add(typeof(MarqueeSpeed), (IObjectConverter)new MarqueeSpeedConverter());
		converters.Add(typeof(MarqueeStyle), (IObjectConverter)new MarqueeStyleConverter());
		converters.Add(typeof(AnimationDirection), (IObjectConverter)new AnimationDirectionConverter());
		converters.Add(typeof(TimingFunction), (IObjectConverter)new TimingFunctionConverter());
		converters.Add(typeof(AnimationFillMode), (IObjectConverter)new AnimationFillModeParser());
		converters.Add(typeof(AnimationPlayState), (IObjectConverter)new AnimationPlayStateConverter());
		// Written with their full namespace, so the key is the Orientation and ScanType from
		// LanvoDex.General.Paper.Css and not a same-named type elsewhere. The fully written names
		// at AlignmentAdjust and Rest below pin the Model namespace in the same way.
		converters.Add(typeof(LanvoDex.General.Paper.Css.Orientation), (IObjectConverter)new OrientationConverter());
		converters.Add(typeof(LanvoDex.General.Paper.Css.ScanType), (IObjectConverter)new ScanTypeConverter());
		converters.Add(typeof(Marks), (IObjectConverter)new MarksConverter());
		converters.Add(typeof(BookmarkState), (IObjectConverter)new BookmarkStateConverter());
		converters.Add(typeof(BackfaceVisibility), (IObjectConverter)new BackfaceVisibilityConverter());
		converters.Add(typeof(Align), (IObjectConverter)new AlignConverter());
		converters.Add(typeof(TransformStyle), (IObjectConverter)new TransformStyleConverter());
		converters.Add(typeof(BoxSizing), (IObjectConverter)new BoxSizingConverter());
		converters.Add(typeof(FlexDirection), (IObjectConverter)new FlexDirectionConverter());
		converters.Add(typeof(FlexWrap), (IObjectConverter)new FlexWrapConverter());
		converters.Add(typeof(JustifyContent), (IObjectConverter)new JustifyContentConverter());
		converters.Add(typeof(AlignContent), (IObjectConverter)new AlignContentConverter());
		converters.Add(typeof(AlignItems), (IObjectConverter)new AlignItemsConverter());
		converters.Add(typeof(Fit), (IObjectConverter)new FitConverter());
		converters.Add(typeof(PagePolicy), (IObjectConverter)new PagePolicyConverter());
		converters.Add(typeof(RubyAlign), (IObjectConverter)new RubyAlignConverter());
		converters.Add(typeof(RubyOverhang), (IObjectConverter)new RubyOverhangConverter());
		converters.Add(typeof(RubyPosition), (IObjectConverter)new RubyPositionConverter());
		converters.Add(typeof(ObjectFit), (IObjectConverter)new ObjectFitConverter());
		converters.Add(typeof(ColumnSpan), (IObjectConverter)new ColumnSpanParser());
		converters.Add(typeof(ColumnFill), (IObjectConverter)new ColumnFillConverter());
		converters.Add(typeof(DominantBaseline), (IObjectConverter)new DominantBaselineConverter());
		converters.Add(typeof(LineStackingStrategy), (IObjectConverter)new LineStackingStrategyConverter());
		converters.Add(typeof(LineStackingRuby), (IObjectConverter)new LineStackingRubyConverter());
		converters.Add(typeof(LineStackingShift), (IObjectConverter)new LineStackingShiftConverter());
		converters.Add(typeof(AlignmentBaseline), (IObjectConverter)new AlignmentBaselineConverter());
		converters.Add(typeof(BaselineShift), (IObjectConverter)new BaselineShiftConverter());
		converters.Add(typeof(LanvoDex.General.Paper.Css.Model.AlignmentAdjust), (IObjectConverter)new AlignmentAdjustConverter());
		converters.Add(typeof(LanvoDex.General.Paper.Css.Model.Rest), (IObjectConverter)new RestConverter());
		converters.Add(typeof(SpeakAs), (IObjectConverter)new SpeakAsConverter());
		converters.Add(typeof(DropInitialAfterAdjust), (IObjectConverter)new DropInitialAfterAdjustCodec());
		converters.Add(typeof(DropInitialBeforeAdjust), (IObjectConverter)new DropInitialBeforeAdjustConverter());
		converters.Add(typeof(FontStretch), (IObjectConverter)new FontStretchConverter());
		converters.Add(typeof(FontVariantAlternates), (IObjectConverter)new FontVariantAlternatesConverter());
		converters.Add(typeof(MarginBox), (IObjectConverter)new MarginBoxConverter());
		converters.Add(typeof(FontVariantCaps), (IObjectConverter)new FontVariantCapsConverter());
		converters.Add(typeof(FontVariantEastAsian), (IObjectConverter)new EastAsianVariantConverter());
		converters.Add(typeof(FontVariantLigatures), (IObjectConverter)new FontVariantLigaturesConverter());
		converters.Add(typeof(FontVariantNumeric), (IObjectConverter)new FontVariantNumericConverter());
		converters.Add(typeof(FontVariantPosition), (IObjectConverter)new FontVariantPositionConverter());
		converters.Add(typeof(PageSize), (IObjectConverter)new PageSizeConverter());
		converters.Add(typeof(PageOrientation), (IObjectConverter)new PageOrientationConverter());
		converters.Add(typeof(CounterStyleRule.CounterStyleType), (IObjectConverter)new CounterStyleTypeConverter());
		converters.Add(typeof(WordWrap), (IObjectConverter)new WordWrapConverter());
		converters.Add(typeof(Break), (IObjectConverter)new BreakConverter());
		converters.Add(typeof(VoiceBalance), (IObjectConverter)new VoiceBalanceConverter());
		converters.Add(typeof(TextHeight), (IObjectConverter)new TextHeightConverter());
		converters.Add(typeof(TargetPosition), (IObjectConverter)new TargetPositionConverter());
		converters.Add(typeof(TargetNew), (IObjectConverter)new TargetNewConverter());
		converters.Add(typeof(TargetName), (IObjectConverter)new TargetNameCodec());
		converters.Add(typeof(ImeMode), (IObjectConverter)new ImeModeConverter());
		converters.Add(typeof(Resize), (IObjectConverter)new ResizeConverter());
	}
	}
	// Read outside the lock because, once built, the table is never written again here, and a
	// Dictionary that is not being changed can serve many readers at once.
	return converters;
}


}
