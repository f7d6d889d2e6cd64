/*
 * Defines typed property objects for a CSS model, each bound to one PropertyType value. Each class
 * can be built from a token and its component values, and most also from a ready value. Each
 * supplies a private parameterless instance through CreateEmpty and offers a static factory for a
 * fixed starting value. The two ListProperty subclasses override a parse hook that sorts component
 * tokens by their token type into item objects in an AnimationList. They also rebuild a full
 * default list in CreateDefaultItems. Unsupported input is reported by throwing CssParseException.
 */
using System.Collections.Generic;

/// <summary>
/// Enum-valued property for PropertyType.TextSpaceCollapse; the generic argument fixes which enum
/// the EnumProperty base holds.
/// </summary>
internal class TextSpaceCollapseProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>
{
    internal TextSpaceCollapseProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, token, values)
    {
    }

    internal TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextSpaceCollapse, value)
    {
    }

    private TextSpaceCollapseProperty()
    {
    }

    /// <summary>
    /// Returns a new instance of this concrete class rather than the base type, so anything the
    /// base builds through this hook stays a TextSpaceCollapseProperty.
    /// </summary>
    protected override PropertyBase<PropertyValue3<LanvoDex.General.Paper.Css.Model.TextSpaceCollapse>> CreateEmpty()
    {
        return new TextSpaceCollapseProperty();
    }

    /// <summary>
    /// Builds the property directly from TextSpaceCollapse.Collapse through the value constructor,
    /// with no token parsing.
    /// </summary>
    public static TextSpaceCollapseProperty CreateCollapse()
    {
        return new TextSpaceCollapseProperty(LanvoDex.General.Paper.Css.Model.TextSpaceCollapse.Collapse);
    }
}

/// <summary>
/// List property for PropertyType.Background whose items come from grouping tokens by category in
/// ParseDecorationItems.
/// </summary>
internal class BackgroundProperty : ListProperty
{
    internal BackgroundProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Background, token, values)
    {
    }

    private BackgroundProperty()
    {
    }

    /// <summary>
    /// Fills the given list and returns that same list. Tokens are bucketed by the value wpa()
    /// returns, and each non-empty bucket becomes one item, added in a fixed order: colors, lines,
    /// styles, skips. For example, tokens "wavy underline red", with red as an Ident, give three
    /// items in the order color [red], line [underline], style [wavy], whatever the input order
    /// was.
    /// </summary>
    protected override AnimationList ParseDecorationItems(IList<ComponentValue> values, AnimationList items)
    {
        // An empty value list cannot form any item, so it is rejected with the value ine() returns
        // rather than yielding an empty list.
        if (values.Count == 0)
        {
            throw new CssParseException(ine());
        }

        // One bucket per category; tokens keep their input order inside a bucket, and repeated
        // tokens are all kept.
        IList<ComponentValue> colors = new List<ComponentValue>();
        IList<ComponentValue> lines = new List<ComponentValue>();
        IList<ComponentValue> styles = new List<ComponentValue>();
        IList<ComponentValue> skips = new List<ComponentValue>();

        for (int i = 0; i < values.Count; i++)
        {
            ComponentValue value = values[i];
            switch (value.wpa())
            {
                // Ident shares the color bucket with Hexcolor and Color, so any bare identifier
                // not listed below is treated as a color token.
                case LanvoDex.General.Paper.Css.Parser.TokenType.Ident:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Hexcolor:
                case LanvoDex.General.Paper.Css.Parser.TokenType.Color:
                    colors.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordNone:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordUnderline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordOverline:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordLineThrough:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlink:
                    lines.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDotted:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDashed:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSolid:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDouble:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordWavy:
                    styles.Add(value);
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordObjects:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordSpaces:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInk:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordEdges:
                    skips.Add(value);
                    break;
                // Any token type outside the four groups aborts the whole parse, and the exception
                // carries the offending token.
                default:
                    throw new CssParseException(value);
            }
        }

        // Empty buckets are skipped, so the result may hold anywhere from one to four items, never
        // an item with no tokens.
        if (colors.Count != 0)
        {
            items.Add(new TextDecorationColorProperty(ine(), colors));
        }
        if (lines.Count != 0)
        {
            items.Add(new LineStyleItem(ine(), lines));
        }
        if (styles.Count != 0)
        {
            items.Add(new LineWidthItem(ine(), styles));
        }
        if (skips.Count != 0)
        {
            items.Add(new LineColorItem(ine(), skips));
        }
        return items;
    }

    /// <summary>
    /// Builds a fresh list with exactly one item per category, in the same order
    /// ParseDecorationItems uses: black color first, then the line, style and skip defaults.
    /// </summary>
    protected override AnimationList CreateDefaultItems()
    {
        AnimationList items = new AnimationList();
        items.Add(TextDecorationColorProperty.CreateBlack());
        items.Add(LineStyleItem.ajec());
        items.Add(LineWidthItem.ahmf());
        items.Add(LineColorItem.ajeb());
        return items;
    }

    protected override PropertyBase<AnimationValue> CreateEmpty()
    {
        return new BackgroundProperty();
    }
}

