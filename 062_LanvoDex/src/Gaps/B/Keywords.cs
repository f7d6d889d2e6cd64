// CSS keyword strings read by the readable keyword converters (015 MediaTypeConverter, TextJustifyConverter,
// DropInitialAdjustParser, SystemFontParser, PitchParser, PagePolicyParser, HyphensParser, FlexWrapConverter,
// ListStylePositionConverter; under the names CssKeywords: OrientationParser,
// OverflowWrapParser, TextCombineHorizontalTypeParser; CssConstant: VoiceBalanceConverter). No folder holds the table; each value is the
// CSS keyword its name stands for (the callers compare lower-cased text with it and write it out).
internal static partial class Keywords
{
    public const string VALUE_NOT_SUPPORTED = "Value is not supported.";

    public const string All = "all";
    public const string Auto = "auto";
    public const string None = "none";
    public const string Center = "center";
    public const string Medium = "medium";

    // media types
    public const string Braille = "braille";
    public const string Embossed = "embossed";
    public const string Handheld = "handheld";
    public const string Print = "print";
    public const string Projection = "projection";
    public const string Screen = "screen";
    public const string Speech = "speech";
    public const string Tty = "tty";
    public const string Tv = "tv";

    // text-justify
    public const string Distribute = "distribute";
    public const string InterCluster = "inter-cluster";
    public const string InterIdeograph = "inter-ideograph";
    public const string InterWord = "inter-word";
    public const string Kashida = "kashida";

    // drop-initial-after-adjust
    public const string AfterEdge = "after-edge";
    public const string Alphabetic = "alphabetic";
    public const string Central = "central";
    public const string Hanging = "hanging";
    public const string Ideographic = "ideographic";
    public const string Mathematical = "mathematical";
    public const string Middle = "middle";
    public const string TextAfterEdge = "text-after-edge";

    // system fonts
    public const string Caption = "caption";
    public const string Icon = "icon";
    public const string Menu = "menu";
    public const string MessageBox = "message-box";
    public const string SmallCaption = "small-caption";
    public const string StatusBar = "status-bar";

    // pitch
    public const string XLow = "x-low";
    public const string Low = "low";
    public const string High = "high";
    public const string XHigh = "x-high";

    // page policy
    public const string Start = "start";
    public const string First = "first";
    public const string Last = "last";

    // hyphens
    public const string Manual = "manual";

    // flex-wrap
    public const string Nowrap = "nowrap";
    public const string Wrap = "wrap";
    public const string WrapReverse = "wrap-reverse";

    // list-style-position
    public const string Inside = "inside";
    public const string Outside = "outside";

    // page orientation
    public const string Landscape = "landscape";
    public const string Portrait = "portrait";

    // overflow-wrap
    public const string Normal = "normal";
    public const string BreakWord = "break-word";

    // text-combine-horizontal
    public const string Alpha = "alpha";
    public const string Alphanumeric = "alphanumeric";
    public const string Digits = "digits";
    public const string Latin = "latin";
    public const string Numeric = "numeric";

    // voice-balance
    public const string Left = "left";
    public const string Right = "right";
    public const string Leftwards = "leftwards";
    public const string Rightwards = "rightwards";
}
