/// <summary>
/// Parses a single CSS numeric token into a value with its unit.
/// </summary>
internal class LengthValueParser : ValueParserBase<CssValue> {
    private static System.Text.RegularExpressions.Regex numberRegex;
    /// <summary>
    /// When true, unitless or unsupported-unit tokens are accepted as plain Numbers instead of
    /// failing.
    /// </summary>
    private readonly bool last;
    public LengthValueParser() : this(false) {
    }
    public LengthValueParser(bool last) {
        this.last = last;
    }
    private static System.Text.RegularExpressions.Regex NumberRegex {
        get {
            // The pattern is built on first use and then cached. If two threads arrive first at
            // the same time, each may build one, and the last assignment is the one kept.
            return numberRegex ?? (numberRegex = TokenPatternFactory.CreateRegex(LanvoDex.General.Paper.Css.Parser.TokenType.Number, TokenPatternFactory.Position.ExactlyStarts));
        }
    }
    /// <summary>
    /// Maps a numeric token to a CssValue with the unit taken from the token type, not from the
    /// text after the number. It returns false when the text does not start with a number, or when
    /// the type has no length, time, frequency, percent or resolution unit.
    /// </summary>
    public override bool TryParse(CssToken token, out CssValue item) {
        // The pattern is anchored at the start of the text, so only the leading number is taken.
        // For example, "12.5px" yields "12.5".
        System.Text.RegularExpressions.Match match = NumberRegex.Match(token.GetText());
        item = null;
        if (!match.Success) {
            return false;
        }
        // The value is read with CssValue.NumberFormat rather than the current culture's format.
        float result = float.Parse(match.Value, CssValue.NumberFormat);
        LanvoDex.General.Paper.Css.Parser.TokenType type = token.GetTokenType();
        switch (type) {
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueEms:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Ems);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueExs:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Exs);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePx:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Px);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueCm:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Cm);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMm:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Mm);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueIn:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.In);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePt:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Pt);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePc:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Pc);
                break;
            // Angles and unknown dimensions are left without a value on purpose. They are rejected
            // below unless the parser is in trailing mode.
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDeg:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueRad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueGrad:
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDimension:
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueMs:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Ms);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueS:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.S);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueHz:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Hz);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueKhz:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Khz);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValuePercent:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpi:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpi);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDpcm:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Dpcm);
                break;
            case LanvoDex.General.Paper.Css.Parser.TokenType.ValueDppx:
                item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Dppx);
                break;
        }
        // In trailing mode, a token that mapped to no unit is accepted as a plain Number and skips
        // the pixel conversion below. Examples are a bare "3" or "90deg", which give 3 Number and
        // 90 Number. Outside trailing mode, such tokens end with a null item and the method
        // returns false.
        if (last && item == null) {
            item = new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
            return true;
        }
        // A bare number, or any recognised unit whose value is zero, is normalised here. A
        // non-zero number becomes pixels and zero becomes a unitless Number. So "12" gives 12 px,
        // "0em" gives 0 Number, and "5em" keeps its unit.
        if (type == LanvoDex.General.Paper.Css.Parser.TokenType.Number || (item != null && item.Value == 0f)) {
            item = result != 0f
                ? new CssValue(result, LanvoDex.General.Paper.Css.Model.CssUnitType.Px)
                : new CssValue(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number);
        }
        return item != null;
    }
    /// <summary>
    /// Same as TryParse, but a token that cannot be read raises ParseException carrying that token.
    /// </summary>
    public override CssValue Parse(CssToken token) {
        CssValue obj;
        if (!TryParse(token, out obj)) {
            throw new ParseException(token);
        }
        return obj;
    }
}
#if LANVODEX_024_GENERATEDCLASSES_TRANSFORMORIGINPROPERTY_COPY
internal class TransformOriginProperty : CssProperty<TransformOriginValue> {
    internal TransformOriginProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, token, raw) {
    }
    internal TransformOriginProperty(TransformOriginValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TransformOrigin, initial) {
    }
    private TransformOriginProperty() {
    }
    internal override TransformOriginValue CreateValue(System.Collections.Generic.IList<CssToken> raw) {
        return new TransformOriginValue(raw);
    }
    /// <summary>
    /// Each property supplies an empty instance of its own type, built through the private
    /// constructor.
    /// </summary>
    protected override CssProperty<TransformOriginValue> CreateEmpty() {
        return new TransformOriginProperty();
    }
    /// <summary>
    /// Each call builds a new property around the shared TransformOriginValue.Default.
    /// </summary>
    public static TransformOriginProperty CreateDefault() {
        return new TransformOriginProperty(TransformOriginValue.Default);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_TABSIZEPROPERTY_COPY
internal class TabSizeProperty : CssProperty<NumericPropertyValue> {
    internal TabSizeProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, token, raw) {
    }
    internal TabSizeProperty(NumericPropertyValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TabSize, initial) {
    }
    private TabSizeProperty() {
    }
    protected override CssProperty<NumericPropertyValue> CreateEmpty() {
        return new TabSizeProperty();
    }
    public static TabSizeProperty CreateDefault() {
        // The initial tab size is 8, stored as a unitless Number rather than a length.
        return new TabSizeProperty(new NumericPropertyValue(CssToken.Default, new CssValue(8f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_PAUSEBEFOREPROPERTY_COPY
internal class PauseBeforeProperty : CssProperty<NumericPropertyValue> {
    internal PauseBeforeProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, token, raw) {
    }
    private PauseBeforeProperty() {
    }
    internal PauseBeforeProperty(NumericPropertyValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PauseBefore, initial) {
    }
    /// <summary>
    /// Only the first token is read. It goes through the trailing-mode parser, so a bare number or
    /// an angle is taken as a unitless Number rather than rejected.
    /// </summary>
    internal override NumericPropertyValue CreateValue(System.Collections.Generic.IList<CssToken> raw) {
        CssValueReader args = new CssValueReader(ServiceProvider, raw);
        CssValue timeValue;
        // An unparsable first token is reported as a ParseException on that token.
        if (!new LengthValueParser(true).TryParse(args.Peek(), out timeValue)) {
            throw new ParseException(args.Peek());
        }
        return new NumericPropertyValue(args.Peek(), timeValue);
    }
    protected override CssProperty<NumericPropertyValue> CreateEmpty() {
        return new PauseBeforeProperty();
    }
    public static PauseBeforeProperty CreateDefault() {
        // The initial pause is zero as a unitless Number. This matches how the parser stores a
        // zero value of any unit.
        return new PauseBeforeProperty(new NumericPropertyValue(CssToken.Default, new CssValue(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_PADDINGRIGHTPROPERTY_COPY
internal class PaddingRightProperty : CssProperty<NumericPropertyValue> {
    internal PaddingRightProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, token, raw) {
    }
    internal PaddingRightProperty(NumericPropertyValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.PaddingRight, initial) {
    }
    private PaddingRightProperty() {
    }
    protected override CssProperty<NumericPropertyValue> CreateEmpty() {
        return new PaddingRightProperty();
    }
    public static PaddingRightProperty CreateDefault() {
        // The initial padding is zero, stored as a unitless Number as the parser does for any
        // zero.
        return new PaddingRightProperty(new NumericPropertyValue(CssToken.Default, new CssValue(0f, LanvoDex.General.Paper.Css.Model.CssUnitType.Number)));
    }
}
#endif
/// <summary>
/// A shorthand-style property that expands into separate overflow x and y components.
/// </summary>
#if LANVODEX_024_GENERATEDCLASSES_OVERFLOWXPROPERTY_COPY
internal class OverflowXProperty : CssMultiValueProperty {
    internal OverflowXProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OverflowX, token, raw) {
    }
    private OverflowXProperty() {
    }
    /// <summary>
    /// A single token applies to both axes. Two tokens give x then y, except when the reader
    /// reports inherit, which then applies to both.
    /// </summary>
    protected override ComponentList ExpandValues(System.Collections.Generic.IList<CssToken> raw, ComponentList properties) {
        if (raw.Count == 1) {
            properties.Add(new OverflowXComponent(ServiceProvider, raw));
            properties.Add(new OverflowYComponent(ServiceProvider, raw));
            return properties;
        }
        // A count other than one or two is rejected. The error points at the third token.
        if (raw.Count != 2) {
            throw new ParseException(raw[2]);
        }
        CssValueReader args = new CssValueReader(ServiceProvider, raw);
        // Inherit overrides the two-token form, and the same token is used for both axes.
        if (args.IsInherit()) {
            properties.Add(new OverflowXComponent(ServiceProvider, new CssToken[] { args.Peek() }));
            properties.Add(new OverflowYComponent(ServiceProvider, new CssToken[] { args.Peek() }));
        } else {
            properties.Add(new OverflowXComponent(ServiceProvider, new CssToken[] { raw[0] }));
            properties.Add(new OverflowYComponent(ServiceProvider, new CssToken[] { raw[1] }));
        }
        return properties;
    }
    /// <summary>
    /// The initial state always holds both axes, x first and then y.
    /// </summary>
    protected override ComponentList CreateInitialValues() {
        ComponentList properties = new ComponentList();
        properties.Add(OverflowXComponent.Default);
        properties.Add(OverflowYComponent.Default);
        return properties;
    }
    protected override CssProperty<CssPropertyValue> CreateEmpty() {
        return new OverflowXProperty();
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_OUTLINEOFFSETPROPERTY_COPY
internal class OutlineOffsetProperty : CssProperty<NumericPropertyValue> {
    internal OutlineOffsetProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset, token, raw) {
    }
    private OutlineOffsetProperty(NumericPropertyValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.OutlineOffset, initial) {
    }
    private OutlineOffsetProperty() {
    }
    /// <summary>
    /// Only the first token is used, and any further tokens are ignored.
    /// </summary>
    internal override NumericPropertyValue CreateValue(System.Collections.Generic.IList<CssToken> raw) {
        CssValueReader args = new CssValueReader(ServiceProvider, raw);
        return new NumericPropertyValue(args.Peek());
    }
    protected override CssProperty<NumericPropertyValue> CreateEmpty() {
        return new OutlineOffsetProperty();
    }
    internal static OutlineOffsetProperty CreateDefault() {
        return new OutlineOffsetProperty(NumericPropertyValue.Default);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_NAVDOWNPROPERTY_COPY
internal class NavDownProperty : CssProperty<NavigationValue> {
    internal NavDownProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, token, raw) {
    }
    private NavDownProperty(NavigationValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, initial) {
    }
    private NavDownProperty() {
    }
    /// <summary>
    /// Only the first token is used, and any further tokens are ignored.
    /// </summary>
    internal override NavigationValue CreateValue(System.Collections.Generic.IList<CssToken> raw) {
        CssValueReader args = new CssValueReader(ServiceProvider, raw);
        return new NavigationValue(args.Peek());
    }
    protected override CssProperty<NavigationValue> CreateEmpty() {
        return new NavDownProperty();
    }
    internal static NavDownProperty CreateDefault() {
        return new NavDownProperty(NavigationValue.Default);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_MARGINLEFTPROPERTY_COPY
internal class MarginLeftProperty : CssProperty<MarginValue> {
    internal MarginLeftProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, token, raw) {
    }
    internal MarginLeftProperty(MarginValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.MarginLeft, initial) {
    }
    private MarginLeftProperty() {
    }
    protected override CssProperty<MarginValue> CreateEmpty() {
        return new MarginLeftProperty();
    }
    public static MarginLeftProperty CreateDefault() {
        return new MarginLeftProperty(MarginValue.Default);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_LISTSTYLETYPEPROPERTY_COPY
internal class ListStyleTypeProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.ListStyleType> {
    internal ListStyleTypeProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, token, raw) {
    }
    internal ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStyleType, initial) {
    }
    private ListStyleTypeProperty() {
    }
    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.ListStyleType>> CreateEmpty() {
        return new ListStyleTypeProperty();
    }
    public static ListStyleTypeProperty CreateDefault() {
        // A list starts with disc markers unless a style sets another type.
        return new ListStyleTypeProperty(LanvoDex.General.Paper.Css.Model.ListStyleType.Disc);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_LISTSTYLEPOSITIONPROPERTY_COPY
internal class ListStylePositionProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.ListStylePosition> {
    internal ListStylePositionProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, token, raw) {
    }
    internal ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ListStylePosition, initial) {
    }
    private ListStylePositionProperty() {
    }
    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.ListStylePosition>> CreateEmpty() {
        return new ListStylePositionProperty();
    }
    public static ListStylePositionProperty CreateDefault() {
        // Markers are placed outside the content box by default.
        return new ListStylePositionProperty(LanvoDex.General.Paper.Css.Model.ListStylePosition.Outside);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_GRIDFLOWPROPERTY_COPY
internal class GridFlowProperty : CssEnumProperty<LanvoDex.General.Paper.Css.Model.GridFlow> {
    internal GridFlowProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, token, raw) {
    }
    private GridFlowProperty(LanvoDex.General.Paper.Css.Model.GridFlow initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridFlow, initial) {
    }
    private GridFlowProperty() {
    }
    protected override CssProperty<CssEnumValue<LanvoDex.General.Paper.Css.Model.GridFlow>> CreateEmpty() {
        return new GridFlowProperty();
    }
    internal static GridFlowProperty CreateDefault() {
        // The default grid flow is None.
        return new GridFlowProperty(LanvoDex.General.Paper.Css.Model.GridFlow.None);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_COLUMNRULEWIDTHPROPERTY_COPY
internal class ColumnRuleWidthProperty : CssProperty<ColumnRuleWidthValue> {
    internal ColumnRuleWidthProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, token, raw) {
    }
    internal ColumnRuleWidthProperty(ColumnRuleWidthValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnRuleWidth, initial) {
    }
    private ColumnRuleWidthProperty() {
    }
    protected override CssProperty<ColumnRuleWidthValue> CreateEmpty() {
        return new ColumnRuleWidthProperty();
    }
    public static ColumnRuleWidthProperty CreateDefault() {
        return new ColumnRuleWidthProperty(ColumnRuleWidthValue.Default);
    }
}
#endif
#if LANVODEX_024_GENERATEDCLASSES_COLUMNCOUNTPROPERTY_COPY
internal class ColumnCountProperty : CssProperty<NumericPropertyValue> {
    internal ColumnCountProperty(CssToken token, System.Collections.Generic.IList<CssToken> raw) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, token, raw) {
    }
    internal ColumnCountProperty(NumericPropertyValue initial) : base(LanvoDex.General.Paper.Css.Model.PropertyType.ColumnCount, initial) {
    }
    private ColumnCountProperty() {
    }
    /// <summary>
    /// The first token is read before it is popped, so the value comes from that token.
    /// </summary>
    internal override NumericPropertyValue CreateValue(System.Collections.Generic.IList<CssToken> raw) {
        CssValueReader args = new CssValueReader(ServiceProvider, raw);
        CssToken first = args.Peek();
        args.Pop();
        return new NumericPropertyValue(first);
    }
    protected override CssProperty<NumericPropertyValue> CreateEmpty() {
        return new ColumnCountProperty();
    }
    public static ColumnCountProperty CreateDefault() {
        return new ColumnCountProperty(NumericPropertyValue.Default);
    }
}
#endif
