/// <summary>
/// Holds either a length or a volume keyword, never both. isKeyword tells which field is
/// meaningful, and the other field keeps its default.
/// </summary>
internal class VolumeValue : ValueBase {
    private readonly CssLength numericValue;
    private readonly LanvoDex.General.Paper.Css.Model.Volume keywordValue;
    private readonly bool isKeyword;

    internal VolumeValue(TokenReader token, CssLength value)
        : base(token)
    {
        this.numericValue = value;
        this.isKeyword = false;
    }

    internal VolumeValue(TokenReader token, LanvoDex.General.Paper.Css.Model.Volume value)
        : base(token)
    {
        this.keywordValue = value;
        this.isKeyword = true;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public bool IsKeyword()
    {
        return this.isKeyword;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.Volume Keyword()
    {
        return this.keywordValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssLength Numeric()
    {
        return this.numericValue;
    }

    [System.Runtime.CompilerServices.SpecialName]
    protected override string ToText()
    {
        // Keywords are written back through the enum formatter, and numeric values through the
        // length's own ToString.
        if (this.IsKeyword())
        {
            return EnumParser.Get<LanvoDex.General.Paper.Css.Model.Volume>().Format(this.Keyword());
        }
        return this.numericValue.ToString();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static VolumeValue Default()
    {
        // The default is the medium keyword. It has no source token.
        return new VolumeValue(TokenReader.Empty(), LanvoDex.General.Paper.Css.Model.Volume.Medium);
    }
}

#if LANVODEX_024_SPLITSQL_TRANSITIONDELAYPROPERTY_COPY
internal class TransitionDelayProperty : TypedProperty<AnimationDelayValue> {
    internal TransitionDelayProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, token, tokens)
    {
    }

    /// <summary>
    /// This parameterless constructor exists only for CreateEmpty, which the base type uses to get
    /// a blank instance of this exact type.
    /// </summary>
    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(AnimationDelayValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransitionDelay, value)
    {
    }

    /// <summary>
    /// Only the first token is read, and any later tokens are ignored here. An empty list makes the
    /// indexer throw, not a CssParseException.
    /// </summary>
    internal override AnimationDelayValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        return new AnimationDelayValue(tokens[0]);
    }

    protected override TypedProperty<AnimationDelayValue> CreateEmpty()
    {
        return new TransitionDelayProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TransitionDelayProperty Initial()
    {
        // The initial value is a zero delay.
        return new TransitionDelayProperty(AnimationDelayValue.Zero());
    }
}
#endif

#if LANVODEX_024_SPLITSQL_TEXTCOMBINEMODEPROPERTY_COPY
internal class TextCombineModeProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.TextCombineMode> {
    internal TextCombineModeProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, token, tokens)
    {
    }

    internal TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextCombineMode, value)
    {
    }

    private TextCombineModeProperty()
    {
    }

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.TextCombineMode>> CreateEmpty()
    {
        return new TextCombineModeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextCombineModeProperty Initial()
    {
        // The initial value is auto.
        return new TextCombineModeProperty(LanvoDex.General.Paper.Css.Model.TextCombineMode.Auto);
    }
}
#endif

// The text-align property of this property model (Left()/Right(): nothing calls them) is compiled as 015 TextAlignProperty2
// (TextAlignDeclaration.cs: CreateLeft/CreateRight, the one CssPropertyDefinition.3 builds for TextAlign); the name
// TextAlignProperty is 015 imp13.cs's writing-mode property (CssPropertyDefinition.3, ElementStyle.WritingMode).
#if LANVODEX_024_SPLITSQL_TEXTALIGN_COPY
internal class TextAlignProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.TextAlign> {
    internal TextAlignProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, token, tokens)
    {
    }

    internal TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextAlign, value)
    {
    }

    private TextAlignProperty()
    {
    }

    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    /// <summary>
    /// Left and Right are ready-made alignments for callers that need a fixed side, not parsed
    /// values.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty Left()
    {
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Left);
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static TextAlignProperty Right()
    {
        return new TextAlignProperty(LanvoDex.General.Paper.Css.Model.TextAlign.Right);
    }
}
#endif

