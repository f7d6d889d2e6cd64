/*
 * A single shared set of fallback values for DML text run properties. The private constructor
 * stores one value per property id through the base Store method, and the static constructor
 * builds the one instance that GetInstance hands out.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DefaultRunProperties: ObjectResolver
{
    private DefaultRunProperties()
    {
        base.Store(DmlRunPropertiesIds.AlternativeLanguage, string.Empty);
        base.Store(DmlRunPropertiesIds.Bold, false);
        base.Store(DmlRunPropertiesIds.Baseline, ScaledValue.FromValue(0.0));
        base.Store(DmlRunPropertiesIds.BookmarkLinkTarget, string.Empty);
        base.Store(DmlRunPropertiesIds.Capitalization, DmlCapitalization.None);
        base.Store(DmlRunPropertiesIds.IsDirty, false);
        base.Store(DmlRunPropertiesIds.HasSpellingError, false);
        base.Store(DmlRunPropertiesIds.Italics, false);
        base.Store(DmlRunPropertiesIds.Kerning, new Percentage2());
        base.Store(DmlRunPropertiesIds.Kumimoji, false);
        base.Store(DmlRunPropertiesIds.Language, string.Empty);
        base.Store(DmlRunPropertiesIds.NoProofing, false);
        base.Store(DmlRunPropertiesIds.NormalizeHeights, false);
        base.Store(DmlRunPropertiesIds.SmartTagsClean, true);
        // SmartTagID starts at int.MinValue, the smallest 32-bit integer, rather than zero.
        base.Store(DmlRunPropertiesIds.SmartTagID, -2147483648);
        base.Store(DmlRunPropertiesIds.Spacing, new Percentage2());
        base.Store(DmlRunPropertiesIds.Strikethrough, DmlTextStrike.No);
        // The default font size is stored as Percentage2(1800); the other Percentage2 entries use
        // the parameterless constructor.
        base.Store(DmlRunPropertiesIds.FontSize, new Percentage2(1800));
        base.Store(DmlRunPropertiesIds.Underline, DmlTextUnderlineType.None);
        base.Store(DmlRunPropertiesIds.Fill, new EmptyStyle());
        base.Store(DmlRunPropertiesIds.Outline, new OutlineStyle2());
        // The highlight color and the four font slots are stored explicitly as null, so an entry
        // exists for each id even without a value.
        base.Store(DmlRunPropertiesIds.HighlightColor, null);
        base.Store(DmlRunPropertiesIds.LatinFont, null);
        base.Store(DmlRunPropertiesIds.EastAsianFont, null);
        base.Store(DmlRunPropertiesIds.SymbolFont, null);
        base.Store(DmlRunPropertiesIds.ComplexScriptFont, null);
    }

    public static DefaultRunProperties GetInstance()
    {
        return instance;
    }

    static DefaultRunProperties()
    {
        // The runtime runs this once, before the first use of a static member, so every
        // GetInstance call returns the same object.
        instance = new DefaultRunProperties();
    }

    private static readonly DefaultRunProperties instance;
}