/// <summary>
/// Color-valued property for PropertyType.TextDecorationColor; BackgroundProperty uses it as its
/// color item.
/// </summary>
internal class TextDecorationColorProperty : PropertyBase<ColorValue>
{
    internal TextDecorationColorProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, token, values)
    {
    }

    private TextDecorationColorProperty()
    {
    }

    /// <summary>
    /// Wraps a System.Drawing.Color in a ColorValue whose token comes from ComponentValue.wpc(), so
    /// the value needs no parsed source.
    /// </summary>
    private TextDecorationColorProperty(System.Drawing.Color color) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor, new ColorValue(ComponentValue.wpc(), color))
    {
    }

    protected override PropertyBase<ColorValue> CreateEmpty()
    {
        return new TextDecorationColorProperty();
    }

    public static TextDecorationColorProperty CreateBlack()
    {
        return new TextDecorationColorProperty(System.Drawing.Color.Black);
    }
}

/// <summary>
/// Enum-valued property for PropertyType.RubyPosition, with Before as its factory value.
/// </summary>
internal class RubyPositionProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.RubyPosition>
{
    internal RubyPositionProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, token, values)
    {
    }

    internal RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.RubyPosition, value)
    {
    }

    private RubyPositionProperty()
    {
    }

    protected override PropertyBase<PropertyValue3<LanvoDex.General.Paper.Css.Model.RubyPosition>> CreateEmpty()
    {
        return new RubyPositionProperty();
    }

    public static RubyPositionProperty CreateBefore()
    {
        return new RubyPositionProperty(LanvoDex.General.Paper.Css.Model.RubyPosition.Before);
    }
}

/// <summary>
/// Enum-valued property for PropertyType.OverflowWrap; CreateNormal gives OverflowWrap.Normal.
/// </summary>
internal class OverflowWrapProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.OverflowWrap>
{
    internal OverflowWrapProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, token, values)
    {
    }

    internal OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowWrap, value)
    {
    }

    private OverflowWrapProperty()
    {
    }

    protected override PropertyBase<PropertyValue3<LanvoDex.General.Paper.Css.Model.OverflowWrap>> CreateEmpty()
    {
        return new OverflowWrapProperty();
    }

    public static OverflowWrapProperty CreateNormal()
    {
        return new OverflowWrapProperty(LanvoDex.General.Paper.Css.Model.OverflowWrap.Normal);
    }
}

/// <summary>
/// Property for PropertyType.ObjectPosition whose parsed value is built from the whole component
/// list at once.
/// </summary>
internal class ObjectPositionProperty : PropertyBase<ObjectPositionValue>
{
    private ObjectPositionProperty()
    {
    }

