/*
 * Holds text-run formatting attributes in a PropertyBag keyed by DmlRunPropertiesIds, with typed
 * get/set pairs that cast each value to and from object. Each instance's bag starts out owned by a
 * shared provider over IRunSource.Instance(). CopyFrom, Assign or SetLinkedStore later replace
 * that owner with one built over another run's bag, a supplied run source, or chart data. Font
 * helpers build on the same bag: GetEffectiveFont probes the four font slots in a fixed order,
 * GetFont picks one slot by type, and GetFontStyle folds the flag getters into a
 * System.Drawing.FontStyle.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunProperties
{
    // Fields
    private static readonly IIndexedOwner s_defaults;
    /// <summary>
    /// Created on the first call to Fonts and kept outside the property bag, so the owner-changing
    /// methods leave it untouched.
    /// </summary>
    private ShapeEffectCollection m_fonts;
    /// <summary>
    /// Readonly, so the bag object never changes; CopyFrom, Assign and SetLinkedStore only swap the
    /// owner it is linked to.
    /// </summary>
    private readonly PropertyBag m_attributeCollection = new PropertyBag();

    public RunProperties()
    {
        // C# runs the static constructor before any instance constructor, so s_defaults is already
        // assigned here.
        this.m_attributeCollection.SetOwner(s_defaults);
    }

    static RunProperties()
    {
        // Runs once per type initialization; every instance created afterwards starts out pointing
        // at this same provider.
        RunProperties.s_defaults = new ObjectProvider((IIndexedList) IRunSource.Instance());
    }

    // Methods
    public string GetAlternativeLanguage()
    {
        // Reference-type getters such as this one pass a null from the bag straight through to the
        // caller.
        return (string) this.GetProperty(DmlRunPropertiesIds.AlternativeLanguage);
    }

    public void SetAlternativeLanguage(string value)
    {
        this.SetProperty(DmlRunPropertiesIds.AlternativeLanguage, value);
    }

    public bool GetBold()
    {
        // Unboxing a null to bool throws NullReferenceException, so this and the other value-type
        // getters need the bag to yield a value of the exact boxed type.
        return (bool) this.GetProperty(DmlRunPropertiesIds.Bold);
    }

    public void SetBold(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.Bold, value);
    }

    public FixedDecimal GetBaseline()
    {
        return (FixedDecimal) this.GetProperty(DmlRunPropertiesIds.Baseline);
    }

    public void SetBaseline(FixedDecimal value)
    {
        this.SetProperty(DmlRunPropertiesIds.Baseline, value);
    }

    public string GetBookmarkLinkTarget()
    {
        return (string) this.GetProperty(DmlRunPropertiesIds.BookmarkLinkTarget);
    }

    public void SetBookmarkLinkTarget(string value)
    {
        this.SetProperty(DmlRunPropertiesIds.BookmarkLinkTarget, value);
    }

    public DmlCapitalization GetCapitalization()
    {
        return (DmlCapitalization) this.GetProperty(DmlRunPropertiesIds.Capitalization);
    }

    public void SetCapitalization(DmlCapitalization value)
    {
        this.SetProperty(DmlRunPropertiesIds.Capitalization, value);
    }

    public bool GetIsDirty()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.IsDirty);
    }

    public void SetIsDirty(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.IsDirty, value);
    }

    public bool GetHasSpellingError()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.HasSpellingError);
    }

    public void SetHasSpellingError(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.HasSpellingError, value);
    }

    public bool GetItalics()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.Italics);
    }

    public void SetItalics(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.Italics, value);
    }

    public BodyRotation GetKerning()
    {
        return (BodyRotation) this.GetProperty(DmlRunPropertiesIds.Kerning);
    }

    public void SetKerning(BodyRotation value)
    {
        this.SetProperty(DmlRunPropertiesIds.Kerning, value);
    }

    public bool GetKumimoji()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.Kumimoji);
    }

    public void SetKumimoji(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.Kumimoji, value);
    }

    public string GetLanguage()
    {
        return (string) this.GetProperty(DmlRunPropertiesIds.Language);
    }

    public void SetLanguage(string value)
    {
        this.SetProperty(DmlRunPropertiesIds.Language, value);
    }

    public bool GetNoProofing()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.NoProofing);
    }

    public void SetNoProofing(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.NoProofing, value);
    }

    public bool GetNormalizeHeights()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.NormalizeHeights);
    }

    public void SetNormalizeHeights(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.NormalizeHeights, value);
    }

    public bool GetSmartTagsClean()
    {
        return (bool) this.GetProperty(DmlRunPropertiesIds.SmartTagsClean);
    }

    public void SetSmartTagsClean(bool value)
    {
        this.SetProperty(DmlRunPropertiesIds.SmartTagsClean, value);
    }

    public int GetSmartTagID()
    {
        return (int) this.GetProperty(DmlRunPropertiesIds.SmartTagID);
    }

    public void SetSmartTagID(int value)
    {
        this.SetProperty(DmlRunPropertiesIds.SmartTagID, value);
    }

    public BodyRotation GetSpacing()
    {
        return (BodyRotation) this.GetProperty(DmlRunPropertiesIds.Spacing);
    }

    public void SetSpacing(BodyRotation value)
    {
        this.SetProperty(DmlRunPropertiesIds.Spacing, value);
    }

    public DmlTextStrike GetStrikethrough()
    {
        return (DmlTextStrike) this.GetProperty(DmlRunPropertiesIds.Strikethrough);
    }

    public void SetStrikethrough(DmlTextStrike value)
    {
        this.SetProperty(DmlRunPropertiesIds.Strikethrough, value);
    }

    public BodyRotation GetFontSize()
    {
        return (BodyRotation) this.GetProperty(DmlRunPropertiesIds.FontSize);
    }

    public void SetFontSize(BodyRotation value)
    {
        this.SetProperty(DmlRunPropertiesIds.FontSize, value);
    }

    public DmlTextUnderlineType GetUnderline()
    {
        return (DmlTextUnderlineType) this.GetProperty(DmlRunPropertiesIds.Underline);
    }

    public void SetUnderline(DmlTextUnderlineType value)
    {
        this.SetProperty(DmlRunPropertiesIds.Underline, value);
    }

    public AxisDefinition GetFill()
    {
        return (AxisDefinition) this.GetProperty(DmlRunPropertiesIds.Fill);
    }

    public void SetFill(AxisDefinition value)
    {
        this.SetProperty(DmlRunPropertiesIds.Fill, value);
    }

    public LineFormat GetOutline()
    {
        return (LineFormat) this.GetProperty(DmlRunPropertiesIds.Outline);
    }

    public void SetOutline(LineFormat value)
    {
        this.SetProperty(DmlRunPropertiesIds.Outline, value);
    }

    public AxisCollection GetHighlightColor()
    {
        return (AxisCollection) this.GetProperty(DmlRunPropertiesIds.HighlightColor);
    }

    public void SetHighlightColor(AxisCollection value)
    {
        this.SetProperty(DmlRunPropertiesIds.HighlightColor, value);
    }

    public FontStyle2 GetLatinFont()
    {
        return (FontStyle2) this.GetProperty(DmlRunPropertiesIds.LatinFont);
    }

    public void SetLatinFont(FontStyle2 value)
    {
        this.SetProperty(DmlRunPropertiesIds.LatinFont, value);
    }

    public DefaultLabeledObject GetEastAsianFont()
    {
        return (DefaultLabeledObject) this.GetProperty(DmlRunPropertiesIds.EastAsianFont);
    }

    public void SetEastAsianFont(DefaultLabeledObject value)
    {
        this.SetProperty(DmlRunPropertiesIds.EastAsianFont, value);
    }

    public DefaultStyleSheet GetSymbolFont()
    {
        return (DefaultStyleSheet) this.GetProperty(DmlRunPropertiesIds.SymbolFont);
    }

    public void SetSymbolFont(DefaultStyleSheet value)
    {
        this.SetProperty(DmlRunPropertiesIds.SymbolFont, value);
    }

    public DefaultTextStyle GetComplexScriptFont()
    {
        return (DefaultTextStyle) this.GetProperty(DmlRunPropertiesIds.ComplexScriptFont);
    }

    public void SetComplexScriptFont(DefaultTextStyle value)
    {
        this.SetProperty(DmlRunPropertiesIds.ComplexScriptFont, value);
    }

    public ShapeEffectCollection Fonts()
    {
        // Lazy creation: the first call allocates the collection, and later calls return that same
        // instance.
        if (this.m_fonts == null)
        {
            this.m_fonts = new ShapeEffectCollection();
        }
        return this.m_fonts;
    }

    public void CopyFrom(RunProperties value)
    {
        // Replaces whatever owner was set before, including s_defaults, with a provider built over
        // the argument's bag. No property is set by this call. The argument must be non-null,
        // because its field is read directly.
        this.m_attributeCollection.SetOwner(new ObjectProvider((IIndexedList) value.m_attributeCollection));
    }

    public LabeledObject GetEffectiveFont()
    {
        // Reads through GetInternalProperty (Lookup) rather than the typed getters, and a null
        // result moves on to the next slot. The order is Latin, EastAsian, ComplexScript, Symbol.
        // For example, a null Latin lookup with an EastAsian font present returns the EastAsian
        // font.
        LabeledObject latinFont = (LabeledObject) this.GetInternalProperty(DmlRunPropertiesIds.LatinFont);
        if (latinFont != null)
        {
            return latinFont;
        }
        LabeledObject eastAsianFont = (LabeledObject) this.GetInternalProperty(DmlRunPropertiesIds.EastAsianFont);
        if (eastAsianFont != null)
        {
            return eastAsianFont;
        }
        LabeledObject complexScriptFont = (LabeledObject) this.GetInternalProperty(DmlRunPropertiesIds.ComplexScriptFont);
        if (complexScriptFont != null)
        {
            return complexScriptFont;
        }
        LabeledObject symbolFont = (LabeledObject) this.GetInternalProperty(DmlRunPropertiesIds.SymbolFont);
        if (symbolFont != null)
        {
            return symbolFont;
        }
        // Reached only when all four lookups return null; this falls back to the typed getter,
        // which reads through GetItem instead of Lookup.
        return this.GetLatinFont();
    }

    public LabeledObject GetFont(DmlFontType fontType)
    {
        // Every case goes through a typed getter and so through GetItem, unlike the Lookup probing
        // in GetEffectiveFont.
        switch (fontType)
        {
            case DmlFontType.Latin:
                return this.GetLatinFont();

            case DmlFontType.EastAsian:
                return this.GetEastAsianFont();

            case DmlFontType.Symbol:
                return this.GetSymbolFont();

            case DmlFontType.ComplexScript:
                return this.GetComplexScriptFont();
        }
        // Thrown for any DmlFontType value outside the four handled cases.
        throw new ArgumentOutOfRangeException("fontType");
    }

    internal FontStyle GetFontStyle()
    {
        // Starts at Regular and ORs in one flag per set attribute. For example, bold true, italics
        // false, any underline other than None, and NoStrike give Bold | Underline.
        FontStyle regular = FontStyle.Regular;
        if (this.GetBold())
        {
            regular |= FontStyle.Bold;
        }
        if (this.GetItalics())
        {
            regular |= FontStyle.Italic;
        }
        // Any underline type other than None maps to the single Underline flag; the particular
        // underline kind is lost.
        if (this.GetUnderline() != DmlTextUnderlineType.None)
        {
            regular |= FontStyle.Underline;
        }
        // Likewise, every strike value except NoStrike collapses to Strikeout.
        if (this.GetStrikethrough() != DmlTextStrike.NoStrike)
        {
            regular |= FontStyle.Strikeout;
        }
        return regular;
    }

    internal void Assign(IRunSource source)
    {
        // Same owner replacement as CopyFrom, but over a supplied IRunSource cast to IIndexedList.
        this.m_attributeCollection.SetOwner(new ObjectProvider((IIndexedList) source));
    }

    internal void SetLinkedStore(ChartDataTable table, ChartPlotOptions options)
    {
        // The owner becomes a LinkedRunStore, which picks its list from the chart objects each
        // time List is called rather than once here.
        this.m_attributeCollection.SetOwner(new RunProperties.LinkedRunStore(table, options));
    }

    private void SetProperty(DmlRunPropertiesIds propertyIndex, object value)
    {
        // The enum is cast to int to form the bag index; value-type arguments arrive boxed.
        this.m_attributeCollection.SetItem((int) propertyIndex, value);
    }

    private object GetProperty(DmlRunPropertiesIds propertyIndex)
    {
        return this.m_attributeCollection.GetItem((int) propertyIndex);
    }

    private object GetInternalProperty(DmlRunPropertiesIds propertyIndex)
    {
        // Uses Lookup rather than GetItem. Its only caller, GetEffectiveFont, treats a null result
        // as absent and tries the next slot.
        return this.m_attributeCollection.Lookup((int) propertyIndex);
    }

    /// <summary>
    /// Owner whose backing list is resolved from a ChartDataTable and ChartPlotOptions on each
    /// request, not fixed when it is built.
    /// </summary>
    internal class LinkedRunStore : IIndexedOwner
    {
        private readonly ChartDataTable m_table;
        private readonly ChartPlotOptions m_options;

        /// <summary>
        /// Both references are stored as given and dereferenced only inside List.
        /// </summary>
        public LinkedRunStore(ChartDataTable table, ChartPlotOptions options)
        {
            this.m_table = table;
            this.m_options = options;
        }

        public IIndexedList List()
        {
            // The level is re-read on every call, so a changed level in the table is reflected in
            // the next List result.
            int level = this.m_table.rpx().Level();
            ParagraphProperties paragraphProperties = this.m_options.uqw(level);
            // Reads the private bag of the RunProperties returned by TabStops(); C# allows this
            // because LinkedRunStore is nested in RunProperties. The owner's list is therefore
            // another run's own property bag.
            return paragraphProperties.TabStops().m_attributeCollection;
        }
    }
}
