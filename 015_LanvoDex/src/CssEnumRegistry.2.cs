/*
 * Maps CSS model enum types to handler objects that convert values to and from strings, and offers
 * generic Parse and Format calls on top of that map. Parse and Format both get their handler
 * through GetHandler, which looks up typeof(T) in the Handlers property and casts the result to
 * EnumAccessor<T>. Handlers builds the shared static table the first time anything asks for it, so
 * no setup call is needed before the first Parse or Format. The table lives in a static field
 * guarded by a static lock object, and nothing in this class clears or replaces it once it is
 * built.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

/// <summary>
/// Every member is static, so the handler table and its lock are shared by all callers in the
/// process, and instances carry no state.
/// </summary>
internal sealed class CssEnumRegistry
{
	/// <summary>
	/// Null until the first read of Handlers. It is keyed by the enum's exact Type, and the one
	/// handler instance stored for each type is reused for every conversion of that type.
	/// </summary>
	private static Dictionary<Type, EnumHandlerBase> handlers;
	/// <summary>
	/// A dedicated lock object for building and reading the table; being readonly, it is the same
	/// instance for every thread.
	/// </summary>
	private static readonly object handlersLock = new object();
	/// <summary>
	/// Needs an entry registered in Handlers for exactly typeof(T). An unregistered type makes the
	/// dictionary indexer throw KeyNotFoundException, and a stored handler that is not an
	/// EnumAccessor&lt;T&gt; makes the cast throw InvalidCastException.
	/// </summary>
	internal static EnumAccessor<T> GetHandler<T>() where T : struct
	{
		Type typeFromHandle = typeof(T);
		// Going through object lets the cast to EnumAccessor<T> compile for any T and leaves the
		// type check to run time.
		return (EnumAccessor<T>)(object)CssEnumRegistry.Handlers[typeFromHandle];
	}
	/// <summary>
	/// Hands the string-to-value conversion wholly to the registered handler, so that handler
	/// decides what happens on null, empty or unknown text. An unregistered T throws in GetHandler
	/// before any handler is reached.
	/// </summary>
	public static T Parse<T>(string value) where T : struct
	{
		return CssEnumRegistry.GetHandler<T>().Parse(value);
	}
	/// <summary>
	/// Works like Parse in the other direction: Format&lt;Display&gt;(value) finds the
	/// DisplayHandler registered below and returns whatever string it produces for value.
	/// </summary>
	public static string Format<T>(T value) where T : struct
	{
		return CssEnumRegistry.GetHandler<T>().Format(value);
	}
	/// <summary>
	/// Lazily builds the full table on the first call, under a lock, so no caller can see the
	/// table while entries are still being added. Later calls always return the same
	/// dictionary.
	/// </summary>
	private static Dictionary<Type, EnumHandlerBase> Handlers
	{
		get
		{
			// The lock is taken on every read, not only the first, so each lookup pays for it and
			// the null check below cannot race with another thread's build.
			lock (CssEnumRegistry.handlersLock)
			{
			// Only the first caller through the lock sees null and fills the table; later callers
			// go straight to the return.
			if (CssEnumRegistry.handlers == null)
			{
				// The field is set before the entries are added, so if any Add below throws, the
				// field already holds the partly filled dictionary and later calls return it
				// without building again.
				CssEnumRegistry.handlers = new Dictionary<Type, EnumHandlerBase>();
				// Each key may appear only once, because Dictionary.Add throws ArgumentException
				// on a duplicate Type, which would surface on the first Parse or Format call. The
				// handler class names vary (Handler, Converter, Serializer, Parser), but each
				// value must convert to EnumHandlerBase to be stored here, and GetHandler later
				// needs it to be the EnumAccessor for its key type.
				CssEnumRegistry.handlers.Add(typeof(AbsoluteFontSize), new AbsoluteFontSizeConverter());
				CssEnumRegistry.handlers.Add(typeof(Azimuth), new AzimuthHandler());
				CssEnumRegistry.handlers.Add(typeof(AttachmentType), new AttachmentTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(BackgroundPositionType), new BackgroundPositionConverter());
				CssEnumRegistry.handlers.Add(typeof(BorderCollapse), new BorderCollapseHandler());
				CssEnumRegistry.handlers.Add(typeof(BorderStyle), new BorderStyleHandler());
				CssEnumRegistry.handlers.Add(typeof(CaptionSide), new CaptionSideConverter());
				CssEnumRegistry.handlers.Add(typeof(ClearType), new ClearTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(Direction), new DirectionHandler());
				CssEnumRegistry.handlers.Add(typeof(EmptyCells), new EmptyCellsConverter());
				CssEnumRegistry.handlers.Add(typeof(FloatType), new FloatTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(FontStyle), new FontStyleConverter());
				CssEnumRegistry.handlers.Add(typeof(ListStylePosition), new ListStylePositionHandler());
				CssEnumRegistry.handlers.Add(typeof(Overflow), new OverflowConverter());
				CssEnumRegistry.handlers.Add(typeof(PageBreak), new PageBreakConverter());
				CssEnumRegistry.handlers.Add(typeof(PositionType), new PositionTypeConverter());
				CssEnumRegistry.handlers.Add(typeof(TableLayout), new TableLayoutConverter());
				CssEnumRegistry.handlers.Add(typeof(TextAlign), new TextAlignHandler());
				CssEnumRegistry.handlers.Add(typeof(TextTransform), new TextTransformHandler());
				CssEnumRegistry.handlers.Add(typeof(Visibility), new VisibilityHandler());
				CssEnumRegistry.handlers.Add(typeof(CssUnitType), new CssUnitTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(RepeatType), new RepeatTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(CursorType), new CursorTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(Display), new DisplayHandler());
				CssEnumRegistry.handlers.Add(typeof(RelativeFontSize), new RelativeFontSizeHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariant), new FontVariantConverter());
				CssEnumRegistry.handlers.Add(typeof(FontWeight), new FontWeightConverter());
				CssEnumRegistry.handlers.Add(typeof(ReferToSystemFont), new ReferToSystemFontHandler());
				CssEnumRegistry.handlers.Add(typeof(ListStyleType), new ListStyleTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(TextDecoration), new TextDecorationConverter());
				CssEnumRegistry.handlers.Add(typeof(UnicodeBidi), new UnicodeBidiHandler());
				CssEnumRegistry.handlers.Add(typeof(VerticalAlign), new VerticalAlignHandler());
				CssEnumRegistry.handlers.Add(typeof(WhiteSpace), new WhiteSpaceHandler());
				CssEnumRegistry.handlers.Add(typeof(MediaType), new MediaTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(Elevation), new ElevationConverter());
				CssEnumRegistry.handlers.Add(typeof(Pitch), new PitchConverter());
				// Nested enum types like this one are keyed by the nested Type itself, so callers
				// use Parse<UrlValue.UrlAttributeType>.
				CssEnumRegistry.handlers.Add(typeof(UrlValue.UrlAttributeType), new UrlAttributeTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(SpeakHeader), new SpeakHeaderConverter());
				CssEnumRegistry.handlers.Add(typeof(SpeakNumeral), new SpeakNumeralHandler());
				CssEnumRegistry.handlers.Add(typeof(SpeakPunctuation), new SpeakPunctuationHandler());
				CssEnumRegistry.handlers.Add(typeof(Speak), new SpeakHandler());
				CssEnumRegistry.handlers.Add(typeof(SpeechRate), new SpeechRateHandler());
				CssEnumRegistry.handlers.Add(typeof(Volume), new VolumeHandler());
				CssEnumRegistry.handlers.Add(typeof(GenericVoice), new GenericVoiceHandler());
				CssEnumRegistry.handlers.Add(typeof(BorderWidth), new BorderWidthConverter());
				CssEnumRegistry.handlers.Add(typeof(PseudoElementType), new PseudoElementTypeConverter());
				CssEnumRegistry.handlers.Add(typeof(TextDecorationStyle), new TextDecorationStyleHandler());
				CssEnumRegistry.handlers.Add(typeof(TextDecorationSkip), new TextDecorationSkipHandler());
				CssEnumRegistry.handlers.Add(typeof(TextEmphasisPosition), new TextEmphasisPositionHandler());
				CssEnumRegistry.handlers.Add(typeof(TextEmphasisStyle), new TextEmphasisStyleConverter());
				CssEnumRegistry.handlers.Add(typeof(TextWrap), new TextWrapConverter());
				CssEnumRegistry.handlers.Add(typeof(HangingPunctuation), new HangingPunctuationHandler());
				CssEnumRegistry.handlers.Add(typeof(OverflowWrap), new OverflowWrapHandler());
				CssEnumRegistry.handlers.Add(typeof(Hyphens), new HyphensConverter());
				CssEnumRegistry.handlers.Add(typeof(LineBreak), new LineBreakConverter());
				CssEnumRegistry.handlers.Add(typeof(TextAlignLast), new TextAlignLastHandler());
				CssEnumRegistry.handlers.Add(typeof(TextJustify), new TextJustifyHandler());
				CssEnumRegistry.handlers.Add(typeof(TextSpaceCollapse), new TextSpaceCollapseHandler());
				CssEnumRegistry.handlers.Add(typeof(TextUnderlinePosition), new TextUnderlinePositionHandler());
				CssEnumRegistry.handlers.Add(typeof(WordBreak), new WordBreakHandler());
				// The key, not the handler's class name, decides which lookup returns a handler:
				// CSSTextAlign gets TextAlignConverter, an entry separate from the
				// TextAlignHandler stored for TextAlign above.
				CssEnumRegistry.handlers.Add(typeof(CSSTextAlign), new TextAlignConverter());
				CssEnumRegistry.handlers.Add(typeof(TextOrientation), new TextOrientationHandler());
				CssEnumRegistry.handlers.Add(typeof(TextCombineHorizontalType), new TextCombineHorizontalTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(TextCombineMode), new TextCombineModeHandler());
				CssEnumRegistry.handlers.Add(typeof(Box), new BoxConverter());
				CssEnumRegistry.handlers.Add(typeof(BorderImageRepeat), new BorderImageRepeatHandler());
				CssEnumRegistry.handlers.Add(typeof(OverflowStyle), new OverflowStyleHandler());
				CssEnumRegistry.handlers.Add(typeof(GridAlign), new GridAlignHandler());
				CssEnumRegistry.handlers.Add(typeof(GridFlow), new GridFlowConverter());
				CssEnumRegistry.handlers.Add(typeof(MarqueeDirection), new MarqueeDirectionConverter());
				CssEnumRegistry.handlers.Add(typeof(MarqueeSpeed), new MarqueeSpeedHandler());
				CssEnumRegistry.handlers.Add(typeof(MarqueeStyle), new MarqueeStyleHandler());
				CssEnumRegistry.handlers.Add(typeof(AnimationDirection), new AnimationDirectionConverter());
				CssEnumRegistry.handlers.Add(typeof(TimingFunction), new TimingFunctionHandler());
				CssEnumRegistry.handlers.Add(typeof(AnimationFillMode), new AnimationFillModeConverter());
				CssEnumRegistry.handlers.Add(typeof(AnimationPlayState), new AnimationPlayStateConverter());
				// The fully qualified names here pin the key to the types in that namespace, so a
				// same-named type in scope cannot take this entry.
				CssEnumRegistry.handlers.Add(typeof(LanvoDex.General.Paper.Css.Orientation), new OrientationHandler());
				CssEnumRegistry.handlers.Add(typeof(LanvoDex.General.Paper.Css.ScanType), new ScanTypeHandler());
				CssEnumRegistry.handlers.Add(typeof(Marks), new MarksHandler());
				CssEnumRegistry.handlers.Add(typeof(BookmarkState), new BookmarkStateConverter());
				CssEnumRegistry.handlers.Add(typeof(BackfaceVisibility), new BackfaceVisibilityHandler());
				CssEnumRegistry.handlers.Add(typeof(Align), new AlignConverter());
				CssEnumRegistry.handlers.Add(typeof(TransformStyle), new TransformStyleConverter());
				CssEnumRegistry.handlers.Add(typeof(BoxSizing), new BoxSizingConverter());
				CssEnumRegistry.handlers.Add(typeof(FlexDirection), new FlexDirectionHandler());
				CssEnumRegistry.handlers.Add(typeof(FlexWrap), new FlexWrapHandler());
				CssEnumRegistry.handlers.Add(typeof(JustifyContent), new JustifyContentHandler());
				CssEnumRegistry.handlers.Add(typeof(AlignContent), new AlignContentHandler());
				CssEnumRegistry.handlers.Add(typeof(AlignItems), new AlignItemsHandler());
				CssEnumRegistry.handlers.Add(typeof(Fit), new FitHandler());
				CssEnumRegistry.handlers.Add(typeof(PagePolicy), new PagePolicyConverter());
				CssEnumRegistry.handlers.Add(typeof(RubyAlign), new RubyAlignHandler());
				CssEnumRegistry.handlers.Add(typeof(RubyOverhang), new RubyOverhangConverter());
				CssEnumRegistry.handlers.Add(typeof(RubyPosition), new RubyPositionConverter());
				CssEnumRegistry.handlers.Add(typeof(ObjectFit), new ObjectFitHandler());
				CssEnumRegistry.handlers.Add(typeof(ColumnSpan), new ColumnSpanHandler());
				CssEnumRegistry.handlers.Add(typeof(ColumnFill), new ColumnFillHandler());
				CssEnumRegistry.handlers.Add(typeof(DominantBaseline), new DominantBaselineHandler());
				CssEnumRegistry.handlers.Add(typeof(LineStackingStrategy), new LineStackingStrategyConverter());
				CssEnumRegistry.handlers.Add(typeof(LineStackingRuby), new LineStackingRubyConverter());
				CssEnumRegistry.handlers.Add(typeof(LineStackingShift), new LineStackingShiftHandler());
				CssEnumRegistry.handlers.Add(typeof(AlignmentBaseline), new AlignmentBaselineHandler());
				CssEnumRegistry.handlers.Add(typeof(BaselineShift), new BaselineShiftHandler());
				CssEnumRegistry.handlers.Add(typeof(AlignmentAdjust), new AlignmentAdjustHandler());
				CssEnumRegistry.handlers.Add(typeof(Rest), new RestHandler());
				CssEnumRegistry.handlers.Add(typeof(SpeakAs), new SpeakAsConverter());
				CssEnumRegistry.handlers.Add(typeof(DropInitialAfterAdjust), new DropInitialAfterAdjustConverter());
				CssEnumRegistry.handlers.Add(typeof(DropInitialBeforeAdjust), new DropInitialBeforeAdjustHandler());
				CssEnumRegistry.handlers.Add(typeof(FontStretch), new FontStretchHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantAlternates), new FontVariantAlternatesHandler());
				CssEnumRegistry.handlers.Add(typeof(MarginBox), new MarginBoxHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantCaps), new FontVariantCapsHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantEastAsian), new FontVariantEastAsianHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantLigatures), new FontVariantLigaturesHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantNumeric), new FontVariantNumericHandler());
				CssEnumRegistry.handlers.Add(typeof(FontVariantPosition), new FontVariantPositionHandler());
				CssEnumRegistry.handlers.Add(typeof(PageSize), new PageSizeHandler());
				CssEnumRegistry.handlers.Add(typeof(PageOrientation), new PageOrientationConverter());
				CssEnumRegistry.handlers.Add(typeof(CounterStyleRule.CounterStyleType), new CounterStyleTypeConverter());
				CssEnumRegistry.handlers.Add(typeof(WordWrap), new WordWrapConverter());
				CssEnumRegistry.handlers.Add(typeof(Break), new BreakConverter());
				CssEnumRegistry.handlers.Add(typeof(VoiceBalance), new VoiceBalanceSerializer());
				CssEnumRegistry.handlers.Add(typeof(TextHeight), new TextHeightConverter());
				CssEnumRegistry.handlers.Add(typeof(TargetPosition), new TargetPositionParser());
				CssEnumRegistry.handlers.Add(typeof(TargetNew), new TargetNewHandler());
				CssEnumRegistry.handlers.Add(typeof(TargetName), new TargetNameHandler());
				CssEnumRegistry.handlers.Add(typeof(ImeMode), new ImeModeConverter());
				CssEnumRegistry.handlers.Add(typeof(Resize), new ResizeConverter());
			}
			// Callers in this class only read the returned dictionary through its indexer, and
			// none add to it after the build.
			return CssEnumRegistry.handlers;
			}
		}
	}
}