    internal ObjectPositionProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, token, values)
    {
    }

    internal ObjectPositionProperty(ObjectPositionValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ObjectPosition, value)
    {
    }

    /// <summary>
    /// Passes every component value to the ObjectPositionValue constructor unchanged; this method
    /// only checks that the list is not empty.
    /// </summary>
    internal override ObjectPositionValue ParseValue(IList<ComponentValue> values)
    {
        // An empty list throws before ObjectPositionValue is built.
        if (values.Count == 0)
        {
            throw new CssParseException(ine());
        }
        return new ObjectPositionValue(values);
    }

    protected override PropertyBase<ObjectPositionValue> CreateEmpty()
    {
        return new ObjectPositionProperty();
    }

    public static ObjectPositionProperty CreateInitial()
    {
        return new ObjectPositionProperty(ObjectPositionValue.kyn());
    }
}

/// <summary>
/// List property for PropertyType.LineStacking, where each recognized keyword becomes its own item.
/// </summary>
internal class LineStackingProperty : ListProperty
{
    internal LineStackingProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.LineStacking, token, values)
    {
    }

    private LineStackingProperty()
    {
    }

    /// <summary>
    /// Appends to and returns the given list. Unlike ParseDecorationItems, tokens are not merged:
    /// each matching token is wrapped alone in a one-element array, so "include-ruby exclude-ruby"
    /// adds two RubyItem entries in input order.
    /// </summary>
    protected override AnimationList ParseLineStacking(IList<ComponentValue> values, AnimationList items)
    {
        // An empty list throws, but a non-empty list with no recognized keyword returns the list
        // with nothing added.
        if (values.Count == 0)
        {
            throw new CssParseException(ine());
        }

        foreach (ComponentValue value in values)
        {
            // There is no default branch, so token types not listed here are passed over without
            // an item and without an error.
            switch (value.wpa())
            {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordInlineLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordBlockLineHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMaxHeight:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordGridHeight:
                    // The four height keywords all map to LineHeightItem; which keyword was used
                    // stays in the single wrapped token.
                    items.Add(new LineHeightItem(ine(), new ComponentValue[] { value }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordExcludeRuby:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIncludeRuby:
                    items.Add(new RubyItem(ine(), new ComponentValue[] { value }));
                    break;
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordConsiderShifts:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordDisregardShifts:
                    items.Add(new ShiftItem(ine(), new ComponentValue[] { value }));
                    break;
            }
        }
        return items;
    }

    /// <summary>
    /// Always yields three items in the order height, ruby, shift, one per group handled in
    /// ParseLineStacking.
    /// </summary>
    protected override AnimationList CreateDefaultItems()
    {
        AnimationList items = new AnimationList();
        items.Add(LineHeightItem.wqf());
        items.Add(RubyItem.ahmj());
        items.Add(ShiftItem.ajel());
        return items;
    }

    protected override PropertyBase<AnimationValue> CreateEmpty()
    {
        return new LineStackingProperty();
    }
}

/// <summary>
/// Enum-valued property for PropertyType.JustifyContent, with FlexStart as its factory value.
/// </summary>
internal class JustifyContentProperty : EnumProperty<LanvoDex.General.Paper.Css.Model.JustifyContent>
{
    internal JustifyContentProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, token, values)
    {
    }

    internal JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.JustifyContent, value)
    {
    }

    private JustifyContentProperty()
    {
    }

    protected override PropertyBase<PropertyValue3<LanvoDex.General.Paper.Css.Model.JustifyContent>> CreateEmpty()
    {
        return new JustifyContentProperty();
    }

    public static JustifyContentProperty CreateFlexStart()
    {
        return new JustifyContentProperty(LanvoDex.General.Paper.Css.Model.JustifyContent.FlexStart);
    }
}

/// <summary>
/// Property for PropertyType.Height holding a HeightValue; it has no parse override of its own.
/// </summary>
internal class HeightProperty : PropertyBase<HeightValue>
{
    internal HeightProperty(ComponentValue token, IList<ComponentValue> values) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, token, values)
    {
    }

    internal HeightProperty(HeightValue value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.Height, value)
    {
    }

    private HeightProperty()
    {
    }

    protected override PropertyBase<HeightValue> CreateEmpty()
    {
        return new HeightProperty();
    }

    /// <summary>
    /// Builds the property from the value HeightValue.kya() returns, through the value constructor.
    /// </summary>
    public static HeightProperty CreateDefault()
    {
        return new HeightProperty(HeightValue.kya());
    }
}
