/*
 * Property handlers for CSS declarations, each tying one PropertyType to a typed value through
 * TypedProperty or EnumHandlerBase. When a handler is built from a keyphrase and terms and
 * overrides Header, Header turns those terms into the value or throws CssParseException at the
 * offending token. The keyword handlers define no Header here and leave parsing to
 * EnumHandlerBase. CreateEmpty hands back a blank instance through each class's private
 * parameterless constructor. The static Initial methods build a handler already holding its
 * starting value, such as 1 for opacity or 0 for flex-grow.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>
///Handler to handle FontFaceSet property.
/// </summary>
internal class SrcProperty : TypedProperty<SourceList>
{
    /// <summary>
    /// Parameterless constructor reached only through CreateEmpty, giving a handler with no parsed
    /// value.
    /// </summary>
    private SrcProperty() { }
    internal SrcProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms)
        : base(PropertyType.Src, keyphrase, terms)
    {
    }

    internal SrcProperty(SourceList value)
        : base(PropertyType.Src, value)
    {
    }

    /// <summary>
    /// Walks the terms in order and keeps url, font-face format and local-uri tokens while skipping
    /// commas. For url(a.woff) , format(woff) the list holds two tokens. Any other token type
    /// throws at once, and an empty term list yields an empty SourceList.
    /// </summary>
    internal override SourceList Header(System.Collections.Generic.IList<TokenReader> terms)
    {
        var list = new List<TokenReader>();
        foreach (var term in terms)
        {
            // Token type is read again for each comparison; commas fall through to the else branch
            // and are dropped without being stored.
            if (term.GetTokenType() == TokenType.Url || term.GetTokenType() == TokenType.KeywordFontFaceFormat
                ||term.GetTokenType() == TokenType.KeywordLocalUri)
            {
                list.Add(term);
            }
            else if (term.GetTokenType() != TokenType.Comma)
            {
                throw new CssParseException(term);
            }
        }
        return new SourceList(list);
    }

    /// <summary>
    /// The base class calls this to get a fresh instance of the concrete handler type rather than a
    /// bare TypedProperty.
    /// </summary>
    protected override TypedProperty<SourceList> CreateEmpty()
    {
        return new SrcProperty();
    }
}
/// <summary>
/// Handler to handle SpeakHeader.
/// </summary>
internal class SpeakHeaderProperty : EnumHandlerBase<SpeakHeader>
{
    internal SpeakHeaderProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.SpeakHeader, keyphrase, terms) { }
    internal SpeakHeaderProperty(SpeakHeader value) : base(PropertyType.SpeakHeader, value) { }
    private SpeakHeaderProperty() { }
    protected override TypedProperty<KeywordValue<SpeakHeader>> CreateEmpty()
    {
        return new SpeakHeaderProperty();
    }

    /// <summary>
    /// Starting value for this property is the Once keyword.
    /// </summary>
    [SpecialName]
    public static SpeakHeaderProperty Initial()
    {
        return new SpeakHeaderProperty(SpeakHeader.Once);
    }
}
/// <summary>
/// Handler to handle Opacity property.
/// </summary>
internal class OpacityProperty : TypedProperty<FlexBasisValue>
{
    internal OpacityProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.Opacity, keyphrase, terms) { }
    internal OpacityProperty(FlexBasisValue value) : base(PropertyType.Opacity, value) { }
    private OpacityProperty() { }
    /// <summary>
    /// Moves to the first token, copies its priority onto this declaration, then accepts only a
    /// Number token that LengthParser (constructed with true) can read. The result is clamped into
    /// the range 0 to 1 and stored together with the original token.
    /// </summary>
    internal override FlexBasisValue Header(System.Collections.Generic.IList<TokenReader> terms)
    {
        ValueParser2 helper = new ValueParser2(GetPropertyType(), terms);
        CssRealLex tempRealLex;
        // MoveNext must run before Current or GetPriority are read, since the helper starts before
        // the first token.
        helper.MoveNext();
        ((Declaration)this).SetPriority(helper.GetPriority());
        if (helper.Current().GetTokenType() == TokenType.Number)
        {
            if (!new LengthParser(true).TryParse(helper.Current(), out tempRealLex))
            {
                throw new CssParseException(helper.Current());
            }
            // Out-of-range values are clamped rather than rejected: 1.5 becomes 1 and -0.2 becomes
            // 0, while 0.4 is kept as is.
            if (tempRealLex.Value() < 0)
            {
                tempRealLex = new CssRealLex(0,CssUnitType.Number);
            }
            else if (tempRealLex.Value()>1)
            {
                tempRealLex = new CssRealLex(1,CssUnitType.Number);
            }
            return new FlexBasisValue(helper.Current(), tempRealLex);
        }
        // Reached for any token whose type is not Number, such as a keyword.
        throw new CssParseException(helper.Current());
    }
    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new OpacityProperty();
    }
    [SpecialName]
    public static OpacityProperty Initial()
    {
        // Initial opacity is fully opaque, 1, with an empty token because no source text exists.
        return new OpacityProperty(new FlexBasisValue(TokenReader.Empty(), new CssRealLex(1f, CssUnitType.Number)));
    }
}
/// <summary>
/// Handler to handle ImeMode.
/// </summary>
internal class ImeModeHandler : EnumHandlerBase<ImeMode>
{
    internal ImeModeHandler(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.ImeMode, keyphrase, terms) { }
    internal ImeModeHandler(ImeMode value) : base(PropertyType.ImeMode, value) { }
    private ImeModeHandler() { }
    protected override TypedProperty<KeywordValue<ImeMode>> CreateEmpty()
    {
        return new ImeModeHandler();
    }
    [SpecialName]
    public static ImeModeHandler Initial()
    {
        // Starting value for ime-mode is Auto.
        return new ImeModeHandler(ImeMode.Auto);
    }
}
/// <summary>
/// Handler to handle GridColumns.
/// </summary>
internal class GridColumnsProperty : TypedProperty<GridColumnValue>
{
    internal GridColumnsProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.GridColumns, keyphrase, terms) { }
    private GridColumnsProperty(GridColumnValue value) : base(PropertyType.GridColumns, value) { }
    private GridColumnsProperty() { }

    /// <summary>
    /// The whole term list is handed to GridColumnValue unchecked, so any validation happens inside
    /// that type.
    /// </summary>
    internal override GridColumnValue Header(IList<TokenReader> terms)
    {
        return new GridColumnValue(terms);
    }

    protected override TypedProperty<GridColumnValue> CreateEmpty()
    {
        return new GridColumnsProperty();
    }

    [SpecialName]
    internal static GridColumnsProperty Initial()
    {
        // Uses the private value constructor, so outside code gets a preset grid-columns handler
        // only through Initial.
        return new GridColumnsProperty(GridColumnValue.Initial());
    }
}
/// <summary>
/// Handler to handle GridColumnSpan.
/// </summary>
internal class GridColumnSpanHandler : TypedProperty<FlexBasisValue>
{
    internal GridColumnSpanHandler(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.GridColumnSpan, keyphrase, terms) { }
    private GridColumnSpanHandler(FlexBasisValue value) : base(PropertyType.GridColumnSpan, value) { }
    private GridColumnSpanHandler() { }

  /// <summary>
  /// Priority is copied before the type check, and the accepted value is built from the integer
  /// token alone with no range test.
  /// </summary>
  internal override FlexBasisValue Header(IList<TokenReader> terms)
    {
        ValueParser2 helper = new ValueParser2(GetPropertyType(), terms);
        helper.MoveNext();
        ((Declaration)this).SetPriority(helper.GetPriority());
        TokenType type = helper.Current().GetTokenType();
        // Only an integer token is accepted for a span; a number such as 2.5 or a keyword throws.
        // MoveNext is called here before reading Current, as in the opacity and flex-grow
        // handlers.
        if (type == TokenType.Integer)
        {
          return new FlexBasisValue(helper.Current());
            
        }
        throw new CssParseException(helper.Current());
    }

    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new GridColumnSpanHandler();
    }

    [SpecialName]
    internal static GridColumnSpanHandler Initial()
    {
        // Default span is one column.
        return new GridColumnSpanHandler(FlexBasisValue.One());
    }
}
/// <summary>
/// Handler to handle FontVariantEastAsian.
/// </summary>
internal class FontVariantEastAsianProperty : EnumHandlerBase<FontVariantEastAsian>
{
    internal FontVariantEastAsianProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.FontVariantEastAsian, keyphrase, terms) { }
    internal FontVariantEastAsianProperty(FontVariantEastAsian value) : base(PropertyType.FontVariantEastAsian, value) { }
    private FontVariantEastAsianProperty() { }
    protected override TypedProperty<KeywordValue<FontVariantEastAsian>> CreateEmpty()
    {
        return new FontVariantEastAsianProperty();
    }
    [SpecialName]
    public static FontVariantEastAsianProperty Initial()
    {
        // Starting value for this property is Normal.
        return new FontVariantEastAsianProperty(FontVariantEastAsian.Normal);
    }
}
/// <summary>
/// Handler to handle FlexGrow.
/// </summary>
internal class FlexGrowProperty : TypedProperty<FlexBasisValue>
{
    internal FlexGrowProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.FlexGrow, keyphrase, terms) { }
    internal FlexGrowProperty(FlexBasisValue value) : base(PropertyType.FlexGrow, value) { }
    private FlexGrowProperty() { }


    /// <summary>
    /// Builds the value from the first token alone and rejects only a negative measure. For
    /// example, 3 is kept and -1 throws, with no upper clamp as opacity has.
    /// </summary>
    internal override FlexBasisValue Header(IList<TokenReader> terms)
    {
        ValueParser2 helper = new ValueParser2(GetPropertyType(), terms);
        helper.MoveNext();
        // FlexBasisValue derives the measure from the token; the sign test below depends on that
        // measure.
        FlexBasisValue FlexGrowValue = new FlexBasisValue(helper.Current());
        if (FlexGrowValue.Measure().Value() < 0)
        {
            throw new CssParseException(helper.Current());
        }
        return FlexGrowValue;
    }


    protected override TypedProperty<FlexBasisValue> CreateEmpty()
    {
        return new FlexGrowProperty();
    }

    [SpecialName]
    public static FlexGrowProperty Initial()
    {
        // Flex-grow starts at zero, so an item does not grow unless a value is set.
        return new FlexGrowProperty(FlexBasisValue.Zero());
    }
}
/// <summary>
/// Handler to handle Dominant Baseline.
/// </summary>
internal class DominantBaselineProperty : EnumHandlerBase<DominantBaseline>
{
    internal DominantBaselineProperty(TokenReader keyphrase, System.Collections.Generic.IList<TokenReader> terms) : base(PropertyType.DominantBaseline, keyphrase, terms) { }
    internal DominantBaselineProperty(DominantBaseline value) : base(PropertyType.DominantBaseline, value) { }
    private DominantBaselineProperty() { }
    protected override TypedProperty<KeywordValue<DominantBaseline>> CreateEmpty()
    {
        return new DominantBaselineProperty();
    }
    [SpecialName]
    public static DominantBaselineProperty Initial()
    {
        // Starting value for dominant-baseline is Auto.
        return new DominantBaselineProperty(DominantBaseline.Auto);
    }
}
