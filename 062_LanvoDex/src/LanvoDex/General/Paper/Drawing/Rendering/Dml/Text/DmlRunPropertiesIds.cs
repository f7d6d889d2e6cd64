// DmlRunPropertiesIds: the keys a DrawingML text run keeps its properties under (062 RunProperties.GetProperty/SetProperty(DmlRunPropertiesIds.X)
// over its OwnerMap). Held by no folder; written from its caller, which uses the members only as keys (no cast, no arithmetic),
// in the namespace it names; members in alphabetical order as the caller names them.
namespace LanvoDex.General.Paper.Drawing.Rendering.Dml.Text
{
    internal enum DmlRunPropertiesIds
    {
        AlternativeLanguage,
        Baseline,
        Bold,
        BookmarkLinkTarget,
        Capitalization,
        ComplexScriptFont,
        EastAsianFont,
        Fill,
        FontSize,
        HasSpellingError,
        HighlightColor,
        IsDirty,
        Italics,
        Kerning,
        Kumimoji,
        Language,
        LatinFont,
        NoProofing,
        NormalizeHeights,
        Outline,
        SmartTagID,
        SmartTagsClean,
        Spacing,
        Strikethrough,
        SymbolFont,
        Underline
    }
}
