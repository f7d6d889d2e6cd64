/*
 * Defines CSS property classes, each tying a PropertyType to a value type and either parsing a
 * term list into that value or building a default. Parsing classes override ParseValue, which
 * mostly wraps the terms in a ListValueReader seeded with GetTerm() and throws CssParseException
 * for a term of the wrong kind or range. Every class overrides CreateEmpty to hand back a blank
 * instance through its private parameterless constructor, and most offer a static CreateDefault
 * built from the value type's Initial() or a fixed keyword. The background shorthand instead sorts
 * its terms into per-longhand component values held in a ComponentList.
 */
using System.Collections.Generic;

using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

/// <summary>Class VolumeProperty.</summary>
internal class VolumeProperty : CssProperty2<VolumeValue>
{
    internal VolumeProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.Volume, term, terms) { }

    internal VolumeProperty(VolumeValue value)
        : base(PropertyType.Volume, value) { }

    private VolumeProperty()
    {
    }

    /// <summary>
    /// Accepts either a number or percentage from 0 to 100, or a keyword of the Volume enum; only
    /// the reader's current term is examined. For example, 50 and 50% pass, 120 fails the range
    /// check, and an unknown identifier fails the enum parse.
    /// </summary>
    internal override VolumeValue ParseValue(IList<CssTerm> terms)
    {
        CssLength number;
        Volume volume;
        TokenType type;

        ListValueReader reader = new ListValueReader(GetTerm(), terms);

        type = reader.Current.TermType;
        switch (type)
        {
            case TokenType.Number:
            case TokenType.ValuePercent:
                if (!new CssLengthParser(true).TryParse(reader.Current, out number))
                {
                    throw new CssParseException(reader.Current);
                }
                // The bounds are checked on the parsed value and are inclusive: 0 and 100 are
                // accepted, while -1 or 100.5 throw with the offending term.
                if (number.Value < 0f || number.Value > 100f)
                {
                    throw new CssParseException(reader.Current);
                }
                return new VolumeValue(reader.Current, number);

            // Every other token type, keywords included, goes through the enum parser, and a
            // failed parse falls through to the throw below.
            default:
                if (new EnumParser<Volume>().TryParse(reader.Current, out volume))
                {
                    return new VolumeValue(reader.Current, volume);
                }

                throw new CssParseException(reader.Current);
        }
    }

    protected override CssProperty2<VolumeValue> CreateEmpty()
    {
        return new VolumeProperty();
    }

    /// <summary>Creates the default instance.</summary>
    /// <returns>VolumeProperty.</returns>
    public static VolumeProperty CreateDefault()
    {
        return new VolumeProperty(VolumeValue.Initial());
    }
}

/// <summary>TransitionDelayProperty.</summary>
internal class TransitionDelayProperty : CssProperty2<TimeValue>
{
    internal TransitionDelayProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.TransitionDelay, term, terms){}

    private TransitionDelayProperty()
    {
    }

    internal TransitionDelayProperty(TimeValue value)
        : base(PropertyType.TransitionDelay, value)
    { }

    /// <summary>
    /// Only the first term is read and any further terms are ignored; an empty list makes the
    /// indexer throw instead of producing a CssParseException.
    /// </summary>
    internal override TimeValue ParseValue(IList<CssTerm> terms)
    {
        return new TimeValue(terms[0]);
    }

    protected override CssProperty2<TimeValue> CreateEmpty()
    {
        return new TransitionDelayProperty();
    }

    /// <summary>Creates the default instance.</summary>
    /// <returns>TransitionDelayProperty.</returns>
    public static TransitionDelayProperty CreateDefault()
    {
        return new TransitionDelayProperty(TimeValue.Initial());
    }
}

/// <summary>TextCombineModeProperty.</summary>
internal class TextCombineModeProperty : CssProperty<TextCombineMode>
{
    internal TextCombineModeProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.TextCombineMode, term, terms){}

    internal TextCombineModeProperty(TextCombineMode value)
        : base(PropertyType.TextCombineMode, value){}

    private TextCombineModeProperty(){}

    /// <summary>
    /// No ParseValue override exists here, so parsing is left to the CssProperty base; this class
    /// only supplies the property type, the empty instance and the Auto default.
    /// </summary>
    protected override CssProperty2<CssTypedValue<TextCombineMode>> CreateEmpty()
    {
        return new TextCombineModeProperty();
    }

    public static TextCombineModeProperty CreateDefault()
    {
        return new TextCombineModeProperty(TextCombineMode.Auto);
    }
}

