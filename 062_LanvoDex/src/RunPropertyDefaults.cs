using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class RunPropertyDefaults : iy
{
    private static readonly RunPropertyDefaults instance;

    private RunPropertyDefaults()
    {
        this.ᜀ(DmlRunPropertiesIds.AlternativeLanguage, string.Empty);
        this.ᜀ(DmlRunPropertiesIds.Bold, false);
        this.ᜀ(DmlRunPropertiesIds.Baseline, qe.ᜀ(0.0));
        this.ᜀ(DmlRunPropertiesIds.BookmarkLinkTarget, string.Empty);
        this.ᜀ(DmlRunPropertiesIds.Capitalization, DmlCapitalization.None);
        this.ᜀ(DmlRunPropertiesIds.IsDirty, false);
        this.ᜀ(DmlRunPropertiesIds.HasSpellingError, false);
        this.ᜀ(DmlRunPropertiesIds.Italics, false);
        this.ᜀ(DmlRunPropertiesIds.Kerning, new Percent());
        this.ᜀ(DmlRunPropertiesIds.Kumimoji, false);
        this.ᜀ(DmlRunPropertiesIds.Language, string.Empty);
        this.ᜀ(DmlRunPropertiesIds.NoProofing, false);
        this.ᜀ(DmlRunPropertiesIds.NormalizeHeights, false);
        this.ᜀ(DmlRunPropertiesIds.SmartTagsClean, true);
        this.ᜀ(DmlRunPropertiesIds.SmartTagID, int.MinValue);
        this.ᜀ(DmlRunPropertiesIds.Spacing, new Percent());
        this.ᜀ(DmlRunPropertiesIds.Strikethrough, DmlTextStrike.No);
        this.ᜀ(DmlRunPropertiesIds.FontSize, new Percent(1800));
        this.ᜀ(DmlRunPropertiesIds.Underline, DmlTextUnderlineType.None);
        this.ᜀ(DmlRunPropertiesIds.Fill, new pb());
        this.ᜀ(DmlRunPropertiesIds.Outline, new spr᭳());
        this.ᜀ(DmlRunPropertiesIds.HighlightColor, null);
        this.ᜀ(DmlRunPropertiesIds.LatinFont, null);
        this.ᜀ(DmlRunPropertiesIds.EastAsianFont, null);
        this.ᜀ(DmlRunPropertiesIds.SymbolFont, null);
        this.ᜀ(DmlRunPropertiesIds.ComplexScriptFont, null);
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
