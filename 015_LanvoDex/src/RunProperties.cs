/// <summary>
/// Holds text-run formatting in an ObjectResolver keyed by DmlRunPropertiesIds. Each property
/// setter boxes its value into the store through SetValue, and each getter reads it back through
/// Resolve in GetValue and casts it to the property's type. The resolver's Parent is the one link
/// the shown code sets to another source of values. The constructor points it at a provider built
/// once over DefaultRunProperties, and CopyFrom, Reset and BindSource each replace it. ResolveFont
/// and GetFontStyle derive results from the typed properties. The nested LazyValueSource exposes
/// the store of a paragraph node, chosen at read time by the section's indent.
/// </summary>
internal class RunProperties {
    /// <summary>
    /// Built once in the static constructor and shared by every instance as its initial Parent;
    /// being static readonly, nothing outside that constructor can reassign it.
    /// </summary>
    private static readonly IProvider defaultProvider;

    /// <summary>
    /// Per-instance store; readonly, so the resolver object itself is never swapped, and only its
    /// Parent and its stored entries change.
    /// </summary>
    private readonly ObjectResolver properties = new ObjectResolver();

    /// <summary>
    /// Each new instance starts linked to the shared default provider; the field initializer above
    /// has already created the store when this body runs.
    /// </summary>
    public RunProperties() {
        properties.Parent = defaultProvider;
    }

