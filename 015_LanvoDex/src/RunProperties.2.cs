/*
 * Stores text run settings such as bold, size, spacing, language and the four font slots as typed
 * get/set pairs over one AttributeBag keyed by DmlRunPropertiesIds. The bag is given a shared
 * default source when the object is built. CopyFrom, SetTheme and SetThemeFont push further
 * sources onto it. ResolveFont picks one font slot by kind, and BuildFontStyle folds weight,
 * slant, underline and strike into a System.Drawing FontStyle.
 */
using System;
using System.Drawing;
using ActualWord = LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunProperties
{
    /// <summary>
    /// Shared by all instances. The static constructor builds it once from ThemeInfo.GetDefaults(),
    /// and each new bag receives it as its first pushed source.
    /// </summary>
    private static readonly IDmlPropertySource defaults;

    /// <summary>
    /// All typed getters and setters reach this bag through GetValue and SetValue. The pushed
    /// sources also live here.
    /// </summary>
    private readonly AttributeBag values = new AttributeBag();

    public RunProperties()
    {
        // The static constructor has already run by this point, so defaults is set when it is
        // pushed.
        values.PushSource(defaults);
    }

    /// <summary>
    /// Each getter casts or unboxes the stored object. If the id holds a value of another type, the
    /// getter throws InvalidCastException. If it holds null, a value-type property such as Bold or
    /// SmartTagId throws NullReferenceException.
    /// </summary>
    public string GetAlternativeLanguage() => (string)GetValue(ActualWord::DmlRunPropertiesIds.AlternativeLanguage);

    public void SetAlternativeLanguage(string value) => SetValue(ActualWord::DmlRunPropertiesIds.AlternativeLanguage, value);

    public bool GetBold() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.Bold);

    public void SetBold(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.Bold, value);

    public BaselineKind GetBaseline() => (BaselineKind)GetValue(ActualWord::DmlRunPropertiesIds.Baseline);

    public void SetBaseline(BaselineKind value) => SetValue(ActualWord::DmlRunPropertiesIds.Baseline, value);

    public string GetBookmarkLinkTarget() => (string)GetValue(ActualWord::DmlRunPropertiesIds.BookmarkLinkTarget);

    public void SetBookmarkLinkTarget(string value) => SetValue(ActualWord::DmlRunPropertiesIds.BookmarkLinkTarget, value);

    public ActualWord::DmlCapitalization GetCapitalization() => (ActualWord::DmlCapitalization)GetValue(ActualWord::DmlRunPropertiesIds.Capitalization);

    public void SetCapitalization(ActualWord::DmlCapitalization value) => SetValue(ActualWord::DmlRunPropertiesIds.Capitalization, value);

    public bool GetIsDirty() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.IsDirty);

    public void SetIsDirty(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.IsDirty, value);

    public bool GetHasSpellingError() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.HasSpellingError);

    public void SetHasSpellingError(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.HasSpellingError, value);

    public bool GetItalics() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.Italics);

    public void SetItalics(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.Italics, value);

    public PointValue GetKerning() => (PointValue)GetValue(ActualWord::DmlRunPropertiesIds.Kerning);

    public void SetKerning(PointValue value) => SetValue(ActualWord::DmlRunPropertiesIds.Kerning, value);

    public bool GetKumimoji() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.Kumimoji);

    public void SetKumimoji(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.Kumimoji, value);

    public string GetLanguage() => (string)GetValue(ActualWord::DmlRunPropertiesIds.Language);

    public void SetLanguage(string value) => SetValue(ActualWord::DmlRunPropertiesIds.Language, value);

    public bool GetNoProofing() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.NoProofing);

    public void SetNoProofing(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.NoProofing, value);

    public bool GetNormalizeHeights() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.NormalizeHeights);

    public void SetNormalizeHeights(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.NormalizeHeights, value);

    public bool GetSmartTagsClean() => (bool)GetValue(ActualWord::DmlRunPropertiesIds.SmartTagsClean);

    public void SetSmartTagsClean(bool value) => SetValue(ActualWord::DmlRunPropertiesIds.SmartTagsClean, value);

    public int GetSmartTagId() => (int)GetValue(ActualWord::DmlRunPropertiesIds.SmartTagID);

    public void SetSmartTagId(int value) => SetValue(ActualWord::DmlRunPropertiesIds.SmartTagID, value);

    public PointValue GetSpacing() => (PointValue)GetValue(ActualWord::DmlRunPropertiesIds.Spacing);

    public void SetSpacing(PointValue value) => SetValue(ActualWord::DmlRunPropertiesIds.Spacing, value);

    public ActualWord::DmlTextStrike GetStrikethrough() => (ActualWord::DmlTextStrike)GetValue(ActualWord::DmlRunPropertiesIds.Strikethrough);

    public void SetStrikethrough(ActualWord::DmlTextStrike value) => SetValue(ActualWord::DmlRunPropertiesIds.Strikethrough, value);

    public PointValue GetFontSize() => (PointValue)GetValue(ActualWord::DmlRunPropertiesIds.FontSize);

    public void SetFontSize(PointValue value) => SetValue(ActualWord::DmlRunPropertiesIds.FontSize, value);

    public ActualWord::DmlTextUnderlineType GetUnderline() => (ActualWord::DmlTextUnderlineType)GetValue(ActualWord::DmlRunPropertiesIds.Underline);

    public void SetUnderline(ActualWord::DmlTextUnderlineType value) => SetValue(ActualWord::DmlRunPropertiesIds.Underline, value);

    public Fill2 GetFill() => (Fill2)GetValue(ActualWord::DmlRunPropertiesIds.Fill);

    public void SetFill(Fill2 value) => SetValue(ActualWord::DmlRunPropertiesIds.Fill, value);

    public _dmlOutline GetOutline() => (_dmlOutline)GetValue(ActualWord::DmlRunPropertiesIds.Outline);

    public void SetOutline(_dmlOutline value) => SetValue(ActualWord::DmlRunPropertiesIds.Outline, value);

    public CssValue GetHighlightColor() => (CssValue)GetValue(ActualWord::DmlRunPropertiesIds.HighlightColor);

    public void SetHighlightColor(CssValue value) => SetValue(ActualWord::DmlRunPropertiesIds.HighlightColor, value);

    public NullContentOperation GetLatinFont() => (NullContentOperation)GetValue(ActualWord::DmlRunPropertiesIds.LatinFont);

    public void SetLatinFont(NullContentOperation value) => SetValue(ActualWord::DmlRunPropertiesIds.LatinFont, value);

    public EastAsianFontSpec GetEastAsianFont() => (EastAsianFontSpec)GetValue(ActualWord::DmlRunPropertiesIds.EastAsianFont);

    public void SetEastAsianFont(EastAsianFontSpec value) => SetValue(ActualWord::DmlRunPropertiesIds.EastAsianFont, value);

    public _dmlTextFont GetSymbolFont() => (_dmlTextFont)GetValue(ActualWord::DmlRunPropertiesIds.SymbolFont);

    public void SetSymbolFont(_dmlTextFont value) => SetValue(ActualWord::DmlRunPropertiesIds.SymbolFont, value);

    public ComplexScriptFontSpec GetComplexScriptFont() => (ComplexScriptFontSpec)GetValue(ActualWord::DmlRunPropertiesIds.ComplexScriptFont);

    public void SetComplexScriptFont(ComplexScriptFontSpec value) => SetValue(ActualWord::DmlRunPropertiesIds.ComplexScriptFont, value);

    /// <summary>
    /// Pushes a DefaultPropertySource built over the other run's bag onto this bag instead of
    /// copying the values one at a time. A null argument throws NullReferenceException at
    /// other.values.
    /// </summary>
    public void CopyFrom(RunProperties other) => values.PushSource(new DefaultPropertySource(other.values));

    /// <summary>
    /// Maps each DmlFontType to its own getter, so Latin reads GetLatinFont and Symbol reads
    /// GetSymbolFont. Any other value, such as an undefined number cast to the enum, throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public ContentOperation3 ResolveFont(ActualWord::DmlFontType fontType) => fontType switch {
        ActualWord::DmlFontType.Latin => GetLatinFont(),
        ActualWord::DmlFontType.EastAsian => GetEastAsianFont(),
        ActualWord::DmlFontType.Symbol => GetSymbolFont(),
        ActualWord::DmlFontType.ComplexScript => GetComplexScriptFont(),
        _ => throw new ArgumentOutOfRangeException(nameof(fontType)),
    };

    /// <summary>
    /// Starts from Regular (0) and ORs in one flag per active setting. For example, bold plus any
    /// underline gives Bold | Underline, and italic alone gives Italic.
    /// </summary>
    internal FontStyle BuildFontStyle()
    {
        var fontStyle = FontStyle.Regular;
        if (GetBold())
            fontStyle |= FontStyle.Bold;

        if (GetItalics())
            fontStyle |= FontStyle.Italic;

        // Every underline kind other than None becomes the single Underline flag. Every strike
        // kind other than None likewise becomes Strikeout.
        if (GetUnderline() != ActualWord::DmlTextUnderlineType.None)
            fontStyle |= FontStyle.Underline;

        if (GetStrikethrough() != ActualWord::DmlTextStrike.None)
            fontStyle |= FontStyle.Strikeout;

        return fontStyle;
    }

    /// <summary>
    /// Wraps the given theme the same way the static defaults wrap ThemeInfo.GetDefaults(), then
    /// pushes it as another source.
    /// </summary>
    internal void SetTheme(ThemeInfo theme)
    {
        values.PushSource(new DefaultPropertySource(theme));
    }

    /// <summary>
    /// Stores the container and style inside a ThemeFontValue. The lookup itself waits until that
    /// source's Resolve is called.
    /// </summary>
    internal void SetThemeFont(ContentContainer container, _documentStyle style)
    {
        values.PushSource(new ThemeFontValue(container, style));
    }

    private void SetValue(ActualWord::DmlRunPropertiesIds id, object value)
    {
        values.SetValue(id, value);
    }

    private object GetValue(ActualWord::DmlRunPropertiesIds id) => values.GetValue(id);

    /// <summary>
    /// Runs once, before the first instance is created or any static member is used, so every
    /// constructor finds defaults already set.
    /// </summary>
    static RunProperties()
    {
        defaults = new DefaultPropertySource(ThemeInfo.GetDefaults());
    }

    /// <summary>
    /// Property source that holds no values of its own. It finds run properties through the
    /// document style when it is resolved.
    /// </summary>
    internal class ThemeFontValue : IDmlPropertySource
    {
        private readonly ContentContainer container;

        private readonly _documentStyle style;

        public ThemeFontValue(ContentContainer container, _documentStyle style)
        {
            this.container = container;
            this.style = style;
        }

        /// <summary>
        /// Reads the registry's current id when Resolve is called, not when SetThemeFont ran, so
        /// the result follows the registry's state at that moment.
        /// </summary>
        public RawValue Resolve()
        {
            var id = container.Registry.GetCurrentId();
            var node = style.GetNode(id);
            // Returns the bag of the style node's run properties. Reading that instance's private
            // values field is allowed because this class is nested inside RunProperties. If
            // GetNode returns null, this line throws NullReferenceException.
            return node.GetRunProperties().values;
        }
    }
}