/// <summary>TextAlignProperty.</summary>
internal class TextAlignProperty : CssProperty<TextAlign>
{
    internal TextAlignProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.TextAlign, term, terms){}
    internal TextAlignProperty(TextAlign value)
        : base(PropertyType.TextAlign, value){}
    private TextAlignProperty(){}

    /// <summary>
    /// Like TextCombineModeProperty, parsing comes from the base class; the two factories below
    /// give fixed left and right alignments in place of a single default.
    /// </summary>
    protected override CssProperty2<CssTypedValue<TextAlign>> CreateEmpty()
    {
        return new TextAlignProperty();
    }

    /// <summary>Creates a left aligned instance.</summary>
    /// <returns>TextAlignProperty.</returns>
    public static TextAlignProperty CreateLeft()
    {
        return new TextAlignProperty(TextAlign.Left);
    }

    /// <summary>Creates a right aligned instance.</summary>
    /// <returns>TextAlignProperty.</returns>
    public static TextAlignProperty CreateRight()
    {
        return new TextAlignProperty(TextAlign.Right);
    }
}

/// <summary> NavIndexProperty.</summary>
internal class NavIndexProperty : CssProperty2<NavIndexValue>
{
    internal NavIndexProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.NavIndex, term, terms)
    {
    }

    /// <summary>
    /// Private, so within this class it is reached only through CreateDefault.
    /// </summary>
    private NavIndexProperty(NavIndexValue value)
        : base(PropertyType.NavIndex, value)
    {
    }

    private NavIndexProperty()
    {
    }

    /// <summary>
    /// The value is built from the reader's current term, and its Index must then be greater than
    /// zero: 1 passes, while 0 or -2 throw.
    /// </summary>
    internal override NavIndexValue ParseValue(IList<CssTerm> terms)
    {
        ListValueReader reader = new ListValueReader(GetTerm(), terms);
        NavIndexValue number = new NavIndexValue(reader.Current);
        if (number.Index.Value <= 0f)
        {
            throw new CssParseException(reader.Current);
        }
        return number;
    }

    protected override CssProperty2<NavIndexValue> CreateEmpty()
    {
        return new NavIndexProperty();
    }

    internal static NavIndexProperty CreateDefault()
    {
        // The default pairs an auto term with an AutoValue, so it never goes through the
        // positive-index check in ParseValue.
        return new NavIndexProperty(new NavIndexValue(CssTerm.CreateAuto(), AutoValue.Create()));
    }
}

/// <summary>
/// No ParseValue override exists here; the class supplies constructors, the empty instance and a
/// default taken from LetterSpacingValue.Initial().
/// </summary>
internal class LetterSpacingProperty : CssProperty2<LetterSpacingValue>
{
    internal LetterSpacingProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.LetterSpacing, term, terms) { }

    internal LetterSpacingProperty(LetterSpacingValue value)
        : base(PropertyType.LetterSpacing, value)
    {
    }
    private LetterSpacingProperty()
    {
    }

    protected override CssProperty2<LetterSpacingValue> CreateEmpty()
    {
        return new LetterSpacingProperty();
    }

    public static LetterSpacingProperty CreateDefault()
    {
        return new LetterSpacingProperty(LetterSpacingValue.Initial());
    }
}

/// <summary>Class ImageOrientationProperty.</summary>
internal class ImageOrientationProperty : CssProperty2<ImageOrientationValue>
{
    internal ImageOrientationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.ImageOrientation, term, terms) { }

    internal ImageOrientationProperty(ImageOrientationValue value) : base(PropertyType.ImageOrientation, value) { }

    private ImageOrientationProperty()
    {
    }

    /// <summary>
    /// The reader is advanced once with MoveNext before Current is read, unlike the other parsers
    /// here, which read Current straight away.
    /// </summary>
    internal override ImageOrientationValue ParseValue(IList<CssTerm> terms)
    {
        ListValueReader reader = new ListValueReader(GetTerm(), terms);
        reader.MoveNext();
        return new ImageOrientationValue(reader.Current);
    }

    protected override CssProperty2<ImageOrientationValue> CreateEmpty()
    {
        return new ImageOrientationProperty();
    }

    public static ImageOrientationProperty CreateDefault()
    {
        return new ImageOrientationProperty(ImageOrientationValue.Initial());
    }
}