    public string AlternativeLanguage {
        get {
            // Reference-typed getters like this one return null when Resolve returns null, and
            // throw InvalidCastException when the resolved object is of another type.
            return (string)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.AlternativeLanguage);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.AlternativeLanguage, (object)value);
        }
    }

    public bool Bold {
        get {
            // Value-typed getters like this one unbox, so a null from Resolve throws
            // NullReferenceException and a boxed value of another type, such as an int, throws
            // InvalidCastException.
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Bold);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Bold, (object)value);
        }
    }

    public ScaledValue Baseline {
        get {
            return (ScaledValue)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Baseline);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Baseline, (object)value);
        }
    }

    public string BookmarkLinkTarget {
        get {
            return (string)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.BookmarkLinkTarget);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.BookmarkLinkTarget, (object)value);
        }
    }

    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization Capitalization {
        get {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlCapitalization)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Capitalization);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Capitalization, (object)value);
        }
    }

    /// <summary>
    /// Written through SetValue like the formatting values; no code here sets it when other
    /// properties change.
    /// </summary>
    public bool IsDirty {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.IsDirty);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.IsDirty, (object)value);
        }
    }

    public bool HasSpellingError {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.HasSpellingError);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.HasSpellingError, (object)value);
        }
    }

    public bool Italics {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Italics);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Italics, (object)value);
        }
    }

    /// <summary>
    /// Kerning, Spacing and FontSize all carry Percentage2 values but use separate ids, so setting
    /// one leaves the other two untouched.
    /// </summary>
    public Percentage2 Kerning {
        get {
            return (Percentage2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Kerning);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Kerning, (object)value);
        }
    }

    public bool Kumimoji {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Kumimoji);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Kumimoji, (object)value);
        }
    }

    public string Language {
        get {
            return (string)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Language);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Language, (object)value);
        }
    }

    public bool NoProofing {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.NoProofing);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.NoProofing, (object)value);
        }
    }

    public bool NormalizeHeights {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.NormalizeHeights);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.NormalizeHeights, (object)value);
        }
    }

    public bool SmartTagsClean {
        get {
            return (bool)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SmartTagsClean);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SmartTagsClean, (object)value);
        }
    }

    public int SmartTagId {
        get {
            // The getter unboxes to exactly int, so a stored long or short would throw
            // InvalidCastException rather than convert.
            return (int)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SmartTagID);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SmartTagID, (object)value);
        }
    }

    public Percentage2 Spacing {
        get {
            return (Percentage2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Spacing);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Spacing, (object)value);
        }
    }

    /// <summary>
    /// GetFontStyle treats every value other than NoStrike as strikeout.
    /// </summary>
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike Strikethrough {
        get {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Strikethrough);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Strikethrough, (object)value);
        }
    }

    public Percentage2 FontSize {
        get {
            return (Percentage2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.FontSize);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.FontSize, (object)value);
        }
    }

    /// <summary>
    /// GetFontStyle treats every value other than None as underlined.
    /// </summary>
    public LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType Underline {
        get {
            return (LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Underline);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Underline, (object)value);
        }
    }

    /// <summary>
    /// Holds an EffectBase, the same type SpanNode.Build produces.
    /// </summary>
    public EffectBase Fill {
        get {
            return (EffectBase)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Fill);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Fill, (object)value);
        }
    }

    public OutlineStyle2 Outline {
        get {
            return (OutlineStyle2)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Outline);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.Outline, (object)value);
        }
    }

    public IColorScheme HighlightColor {
        get {
            return (IColorScheme)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.HighlightColor);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.HighlightColor, (object)value);
        }
    }

    /// <summary>
    /// The four font properties have distinct types, and ResolveFont returns each as a
    /// TextStyleSettings, so each of those types must convert implicitly to it.
    /// </summary>
    public LayoutDefaults LatinFont {
        get {
            return (LayoutDefaults)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.LatinFont);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.LatinFont, (object)value);
        }
    }

    public DefaultTextStyleSettings EastAsianFont {
        get {
            return (DefaultTextStyleSettings)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.EastAsianFont);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.EastAsianFont, (object)value);
        }
    }

    public PlaceholderElement SymbolFont {
        get {
            return (PlaceholderElement)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SymbolFont);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.SymbolFont, (object)value);
        }
    }

    public PlainFontFamilyInfo ComplexScriptFont {
        get {
            return (PlainFontFamilyInfo)GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.ComplexScriptFont);
        }
        set {
            SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds.ComplexScriptFont, (object)value);
        }
    }

    /// <summary>
    /// Links rather than copies: the source's store, wrapped in an ElementHolder, becomes the new
    /// Parent, and entries already stored on this instance are kept. The previous Parent, such as
    /// the shared default, is no longer referenced by this store. A null source throws
    /// NullReferenceException when source.properties is read.
    /// </summary>
    public void CopyFrom(RunProperties source) {
        properties.Parent = new ElementHolder(source.properties);
    }

    /// <summary>
    /// Maps a font slot to the matching font property; for example, DmlFontType.Symbol returns
    /// SymbolFont. Any value outside the four cases falls past the switch and throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public TextStyleSettings ResolveFont(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontType fontType) {
        switch (fontType) {
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontType.Latin :
                return LatinFont;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontType.EastAsian :
                return EastAsianFont;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontType.Symbol :
                return SymbolFont;
            case LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlFontType.ComplexScript :
                return ComplexScriptFont;
        }
        throw new System.ArgumentOutOfRangeException(LanvoDex.Actions.PdfNamedAction.b("", 8));
    }

    /// <summary>
    /// Starts from Regular and ORs in one flag for each active attribute. For example, Bold true,
    /// Italics false, a single underline and NoStrike give Bold | Underline. All four getters here
    /// unbox, so any of them resolving to null throws.
    /// </summary>
    internal System.Drawing.FontStyle GetFontStyle() {
        System.Drawing.FontStyle style;
        style = System.Drawing.FontStyle.Regular;
        if (Bold) {
            style |= System.Drawing.FontStyle.Bold;
        }
        if (Italics) {
            style |= System.Drawing.FontStyle.Italic;
        }
        if (Underline != LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextUnderlineType.None) {
            style |= System.Drawing.FontStyle.Underline;
        }
        if (Strikethrough != LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlTextStrike.NoStrike) {
            style |= System.Drawing.FontStyle.Strikeout;
        }
        return style;
    }

    /// <summary>
    /// Replaces the Parent with a holder over the given defaults; as with CopyFrom, entries already
    /// stored on this instance are not cleared.
    /// </summary>
    internal void Reset(DefaultRunProperties defaults) {
        properties.Parent = new ElementHolder(defaults);
    }

    /// <summary>
    /// Makes the Parent a LazyValueSource, so the paragraph node it exposes is picked from section
    /// and chain each time Template is read, not at binding time.
    /// </summary>
    internal void BindSource(ChartSection section, NodeChain chain) {
        properties.Parent = new RunProperties.LazyValueSource(section, chain);
    }

    /// <summary>
    /// Boxes the enum id as the key; each property passes its own DmlRunPropertiesIds member, so
    /// two properties share an entry only if they pass the same id.
    /// </summary>
    private void SetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds id, object value) {
        properties.Store((object)id, value);
    }

    /// <summary>
    /// Returns whatever Resolve yields for the key, untyped; the property getters do the casting.
    /// </summary>
    private object GetValue(LanvoDex.General.Paper.Drawing.Rendering.Dml.Text.DmlRunPropertiesIds id) {
        return properties.Resolve((object)id);
    }

    /// <summary>
    /// Runs once, before the first instance is created or a static member is used, so
    /// defaultProvider is set before any constructor reads it.
    /// </summary>
    static RunProperties() {
        defaultProvider = new ElementHolder(DefaultRunProperties.GetInstance());
    }

    /// <summary>
    /// Provider whose Template is computed on every read from the section and node chain captured
    /// at construction.
    /// </summary>
    internal class LazyValueSource : IProvider {
        private readonly ChartSection section;
        private readonly NodeChain chain;

        public LazyValueSource(ChartSection section, NodeChain chain) {
            this.section = section;
            this.chain = chain;
        }

        public ElementTemplate Template {
            get {
                // The indent is read on every access, so changing it after BindSource changes
                // which node is used; for example, an indent of 2 selects chain.GetNode(2).
                int level = section.Properties.Indent;
                ParagraphSettings paragraph = chain.GetNode(level);
                // Hands back the properties store held by the node's Tabs member. A null section,
                // chain, node or Tabs throws NullReferenceException here rather than at
                // BindSource.
                return paragraph.Tabs.properties;
            }
        }
    }
}
