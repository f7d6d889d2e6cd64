/*
 * Maps CSS model enum types to converter objects that turn text into enum values and back.
 * ParseEnum and FormatEnum both go through GetConverter, which fetches the entry for typeof(T0)
 * from the table GetConverters builds on first use and casts it to IEnumConverter<T0>. The table,
 * its converters and the lock are static, so every caller in the process shares one set of
 * converter instances. No call order is required, because whichever public method runs first
 * triggers the build.
 */
#pragma warning disable
/// <summary>
/// Every member is static. The Type key is the only link between a model enum and its converter, so
/// a type with no entry below cannot be parsed or formatted through this class.
/// </summary>
internal sealed class CssConverterRegistry
{
    /// <summary>
    /// Stays null until the first GetConverters call, then holds the one shared table. Being
    /// private, it is filled only inside GetConverters, during that first build.
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.Type, ICssConverter> converters;

    /// <summary>
    /// Private and readonly, so no code outside this class can lock on it or replace it while a
    /// build is in progress.
    /// </summary>
    private static readonly object convertersLock = new object();

    /// <summary>
    /// The struct constraint admits any value type, including non-enum structs, but rejects
    /// Nullable&lt;T&gt;, so a nullable value must be unwrapped before calling. The returned object
    /// is the shared instance, so holding it gives the same results as repeated ParseEnum calls
    /// without taking the lock each time.
    /// </summary>
    internal static IEnumConverter<T0> GetConverter<T0>()
        where T0 : struct
    {
        // Lookup uses the exact Type object, so the namespace or nesting of the enum does not
        // matter. What matters is that this very type was registered in GetConverters.
        System.Type key = typeof(T0);
        // The indexer throws KeyNotFoundException when T0 has no entry. The cast throws
        // InvalidCastException when the stored converter does not implement IEnumConverter<T0>,
        // and neither failure is caught here. For example, GetConverter<Overflow>() fetches the
        // OverflowConverter instance added in GetConverters and returns it typed as
        // IEnumConverter<Overflow>.
        return (IEnumConverter<T0>)(GetConverters()[key]);
    }

    /// <summary>
    /// Passes the text straight to the registered converter's Parse, so the handling of null, empty
    /// or unrecognized text is up to that converter. Trace: ParseEnum&lt;Visibility&gt;(text) calls
    /// GetConverter&lt;Visibility&gt;, which looks up typeof(Visibility) and returns
    /// VisibilityConverter, whose Parse(text) produces the result.
    /// </summary>
    public static T0 ParseEnum<T0>(string A_0) where T0 : struct
    {
        return GetConverter<T0>().Parse(A_0);
    }

    /// <summary>
    /// Works in the reverse direction of ParseEnum. T0 is inferred from the argument's compile-time
    /// type, so FormatEnum(value) selects that type's converter without an explicit type argument.
    /// </summary>
    public static string FormatEnum<T0>(T0 A_0) where T0 : struct
    {
        return GetConverter<T0>().Format(A_0);
    }

