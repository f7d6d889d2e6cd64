/// <summary>
/// Wraps one ColorValue; if that value reports IsDefault at construction, the style's ComputedColor
/// is passed to its SetOverrideColor before Color() is ever read.
/// </summary>
internal class ColorSource : object {
    
    private ColorValue colorValue;
    
    public ColorSource(ColorValue colorValue, ElementStyle style) {
            
            // A null colorValue is still stored; only the default-color step below is skipped for
            // it.
            this.colorValue = colorValue;
            if ((colorValue != null)) {
                if (colorValue.IsDefault()) {
                    // The style is used only on this path, so a null style causes no error when
                    // colorValue is null or not default.
                    colorValue.SetOverrideColor(style.ComputedColor);
                }
            }
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public System.Drawing.Color Color() {
            // This reads the wrapped value on every call and caches nothing, so each call returns
            // whatever GetEffectiveColor gives at that moment.
            return this.colorValue.GetEffectiveColor();
        }
}

/// <summary>
/// A selector node holding one PseudoElementType; Matches decides the result by a switch on that
/// kind.
/// </summary>
internal class PseudoElementSelector : AttributeSequence {
    
    private LanvoDex.General.Paper.Css.Model.PseudoElementType pseudoElement;
    
    public PseudoElementSelector(Token token, LanvoDex.General.Paper.Css.Model.PseudoElementType pseudoElement) : 
            base(token) {
            this.pseudoElement = pseudoElement;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public LanvoDex.General.Paper.Css.Model.PseudoElementType PseudoElement() {
            return this.pseudoElement;
        }
    
    /// <summary>
    /// Link matches when the context element's base URI equals the value from PdfNamedAction.b("",
    /// 11), ignoring case. Focus and Hover never match. Every other listed kind breaks out of the
    /// switch and matches.
    /// </summary>
    internal override bool Matches(MatchContext context) {
        switch (this.PseudoElement()) {
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Link:
                // OrdinalIgnoreCase compares code units after case folding, so the result does not
                // depend on the current culture.
                return context.afst().GetBaseUri().Equals(LanvoDex.Actions.PdfNamedAction.b("", 11), System.StringComparison.OrdinalIgnoreCase);
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Visited:
                break;
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Focus:
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Hover:
                return false;
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Active:
                break;
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Target:
                break;
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Default:
                break;
            case LanvoDex.General.Paper.Css.Model.PseudoElementType.Selection:
                break;
        }
        // Any case that breaks, and any enum value with no case at all, ends here. A
        // PseudoElementType member added later therefore matches by default unless it gets its own
        // case.
        return true;
    }
}

internal class NamedActionSelector : PseudoClassSelector {
    
    public NamedActionSelector(Token token) : 
            base(token) {
        }
    
    /// <summary>
    /// This matches only when both checks pass: the base URI must equal the value from
    /// PdfNamedAction.b("", 17), and the element must lack an attribute named by that same value.
    /// </summary>
    internal override bool Matches(MatchContext context) {
        // This Equals overload takes no StringComparison, so it compares ordinally and
        // case-sensitively. Casing must match exactly, unlike the Link test in
        // PseudoElementSelector.
        if ((context.afst().GetBaseUri().Equals(LanvoDex.Actions.PdfNamedAction.b("", 17)) != true)) {
            return false;
        }
        return (AttributeSequence.HasAttribute(context.afst(), LanvoDex.Actions.PdfNamedAction.b("", 17)) != true);
    }
}

internal class EmptySelector : PseudoClassSelector {
    
    public EmptySelector(Token token) : 
            base(token) {
        }
    
    /// <summary>
    /// This returns false in every case, whatever the context holds, so the selector never matches.
    /// </summary>
    internal override bool Matches(MatchContext context) {
        return false;
    }
}

internal class ComplexSelector : PseudoClassSelector {
    
    public ComplexSelector(Token token) : 
            base(token) {
        }
    
    /// <summary>
    /// The checks run in order and stop at the first failure. First, FeatureLookup.yiz must return
    /// true for the base URI. Next, the attribute named by the key-2 value must be present. Last,
    /// AttributeEquals decides, with that same value used as both the name and the expected value.
    /// </summary>
    internal override bool Matches(MatchContext context) {
        // The element is fetched once and reused for all three checks, while the sibling selectors
        // call afst() again for each check.
        DomElement element = context.afst();
        if ((ElementHelpers.Feature.FeatureLookup.yiz(element.GetBaseUri()) == false)) {
            return false;
        }
        if ((AttributeSequence.HasAttribute(element, LanvoDex.Actions.PdfNamedAction.b("", 2)) == true)) {
            return AttributeSequence.AttributeEquals(element, LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2));
        }
        // Reached when the attribute is absent, so an element that passes the yiz test but has no
        // such attribute does not match.
        return false;
    }
}

/// <summary>
/// Pairs a selector with a ParentedNodeList built from it. Both fields are readonly and set only in
/// the constructor, so a holder never changes which selector it wraps.
/// </summary>
internal class SelectorHolder : System.Object {
    
