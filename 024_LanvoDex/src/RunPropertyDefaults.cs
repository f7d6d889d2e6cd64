/*
 * Keeps one shared ChainedLookup of fallback run-formatting values keyed by DmlRunPropertiesIds.
 * The static constructor builds the single instance, whose private constructor seeds each key
 * through Set, and GetInstance returns that same object on every call.
 */
using System.Runtime.CompilerServices;
using LanvoDex.General.Paper.Drawing;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunPropertyDefaults : ChainedLookup
{
    private static readonly RunPropertyDefaults instance;

    static RunPropertyDefaults()
    {
        RunPropertyDefaults.instance = new RunPropertyDefaults();
    }

    /// <summary>
    /// Private so the instance built by the static constructor is the only one.
    /// </summary>
    private RunPropertyDefaults()
    {
        this.Set(DmlRunPropertiesIds.AlternativeLanguage, string.Empty);
        this.Set(DmlRunPropertiesIds.Bold, false);
        this.Set(DmlRunPropertiesIds.Baseline, DoubleValue.usa(0.0));
        this.Set(DmlRunPropertiesIds.BookmarkLinkTarget, string.Empty);
        this.Set(DmlRunPropertiesIds.Capitalization, DmlCapitalization.None);
        this.Set(DmlRunPropertiesIds.IsDirty, false);
        this.Set(DmlRunPropertiesIds.HasSpellingError, false);
        this.Set(DmlRunPropertiesIds.Italics, false);
        this.Set(DmlRunPropertiesIds.Kerning, new MeasureValue());
        this.Set(DmlRunPropertiesIds.Kumimoji, false);
        this.Set(DmlRunPropertiesIds.Language, string.Empty);
        this.Set(DmlRunPropertiesIds.NoProofing, false);
        this.Set(DmlRunPropertiesIds.NormalizeHeights, false);
        // SmartTagsClean is the only flag seeded true; SmartTagID starts at int.MinValue rather
        // than zero.
        this.Set(DmlRunPropertiesIds.SmartTagsClean, true);
        this.Set(DmlRunPropertiesIds.SmartTagID, int.MinValue);
        this.Set(DmlRunPropertiesIds.Spacing, new MeasureValue());
        this.Set(DmlRunPropertiesIds.Strikethrough, DmlTextStrike.No);
        // FontSize is the only measure seeded with a nonzero value, 1800; Kerning and Spacing use
        // default MeasureValue instances.
        this.Set(DmlRunPropertiesIds.FontSize, new MeasureValue(1800));
        this.Set(DmlRunPropertiesIds.Underline, DmlTextUnderlineType.None);
        this.Set(DmlRunPropertiesIds.Fill, new CloneableItem());
        this.Set(DmlRunPropertiesIds.Outline, new OutlineFormat());
        // The highlight colour and the four font slots are seeded with null rather than an object.
        this.Set(DmlRunPropertiesIds.HighlightColor, null);
        this.Set(DmlRunPropertiesIds.LatinFont, null);
        this.Set(DmlRunPropertiesIds.EastAsianFont, null);
        this.Set(DmlRunPropertiesIds.SymbolFont, null);
        this.Set(DmlRunPropertiesIds.ComplexScriptFont, null);
    }

    [SpecialName]
    public static RunPropertyDefaults GetInstance()
    {
        return RunPropertyDefaults.instance;
    }
}