/// <summary>Class CueBeforeProperty.</summary>
internal class CueBeforeProperty : CssProperty2<CueValue>
{
    internal CueBeforeProperty(CssTerm term, IList<CssTerm> terms)
        : base(PropertyType.CueBefore, term, terms)
    {

    }
    private CueBeforeProperty()
    { }

    internal CueBeforeProperty(CueValue value)
        : base(PropertyType.CueBefore, value)
    {

    }

    /// <summary>
    /// Accepts only none, which yields the same Initial value that CreateDefault uses, or a URL
    /// whose text UrlValueParser extracts into the CueValue.
    /// </summary>
    internal override CueValue ParseValue(IList<CssTerm> terms)
    {
        ListValueReader reader;
        CssTerm term;
        string value;

        reader = new ListValueReader(GetTerm(), terms);

        term = reader.Current;
        switch (term.TermType)
        {
            case TokenType.KeywordNone:
                return CueValue.Initial();

            case TokenType.Url:
                if (!new UrlValueParser().TryParse(term, out value))
                {
                    throw new CssParseException(term);
                }
                return new CueValue(term, value);

            default:
                // For an unexpected token type the exception carries the property's own term
                // rather than the offending one.
                throw new CssParseException(GetTerm());
        }
    }

    protected override CssProperty2<CueValue> CreateEmpty()
    {
        return new CueBeforeProperty();
    }

    public static CueBeforeProperty CreateDefault()
    {
        return new CueBeforeProperty(CueValue.Initial());
    }
}