    private readonly ISectionSetter compiledSelector;
    
    private readonly AttributeSequence selector;
    
    internal SelectorHolder(AttributeSequence selector) : 
            base() {
            this.selector = selector;
            // The compiled form is built eagerly from the same selector instance that is stored
            // above it.
            this.compiledSelector = new ParentedNodeList(selector);
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public ISectionSetter CompiledSelector() {
            return this.compiledSelector;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public AttributeSequence Selector() {
            return this.selector;
        }
    
    /// <summary>
    /// The output starts with the selector's text followed by the key-7 value, but only if that
    /// text is non-empty. It then always appends the key-7 value, the compiled selector's string
    /// form, and the key-7 value again.
    /// </summary>
    public override string ToString() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            string selectorText = this.selector.ToString();
            if ((string.IsNullOrEmpty(selectorText) == false)) {
                builder.Append((selectorText + LanvoDex.Actions.PdfNamedAction.b("", 7)));
            }
            // Concatenating the object with strings calls its ToString, and a null operand adds
            // nothing.
            builder.Append((LanvoDex.Actions.PdfNamedAction.b("", 7) + (this.compiledSelector + LanvoDex.Actions.PdfNamedAction.b("", 7))));
            return builder.ToString();
        }
    
    /// <summary>
    /// Matching goes through the selector's Match2. The compiled form is not used here.
    /// </summary>
    internal bool MatchesContext(MatchContext context) {
        return this.Selector().Match2(context);
    }
}

/// <summary>
/// A length value that may be absent. A null length is reported as auto.
/// </summary>
internal class NullableLengthValue : CssExpression {
    
    private readonly CssLength length;
    
    internal NullableLengthValue(Token token, CssLength length) : 
            base(token) {
            this.length = length;
        }
    
    /// <summary>
    /// This overload leaves length null, so IsAuto is true. Default() builds its instance this way.
    /// </summary>
    internal NullableLengthValue(Token token) : 
            base(token) {
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public bool IsAuto() {
            // Auto is derived, not stored. It is true exactly when no length is held, which
            // includes a null passed to the two-argument constructor.
            return (this.length == null);
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public CssLength Length() {
            return this.length;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            // A non-auto value writes the length's own text; auto writes the fixed key-16 value.
            if ((this.IsAuto() == false)) {
                return this.length.ToString();
            }
            return LanvoDex.Actions.PdfNamedAction.b("", 16);
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static NullableLengthValue Default() {
            return new NullableLengthValue(Token.CreateEmpty());
        }
}

/// <summary>
/// An ordered list of ListItem2 entries. Each entry holds either a name or a GenericVoice.
/// </summary>
internal class CssValueList : CssExpression {
    
    private System.Collections.Generic.IList<ListItem2> items;
    
    internal CssValueList(Token token, System.Collections.Generic.IList<ListItem2> items) : 
            base(token) {
            // The input is copied into a new List, so later changes to the caller's list don't
            // reach this one. Items() returns this copy itself, not a read-only view.
            this.items = new System.Collections.Generic.List<ListItem2>(items);
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public System.Collections.Generic.IList<ListItem2> Items() {
            return this.items;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            // Returning early for an empty list matters because the final ToString(0, Length - 2)
            // needs at least two characters to work with.
            if ((this.items.Count == 0)) {
                return string.Empty;
            }
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            System.Collections.Generic.IEnumerator<ListItem2> enumerator = this.Items().GetEnumerator();
            try {
                for (
                ; enumerator.MoveNext(); ) {
                    ListItem2 item = ((ListItem2)(enumerator.Current));
                    // Each item goes into the key-16 format string, which renders it through
                    // ListItem2.ToString.
                    builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 16), item);
                }
            }
            finally {
                if ((enumerator != null)) {
                    enumerator.Dispose();
                }
            }
            // Returns the built text minus its last two characters.
            return builder.ToString(0, (builder.Length - 2));
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static CssValueList Empty() {
            // The fresh zero-length array gives Count 0, so BuildText on this instance returns
            // string.Empty.
            return new CssValueList(Token.CreateEmpty(), new ListItem2[0]);
        }
    
    /// <summary>
    /// Each constructor sets only one of the two fields: the name constructor leaves genericVoice
    /// without a value, and the voice constructor leaves name null.
    /// </summary>
    internal class ListItem2 : System.Object {
        
        private readonly string name;
        
        private readonly System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice> genericVoice;
        
        internal ListItem2(string name) : 
                base() {
                this.name = name;
            }
        
        internal ListItem2(LanvoDex.General.Paper.Css.Model.GenericVoice genericVoice) : 
                base() {
                this.genericVoice = new System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice>(genericVoice);
            }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public System.Nullable<LanvoDex.General.Paper.Css.Model.GenericVoice> GenericVoice() {
                return this.genericVoice;
            }
        
        [System.Runtime.CompilerServices.SpecialNameAttribute()]
        public string Name() {
                return this.name;
            }
        
        public override string ToString() {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                // When a GenericVoice is present it takes precedence and is formatted by the
                // registered converter. Otherwise the name goes through the key-1 format string.
                if ((this.genericVoice.HasValue == true)) {
                    builder.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.GenericVoice>().Format(this.genericVoice.Value));
                }
                else {
                    builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 1), this.name);
                }
                return builder.ToString();
            }
    }
}

/// <summary>
/// A pair of lengths, horizontal and vertical, made either from tokens or from the fixed factories
/// below.
/// </summary>
internal class BackgroundPosition2 : CssExpression {
    
