// CSS keyword strings read by the readable keyword converters of slice C (015 AlignContentCssParser,
// BackfaceVisibilityCssParser, FontVariantEastAsianCssParser; AUTO: 015 AlignItemsProperty.2), which name the keyword table
// Specification (alias in RenamedTypes.C.cs). Each value is the CSS keyword its name stands for (the callers compare
// lower-cased text with it and write it out); EOOPS is the unsupported-value message the sibling converters throw.
internal static partial class Keywords
{
    public const string EOOPS = VALUE_NOT_SUPPORTED;
    public const string AUTO = Auto;

    // align-content / align-items
    public const string KeywordFlexStart = "flex-start";
    public const string KeywordFlexEnd = "flex-end";
    public const string KeywordCenter = Center;
    public const string KeywordSpaceBetween = "space-between";
    public const string KeywordSpaceAround = "space-around";
    public const string KeywordStretch = "stretch";

    // backface-visibility
    public const string KeywordVisible = "visible";
    public const string KeywordHidden = "hidden";

    // font-variant-east-asian
    public const string KeywordNormal = Normal;
    public const string KeywordJis78 = "jis78";
    public const string KeywordJis83 = "jis83";
    public const string KeywordJis90 = "jis90";
    public const string KeywordJis04 = "jis04";
    public const string KeywordSimplified = "simplified";
    public const string KeywordTraditional = "traditional";
    public const string KeywordFullWidth = "full-width";
    public const string KeywordProportionalWidth = "proportional-width";
    public const string KeywordRuby = "ruby";

    // text-align-last (015 TextAlignLastParser, as CssKeywords; Start/Left/Right/Center/Auto are in Gaps/B/Keywords.cs)
    public const string End = "end";
    public const string Justify = "justify";
}