    /// <summary>
    /// Builds the table lazily on first call and returns the same instance on every later call.
    /// The check and the build run under a lock, so threads that make the first call together
    /// share one table and never see it before it is filled.
    /// </summary>
    private static System.Collections.Generic.Dictionary<System.Type, ICssConverter>
    GetConverters()
    {
        // The lock is taken on every call, not only the first. Once the table exists, each
        // ParseEnum or FormatEnum still costs one lock acquisition plus one dictionary lookup.
        lock (convertersLock)
        if (converters == null)
        {
            // The field is assigned before the entries are added. Other threads wait on the lock
            // until the table is filled.
            converters = (
                new System.Collections.Generic.Dictionary<
                    System.Type, ICssConverter>()
                );
            // Each entry pairs a model type with a new converter instance, and that instance is
            // shared by every caller on every thread for the life of the process, along with any
            // state it holds. Dictionary.Add throws ArgumentException if the same type is added
            // twice, and that exception would surface on the first lookup of any enum.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AbsoluteFontSize),
                new AbsoluteFontSizeConverter()
                );
            // The dictionary's value type is ICssConverter, so the compiler checks only that
            // interface here. Whether AzimuthConverter implements IEnumConverter<Azimuth> is
            // checked first by the cast in GetConverter, when Azimuth is looked up.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Azimuth),
                new AzimuthConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AttachmentType),
                new AttachmentTypeConverter()
                );
            // Registration order has no effect on lookup. An entry can go anywhere inside this
            // block as long as its key type appears only once.
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.BackgroundPositionType)
                    ),
                new BackgroundPositionConverter()
                );
            // Converter class names end in Converter, Parser, Codec or Property without any
            // pattern. All of them are stored as ICssConverter and served by the same GetConverter
            // path.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BorderCollapse),
                new BorderCollapseCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BorderStyle),
                new BorderStyleConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.CaptionSide),
                new CaptionSideParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ClearType),
                new ClearTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Direction),
                new CssDirectionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.EmptyCells),
                new EmptyCellsParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FloatType),
                new FloatTypeParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontStyle),
                new FontStyleConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.ListStylePosition)
                    ),
                new ListStylePositionConverter()
                );
            // The whole table is built in one pass on the first lookup of any type. The first
            // ParseEnum or FormatEnum therefore pays for constructing every converter listed here,
            // not only the one requested.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Overflow),
                new OverflowConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PageBreak),
                new PageBreakConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PositionType),
                new PositionTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TableLayout),
                new TableLayoutParser()
                );
            // TextAlign and the CSSTextAlign key further down are different types. Each has its
            // own converter, and a lookup for one never returns the other's.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextAlign),
                new TextAlignConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextTransform),
                new TextTransformParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Visibility),
                new VisibilityConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.CssUnitType),
                new CssUnitTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.RepeatType),
                new RepeatTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.CursorType),
                new CursorTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Display),
                new DisplayConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.RelativeFontSize)
                    ),
                new RelativeFontSizeConverter()
                );
            // FontVariant has its own entry, separate from FontVariantAlternates, FontVariantCaps
            // and the other FontVariant keys registered later. Each of those is a distinct type
            // with a distinct converter instance.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariant),
                new FontVariantParser2()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontWeight),
                new FontWeightCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ReferToSystemFont),
                new SystemFontParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ListStyleType),
                new ListStyleTypeParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextDecoration),
                new TextDecorationConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.UnicodeBidi),
                new UnicodeBidiConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.VerticalAlign),
                new VerticalAlignConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.WhiteSpace),
                new WhiteSpaceProperty()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.MediaType),
                new MediaTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Elevation),
                new ElevationConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Pitch),
                new PitchParser()
                );
            // The key is a type nested inside CssUrlValue rather than a Model enum.
            // GetConverter<CssUrlValue.UrlAttributeType> returns the MixRepeatConverter stored
            // here, cast to IEnumConverter of that nested type.
            converters.Add(
                typeof(CssUrlValue.UrlAttributeType),
                new MixRepeatConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.SpeakHeader),
                new SpeakHeaderConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.SpeakNumeral),
                new SpeakNumeralConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.SpeakPunctuation),
                new SpeakPunctuationConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Speak),
                new SpeakConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.SpeechRate),
                new SpeechRateParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Volume),
                new VolumeProperty()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.GenericVoice),
                new GenericVoiceConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BorderWidth),
                new BorderWidthConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PseudoElementType),
                new PseudoElementParser()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextDecorationStyle)
                    ),
                new TextDecorationStyleConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextDecorationSkip)
                    ),
                new TextDecorationSkipConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextEmphasisPosition)
                    ),
                new TextEmphasisPositionConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextEmphasisStyle)
                    ),
                new TextEmphasisStyleConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextWrap),
                new TextWrapConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.HangingPunctuation),
                new HangingPunctuationConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.OverflowWrap),
                new OverflowWrapParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Hyphens),
                new HyphensParser()
                );
            // Removing an entry causes no error while the table is built. The failure appears only
            // when that type is next requested, as KeyNotFoundException from the indexer in
            // GetConverter.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.LineBreak),
                new LineBreakConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextAlignLast),
                new TextAlignLastParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextJustify),
                new TextJustifyConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse)
                    ),
                new TextSpaceCollapseConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextUnderlinePosition)
                    ),
                new TextUnderlinePositionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.WordBreak),
                new WordBreakConverter()
                );
            // TextAlignConverter2 is a different class from the TextAlignConverter registered for
            // TextAlign, so changing one leaves the other type's conversions untouched.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.CSSTextAlign),
                new TextAlignConverter2()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextOrientation)
                    ),
                new TextOrientationConverter()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextCombineHorizontalType)
                    ),
                new TextCombineHorizontalTypeParser()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TextCombineMode)
                    ),
                new TextCombineModeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Box),
                new BoxConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BorderImageRepeat),
                new BorderImageRepeatConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.OverflowStyle),
                new OverflowStyleConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.GridAlign),
                new GridAlignConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.GridFlow),
                new GridFlowConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.MarqueeDirection),
                new MarqueeDirectionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.MarqueeSpeed),
                new MarqueeSpeedParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.MarqueeStyle),
                new MarqueeStyleConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AnimationDirection),
                new AnimationDirectionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TimingFunction),
                new TimingFunctionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AnimationFillMode),
                new AnimationFillModeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AnimationPlayState),
                new AnimationPlayStateConverter()
                );
            // Orientation and ScanType come from LanvoDex.General.Paper.Css rather than its Model
            // namespace. The table treats them the same as the other keys because only the Type
            // object is compared, so callers write
            // ParseEnum<LanvoDex.General.Paper.Css.Orientation>(text).
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Orientation),
                new OrientationParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.ScanType),
                new ScanTypeParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Marks),
                new MarksParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BookmarkState),
                new BookmarkStateParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BackfaceVisibility),
                new BackfaceVisibilityCssParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Align),
                new AlignConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TransformStyle),
                new TransformStyleConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BoxSizing),
                new BoxSizingConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FlexDirection),
                new FlexDirectionConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FlexWrap),
                new FlexWrapConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.JustifyContent),
                new JustifyContentConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AlignContent),
                new AlignContentCssParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AlignItems),
                new AlignItemsConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Fit),
                new FitConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PagePolicy),
                new PagePolicyParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.RubyAlign),
                new RubyAlignConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.RubyOverhang),
                new RubyOverhangConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.RubyPosition),
                new RubyPositionCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ObjectFit),
                new ObjectFitConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ColumnSpan),
                new ColumnSpanConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ColumnFill),
                new ColumnFillConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.DominantBaseline),
                new DominantBaselineConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.LineStackingStrategy),
                new LineStackingStrategyConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.LineStackingRuby),
                new LineStackingRubyParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.LineStackingShift),
                new LineStackingShiftCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AlignmentBaseline),
                new AlignmentBaselineConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.BaselineShift),
                new BaselineShiftCssConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.AlignmentAdjust),
                new AlignmentAdjustConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Rest),
                new RestConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.SpeakAs),
                new SpeakAsConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust),
                new DropInitialAdjustParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.DropInitialBeforeAdjust),
                new DropInitialBeforeAdjustConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontStretch),
                new FontStretchCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantAlternates),
                new FontVariantAlternatesConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.MarginBox),
                new MarginBoxConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantCaps),
                new FontVariantCapsConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantEastAsian),
                new FontVariantEastAsianCssParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantLigatures),
                new FontVariantLigaturesConverter()
                );
            // Only value-type keys are reachable. A reference-type key could be stored, but
            // GetConverter's struct constraint means no call could ever look it up.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantNumeric),
                new FontVariantNumericCodec()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.FontVariantPosition),
                new FontVariantPositionParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PageSize),
                new PageSizeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.PageOrientation),
                new PageOrientationConverter()
                );
            // Like UrlAttributeType, this is a nested key, so callers name it through its outer
            // class, as in ParseEnum<CounterStyle2.CounterStyleType>(text).
            converters.Add(
                typeof(CounterStyle2.CounterStyleType),
                new CounterStyleTypeConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.WordWrap),
                new WordWrapConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Break),
                new BreakConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.VoiceBalance),
                new VoiceBalanceConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TextHeight),
                new TextHeightParser()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TargetPosition),
                new TargetPositionCodec()
                );
            converters.Add(
                (
                    typeof(LanvoDex.General.Paper.Css.Model.TargetNew)
                    ),
                new TargetNewConverter()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.TargetName),
                new TargetNameProperty2()
                );
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.ImeMode),
                new ImeModeCodec()
                );
            // A new converter goes in as one more Add inside this if block. An Add placed after
            // the block would run on every call, outside the lock, and throw ArgumentException
            // from the second call onward.
            converters.Add(
                typeof(LanvoDex.General.Paper.Css.Model.Resize),
                new ResizeConverter()
                );
        }

        // The table is returned after the lock is released. No code in this class changes it after
        // the build, so concurrent lookups only ever read a completed dictionary.
        return converters;
    }
}