#if LANVODEX_024_SPLITSQL_PITCHRANGEPROPERTY_COPY
internal class PitchRangeProperty : TypedProperty<FlexBasisValue> {
    internal PitchRangeProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, token, tokens)
    {
    }

    private PitchRangeProperty()
    {
    }

    internal PitchRangeProperty(FlexBasisValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.PitchRange, value)
    {
    }

    /// <summary>
    /// Pitch range takes a single unitless number from 0 to 100 inclusive. For example, 50 and 100
    /// are accepted, while -1 and 100.5 throw.
    /// </summary>
    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser2 parser = new ValueParser2(this.Token(), tokens);
        // ReadEnd runs first so that a trailing !important is taken off before Current() is
        // checked. SetImportant then records it on this property.
        parser.ReadEnd();
        this.SetImportant(parser.IsImportant());
        TokenReader token = parser.Current();
        // Only a Number token is accepted. Lengths or percentages throw here even if LengthParser
        // could read them.
        if (token.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Number)
        {
            throw new CssParseException(parser.Current());
        }
        CssLength length;
        if (!new LengthParser(true).TryParse(token, out length))
        {
            throw new CssParseException(parser.Current());
        }
        if (length.Value() < 0f)
        {
            throw new CssParseException(parser.Current());
        }
        if (length.Value() > 100f)
        {
            throw new CssParseException(parser.Current());
        }
        return new FlexBasisValue(parser.Current(), length);
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new PitchRangeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static PitchRangeProperty Initial()
    {
        // The initial value is 50 as a plain number, which is the midpoint of the allowed range.
        return new PitchRangeProperty(new FlexBasisValue(TokenReader.Empty(), new CssLength(50f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
#endif

#if LANVODEX_024_SPLITSQL_NAVINDEXPROPERTY_COPY
internal class NavIndexProperty : TypedProperty<FlexBasisValue> {
    internal NavIndexProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, token, tokens)
    {
    }

    private NavIndexProperty(FlexBasisValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, value)
    {
    }

    private NavIndexProperty()
    {
    }

    /// <summary>
    /// The navigation index must be greater than zero, so both 0 and negative values throw. Unlike
    /// the other parsers here, this one does not call ReadEnd or SetImportant.
    /// </summary>
    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser2 parser = new ValueParser2(this.Token(), tokens);
        FlexBasisValue value = new FlexBasisValue(parser.Current());
        if (value.Measure.Value() <= 0f)
        {
            throw new CssParseException(parser.Current());
        }
        return value;
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal static NavIndexProperty Initial()
    {
        // The initial value is auto. It skips the positive check because it does not go through
        // Header.
        return new NavIndexProperty(new FlexBasisValue(TokenReader.Empty(), CssMeasure.Auto()));
    }
}
#endif

#if LANVODEX_024_SPLITSQL_LETTERSPACINGPROPERTY_COPY
internal class LetterSpacingProperty : TypedProperty<SpacingValue> {
    internal LetterSpacingProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, token, tokens)
    {
    }

    internal LetterSpacingProperty(SpacingValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.LetterSpacing, value)
    {
    }

    private LetterSpacingProperty()
    {
    }

    /// <summary>
    /// ReadEnd and SetImportant run before Current(), so an !important marker is stored as a flag
    /// and not read as the spacing value.
    /// </summary>
    internal override SpacingValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser2 parser = new ValueParser2(this.Token(), tokens);
        parser.ReadEnd();
        this.SetImportant(parser.IsImportant());
        return new SpacingValue(parser.Current());
    }

    protected override TypedProperty<SpacingValue> CreateEmpty()
    {
        return new LetterSpacingProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static LetterSpacingProperty Initial()
    {
        // The initial value is normal spacing.
        return new LetterSpacingProperty(SpacingValue.Normal());
    }
}
#endif

#if LANVODEX_024_SPLITSQL_CUEBEFOREPROPERTY_COPY
internal class CueBeforeProperty : TypedProperty<CueValue> {
    internal CueBeforeProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, token, tokens)
    {
    }

    private CueBeforeProperty()
    {
    }

    internal CueBeforeProperty(CueValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.CueBefore, value)
    {
    }

    /// <summary>
    /// Only none or a url is accepted. none gives the shared CueValue.None(), and a url gives a
    /// CueValue that keeps the parsed address.
    /// </summary>
    internal override CueValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        ValueParser2 parser = new ValueParser2(this.Token(), tokens);
        TokenReader token = parser.Current();
        if (token.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone)
        {
            // A token of another type throws against the property's own token. A url token that
            // cannot be parsed throws against the url token itself.
            if (token.GetTokenType() != LanvoDex.General.Paper.Css.Parser.TokenType.Url)
            {
                throw new CssParseException(this.Token());
            }
            string url;
            if (!new UrlParser().TryParse(token, out url))
            {
                throw new CssParseException(token);
            }
            return new CueValue(token, url);
        }
        return CueValue.None();
    }

    protected override TypedProperty<CueValue> CreateEmpty()
    {
        return new CueBeforeProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static CueBeforeProperty Initial()
    {
        // The initial value is no cue.
        return new CueBeforeProperty(CueValue.None());
    }
}
#endif

#if LANVODEX_024_SPLITSQL_BACKGROUNDPROPERTY_COPY
internal class BackgroundProperty : ListPropertyBase {
    internal BackgroundProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, tokens)
    {
    }

    private BackgroundProperty()
    {
    }

    protected override DeclarationList ParseInto(System.Collections.Generic.IList<TokenReader> tokens, DeclarationList declarations)
    {
        // Each token is classified on its own, so background components may come in any order. A
        // token that fits no component and is not a position token throws.
        for (int i = 0; i < tokens.Count; i++)
        {
            TokenReader token = tokens[i];
            LanvoDex.General.Paper.Css.Parser.TokenType tokenType = token.GetTokenType();
            switch (tokenType)
            {
                // Ident tokens go to background-color. Keyword tokens that have their own cases
                // below (repeat, attachment, position) are caught by those cases.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                    declarations.Add(new BackgroundColorProperty(this.Token(), new TokenReader[]
                    {
                        token
                    }));
                    // If the next token is an !important marker, it applies to the declaration
                    // just added. The i++ then steps over the marker so it is not classified as a
                    // component.
                    if (ImportantCheck.IsImportantAt(tokens, i + 1))
                    {
                        declarations.Find(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor).SetImportant(true);
                        i++;
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.Url:
                // The none keyword is read as background-image, not as a missing color.
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                    declarations.Add(new BackgroundImageProperty(this.Token(), new TokenReader[]
                    {
                        token
                    }));
                    if (ImportantCheck.IsImportantAt(tokens, i + 1))
                    {
                        declarations.Find(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundImage).SetImportant(true);
                        i++;
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeat:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatX:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRepeatY:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNoRepeat:
                    declarations.Add(new BackgroundRepeatProperty(this.Token(), new TokenReader[]
                    {
                        token
                    }));
                    if (ImportantCheck.IsImportantAt(tokens, i + 1))
                    {
                        declarations.Find(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundRepeat).SetImportant(true);
                        i++;
                    }
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordScroll:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordFixed:
                    declarations.Add(new BackgroundAttachmentProperty(this.Token(), new TokenReader[]
                    {
                        token
                    }));
                    if (ImportantCheck.IsImportantAt(tokens, i + 1))
                    {
                        declarations.Find(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundAttachment).SetImportant(true);
                        i++;
                    }
                    break;
                default:
                    if (!IsPositionToken(tokenType))
                    {
                        throw new CssParseException(token);
                    }
                    // A position token in last place cannot have a partner, so it forms a
                    // one-token position. This check also keeps tokens[i + 1] below in range.
                    if (i >= tokens.Count - 1)
                    {
                        declarations.Add(new BackgroundPositionProperty(this.Token(), new TokenReader[]
                        {
                            token
                        }));
                    }
                    else
                    {
                        TokenReader next = tokens[i + 1];
                        // Two position tokens in a row form one position with a horizontal and a
                        // vertical part. For example, "left top" or "10px 50%" gives one
                        // BackgroundPositionProperty built from both tokens, and i++ skips the
                        // second. A lone position token is passed on alone.
                        if (IsPositionToken(next.GetTokenType()))
                        {
                            declarations.Add(new BackgroundPositionProperty(this.Token(), new TokenReader[]
                            {
                                token,
                                next
                            }));
                            i++;
                        }
                        else
                        {
                            declarations.Add(new BackgroundPositionProperty(this.Token(), new TokenReader[]
                            {
                                token
                            }));
                        }
                    }
                    if (ImportantCheck.IsImportantAt(tokens, i + 1))
                    {
                        declarations.Find(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundPosition).SetImportant(true);
                        i++;
                    }
                    break;
            }
        }
        // A shorthand that added nothing is rejected. This happens when the loop had no tokens at
        // all.
        if (declarations.ItemCount() == 0)
        {
            throw new CssParseException(this.Token());
        }
        return declarations;
    }

    /// <summary>
    /// These are the token types that may start or complete a background-position: plain numbers,
    /// lengths in the listed units, percentages, and the five side and center keywords.
    /// </summary>
    private static bool IsPositionToken(LanvoDex.General.Paper.Css.Parser.TokenType tokenType)
    {
        switch (tokenType)
        {
            case LanvoDex.General.Paper.Css.Parser.TokenType.Number:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLeft:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCenter:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordRight:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTop:
            case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBottom:
                return true;
            default:
                return false;
        }
    }

    /// <summary>
    /// This is the full set of longhands with their initial values, one per component the shorthand
    /// can set.
    /// </summary>
    protected override DeclarationList CreateComponents()
    {
        DeclarationList declarations = new DeclarationList();
        declarations.Add(BackgroundAttachmentProperty.CreateScroll());
        declarations.Add(BackgroundColorProperty.CreateDefault());
        declarations.Add(BackgroundImageProperty.Default());
        declarations.Add(BackgroundRepeatProperty.CreateInitial());
        declarations.Add(BackgroundPositionProperty.CreateDefault());
        return declarations;
    }

    protected override TypedProperty<CommaSeparatedList> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}