    private readonly CssLength horizontal;
    
    private readonly CssLength vertical;
    
    /// <summary>
    /// The first token becomes horizontal. If a second token exists it becomes vertical; otherwise
    /// vertical defaults to 50%. Tokens after the second are ignored. The list needs at least one
    /// token.
    /// </summary>
    internal BackgroundPosition2(System.Collections.Generic.IList<Token> tokens) : 
            base(Token.CreateEmpty()) {
            // One parser instance is reused for both positions.
            BackgroundPositionParser parser = new BackgroundPositionParser();
            System.Collections.Generic.IEnumerator<Token> enumerator = tokens.GetEnumerator();
            enumerator.MoveNext();
            this.horizontal = parser.__n5feceb66ffc86f38d952786c(enumerator.Current);
            if ((enumerator.MoveNext() == true)) {
                this.vertical = parser.__n5feceb66ffc86f38d952786c(enumerator.Current);
            }
            else {
                // For example, a one-token list gives the parsed length for horizontal and new
                // CssLength(50, Percent) for vertical.
                this.vertical = new CssLength(50F, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent);
            }
        }
    
    private BackgroundPosition2(CssLength horizontal, CssLength vertical) : 
            base(Token.CreateEmpty()) {
            this.horizontal = horizontal;
            this.vertical = vertical;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public CssLength Horizontal() {
            return this.horizontal;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public CssLength Vertical() {
            return this.vertical;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            // The text puts Vertical first, then the key-19 value, then Horizontal.
            return (this.Vertical() + (LanvoDex.Actions.PdfNamedAction.b("", 19) + this.Horizontal()));
        }
    
    /// <summary>
    /// Origin is 0%/0% and Center (below) is 50%/50%. Both go through the private constructor, so
    /// no tokens are parsed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static BackgroundPosition2 Origin() {
            return new BackgroundPosition2(new CssLength(0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent), new CssLength(0F, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static BackgroundPosition2 Center() {
            return new BackgroundPosition2(new CssLength(50F, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent), new CssLength(50F, LanvoDex.General.Paper.Css.Model.CssUnitType.Percent));
        }
}

/// <summary>
/// Either auto or a single length parsed from one token; when isAuto is true, length stays null.
/// </summary>
internal class LengthOrAuto : CssExpression {
    
    private CssLength length;
    
    private bool isAuto;
    
    internal LengthOrAuto(Token token) : 
            base(token) {
            // Only the KeywordAuto token kind counts as auto. Any other token is handed to
            // CssValueParser(false) as a length.
            if ((token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)) {
                this.isAuto = true;
            }
            else {
                this.length = new CssValueParser(false).__n5feceb66ffc86f38d952786c(token);
            }
        }
    
    internal LengthOrAuto() : 
            base(Token.CreateEmpty()) {
            this.isAuto = true;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // A non-auto value uses the key-6 value as a format string with Length as its
            // argument; auto appends the key-6 value as it is.
            if ((this.IsAuto() == false)) {
                builder.AppendFormat(LanvoDex.Actions.PdfNamedAction.b("", 6), this.Length());
            }
            else {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 6));
            }
            return builder.ToString();
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public CssLength Length() {
            return this.length;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public bool IsAuto() {
            return this.isAuto;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static LengthOrAuto Auto() {
            LengthOrAuto value = new LengthOrAuto();
            value.isAuto = true;
            return value;
        }
}

/// <summary>
/// Either auto, with styles left null, or a list of OverflowStyle values parsed from the tokens.
/// </summary>
internal class OverflowStyleList : CssExpression {
    
    private System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.OverflowStyle> styles;
    
    private bool isAuto;
    
    /// <summary>
    /// The base call indexes tokens[0] before anything else, so the list must hold at least one
    /// token.
    /// </summary>
    internal OverflowStyleList(System.Collections.Generic.IList<Token> tokens) : 
            base(tokens[0]) {
            Token first = tokens[0];
            // When the first token is auto, the rest of the list is ignored and no styles list is
            // created.
            if ((first.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAuto)) {
                this.isAuto = true;
                return;
            }
            this.styles = new System.Collections.Generic.List<LanvoDex.General.Paper.Css.Model.OverflowStyle>();
            System.Collections.Generic.IEnumerator<Token> enumerator = tokens.GetEnumerator();
            try {
                for (
                ; (enumerator.MoveNext() == true); ) {
                    Token token = ((Token)(enumerator.Current));
                    // Commas are skipped, and every other token goes to the OverflowStyle
                    // converter. For example, tokens A, comma, B give two entries.
                    if ((token.Kind == LanvoDex.General.Paper.Css.Parser.TokenType.Comma)) {
                        continue;
                    }
                    this.styles.Add(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.OverflowStyle>().Parse(token));
                }
            }
            finally {
                if ((enumerator != null)) {
                    enumerator.Dispose();
                }
            }
        }
    
    private OverflowStyleList() : 
            base(Token.CreateEmpty()) {
            this.isAuto = true;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            if ((this.IsAuto() == false)) {
                // The key-16 value goes between entries but not after the last one, so three
                // styles get two separators.
                for (int index = 0; (index < this.styles.Count); index = (index + 1)) {
                    builder.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.OverflowStyle>().Format(this.styles[index]));
                    if ((index != (this.styles.Count - 1))) {
                        builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 16));
                    }
                }
            }
            else {
                builder.Append(LanvoDex.Actions.PdfNamedAction.b("", 16));
            }
            return builder.ToString();
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public System.Collections.Generic.IList<LanvoDex.General.Paper.Css.Model.OverflowStyle> Styles() {
            // Callers get a read-only view of the parsed list and cannot change it.
            return this.styles.AsReadOnly();
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public bool IsAuto() {
            return this.isAuto;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public static OverflowStyleList Auto() {
            return new OverflowStyleList();
        }
}

/// <summary>
/// Holds either an alignment keyword or an adjust value. The usesValue flag tells BuildText which
/// one is current.
/// </summary>
internal class InitialLetterAlignment : CssExpression {
    
    private LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust alignment;
    
    private LengthOrKeyword adjustValue;
    
    private bool usesValue;
    
    /// <summary>
    /// The default is TextAfterEdge with usesValue false.
    /// </summary>
    internal InitialLetterAlignment() : 
            base(Token.CreateEmpty()) {
            this.SetAlignment(LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust.TextAfterEdge);
        }
    
    internal InitialLetterAlignment(Token token) : 
            base(token) {
            LanvoDex.General.Paper.Css.Parser.TokenType kind = token.Kind;
            // The seven listed keyword kinds go to the DropInitialAfterAdjust converter. Any other
            // token is parsed as a length by CssValueParser(true) and wrapped with
            // LengthOrKeyword.FromLength.
            switch (kind) {
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMiddle:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAlphabetic:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordIdeographic:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordMathematical:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordCentral:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordTextAfterEdge:
                case LanvoDex.General.Paper.Css.Parser.TokenType.KeywordAfterEdge:
                    this.SetAlignment(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust>().Parse(token));
                    break;
                default:
                    this.SetAdjustValue(LengthOrKeyword.FromLength(new CssValueParser(true).__n5feceb66ffc86f38d952786c(token)));
                    break;
            }
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    protected override string BuildText() {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            // The output depends only on the usesValue flag: the formatted alignment when it is
            // false, the adjust value's text when it is true.
            if ((this.UsesValue() == false)) {
                builder.Append(CssConverterRegistry.GetConverter<LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust>().Format(this.Alignment()));
            }
            else {
                builder.Append(this.AdjustValue());
            }
            return builder.ToString();
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    internal static InitialLetterAlignment Default() {
            return new InitialLetterAlignment();
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public LengthOrKeyword AdjustValue() {
            return this.adjustValue;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    private void SetAdjustValue(LengthOrKeyword value) {
            this.adjustValue = value;
            this.usesValue = true;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust Alignment() {
            return this.alignment;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    private void SetAlignment(LanvoDex.General.Paper.Css.Model.DropInitialAfterAdjust value) {
            this.alignment = value;
            this.usesValue = false;
        }
    
    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public bool UsesValue() {
            return this.usesValue;
        }
}
