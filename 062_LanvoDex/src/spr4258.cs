// Hidden-string holder the CSS keyword converters read (015 PageBreakConverter, PositionTypeConverter: every keyword is
// spr4258.c30e). Held by no folder. Following the rule for hidden-string helpers (the helper gives back the text it is
// passed), this one is passed no text, so it holds the empty string; no text is decoded or filled in.
internal static class spr4258
{
    internal const string c30e = "";
}
