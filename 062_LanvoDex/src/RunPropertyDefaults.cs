/*
 * Builds, once, the single shared OwnerMap of default values for DrawingML text run properties.
 * The static constructor creates the only instance, and the private constructor keeps other code
 * from making more. Instance therefore returns that same object to every caller. Each entry is
 * keyed by a DmlRunPropertiesIds member, and every flag defaults to false except SmartTagsClean.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunPropertyDefaults : OwnerMap
{
    private static readonly RunPropertyDefaults instance;

    private RunPropertyDefaults()
    {
        // Language entries default to empty strings rather than null.
        SetValue(DmlRunPropertiesIds.AlternativeLanguage, string.Empty);
        SetValue(DmlRunPropertiesIds.Bold, false);
        // A zero baseline leaves text on the normal line, neither raised nor lowered.
        SetValue(DmlRunPropertiesIds.Baseline, ScaledValue.FromValue(0.0));
        SetValue(DmlRunPropertiesIds.BookmarkLinkTarget, string.Empty);
        SetValue(DmlRunPropertiesIds.Capitalization, DmlCapitalization.None);
        SetValue(DmlRunPropertiesIds.IsDirty, false);
        SetValue(DmlRunPropertiesIds.HasSpellingError, false);
        SetValue(DmlRunPropertiesIds.Italics, false);
        // Kerning and Spacing both start as a default Percent.
        SetValue(DmlRunPropertiesIds.Kerning, new Percent());
        SetValue(DmlRunPropertiesIds.Kumimoji, false);
        SetValue(DmlRunPropertiesIds.Language, string.Empty);
        SetValue(DmlRunPropertiesIds.NoProofing, false);
        SetValue(DmlRunPropertiesIds.NormalizeHeights, false);
        SetValue(DmlRunPropertiesIds.SmartTagsClean, true);
        SetValue(DmlRunPropertiesIds.SmartTagID, int.MinValue);
        SetValue(DmlRunPropertiesIds.Spacing, new Percent());
        SetValue(DmlRunPropertiesIds.Strikethrough, DmlTextStrike.No);
        SetValue(DmlRunPropertiesIds.FontSize, new Percent(1800));
        SetValue(DmlRunPropertiesIds.Underline, DmlTextUnderlineType.None);
        // The fill defaults to an EmptyShapeFill object rather than null, while the outline gets a
        // fresh OutlineStyle2.
        SetValue(DmlRunPropertiesIds.Fill, new EmptyShapeFill());
        SetValue(DmlRunPropertiesIds.Outline, new OutlineStyle2());
        // The highlight colour and all four font slots are set explicitly to null rather than
        // being left out of the map.
        SetValue(DmlRunPropertiesIds.HighlightColor, null);
        SetValue(DmlRunPropertiesIds.LatinFont, null);
        SetValue(DmlRunPropertiesIds.EastAsianFont, null);
        SetValue(DmlRunPropertiesIds.SymbolFont, null);
        SetValue(DmlRunPropertiesIds.ComplexScriptFont, null);
    }

    public static RunPropertyDefaults Instance()
    {
        return instance;
    }

    static RunPropertyDefaults()
    {
        instance = new RunPropertyDefaults();
    }
}
