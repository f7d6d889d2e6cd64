/// <summary>
/// Defines concrete CSS property declarations, each binding one PropertyType to a typed value and
/// turning the declaration's value tokens into that value. The keyword-based properties (grid row
/// align, animation play state) leave token parsing to KeywordProperty. The others override Header,
/// which usually builds a ValueParser2 over the tokens, reads the current token, converts it, and
/// records the important flag on the Declaration only after the conversion succeeds. Every property
/// class also has a private parameterless constructor, handed out by CreateEmpty, and a static
/// factory for a ready-made starting value. A static helper at the end maps a pseudo-element
/// token's text to a PseudoElementType member.
/// </summary>
internal class GridRowAlignProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.GridAlign>
{
    internal GridRowAlignProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, token, values)
    {
    }
    private GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRowAlign, value)
    {
    }
    private GridRowAlignProperty()
    {
    }
    /// <summary>
    /// Hands the base class a blank instance of this exact subclass, built without a property type
    /// or value.
    /// </summary>
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.GridAlign>> CreateEmpty()
    {
        return new GridRowAlignProperty();
    }

    /// <summary>
    /// This is the only ready-made instance the class offers, and its value is fixed to Stretch
    /// through the private value constructor.
    /// </summary>
    internal static GridRowAlignProperty CreateStretch()
    {
        return new GridRowAlignProperty(LanvoDex.General.Paper.Css.Model.GridAlign.Stretch);
    }

}

internal class GridColumnProperty : TypedProperty<CssValue>
{
    internal GridColumnProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, token, values)
    {
    }
    private GridColumnProperty(CssValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridColumn, value)
    {
    }
    private GridColumnProperty()
    {
    }
    /// <summary>
    /// Wraps the whole token list unchanged, so nothing is validated here and SetImportant is never
    /// called for this property.
    /// </summary>
    internal override CssValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        return new CssValue(values);
    }

    protected override TypedProperty<CssValue> CreateEmpty()
    {
        return new GridColumnProperty();
    }

    /// <summary>
    /// The default is whatever CssValue.CreateDefault produces, wrapped through the private value
    /// constructor.
    /// </summary>
    internal static GridColumnProperty CreateDefault()
    {
        return new GridColumnProperty(CssValue.CreateDefault());
    }

}

internal class GridCellProperty : TypedProperty<GridCellValue>
{
    internal GridCellProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, token, values)
    {
    }
    private GridCellProperty(GridCellValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridCell, value)
    {
    }
    private GridCellProperty()
    {
    }
    /// <summary>
    /// Reads one token, which becomes the cell value unless the parser reports the important flag.
    /// </summary>
    internal override GridCellValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        parser.Read();
        // When the important flag is present, a default GridCellValue is returned in place of one
        // built from the token, and the flag is not stored on the declaration.
        if (parser.IsImportant())
        {
            return GridCellValue.CreateDefault();
        }
        return new GridCellValue(parser.Current());
    }

    protected override TypedProperty<GridCellValue> CreateEmpty()
    {
        return new GridCellProperty();
    }

    internal static GridCellProperty CreateDefault()
    {
        return new GridCellProperty(GridCellValue.CreateDefault());
    }

}

internal class FontWeightProperty : TypedProperty<FontWeightValue>
{
    internal FontWeightProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, token, values)
    {
    }
    internal FontWeightProperty(FontWeightValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.FontWeight, value)
    {
    }
    private FontWeightProperty()
    {
    }
    /// <summary>
    /// Accepts either a FontWeight keyword or a plain integer weight, and throws CssParseException
    /// for anything else.
    /// </summary>
    internal override FontWeightValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        parser.Read();
        LanvoDex.General.Paper.Css.Model.FontWeight keyword;
        // Keywords are tried first, so a token that matches a FontWeight member never reaches the
        // numeric branch.
        if (new KeywordParser<LanvoDex.General.Paper.Css.Model.FontWeight>().TryParse(parser.Current(), out keyword))
        {
            ((Declaration)this).SetImportant(parser.IsImportant());
            return new FontWeightValue(parser.Current(), keyword);
        }
        int weight;
        // Both checks must pass: the token must be typed as a Number and its text must parse as an
        // int. For example, "400.5" fails int.TryParse and falls through to the exception.
        if (parser.Current().GetTokenType() == LanvoDex.General.Paper.Css.Parser.TokenType.Number && int.TryParse(parser.Current().GetText(), out weight))
        {
            ((Declaration)this).SetImportant(parser.IsImportant());
            // Only the nine hundreds from 100 to 900 are accepted. For example, "700" yields a
            // FontWeightValue of 700, while "450" parses but matches no case. In that case the
            // important flag has already been set, and the method still throws.
            switch (weight)
            {
                case 100:
                case 200:
                case 300:
                case 400:
                case 500:
                case 600:
                case 700:
                case 800:
                case 900:
                    return new FontWeightValue(parser.Current(), weight);
            }
        }
        // This is reached by any non-keyword token that is not a Number, does not parse as an int,
        // or is not one of the nine allowed weights.
        throw new CssParseException(parser.Current());
    }

    protected override TypedProperty<FontWeightValue> CreateEmpty()
    {
        return new FontWeightProperty();
    }

    public static FontWeightProperty CreateDefault()
    {
        return new FontWeightProperty(FontWeightValue.CreateDefault());
    }

}

