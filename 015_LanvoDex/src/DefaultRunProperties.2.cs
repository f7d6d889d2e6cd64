/*
 * Builds one shared bag of default text-run values: the private constructor stores a value for
 * each run property id through the inherited ᜀ call, and the static constructor creates the single
 * instance that GetInstance hands out.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Text;

internal class DefaultRunProperties : PropertyBag
{
    /// <summary>
    /// The runtime runs this once, before the type is first used, so the instance already exists
    /// whenever GetInstance reads the field.
    /// </summary>
    static DefaultRunProperties()
    {
        mDefaultRunPropertySingleton = new DefaultRunProperties();
    }

    DefaultRunProperties()
    {
        ᜀ(DmlRunPropertiesIds.AlternativeLanguage, string.Empty);
        ᜀ(DmlRunPropertiesIds.Bold, false);
        ᜀ(DmlRunPropertiesIds.Baseline, sprΈ.ᜀ(0d));
        ᜀ(DmlRunPropertiesIds.BookmarkLinkTarget, string.Empty);
        ᜀ(DmlRunPropertiesIds.Capitalization, DmlCapitalization.None);
        ᜀ(DmlRunPropertiesIds.IsDirty, false);
        ᜀ(DmlRunPropertiesIds.HasSpellingError, false);
        ᜀ(DmlRunPropertiesIds.Italics, false);
        ᜀ(DmlRunPropertiesIds.Kerning, new LengthValue());
        ᜀ(DmlRunPropertiesIds.Kumimoji, false);
        ᜀ(DmlRunPropertiesIds.Language, string.Empty);
        ᜀ(DmlRunPropertiesIds.NoProofing, false);
        ᜀ(DmlRunPropertiesIds.NormalizeHeights, false);
        ᜀ(DmlRunPropertiesIds.SmartTagsClean, true);
        ᜀ(DmlRunPropertiesIds.SmartTagID, Int32.MinValue);
        ᜀ(DmlRunPropertiesIds.Spacing, new LengthValue());
        ᜀ(DmlRunPropertiesIds.Strikethrough, DmlTextStrike.No);
        ᜀ(DmlRunPropertiesIds.FontSize, new LengthValue(1800));
        ᜀ(DmlRunPropertiesIds.Underline, DmlTextUnderlineType.None);
        ᜀ(DmlRunPropertiesIds.Fill, new spr᳸());
        ᜀ(DmlRunPropertiesIds.Outline, new OutlineProperties());
        // The highlight colour and the four font slots are registered with null, so these ids are
        // present but carry no object.
        ᜀ(DmlRunPropertiesIds.HighlightColor, null);
        ᜀ(DmlRunPropertiesIds.LatinFont, null);
        ᜀ(DmlRunPropertiesIds.EastAsianFont, null);
        ᜀ(DmlRunPropertiesIds.SymbolFont, null);
        ᜀ(DmlRunPropertiesIds.ComplexScriptFont, null);
    }

    public static DefaultRunProperties GetInstance()
    {
        return mDefaultRunPropertySingleton;
    }

    #region Static Fields

    static readonly DefaultRunProperties mDefaultRunPropertySingleton;

    #endregion
}