/// <summary>
/// Shorthand property whose terms are split into attachment, color, image, repeat and position
/// components instead of a single value.
/// </summary>
internal class BackgroundProperty : CssShorthandBase
{
    internal BackgroundProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.Background, term, terms){}

    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Walks the terms left to right and classifies each by token type: a plain identifier or hex
    /// color becomes a color, a length, percentage or position keyword becomes a position, a URL or
    /// none becomes an image, repeat keywords become a repeat, and scroll or fixed become an
    /// attachment. Any other token type throws. For example, url(a.png) no-repeat left top yields
    /// an image, a repeat and a two-term position.
    /// </summary>
    protected override ComponentList ParseLayers(IList<CssTerm> terms, ComponentList layers)
    {
        for (int i = 0; i < terms.Count; i++)
        {
            CssTerm current = terms[i];
            switch (current.TermType)
            {
                case TokenType.Ident:
                case TokenType.Hexcolor:
                    layers.Add(new BackgroundColorValue(GetTerm(), new CssTerm[] { current }));
                    // When the next term is an !important marker, the component just added is
                    // fetched back by its PropertyType and flagged, and i is bumped so the loop's
                    // own increment steps past the marker as well.
                    if (TokenHelper.IsImportant(terms, i + 1))
                    {
                        layers.Get(PropertyType.BackgroundColor).SetImportant(true);
                        i++;
                    }
                    break;

                case TokenType.Number:
                case TokenType.ValueEms:
                case TokenType.ValueExs:
                case TokenType.ValuePx:
                case TokenType.ValueCm:
                case TokenType.ValueMm:
                case TokenType.ValueIn:
                case TokenType.ValuePt:
                case TokenType.ValuePc:
                case TokenType.ValuePercent:
                case TokenType.KeywordLeft:
                case TokenType.KeywordCenter:
                case TokenType.KeywordRight:
                case TokenType.KeywordTop:
                case TokenType.KeywordBottom:
                    // On the last term there is no following term to pair with, so the position is
                    // built from this term alone.
                    if (i >= terms.Count - 1)
                    {
                        layers.Add(new BackgroundPositionValue(GetTerm(), new CssTerm[] { current }));
                        break;
                    }
                    CssTerm next = terms[i + 1];
                    switch (next.TermType)
                    {
                        case TokenType.Number:
                        case TokenType.ValueEms:
                        case TokenType.ValueExs:
                        case TokenType.ValuePx:
                        case TokenType.ValueCm:
                        case TokenType.ValueMm:
                        case TokenType.ValueIn:
                        case TokenType.ValuePt:
                        case TokenType.ValuePc:
                        case TokenType.ValuePercent:
                        case TokenType.KeywordLeft:
                        case TokenType.KeywordCenter:
                        case TokenType.KeywordRight:
                        case TokenType.KeywordTop:
                        case TokenType.KeywordBottom:
                            // Two position tokens in a row form one position value, and i is
                            // bumped to consume the second. For left top !important, i moves from
                            // 0 to 1 here, the importance check then looks at index 2, and i ends
                            // at 2.
                            layers.Add(new BackgroundPositionValue(GetTerm(), new CssTerm[] { current, next }));
                            i++;
                            break;

                        default:
                            layers.Add(new BackgroundPositionValue(GetTerm(), new CssTerm[] { current }));
                            break;
                    }
                    if (TokenHelper.IsImportant(terms, i + 1))
                    {
                        layers.Get(PropertyType.BackgroundPosition).SetImportant(true);
                        i++;
                    }
                    break;

                case TokenType.Url:
                case TokenType.KeywordNone:
                    layers.Add(new BackgroundImageValue(GetTerm(), new CssTerm[] { current }));
                    if (TokenHelper.IsImportant(terms, i + 1))
                    {
                        layers.Get(PropertyType.BackgroundImage).SetImportant(true);
                        i++;
                    }
                    break;

                case TokenType.KeywordRepeat:
                case TokenType.KeywordRepeatX:
                case TokenType.KeywordRepeatY:
                case TokenType.KeywordNoRepeat:
                    layers.Add(new BackgroundRepeatValue(GetTerm(), new CssTerm[] { current }));
                    if (TokenHelper.IsImportant(terms, i + 1))
                    {
                        layers.Get(PropertyType.BackgroundRepeat).SetImportant(true);
                        i++;
                    }
                    break;

                case TokenType.KeywordScroll:
                case TokenType.KeywordFixed:
                    layers.Add(new BackgroundAttachmentValue(GetTerm(), new CssTerm[] { current }));
                    if (TokenHelper.IsImportant(terms, i + 1))
                    {
                        layers.Get(PropertyType.BackgroundAttachment).SetImportant(true);
                        i++;
                    }
                    break;

                default:
                    throw new CssParseException(current);
            }
        }

        // A shorthand that yields no components, such as an empty term list where the loop never
        // runs, is rejected with the property's own term.
        if (layers.GetCount() == 0)
        {
            throw new CssParseException(GetTerm());
        }
        return layers;
    }

    /// <summary>
    /// Builds the default set with one Initial() value for each of the five longhands the parser
    /// can produce.
    /// </summary>
    protected override ComponentList CreateDefaultLayers()
    {
        ComponentList layers = new ComponentList();
        layers.Add(BackgroundAttachmentValue.Initial());
        layers.Add(BackgroundColorValue.Initial());
        layers.Add(BackgroundImageValue.Initial());
        layers.Add(BackgroundRepeatValue.Initial());
        layers.Add(BackgroundPositionValue.Initial());
        return layers;
    }

    protected override CssProperty2<BackgroundValue> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}

internal class AnimationDurationProperty : CssProperty2<TimeValue>
{
    internal AnimationDurationProperty(CssTerm term, IList<CssTerm> terms) : base(PropertyType.AnimationDuration, term, terms){}

    private AnimationDurationProperty()
    {
    }

    internal AnimationDurationProperty(TimeValue value)
        : base(PropertyType.AnimationDuration, value)
    { }

    /// <summary>
    /// As in TransitionDelayProperty, only the first term is used and an empty list makes the
    /// indexer throw.
    /// </summary>
    internal override TimeValue ParseValue(IList<CssTerm> terms)
    {
        return new TimeValue(terms[0]);
    }

    protected override CssProperty2<TimeValue> CreateEmpty()
    {
        return new AnimationDurationProperty();
    }

    /// <summary>Creates the default instance.</summary>
    /// <returns>AnimationDurationProperty.</returns>
    public static AnimationDurationProperty CreateDefault()
    {
        return new AnimationDurationProperty(TimeValue.Initial());
    }
}