internal class DropInitialSizeProperty : TypedProperty<DropInitialSizeValue>
{
    internal DropInitialSizeProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, token, values)
    {
    }
    internal DropInitialSizeProperty(DropInitialSizeValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.DropInitialSize, value)
    {
    }
    private DropInitialSizeProperty()
    {
    }
    /// <summary>
    /// Passes whatever the parser exposes as its current token straight to DropInitialSizeValue. No
    /// keyword or range check is made, and no important flag is recorded.
    /// </summary>
    internal override DropInitialSizeValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        return new DropInitialSizeValue(parser.Current());
    }

    protected override TypedProperty<DropInitialSizeValue> CreateEmpty()
    {
        return new DropInitialSizeProperty();
    }

    public static DropInitialSizeProperty CreateDefault()
    {
        return new DropInitialSizeProperty(DropInitialSizeValue.CreateDefault());
    }

}

internal class BorderRightColorProperty : TypedProperty<ColorValue5>
{
    internal BorderRightColorProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, token, values)
    {
    }
    /// <summary>
    /// Has no source token to keep, so TokenReader.Empty() stands as the value's token alongside
    /// the given color.
    /// </summary>
    internal BorderRightColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorValue5(TokenReader.Empty(), color))
    {
    }
    internal BorderRightColorProperty(ColorData color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderRightColor, new ColorValue5(TokenReader.Empty(), color))
    {
    }
    private BorderRightColorProperty()
    {
    }
    internal override ColorValue5 Header(System.Collections.Generic.IList<TokenReader> values)
    {
        // Reads one token and requires ColorResolver to turn it into ColorData.
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        parser.Read();
        TokenReader token = parser.Current();
        ColorData color;
        // Resolution comes before SetImportant, so a token that cannot be resolved throws and
        // leaves the important flag untouched.
        if (!new ColorResolver().TryResolve(token, out color))
        {
            throw new CssParseException(token);
        }
        ((Declaration)this).SetImportant(parser.IsImportant());
        return new ColorValue5(token, color);
    }

    protected override TypedProperty<ColorValue5> CreateEmpty()
    {
        return new BorderRightColorProperty();
    }

    internal static BorderRightColorProperty CreateDefault()
    {
        // The default color is whatever a parameterless ColorData holds, unlike the background
        // property's default, which uses a System.Drawing.Color.
        return new BorderRightColorProperty(new ColorData());
    }

}

internal class BorderImageSourceProperty : TypedProperty<ListStyleImageValue>
{
    private BorderImageSourceProperty()
    {
    }
    internal BorderImageSourceProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, token, values)
    {
    }
    internal BorderImageSourceProperty(ListStyleImageValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BorderImageSource, value)
    {
    }
    /// <summary>
    /// Any single token is accepted as the image source, with no check on its form. The value type
    /// is shared with the list-style image property.
    /// </summary>
    internal override ListStyleImageValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        parser.Read();
        ((Declaration)this).SetImportant(parser.IsImportant());
        return new ListStyleImageValue(parser.Current());
    }

    protected override TypedProperty<ListStyleImageValue> CreateEmpty()
    {
        return new BorderImageSourceProperty();
    }

    public static BorderImageSourceProperty CreateDefault()
    {
        // The default comes from ListStyleImageValue.Initial rather than a CreateDefault method.
        return new BorderImageSourceProperty(ListStyleImageValue.Initial());
    }

}