#endif

#if LANVODEX_024_SPLITSQL_ANIMATIONDURATIONPROPERTY_COPY
internal class AnimationDurationProperty : TypedProperty<AnimationDelayValue> {
    internal AnimationDurationProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> tokens)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, token, tokens)
    {
    }

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(AnimationDelayValue value)
        : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDuration, value)
    {
    }

    /// <summary>
    /// Only the first token is read, as in the transition delay. An empty list makes the indexer
    /// throw.
    /// </summary>
    internal override AnimationDelayValue Header(System.Collections.Generic.IList<TokenReader> tokens)
    {
        return new AnimationDelayValue(tokens[0]);
    }

    protected override TypedProperty<AnimationDelayValue> CreateEmpty()
    {
        return new AnimationDurationProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static AnimationDurationProperty Initial()
    {
        // The initial duration is zero.
        return new AnimationDurationProperty(AnimationDelayValue.Zero());
    }
}
#endif

internal class GridRowStyle : StyleBase {
    internal GridRowStyle(StyleContext context)
        : base(context)
    {
    }

    /// <summary>
    /// The span is stored as a float measure, and the cast drops any fraction. For example, 2.7
    /// gives 2 and -1.5 gives -1.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public int GridRowSpan()
    {
        // The instance passed in is the fallback used when no grid-row-span was set.
        return (int)this.GetProperty<GridRowSpanParser>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSpan, GridRowSpanParser.Instance()).Header().Measure().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.GridAlign GridRowAlign()
    {
        // Falls back to stretch when no alignment was declared.
        return this.GetProperty<GridRowAlignProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, GridRowAlignProperty.CreateStretch()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public CssMeasure GridRowSizing()
    {
        return this.GetProperty<GridRowSizingProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowSizing, GridRowSizingProperty.Initial()).Header().Measure();
    }
}

internal class FlexStyle : StyleBase {
    internal FlexStyle(StyleContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Each getter here passes the property's initial instance as a fallback, so an unset property
    /// gives its default instead of failing.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public CssMeasure FlexBasis()
    {
        return this.GetProperty<FlexBasisProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.FlexBasis, FlexBasisProperty.CreateDefault()).Header().Measure();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.FlexDirection FlexDirection()
    {
        return this.GetProperty<FlexDirectionProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.FlexDirection, FlexDirectionProperty.Initial()).Header().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float FlexGrow()
    {
        // Grow and shrink are read as bare floats taken from the measure, with the unit dropped.
        return this.GetProperty<FlexGrowProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.FlexGrow, FlexGrowProperty.Initial()).Header().Measure().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public float FlexShrink()
    {
        return this.GetProperty<FlexShrinkProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.FlexShrink, FlexShrinkProperty.CreateInitial()).Header().Measure().Value();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public LanvoDex.General.Paper.Css.Model.FlexWrap FlexWrap()
    {
        return this.GetProperty<FlexWrapProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.FlexWrap, FlexWrapProperty.CreateInitial()).Header().Value();
    }
}