internal class BaselineShiftProperty : TypedProperty<BaselineShiftValue>
{
    internal BaselineShiftProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, token, values)
    {
    }
    internal BaselineShiftProperty(BaselineShiftValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BaselineShift, value)
    {
    }
    private BaselineShiftProperty()
    {
    }
    /// <summary>
    /// Like the drop initial size header, this wraps the parser's current token without validating
    /// it or recording importance.
    /// </summary>
    internal override BaselineShiftValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        return new BaselineShiftValue(parser.Current());
    }

    protected override TypedProperty<BaselineShiftValue> CreateEmpty()
    {
        return new BaselineShiftProperty();
    }

    public static BaselineShiftProperty CreateDefault()
    {
        return new BaselineShiftProperty(BaselineShiftValue.CreateDefault());
    }

}

internal class BackgroundColorProperty : TypedProperty<ColorValue5>
{
    internal BackgroundColorProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, token, values)
    {
    }
    private BackgroundColorProperty()
    {
    }
    /// <summary>
    /// Within this class, only CreateDefault uses this constructor. It pairs the color with an
    /// empty token because the value was not parsed from input.
    /// </summary>
    private BackgroundColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.BackgroundColor, new ColorValue5(TokenReader.Empty(), color))
    {
    }
    internal override ColorValue5 Header(System.Collections.Generic.IList<TokenReader> values)
    {
        ValueParser2 parser = new ValueParser2(GetPropertyType(), values);
        parser.Read();
        TokenReader token = parser.Current();
        ColorData color;
        // The same resolve-then-mark-important order as the border right color: a failed
        // resolution throws before the flag is set.
        if (!new ColorResolver().TryResolve(token, out color))
        {
            throw new CssParseException(token);
        }
        ((Declaration)this).SetImportant(parser.IsImportant());
        return new ColorValue5(token, color);
    }

    protected override TypedProperty<ColorValue5> CreateEmpty()
    {
        return new BackgroundColorProperty();
    }

    public static BackgroundColorProperty CreateDefault()
    {
        // Background color starts as System.Drawing.Color.Transparent.
        return new BackgroundColorProperty(System.Drawing.Color.Transparent);
    }

}

/// <summary>
/// Defines no Header override, so turning tokens into an AnimationPlayState keyword is left
/// entirely to KeywordProperty.
/// </summary>
internal class AnimationPlayStateProperty : KeywordProperty<LanvoDex.General.Paper.Css.Model.AnimationPlayState>
{
    internal AnimationPlayStateProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, token, values)
    {
    }
    private AnimationPlayStateProperty()
    {
    }
    internal AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationPlayState, value)
    {
    }
    protected override TypedProperty<KeywordValue<LanvoDex.General.Paper.Css.Model.AnimationPlayState>> CreateEmpty()
    {
        return new AnimationPlayStateProperty();
    }

    public static AnimationPlayStateProperty CreateDefault()
    {
        // Running is the starting play state.
        return new AnimationPlayStateProperty(LanvoDex.General.Paper.Css.Model.AnimationPlayState.Running);
    }

}

internal class AnimationDelayProperty : TypedProperty<AnimationDelayValue>
{
    internal AnimationDelayProperty(TokenReader token, System.Collections.Generic.IList<TokenReader> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, token, values)
    {
    }
    private AnimationDelayProperty()
    {
    }
    internal AnimationDelayProperty(AnimationDelayValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.AnimationDelay, value)
    {
    }
    internal override AnimationDelayValue Header(System.Collections.Generic.IList<TokenReader> values)
    {
        // Uses only the first token and ignores the rest, so the list must hold at least one
        // token. No ValueParser2 is involved, and no important flag is set.
        return new AnimationDelayValue(values[0]);
    }

    protected override TypedProperty<AnimationDelayValue> CreateEmpty()
    {
        return new AnimationDelayProperty();
    }

    public static AnimationDelayProperty CreateDefault()
    {
        return new AnimationDelayProperty(AnimationDelayValue.CreateDefault());
    }

}

/// <summary>
/// Maps a token's text to a PseudoElementType member through the shared enum parser and reports
/// success instead of throwing.
/// </summary>
internal static class PseudoElementParser
{
    public static bool TryParse(TokenReader token, out LanvoDex.General.Paper.Css.Model.PseudoElementType type)
    {
        System.String name;
        // Every occurrence of the decoded marker string is removed before lowercasing. ToLower
        // uses the current culture, so the comparison text can depend on it.
        name = token.GetText().Replace(LanvoDex.Actions.PdfNamedAction.Decode("oF7D", 7), "").ToLower();
        // Returns false when the cleaned name matches no member; in that case the out value is
        // whatever the enum parser assigns on failure.
        return EnumParser.Get<LanvoDex.General.Paper.Css.Model.PseudoElementType>().TryParse(name, out type);
    }
    
}
